/*
 * Drives a two-tab task page: one tab shows the daily-task sub-page and the other the cash-plan
 * sub-page. The selected tab button is drawn on top and given the selected sprite. Showing the
 * page selects the first tab and refreshes currency, level and avatar from user data. A
 * diamond-total message keeps the converted cash label current, and hiding the page disables both
 * sub-pages.
 */
using Messegers;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using VesselRefresh;

public class UI_Mession : UIRoot<UI_Mession>
{
    VesselRefreshFinder finder;

    //主任务
    private Button Btn_MainMession;
    //映金计划按钮
    Button Btn_CashMession;

    Image IS_MainMession;

    Image IS_CashMession;

    Text CashNumber;
    TextSet AboutCashNumber;

    TextSet LevelText;

    RawImage PlayerIcon;
    //返回个人中心按钮
    Button CashMy;

    /// <summary>
    /// selects[0] is the main-task tab and selects[1] the cash-plan tab; the selected one becomes
    /// the last sibling so it renders over the other.
    /// </summary>
    [SerializeField]
    Transform[] selects;
    [SerializeField]
    Sprite[] SelectOrNotSelect;   // 0: 选中 ,1 :没有选中


    protected override void Awake()
    {
        base.Awake();

        finder = VesselRefresh.VesselRefresh.Finder(transform);
        finder.SetRefres(this);
        //主任务
        Btn_MainMession.onClick.AddListener(Click_MainMession_Select);
        //映金计划按钮
        Btn_CashMession.onClick.AddListener(Click_CashMession_Select);

        CashMy.onClick.AddListener(MyCashTo);

        //排列
        selects[0].SetAsLastSibling();
        selects[0].GetComponent<Image>().sprite = SelectOrNotSelect[0];
        selects[1].SetAsFirstSibling();
        selects[1].GetComponent<Image>().sprite = SelectOrNotSelect[1];

        // SignPage's reward handler broadcasts this total after a sign-in claim, so the label
        // updates even while the page is not being shown again.
        Messenger<long>.AddListener(Constant.MSG_SetDiamondUI, (l) =>
        {
            AboutCashNumber.SetText(Utils.ToCNY(l));
        });
    }

    protected override void OnUIShow()
    {
        base.OnUIShow();

        // Resets the main tab indicator color and then selects the main tab, so every showing
        // opens on daily tasks.
        IS_MainMession.color = Color.white;
        Click_MainMession_Select();
        //更新现金币
        float cashnumber = UserInfo.DiamondCnt;
        // Values of 1000 or more are truncated to whole thousands. Example: 2500 becomes "2K",
        // while 999 stays "999".
        string cash = cashnumber >= 1000 ? ((int)(cashnumber / 1000)).ToString()+"K" : cashnumber.ToString();
        CashNumber.text =  cash;
        
        AboutCashNumber.SetText(Utils.ToCNY(UserInfo.DiamondCnt));

        LevelText.SetText(UserInfo.PlayerLevel);

        PlayerIcon.texture = UserInfo.UserAvatar;
    }

    void Click_MainMession_Select()
    {
        //排列顺序
        selects[0].SetAsLastSibling();
        selects[0].GetComponent<Image>().sprite = SelectOrNotSelect[0];
        selects[1].SetAsFirstSibling();
        selects[1].GetComponent<Image>().sprite = SelectOrNotSelect[1];

        //每日任务
        UIRoot<DayMession>.Active();

        //映金计划
        UIRoot<CashMessionPage>.Disable();
    }
    void Click_CashMession_Select()
    {
        //排列顺序
        selects[0].SetAsFirstSibling();
        selects[0].GetComponent<Image>().sprite = SelectOrNotSelect[1];
        selects[1].SetAsLastSibling();
        selects[1].GetComponent<Image>().sprite = SelectOrNotSelect[0];


        //每日任务
        UIRoot<DayMession>.Disable();
       
        //映金计划
        UIRoot<CashMessionPage>.Active();
    }

    void MyCashTo()
    {
        BottomCtrl.Inst.MyClick();
    }

    protected override void OnUIHidenBefor()
    {
        base.OnUIHidenBefor();

        // Both sub-pages are disabled before the page hides, so neither stays active on its own.
        UIRoot<DayMession>.Disable();
        UIRoot<CashMessionPage>.Disable();
    }
}
