// Stand-in for Unity's UnityEngine.EventSystems.EventSystem: `current` is the last enabled one, or null.
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (ReferenceEquals(current, this))
            {
                current = null;
            }
        }
    }
}
