/*
 * Carries one event record: operation, log ID, type, classification, status, source identifiers,
 * result text, three timestamps and a user ID.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class EventMsg : BaseCommand
    {
        public uint m_nOperation;

        public string m_strLogID;
        public uint m_nType;

        public string m_strClassification;
        public uint m_nStatus;
        public uint m_nSourceType;
        public uint m_nSourceID;
        public uint m_nSourceParentID;

        public string m_strResultKeyword;
        public string m_strResultDescription;

        public ulong m_nOccurrenceTime;
        public ulong m_nDetectionTime;
        public ulong m_nConfirmTime;
        public String m_strUserId;
        
        /// <summary>
        /// Every field declared here is a value type or an immutable string, so the member-wise
        /// clone can be changed without touching the original.
        /// </summary>
        public EventMsg Copy()
        {
            return (EventMsg)MemberwiseClone();
        }
    }
}
