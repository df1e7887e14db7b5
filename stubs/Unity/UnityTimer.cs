// Stand-in for the UnityTimer library: timers ticked by the stand-in engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityTimer
{
    public class Timer
    {
        static readonly List<Timer> timers = new List<Timer>();

        static Timer() => EngineLoop.OnFrame += UpdateAll;

        readonly float duration;
        readonly bool isLooped;
        readonly Action onComplete;
        readonly Action<float> onUpdate;
        float startTime = Time.time;
        bool isDone;

        Timer(float duration, Action onComplete, Action<float> onUpdate, bool isLooped)
        {
            this.duration = duration;
            this.onComplete = onComplete;
            this.onUpdate = onUpdate;
            this.isLooped = isLooped;
        }

        // onUpdate gets the seconds elapsed; a looped timer starts over after each onComplete.
        // Time is never scaled here, so useRealTime changes nothing; the game gives no owner.
        public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null, bool isLooped = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
        {
            var timer = new Timer(duration, onComplete, onUpdate, isLooped);
            timers.Add(timer);
            return timer;
        }

        public void Cancel()
        {
            isDone = true;
            timers.Remove(this);
        }

        static void UpdateAll()
        {
            foreach (var timer in timers.ToArray())
                if (!timer.isDone) timer.Update();
        }

        void Update()
        {
            onUpdate?.Invoke(Time.time - startTime);
            if (isDone || Time.time < startTime + duration) return;
            onComplete?.Invoke();
            if (isLooped) startTime = Time.time;
            else Cancel();
        }
    }
}
