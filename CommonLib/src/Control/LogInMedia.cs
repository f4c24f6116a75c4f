/*
 * Login request for a media session, carrying session and client types, credentials, parent and
 * own session IDs, SSL settings and a host name. Every field is tagged for command-type JSON, so
 * the filtering resolver emits each one under its JsonProperty name. The string fields start empty
 * rather than null.
 */
using System;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class LogInMedia : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SessionType")]
        public STREAM_TYPE      m_nSessType = 0;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ClientType")]
        public MODEL_TYPE       m_nClientType;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ID")]
        public string           m_strID = "";
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Password")]
        public string           m_strPassword = "";
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ParentSessionID")]
        public UInt32           m_nParentSessID;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SessionID")]
        public UInt32           m_nSessID;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("UseSSL")]
        public bool             m_bUseSSL;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SSLPort")]
        public UInt16           m_nSSLPort;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("HostName")]
        public string           m_strHostName = "";
    }
}
