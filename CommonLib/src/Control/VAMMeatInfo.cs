/*
 * Carries polygon overlays for one channel and media ID at an event time, each with type, IDs and
 * points, plus a list of session IDs. VAMMetaSync pairs a media ID with a recording time and
 * timestamp.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class VAMMetaInfo : BaseCommand
    {
        [Serializable]
        public class PointInfo
        {
            public uint m_x;
            public uint m_y;
        }

        [Serializable]
        public class PolygonInfo
        {
            public ushort m_nPolyType;
            public ushort m_nPolyID;
            public ushort m_nRoiID;
            /// <summary>
            /// Starts as an empty string, and the point list as an empty list.
            /// </summary>
            public string m_strPolyType = "";

            public List<PointInfo> m_lstPoint = new List<PointInfo>();
        }

        public ushort m_nCh;
        public uint m_nMediaID;
        public uint m_nEventTime;

        public List<PolygonInfo> m_lstPolygonInfo = new List<PolygonInfo>();

        public List<uint> m_lstSessID = new List<uint>();

        /// <summary>
        /// Member-wise clone: the polygon and session lists are shared with the original, so edits
        /// through either object show in both.
        /// </summary>
        public VAMMetaInfo Copy()
        {
            return (VAMMetaInfo)this.MemberwiseClone();

          
        }
    }

    [Serializable]
    public class VAMMetaSync : BaseCommand
    {
        public uint m_nMediaID;
        public DateTime m_tRecTime;
        public uint m_nTimeStamp;
    }
}
