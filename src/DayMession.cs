/*
 * Daily task list. It shows up to 10 tasks from ConfigInfo.TaskConfigs: unclaimed tasks first in
 * config order, then claimed ones filling the remaining slots. Progress is NowLevel minus 1
 * against each Goal. A claim button calls OnClickReward, which claims through the server, opens
 * the reward page with the amount, and sets a double callback that makes a second request. The
 * reply's taskIds are merged into ReceivedTaskIds, then the list is rebuilt and the red point
 * refreshed.
 */
using System;
using System.Collections.Generic;
using UIBinding;
using UnityEngine;
using NORDAVIA;


public class DayMession : UIRoot<DayMession>
{
    public Collection<MissionItem> DayMessionCollection { get; } = new Collection<MissionItem>();


    /// <summary>
    /// Bound task row. Its button calls ClickCallBack with the task ID.
    /// </summary>
    public class MissionItem : ItemContext
    {
        public Action<int> ClickCallBack;
        public int ID { get; set; }
        public string Title { get { return _privateTitleProperty.GetValue(); } set { _privateTitleProperty.SetValue(value); } }
        private readonly Property<string> _privateTitleProperty = new Property<string>();
        public string TextProces { get { return _privateTextProcesProperty.GetValue(); } set { _privateTextProcesProperty.SetValue(value); } }
        private readonly Property<string> _privateTextProcesProperty = new Property<string>();
        public int Progress { get { return _privateProgressProperty.GetValue(); } set { _privateProgressProperty.SetValue(value); } }
        private readonly Property<int> _privateProgressProperty = new Property<int>();
        public int ProgressMax { get { return _privateProgressMaxProperty.GetValue(); } set { _privateProgressMaxProperty.SetValue(value); } }
        private readonly Property<int> _privateProgressMaxProperty = new Property<int>();
        public string RewardCnt { get { return _privateRewardCntProperty.GetValue(); } set { _privateRewardCntProperty.SetValue(value); } }
        private readonly Property<string> _privateRewardCntProperty = new Property<string>();
        public string PorgressText { get { return _privatePorgressTextProperty.GetValue(); } set { _privatePorgressTextProperty.SetValue(value); } }
        private readonly Property<string> _privatePorgressTextProperty = new Property<string>();
        public int RewardBtnImage { get { return _privateRewardBtnImageProperty.GetValue(); } set { _privateRewardBtnImageProperty.SetValue(value); } }
        private readonly Property<int> _privateRewardBtnImageProperty = new Property<int>();
        public bool RewardBtnInteractable { get { return _privateRewardBtnInteractableProperty.GetValue(); } set { _privateRewardBtnInteractableProperty.SetValue(value); } }
        private readonly Property<bool> _privateRewardBtnInteractableProperty = new Property<bool>();

        /// <summary>
        /// 0 means claimed, 1 means not reached, 2 means claimable; only 2 makes the button
        /// interactable. Other values change the image but leave interactability as it was.
        /// </summary>
        public void SetRewardBtn(int i)
        {
            RewardBtnImage = i;
            switch (i)
            {
                case 0://领取完了
                    RewardBtnInteractable = false;
                    break;
                case 1:
                    RewardBtnInteractable = false;
                    break;
                case 2:
                    RewardBtnInteractable = true;
                    break;
                default:
                    break;
            }
        }

        public void RewardOnclick()
        {
            ClickCallBack?.Invoke(ID);
        }

    }
    #region 按钮
    /// <summary>
    /// First claim is sent with doubling off. The reply carries the new total (diamondTotal), the
    /// amount won (diamond) and the claimed task ids.
    /// </summary>
    private void OnClickReward(int index)
    {
        HttpHandler.ReceiveDailyTask(index, false, (Newtonsoft.Json.Linq.JToken jToken) =>
        {
            var json = jToken.ToObject<Newtonsoft.Json.Linq.JObject>();

            long SummonaDiamondTotal = json.GetValue("diamondTotal").ToObject<long>();
            int SummonaDiamond = json.GetValue("diamond").ToObject<int>();

            //显示翻倍界面
            RewardJewelPage.DoubleCallBack = (number, doubleIs) =>
            {
                // Runs when the reward page reports its choice. It repeats the claim with that
                // doubling flag and broadcasts the total from the second reply.
                HttpHandler.ReceiveDailyTask(index, doubleIs, (Newtonsoft.Json.Linq.JToken token) =>
                {
                    long cnt = token.ToObject<Newtonsoft.Json.Linq.JObject>().GetValue("diamondTotal").ToObject<long>();
                    Messenger<long>.Broadcast(Constant.MSG_SetDiamondUI, cnt);//可以领
                });
            };

            //召唤钻石界面
            RewardJewelPage.Active(SummonaDiamond);//可以领取，显示领取界面
            // The UI gets the first reply's total at once; a doubled total arrives later through
            // the callback above.
            Messenger<long>.Broadcast(Constant.MSG_SetDiamondUI, SummonaDiamondTotal);//普通领取了



            // Adds each returned id that is not already listed, so the list holds no duplicates
            // from this path.
            var taskIds = json.GetValue("taskIds").ToObject<List<int>>();
            foreach (var item in taskIds)
            {
                if (!UserInfo.ReceivedTaskIds.Contains(item))
                {
                    UserInfo.ReceivedTaskIds.Add(item);
                }
            }
            SetUI();
            BottomCtrl.Inst.UpdateRedPoint();
        });
    }
    #endregion

