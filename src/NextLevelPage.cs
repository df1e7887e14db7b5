/*
 * Shows the level-complete page with a reward amount and an optional coin animation. With the hide
 * flag set, it only tips, hides and broadcasts MSG_StartLevel. Otherwise it resolves bound
 * children and recomputes the player level. It then starts a countdown that enables the next-level
 * control after Duration seconds, and fills the reward text, double badge, cash-task flag and role
 * progress. The next-level button counts presses in a static counter and plays a full-screen ad on
 * every fifth press. The double button always plays a reward ad, and both routes can end in
 * DoubleRecive.
 */
using DG.Tweening;
using Messegers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UIBinding;
using UnityEngine;
using UnityEngine.UI;
using UnityTimer;
using Random = UnityEngine.Random;

public class NextLevelPage : UIRoot<NextLevelPage, NextLevelPage.Data>
{
    /// <summary>
    /// Countdown length in seconds. It is truncated to an int when displayed.
    /// </summary>
    [SerializeField]
    private float Duration;

    private GameObject Normal;

    private ProgressUI Fill;

    /// <summary>
    /// Holds the result of the last role-change check made in AniHiden, which OnUIShow reads when
    /// deciding on the second feed ad.
    /// </summary>
    private bool isChangeRole;

    private VesselRefresh.VesselRefreshFinder vesselRefreshFinder;

    private Vector2 Size;

    public RectTransform DoubleImage;

    [SerializeField]
    private Transform GoldPosStart;

    [SerializeField]
    private Transform GoldPosEnd;

    private Timer timer;


    private VesselRefresh.VesselRefreshFinder VesselRefreshFinder
    {
        get
        {
            if (vesselRefreshFinder == null)
            {
                vesselRefreshFinder = new VesselRefresh.VesselRefreshFinder(GetType().Name);
            }
            return vesselRefreshFinder;
        }
    }

    private readonly Property<bool> _privateCashTaskActiveProperty = new Property<bool>();

