/*
 * Scrolls one message from x 500 to x -500 over 15 seconds at constant speed. Through IsRecovery
 * it marks itself free for BulletChatCtrl to reuse when the move ends or is stopped.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;
public class BulletChatItem : MonoBehaviour
{
    public bool IsRecovery;
    public Text ContentText;
    public TweenerCore<Vector2, Vector2, VectorOptions> tween;

    public void StartMove(string contentText,float yPos)
    {
        // Cleared first so the controller will not pick this item again while it moves.
        IsRecovery = false;
        RectTransform rectTransform = transform as RectTransform;
        rectTransform.anchoredPosition = new Vector2(500, yPos);
        ContentText.text = contentText;
        tween= rectTransform.DOAnchorPosX(-500, 15).SetEase(Ease.Linear).OnComplete(() =>
        {
            Recovery();
        });
    }

    /// <summary>
    /// The move is killed, and the item is parked back at x 500.
    /// </summary>
    public void Recovery()
    {
        IsRecovery = true;
        tween.Kill();
        tween = null;
        (transform as RectTransform).anchoredPosition = new Vector2(500, 0);
    }
}
