// Stand-in for Unity's UnityEngine.Events.UnityEventBase: the listeners of an event, rebound when Instantiate clones it.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();

        internal UnityEventBase Clone(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in calls)
            {
                object target = remap(d.Target);
                copy.calls.Add(target == d.Target ? d : Delegate.CreateDelegate(d.GetType(), target, d.Method));
            }
            return copy;
        }
    }
}
