/*
 * Shows a text tip by scaling its panel up over 0.2 seconds and scaling it back down two seconds
 * later.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityTimer;

public class TipsPage : MonoSingleton<TipsPage>
{
    public Text ShowText;
    public RectTransform Rtf;

    protected override void Construct()
    {
        Rtf.localScale = Vector3.zero;
    }

    bool isShow;

    DG.Tweening.Tweener tween;
    public void ShowTip(string tip)
    {
        // Tips arriving during the two-second window are dropped.
        if (isShow) return;
        isShow = true;
        ShowText.text = tip;
        // Built once and not auto-killed so the same tween can replay forwards and backwards.
        if(tween == null)
          tween = Rtf.DOScale(Vector3.one, 0.2f).SetAutoKill(false);
            
        tween.PlayForward();
        

        Timer.Register(2,
            () =>
            {
                tween.PlayBackwards();
                isShow = false;
            },
            null,
            false,
            false,
            null);
    }

    protected override void Release()
    {
    }
}
