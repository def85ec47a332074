// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
    /// <summary>
    /// Keeps the enabled flag; changing it on a MonoBehaviour calls Refresh(false).
    /// </summary>
    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get
            {
                return m_Enabled;
            }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                MonoBehaviour b = this as MonoBehaviour;
                if ((object)b != null)
                {
                    b.Refresh(false);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get
            {
                return m_Enabled && m_GameObject.activeInHierarchy;
            }
        }
    }
}
