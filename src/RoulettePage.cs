/*
 * Runs a prize-wheel page. A button press checks the daily draw limit and plays a rewarded ad,
 * then asks the server for the draw. The server's answer updates the stored user totals and starts
 * a DOTween spin that ends on the matching angle. During the spin a per-frame setter turns the
 * wheel and triggers a tick sound and a bounce every 30 degrees. When the spin completes, the
 * prize panel and phone-shard progress refresh and a diamond update is broadcast; showing the page
 * mutes background effects and hiding it restores them.
 */
using Messegers;
using System.Collections.Generic;
using TimeBox;
using UIBinding;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json.Linq;

public class RoulettePage : UIRoot<RoulettePage>
{
    //显示/关闭提示控件
    [SerializeField]
    private GameObject Tip;
    //进度条
    [SerializeField]
    private ProgressUI Progress;
    //显示奖品图片
    [SerializeField]
    private Image TargetImage;
    //领取完成背景
    [SerializeField]
    private GameObject Getted;

    /// <summary>
    /// 不同的刻度对应的结果
    /// 0，1，2，3
    /// 对应的4种结果
    /// </summary>
    [SerializeField]
    private List<float> Angles;

    #region 第7个按钮广告免费状态

    /// <summary>
    /// Free and ADFree are switched only through the GetImage setter, which always shows exactly
    /// one of the two.
    /// </summary>
    private GameObject Free;
    private GameObject ADFree;

    #endregion

    [SerializeField]
    private Transform Roulette;

    [SerializeField]
    private Ease ease;
	/// <summary>
	/// 转盘的圈数
	/// </summary>
	[SerializeField]
	private int Times;
    /// <summary>
    /// 持续时间
    /// </summary>
	[SerializeField]
	private float Secondes;
	/// <summary>
	/// 转盘Tween
	/// </summary>
	[SerializeField]
	private Tweener tweener;

    /// <summary>
    /// 转盘的双击效果
    /// </summary>
    [SerializeField]
    private SimpleRotate rotate;

    /// <summary>
    /// Created lazily on first read, on a new scene-persistent object at the origin, so the same
    /// tick source survives scene loads; Awake reads it to assign the clip, which forces the
    /// creation early.
    /// </summary>
    private AudioSource EffectSource
    {
        get
        {
            if (effectSource == null)
            {
                GameObject go = new GameObject("EffectAudioSource");
                GameObject.DontDestroyOnLoad(go);
                go.transform.position = Vector3.zero;
                effectSource = go.AddComponent<AudioSource>();
            }
            return effectSource;
        }
    }

    /// <summary>
    /// Same lazy pattern as EffectSource but on a separate object, so the prize sound can play
    /// without cutting off a tick sound.
    /// </summary>
    private AudioSource EffectSource2
    {
        get
        {
            if (effectSource2 == null)
            {
                GameObject go = new GameObject("EffectAudioSource2");
                GameObject.DontDestroyOnLoad(go);
                go.transform.position = Vector3.zero;
                effectSource2 = go.AddComponent<AudioSource>();
            }
            return effectSource2;
        }
    }

    /// <summary>
    /// 转动效果
    /// </summary>
    [SerializeField]
    private AudioClip Clip;
    /// <summary>
    /// 获奖效果
    /// </summary>
    [SerializeField]
    private AudioClip ClipGetted;

    #region Must

    private readonly Property<string> _privateEndRouletteTimesProperty = new Property<string>();
    public string EndRouletteTimes
    {
        get { return _privateEndRouletteTimesProperty.GetValue(); }
        set { _privateEndRouletteTimesProperty.SetValue(value); }
    }

    private readonly Property<string> _privateTextProcProperty = new Property<string>();
    public string TextProc
    {
        get { return _privateTextProcProperty.GetValue(); }
        set { _privateTextProcProperty.SetValue(value); }
    }

    /// <summary>
    /// Write-only switch: any nonzero value shows ADFree and zero shows Free; both callers pass 1
    /// once LastLotteryCount is at least 1 and 0 otherwise.
    /// </summary>
    public int GetImage
    {
        set
        {
            this.ADFree.SetActive(value != 0);
            this.Free.SetActive(value == 0);
        }
    }

    private readonly Property<int> _privateShowImageIndexProperty = new Property<int>();
    public int ShowImageIndex
    {
        get { return _privateShowImageIndexProperty.GetValue(); }
        set { _privateShowImageIndexProperty.SetValue(value); }
    }
    private readonly Property<int> _privatePhoneIconProperty = new Property<int>();
    public int PhoneIcon
    {
        get { return _privatePhoneIconProperty.GetValue(); }
        set { _privatePhoneIconProperty.SetValue(value); }
    }
    private readonly Property<int> _privatePhoneNameProperty = new Property<int>();

