/*
 * Drives the bottom tab bar. Each tab click records the page in the static NowPage, closes or
 * opens the matching UI roots, sets the highlighted button index through a binding property, and
 * swaps between the game's music and the background music. When data loading ends, the
 * MSG_DataInitOver listeners reveal the bar's elements and count claimable daily and cash tasks
 * for the red badge. That count reads ConfigInfo and UserInfo, so it only means something after
 * the configuration has been loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using UIBinding;

public enum PageEnum
{
    Main,
    Song,
    Task,
    My
}
public class BottomCtrl : MonoBehaviourContext
{
    /// <summary>
    /// Set in Awake, so it points at the most recently awakened bar.
    /// </summary>
    public static BottomCtrl Inst;
    public int ClickBtnIndex
    {
        get => _privateClickBtnIndexProperty.GetValue();
        set
        {
            _privateClickBtnIndexProperty.SetValue(value, false);
        }
    }
    public string RedPointText
    {
        get => _privateRedPointTextProperty.GetValue();
        set
        {
            _privateRedPointTextProperty.SetValue(value, false);
        }
    }
    public bool RedPointActive
    {
        get => _privateRedPointActiveProperty.GetValue();
        set
        {
            _privateRedPointActiveProperty.SetValue(value, false);
        }
    }
    public bool TainmentActive
    {
        get => _privateTainmentActiveProperty.GetValue();
        set
        {
            _privateTainmentActiveProperty.SetValue(value, false);
        }
    }
    public bool TaskBtnActive
    {
        get => _privateTaskBtnActiveProperty.GetValue();
        set
        {
            _privateTaskBtnActiveProperty.SetValue(value, false);
        }
    }
    public Image[] ButtonImages;
    public List<ButtonSprite> AllSprites;

    public int DayMessionCount { get; private set; }
    public int CashMessionCount { get; private set; }
    /// <summary>
    /// Static, so it is shared by all instances and keeps its value when the bar object is
    /// destroyed; it starts on Main.
    /// </summary>
    public static PageEnum NowPage = PageEnum.Main;

    /// <summary>
    /// The selected button starts as index 1, the value SongClick sets; the other handlers set 3 or
    /// 4.
    /// </summary>
    private readonly UIBinding.Property<int> _privateClickBtnIndexProperty = new UIBinding.Property<int>(1);
    private readonly UIBinding.Property<string> _privateRedPointTextProperty = new UIBinding.Property<string>();
    private readonly UIBinding.Property<bool> _privateRedPointActiveProperty = new UIBinding.Property<bool>();
    private readonly UIBinding.Property<bool> _privateTainmentActiveProperty = new UIBinding.Property<bool>();
    private readonly UIBinding.Property<bool> _privateTaskBtnActiveProperty = new UIBinding.Property<bool>();

    private void Awake()
    {
        Inst = this;
        // Both listeners run on the same message: the first recomputes the badge, the second turns
        // on TainmentActive and shows the task button unless ConfigInfo.IsHide is set.
        Messenger.AddListener(Constant.MSG_DataInitOver, UpdateRedPoint);
        Messenger.AddListener(Constant.MSG_DataInitOver, () =>
        {
            TainmentActive = true;
            TaskBtnActive = !ConfigInfo.IsHide;
        });
    }
    /// <summary>
    /// 更新任务红点
    /// </summary>
    public void UpdateRedPoint()
    {
        CaculationDayMessionCount();
        CaculationCashMessionCount();
        // Example: 3 daily plus 2 cash tasks give the text "5" and turn the badge on; a total of 0
        // hides the badge.
        string count = (DayMessionCount + CashMessionCount).ToString();
        if (Utils.StrLengthSingle(count, 2))
        {
            count = "99";
        }
        RedPointText = count;
        RedPointActive = DayMessionCount + CashMessionCount != 0;
    }

    /// <summary>
    /// 计算日常任务红点
    /// </summary>
    private void CaculationDayMessionCount()
    {
        //判断日常任务可领取数量
        List<TaskConfig> taskConfigList = ConfigInfo.TaskConfigs;
        int dayCount = 0;
        // A daily task counts when it has not been received yet and the level before the current
        // one reaches its goal. With NowLevel 6, nowLv is 5, so goals up to 5 count and goal 6
        // does not.
        int nowLv = UserInfo.NowLevel - 1;
        foreach (TaskConfig item in taskConfigList)
        {
            //未领取的，且 用户等级 >= 对应任务等级
            if (!UserInfo.ReceivedTaskIds.Contains(item.Id) && nowLv >= item.Goal)
            {
                dayCount++;
            }
        }
        DayMessionCount = dayCount;
    }
    /// <summary>
    /// 计算现金任务红点
    /// </summary>
    private void CaculationCashMessionCount()
    {
        //判断钞票任务可领取数量
        List<CashTask> cashTaskConfigLists = ConfigInfo.CashTasks;
        int cashCount = 0;
        foreach (CashTask item in cashTaskConfigLists)
        {
            //未领取的，且 用户等级 >= 对应任务等级
            if (!UserInfo.ReceivedCashIds.Contains(item.Id) && UserInfo.PlayerLevel >= item.Goal)
            {
                cashCount++;
            }
        }
        CashMessionCount = cashCount;
    }


    /// <summary>
    /// 检查ios是否屏蔽
    /// </summary>
    public void CheckIosHide(bool isHide)
    {
        gameObject.SetActive(!isHide);
    }
    /// <summary>
    /// 歌曲界面
    /// </summary>
    public void SongClick()
    {
        if (NowPage == PageEnum.Main) return;
        NowPage = PageEnum.Song;
        // The guide and the task and CNY pages are closed before the NextLevelPage check, so the
        // tab still switches even when the music step is skipped.
        MonoSingleton<GuidePage>.Inst.AnswerGuide(false);
        UIRoot<UI_Mession>.Disable();
        UIRoot<CNYPage, CNYPage.Data>.Disable();
        ClickBtnIndex = 1;
        // While NextLevelPage is open, the music is left as it is.
        if (UIRoot<NextLevelPage, NextLevelPage.Data>.ActiveIs)
        {
            return;
        }      
        MonoSingleton<GameMgr>.Inst.PlayMusic();
        MonoSingleton<AudioMgr>.Inst.StopBGM();
    }
    /// <summary>
    /// 任务界面
    /// </summary>
    public void TaskClick()
    {
        if (NowPage == PageEnum.Task) return;
        MonoSingleton<NORDAVIA.ADMgr>.Inst.HideFeedAd();
        NowPage = PageEnum.Task;
        UIRoot<CNYPage, CNYPage.Data>.Disable();
        UIRoot<UI_Mession>.Active();
        ClickBtnIndex = 3;
        MonoSingleton<GameMgr>.Inst.PauseMusic();
        // PlayBGM returns early when the source is already playing, so switching between the task
        // and my pages keeps the music running without restarting it.
        MonoSingleton<AudioMgr>.Inst.PlayBGM();
        MonoSingleton<GuidePage>.Inst.AnswerGuide(false);
    }
    /// <summary>
    /// 我的界面
    /// </summary>
    public void MyClick()
    {
        if (NowPage == PageEnum.My) return;
        MonoSingleton<NORDAVIA.ADMgr>.Inst.HideFeedAd();
        MonoSingleton<GuidePage>.Inst.AnswerGuide(false);
        // MyOpen does the actual switch; the false flag is passed to CNYPage unchanged.
        MyOpen(new CNYPage.Data(false));
    }
    /// <summary>
    /// 打开'我的'界面
    /// </summary>
    public void MyOpen(CNYPage.Data data)
    {
        // Unlike MyClick, this checks neither NowPage nor hides the feed ad, so callers that open
        // the page directly skip those steps.
        NowPage = PageEnum.My;
        UIRoot<UI_Mession>.Disable();
        UIRoot<CNYPage, CNYPage.Data>.Active(data);
        ClickBtnIndex = 4;
        MonoSingleton<GameMgr>.Inst.PauseMusic();
        MonoSingleton<AudioMgr>.Inst.PlayBGM();
    }
}
