/*
 * Holds two command payloads. SmAssignInfo gives an address, a 16-bit port and a site GUID.
 * DdnsRegister carries a public address, a listening port, an activation value, a DDNS ID and a
 * registration status. Copy on each is a shallow clone.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class SmAssignInfo : BaseCommand
    {
        /// <summary>
        /// Tagged as a PosCommand field, while DdnsRegister's fields are plain Command fields.
        /// </summary>
        [MessageDistributor(MessageType.PosCommand)]
        [JsonProperty("IPAddress")]
        public string m_strAddress = "";                //카메라 주소
        /// <summary>
        /// A ushort, so ports from 0 to 65535 fit; the default is 0.
        /// </summary>
        [MessageDistributor(MessageType.PosCommand)]
        [JsonProperty("Port")]
        public ushort m_nPort = 0;                      //카메라 Device Port
        [MessageDistributor(MessageType.PosCommand)]
        [JsonProperty("SiteUuid")]
        public Guid m_nSiteGuid;                        //SmGuid
        public SmAssignInfo Copy()
        {
            return (SmAssignInfo)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class DdnsRegister : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Address")]
        public string m_strAddress = "";            //공인 IP
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Port")]
        public ushort m_nPort = 0;                  //listening port
        /// <summary>
        /// Stored as a uint rather than a bool, so values other than 0 and 1 can be carried.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Active")]
        public uint m_nActivate = 0;                //DDNS 활성화 여부
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DdnsID")]
        public string m_strDdnsID = "";             //사용자로부터 자동 등록 받은 DDNS ID
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Status")]
        public uint m_nStatus = 0;                  //DDNS 등록 상태
        public DdnsRegister Copy()
        {
            return (DdnsRegister)this.MemberwiseClone();
        }
    }
}
