// Stand-in for Unity's UnityEngine.Coroutine: a running routine, resumed by PlayerLoop once what it waits for is ready.
using System;
using System.Collections;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;

        internal Coroutine()
        {
        }

        internal void Step()
        {
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            wait = routine.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds w) until = Time.timeD + w.seconds;
        }

        internal bool Ready()
        {
            if (Time.frameCount <= frame) return false;
            switch (wait)
            {
                case WaitForSeconds _: return Time.timeD >= until;
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                case CustomYieldInstruction y: return !y.keepWaiting;
                default: return true;
            }
        }
    }
}
