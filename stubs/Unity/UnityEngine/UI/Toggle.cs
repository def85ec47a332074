// Stand-in for Unity's UnityEngine.UI.Toggle: a new isOn fires onValueChanged; a click flips it.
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

        public void OnPointerClick(PointerEventData eventData)
        {
            // Unlike Unity, any pointer button flips it and interactable is never checked.
            if (enabled && gameObject.activeInHierarchy)
            {
                isOn = !isOn;
            }
        }
    }
}
