// Stand-in for Unity's UnityEngine.Input: keys and touches of the current frame, fed by the DeviceConsole.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<Touch> touches = new List<Touch>();

        public static int touchCount
        {
            get
            {
                return touches.Count;
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }
}
