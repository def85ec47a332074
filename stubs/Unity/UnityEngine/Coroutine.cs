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
            WaitForSeconds w = wait as WaitForSeconds;
            if (w != null)
            {
                until = Time.timeD + w.seconds;
            }
        }

        internal bool Ready()
        {
            if (Time.frameCount <= frame)
            {
                return false;
            }
            if (wait is WaitForSeconds)
            {
                return Time.timeD >= until;
            }
            Coroutine c = wait as Coroutine;
            if (c != null)
            {
                return c.done;
            }
            AsyncOperation a = wait as AsyncOperation;
            if (a != null)
            {
                return a.isDone;
            }
            CustomYieldInstruction y = wait as CustomYieldInstruction;
            if (y != null)
            {
                return !y.keepWaiting;
            }
            // Any other yielded value, an IEnumerator included, resumes the next frame here; Unity
            // runs a yielded IEnumerator as a nested coroutine and waits for it to end.
            return true;
        }
    }
}
