/*
 * Shows a reward popup for an integer amount, or for custom text passed through the static Active
 * overload. Before showing, it sets the text, shows a feed ad, and hides the close button behind a
 * three-second countdown. The double button plays a reward ad, then invokes DoubleCallBack with
 * the amount. It then shows the double-reward display with kind 1 for a plain amount or 2 when
 * custom text was set. Hiding clears the text so a later plain Active shows the number.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityTimer;

public class RewardJewelPage : UIRoot<RewardJewelPage, int>
{
	public static RewardJewelPage.CallBackDelegate DoubleCallBack { private get; set; }

	protected override void Awake()
	{
		base.Awake();
		this.finder = VesselRefresh.VesselRefresh.Finder(base.transform, "");
		this.finder.SetRefres(this);
	}

	public static void Active(string content, int param)
	{
		// The text is stored before the show broadcast because OnUIShowBefor reads it to choose
		// between the text and the formatted amount.
		RewardJewelPage.Contetnt = content;
		UIRoot<RewardJewelPage, int>.Active(param);
	}

	protected override void OnUIShowBefor(int param)
	{
		base.OnUIShowBefor(param);
		this.number = param;
		if (string.IsNullOrEmpty(RewardJewelPage.Contetnt))
		{
			this.GetNumberText.SetText(Utils.ToCNY(param));
		}
		else
		{
			Debug.Log("-->" + RewardJewelPage.Contetnt);
			this.GetNumberText.text = RewardJewelPage.Contetnt;
		}
		MonoSingleton<NORDAVIA.ADMgr>.Inst.ShowFeedAd();
		this.CountDownText.gameObject.SetActive(true);
		this.CloseBtn.gameObject.SetActive(false);
		Timer.Register(3f, delegate()
		{
			this.CloseBtn.SetActive(true);
			this.CountDownText.gameObject.SetActive(false);
		}, delegate(float f)
		{
			// Ceil rounds the remaining time up. For example, 0.4 seconds elapsed shows "3s" and
			// 2.1 seconds shows "1s".
			this.CountDownText.text = Mathf.Ceil(3f - f).ToString() + "s";
		}, false, false, null);
	}

	protected override void OnUIShow(int param)
	{
		base.OnUIShow(param);
		MonoSingleton<AudioMgr>.Inst.PlayRewardSound();
	}

	protected override void OnUIHiden()
	{
		base.OnUIHiden();
		MonoSingleton<NORDAVIA.ADMgr>.Inst.HideFeedAd();
		RewardJewelPage.Contetnt = "";
	}

	private void CloseBtn_Fun()
	{
		this.HidenUI();
	}

	private void DoubleClick()
	{
		Debug.Log("双倍点击");
		string s;
		MonoSingleton<NORDAVIA.ADMgr>.Inst.PlayRewardAd(delegate
		{
			RewardJewelPage.DoubleCallBack?.Invoke(this.number, true);
			if (string.IsNullOrEmpty(RewardJewelPage.Contetnt))
			{
				MonoSingleton<DoubleRewardCtrl>.Inst.Show(1, this.number);
			}
			else
			{
				MonoSingleton<DoubleRewardCtrl>.Inst.Show(2, this.number);
			}
			this.HidenUI();
		}, out s);
	}

	private VesselRefresh.VesselRefreshFinder finder;

	private TextSet GetNumberText;

	private int number;

	public GameObject CloseBtn;

	public Text CountDownText;

	private static string Contetnt = "";

	public delegate void CallBackDelegate(int number, bool isDouble);
}
