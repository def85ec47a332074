// Stand-in for Unity's UnityEngine.SceneManagement.SceneManager: the build's scenes as builders, and the scene switch.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        public static void AddScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        internal static void Load(int index)
        {
            foreach (GameObject g in PlayerLoop.objects.ToArray())
            {
                if (!g.keep && (object)g.m_Transform.m_Parent == null)
                {
                    Object.DestroyNow(g);
                }
            }
            PlayerLoop.deferDepth++;
            try
            {
                // An index never passed to AddScene throws KeyNotFoundException here, after the
                // old scene is gone; Unity only logs an error.
                scenes[index]();
            }
            finally
            {
                PlayerLoop.deferDepth--;
            }
            foreach (GameObject g in PlayerLoop.objects.ToArray())
            {
                if (g.m_Active && (object)g.m_Transform.m_Parent == null)
                {
                    g.WakeTree();
                }
            }
            PlayerLoop.Broadcast("OnLevelWasLoaded", index);
        }
    }
}
