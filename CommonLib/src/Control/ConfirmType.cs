/*
 * Holds a list of name-and-number pairs as a command payload; the list starts empty, not null, so
 * callers can add to it directly.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class ConfirmType : BaseCommand
    {
        [Serializable]
        public class ConfirmTypeItem
        {
            public string m_strName;
            public uint m_nValue;
        }

        public List<ConfirmTypeItem> m_ltConfirmTypeItem = new List<ConfirmTypeItem>();
    }
}
