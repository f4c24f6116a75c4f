using System;
using System.Collections.Generic;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib
{
    /// <summary>
    /// How a unit is reached: its addresses and ports by kind, how it connects, and its MAC address.
    /// </summary>
    [Serializable]
    public partial class NetworkInfo
    {
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("AddressList")]
        public Dictionary<ADDRESS_TYPE, string> m_lstAddress = new Dictionary<ADDRESS_TYPE, string>();

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("PortList")]
        public Dictionary<ADDRESS_TYPE, ushort> m_lstPort = new Dictionary<ADDRESS_TYPE, ushort>();

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("ConnectType")]
        public CONNECT_TYPE m_nConnectType = CONNECT_TYPE.IP;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("MacAddress")]
        public string m_strMacAddress = string.Empty;

        /// <summary>
        /// The unit's protocol model, e.g. "ONVIF".
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("ModelType")]
        public string m_strModelType = string.Empty;

        /// <summary>
        /// The user ID the unit is logged in with.
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("ID")]
        public string m_strID = string.Empty;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("ModelName")]
        public string m_strModelName = string.Empty;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("UseDdns")]
        public bool m_bUseDdns = false;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("DdnsID")]
        public string m_strDdnsID = string.Empty;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("UseSSL")]
        public bool m_bUseSSL = false;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("AdditionalPassword")]
        public string[] m_arrAdditionalPassword = new string[] { "", "", "" };

        public NetworkInfo()
        {
        }

        /// <summary>
        /// A copy that shares nothing with this one.
        /// </summary>
        public NetworkInfo Copy()
        {
            NetworkInfo info = (NetworkInfo)MemberwiseClone();
            info.m_lstAddress = new Dictionary<ADDRESS_TYPE, string>(m_lstAddress);
            info.m_lstPort = new Dictionary<ADDRESS_TYPE, ushort>(m_lstPort);
            info.m_arrAdditionalPassword = (string[])m_arrAdditionalPassword.Clone();
            return info;
        }

        /// <summary>
        /// True when any value differs from the other's.
        /// </summary>
        public bool IsChanged(NetworkInfo other)
        {
            return JsonConvert.SerializeObject(this) != JsonConvert.SerializeObject(other);
        }

        /// <summary>
        /// Returns an empty string for a kind that has no address.
        /// </summary>
        public string GetAddress(ADDRESS_TYPE type)
        {
            string strAddress;
            return m_lstAddress.TryGetValue(type, out strAddress) ? strAddress : string.Empty;
        }

        /// <summary>
        /// True when the kind holds that address and port.
        /// </summary>
        public bool ContainAddress(ADDRESS_TYPE type, string strAddress, ushort nPort)
        {
            return GetAddress(type) == strAddress && GetPort(type) == nPort;
        }

        public void GetAddress(ADDRESS_TYPE type, ref string strAddress, ref ushort nPort)
        {
            strAddress = GetAddress(type);
            nPort = GetPort(type);
        }

        public void SetAddress(ADDRESS_TYPE type, string strAddress)
        {
            m_lstAddress[type] = strAddress;
        }

        /// <summary>
        /// Returns 0 for a kind that has no port.
        /// </summary>
        public ushort GetPort(ADDRESS_TYPE type)
        {
            ushort nPort;
            return m_lstPort.TryGetValue(type, out nPort) ? nPort : (ushort)0;
        }

        public void SetPort(ADDRESS_TYPE type, ushort nPort)
        {
            m_lstPort[type] = nPort;
        }
    }
}
