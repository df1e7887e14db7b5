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
        readonly bool isLooped, usesRealTime, hasOwner;
        readonly Action onComplete;
        readonly Action<float> onUpdate;
        readonly MonoBehaviour owner;
        float startTime;
        bool isDone;

        Timer(float duration, Action onComplete, Action<float> onUpdate, bool isLooped, bool usesRealTime, MonoBehaviour owner)
        {
            this.duration = duration;
            this.onComplete = onComplete;
            this.onUpdate = onUpdate;
            this.isLooped = isLooped;
            this.usesRealTime = usesRealTime;
            this.owner = owner;
            hasOwner = owner is not null;
            startTime = Now;
        }

        float Now => usesRealTime ? Time.realtimeSinceStartup : Time.time;

        // onUpdate gets the seconds elapsed; a looped timer starts over after each onComplete.
        public static Timer Register(float duration, Action onComplete, Action<float> onUpdate = null, bool isLooped = false, bool useRealTime = false, MonoBehaviour autoDestroyOwner = null)
        {
            var timer = new Timer(duration, onComplete, onUpdate, isLooped, useRealTime, autoDestroyOwner);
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
            if (hasOwner && owner == null)
            {
                Cancel();
                return;
            }
            onUpdate?.Invoke(Now - startTime);
            if (isDone || Now < startTime + duration) return;
            onComplete?.Invoke();
            if (isLooped) startTime = Now;
            else Cancel();
        }
    }
}
