/*
 * Lists cash tasks from ConfigInfo.CashTasks and pays a completed task after a rewarded ad.
 * Progress is the player level divided by each task's Goal. SetUI rebuilds the rows from a lazily
 * created pool before the page shows and after each successful claim. A click goes from OnClick to
 * the ShowAd coroutine, then to the reward ad, then to ReceiveCashTask. ShowAdId and Alive keep
 * one claim in flight, and SetUI resets both.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UIBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Newtonsoft.Json.Linq;
using NORDAVIA;

public class CashMessionPage : UIRoot<CashMessionPage>
{
    protected override void Awake()
    {
        base.Awake();
    }


    /// <summary>
    /// Pooled task row. Click passes the task Id on only when progress is full and the reward has
    /// not been received.
    /// </summary>
    private class VesselItem : VesselBase, IVessel
    {
        public Button Btn_Recive { get; private set; }
        public ImageSelect Recive_Select { get; private set; }
        public ImageSelect RedImage_Select { get; private set; }
        public ProgressUI Progress { get; private set; }
        public TextSet Title { get; private set; }
        public TextSet CashNumber { get; private set; }
        public GameObject Locked { get; private set; }

        public Action<int> OnClick { get; set; }

        public int Id { get; set; }

        public bool Recived { get; set; }
        /// <summary>
        /// Adds the button listener each time it runs and resets Recived until SetUI fills it.
        /// </summary>
        public override void SetValue(GameObject templ)
        {
            base.SetValue(templ);
            Recived = false;
            Btn_Recive.onClick.AddListener(Click);
        }

        void Click()
        {
            if (Progress.Value >= 1 && !Recived)
                OnClick?.Invoke(Id);
        }
    }
    [SerializeField] GameObject Template;
    [SerializeField] Transform Parent;
    [SerializeField] Transform Tail;

    VesselPool<VesselItem> pool;
    /// <summary>
    /// On first use, clones Template under Parent and builds the pool with the clone as its
    /// template.
    /// </summary>
    VesselPool<VesselItem> Pool
    {
        get
        {
            if (pool == null)
            {
                var obj = Instantiate(Template);
                obj.transform.SetParent(Parent);
                pool = new VesselPool<VesselItem>(obj, true);
            }
            return pool;
        }

    }
    /// <summary>
    /// Without a WeChat openid, only login starts; the tip appears before and after that check.
    /// </summary>
    void OnClick(int id)
    {
        TipsPage.Inst.ShowTip("看完广告，现金立马到账");

        if (string.IsNullOrEmpty(UserInfo.WXOpenid))
        {
            SDKMgr.Inst.WXLogin();
            return;
        }
        TipsPage.Inst.ShowTip("看完广告，现金立马到账");
 

        // Only the first task clicked is accepted until its ad has been asked for. Clicks on other
        // tasks meanwhile are ignored.
        if(ShowAdId == -1)
        {
            ShowAdId = id;
        }
        if(ShowAdId == id)
        {
            StartCoroutine(ShowAd(id));
        }
    }
    /// <summary>
    /// -1 means no claim is pending.
    /// </summary>
    int ShowAdId = -1;

    bool Alive = false;
    IEnumerator ShowAd(int id)
    {
        // Blocks a second ad while one is pending. Alive is cleared once the ad has been asked
        // for, so a skipped ad or a refused claim leaves the tasks open.
        if (Alive)
        {
            yield break;
        }
        Alive = true;
        // Waits 0.8 seconds before requesting the ad.
        yield return new WaitForSeconds(0.8f);


        // The ad callback claims the task by id. On the reply it records the id as received,
        // refreshes the red point and rebuilds the rows.
        ADMgr.Inst.PlayRewardAd((string str) =>
        {
            HttpHandler.ReceiveCashTask(id.ToString(), (JToken data) =>
            {
                TipsPage.Inst.ShowTip("领取成功，稍后请去微信查看");
                UserInfo.ReceivedCashIds.Add(id);
                BottomCtrl.Inst.UpdateRedPoint();
                SetUI();
            });
        }, out string msg);
        Alive = false;
        ShowAdId = -1;
    }


    void SetUI()
    {
        Pool.Clear();
        Alive = false;
        ShowAdId = -1;
        var list = ConfigInfo.CashTasks;
        for (int i = 0; i < list.Count; i++)
        {
            var item = Pool.GetAItem();

            item.OnClick = OnClick;

            bool locked = false;
            // Task i unlocks once the level reaches the previous task's Goal. With Goals 5 and 10
            // and level 7, the second task is open and a third is locked, because 10 > 7.
            if (i > 0)//第一个任务不判断   是    判断第一个任务是否完成
            {
                locked = list[i - 1].Goal > UserInfo.PlayerLevel;
            }

            item.Id = list[i].Id;
            item.Title.SetText(UserInfo.PlayerLevel, list[i].Goal);

            // For example, level 7 against Goal 10 gives 0.7; 1 or more means the task is
            // complete.
            item.Progress.Value = (float)UserInfo.PlayerLevel / list[i].Goal;
            item.Title.gameObject.SetActive(!locked);
            item.Locked.SetActive(locked);
            item.Btn_Recive.interactable = !locked;
            item.CashNumber.SetText(list[i].Reward.ToString("f1"));
            item.Recived = UserInfo.ReceivedCashIds.Contains(list[i].Id);
            // Selector states: 0 locked, 1 in progress, 2 claimable, 3 received.
            item.Recive_Select.Value = locked ? 0 : item.Progress.Value >= 1 ? item.Recived ? 3 : 2 : 1;
            item.RedImage_Select.Value = locked ? 0 : 1;
            // Moving each row to the last sibling keeps the config order.
            item.InitVessel(Parent);
            item.transform.SetAsLastSibling();
            item.Active();
        }

        ADMgr.Inst.HideFeedAd();
    }


    protected override void OnUIShowBefor()
    {
        SetUI();
    }
}
