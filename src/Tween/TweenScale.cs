/*
 * Animates a transform's local scale with DOTween according to the run type. For the finishing
 * types it then snaps to a final scale and raises onComplete. The forward and back tweens are
 * built lazily, are not auto-killed, and are restarted from Awake, Start or OnEnable as StartWay
 * selects. Their completion handlers chain to each other or to a one-shot delay tween. OnDisable
 * pauses the forward and back tweens, and OnDestroy kills all three.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace Tween
{
    public class TweenScale : MonoBehaviour
    {

        /// <summary>
        /// Falls back to this object's own transform in Awake when left unassigned.
        /// </summary>
        [SerializeField] private Transform Traget;

        [SerializeField]
        private Vector3 StartScale = Vector3.one;
        [SerializeField]
        private Vector3 EndScale = Vector3.one;
        /// <summary>
        /// Scale set after a Forward or Once run has ended and the delay has elapsed; it need not
        /// equal StartScale or EndScale.
        /// </summary>
        [SerializeField]
        private Vector3 TweenEndScale = Vector3.one;
        [SerializeField]
        private float Duration = 0.5f;

        /// <summary>
        /// Seconds between the last tween ending and the final scale plus onComplete; 0 skips the
        /// delay tween and finishes in the same call.
        /// </summary>
        [SerializeField]
        private float TweenEndScaleDelay = 0.1f;

        [SerializeField] private Ease ease;
        /// <summary>
        /// Forward scales start to end and then finishes; Once goes there and back and then
        /// finishes; Yoyo ping-pongs forever; Loop replays start to end, jumping back to start each
        /// time. Only Forward and Once ever raise onComplete.
        /// </summary>
        [SerializeField] private TweenerType runer;
        [SerializeField] private TweenerStartWay StartWay;

        [System.Serializable]
        public class OnCompleteEvent : UnityEvent { }

        [FormerlySerializedAs("onComplete")]
        [SerializeField] private OnCompleteEvent m_OnComplete = new OnCompleteEvent();

        private Tweener back, timer, to;

        /// <summary>
        /// Delay tween that moves a dummy float from 0 to 1 over TweenEndScaleDelay only so that
        /// its completion calls TimerDo; it is built on first access from the current delay.
        /// </summary>
        private Tweener Timer
        {
            get
            {
                if (timer == null)
                    timer =
                    DOTween.To
                    (
                        ()=>0f, (da)=> { },
                        1f,TweenEndScaleDelay
                    )
                    .SetAutoKill(false)
                    .Pause()
                    .OnComplete(TimerDo);
                return timer;
            }
            set => timer = value;
        }
        /// <summary>
        /// Forward tween from StartScale to EndScale; because it is not auto-killed, Restart can
        /// replay it after it completes.
        /// </summary>
        private Tweener To
        {
            get
            {
                if (to == null)
                {
                    to =
                        DOTween.To(() => StartScale, SetScale, EndScale, Duration).SetEase(ease);
                        to.SetAutoKill(false).Pause()
                        .OnComplete(ToTweenerEnd);
                }
                return to;
            }
        }
        /// <summary>
        /// Reverse tween from EndScale to StartScale, chained after To for Yoyo and Once.
        /// </summary>
        private Tweener Back
        {
            get
            {
                if (back == null)
                {
                    back =
                        DOTween.To(() => EndScale, SetScale, StartScale, Duration).SetEase(ease);
                    back.SetAutoKill(false).Pause()
                        .OnComplete(BackTweenerEnd);
                }
                return back;
            }
        }

        public OnCompleteEvent onComplete
        {
            get { return m_OnComplete; }
            set { m_OnComplete = value; }
        }
        /// <summary>
        /// Sets the target before any tween can call SetScale. For the Awake start way, it then
        /// pauses any existing tween and replays the forward one from StartScale.
        /// </summary>
        private void Awake()
        {
            if (Traget == null)
            {
                Traget = transform;
            }

            if (StartWay == TweenerStartWay.Awake)
            {
                if (to != null)
                {
                    To.Pause();
                }

                if (back != null)
                {
                    Back.Pause();
                }

                To.Restart();
            }
        }
        private void Start()
        {
            if (StartWay == TweenerStartWay.Start)
            {
                if (to != null)
                {
                    To.Pause();
                }

                if (back != null)
                {
                    Back.Pause();
                }

                To.Restart();
            }
        }

        /// <summary>
        /// With the OnEnable start way, every re-enable replays the forward tween from StartScale.
        /// </summary>
        private void OnEnable()
        {
            if (StartWay == TweenerStartWay.OnEnable)
            {
                if (to != null)
                {
                    To.Pause();
                }

                if (back != null)
                {
                    Back.Pause();
                }

                To.Restart();
            }
        }

        private void OnDisable()
        {
            if (to != null)
            {
                To.Pause();
            }

            if (back != null)
            {
                Back.Pause();
            }
        }

        /// <summary>
        /// The tweens are not auto-killed, so they stay alive in DOTween after completing until
        /// they are killed here.
        /// </summary>
        private void OnDestroy()
        {
            if (to != null)
            {
                To.Kill();
            }

            if (back != null)
            {
                Back.Kill();
            }

            if (timer != null)
            {
                Timer.Kill();
            }
        }

        private void ToTweenerEnd()
        {
            // Forward plays forward once and then finishes.
            if (runer == TweenerType.Forward)
            {
                // Any earlier delay tween is killed and dropped, so the getter builds a fresh one
                // from the current TweenEndScaleDelay and no stale TimerDo fires.
                if (timer != null)
                {
                    Timer.Kill();
                    timer = null;
                }
                // Example: with Duration 0.5 and delay 0.1, a Forward run scales for 0.5 s, waits
                // 0.1 s, then snaps to TweenEndScale.
                if (TweenEndScaleDelay == 0)
                {
                    TimerDo();
                }
                else
                {
                    Timer.Restart();
                }
            }
            else if (runer == TweenerType.Yoyo || runer == TweenerType.Once)
            {
                Back.Restart();

            }
            else if (runer == TweenerType.Loop)
            {
                To.Restart();
            }
 
        }


        private void BackTweenerEnd()
        {
            if (runer == TweenerType.Yoyo)
            {
                To.Restart();
            }
            else if (runer == TweenerType.Once)
            {
                // Same finish as Forward; for Once with Duration 0.5 and delay 0.1, onComplete
                // fires about 1.1 s after the start.
                if (timer != null)
                {
                    Timer.Kill();
                    Timer = null;
                }
                if (TweenEndScaleDelay == 0)
                {
                    TimerDo();
                }
                else
                {
                    Timer.Restart();
                }
            }

        }

        private void TimerDo()
        {
            // Kills and clears the delay tween that may just have completed, so the next finish
            // builds a new one.
            if (timer != null)
            {
                Timer.Kill();
                Timer = null;
            }
            // The final scale is applied before onComplete, so listeners see it already set.
            SetTweenEndScale();
            m_OnComplete.Invoke();
        }

        private void SetScale(Vector3 scale)
        {
            Traget.localScale = scale;
        }

        private void SetTweenEndScale()
        {
            SetScale(TweenEndScale);
        }

    }
}