    #region 刷新数据
    void SetUI()
    {
        var list = ConfigInfo.TaskConfigs;
        // Shown progress is one below NowLevel, floored at 0: NowLevel 1 gives 0, and NowLevel 12
        // gives 11.
        int leve = UserInfo.NowLevel - 1;
        leve = leve < 0 ? 0 : leve;
        DayMessionCollection.Clear();
        int cout = 0;
        for (int i = 0; i < list.Count; i++)
        {
            // Stops once 10 unclaimed rows are filled.
            if (cout >= 10) break;
            //没有领取过该奖励
            if (!UserInfo.ReceivedTaskIds.Contains(list[i].Id))
            {
                var item = DayMessionCollection.GetItem(i);
                if (item == null)
                {
                    item = new MissionItem();
                    DayMessionCollection.Add(item);
                }

                item.ID = list[i].Id;
                // The Goal is colored and placed into the task text's format slot.
                item.Title = string.Format(list[i].Text, "<color=#DF584C>" + list[i].Goal + "</color>");
                item.TextProces = string.Format("{0}/{1}", leve, list[i].Goal);
                item.ProgressMax = list[i].Goal;
                item.Progress = leve;

                // Type1 2 gets a fixed label; other types show Reward converted by Utils.ToCNY.
                if (list[i].Type1 == 2)//类型2是钻石
                {
                    item.RewardCnt = "100万";
                }
                else
                {
                    item.RewardCnt = Utils.ToCNY(list[i].Reward) + "元";
                }


                item.ClickCallBack = OnClickReward;

                // Inside this loop the task is unclaimed, so the state depends on leve against
                // Goal. For example, leve 11 with Goal 10 gives 2, and leve 9 gives 1.
                if (UserInfo.ReceivedTaskIds.Contains(list[i].Id))
                {
                    item.SetRewardBtn(0);
                }
                else
                {
                    if (leve >= list[i].Goal)
                    {
                        item.SetRewardBtn(2);
                    }
                    else
                    {
                        item.SetRewardBtn(1);
                    }

                }
                cout++;
            }
        }

        // Second pass fills slots from cout up to 9 with claimed tasks in config order. For
        // example, 7 unclaimed rows leave 3 slots.
        int j = cout;
        for (int i = 0; j < 10 && i < list.Count; i++)
        {
            if (UserInfo.ReceivedTaskIds.Contains(list[i].Id))
            {
                var item = DayMessionCollection.GetItem(j);
                if (item == null)
                {
                    item = new MissionItem();
                    DayMessionCollection.Add(item);
                }

                item.ID = list[i].Id;
                // Claimed rows show the Goal without color and always show the reward as cash.
                item.Title = string.Format(list[i].Text, list[i].Goal);
                item.TextProces = string.Format("{0}/{1}", leve, list[i].Goal);
                item.ProgressMax = list[i].Goal;
                item.Progress = leve;
                item.RewardCnt = Utils.ToCNY(list[i].Reward) + "元";
                item.ClickCallBack = OnClickReward;

                // Every row in this pass is claimed, so it gets state 0.
                if (UserInfo.ReceivedTaskIds.Contains(list[i].Id))
                {
                    item.SetRewardBtn(0);
                }
                else
                {
                    if (leve >= list[i].Goal)
                    {
                        item.SetRewardBtn(2);
                    }
                    else
                    {
                        item.SetRewardBtn(1);
                    }
                }
                j++;
            }
        }
    }
    #endregion



    /// <summary>
    /// Rebuilds the list before the page shows and hides the feed ad.
    /// </summary>
    protected override void OnUIShowBefor()
    {
        SetUI();
        ADMgr.Inst.HideFeedAd();
    }


}
