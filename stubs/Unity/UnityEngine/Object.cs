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
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        static bool Alive(Object o) { return o is not null && !o.destroyed; }

        public static implicit operator bool(Object o) { return Alive(o); }

        public static bool operator ==(Object a, Object b)
        {
            return a is null || b is null ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, default);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, position, rotation);
        }

        public static void Destroy(Object obj)
        {
            if (obj is not null) PlayerLoop.destroying.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (obj is not null) DestroyNow(obj);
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
                if (!g.activeInHierarchy) continue;
                if (g is T t) found.Add(t);
                foreach (Component c in g.components) if (c is T tc) found.Add(tc);
            }
            return found.ToArray();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                g.SleepTree(true);
                g.Kill();
                g.m_Transform.m_Parent?.children.Remove(g.m_Transform);
                return;
            }
            if (obj is MonoBehaviour b)
            {
                b.StopAllCoroutines();
                b.Refresh(true);
                if (b.awoken) b.Send("OnDestroy", null);
            }
            obj.destroyed = true;
            if (obj is Component c) c.gameObject.components.Remove(c);
        }

        static Object Clone(Object original, Vector3? position, Quaternion rotation)
        {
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
                    foreach (FieldInfo f in Fields(s.GetType())) f.SetValue(d, Remap(f.GetValue(s), map));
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
            if (g.m_Active) g.WakeTree();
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
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsNotSerialized && Copyable(f.FieldType))
                        list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool Copyable(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (!t.IsGenericType) return true;
            Type d = t.GetGenericTypeDefinition();
            return d != typeof(Dictionary<,>) && d != typeof(HashSet<>) && d != typeof(Stack<>) && d != typeof(Queue<>);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object clone) ? clone : o;
                case UnityEventBase e:
                    return e.Clone(target => target is Object to && map.TryGetValue(to, out Object tc) ? tc : target);
                case Array a:
                    var array = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < a.Length; i++) array.SetValue(Remap(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object x in l) list.Add(Remap(x, map));
                    return list;
            }
            return value;
        }
    }
}
