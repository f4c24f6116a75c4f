/*
 * Describes one database change in four numeric fields; Copy clones member-wise, and every field
 * declared here is a value type, so the clone is independent.
 */
using System;

namespace CommonLib.Control
{
    [Serializable]
    public class DBUpdateMessage :BaseCommand
    {
        public ulong m_nUpdatedUnit;
        public uint m_nType;
        public uint m_nCRUDOperatione;
        public ulong m_nFromWhere;

        public DBUpdateMessage Copy()
        {        	 
            return (DBUpdateMessage)MemberwiseClone();
        }

    }
}
