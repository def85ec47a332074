// Stand-in for Unity's UnityEngine.UI.InputField: its text, and onEndEdit when an edit ends.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : MonoBehaviour
    {
        [SerializeField] protected string m_Text = string.Empty;
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();

        public string text
        {
            get
            {
                return m_Text;
            }
            set
            {
                m_Text = value ?? string.Empty;
            }
        }
    }
}
