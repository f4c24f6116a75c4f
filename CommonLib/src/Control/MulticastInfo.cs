/*
 * Command giving the multicast destination for one stream, keyed by profile and media ID, with an
 * IP string and two ports. All five fields are tagged. Their JSON port names differ from
 * MediaReq's MulticastVideoPort and MulticastAudioPort.
 */
using System;

using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class MulticastInfo : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Profile")]
        public UInt32       m_nProfile;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MediaID")]
        public UInt32       m_nMediaID;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MulticastIP")]
        public string       m_strMulticastIP = "";
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MulticastPort")]
        public UInt16       m_nMulticastPort;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MulticastPort2")]
        public UInt16       m_nMulticastPort2;
    }
}
