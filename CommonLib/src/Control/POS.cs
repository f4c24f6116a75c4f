/*
 * Defines the Pos search messages. A query holds a time range, match options, search text and a
 * track ID. A result holds a total count and a list of matches, each with text, an Epos UUID,
 * camera UUIDs and event and play times. SearchOverlapTrack asks about tracks within a time range.
 * Fields go to JSON under their JsonProperty names, which can differ from the C# names, so the
 * attribute strings, not the field names, set the wire format.
 */
using System;
using System.Collections.Generic;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class PosSearchQuery : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StartTime")]
        public SYSTEM_TIME m_tStartTime;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("EventTime")]
        public SYSTEM_TIME m_tEndTime;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("AllMatch")]
        public bool m_bAllMatch;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("CaseSensitive")]
        public bool m_bCaseSensitive;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Text")]
        public string m_strText;

        /// <summary>
        /// Member-wise clone of the query fields.
        /// </summary>
        public PosSearchQuery Copy()
        {
            return (PosSearchQuery)this.MemberwiseClone();
        }

        /// <summary>
        /// Defaults to -1 rather than 0.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TrackID")]
        public int m_nTrackID = -1; 
    }

    [Serializable]
    public class PosSearchResult : BaseCommand
    {
        [Serializable]
        public class PosInfo
        {
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("Text")]
            public string m_strText;

            [MessageDistributor(MessageType.Command)]
            [JsonProperty("EposUuid")]
            public Guid m_nEposUuid;

            /// <summary>
            /// Starts as an empty list, so a new PosInfo can take camera UUIDs without a null
            /// check.
            /// </summary>
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("CamUuid")]
            public List<Guid> m_lstCamUuid = new List<Guid>();

            /// <summary>
            /// Both times default to SYSTEM_TIME.Now, taken when the PosInfo is constructed, so an
            /// unset time reads as the creation moment.
            /// </summary>
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("EventTime")]
            public SYSTEM_TIME m_tEventTime = SYSTEM_TIME.Now;

            [MessageDistributor(MessageType.Command)]
            [JsonProperty("PlayTime")]
            public SYSTEM_TIME m_tPlayTime = SYSTEM_TIME.Now;
        }

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TotalCaount")]
        public uint m_nTotalCount;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("PosInfoList")]
        public List<PosInfo> m_lstPosInfo = new List<PosInfo>();

        /// <summary>
        /// Member-wise clone: the copy shares m_lstPosInfo with the original, so adding or removing
        /// entries through either changes both.
        /// </summary>
        public PosSearchResult Copy()
        {
            return (PosSearchResult)this.MemberwiseClone();

            
        }
    }

    [Serializable]
    public class SearchOverlapTrack : BaseCommand
    {
        /// <summary>
        /// Start and end both default to SYSTEM_TIME.Now at construction.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StartTime")]
        public SYSTEM_TIME m_tStart = SYSTEM_TIME.Now;
        
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("EndTime")]
        public SYSTEM_TIME m_tEnd = SYSTEM_TIME.Now;
        
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TrackIDList")]
        public List<int> m_lstTrackID = new List<int>();

        /// <summary>
        /// After cloning, m_lstTrackID is shared with the original.
        /// </summary>
        public SearchOverlapTrack Copy()
        {
            return (SearchOverlapTrack)this.MemberwiseClone();
        }
    }
}
