/*
 * Holds bookmark data. Bookmark describes one bookmark by ID, start and end SYSTEM_TIME,
 * description, lock flag, track and stream type. BookmarkQuery selects by time range and track,
 * BookmarkEvtSession lists session IDs, and Thumbnail pairs a log ID and UTC value with image
 * bytes. Each class has a Copy built on MemberwiseClone.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class Bookmark : BaseCommand
    {
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("BookmarkID")]
        public uint m_nBookmarkID = 0;
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("StartTime")]
        public SYSTEM_TIME m_tStart;
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("EndTime")]
        public SYSTEM_TIME m_tEnd;
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("Description")]
        public string m_strDescription = "";
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("LockFlag")]
        public bool m_bLockFlag;
        /// <summary>
        /// Defaults to -1 rather than 0, so a track that was never set stays -1 and can be told
        /// apart from track 0.
        /// </summary>
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("TrackID")]
        public int m_nTrackID = -1;
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("StreamType")]
        public STREAM_TYPE m_nStreamType;

        public Bookmark Copy()
        {
            return (Bookmark) this.MemberwiseClone();
        }
    }

    [Serializable]
    public class BookmarkQuery : BaseCommand
    {
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("StartTime")]
        public SYSTEM_TIME m_tStart;
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("EndTime")]
        public SYSTEM_TIME m_tEnd;
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("TrackID")]
        public int m_nTrackID = -1;

        public BookmarkQuery Copy()
        {
            return (BookmarkQuery)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class BookmarkEvtSession : BaseCommand
    {
        /// <summary>
        /// Copy shares this list with the original, so session IDs added through one object appear
        /// in the other.
        /// </summary>
        public List<uint> m_lstSessID = new List<uint>();
        
        public BookmarkEvtSession Copy()
        {
            return (BookmarkEvtSession)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class Thumbnail : BaseCommand
    {
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("LogID")]
        public string m_strLogID = "";
        [Json.MessageDistributor(Json.MessageType.Command)]
        [JsonProperty("UTC")]
        public uint m_nUTC;

        /// <summary>
        /// This field has no JsonProperty key, unlike LogID and UTC. Copy shares the same array, so
        /// writing into its bytes changes both objects.
        /// </summary>
        public byte[] m_btImage;

        public Thumbnail Copy()
        {
            return (Thumbnail)this.MemberwiseClone();
        }
    }
}
