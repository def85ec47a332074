// Stand-in for Unity's UnityEngine.Animator: SetTrigger runs what the scene registered for the trigger (as a clip would).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;
        private Dictionary<string, List<Action>> m_Triggers;

        public void SetTrigger(string name)
        {
            List<Action> actions;
            if (m_Triggers != null && m_Triggers.TryGetValue(name, out actions))
            {
                foreach (Action action in actions.ToArray())
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Stand-in only: what SetTrigger(trigger) does, in place of the clip's curves and events.
        /// </summary>
        public void RegisterTrigger(string trigger, Action action)
        {
            if (m_Triggers == null)
            {
                m_Triggers = new Dictionary<string, List<Action>>();
            }
            if (!m_Triggers.ContainsKey(trigger))
            {
                m_Triggers[trigger] = new List<Action>();
            }
            m_Triggers[trigger].Add(action);
        }
    }
}
