// Stand-in for UnityEngine's coroutine types (Unity engine): Coroutine, YieldInstruction, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // Yielded like a nested IEnumerator: waits while keepWaiting holds, checked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        readonly float waitTime;
        float until = -1;
        public WaitForSecondsRealtime(float time) => waitTime = time;

        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until) return true;
                until = -1;
                return false;
            }
        }
    }

    // The stubs that own an operation call SetDone when it finishes.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; private set; }
        internal void SetDone() => isDone = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object wait;
        float until;
        int frame;

        Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        // Runs the routine to its first yield at once.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            EngineLoop.Coroutines.Add(c);
            c.Step();
            return c;
        }

        internal bool Ready() => wait switch
        {
            WaitForSeconds _ => Time.time >= until,
            AsyncOperation op => op.isDone,
            Coroutine c => c.done,
            _ => EngineLoop.FrameCount > frame, // null, WaitForEndOfFrame and anything else: next frame
        };

        // Runs to the next yield; a finished one lets the routines that wait for it go on in the same frame.
        internal void Step()
        {
            while (true)
            {
                try
                {
                    if (!routine.MoveNext()) break;
                    wait = routine.Current;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    break;
                }
                frame = EngineLoop.FrameCount;
                if (wait is WaitForSeconds w) until = Time.time + w.seconds;
                else if (wait is IEnumerator nested) wait = Start(owner, nested);
                if (!(wait is Coroutine c && c.done)) return;
            }
            done = true;
            foreach (var c in EngineLoop.Coroutines.ToArray()) if (c.wait == this && !c.done) c.Step();
        }
    }
}
