/*
 * Reward popup that shows a cash amount and a running total, with an optional guide pointing at
 * the cash button. Find resolves Guide and HandPos by name once through a lazily created finder,
 * so Awake must run before the show hooks use them. OnUIShowBefor fills the texts and the guide,
 * and ShowUI then closes the popup at once when ConfigInfo.IsHide is set. The cash button hides
 * the popup and opens CNYPage with IsFirst true, so that page shows its own guide.
 */
using UnityEngine;
using UnityEngine.UI;
using UIBinding;

public class CashRedPage : UIRoot<CashRedPage, CashRedPage.Data>
{
    private GameObject Guide;
    private RectTransform HandPos;
    VesselRefresh.VesselRefreshFinder refreshFinder;
    /// <summary>
    /// Show parameter: the amount just won, the new total, and whether to show the guide.
    /// </summary>
    public struct Data
    {
        public float Cash;
        public float TotalCash;
        public bool isFirst;

        public Data(float cash, float totalCash, bool isfirst)
        {
            Cash = cash;
            TotalCash = totalCash;
            isFirst = isfirst;
        }
    }
    public string CashText { get { return _privateCashTextProperty.GetValue(); } set { _privateCashTextProperty.SetValue(value); } }
    private readonly Property<string> _privateCashTextProperty = new Property<string>();

    public string TotalText { get { return _privateTotalTextProperty.GetValue(); } set { _privateTotalTextProperty.SetValue(value); } }
    private readonly Property<string> _privateTotalTextProperty = new Property<string>();


    /// <summary>
    /// Created on first access and keyed by this class's name.
    /// </summary>
    private VesselRefresh.VesselRefreshFinder RefreshFinder
    {
        get
        {
            if (refreshFinder == null)
            {
                refreshFinder = new VesselRefresh.VesselRefreshFinder(GetType().Name);
            }

            return refreshFinder;
        }
    }
    protected override void Awake()
    {
        base.Awake();
        Find();
    }

    /// <summary>
    /// Hides every UI and broadcasts the start of the next level.
    /// </summary>
    void NextLevel_Btn_Fun()
    {
        UIBase.HidenAll();
        Messenger.Broadcast(Constant.MSG_StartLevel);
    }

    void Cash_Btn_Fun()
    {
        HidenUI();
        //关闭导航->显示红包界面->发送跳转事件
        Guide.SetActive(false);

        GuidePage.Inst.AnswerGuide(false, HandPos.anchoredPosition);

        BottomCtrl.Inst.MyOpen(new CNYPage.Data(true));
    }

    void Find()
    {
        // Builed guards the rebuild, so repeated Find calls keep the first lookup.
        if (!RefreshFinder.Builed)
        {
            RefreshFinder.ReBuild(transform);
            Guide = RefreshFinder.GetGameObject("Guide");
            HandPos = RefreshFinder.GetComponent<RectTransform>("HandPos");
        }
    }

    protected override void ShowUI(Data param)
    {
        base.ShowUI(param);
        // When IsHide is set, the popup closes right after showing, with the guide it started.
        // OnUIShowBefor has already filled the texts.
        if (ConfigInfo.IsHide)
        {
            //关闭该界面
            GuidePage.Inst.AnswerGuide(false, HandPos.anchoredPosition);
            HidenUI();
            return;
        }
    }
    //数据参数
    protected override void OnUIShowBefor(Data param)
    {
        // Both amounts use two decimals, so 1.5 shows as "1.50".
        CashText = param.Cash.ToString("F2");

        TotalText = param.TotalCash.ToString("F2");

        Guide.SetActive(param.isFirst);
        if (param.isFirst)
        {
            GuidePage.Inst.AnswerGuide(true, HandPos.anchoredPosition);
        }
    }
}
