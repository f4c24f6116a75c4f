/*
 * Wraps a media server control message: a command code, a subcommand code, XML text for XML-typed
 * requests, and a raw byte payload. Only the first three fields are tagged for distribution and
 * JSON. The class is declared partial.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public partial class MediaServerConfig : BaseCommand
    {
        [MessageDistributor(MessageType.PosCommand)]
        [JsonProperty("RsCommand")]
        public uint m_nMsCommand = 0;       //MEDIA_SERVER_CONTROL
        [MessageDistributor(MessageType.PosCommand)]
        [JsonProperty("RsSubCommand")]
        public uint m_nMsSubCommand = 0;    //MEDIA_SERVER_CONTROL_SUB
        [MessageDistributor(MessageType.PosCommand)]
        [JsonProperty("XmlData")]
        public string m_strXmlData = "";    //type이 XmlData일 때 쓰는 데이터
        public byte[] m_btMsBinaryData;     //media server data
        public MediaServerConfig Copy()
        {
            return (MediaServerConfig)this.MemberwiseClone();
        }
    }
}
