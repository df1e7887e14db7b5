/*
 * Positions and toggles a pointing finger for the tutorial, either over the current answer button
 * or at a given position.
 */
using UnityEngine;

public class GuidePage : MonoSingleton<GuidePage>
{
    public RectTransform Finger;
    public bool IsShowed => Finger.gameObject.activeSelf;
    protected override void Construct()
    {
    }

    public void AnswerGuide(bool isShow)
    {
        // Nothing changes when the finger is already in the requested state, so its position is
        // not moved.
        if (Finger.gameObject.activeInHierarchy == isShow)
        {
            return;
        }
        var pos = GameMgr.Inst.btnPosList[UserInfo.NowLevelAnswer - 1];
        // The finger sits 100 units below the button, so a button at (200, 300) puts the finger at
        // (200, 200).
        Finger.anchoredPosition = new Vector2(pos.x, pos.y - 100);
        Finger.gameObject.SetActive(isShow);

    }
    public void AnswerGuide(bool isShow, Vector2 pos)
    {
        if (Finger.gameObject.activeInHierarchy == isShow)
        {
            return;
        }
        Finger.anchoredPosition = pos;
        Finger.gameObject.SetActive(isShow);

    }
    public void AnswerGuide(bool isShow, Vector3 pos)
    {
        if (Finger.gameObject.activeInHierarchy == isShow)
        {
            return;
        }
        Finger.position = pos;
        Finger.gameObject.SetActive(isShow);

    }

    protected override void Release()
    {
    }
}
