using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Control;

namespace DllSystemMan
{
    /// <summary>
    /// The device controls (PTZ, image) sent per camera since the last history log: one agent per
    /// camera, whose queue the timer drains into one log entry.
    /// </summary>
    public class ControlHistory
    {
        /// <summary>
        /// The queued controls of one camera (m_Uuid) under its recorder (m_ParentUuid).
        /// </summary>
        public class HistoryAgent
        {
            public Guid m_Uuid;
            public Guid m_ParentUuid;
            private Queue<BaseCommand> m_queControl = new Queue<BaseCommand>();

            public void Enqueue_Control(BaseCommand cmd)
            {
                lock (m_queControl) m_queControl.Enqueue(cmd);
            }

            /// <summary>
            /// The oldest queued control, or null when none is left.
            /// </summary>
            public BaseCommand Dequeue_Control()
            {
                lock (m_queControl) return m_queControl.Count == 0 ? null : m_queControl.Dequeue();
            }

            public bool IsUsing()
            {
                lock (m_queControl) return m_queControl.Count > 0;
            }
        }

        private Dictionary<Guid, HistoryAgent> m_dicAgent = new Dictionary<Guid, HistoryAgent>();

        public HistoryAgent AddAgent(BaseUnit unit)
        {
            HistoryAgent agent = new HistoryAgent { m_Uuid = unit.Uuid, m_ParentUuid = unit.ParentUuid };
            lock (m_dicAgent) m_dicAgent[unit.Uuid] = agent;
            return agent;
        }

        public HistoryAgent GetAgent(Guid uuid)
        {
            HistoryAgent agent;
            lock (m_dicAgent) return m_dicAgent.TryGetValue(uuid, out agent) ? agent : null;
        }

        /// <summary>
        /// The agents that hold controls not yet logged.
        /// </summary>
        public List<HistoryAgent> GetUsingAgentList()
        {
            lock (m_dicAgent) return new List<HistoryAgent>(m_dicAgent.Values).FindAll(x => x.IsUsing());
        }

        public void ClearAllHistAgent()
        {
            lock (m_dicAgent) m_dicAgent.Clear();
        }
    }
}
