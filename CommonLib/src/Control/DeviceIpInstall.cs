/*
 * Carries the network settings to write to one device, routed through a media gateway and answered
 * with a result code. Each attributed field goes to JSON under the name in its JsonProperty, not
 * its C# name. Renaming a field leaves the wire format unchanged, while editing an attribute
 * string changes the key that peers must read.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class DeviceIpInstall : BaseCommand
    {
        /// <summary>
        /// Unlike every other field here it has no MessageDistributor or JsonProperty attribute; it
        /// starts at zero.
        /// </summary>
        public int m_nResWaitTime = 0;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MediaGatewayUuid")]
        public Guid m_MediaServerUuid = Guid.Empty;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Port")]
        public ushort m_nPort = 0;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("HttpPort")]
        public ushort m_nHttpPort = 0;

        /// <summary>
        /// No initializer, so a new instance holds RES_CODE's zero value until something sets it.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ResCode")]
        public RES_CODE m_nResCode;

        /// <summary>
        /// All string fields start as empty strings, so an unset value is sent as an empty string
        /// rather than null.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("VendorName")]
        public string m_strVendorName = "";

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ModelName")]
        public string m_strModelName = "";


        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DeviceName")]
        public string m_strDeviceName = "";

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MACAddress")]
        public string m_strMACAddress = "";

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("IPAddress")]
        public string m_strIPAddress = "";

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SubnetMask")]
        public string m_strSubnetMask = "";

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Gateway")]
        public string m_strGateway = "";

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Password")]
        public string m_strPassword = "";
    }

}
