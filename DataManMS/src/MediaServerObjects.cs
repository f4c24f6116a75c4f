namespace CommonLib
{
    /// <summary>
    /// The XML objects of the recording-server protocol, carried as text in
    /// MediaServerConfig.m_strXmlData (XmlLib.XMLSerializeManager). Their callers import CommonLib,
    /// so they live in that namespace.
    /// </summary>
    [System.Serializable]
    public partial class ObjectList
    {
        public MsCamera[] MsCamera;
        public MsSchedule[] MsSchedule;
        public Holiday[] Holiday;
        public RecordInfo[] RecordInfo;
        public MsSSLCfg[] MsSSLCfg;
    }

    /// <summary>
    /// A camera on a recording server: the video profile number used for each purpose.
    /// </summary>
    [System.Serializable]
    public partial class MsCamera
    {
        public string DbGuid;
        public uint LiveVideoSource1;
        public uint LiveVideoSource2;
        public uint MobileVideoSource;
        public uint RecordVideoSource;
        public uint RecordVideoSource2;
    }

    /// <summary>
    /// A record schedule on a recording server; UID is the server's own number for the entry
    /// (0 for a new one), ScheduleGUID the time schedule of each recording slot.
    /// </summary>
    [System.Serializable]
    public class MsSchedule
    {
        public string GUID;
        public uint RevisionNumber;
        public MsUnit MsUnit;
        public string[] ScheduleGUID;
    }

    [System.Serializable]
    public class MsUnit
    {
        public uint UID;
    }

    /// <summary>
    /// Whether the time schedule GUID follows its holiday schedule (1) or not (0).
    /// </summary>
    [System.Serializable]
    public class Holiday
    {
        public string GUID;
        public uint Use;
    }

    [System.Serializable]
    public partial class RecordInfo
    {
        public string RecEncryptKey;
    }

    /// <summary>
    /// UseSSL is 1 or 0; CertFileSize is the byte count of the certificate sent beside the XML.
    /// </summary>
    [System.Serializable]
    public class MsSSLCfg
    {
        public uint UseSSL;
        public uint CertFileSize;
    }

    [System.Serializable]
    public partial class SystemSettingInfo
    {
        public uint EventDiscardDuration;
    }

    /// <summary>
    /// A software upgrade of the camera DbGuid; OID names the camera for the file transfer.
    /// </summary>
    [System.Serializable]
    public class MsSwUpgrade
    {
        public string DbGuid;
        public string OID;
    }

    [System.Serializable]
    public class MsCamCfgImport
    {
        public string DbGuid;
        public string OID;
    }

    [System.Serializable]
    public class MsCamCfgExport
    {
        public string DbGuid;
        public string OID;
    }

    /// <summary>
    /// A device search on the recording server's network.
    /// </summary>
    [System.Serializable]
    public class AutoScan
    {
        public int ScanWaitTime;
        public ushort Port;
        public ushort HttpPort;
    }

    /// <summary>
    /// New network settings for the device with the MAC address MACAddress.
    /// </summary>
    [System.Serializable]
    public class MsDeviceIpInstall
    {
        public string MACAddress;
        public string IPAddress;
        public string SubnetMask;
        public string Gateway;
        public ushort Port;
        public ushort HttpPort;
        public string Password;
    }
}
