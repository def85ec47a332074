// Stand-in for Standard Assets' UnityStandardAssets.CrossPlatformInput.ButtonHandler: holds its virtual button down while pressed.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class ButtonHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public string Name;

        public void OnPointerDown(PointerEventData eventData)
        {
            CrossPlatformInputManager.SetButtonDown(Name);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            CrossPlatformInputManager.SetButtonUp(Name);
        }
    }
}
