using System;
using System.Collections.Generic;
using System.Linq;

namespace DataCenterLib
{
    /// <summary>
    /// The live state of one camera or sensor: the tick of its last event of each kind, used to drop
    /// repeated events, and the sessions running an auto absolute PTZ on it.
    /// </summary>
    public class UnitStatus
    {
        public Guid m_Uuid = Guid.Empty;
        public Guid m_ParantUuid = Guid.Empty;

        public uint m_nMotionTick = 0;
        public uint m_nAlarmTick = 0;
        public uint m_nIVTick = 0;
        public uint m_nDefocusTick = 0;
        public uint m_nAudioAnalyticsTick = 0;
        public uint m_nAudioDetect = 0;
        public uint m_nFogDetect = 0;

        public List<uint> m_lstAutoAbsPtzSessID = new List<uint>();

        public void AddAutoAbsPtz(uint nSessID)
        {
            lock (m_lstAutoAbsPtzSessID)
            {
                if (!m_lstAutoAbsPtzSessID.Contains(nSessID))
                    m_lstAutoAbsPtzSessID.Add(nSessID);
            }
        }

        public void RemoveAutoAbsPtz(uint nSessID)
        {
            lock (m_lstAutoAbsPtzSessID)
            {
                m_lstAutoAbsPtzSessID.Remove(nSessID);
            }
        }
    }

    /// <summary>
    /// The UnitStatus of every unit, by uuid.
    /// </summary>
    public class UnitStatusCenter
    {
        private Dictionary<Guid, UnitStatus> m_lstStatus = new Dictionary<Guid, UnitStatus>();

        public void AddStatus(UnitStatus status)
        {
            lock (m_lstStatus)
            {
                m_lstStatus[status.m_Uuid] = status;
            }
        }

        public void DeleteStatus(Guid uuid)
        {
            lock (m_lstStatus)
            {
                m_lstStatus.Remove(uuid);
            }
        }

        public void DeleteStatusByParant(Guid parantUuid)
        {
            lock (m_lstStatus)
            {
                foreach (Guid uuid in m_lstStatus.Where(kv => kv.Value.m_ParantUuid == parantUuid).Select(kv => kv.Key).ToList())
                    m_lstStatus.Remove(uuid);
            }
        }

        /// <summary>
        /// The session's auto absolute PTZ ends on every unit; the units themselves stay.
        /// </summary>
        public void DeleteStatusWithSessID(uint nSessID)
        {
            lock (m_lstStatus)
            {
                foreach (UnitStatus status in m_lstStatus.Values)
                    status.RemoveAutoAbsPtz(nSessID);
            }
        }

        public UnitStatus GetStatus(Guid uuid)
        {
            UnitStatus status;
            lock (m_lstStatus)
            {
                return m_lstStatus.TryGetValue(uuid, out status) ? status : null;
            }
        }

        public List<UnitStatus> GetStatusList()
        {
            lock (m_lstStatus)
            {
                return m_lstStatus.Values.ToList();
            }
        }

        /// <summary>
        /// Only a unit that has a status is updated.
        /// </summary>
        public void UpdateStatus(UnitStatus status)
        {
            lock (m_lstStatus)
            {
                if (m_lstStatus.ContainsKey(status.m_Uuid))
                    m_lstStatus[status.m_Uuid] = status;
            }
        }
    }
}
