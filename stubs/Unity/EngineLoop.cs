// Stand-in engine's frame loop (not part of Unity's API): the host and the other stubs drive it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal sealed class Invocation
        {
            internal MonoBehaviour owner;
            internal string name;
            internal float due;
        }

        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        internal static readonly List<Behaviour> Live = new List<Behaviour>(), PendingStart = new List<Behaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> Invokes = new List<Invocation>();

        public static event Action OnFrame;
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        // Thread-safe: the action runs on the main thread at the start of the next Tick.
        public static void Post(Action action) => posted.Enqueue(action);

        internal static void DestroyLater(Object obj, float delay) => destroys.Add((obj, Time.time + delay));

        // One frame: posted actions, pending Start calls, Update, FixedUpdate, coroutines, Invoke timers, OnFrame, then due Destroys.
        public static void Tick(float deltaTime)
        {
            FrameCount++;
            Time.Advance(deltaTime);
            for (int n = posted.Count; n > 0 && posted.TryDequeue(out var action); n--) Run(action);

            var starts = PendingStart.ToArray();
            PendingStart.Clear();
            foreach (var b in starts)
            {
                b.startQueued = false;
                if (b.on && !b.started && !b.destroyed)
                {
                    b.started = true;
                    b.Call("Start");
                }
            }

            Live.RemoveAll(b => !b.on && !(b.listed = false));
            var live = Live.ToArray();
            foreach (var b in live) if (b.on && b.started) b.Call("Update");
            foreach (var b in live) if (b.on && b.started) b.Call("FixedUpdate");

            foreach (var c in Coroutines.ToArray()) if (!c.done && c.Ready()) c.Step();
            Coroutines.RemoveAll(c => c.done);

            foreach (var i in Invokes.ToArray())
            {
                if (i.due > Time.time || !Invokes.Remove(i)) continue;
                var m = Behaviour.Method(i.owner.GetType(), i.name);
                if (m == null) Debug.LogError($"Trying to Invoke method: {i.owner.GetType().Name}.{i.name} couldn't be called.");
                else i.owner.Call(m);
            }

            foreach (Action h in OnFrame?.GetInvocationList() ?? Array.Empty<Delegate>()) Run(h);

            foreach (var d in destroys.ToArray())
                if (d.due <= Time.time && destroys.Remove(d)) Object.DestroyNow(d.obj);
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
