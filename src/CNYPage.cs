/*
 * Drives the cash-withdrawal page. It fills one bindable item per entry in ConfigInfo.CashConfigs,
 * tracks which tier is selected, and sends a withdrawal request for that tier when the balance
 * covers its CashNeed. UpdateUI rebuilds the items and resets the selection to tier 0. Item clicks
 * reach the page through two callbacks: OnItemClick deselects the previous item, and
 * ToCMYWay_Click switches the info panel and records the selected index in id. ShowUI fetches
 * login and answer counts that ToCMYWay_Click later writes into the tier description. While the
 * page is shown, a withdrawal-success broadcast calls SetUI, which marks the first item as taken.
 */
using UIBinding;
using UnityEngine;
using DG.Tweening;
using UnityTimer;
using System;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using NORDAVIA;


public class CNYPage : UIRoot<CNYPage, CNYPage.Data>
{
    /// <summary>
    /// Show parameter. IsFirst turns on the guide overlay and the mask when the page opens.
    /// </summary>
    public struct Data
    {
        public bool IsFirst;

        public Data(bool isfirst)
        {
            IsFirst = isfirst;
        }
    }

    /// <summary>
    /// Bound list of tier items. Entries are reused across UpdateUI calls by index, and this page
    /// never removes them.
    /// </summary>
    public Collection<CNYVesselItem> CNYVesselItemCollection { get; } = new Collection<CNYVesselItem>();

    /// <summary>
    /// One withdrawal tier cell. Its three flags reach the bound properties only through SetFlags
    /// and BGSetter, so changing a flag shows nothing until SetUI runs.
    /// </summary>
    public class CNYVesselItem : ItemContext
    {
        public Action<int> OnClick;
        public int ID { get; set; }
        public bool IsGetted = false;
        public bool IsNewer = false;
        public bool IsSelect = false;

        /// <summary>
        /// Marks this cell selected and redraws it before passing its ID to the page, which uses
        /// the ID as the tier index.
        /// </summary>
        public override void Click()
        {
            base.Click();
            IsSelect = true;
            SetUI();
            OnClick?.Invoke(ID);
        }
        /// <summary>
        /// Only stores the flags; a SetUI call has to follow for them to appear.
        /// </summary>
        public void SetValue(bool isgetted, bool isnewer, bool isselect)
        {
            IsGetted = isgetted;
            IsNewer = isnewer;
            IsSelect = isselect;
        }

        /// <summary>
        /// Amount last given to SetUI(float). The no-argument SetUI reuses it when it redraws.
        /// </summary>
        float Numbers;

        /// <summary>
        /// Redraws from the current flags and the stored amount. RedPackIndex is 0 for the selected
        /// cell and 1 otherwise.
        /// </summary>
        public void SetUI()
        {
            SetFlags();
            BGSetter();
            RedNumber = Numbers.ToString();
            RedPackIndex = IsSelect ? 0 : 1;
        }

        /// <summary>
        /// Stores the amount, then redraws. float.ToString drops trailing zeros, so 0.3f shows as
        /// "0.3".
        /// </summary>
        public void SetUI(float number)
        {
            Numbers = number;
            RedNumber = Numbers.ToString();
            SetFlags();
            BGSetter();
            RedPackIndex = IsSelect ? 0 : 1;
        }

        /// <summary>
        /// The flag shows when the cell is taken or new. Taken wins and gives image 0, new but not
        /// taken gives 1, and with neither flag set it is hidden with index 0.
        /// </summary>
        private void SetFlags()
        {
            int flagIndex = 0;
            if (IsGetted)
            {
                flagIndex = 0;
            }
            else if (IsNewer)
            {
                flagIndex = 1;
            }
            FlagActive = IsNewer || IsGetted;
            FlagImage = flagIndex;
        }

        private void BGSetter()
        {
            IndexImage = IsSelect;
        }