    public int PhoneName
    {
        get { return _privatePhoneNameProperty.GetValue(); }
        set { _privatePhoneNameProperty.SetValue(value); }
    }

    private readonly Property<int> _privateRouletteImageProperty = new Property<int>();
    public int RouletteImage
    {
        get { return _privateRouletteImageProperty.GetValue(); }
        set { _privateRouletteImageProperty.SetValue(value); }
    }

    private readonly Property<string> _privateGettedContentProperty = new Property<string>();
    public string GettedContent
    {
        get { return _privateGettedContentProperty.GetValue(); }
        set { _privateGettedContentProperty.SetValue(value); }
    }

    #endregion

    private void CloseTip()
    {
        Tip.SetActive(false);
    }

    private void OpenTip()
    {
        Tip.SetActive(true);
    }

    /// <summary>
    /// 手机碎片数量不足，无法进行响应
    /// </summary>
    private void Address()
    {
        MonoSingleton<TipsPage>.Inst.ShowTip("尚未集齐手机碎片");
    }

    private AudioSource effectSource;
    private AudioSource effectSource2;

    VesselRefresh.VesselRefreshFinder finder;

	/// <summary>
	/// 抽奖的方法,进入四份抽一份
	/// </summary>
	private void GetBtn()
	{
        // Only the draw-count check and the running-spin check happen locally; the prize itself
        // comes from the server through CallBack, after the rewarded ad reports back.
        if (UserInfo.LastLotteryCount < ConfigInfo.LotteryConfig.Lottery_Count)
        {
            // Blocks a second draw while the previous spin is playing, since CallBack would kill
            // that tween and restart the wheel from wherever it had reached.
            if(tweener!=null && tweener.IsPlaying())
            {
                MonoSingleton<TipsPage>.Inst.ShowTip("请等待之前的抽奖结束");
                return;
            }

            string slotId;
            MonoSingleton<NORDAVIA.ADMgr>.Inst.PlayRewardAd((str) =>
            {
                HttpHandler.RequestRoulette(CallBack);
            }, out slotId);
        }
        else
        {
            MonoSingleton<TipsPage>.Inst.ShowTip("今日抽奖次数用完");
        }
    }

    protected override void Awake()
    {
        finder = VesselRefresh.VesselRefresh.Finder(transform);
        finder.SetRefres(this);
        base.Awake();

        // One id feeds all three bound image indexes, so the icon, name and wheel art always
        // follow the same platform value.
        int platId = GetPlateformId();

        PhoneIcon = platId;
        PhoneName = platId;
        RouletteImage = platId;

        EffectSource.clip = Clip;
        EffectSource2.clip = ClipGetted;
    }

    protected override void HidenUI()
    {
        base.HidenUI();

        Messenger.Broadcast(UIRoot<MainPage>.UpdateUIKey);
    }


    protected override void OnUIShowBefor()
    {
        base.OnUIShowBefor();

        //让背景音效停顿下
        Messenger<bool>.Broadcast(Constant.MSG_SetFxActive, false);

        // Both panels start hidden every time the page is shown, so a result from an earlier visit
        // is not left on screen.
        Tip.SetActive(false);
        Getted.SetActive(false);

        // Example: 3 shards of 10 needed shows "3/10" and fills the bar to 0.3; the float casts
        // stop integer division from rounding the fill to 0.
        TextProc = string.Format("{0}/{1}",UserInfo.PhoneShard, ConfigInfo.LotteryConfig.Need_Phone_Shard);

        Progress.Value = (float)UserInfo.PhoneShard/ (float)ConfigInfo.LotteryConfig.Need_Phone_Shard;

        //剩余次数
        EndRouletteTimes = (ConfigInfo.LotteryConfig.Lottery_Count - UserInfo.LastLotteryCount).ToString();

        // Chooses the free or the ad variant of the draw button from how many draws have already
        // been used.
        if (UserInfo.LastLotteryCount >= 1)
        {
            GetImage = 1;
        }
        else
        {
            GetImage = 0;
        }
    }

