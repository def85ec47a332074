// Stand-in for Unity's UnityEngine.EventSystems.PointerEventData: a pointer event at a screen position in pixels.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }
}
