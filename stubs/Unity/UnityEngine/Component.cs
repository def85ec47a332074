// Stand-in for Unity's UnityEngine.Component: a part of a GameObject, with the GameObject's look-ups.
namespace UnityEngine
{
    /// <summary>
    /// The transform and the component look-ups go through the owning GameObject.
    /// </summary>
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get
            {
                return m_GameObject;
            }
        }

        public Transform transform
        {
            get
            {
                return m_GameObject.m_Transform;
            }
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return m_GameObject.GetComponentInChildren<T>();
        }
    }
}
