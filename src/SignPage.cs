/*
 * Shows a daily sign-in panel once player data is ready. Init decides whether to show it from a
 * locally cached last-sign time, the server date and the sign-day count, and OpenPanel fills a
 * bound collection with one row per configured day. Claiming goes through ReceiveReward, which
 * plays a rewarded ad first for the doubled claim. The response handler caches the sign time,
 * updates the day count, broadcasts the new diamond total and closes the panel. The cached time is
 * what stops the panel from showing again on the same server day.
 */
using System;
using System.Collections.Generic;
using UIBinding;
using UnityEngine;
using DG.Tweening;
using NORDAVIA;
using Newtonsoft.Json.Linq;
using Messegers;

public class SignPage : MonoBehaviourContext
{
    static SignPage ins;

    #region 绑定数据

    /// <summary>
    /// Bound row for one day; BgImage takes the raw state while GetIndex is 1 only for a day
    /// already claimed.
    /// </summary>
    public class SignItem : ItemContext
    {
        readonly Property<string> _privateDayTextProperty = new Property<string>();
        public string DayText
        {
            get { return _privateDayTextProperty.GetValue(); }
            set { _privateDayTextProperty.SetValue(value); }
        }

        readonly Property<string> _privateRewardTextProperty = new Property<string>();
        public string RewardText
        {
            get { return _privateRewardTextProperty.GetValue(); }
            set { _privateRewardTextProperty.SetValue(value); }
        }

        readonly Property<int> _privateBgImageProperty = new Property<int>();
        public int BgImage
        {
            get { return _privateBgImageProperty.GetValue(); }
            set { _privateBgImageProperty.SetValue(value); }
        }

        readonly Property<int> _privateGetIndexProperty = new Property<int>();
        public int GetIndex
        {
            get { return _privateGetIndexProperty.GetValue(); }
            set { _privateGetIndexProperty.SetValue(value); }
        }

        /// <summary>
        /// 设置Item信息 i=0是普通 i=1已领取 i=2是签到
        /// </summary>
        /// <param name="i"></param>
        public void SetItem(int i)
        {
            // GetIndex is first set to i and then overwritten by the switch, so state 2 ends with
            // GetIndex 0 while BgImage stays 2.
            GetIndex = i;
            BgImage = i;
            switch (i)
            {
                case 0://普通
                    GetIndex = 0;
                    break;
                case 1://已领取
                    GetIndex = 1;
                    break;
                case 2://签到
                    GetIndex = 0;
                    break;
            }
        }
    }

    /// <summary>
    /// 签到集合
    /// </summary>
    public Collection<SignItem> SignCollection { private set; get; } = new Collection<SignItem>();

    #endregion
    #region IsUICtrlPanel
    public RectTransform BgRtf; //签到面板背景（活动）

    #region  弹窗隐藏标识

    public bool isPop;

    #endregion

    #region UI控件隐藏

    readonly Property<bool> _privateDoubleProperty = new Property<bool>();
    public bool DoubleBtn
    {
        get { return _privateDoubleProperty.GetValue(); }
        set { _privateDoubleProperty.SetValue(value); }
    }

    readonly Property<bool> _privateCloseProperty = new Property<bool>();
    public bool CloseBtn
    {
        get { return _privateCloseProperty.GetValue(); }
        set { _privateCloseProperty.SetValue(value); }
    }

    readonly Property<bool> _privateNormalFontProperty = new Property<bool>();
    public bool NormalFont
    {
        get { return _privateNormalFontProperty.GetValue(); }
        set { _privateNormalFontProperty.SetValue(value); }
    }
    #endregion
    #endregion

    private void Awake()
    {
        // The panel starts hidden and appears only when OpenPanel runs after MSG_DataInitOver has
        // triggered Init.
        gameObject.SetActive(false);
        ins = this;
        Messenger.AddListener(Constant.MSG_DataInitOver, Init);
       
    }



    public bool IsTodayReceive;

    public void Init()
    {
        if (ConfigInfo.IsHide)
            return;
        List<SignConfig> sign = ConfigInfo.SignConfigs;
        int signCount = UserInfo.SignDayNum;

        // The cache key is per player; with no entry the last sign defaults to one day before the
        // local date, so the same-day check below fails and the panel can open.
        string lsCache = PlayerPrefs.GetString("lastSign_" + UserInfo.PlayerID, "0");
        DateTime last = DateTime.Now.AddDays(-1);

        Debug.Log(" ---> " + lsCache);

        // ReceiveRewardHandler writes this value in the round-trip "O" format, and it is read back
        // here with Convert.ToDateTime.
        if (lsCache != "0")
            last = Convert.ToDateTime(lsCache);

        // Only calendar dates are compared with the server time, so a claim made earlier on the
        // same server day keeps the panel hidden.
        if (last.Date == UserInfo.ServerTime.Date)
        {
            gameObject.SetActive(false);
            IsTodayReceive = true;
            return;
        }


        // Once every configured day has been claimed there is nothing left to show.
        if (signCount >= sign.Count)
        {
            gameObject.SetActive(false);
            IsTodayReceive = true;
            return;
        }

        // On the very first start the flag is set and the panel is skipped, so it first appears on
        // a later Init.
        if (PlayerPrefs.GetInt("IsFirstStart",0) == 0)
        {
            PlayerPrefs.SetInt("IsFirstStart", 1);
            gameObject.SetActive(false);
            return;
        }

        // IsTodayReceive is still false here unless it was set earlier, in which case the
        // double-claim button and normal font are shown and the close button is hidden.
        bool isSign = IsTodayReceive;
        DoubleBtn = !isSign;
        CloseBtn = isSign;
        NormalFont = !isSign;


        OpenPanel();
    }
    

