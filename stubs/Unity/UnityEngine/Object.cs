// Stand-in for Unity's UnityEngine.Object: names, equality with destroyed objects, Instantiate, Destroy, DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        internal string m_Name;
        internal bool destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                return (object)c != null ? c.gameObject.m_Name : m_Name;
            }
            set
            {
                Component c = this as Component;
                if ((object)c != null)
                {
                    c.gameObject.m_Name = value;
                }
                else
                {
                    m_Name = value;
                }
            }
        }

        static bool Alive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            return (object)a == null || (object)b == null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            return (object)o != null ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, default(Quaternion));
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
            {
                PlayerLoop.destroying.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj != null)
            {
                DestroyNow(obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? ((Component)target).gameObject;
            g.transform.root.gameObject.keep = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject g in PlayerLoop.objects)
            {
                if (!g.activeInHierarchy)
                {
                    continue;
                }
                T t = g as T;
                if ((object)t != null)
                {
                    found.Add(t);
                }
                foreach (Component c in g.components)
                {
                    T tc = c as T;
                    if ((object)tc != null)
                    {
                        found.Add(tc);
                    }
                }
            }
            return found.ToArray();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject g = obj as GameObject;
            if ((object)g != null)
            {
                g.SleepTree(true);
                g.Kill();
                if ((object)g.m_Transform.m_Parent != null)
                {
                    g.m_Transform.m_Parent.children.Remove(g.m_Transform);
                }
                return;
            }
            MonoBehaviour b = obj as MonoBehaviour;
            if ((object)b != null)
            {
                b.StopAllCoroutines();
                b.Refresh(true);
                if (b.awoken)
                {
                    b.Send("OnDestroy", null);
                }
            }
            obj.destroyed = true;
            Component c = obj as Component;
            if ((object)c != null)
            {
                c.gameObject.components.Remove(c);
            }
        }

        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
            // Instantiate with null throws NullReferenceException here, where Unity throws
            // ArgumentException. An original that is neither a GameObject nor a Component, such as
            // a ScriptableObject, fails this cast with InvalidCastException, while Unity clones
            // it.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var sources = new List<Component>();
            GameObject g;
            PlayerLoop.deferDepth++;
            try
            {
                g = CloneTree(src, map, sources);
                g.m_Name = src.m_Name + "(Clone)";
                foreach (Component s in sources)
                {
                    Object d = map[s];
                    foreach (FieldInfo f in Fields(s.GetType()))
                    {
                        f.SetValue(d, Remap(f.GetValue(s), map));
                    }
                }
                if (position.HasValue)
                {
                    g.m_Transform.m_LocalPosition = position.Value;
                    g.m_Transform.m_LocalRotation = rotation;
                }
            }
            finally
            {
                PlayerLoop.deferDepth--;
            }
            if (g.m_Active)
            {
                g.WakeTree();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject s, Dictionary<Object, Object> map, List<Component> sources)
        {
            var g = new GameObject(s.m_Name, s.m_Transform is RectTransform);
            g.m_Active = s.m_Active;
            map[s] = g;
            for (int i = 0; i < s.components.Count; i++)
            {
                Component c = s.components[i];
                map[c] = i == 0 ? g.m_Transform : g.Attach((Component)Activator.CreateInstance(c.GetType(), true));
                sources.Add(c);
            }
            foreach (Transform t in s.m_Transform.children)
            {
                Transform ct = CloneTree(t.gameObject, map, sources).m_Transform;
                ct.m_Parent = g.m_Transform;
                g.m_Transform.children.Add(ct);
            }
            return g;
        }

        static FieldInfo[] Fields(Type type)
        {
            FieldInfo[] cached;
            if (fieldCache.TryGetValue(type, out cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Copyable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool Copyable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (!t.IsGenericType)
            {
                return true;
            }
            Type d = t.GetGenericTypeDefinition();
            return d != typeof(Dictionary<,>) && d != typeof(HashSet<>) && d != typeof(Stack<>) && d != typeof(Queue<>);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if ((object)o != null)
            {
                Object clone;
                return map.TryGetValue(o, out clone) ? clone : o;
            }
            UnityEventBase e = value as UnityEventBase;
            if (e != null)
            {
                return e.Clone(target =>
                {
                    Object to = target as Object;
                    Object tc;
                    return (object)to != null && map.TryGetValue(to, out tc) ? tc : target;
                });
            }
            Array a = value as Array;
            if (a != null)
            {
                var array = (Array)a.Clone();
                if (!a.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < a.Length; i++)
                    {
                        array.SetValue(Remap(a.GetValue(i), map), i);
                    }
                }
                return array;
            }
            IList l = value as IList;
            if (l != null && value.GetType().IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(value.GetType());
                foreach (object x in l)
                {
                    list.Add(Remap(x, map));
                }
                return list;
            }
            // Any other value comes back unchanged, so a plain class instance stays shared between
            // the original and the clone, and Objects held inside it or inside a struct are not
            // remapped. Unity's serialization copies a [Serializable] class or struct field by
            // value and points its references into the clone.
            return value;
        }
    }
}
