/*
 * Component for a media gateway. It holds a transcoder license flag, a switch for using the
 * transcoder, and CPU and memory usage limits.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    [Serializable]
    public class MediaGateway : BaseComponent
    {
        #region member variable

        [MessageDistributor(MessageType.License)]
        [JsonProperty("TranscoderLicense")]
        public bool m_bTranscoderLicense = false;

        [JsonProperty("UseTranscoder")]
        public bool m_bUseTranscoder = false;

        /// <summary>
        /// No initializer, so a new gateway starts at 0 for both usage limits.
        /// </summary>
        [JsonProperty("MaxCpuUsage")]
        public int m_nMaxCpuUsage;

        [JsonProperty("MaxMemoryUsage")]
        public int m_nMaxMemoryUsage;

        #endregion

        public MediaGateway(System.Guid uuid, System.Guid parent_uuid)
            : base(uuid, parent_uuid, CHANNEL_TYPE.MEDIA_GATEWAY)
        {
        }
    }
}
