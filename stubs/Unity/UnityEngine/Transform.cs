// Stand-in for Unity's UnityEngine.Transform: local position, rotation and scale composed through the parents.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [SerializeField] internal Vector3 m_LocalPosition;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get
            {
                return m_LocalPosition;
            }
            set
            {
                m_LocalPosition = value;
            }
        }

        public Vector3 localScale
        {
            get
            {
                return m_LocalScale;
            }
            set
            {
                m_LocalScale = value;
            }
        }

        public Vector3 position
        {
            get
            {
                return (object)m_Parent == null ? m_LocalPosition : m_Parent.ToWorld(m_LocalPosition);
            }
            set
            {
                m_LocalPosition = (object)m_Parent == null ? value : m_Parent.ToLocal(value);
            }
        }

        public Quaternion rotation
        {
            get
            {
                return (object)m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            }
            set
            {
                m_LocalRotation = (object)m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                // Multiplies scales per axis and ignores parent rotation, whereas Unity derives
                // lossyScale from the full matrix, rotation included.
                return (object)m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
            }
        }

        public Vector3 localEulerAngles
        {
            get
            {
                return m_LocalRotation.eulerAngles;
            }
            set
            {
                m_LocalRotation = Quaternion.Euler(value.x, value.y, value.z);
            }
        }

        public Vector3 up
        {
            get
            {
                return rotation * Vector3.up;
            }
        }

        public Transform parent
        {
            get
            {
                return m_Parent;
            }
            set
            {
                SetParent(value, true);
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while ((object)t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get
            {
                return children.Count;
            }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws List's ArgumentOutOfRangeException here; Unity throws a
            // UnityException.
            return children[index];
        }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if ((object)t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool was = gameObject.activeInHierarchy;
            if ((object)m_Parent != null)
            {
                m_Parent.children.Remove(this);
            }
            m_Parent = p;
            if ((object)p != null)
            {
                p.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_LocalScale = (object)p == null ? scale : Div(scale, p.lossyScale);
            }
            gameObject.Changed(was);
        }

        Vector3 ToWorld(Vector3 p)
        {
            for (Transform t = this; (object)t != null; t = t.m_Parent)
            {
                p = t.m_LocalPosition + t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, p);
            }
            return p;
        }

        Vector3 ToLocal(Vector3 p)
        {
            if ((object)m_Parent != null)
            {
                p = m_Parent.ToLocal(p);
            }
            return Div(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
        }

        static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }
    }
}
