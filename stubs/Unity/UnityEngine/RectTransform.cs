// Stand-in for Unity's UnityEngine.RectTransform: a UI object's transform; its positions are screen pixels.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        [SerializeField] Vector2 m_SizeDelta;

        internal RectTransform()
        {
        }

        /// <summary>
        /// Only local x and y here; Unity measures it from anchors and pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get
            {
                return new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            }
            set
            {
                m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
            }
        }

        public Vector2 sizeDelta
        {
            get
            {
                return m_SizeDelta;
            }
            set
            {
                m_SizeDelta = value;
            }
        }
    }
}
