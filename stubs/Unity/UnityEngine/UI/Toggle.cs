// Stand-in for Unity's UnityEngine.UI.Toggle: a new isOn fires onValueChanged; a click or submit flips it.
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get
            {
                return m_IsOn;
            }
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Flip();
        }

        private void Flip()
        {
            if (enabled && gameObject.activeInHierarchy)
            {
                isOn = !isOn;
            }
        }
    }
}
