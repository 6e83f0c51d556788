// Stand-in for UnityEngine.Events (Unity's serialized events): lists of calls.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> calls = new List<Action>();

        public void AddListener(Action call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            calls.ForEach(call => call());
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<Action<T0>> calls = new List<Action<T0>>();

        public void AddListener(Action<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            calls.ForEach(call => call(arg0));
        }
    }
}