    /// <summary>
    /// 抽奖前和抽奖后的结果是相互影响的，所以理论上不能通过本地进行抽奖操作
    /// </summary>
    private void CallBack(JToken jtoken)
    {
        // lotteryId is 1-based: it indexes Angles at lotteryId - 1 below and is mapped to an item
        // type by the lottery config.
        int lotteryId = jtoken["lotteryId"].ToObject<int>();
        int num = jtoken["num"].ToObject<int>();
        // The server's count replaces the local one, so the remaining-draws text computed below
        // follows the server after every spin.
        UserInfo.LastLotteryCount = jtoken["count"].ToObject<int>();

        // Turns the bounce effect on for the length of the spin; OnComplete turns it off again.
        rotate.enabled = true;


        int itemType = ConfigInfo.LotteryConfig.GetItemType(lotteryId);
        // Types 1 and 2 add num to the local shard or diamond totals; type 3 only sets the text,
        // and any other type leaves GettedContent as it was.
        if(itemType == 1)
        {
            UserInfo.PhoneShard += num;
            GettedContent = string.Format("手机碎片  x{0}",num);
        }
        else if(itemType == 2)
        {
            UserInfo.DiamondCnt += num;
            GettedContent = string.Format("金币  x{0}",num);
        }
        else if(itemType == 3)
        {
            GettedContent = string.Format("现金红包{0}元",num);
        }

        if (UserInfo.LastLotteryCount >= 1)
        {
            GetImage = 1;
        }
        else
        {
            GetImage = 0;
        }

        EndRouletteTimes = (ConfigInfo.LotteryConfig.Lottery_Count - UserInfo.LastLotteryCount).ToString();

        //类型 1-碎片 2-金币 3-现金
        //因为IOS的转盘不同，所以需要特殊处理
        if (GetPlateformId() == 1 && itemType == 1)
        {
            this.ShowImageIndex = 3;
        }
        else
        {
            // For types 1 to 3 this gives indexes 0 to 2; index 3 is used only for type 1 when
            // GetPlateformId returns 1.
            this.ShowImageIndex = itemType - 1;
        }


        Vector3 eulerAngles = Roulette.localRotation.eulerAngles;

        // The start is the current z reduced modulo 360, so each spin begins from the wheel's
        // visible angle.
        float start = eulerAngles.z % 360;
		// The wheel goes Times full turns in the negative direction past the target, so the final
		// angle matches the Angles entry whatever the start. Example: Times 5 and Angles[0] = 45
		// give -1800 + 45 = -1755, which lands at 45 degrees.
		float angle = -360*Times+Angles[lotteryId-1];

        UnityEngine.Debug.Log("angle  "+angle);

        if (tweener != null)
            tweener.Kill();
        
        // The getter returns the captured start and SetRotation receives each eased value, so the
        // wheel moves through the ticking setter rather than being rotated directly; Secondes sets
        // the duration.
        tweener = DOTween.To(() => { return start; }, SetRotation, angle, Secondes).SetEase(ease);
        tweener.OnComplete(OnComplete);
        tweener.Play();
    }

    /// <summary>
    /// Runs once the spin reaches its target. It plays the prize sound, stops the bounce and sizes
    /// the prize image, then shows the result panel and refreshes shard progress from the totals
    /// CallBack already updated.
    /// </summary>
    private void OnComplete()
    {
        EffectSource2.Play();

        rotate.enabled = false;

        TargetImage.SetNativeSize();
        Getted.SetActive(true);

        TextProc = string.Format("{0}/{1}", UserInfo.PhoneShard, ConfigInfo.LotteryConfig.Need_Phone_Shard);

        Progress.Value = (float)UserInfo.PhoneShard / (float)ConfigInfo.LotteryConfig.Need_Phone_Shard;

        //更新钻石的显示值
        Messenger.Broadcast(Constant.MSG_UpdateDiamond);
    }

    

    protected override void OnUIHiden()
    {
        // Undoes the mute sent in OnUIShowBefor by sending true on the same message.
        base.OnUIHiden();

        //设置背景音效播放
        Messenger<bool>.Broadcast(Constant.MSG_SetFxActive,true);
    }

    //关闭结果页面
    private void CloseGetted()
    {
        Getted.SetActive(false);
    }

    //每间隔30度，必定会触发一次双击效果
    //设置旋转
    private void SetRotation(float z)
    {
        // A tick fires once per 30 degrees travelled since the last tick, in either direction.
        // Example: spinning from 0 toward -1755, the first tick comes on the first frame with z at
        // or below -30.
        Vector3 angle = Roulette.localRotation.eulerAngles;

        angle.z = z;

        if (Mathf.Abs(z - CurrAngle) >= 30)
        {
            // The tick sound plays only while Child's object is active, but the bounce and the
            // CurrAngle update happen either way.
            if (Child.gameObject.activeSelf)
                EffectSource.Play();

            rotate.SetRotateAngle(30);

            CurrAngle = z;
        }
        // Only z changes; x and y keep the values of the current local rotation.
        Roulette.localRotation = Quaternion.Euler(angle);
    }

    /// <Summary>
    /// 平台标签
    /// </Summary>
    public static int GetPlateformId()
    {
            // Returns 0 unconditionally, so every platform-based index in this class uses 0.
            return 0;
    }

    /// <summary>
    /// The z of the last tick in SetRotation; it starts at 0 and is never reset, so it carries over
    /// from one spin to the next.
    /// </summary>
    private float CurrAngle;
}
