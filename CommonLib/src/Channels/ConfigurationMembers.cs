using System;
using System.Collections.Generic;

namespace CommonLib.Channels
{
    /// <summary>
    /// A user's contact details, password and the servers the user reaches.
    /// </summary>
    public partial class User
    {
        /// <summary>
        /// A server the user logs in to, with the ID and password used there.
        /// </summary>
        [Serializable]
        public class ServerInfo
        {
            public string m_strServerIp = string.Empty;
            public int m_nServerPort;
            public string m_strId = string.Empty;
            public string m_strPassword = string.Empty;
        }

        public string m_strUserName = string.Empty;
        public string m_strPassword = string.Empty;
        /// <summary>
        /// m_strPassword is held encrypted (StrongPW).
        /// </summary>
        public bool m_bEncryption;
        public string m_strEmail = string.Empty;
        public string m_strPhone = string.Empty;
        public string m_strAddress = string.Empty;
        public USER_GROUP_TYPE m_userType;
        public USER_CAP m_nPermission;
    }

    /// <summary>
    /// The events that trigger the table (alone, or together within a time) and what it then does.
    /// </summary>
    public partial class EventActionTable
    {
        /// <summary>
        /// An event of a unit that triggers the table.
        /// </summary>
        [Serializable]
        public class BaseEvent
        {
            public Guid m_Uuid;
            public LOG_TYPE m_nLogType;
        }

        /// <summary>
        /// A unit that acts when the table triggers.
        /// </summary>
        [Serializable]
        public class BaseAction
        {
            public Guid m_Uuid;
        }

        public bool m_bEnable;
        public List<BaseEvent> m_lstEvent = new List<BaseEvent>();
        public List<BaseAction> m_lstAction = new List<BaseAction>();
        public COMPOSITE_EVENT_TYPE m_nCompositeEventType;
        /// <summary>
        /// Seconds within which the events must all happen (AND).
        /// </summary>
        public uint m_nCompositeEventDurationTime;
        public Guid m_nScheduleGuid;
        public uint m_nLevel;
        public uint m_nReturnTime;
        public bool m_bSound;
        public bool m_bEmail;
        public bool m_bPopupMsg;
        public string m_strBroadcastPath = string.Empty;
        public string m_strBroadcastFileName = string.Empty;
        public uint m_nBroadcastFileIndex;
    }

    /// <summary>
    /// The mail server the event mails go out through, the sender, and who receives them.
    /// </summary>
    [Serializable]
    public class Email : BaseConfig
    {
        /// <summary>
        /// A receiver: a user's address, or a copy (CC) to it.
        /// </summary>
        [Serializable]
        public class Receiver
        {
            public Guid m_nUserGuID;
            public string m_strAddress = string.Empty;
            public bool m_bCC;
        }

        public string m_strSubject = string.Empty;
        public string m_strSenderName = string.Empty;
        public string m_strSenderAddr = string.Empty;
        public string m_strSenderServer = string.Empty;
        public string m_strSenderID = string.Empty;
        public string m_strSenderPwd = string.Empty;
        public int m_nSMTPPort;
        public bool m_bUseSSL;
        public int m_nUseAuthentication;
        /// <summary>
        /// Minutes between two mails of the same event.
        /// </summary>
        public int m_nSendInterval;
        public List<Receiver> m_lstReceiver = new List<Receiver>();

        public Email(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.NONE)
        {
        }
    }

    /// <summary>
    /// A site's request to federate with this one, and what became of it.
    /// </summary>
    [Serializable]
    public class FederationSiteRequestInfo : BaseConfig
    {
        public string m_id = string.Empty;
        public string m_ip = string.Empty;
        public string m_requestorid = string.Empty;
        public DateTime m_createdtime;
        public DateTime m_updatedtime;
        public string m_note = string.Empty;
        public FederationStatus m_fedStatus;

        public FederationSiteRequestInfo()
            : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.NONE)
        {
        }
    }

    /// <summary>
    /// An event a federated site shares (status 1) or not (0), by its LOG_TYPE code.
    /// </summary>
    [Serializable]
    public class FederationEventInfo : BaseConfig
    {
        public string fedevent_systemuuid = string.Empty;
        public int fedevent_code;
        public LOG_TYPE fedevent_type;
        public int fedevent_status;

        public FederationEventInfo()
            : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.NONE)
        {
        }
    }

    public partial class Recorder
    {
        public Recorder(Guid uuid)
            : this(uuid, Guid.Empty)
        {
        }
    }

    /// <summary>
    /// Which user group owns a layout, and the kind of layout it is.
    /// </summary>
    public partial class Layout
    {
        public Guid m_nOwnerShip = Guid.Empty;
        public uint m_nLayoutType;
    }

    /// <summary>
    /// How the client logs in and whether it keeps the devices' events.
    /// </summary>
    public partial class ClientConfig
    {
        public bool m_bLoginLock;
        /// <summary>
        /// Minutes the log-in stays locked after too many failures.
        /// </summary>
        public int m_nLogInLockTime;
        public bool m_bKeepDeviceEvent;
    }

    /// <summary>
    /// How this site reaches a federated site's server, and its synchronisation job there.
    /// </summary>
    public partial class FederationSiteInfo
    {
        public string m_strServerIP = string.Empty;
        public int m_nPortNum;
        public string m_strUsername = string.Empty;
        public string m_strPassword = string.Empty;
        public string m_strReqID = string.Empty;

        public partial class SyncInfo
        {
            public string siteGUID = string.Empty;
            public string jobID = string.Empty;
            public string jobName = string.Empty;
            public bool isEnabled;
            public int timeInterval;
            public string lastSync = string.Empty;
            public string status = string.Empty;
        }
    }

    /// <summary>
    /// How an event action table's events combine.
    /// </summary>
    public enum COMPOSITE_EVENT_TYPE
    {
        AND,
        OR,
    }
}

namespace CommonLib
{
    /// <summary>
    /// The device's password, vendor and the protocols its video and media go over.
    /// </summary>
    public partial class NetworkInfo
    {
        public string m_strPassword = string.Empty;
        public string m_strVendorName = string.Empty;
        public DEVICE_PROTOCOL_TYPE m_nDevProtocolType;
        public MEDIA_PROTOCOL_TYPE m_nMedProtocolType;

        public void SetAddress(ADDRESS_TYPE type, string strAddress, ushort nPort)
        {
            SetAddress(type, strAddress);
            SetPort(type, nPort);
        }
    }
}

namespace CommonLib.Control
{
    /// <summary>
    /// The objects placed on a map.
    /// </summary>
    public partial class MapLayout
    {
        /// <summary>
        /// An object of a map: the unit it stands for and its kind.
        /// </summary>
        [Serializable]
        public class MapEntry
        {
            public Guid m_nEntryGUID;
            public MAP_OBJECT_TYPE m_nEntryType;
        }

        public List<MapEntry> m_lstEntry = new List<MapEntry>();

        public MapLayout Copy()
        {
            return ObjectCopy.Copy(this);
        }
    }
}
