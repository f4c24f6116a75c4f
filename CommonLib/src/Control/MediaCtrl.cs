/*
 * Command that acts on a media stream identified by profile and media ID, with a control action,
 * speed, start time, stream and record types, and a track. The tagged fields go into command JSON.
 * The two user-defined fields and the D_OnMedia callback lack the tag, so the filtering resolver
 * leaves them out.
 */
using System;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class MediaCtrl : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Profile")]
        public UInt32               m_nProfile;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MediaID")]
        public UInt32               m_nMediaID;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Control")]
        public MEDIA_CONTROL        m_nControl;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Speed")]
        public int                  m_nSpeed;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StartTime")]
        public SYSTEM_TIME          m_tStart;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StreamType")]
        public STREAM_TYPE          m_nStreamType;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MediaControlID")]
        public int                  m_nMediaControlID;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("RecType")]
        public uint                 m_nRecType;

        public uint                 m_nUserDefinedEventType;
        public uint                 m_nUserDefinedRecPeriod;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("TrackID")]
        public int                  m_nTrackID = -1;
        
        /// <summary>
        /// Callback of the delegate type declared on IManager; it holds a reference to code, not
        /// data.
        /// </summary>
        public IManager.DeleOnMedia D_OnMedia;
        
        public MediaCtrl()
        {
        }
    }
}
