// Stand-in for DOTween (DG.Tweening library): tweens that really interpolate on the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions { }

    public struct FloatOptions { }
}

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        readonly Func<T1> getter;
        readonly Action<T1> setter;
        readonly Func<T1, T1, float, T1> lerp;
        T1 startValue, endValue;

        internal TweenerCore(Func<T1> getter, Action<T1> setter, T1 endValue, float duration, Func<T1, T1, float, T1> lerp)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override void Startup(bool from)
        {
            startValue = getter();
            if (from) (startValue, endValue) = (endValue, startValue);
            started = true;
        }

        internal override void Apply(float t) => setter(lerp(startValue, endValue, t));
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases exist in this stub; real DOTween defines many more, such as InOutSine or
    /// OutBack, and SetEase can take any of them.
    /// </summary>
    public enum Ease { Unset, Linear, OutQuad, InQuint }

    /// <summary>
    /// Real DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        internal float duration, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool active = true, playing = true, autoKill = true, backwards, complete, started;
        internal TweenCallback onComplete;

        internal Tween() => DOTween.Add(this);

        internal abstract void Startup(bool from);

        internal abstract void Apply(float t);

        // Shows the value for the current loop and position; a Yoyo loop with an odd index runs backwards. Unset eases as OutQuad.
        internal void Render()
        {
            float t = duration > 0 ? Mathf.Clamp01(position / duration) : 1;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1 - t;
            Apply(ease switch { Ease.Linear => t, Ease.InQuint => t * t * t * t * t, _ => t * (2 - t) });
        }

        internal void Update()
        {
            if (!playing) return;
            if (!started) Startup(false);
            if (backwards)
            {
                position -= Time.deltaTime;
                while (position < 0 && completedLoops > 0)
                {
                    completedLoops--;
                    position += duration;
                }
                if (position <= 0)
                {
                    position = 0;
                    playing = false;
                }
                Render();
                return;
            }
            position += Time.deltaTime;
            while (position >= duration)
            {
                if (duration <= 0 || loops >= 0 && completedLoops >= loops - 1)
                {
                    position = duration;
                    complete = true;
                    playing = false;
                    Render();
                    onComplete?.Invoke();
                    if (autoKill && complete) DoKill();
                    return;
                }
                completedLoops++;
                position -= duration;
            }
            Render();
        }

        internal void DoKill()
        {
            active = playing = false;
            DOTween.Remove(this);
        }
    }

    public abstract class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() => EngineLoop.OnFrame += Update;

        internal static void Add(Tween t) => tweens.Add(t);

        internal static void Remove(Tween t) => tweens.Remove(t);

        static void Update()
        {
            foreach (var t in tweens.ToArray())
                if (t.active) t.Update();
        }

        /// <summary>
        /// Getter and setter are plain Func and Action here, where real DOTween uses its own
        /// DOGetter and DOSetter delegates; a lambda argument fits either.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(getter, setter, endValue, duration, Mathf.LerpUnclamped);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return new TweenerCore<Vector3, Vector3, VectorOptions>(getter, setter, endValue, duration, Vector3.LerpUnclamped);
        }

        /// <summary>
        /// This Vector2 overload is internal in the stub, while DOTween.To for Vector2 is public in
        /// real DOTween.
        /// </summary>
        internal static TweenerCore<Vector2, Vector2, VectorOptions> To(Func<Vector2> getter, Action<Vector2> setter, Vector2 endValue, float duration)
        {
            return new TweenerCore<Vector2, Vector2, VectorOptions>(getter, setter, endValue, duration, Vector2.LerpUnclamped);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        // The game never asks for unscaled time (and time is never scaled here), so there is nothing to set.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t;

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        // Swaps start and end: the target jumps to the given value at once and tweens back to where it was.
        public static T From<T>(this T t) where T : Tweener
        {
            if (t.active && !t.started)
            {
                t.Startup(true);
                t.Render();
            }
            return t;
        }
    }

    // A null tween is nothing to act on: each call takes it without throwing.
    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t?.active == true && !t.complete) t.playing = true;
            return t;
        }

        public static void Restart(this Tween t)
        {
            if (t?.active != true) return;
            if (!t.started) t.Startup(false);
            t.position = t.completedLoops = 0;
            t.complete = t.backwards = false;
            t.playing = true;
            t.Render();
        }

        /// <summary>
        /// Real DOTween's Kill takes an optional complete flag that first jumps the target to its
        /// end value; this stub has no such flag, so the target always stays where it was.
        /// </summary>
        public static void Kill(this Tween t)
        {
            if (t?.active == true) t.DoKill();
        }

        public static void PlayForward(this Tween t)
        {
            if (t == null) return;
            t.backwards = false;
            t.Play();
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t?.active != true || t.position <= 0 && t.completedLoops == 0) return;
            t.backwards = true;
            t.complete = false;
            t.playing = true;
        }

        public static bool IsPlaying(this Tween t) => t?.active == true && t.playing;
    }

    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration);
        }

        // Turns each axis the short way round, as DOTween's RotateMode.Fast.
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            static float Near(float from, float to) => to - (((to - from) % 360 + 540) % 360 - 180);
            return DOTween.To(() =>
            {
                var e = target.localEulerAngles;
                return new Vector3(Near(e.x, endValue.x), Near(e.y, endValue.y), Near(e.z, endValue.z));
            }, v => target.localEulerAngles = v, endValue, duration);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        // Moves x only; y stays whatever it is meanwhile.
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y), new Vector2(endValue, 0), duration);
        }
    }
}