    public bool CashTaskActive
    {
        get
        {
            return _privateCashTaskActiveProperty.GetValue();
        }
        set
        {
            _privateCashTaskActiveProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateJewelActiveProperty = new Property<bool>();

    public bool JewelActive
    {
        get
        {
            return _privateJewelActiveProperty.GetValue();
        }
        set
        {
            _privateJewelActiveProperty.SetValue(value);
        }
    }

    private readonly Property<bool> _privateNextLevelActiveProperty = new Property<bool>();

    public bool NextLevelActive
    {
        get
        {
            return _privateNextLevelActiveProperty.GetValue();
        }
        set
        {
            _privateNextLevelActiveProperty.SetValue(value);
        }
    }

    private readonly Property<string> _privateCountDownProperty = new Property<string>();

    public string CountDown
    {
        get
        {
            return _privateCountDownProperty.GetValue();
        }
        set
        {
            _privateCountDownProperty.SetValue(value);
        }
    }

	protected override void Awake()
	{
		base.Awake();
		// Registered in Awake rather than on show, so a broadcast on UpdateUIKey reaches this page
		// even while it is hidden.
		Messenger.AddListener(UpdateUIKey, UpdateUI);
	}

	private void Find()
	{
		if (!VesselRefreshFinder.Builed)
		{
			VesselRefreshFinder.ReBuild(base.transform);
			VesselRefreshFinder.SetRefres(this);
		}
	}

	public void UpdateUI()
	{
		foreach (TaskConfig task in ConfigInfo.TaskConfigs)
		{
			if (task.Goal < UserInfo.NowLevel && !UserInfo.ReceivedTaskIds.Contains(task.Id))
			{
				return;
			}
		}
	}

	protected override void OnUIShow(Data data)
	{
		if (ConfigInfo.IsHide)
		{
			MonoSingleton<TipsPage>.Inst.ShowTip("回答正确，挑战下一关！");
			HidenUI();
			Messenger.Broadcast(Constant.MSG_StartLevel);
		}
		else
		{
			Find();
			// The level page is Main before any tab trip and Song after one.
			bool onLevelPage = BottomCtrl.NowPage == PageEnum.Main || BottomCtrl.NowPage == PageEnum.Song;
			// This skips the first feed ad on exactly one level. For example, if
			// RedpocketConfigs[0].Interval is 10, no ad is shown here on level 11. The config list
			// must have at least one entry.
			if (onLevelPage && UserInfo.NowLevel != ConfigInfo.RedpocketConfigs[0].Interval + 1)
			{
				MonoSingleton<NORDAVIA.ADMgr>.Inst.ShowFeedAd();
			}
			Normal.SetActive(value: true);
			RenderTex.SetRender(active: true);
		    CalculationPlayerLevel();
			UpdateUI();
			// The next-level control stays off until the timer completes. The completion callback
			// enables it and clears the countdown text.
			NextLevelActive = false;
			timer = Timer.Register(Duration, delegate
			{
				NextLevelActive = true;
				CountDown = "";
			}, delegate(float time)
			{
				// For example, with Duration 3.7 and 1.4 seconds elapsed, this shows 3 - 1 = "2".
				CountDown = ((int)Duration - (int)time).ToString();
			});
		    GoldText = "+" + Utils.ToCNY(data.Number) + "元";
			if (UserInfo.DoubleRound > 0)
			{
				DoubleImage.gameObject.SetActive(true);
				// DOScale with From makes the badge start at twice its size and shrink to its
				// normal scale over 0.2 seconds.
				DoubleImage.DOScale(new Vector3(2f, 2f), 0.2f).From();
			}
			else
			{
				DoubleImage.gameObject.SetActive(false);
			}
			// The cash task is shown only when a non-empty openid is stored.
			if (string.IsNullOrEmpty(UserInfo.WXOpenid))
			{
				CashTaskActive = false;
			}
			else
			{
				CashTaskActive = true;
			}
			PlayerLevel = UserInfo.PlayerLevel.ToString();
			// This runs on every show. AniHiden runs it again after a role change so the progress
			// uses the new role's range.
			SetManUpAndSlider();
			if (data.NeedRoldRun)
			{
				// Each coin that lands plays a sound. When the whole flight ends, AniHiden checks
				// for a role change.
				UI_GoldRun.Instance.Register().SetPos(GoldPosStart.position, GoldPosEnd.position)
					.SetItemOnCompoleted(delegate
					{
						MonoSingleton<AudioMgr>.Inst.PlayCoinSound();
					})
					.Play(AniHiden);
			}
			if (UserInfo.RedProgress < UserInfo.RedMax && !isChangeRole && onLevelPage)
			{
				MonoSingleton<NORDAVIA.ADMgr>.Inst.ShowFeedAd();
			}
		}
	}

	private void AniHiden()
	{
		// ChangeRole is given ShowNewManPage as its callback, which opens NewManPage with the
		// number it receives.
		isChangeRole = RenderTex.ChangeRole(UserInfo.NowLevel, ShowNewManPage);
		if (isChangeRole)
		{
			RenderTex.ShowNewRole();
			SetManUpAndSlider();
		}
	}

	private void SetManUpAndSlider()
	{
		// For example, with NewRoleNextLevel 20, NowLevel 15 and CurrLevel 10, ManUp shows "6".
		// With NewRoleTotleDis 10, the fill is (15 - 10) / 10 = 0.5.
		ManUp = (RenderTex.NewRoleNextLevel - UserInfo.NowLevel + 1).ToString();
		float value = (float) (UserInfo.NowLevel - RenderTex.CurrLevel) / (float) RenderTex.NewRoleTotleDis;
		Fill.Value = value;
	}

	private void ShowNewManPage(int number)
	{
		UIRoot<NewManPage, int>.Active(number);
	}

	private void CalculationPlayerLevel()
	{
		// Listeners are told after the level is stored, so they read the new value.
		UserInfo.PlayerLevel = Utils.CalculationPlayerLevel(UserInfo.NowLevel);
		Messenger.Broadcast(Constant.MSG_UpdatePlayerLevel);
	}

	protected override void OnUIHiden()
	{
		MonoSingleton<NORDAVIA.ADMgr>.Inst.HideFeedAd();
		// Cancelling stops the countdown from enabling the next-level control after the page is
		// gone. The timer is null until the first non-hidden show.
		if (timer != null)
		{
			timer.Cancel();
		}
	}

    private readonly Property<string> _privateGoldTextProperty = new Property<string>();

    public string GoldText { get { return _privateGoldTextProperty.GetValue(); } set { _privateGoldTextProperty.SetValue(value); } }

    private readonly Property<string> _privateManUpProperty = new Property<string>();

    public string ManUp { get { return _privateManUpProperty.GetValue(); } set { _privateManUpProperty.SetValue(value); } }

    private readonly Property<string> _privatePlayerLevelProperty = new Property<string>();

    public string PlayerLevel { get { return _privatePlayerLevelProperty.GetValue(); } set { _privatePlayerLevelProperty.SetValue(value); } }

    /// <summary>
    /// Number is the reward shown in GoldText. NeedRoldRun chooses whether the coin flight plays.
    /// </summary>
    public struct Data
	{
		public int Number;

		public bool NeedRoldRun;
	}

	private void NextLevel_Btn_Fun()
	{
		MonoSingleton<NORDAVIA.ADMgr>.Inst.HideFeedAd();
		// AdNumber is static, so the count carries over between shows. Starting from 0, presses
		// one to four go straight on, and the fifth resets the count and plays a full-screen ad.
		AdNumber++;
		if (AdNumber > 4)
		{
			AdNumber = 0;
			MonoSingleton<TipsPage>.Inst.ShowTip("广告正在加载中...");
			string s;
			MonoSingleton<NORDAVIA.ADMgr>.Inst.PlayFullScreenAd(out s, delegate(int shownSeconds)
			{
				Debug.Log("看完全屏广告，关卡时间 " + shownSeconds);
				fullcount++;
				// Watching more than 20 seconds grants the double reward. At 20 or fewer, the page
				// shows a tip and starts the next level with no double.
				if (shownSeconds > 20)
				{
					DoubleRecive(true);
				}
				else
				{
					MonoSingleton<TipsPage>.Inst.ShowTip("提前跳过广告，无双倍奖励");
					HidenUI();
					Messenger.Broadcast(Constant.MSG_StartLevel);
				}
			});
		}
		else
		{
			HidenUI();
			Messenger.Broadcast(Constant.MSG_StartLevel);
		}

	}

	private void DoubleRecive_Btn_Fun()
	{
		MonoSingleton<NORDAVIA.ADMgr>.Inst.HideFeedAd();
		// Playing a reward ad here restarts the count toward the next full-screen ad.
		AdNumber = 0;
		string s;
		MonoSingleton<NORDAVIA.ADMgr>.Inst.PlayRewardAd(delegate
		{
			DoubleRecive(true);
		}, out s);
	}

	private void DoubleRecive(bool isAd = false)
	{
		// Syncs the level just finished (NowLevel - 1) as doubled. The page hides and the next
		// level starts right away, without waiting for the response. When the response arrives, it
		// sets the diamond count and UI, and shows the double-reward display only when isAd is
		// true.
		HttpHandler.LevelSync(true, UserInfo.NowLevel - 1, isDouble: true, delegate(JToken o)
		{
			JObject jObject = o.ToObject<JObject>();
			long diamondTotal = jObject.GetValue("diamondTotal").ToObject<long>();
			long diamond = jObject.GetValue("diamond").ToObject<long>();
			UserInfo.DiamondCnt = diamondTotal;
			Messenger<long>.Broadcast(Constant.MSG_SetDiamondUI, UserInfo.DiamondCnt);
			if (isAd)
			{
				MonoSingleton<DoubleRewardCtrl>.Inst.Show(2, diamond);
			}
		});
		HidenUI();
		Messenger.Broadcast(Constant.MSG_StartLevel);
	}

    public static int AdNumber;
    public int fullcount;
}
