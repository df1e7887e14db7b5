/*
 * Flip-book animator that steps through a sprite list at a fixed rate and writes the current frame
 * to a UI Image, a SpriteRenderer or both. Playback starts on its own in Awake, Start or OnEnable,
 * chosen by StartWay, and each such start rewinds to frame zero. FixedUpdate adds up elapsed time,
 * advances the index and passes it to ChangeSprite. ChangeSprite either shows the frame or, past
 * the last frame, ends the pass. Listeners get a frame-changed event for each shown frame, a
 * loop-end event at the end of each pass and, without Loop, a final animation-end event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.Events;
using UnityEngine.UI;

public class FrameAni : MonoBehaviour
{
    [SerializeField]
    private float AniTime = 1f;
    float frameSpeed = -1f;
    /// <summary>
    /// Seconds per frame: AniTime divided by the frame count, computed once and cached, so AniTime
    /// 1 with 4 frames gives 0.25. A zero AniTime is replaced by 1 first. The cached value is not
    /// recomputed if Frames changes later.
    /// </summary>
    private float FrameSpeed
    {
        get
        {
            AniTime = AniTime == 0 ? 1 : AniTime;
            if (frameSpeed == -1f)
            {
                frameSpeed = AniTime / Frames.Count;
            }

            return frameSpeed;
        }
    }

    public bool Playing
    {
        get { return playing; }
        // Setting either value also clears the accumulated time, so the next frame waits a full
        // interval.
        set
        {
            TimeNow = 0;
            playing = value;
        }
    }
    private int CurrIndedx;
    private bool playing;
    private float TimeNow;
    [SerializeField]
    private Image Target;
    [SerializeField]
    private SpriteRenderer Target2;
    [SerializeField]
    private List<Sprite> Frames;
    [SerializeField]
    private bool Loop;
    [SerializeField]
    private Tween.TweenerStartWay StartWay;
    [Serializable]
    public class OnAniEndEvent : UnityEvent { }
    [Serializable]
    public class OnFrameChengedEvent : UnityEvent<int> { }

    [FormerlySerializedAs("onAniEnd")]
    [SerializeField]
    [Tooltip("当前动画结束 循环模式下无效")]
    private FrameAni.OnAniEndEvent m_OnAniEnd = new FrameAni.OnAniEndEvent();
    public OnAniEndEvent onAniEnd
    {
        get { return m_OnAniEnd; }
        set { m_OnAniEnd = value; }
    }


    [FormerlySerializedAs("onCurrLoopEnd")]
    [SerializeField]
    [Tooltip("当前循环结束 无论是否为循环模式 都有效")]
    private FrameAni.OnAniEndEvent m_OnCurrLoopEnd = new FrameAni.OnAniEndEvent();
    public OnAniEndEvent onCurrLoopEnd
    {
        get { return m_OnCurrLoopEnd; }
        set { m_OnCurrLoopEnd = value; }
    }

    [FormerlySerializedAs("onFrameChenged")]
    [SerializeField]
    [Tooltip("当 当前帧数变动时")]
    private FrameAni.OnFrameChengedEvent m_OnFrameChenged = new FrameAni.OnFrameChengedEvent();
    public OnFrameChengedEvent onFrameChenged
    {
        get
        {
            return m_OnFrameChenged;
        }

        set
        {
            m_OnFrameChenged = value;
        }
    }

    public int FrameLength
    {
        get
        {
            return Frames.Count;
        }
    }
    public int LastFrame
    {
        get
        {
            if (Frames == null || Frames.Count == 0)
                return -1;
            return Frames.Count - 1;
        }
    }

    void Awake()
    {
        if (StartWay == Tween.TweenerStartWay.Awake)
        {
            Playing = true;
            SetStart();
        }
    }
    /// <summary>
    /// Shows the current frame at once, so the target does not keep its previous sprite until the
    /// first tick.
    /// </summary>
    void Start()
    {
        if (Frames != null && Frames.Count > 0)
        {
            if (Target != null)
            {
                Target.sprite = Frames[CurrIndedx];
            }
            if (Target2 != null)
            {
                Target2.sprite = Frames[CurrIndedx];
            }
        }
        if (StartWay == Tween.TweenerStartWay.Start)
        {
            Playing = true;
            SetStart();
        }
    }
    void FixedUpdate()
    {
        if (Playing)
        {
            TimeNow += Time.deltaTime;
            if (TimeNow >= FrameSpeed)
            {
                CurrIndedx++;
                // Without Loop the index is not wrapped. ChangeSprite then sees it past the end
                // and raises the end events instead of setting a sprite. With Loop the loop end
                // is raised as the index wraps.
                if (CurrIndedx >= Frames.Count && Loop)
                {
                    CurrIndedx = 0;
                    m_OnCurrLoopEnd.Invoke();
                }
                ChangeSprite();
                // Time beyond FrameSpeed is dropped rather than carried over to the next frame.
                TimeNow = 0;
            }
        }
    }
    void OnEnable()
    {
        if (StartWay == Tween.TweenerStartWay.OnEnable)
        {
            Playing = true;
            SetStart();
        }
    }
    /// <summary>
    /// An index in range shows its frame. Past the end, non-looping playback stops and fires
    /// onAniEnd, and onCurrLoopEnd fires in both modes. From FixedUpdate this branch is reached
    /// only without Loop, because looping wraps the index first.
    /// </summary>
    void ChangeSprite()
    {
        if (Frames != null && Frames.Count > CurrIndedx)
        {
            SetFrame();
        }
        else if (Frames != null && Frames.Count <= CurrIndedx)
        {
            if (!Loop)
            {
                Playing = false;
                m_OnAniEnd.Invoke();
            }
            m_OnCurrLoopEnd.Invoke();
        }
    }
    private void SetFrame()
    {
        if (Frames != null && Frames.Count > CurrIndedx)
        {
            if (Target != null)
            {
                Target.sprite = Frames[CurrIndedx];
            }
            if (Target2 != null)
            {
                Target2.sprite = Frames[CurrIndedx];
            }
            m_OnFrameChenged.Invoke(CurrIndedx);
        }
    }
    /// <summary>
    /// An index of -1 is ignored; this matches what LastFrame returns for an empty list. Other
    /// out-of-range indexes are stored, but nothing is shown. This does not start playback.
    /// </summary>
    public void SetCurrFrame(int index)
    {
        if (index == -1)
            return;
        CurrIndedx = index;
        SetFrame();
    }
    /// <summary>
    /// Rewinds to frame zero and shows it, leaving Playing unchanged.
    /// </summary>
    public void SetStart()
    {
        CurrIndedx = 0;
        SetFrame();
    }
}
