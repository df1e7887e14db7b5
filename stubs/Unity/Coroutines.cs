// Stand-in for UnityEngine's coroutine types (Unity engine): Coroutine, WaitForSeconds, WaitForSecondsRealtime, WaitForEndOfFrame, AsyncOperation.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class WaitForEndOfFrame { }

    public class WaitForSeconds
    {
        internal readonly float until;
        public WaitForSeconds(float seconds) => until = Time.time + seconds;
    }

    // Time is never scaled here, so real time is game time.
    public sealed class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float time) : base(time) { }
    }

    // The stubs that own an operation set isDone when it finishes.
    public class AsyncOperation
    {
        internal bool isDone;
    }

    sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        object wait;
        int frame;

        // Runs the routine to its first yield at once.
        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            EngineLoop.Coroutines.Add(this);
            Step();
        }

        internal bool Ready() => wait switch
        {
            WaitForSeconds w => Time.time >= w.until,
            AsyncOperation op => op.isDone,
            _ => EngineLoop.FrameCount > frame, // WaitForEndOfFrame: next frame
        };

        // Runs to the next yield.
        internal void Step()
        {
            try
            {
                done = !routine.MoveNext();
                wait = routine.Current;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                done = true;
            }
            frame = EngineLoop.FrameCount;
        }
    }
}
