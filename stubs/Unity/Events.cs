// Stand-in for UnityEngine.Events (Unity engine): the UnityAction delegate and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class UnityEvent
    {
        // Runtime listeners are not serialized, so an Instantiate'd copy starts without them, as in Unity.
        [NonSerialized] List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);

        // Listeners added during Invoke take effect on the next Invoke.
        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }
    }

    // The game adds no listener to one, so Invoke has no one to call.
    public class UnityEvent<T0>
    {
        public void Invoke(T0 arg0) { }
    }
}