    public void OpenPanel()
    {
        // isPop guards against filling SignCollection twice; it is set here and never cleared in
        // this class, so later calls return at once.
        if (isPop) return;
        isPop = true;

        List<SignConfig> sign = ConfigInfo.SignConfigs;
        int signCount = UserInfo.SignDayNum;
        gameObject.SetActive(true);
        BgRtf.DOScale(new Vector3(1f, 1f, 1f), 0.2f);

        for (int i = 0; i < sign.Count; i++)
        {
            SignItem sg = new SignItem();

            // Example with SignDayNum 2: days 0 and 1 are claimed (state 1), day 2 is today's
            // sign-in (state 2) and the rest are plain (state 0).
            if (i == signCount)
            {
                sg.SetItem(2);
            }
            else if (i < signCount)
            {
                sg.SetItem(1);
            }
            else
            {
                sg.SetItem(0);
            }

            sg.DayText = "第" + NumberCast(i + 1) + "天";
            sg.RewardText = Utils.ToCNY(sign[i].Reward) + "元";

            SignCollection.Add(sg);
        }
    }

    /// <summary>
    /// Maps 0 to 9 to Chinese numerals; any other value gives an empty string, so a tenth day would
    /// show no numeral.
    /// </summary>
    private string NumberCast(int i)
    {
        var res = string.Empty;
        switch (i)
        {
            case 1:
                res = "一";
                break;
            case 2:
                res = "二";
                break;
            case 3:
                res = "三";
                break;
            case 4:
                res = "四";
                break;
            case 5:
                res = "五";
                break;
            case 6:
                res = "六";
                break;
            case 7:
                res = "七";
                break;
            case 8:
                res = "八";
                break;
            case 9:
                res = "九";
                break;
            case 0:
                res = "零";
                break;
        }

        return res;
    }

    public void ReceiveReward(params object[] isDouble)
    {
        // isDouble[0] must be a boxed int; 1 selects the doubled claim and any other value the
        // normal one.
        bool isdouble = (int)isDouble[0] == 1 ? true : false;
            //领取金币逻辑
            if ((int)isDouble[0] == 1)
            {
                // The doubled claim is sent only after the rewarded-ad callback fires; both paths
                // claim day SignDayNum + 1.
                string SlotId;
                MonoSingleton<ADMgr>.Inst.PlayRewardAd((str) =>
                {
                //领取双倍
                HttpHandler.ReceiveSignReward(isdouble, UserInfo.SignDayNum + 1, (JToken token) =>
                    {
                        ReceiveRewardHandler(token);
                        // After the shared handler runs, the per-claim diamond amount from the
                        // same response is shown in the doubling popup.
                        int NumDiamond = token.ToObject<JObject>().GetValue("diamond").ToObject<int>();
                        MonoSingleton<DoubleRewardCtrl>.Inst.Show(2, NumDiamond);

                    });

                }, out SlotId);
            }
            else
            {
                HttpHandler.ReceiveSignReward(isdouble, UserInfo.SignDayNum + 1, ReceiveRewardHandler);
            }

    }

    private void ReceiveRewardHandler(JToken jToken)
    {
        // Stores the server time rather than the local clock, so Init's same-day check compares
        // two server dates.
        PlayerPrefs.SetString("lastSign_" + UserInfo.PlayerID, UserInfo.ServerTime.ToString("O"));
        long NumDiamond = jToken.ToObject<JObject>().GetValue("diamondTotal").ToObject<long>();
        int singNum = jToken.ToObject<JObject>().GetValue("diamond").ToObject<int>();

        // The server's signDay replaces the local count, which OpenPanel uses to mark claimed
        // days.
        UserInfo.SignDayNum = jToken.ToObject<JObject>().GetValue("signDay").ToObject<int>();

        // UI_Mession listens for this message and shows the total converted by Utils.ToCNY.
        Messenger<long>.Broadcast(Constant.MSG_SetDiamondUI, NumDiamond);

        gameObject.SetActive(false);
        
        Messenger.Broadcast(Constant.MSG_Signed);
    }
}
