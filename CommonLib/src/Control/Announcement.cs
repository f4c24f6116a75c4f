/*
 * Defines the announcement payloads: AnnouncementQuery carries a query type and keyword under the
 * JSON keys "Type" and "Keyword", and AnnouncementInfo holds one announcement with its entries and
 * its target user groups. Both derive from BaseCommand.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class AnnouncementQuery : BaseCommand
    {
        [JsonProperty("Type")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public ANNOUNCEMENT_QUERY_TYPE m_nQueryType;

        [JsonProperty("Keyword")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public string m_strQueryKeyword;
    }

    [Serializable]
    public class AnnouncementInfo : BaseCommand
    {
        [Serializable]
        public class AnnouncementObject
        {
            /// <summary>
            /// Each entry starts with empty GUIDs and a zero update time and status until it is
            /// filled in.
            /// </summary>
            public string m_strAuthorID;
            public Guid m_nAuthorUUID = Guid.Empty;
            public Guid m_nAuthorParentUUID = Guid.Empty;
            public ulong m_nLastUpdate = 0;
            public string m_strDescription;
            public ulong m_nStautus = 0;
        }

        [Serializable]
        public class AnnouncementGroup
        {
            public List<Guid> m_ltUserGroupUUID = new List<Guid>();
        }

        public Guid m_nAnnouncementID = Guid.Empty;
        public string m_strAnnouncementTitle;
        public string m_strAnnouncementDate;
        public ulong m_nInitialDate = 0;
        public Guid m_nInitializeAuthorUID = Guid.Empty;
        public string m_strInitializeAuthorName;
        public List<AnnouncementObject> m_ltAnnouncementObj = new List<AnnouncementObject>();
        public AnnouncementGroup m_AnnouncementGroup = new AnnouncementGroup();

        /// <summary>
        /// MemberwiseClone is shallow, so the copy shares m_ltAnnouncementObj and
        /// m_AnnouncementGroup with the original. An entry or group UUID added through either
        /// object shows up in both unless the fields are reassigned.
        /// </summary>
        public AnnouncementInfo Copy()
        {
            return (AnnouncementInfo)this.MemberwiseClone();
        }
    }
}
