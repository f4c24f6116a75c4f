/*
 * Holds a list of name-and-number pairs as a command payload; the list starts empty, not null, so
 * callers can add to it directly.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class CameraType : BaseCommand
    {
        [Serializable]
        public class CameraTypeItem
        {
            public string m_strName;
            public uint m_nValue;
        }

        public List<CameraTypeItem> m_ltCameraTypeItem = new List<CameraTypeItem>();

    }
}
