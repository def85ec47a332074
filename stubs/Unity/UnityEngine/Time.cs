// Stand-in for Unity's UnityEngine.Time: frame times, scaled game time and real time since start.
using System;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Real time counts from this class's first use, not from application start as in Unity.
        /// </summary>
        static readonly Stopwatch watch = Stopwatch.StartNew();
        static double frameStart;
        internal static double timeD;

        public static float deltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; internal set; }

        public static float realtimeSinceStartup
        {
            get
            {
                return (float)Now;
            }
        }

        internal static double Now
        {
            get
            {
                return watch.Elapsed.TotalSeconds;
            }
        }

        internal static void Advance()
        {
            int fps = Application.targetFrameRate > 0 ? Application.targetFrameRate : 60;
            double wait = frameStart + 1.0 / fps - Now;
            if (wait > 0)
            {
                Thread.Sleep((int)Math.Ceiling(wait * 1000));
            }
            double now = Now;
            deltaTime = (float)Math.Min(now - frameStart, 1.0 / 3) * timeScale;
            frameStart = now;
            timeD += deltaTime;
        }

        internal static void Reset()
        {
            deltaTime = 0;
            timeD = 0;
            frameCount = 0;
            timeScale = 1f;
            frameStart = Now;
        }
    }
}