        /// <summary>
        /// Bindable properties; each setter pushes the value through its Property&lt;T&gt; holder.
        /// </summary>
        public int RedPackIndex { get { return _privateRedPackIndexProperty.GetValue(); } set { _privateRedPackIndexProperty.SetValue(value); } }
        private readonly Property<int> _privateRedPackIndexProperty = new Property<int>();
        public bool IndexImage { get { return _privateIndexImageProperty.GetValue(); } set { _privateIndexImageProperty.SetValue(value); } }
        private readonly Property<bool> _privateIndexImageProperty = new Property<bool>();
        public int FlagImage { get { return _privateFlagImageProperty.GetValue(); } set { _privateFlagImageProperty.SetValue(value); } }
        private readonly Property<int> _privateFlagImageProperty = new Property<int>();
        public bool FlagActive { get { return _privateFlagActiveProperty.GetValue(); } set { _privateFlagActiveProperty.SetValue(value); } }
        private readonly Property<bool> _privateFlagActiveProperty = new Property<bool>();
        public string RedNumber { get { return _privateRedNumberProperty.GetValue(); } set { _privateRedNumberProperty.SetValue(value); } }
        private readonly Property<string> _privateRedNumberProperty = new Property<string>();
    }
    /// <summary>
    /// Set in Awake to a value with IsFirst false.
    /// </summary>
    public static Data DefaultData;
    private GameObject Guide;
    private RectTransform HandPos;
    /// <summary>
    /// Keeps the withdrawal-success listener to one registration per showing; HidenUI removes it
    /// and clears this flag.
    /// </summary>
    private bool isAddListener;
    public bool ScrollViewActive { get { return _privateScrollViewActiveProperty.GetValue(); } set { _privateScrollViewActiveProperty.SetValue(value); } }
    private readonly Property<bool> _privateScrollViewActiveProperty = new Property<bool>();
    public bool HidePageActive { get { return _privateHidePageActiveProperty.GetValue(); } set { _privateHidePageActiveProperty.SetValue(value); } }
    private readonly Property<bool> _privateHidePageActiveProperty = new Property<bool>();
    private TextSet Text_ID;
    private TextSet CNYNumber;
    private GameObject Img_Mask;
    VesselRefresh.VesselRefreshFinder refreshFinder;
    public GameObject info1;
    public GameObject info2;
    public Text DesText;
    public Image Progress;
    public Text Titel;
    public Text ProgressText;
    public GameObject ProgressGO;
    public Text TipText;
    private int ContinuityLogin;//总登录天数
    /// <summary>
    /// Questions answered correctly today, as returned by the server; shown in tier descriptions.
    /// </summary>
    private int RightAnswerDay;

    /// <summary>
    /// Builds the refresh finder over this page's transform, registers the page with it, and starts
    /// on the first info panel.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        refreshFinder = VesselRefresh.VesselRefresh.Finder(transform);
        refreshFinder.SetRefres(this);

        DefaultData = new Data(false);

