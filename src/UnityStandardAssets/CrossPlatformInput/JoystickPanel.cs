/*
 * Tracks pointer input on a UI panel. Pointer down and drag store the raw screen position plus a
 * screen-normalized copy and set hasInput, and pointer up clears hasInput. Each press is compared
 * with the previous one to detect a double tap. A static field exposes the most recently awakened
 * component.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandardAssets.CrossPlatformInput
{
    public class JoystickPanel : MonoBehaviour,IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
	    public string horizontalAxisName = "TouchPanelX"; // The name given to the horizontal axis for the cross platform input
	    public string verticalAxisName = "TouchPanelY"; // The name given to the vertical axis for the cross platform input
        /// <summary>
        /// Set in Awake, so whichever component awakens last overwrites it.
        /// </summary>
        public static JoystickPanel instance;
	    private CrossPlatformInputManager.VirtualAxis virtualAxisX; // Reference to the joystick in the cross platform input
	    private CrossPlatformInputManager.VirtualAxis virtualAxisY; // Reference to the joystick in the cross platform input
        RectTransform rectTransform;

        public bool hasInput;
        public bool doubleTap;

        public Vector3 viewportPosition;
        public Vector3 touchPosition;

        private bool hasLastDownData;
        private Vector2 lastDownPosition;
        private float lastDownTime;

        private void Awake()
        {
            instance = this;
        }


        void Start()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        void UpdateVirtualAxes(Vector2 value)
        {
            touchPosition = value;

            // Divides by the screen size, so x = 540 on a 1080-wide screen gives 0.5; z stays 0.
            viewportPosition = new Vector3(value.x / Screen.width, value.y / Screen.height);
        }

        void CreateVirtualAxes()
        {
            // create and register new axes based on axes names
            virtualAxisX = new CrossPlatformInputManager.VirtualAxis(horizontalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(virtualAxisX);
            virtualAxisY = new CrossPlatformInputManager.VirtualAxis(verticalAxisName);
            CrossPlatformInputManager.RegisterVirtualAxis(virtualAxisY);
        }

        void RemoveVirtualAxes()
        {
            // Requires CreateVirtualAxes to have run first, or both fields are null.
            virtualAxisX.Remove();
            virtualAxisY.Remove();
        }

        public void OnDrag(PointerEventData data)
        {
            hasInput = true;
            UpdateVirtualAxes(data.position);
        }
        
        public void OnPointerUp(PointerEventData data)
        {
            hasInput = false;
        }
        
        public void OnPointerDown(PointerEventData data)
        {
            if (hasLastDownData)
            {
                // The tap radius is 10% of screen width, for example 108 pixels on a 1080-wide
                // screen.
                var delta = Screen.width * 0.1f;

                // Real time ignores Time.timeScale, so the 0.5 s window holds while the game is
                // paused.
                if (Time.realtimeSinceStartup - lastDownTime <= 0.5f)
                {
                    if ((lastDownPosition - data.position).magnitude <= delta)
                        doubleTap = true;
                }
            }
            // Every press is recorded, so the next press is compared against it even if this one
            // was a double tap.
            hasLastDownData = true;
            lastDownPosition = data.position;
            lastDownTime = Time.realtimeSinceStartup;
            hasInput = true;
            // Reuses the drag path so a press updates the positions immediately.
            OnDrag(data);
        }

        void OnDisable()
        {
        }

    }
}
