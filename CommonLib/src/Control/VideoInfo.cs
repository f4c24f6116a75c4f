/*
 * Describes video messages. HeartBeat carries a time, type and reserved value under the Command
 * message type, while VideoSetInfo and VideoInfo use the VideoSet type. VideoSetInfo holds one
 * profile's codec, quality, compression, frame rate, bitrate control, bitrate, GOP size and
 * resolution, and VideoInfo lists a profile's codecs. All three derive from BaseObj.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class HeartBeat : BaseObj
    {
        [JsonProperty("Time")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public uint m_nTime;
        [JsonProperty("HeartbeatType")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public uint m_nHeartbeatType;
        [JsonProperty("Reserved")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public uint m_nReserved;
    }

    [Serializable]
    public class VideoSetInfo : BaseObj
    {
        [JsonProperty("Profile")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public uint m_nProfile;
        [JsonProperty("ChangedType")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public VIDEO_CHANGE_TYPE m_ChangedType;
        [JsonProperty("CodecType")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public CODEC_TYPE m_CodecType;
        /// <summary>
        /// Quality, compression, frame rate and GOP size are UInt16, so each holds 0 to 65535,
        /// while the bitrate is a 32-bit uint.
        /// </summary>
        [JsonProperty("QualityValue")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public UInt16 m_Quality;
        [JsonProperty("CompressValue")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public UInt16 m_nCompress;
        [JsonProperty("FrameRateValue")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public UInt16 m_FrameRate;
        [JsonProperty("BitrateControlValue")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public BITRATE_CONTROL_TYPE m_BitrateControl;
        [JsonProperty("BitrateValue")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public uint m_Bitrate;
        [JsonProperty("GOPSizeValue")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public UInt16 m_GOPSize;
        /// <summary>
        /// Created along with the object, so the resolution is not null on a new instance, even
        /// before any JSON is read.
        /// </summary>
        [JsonProperty("ResolutionInfoList")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public CameraResolution m_Resolution = new CameraResolution();
    }

    [Serializable]
    public class VideoInfo : BaseObj
    {
        [JsonProperty("Profile")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public uint m_nProfile;
        [JsonProperty("CodecCount")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public UInt16 m_nCodecCount;
        [JsonProperty("CurrentCodec")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public UInt16 m_nCurrentCodecID;
        [JsonProperty("CodecInfoList")]
        [Json.MessageDistributor(Json.MessageType.VideoSet)]
        public List<CodecInfo> m_lstCodecInfo = new List<CodecInfo>();

        /// <summary>
        /// Unlike the other Copy methods here, this one builds a fresh list and fills it with each
        /// codec's own Copy, so adding or removing codecs on the copy leaves the original list
        /// unchanged. For example, two codecs give a new two-item list. It throws if m_lstCodecInfo
        /// is null.
        /// </summary>
        public VideoInfo Copy()
        {
            VideoInfo temp = (VideoInfo)this.MemberwiseClone();
            List<CodecInfo> lstTemp = new List<CodecInfo>();
            foreach (CodecInfo it in this.m_lstCodecInfo)
            {
                lstTemp.Add(it.Copy());
            }
            temp.m_lstCodecInfo = lstTemp;
            return temp;
        }
    }
}
