// Stand-in for Unity's UnityEngine.MonoBehaviour: messages found by reflection, life cycle, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal bool awoken, live, started;
        internal MethodInfo update, lateUpdate;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            PlayerLoop.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in PlayerLoop.coroutines)
            {
                if (ReferenceEquals(c.owner, this))
                {
                    c.done = true;
                }
            }
        }

        internal void Register()
        {
            update = Message(GetType(), "Update");
            lateUpdate = Message(GetType(), "LateUpdate");
            PlayerLoop.behaviours.Add(this);
        }

        internal void Activate()
        {
            if (PlayerLoop.deferDepth > 0 || destroyed)
            {
                return;
            }
            if (!awoken)
            {
                awoken = true;
                Send("Awake", null);
            }
            Refresh(false);
        }

        internal void Refresh(bool dying)
        {
            bool on = !dying && !destroyed && awoken && enabled && m_GameObject.activeInHierarchy;
            if (on == live)
            {
                return;
            }
            live = on;
            if (on)
            {
                if (!started)
                {
                    PlayerLoop.starting.Add(this);
                }
                Send("OnEnable", null);
            }
            else
            {
                Send("OnDisable", null);
            }
        }

        internal void Send(string message, object arg)
        {
            MethodInfo m = Message(GetType(), message);
            if (m != null)
            {
                Call(m, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
        }

        internal void Call(MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static MethodInfo Message(Type type, string name)
        {
            MethodInfo found;
            if (messages.TryGetValue((type, name), out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1)
                    {
                        found = m;
                        break;
                    }
                }
            }
            return messages[(type, name)] = found;
        }
    }
}
