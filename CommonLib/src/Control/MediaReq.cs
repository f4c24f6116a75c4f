/*
 * Request for media by profile and media ID, with optional time periods, multicast address and
 * ports, metadata and transcoder choices, a track and a transport protocol. The tagged fields,
 * including each TimeInfo in the list, are written to command JSON by the filtering resolver. The
 * screen, tile, encryption, password, file name, first manager type and callback fields are
 * untagged and stay out of it. Copy makes a shallow clone.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class MediaReq : BaseCommand
    {
        /// <summary>
        /// One start/end pair in the time list; both ends are tagged, so each entry serializes as
        /// StartTime and EndTime.
        /// </summary>
        [Serializable]
        public class TimeInfo
        {
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("StartTime")]
            public SYSTEM_TIME          m_tStart;
            [MessageDistributor(MessageType.Command)]
            [JsonProperty("EndTime")]
            public SYSTEM_TIME          m_tEnd;

            public TimeInfo()
            {

            }
        }

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TimeList")]
        public List<TimeInfo>           m_lstTime = new List<TimeInfo>(); //period search

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ProfileType")]
        public PROFILE_TYPE             m_nProfileType;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Profile")]
        public UInt32                   m_nProfile;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MediaID")]
        public UInt32                   m_nMediaID;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StreamType")]
        public STREAM_TYPE              m_nStreamType;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Pause")]
        public bool                     m_bPause;
        /// <summary>
        /// The video and audio ports go out under distinct JSON names, although their field names
        /// differ only by a suffix.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MulticastVideoPort")]
        public UInt16                   m_nMulticastPort;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MulticastAudioPort")]
        public UInt16                   m_nMulticastPort2;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MultiBackupCount")]
        public UInt32                   m_nMultiBackupCount;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MetadataType")]
        public METADATA_TYPE            m_nMetadataType;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TranscoderProfile")]
        public TRANSCODER_PROFILE_TYPE  m_nTranscoderProfile;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("AgentMID")]
        public UInt32                   m_nAgentMID;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TrackID")]
        public int                      m_nTrackID = -1;
        /// <summary>
        /// Defaults to TCP. When JSON is deserialized and this key is missing, the default set here
        /// stays in place.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ProtocolType")]
        public MEDIA_PROTOCOL_TYPE      m_nPtclType = MEDIA_PROTOCOL_TYPE.TCP;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MulticastIP")]
        public string                   m_strMulticastIP = "";
        
        public uint                     m_nScreenID;
        public uint                     m_nTileID;
        public bool                     m_bEncrypted;
        public string                   m_strPassword = "";
        public string                   m_strFileName = "";
        public MAN_TYPE                 m_nFirstReqManType;
        
        public IManager.DeleOnMedia     D_OnMedia;

        public MediaReq()
        {
        }

        public MediaReq Copy()
        {
            // MemberwiseClone copies fields one level deep, so m_lstTime and D_OnMedia are shared:
            // adding a period to the copy also changes the original's list. The base class's
            // private creation tick is copied too, so the clone keeps the original's tick.
            MediaReq I = (MediaReq)MemberwiseClone();
            return I;
        }
    }
}