        SetInfo(1);
    }

    /// <summary>
    /// 1 shows info1; any other value shows info2.
    /// </summary>
    private void SetInfo(int i)
    {
        if (i == 1)
        {
            info1.SetActive(true);
            info2.SetActive(false);
        }
        else
        {
            info1.SetActive(false);
            info2.SetActive(true);
        }
    }
    /// <summary>
    /// 刷新界面
    /// </summary>
    void UpdateUI()
    {
        // Shows the first 8 characters of the device hash as the user id.
        Text_ID.SetText(Utils.GetDeviceMD5().Substring(0, 8));
        CNYNumber.SetText(Utils.ToCNY(UserInfo.DiamondCnt));
        if (!isAddListener)
        {
            Messenger.AddListener(Constant.MSG_WithdrawalSecceed, SetUI);
            isAddListener = true;
        }

        var list = ConfigInfo.CashConfigs;

        for (int i = 0; i < list.Count; i++)
        {
            var item = CNYVesselItemCollection.GetItem(i);
            if (item == null)
            {
                item = new CNYVesselItem();
                CNYVesselItemCollection.Add(item);
            }

            // Item 0 becomes both StartItem and Last, and id goes back to 0, so each refresh
            // selects the first tier again. This matches the isselect argument i == 0 below.
            if (i == 0)
            {
                StartItem = item;
                Last = item;
                id = 0;
            }

            item.OnClick = ToCMYWay_Click;
            item.OnItemClick = OnItemClick;
            item.ID = i;
            // This text is replaced two lines down by SetUI(CashNum).
            item.RedNumber = list[i].CashNum.ToString();
            // Item i counts as taken when UserInfo.RedNum is greater than i. For example, RedNum 2
            // marks items 0 and 1.
            item.SetValue(UserInfo.RedNum > i, list[i].IsNew, i == 0);
            item.SetUI(list[i].CashNum);
        }
    }

    /// <summary>
    /// While the guide is visible and the page is active, the guide hand is moved to HandPos every
    /// frame so it follows the layout.
    /// </summary>
    void Update()
    {
        if (Guide.activeInHierarchy && ActiveIs)
        {
            GuidePage.Inst.AnswerGuide(true, HandPos.position);
        }
    }
    #region 隐藏显示
    /// <summary>
    /// IsHide swaps the scrolling tier list for the hidden page.
    /// </summary>
    protected override void ShowUI(Data param)
    {
        if (ConfigInfo.IsHide)
        {
            ScrollViewActive = false;
            HidePageActive = true;
        }
        else
        {
            ScrollViewActive = true;
            HidePageActive = false;
        }

        //获取提现cell上的数据
        HttpHandler.GetWithdrawalInfo((JToken token) =>
        {
            // The callback only stores the counts. The text that uses them is built when a tier
            // above 0 is clicked, so a click before the reply shows the earlier values, which are
            // 0 on the first show.
            Debug.Log("获取提现信息 ： " + token);
            RightAnswerDay = token.Value<int>("rightAnswerDay");
            ContinuityLogin = token.Value<int>("continuityLogin");
        });

        // UpdateUI runs before base.ShowUI and resets the selection to tier 0; the info panel is
        // reset to 1 at the end.
        UpdateUI();
        Guide.SetActive(param.IsFirst);
        Img_Mask.SetActive(param.IsFirst);
        if (param.IsFirst)
        {
            GuidePage.Inst.AnswerGuide(true, HandPos.position);
        }

        base.ShowUI(param);
        ADMgr.Inst.HideFeedAd();

        SetInfo(1);
    }

    /// <summary>
    /// Closes the withdrawal list page before this page hides.
    /// </summary>
    protected override void OnUIHidenBefor()
    {
        base.OnUIHidenBefor();
        UIRoot<CNYListPage>.Disable();
    }
    /// <summary>
    /// Removing the listener stops SetUI from running while the page is hidden. Clearing the flag
    /// lets the next UpdateUI add the listener again.
    /// </summary>
    protected override void HidenUI()
    {
        base.HidenUI();
        if (isAddListener)
        {
            Messenger.RemoveListener(Constant.MSG_WithdrawalSecceed, SetUI);
            isAddListener = false;
        }
    }
    #endregion
    #region HttpCalback/Button
    public void FeedBackOnclick()
    {
        FeedBackPageCtrl.Inst.ShowPage();
    }

    public void PrivacyPolicyOnclick()
    {
        Application.OpenURL("https://docs.example/resmusic/doc/Privacy.html");
    }

    public void UserAgreementOnclick()
    {
        Application.OpenURL("https://docs.example/resmusic/doc/User.html");
    }

    public string RedPackText { get { return _privateRedPackTextProperty.GetValue(); } set { _privateRedPackTextProperty.SetValue(value); } }
    private readonly Property<string> _privateRedPackTextProperty = new Property<string>();
    /// <summary>
    /// Hides the page by broadcasting its own hide key.
    /// </summary>
    void Back_Btn_Fun()
    {
        Messenger.Broadcast(HidenUIKey);
    }

    /// <summary>
    /// The list page opens only once a WeChat openid is bound; otherwise a tip is shown.
    /// </summary>
    void ToCNYList_Btn_Fun()
    {
        if (string.IsNullOrEmpty(UserInfo.WXOpenid))
        {
            TipsPage.Inst.ShowTip("请先绑定微信");
            return;
        }
        UIRoot<CNYListPage>.Active();
    }

    void ToCNY_Btn_Fun()
    {
        //导航关闭
        Guide.SetActive(false);
        Img_Mask.SetActive(false);
        GuidePage.Inst.AnswerGuide(false);

        // id is the selected tier (0 each time the page opens). It indexes CashConfigs, so it must
        // stay within the list.
        if (UserInfo.DiamondCnt >= ConfigInfo.CashConfigs[id].CashNeed)
        {
            // With enough balance but no openid, this starts WeChat login and stops, so the user
            // has to press again after logging in.
            if (string.IsNullOrEmpty(UserInfo.WXOpenid))
            {
                SDKMgr.Inst.WXLogin();
                return;
            }

            // Sends the tier's config Id, not its list index. On success it stores the new total
            // from diamondTotal, rebuilds the list (selection back to tier 0) and marks the first
            // item as taken.
            HttpHandler.RedWithdraw(ConfigInfo.CashConfigs[id].Id.ToString(), (token) =>
            {
                UserInfo.DiamondCnt = token.Value<long>("diamondTotal");
                TipsPage.Inst.ShowTip("提现成功，请在微信查看");
                Common.Debugger.Log("红包提现");
                UpdateUI();
                SetUI();
            });
        }
        else
        {
            TipsPage.Inst.ShowTip("金币数量未达到提现要求！");
        }
    }
    #endregion

    #region 刷新列表
    /// <summary>
    /// Marks the first tier item as taken and redraws it. The other items keep the flags UpdateUI
    /// gave them.
    /// </summary>
    void SetUI()
    {
        if (StartItem != null)
        {
            StartItem.IsGetted = true;
            StartItem.SetUI();
        }
    }

    /// <summary>
    /// Selected tier index. ToCMYWay_Click sets it and UpdateUI resets it to 0, and ToCNY_Btn_Fun
    /// uses it to index CashConfigs.
    /// </summary>
    public int id;

    /// <summary>
    /// When a different item is clicked, deselects and redraws the previous one, then remembers the
    /// clicked one. A context that is not a CNYVesselItem leaves Last null.
    /// </summary>
    void OnItemClick(ItemContext context)
    {
        if (Last != null && Last != context)
        {
            Last.IsSelect = false;
            Last.SetUI();
        }

        Last = context as CNYVesselItem;
    }
    CNYVesselItem Last;
    CNYVesselItem StartItem;

    /// <summary>
    /// Tier 0 shows info1. Indices 1 to 5 show info2 with fixed balance thresholds 300, 500, 800,
    /// 1000 and 2000 and login-day targets 5, 30, 50, 90 and 180.
    /// </summary>
    void ToCMYWay_Click(int index)
    {
        if (index == 0)
        {
            SetInfo(1);
        }
        else
        {
            SetInfo(2);

            //金额
            int Cash = Mathf.FloorToInt(float.Parse(Utils.ToCNY(UserInfo.DiamondCnt)));

            switch (index)
            {
                case 1://300
                    // Below the threshold, the progress block is hidden and only the requirement
                    // tip is shown.
                    if (Cash >= 300)
                    {
                        ProgressGO.SetActive(true);
                        TipText.gameObject.SetActive(false);
                        Titel.text = "300元提现说明";
                        DesText.text =
                        $"满足条件立即提现：累计登陆5天，每天答对80道题\n" +
                        $"\t【已累计登陆天数】：{ContinuityLogin}天\n" +
                        $"\t【今日答对题目数】：{RightAnswerDay}题";

                        // Progress starts at 0.6 and reaches 1 at 5 days. ContinuityLogin 2 gives
                        // 0.6 + 0.4 * 2 / 5 = 0.76, and 5 or more clamps to 1.
                        float pr = Mathf.Clamp(0.6f + (0.4f * ContinuityLogin / 5f), 0.6f, 1f);//输入的是0-1,但是要求0.6-1之间的数字
                        Progress.fillAmount = pr;
                    }
                    else
                    {
                        ProgressGO.SetActive(false);
                        TipText.gameObject.SetActive(true);
                        TipText.text = "提现条件：余额满足300元";
                    }
                    break;
                case 2:
                    if (Cash >= 500)
                    {
                        ProgressGO.SetActive(true);
                        TipText.gameObject.SetActive(false);
                        Titel.text = "500元提现说明";
                        DesText.text =
                        $"满足条件立即提现：累计登陆30天，每天答对80道题\n" +
                        $"\t【已累计登陆天数】：{ContinuityLogin}天\n" +
                        $"\t【今日答对题目数】：{RightAnswerDay}题";

                        // Same scale over 30 days: 15 days gives 0.8.
                        float pr = Mathf.Clamp(0.6f + (0.4f * ContinuityLogin / 30f), 0.6f, 1f);//输入的是0-1,但是要求0.6-1之间的数字
                        Progress.fillAmount = pr;
                    }
                    else
                    {
                        ProgressGO.SetActive(false);
                        TipText.gameObject.SetActive(true);
                        TipText.text = "提现条件：余额满足500元";
                    }
                    break;
                case 3:
                    if (Cash >= 800)
                    {
                        ProgressGO.SetActive(true);
                        TipText.gameObject.SetActive(false);
                        Titel.text = "800元提现说明";
                        DesText.text =
                        $"满足条件立即提现：累计登陆50天，每天答对80道题\n" +
                        $"\t【已累计登陆天数】：{ContinuityLogin}天\n" +
                        $"\t【今日答对题目数】：{RightAnswerDay}题";

                        // Same scale over 50 days: 10 days gives 0.68.
                        float pr = Mathf.Clamp(0.6f + (0.4f * ContinuityLogin / 50f), 0.6f, 1f);//输入的是0-1,但是要求0.6-1之间的数字
                        Progress.fillAmount = pr;
                    }
                    else
                    {
                        ProgressGO.SetActive(false);
                        TipText.gameObject.SetActive(true);
                        TipText.text = "提现条件：余额满足800元";
                    }
                    break;
                case 4:
                    if (Cash >= 1000)
                    {
                        ProgressGO.SetActive(true);
                        TipText.gameObject.SetActive(false);
                        Titel.text = "1000元提现说明";
                        DesText.text =
                        $"满足条件立即提现：累计登陆90天，每天答对80道题\n" +
                        $"\t【已累计登陆天数】：{ContinuityLogin}天\n" +
                        $"\t【今日答对题目数】：{RightAnswerDay}题";

                        // Same scale over 90 days: 45 days gives 0.8.
                        float pr = Mathf.Clamp(0.6f + (0.4f * ContinuityLogin / 90f), 0.6f, 1f);//输入的是0-1,但是要求0.6-1之间的数字
                        Progress.fillAmount = pr;
                    }
                    else
                    {
                        ProgressGO.SetActive(false);
                        TipText.gameObject.SetActive(true);
                        TipText.text = "提现条件：余额满足1000元";
                    }
                    break;
                case 5:
                    if (Cash >= 2000)
                    {
                        ProgressGO.SetActive(true);
                        TipText.gameObject.SetActive(false);
                        Titel.text = "2000元提现说明";
                        DesText.text =
                        $"满足条件立即提现：累计登陆180天，每天答对80道题\n" +
                        $"\t【已累计登陆天数】：{ContinuityLogin}天\n" +
                        $"\t【今日答对题目数】：{RightAnswerDay}题";

                        // Same scale over 180 days: 36 days gives 0.68.
                        float pr = Mathf.Clamp(0.6f + (0.4f * ContinuityLogin / 180f), 0.6f, 1f);//输入的是0-1,但是要求0.6-1之间的数字
                        Progress.fillAmount = pr;
                    }
                    else
                    {
                        ProgressGO.SetActive(false);
                        TipText.gameObject.SetActive(true);
                        TipText.text = "提现条件：余额满足2000元";
                    }
                    break;
                // Indices above 5 leave the info2 contents as they were last set.
                default:
                    break;
            }
        }

        // Recorded for every index, so a later withdraw press uses the last clicked tier.
        id = index;
    }
    #endregion
}
