// Stand-in for Unity's UnityEngine.EventSystems.ExecuteEvents: sends an event to the handlers on one GameObject.
using System;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Each handler property wraps one interface method and casts the data to PointerEventData
    /// where that method needs it; Execute calls it on the target's components, skipping inactive
    /// or disabled Behaviours, so a wrong data type is logged, not thrown.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<ISubmitHandler> submitHandler { get; } = (h, d) => h.OnSubmit(d);
        public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown((PointerEventData)d);
        public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp((PointerEventData)d);
        public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
        public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
        public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
        public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag((PointerEventData)d);

        /// <summary>
        /// Calls the handler on every component of the target that implements T (Behaviours only when
        /// active and enabled); returns whether there was one. A handler's exception is logged.
        /// </summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor)
            where T : IEventSystemHandler
        {
            if (target == null)
            {
                return false;
            }
            bool handled = false;
            foreach (Component component in target.GetComponents<Component>())
            {
                if (!(component is T))
                {
                    continue;
                }
                T handler = (T)(object)component;
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !(behaviour.enabled && behaviour.gameObject.activeInHierarchy))
                {
                    continue;
                }
                handled = true;
                try
                {
                    functor(handler, eventData);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handled;
        }
    }
}
