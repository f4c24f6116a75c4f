using System;
using System.Collections.Generic;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    /// <summary>
    /// A configuration object of the system: stored in the DataCenter's config tree under its parent.
    /// </summary>
    [Serializable]
    public partial class BaseConfig : BaseObj
    {
        protected CONFIGURATION_TYPE m_nConfigType = CONFIGURATION_TYPE.NONE;

        public BaseConfig(Guid uuid, Guid parent_uuid, CONFIGURATION_TYPE type)
        {
            m_Uuid = uuid;
            m_ParentUuid = parent_uuid;
            m_nConfigType = type;
        }

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("ConfigType")]
        public CONFIGURATION_TYPE ConfigType
        {
            get { return m_nConfigType; }
            set { m_nConfigType = value; }
        }
    }

    /// <summary>
    /// The settings of the whole system; the DataCenter keeps it under uuid Guid.Empty.
    /// </summary>
    [Serializable]
    public partial class SystemInfo : BaseConfig
    {
        /// <summary>
        /// The client's monitors; a log-in window opens on the first one.
        /// </summary>
        public List<MonitorInfo> m_Monitor = new List<MonitorInfo>();
        public LANGUAGE_TYPE m_nLanguage = LANGUAGE_TYPE.EN;
        /// <summary>
        /// Viewers reopen the screens and layouts of the last session.
        /// </summary>
        public bool m_bKeepLastEnvironment;
        /// <summary>
        /// Minutes without input before the screen locks (0: never), and how it locks.
        /// </summary>
        public int m_nAutoLock;
        public int m_nAutoLockType;
        public string m_strCapturePath = "";
        public string m_strRecordPath = "";
        public string m_strSoundFileName = "";
        /// <summary>
        /// The names of the event confirmation types, by value.
        /// </summary>
        public Dictionary<uint, string> m_dicConfirmTypeItem = new Dictionary<uint, string>();

        public SystemInfo()
            : base(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.NONE)
        {
        }

        /// <summary>
        /// One monitor, counted from 1 in the order of the system's screens.
        /// </summary>
        [Serializable]
        public class MonitorInfo
        {
            public int m_nIndex = 1;
        }
    }

    /// <summary>
    /// A user group and the rights its users hold.
    /// </summary>
    [Serializable]
    public class UserGroup : BaseConfig
    {
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("Permission")]
        public USER_CAP m_nPermission = USER_CAP.NONE;
        public USER_GROUP_TYPE m_userGroupType = USER_GROUP_TYPE.USERGROUP_TYPE_VIDEO;

        public UserGroup(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.UserGroup)
        {
        }
    }

    /// <summary>
    /// A user; its parent is its user group. The server list names the management servers whose
    /// groups also decide the user's rights on their units.
    /// </summary>
    [Serializable]
    public partial class User : BaseConfig
    {
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("ServerInfo")]
        public List<Guid> m_lstServerInfo = new List<Guid>();

        public User(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.NONE)
        {
        }
    }

    /// <summary>
    /// One site of a federation; its parent is the management server of that site.
    /// </summary>
    [Serializable]
    public partial class FederationSiteInfo : BaseConfig
    {
        public FederationSiteInfo(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.FEDERATION_SITE)
        {
        }
    }
}
