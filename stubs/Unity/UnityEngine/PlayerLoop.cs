// Stand-in for Unity's player loop (not a Unity type): runs frames, starts, updates, coroutines, destroys and level loads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroying = new List<Object>();
        internal static int deferDepth;
        internal static int level = -1;
        internal static AsyncOperation levelOp;
        internal static bool quit, quitSent;

        public static void Frame()
        {
            Time.frameCount++;
            for (int i = 0; i < starting.Count; i++)
            {
                MonoBehaviour b = starting[i];
                if (b.live && !b.started)
                {
                    b.started = true;
                    b.Send("Start", null);
                }
            }
            starting.Clear();
            DeviceConsole.BeginFrame();
            // No FixedUpdate step runs in this loop, so a behaviour's FixedUpdate, which Unity
            // calls on its fixed timestep before Update, is never called here.
            Each(true);
            for (int i = 0, n = coroutines.Count; i < n; i++)
            {
                Coroutine c = coroutines[i];
                if (!c.done && c.Ready())
                {
                    c.Step();
                }
            }
            Each(false);
            for (int i = 0; i < destroying.Count; i++)
            {
                Object.DestroyNow(destroying[i]);
            }
            destroying.Clear();
            if (level >= 0)
            {
                int index = level;
                AsyncOperation op = levelOp;
                level = -1;
                levelOp = null;
                SceneManager.Load(index);
                if (op != null)
                {
                    op.isDone = true;
                }
            }
            if (quit && !quitSent)
            {
                quitSent = true;
                Broadcast("OnApplicationQuit", null);
                DestroyAll();
                PlayerPrefs.Save();
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            Time.Advance();
        }

        static void Each(bool update)
        {
            for (int i = 0, n = behaviours.Count; i < n; i++)
            {
                MonoBehaviour b = behaviours[i];
                MethodInfo m = update ? b.update : b.lateUpdate;
                if (m != null && b.live && b.started)
                {
                    b.Call(m, null);
                }
            }
        }

        public static void Run(TextReader input)
        {
            Frame();
            DeviceConsole.Attach(input);
            while (!quitSent)
            {
                Frame();
            }
        }

        public static void RunFor(float seconds)
        {
            double end = Time.Now + seconds;
            while (Time.Now < end)
            {
                Frame();
            }
        }

        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            double end = Time.Now + timeoutSeconds;
            while (!condition())
            {
                if (Time.Now >= end)
                {
                    return false;
                }
                Frame();
            }
            return true;
        }

        static void DestroyAll()
        {
            foreach (GameObject g in objects.ToArray())
            {
                if ((object)g.m_Transform.m_Parent == null)
                {
                    Object.DestroyNow(g);
                }
            }
        }

        public static void Reset()
        {
            DestroyAll();
            objects.Clear();
            behaviours.Clear();
            starting.Clear();
            coroutines.Clear();
            destroying.Clear();
            SceneManager.scenes.Clear();
            deferDepth = 0;
            level = -1;
            levelOp = null;
            quit = quitSent = false;
            Time.Reset();
            Application.targetFrameRate = -1;
            DeviceConsole.Reset();
            Soomla.Store.SoomlaStore.ResetState();
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.ResetState();
        }

        internal static void Broadcast(string message, object arg)
        {
            for (int i = 0, n = behaviours.Count; i < n; i++)
            {
                if (behaviours[i].live)
                {
                    behaviours[i].Send(message, arg);
                }
            }
        }
    }
}
