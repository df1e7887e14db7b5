// Stand-in engine's frame loop (not part of Unity's API): the host and the other stubs drive it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        internal static readonly List<GameObject> Destroys = new List<GameObject>();
        internal static readonly List<Behaviour> Live = new List<Behaviour>(), PendingStart = new List<Behaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(MonoBehaviour owner, string name, float due)> Invokes = new List<(MonoBehaviour, string, float)>();

        public static event Action OnFrame;
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        // Thread-safe: the action runs on the main thread at the start of the next Tick.
        public static void Post(Action action) => posted.Enqueue(action);

        // One frame: posted actions, pending Start calls, Update, FixedUpdate, coroutines, Invoke timers, OnFrame, then the Destroys.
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
            // In this stub, FixedUpdate runs exactly once per Tick, after Update, using the
            // frame's own time step; Unity runs it on a fixed timestep, zero or more times per
            // frame, and before Update.
            foreach (var b in live) if (b.on && b.started) b.Call("FixedUpdate");

            foreach (var c in Coroutines.ToArray()) if (!c.done && c.Ready()) c.Step();
            Coroutines.RemoveAll(c => c.done);

            foreach (var i in Invokes.ToArray())
                if (i.due <= Time.time && Invokes.Remove(i)) i.owner.Call(i.name);

            foreach (Action h in OnFrame?.GetInvocationList() ?? Array.Empty<Delegate>()) Run(h);

            var destroys = Destroys.ToArray();
            Destroys.Clear();
            foreach (var g in destroys) if (g && !g.dying) g.DestroyTree();
        }

        static void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
