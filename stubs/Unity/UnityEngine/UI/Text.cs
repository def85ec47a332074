// Stand-in for Unity's UnityEngine.UI.Text: a Graphic showing a string.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField] protected string m_Text = string.Empty;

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
