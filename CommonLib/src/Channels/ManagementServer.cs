/*
 * Component for the management server. It holds event, log, login and password-expiry settings
 * plus a certificate file name, each with a default and a JSON name.
 */
using System;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Channels
{
    [Serializable]
    public class ManagementServer : BaseComponent
    {
        #region member variable

        [JsonProperty("EventDiscardDuration")]
        public int m_nEventDiscardDuration = 5;

        /// <summary>
        /// Defaults to 90 days of log retention.
        /// </summary>
        [JsonProperty("LogExpireDay")]
        public int m_nLogExpireDay = 90;

        /// <summary>
        /// Allows 3 failed logins by default.
        /// </summary>
        [JsonProperty("LogInFailCount")]
        public uint m_nLogInFailCnt = 3;

        /// <summary>
        /// Password expiry is on by default, and m_nExpirePasswordDay supplies its 30-day period.
        /// </summary>
        [JsonProperty("ExpirePassword")]
        public bool m_bExpirePassword = true;

        [JsonProperty("ExpirePasswordDay")]
        public uint m_nExpirePasswordDay = 30;

        [JsonProperty("CertFileName")]
        public String m_strCertFileName = "";

        #endregion

        public ManagementServer(System.Guid uuid, System.Guid parent_uuid)
            : base(uuid, parent_uuid, CHANNEL_TYPE.MANAGEMENT_SERVER)
        {
        }
    }
}
