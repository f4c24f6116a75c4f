/*
 * Command for a stream type that also carries extra passwords in a nested MultiPasswordInfo.
 * m_nCnxID2 is untagged and left out of filtered JSON. m_MultiPasswordInfo is tagged but has no
 * JsonProperty name, so it is written under its field name. Inside it, only the
 * AdditionalPasswordList property is emitted.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class SearchAuthority : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("StreamType")]
        public STREAM_TYPE m_nStreamType;
        public UInt32 m_nCnxID2;

        [MessageDistributor(MessageType.Command)]
        public MultiPasswordInfo m_MultiPasswordInfo = new MultiPasswordInfo();
    }

    [Serializable]
    public class MultiPasswordInfo : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        public List<String> AdditionalPasswordList { get { return m_lstAdditionalPassword; } set { m_lstAdditionalPassword = value; } }
        List<string> m_lstAdditionalPassword = new List<string>();
    }
}
