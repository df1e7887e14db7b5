/*
 * Offers a double-reward boost in return for watching a rewarded ad. OpenPage shows the panel with
 * a pop-in scale unless a double round is already active. The get button plays the ad, then asks
 * the server, broadcasts the returned doubleRound count over MSG_SetDoubleRound and closes the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Newtonsoft.Json.Linq;

public class GetDoubleRewardPage : MonoSingleton<GetDoubleRewardPage>
{
    public GameObject offsetGo;
    public GameObject Mask;
    public Button GetButton;
    public Button NotGetButton;
    protected override void Construct()
    {
        SetActive(false);
        GetButton.onClick.AddListener(GetClick);
        NotGetButton.onClick.AddListener(() =>
        {
            SetActive(false);
        });
    }

    public void OpenPage()
    {
        if (UserInfo.DoubleRound >0)
        {
            MonoSingleton<TipsPage>.Inst.ShowTip("已激活双倍奖励，不可重复激活");
            return;
        }

        SetActive(true);
        offsetGo.transform.DOScale(Vector3.zero, 0.2f).From();
    }

    void GetClick()
    {
        MonoSingleton<NORDAVIA.ADMgr>.Inst.PlayRewardAd((s) =>
        {
            HttpHandler.GetDoubleReward((token) =>
            {
                // The panel stays open until the server replies; if the ad callback never runs,
                // nothing changes.
                Messenger<int>.Broadcast(Constant.MSG_SetDoubleRound, token.Value<int>("doubleRound"));
                SetActive(false);
                MonoSingleton<TipsPage>.Inst.ShowTip("激活双倍奖励");
            });
        }, out string message);
    }

    void SetActive(bool active)
    {
        Mask.SetActive(active);
        offsetGo.SetActive(active);
    }
    protected override void Release()
    {
        
    }
}
