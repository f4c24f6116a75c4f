/*
 * Holds the parameters and device fields of a scan run through a media gateway: wait time, the
 * ports to use, an IP install flag, channel and protocol type, device ID, and the identity and
 * addressing strings. As with the install message, each field goes to JSON under its JsonProperty
 * name, which can differ from the C# name. For example, m_nUnitType is written as ChannelType and
 * m_bIpInstall as SupportIpInstall.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class DeviceIpScan : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("MediaGatewayUuid")]
        public Guid m_MediaServerUuid = Guid.Empty;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ScanWaitTime")]
        public int m_nScanWaitTime = 0;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Port")]
        public ushort m_nPort = 0;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("HttpPort")]
        public ushort m_nHttpPort = 0;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SupportIpInstall")]
        public bool m_bIpInstall = false;

        /// <summary>
        /// Both enum fields have no initializer and start at their enum's zero value.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ChannelType")]
        public CHANNEL_TYPE m_nUnitType;

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DeviceProtocolType")]
        public DEVICE_PROTOCOL_TYPE m_nDeviceProtocolType;

        /// <summary>
        /// Starts at 0, like the port fields above.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DeviceID")]
        public uint m_nDeviceID = 0;



        /// <summary>
        /// The strings start empty, so none of them is null on a newly built instance.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("VendorName")]
        public string m_strVendorName = "";

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ModelName")]
        public string m_strModelName = "";

        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ModelType")]
        public string m_strModelType = "";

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
    }
}
