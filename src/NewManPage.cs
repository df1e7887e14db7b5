/*
 * Shows a page for an integer amount of reward. On show, the amount becomes a "+… 元" string in a
 * bound property. When the amount is non-zero, the jewel and reward objects are shown and the
 * continue object is hidden; when it is zero, the reverse. The page also turns on the render
 * texture and hides the feed ad. The three objects are looked up once in Awake, and SetJewelNumber
 * skips any that were not found. The reward button plays a reward ad. When the ad finishes, it
 * sends an update with adType "1", and the response hides the page, shows the double-reward
 * display and broadcasts the new diamond total.
 */
using DG.Tweening;
using Messegers;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using UIBinding;
using UnityEngine;
using UnityEngine.UI;
using VesselRefresh;

public class NewManPage : UIRoot<NewManPage, int>
{
    private GameObject ContinueObj;

    private GameObject GetRewardObj;

    private GameObject JewelObj;

    private VesselRefreshFinder vesselRefreshFinder;

    /// <summary>
    /// Created on first use and keyed by this type's name, so the finder is shared by every call to
    /// Find on this instance.
    /// </summary>
    private VesselRefreshFinder VesselRefreshFinder
    {
        get
        {
            if (vesselRefreshFinder == null)
            {
                vesselRefreshFinder = new VesselRefreshFinder(GetType().Name);
            }
            return vesselRefreshFinder;
        }
    }

    private readonly Property<string> _privateJewelCountProperty = new Property<string>();

    public string JewelCount
    {
        get
        {
            return _privateJewelCountProperty.GetValue();
        }
        set
        {
            _privateJewelCountProperty.SetValue(value);
        }
    }

	protected override void Awake()
	{
		base.Awake();
		Find();
	}

	private void Find()
	{
		// The Builed check makes repeated calls to Find skip the rebuild and the lookups.
		if (!VesselRefreshFinder.Builed)
		{
			VesselRefreshFinder.ReBuild(base.transform);
			JewelObj = VesselRefreshFinder.GetGameObject("JewelObj");
			GetRewardObj = VesselRefreshFinder.GetGameObject("GetRewardObj");
			ContinueObj = VesselRefreshFinder.GetGameObject("ContinueObj");
		}
	}

	private void SetJewelNumber(int number)
	{
		JewelCount = "+" + Utils.ToCNY(number) + " 元";
		if (JewelObj != null)
		{
			// For example, number 0 hides the jewel and reward objects and shows continue, while
			// number 5 shows jewel and reward and hides continue.
			JewelObj.SetActive(number != 0);
		}
		if (GetRewardObj != null)
		{
			GetRewardObj.SetActive(number != 0);
		}
		if (ContinueObj != null)
		{
			ContinueObj.SetActive(number == 0);
		}
	}

	protected override void OnUIShow(int number)
	{
		base.OnUIShow(number);
		SetJewelNumber(number);
		RenderTex.SetRender(active: true);
		MonoSingleton<NORDAVIA.ADMgr>.Inst.HideFeedAd();
	}

	private void Close_Btn_Fun()
	{
	    Debug.Log("HidenUI");
		HidenUI();
	}

	private void ContinueGame_Btn_Fun()
	{
		HidenUI();
	}

	private void Reward_Btn_Fun()
	{
		string s;
		// The page is hidden only inside the server response callback. Until the ad completes and
		// the request answers, the page stays open.
		MonoSingleton<NORDAVIA.ADMgr>.Inst.PlayRewardAd(delegate
		{
			var dictionary = new Dictionary<string, string>();
			dictionary.Add("adType", "1");
			HttpHandler.Update(dictionary, delegate(JToken token)
			{
				HidenUI();
				JObject jObject = token.ToObject<JObject>();
				int redDiamond = jObject["redDiamond"].ToObject<int>();
				long diamondTotal = jObject["diamondTotal"].ToObject<long>();
				MonoSingleton<DoubleRewardCtrl>.Inst.Show(2, redDiamond);
				Messenger<long>.Broadcast(Constant.MSG_SetDiamondUI, diamondTotal);
			});
		}, out s);
	    Debug.Log("Reward_Btn_Fun");
	}
}
