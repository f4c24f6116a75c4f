/*
 * Wraps one scan result for the list. The constructor copies the scan's descriptive fields and
 * network settings once. After that, the network settings, row state and status change only
 * through this model, raising PropertyChanged so the row refreshes. The original result stays
 * reachable through Control.
 */
using CommonLib;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// A row of the device scan list: what the scan (Control) found, and the row's state on the
    /// page (its status text and whether it may still be picked).
    /// </summary>
    public class DeviceIpScanModel : ObservableObject
    {
        private string m_strIPAddress;
        private ushort m_nDevicePort;
        private ushort m_nHttpPort;
        private string m_strSubnetMask;
        private string m_strGateway;
        private bool m_bRowEnabled = true;
        private string m_strStatus = string.Empty;

        /// <summary>
        /// Control is set before any field is read, and a null scan result throws on the first
        /// field read. Later edits through IPAddress, the ports, SubnetMask or Gateway replace this
        /// model's copies and leave the scan result's own fields as they were.
        /// </summary>
        public DeviceIpScanModel(DeviceIpScan deviceIpScan)
        {
            Control = deviceIpScan;
            VendorName = deviceIpScan.m_strVendorName;
            ModelName = deviceIpScan.m_strModelName;
            ModelType = deviceIpScan.m_strModelType;
            MACAddress = deviceIpScan.m_strMACAddress;
            ProtocolType = deviceIpScan.m_nDeviceProtocolType;
            m_strIPAddress = deviceIpScan.m_strIPAddress;
            m_nDevicePort = deviceIpScan.m_nPort;
            m_nHttpPort = deviceIpScan.m_nHttpPort;
            m_strSubnetMask = deviceIpScan.m_strSubnetMask;
            m_strGateway = deviceIpScan.m_strGateway;
        }

        /// <summary>
        /// Held as object, so a user of the original scan data must cast it back to DeviceIpScan.
        /// </summary>
        public object Control { get; private set; }
        /// <summary>
        /// These plain properties raise no PropertyChanged, so a change after construction is not
        /// pushed to the row; those from IndexOfList on are not filled by the constructor and start
        /// as 0 or null.
        /// </summary>
        public string VendorName { get; set; }
        public string ModelName { get; set; }
        public string ModelType { get; set; }
        public string MACAddress { get; set; }
        public DEVICE_PROTOCOL_TYPE ProtocolType { get; set; }
        public int IndexOfList { get; set; }
        public string StrLanguageKey { get; set; }
        public string StrLanguageKey2 { get; set; }
        public string DeviceIDForLoadDB { get; set; }
        public string DevicePWForLoadDB { get; set; }

        public string IPAddress
        {
            get { return m_strIPAddress; }
            set { m_strIPAddress = value; RaisePropertyChanged("IPAddress"); }
        }

        public ushort DevicePort
        {
            get { return m_nDevicePort; }
            set { m_nDevicePort = value; RaisePropertyChanged("DevicePort"); }
        }

        public ushort HttpPort
        {
            get { return m_nHttpPort; }
            set { m_nHttpPort = value; RaisePropertyChanged("HttpPort"); }
        }

        public string SubnetMask
        {
            get { return m_strSubnetMask; }
            set { m_strSubnetMask = value; RaisePropertyChanged("SubnetMask"); }
        }

        public string Gateway
        {
            get { return m_strGateway; }
            set { m_strGateway = value; RaisePropertyChanged("Gateway"); }
        }

        public bool RowEnabled
        {
            get { return m_bRowEnabled; }
            set { m_bRowEnabled = value; RaisePropertyChanged("RowEnabled"); }
        }

        public string StrStatus
        {
            get { return m_strStatus; }
            set { m_strStatus = value; RaisePropertyChanged("StrStatus"); }
        }
    }
}
