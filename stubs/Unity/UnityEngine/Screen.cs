// Stand-in for Unity's UnityEngine.Screen: the phone's screen size, SCREEN=WxH from the environment (default 720x1280).
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width
        {
            get
            {
                return Size(0, 720);
            }
        }

        public static int height
        {
            get
            {
                return Size(1, 1280);
            }
        }

        static int Size(int part, int fallback)
        {
            // Reads SCREEN on every call; Unity reports the real display or window size.
            string screen = Environment.GetEnvironmentVariable("SCREEN");
            string[] parts = screen != null ? screen.Split('x') : null;
            int value;
            return parts != null && parts.Length == 2 && int.TryParse(parts[part], out value) ? value : fallback;
        }
    }
}
