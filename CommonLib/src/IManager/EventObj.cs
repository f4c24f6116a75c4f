using System;
using System.Collections.Generic;

namespace CommonLib
{
    /// <summary>
    /// An event that a manager sends to the managers joined to it.
    /// </summary>
    public class EventObj
    {
        public EVENT_TYPE m_nCommand;
        public SUB_EVENT_TYPE m_nSubCommand;
        public Guid m_Uuid;
        public Guid m_ParentUuid;
        public int m_nParam;
        public int m_nParam2;
        public RES_CODE m_nResCode;
        public uint m_nSessID;
        /// <summary>
        /// When the event was made (UTC).
        /// </summary>
        public DateTime m_tEvent = DateTime.UtcNow;
        /// <summary>
        /// When the device saw the event, in seconds since 1970.
        /// </summary>
        public uint m_tDeviceEvent;
        public List<BaseObj> m_lstData = new List<BaseObj>();

        public EventObj()
        {
        }

        public EventObj(EVENT_TYPE nCommand, SUB_EVENT_TYPE nSubCommand = 0)
        {
            m_nCommand = nCommand;
            m_nSubCommand = nSubCommand;
        }

        /// <summary>
        /// The copy has its own data list, holding the same objects.
        /// </summary>
        public EventObj Copy()
        {
            EventObj EvtObj = (EventObj)MemberwiseClone();
            EvtObj.m_lstData = new List<BaseObj>(m_lstData);
            return EvtObj;
        }
    }
}
