// Stand-in for Unity's UnityEngine.GameObject: components, activation, and the hierarchy's wake and sleep.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_Active = true;
        internal bool keep;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect)
        {
            m_Name = name;
            m_Transform = rect ? new RectTransform() : new Transform();
            Attach(m_Transform);
            PlayerLoop.objects.Add(this);
        }

        public Transform transform
        {
            get
            {
                return m_Transform;
            }
        }

        public bool activeSelf
        {
            get
            {
                return m_Active;
            }
        }

        public bool activeInHierarchy
        {
            get
            {
                return !destroyed && m_Active && ((object)m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            m_Active = value;
            Changed(was);
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject g in PlayerLoop.objects)
            {
                // This stub compares the whole name only, so a path such as "Parent/Child" finds
                // nothing here, while Unity's GameObject.Find walks a name containing '/' through
                // the hierarchy like a path.
                if (g.m_Name == name && g.activeInHierarchy)
                {
                    return g;
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if ((object)GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            if (typeof(RectTransform).IsAssignableFrom(type) || IsUI(type))
            {
                MakeRect();
                if (type == typeof(RectTransform))
                {
                    return m_Transform;
                }
            }
            Component c = Attach((Component)Activator.CreateInstance(type, true));
            MonoBehaviour b = c as MonoBehaviour;
            if ((object)b != null && activeInHierarchy)
            {
                b.Activate();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(found);
            return found.ToArray();
        }

        void Collect<T>(List<T> found)
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)(object)c);
                }
            }
            foreach (Transform child in m_Transform.children)
            {
                child.gameObject.Collect(found);
            }
        }

        internal Component Attach(Component c)
        {
            c.m_GameObject = this;
            components.Add(c);
            MonoBehaviour b = c as MonoBehaviour;
            if ((object)b != null)
            {
                b.Register();
            }
            return c;
        }

        static bool IsUI(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (t.Namespace == "UnityEngine.UI" || t.Name == "Canvas")
                {
                    return true;
                }
            }
            return false;
        }

        void MakeRect()
        {
            Transform old = m_Transform;
            if (old is RectTransform)
            {
                return;
            }
            var r = new RectTransform
            {
                m_GameObject = this,
                m_LocalPosition = old.m_LocalPosition,
                m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale,
                m_Parent = old.m_Parent,
                children = old.children,
            };
            foreach (Transform child in r.children)
            {
                child.m_Parent = r;
            }
            if ((object)r.m_Parent != null)
            {
                r.m_Parent.children[r.m_Parent.children.IndexOf(old)] = r;
            }
            components[0] = m_Transform = r;
            old.destroyed = true;
        }

        internal void Changed(bool was)
        {
            bool now = activeInHierarchy;
            if (now == was)
            {
                return;
            }
            if (now)
            {
                WakeTree();
            }
            else
            {
                SleepTree(false);
            }
        }

        internal void WakeTree()
        {
            for (int i = 0; i < components.Count; i++)
            {
                if (!activeInHierarchy)
                {
                    return;
                }
                MonoBehaviour b = components[i] as MonoBehaviour;
                if ((object)b != null)
                {
                    b.Activate();
                }
            }
            foreach (Transform child in m_Transform.children.ToArray())
            {
                if (child.gameObject.m_Active)
                {
                    child.gameObject.WakeTree();
                }
            }
        }

        internal void SleepTree(bool dying)
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if ((object)b != null)
                {
                    b.StopAllCoroutines();
                    b.Refresh(dying);
                }
            }
            foreach (Transform child in m_Transform.children.ToArray())
            {
                if (dying || child.gameObject.m_Active)
                {
                    child.gameObject.SleepTree(dying);
                }
            }
        }

        internal void Kill()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour b = c as MonoBehaviour;
                if ((object)b != null && b.awoken)
                {
                    b.Send("OnDestroy", null);
                }
                c.destroyed = true;
            }
            destroyed = true;
            foreach (Transform child in m_Transform.children.ToArray())
            {
                child.gameObject.Kill();
            }
        }
    }
}
