// Stand-in for Unity's UnityEngine.UI.Scrollbar: value (0..1) fires onValueChanged when it changes.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Scrollbar : MonoBehaviour
    {
        public enum Direction
        {
            LeftToRight,
            RightToLeft,
            /// <summary>
            /// Unity's enum also has TopToBottom.
            /// </summary>
            BottomToTop
        }

        public Direction direction;
        [SerializeField] private float m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get
            {
                return m_Value;
            }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (clamped == m_Value)
                {
                    return;
                }
                m_Value = clamped;
                onValueChanged.Invoke(clamped);
            }
        }
    }
}
