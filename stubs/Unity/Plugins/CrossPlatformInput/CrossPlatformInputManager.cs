// Stand-in for Standard Assets' UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager: virtual buttons and axes.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        static readonly Dictionary<string, VirtualAxis> axes = new Dictionary<string, VirtualAxis>();
        static readonly HashSet<string> buttonsDown = new HashSet<string>();

        public class VirtualAxis
        {
            public string name { get; private set; }

            public VirtualAxis(string name)
            {
                this.name = name;
            }

            public void Remove()
            {
                axes.Remove(name);
            }
        }

        public static void RegisterVirtualAxis(VirtualAxis axis)
        {
            axes[axis.name] = axis;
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
            axes.Clear();
            buttonsDown.Clear();
        }
    }
}
