// Stand-in for Standard Assets' UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager: virtual buttons and axes.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly HashSet<string> buttonsDown = new HashSet<string>();

        public class VirtualAxis
        {
            public VirtualAxis(string name)
            {
            }

            public void Remove()
            {
            }
        }

        /// <summary>
        /// Registers nothing in this stub, unlike Standard Assets, which keeps the axis under its
        /// name so its value can be read.
        /// </summary>
        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
        }

        public static bool GetButton(string name)
        {
            return buttonsDown.Contains(name);
        }

        public static void SetButtonDown(string name)
        {
            buttonsDown.Add(name);
        }

        public static void SetButtonUp(string name)
        {
            buttonsDown.Remove(name);
        }

        internal static void ResetState()
        {
            buttonsDown.Clear();
        }
    }
}
