using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    /// <summary>
    /// A screen layout of the client; the user groups' layout tables place it by its screen mode.
    /// </summary>
    [Serializable]
    public partial class Layout : BaseConfig
    {
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("ScreenMode")]
        public SCREEN_MODE m_nScreenMode;

        public Layout(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.MONITOR_LAYOUT)
        {
        }
    }

    /// <summary>
    /// The scheduled backup of a recorder's video.
    /// </summary>
    [Serializable]
    public class BackupSchedule : BaseConfig
    {
        public BackupSchedule(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.NONE)
        {
        }
    }

    /// <summary>
    /// The actions a media gateway runs for each event type.
    /// </summary>
    [Serializable]
    public partial class EventActionTable : BaseConfig
    {
        public EventActionTable(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.NONE)
        {
        }
    }

    /// <summary>
    /// The directory server the users may log in through.
    /// </summary>
    [Serializable]
    public class LDAPServerInfo : BaseConfig
    {
        public LDAPServerInfo(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.NONE)
        {
        }
    }

    /// <summary>
    /// The settings a client keeps on its media gateway.
    /// </summary>
    [Serializable]
    public partial class ClientConfig : BaseConfig
    {
        public ClientConfig(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.NONE)
        {
        }
    }

    /// <summary>
    /// The map server the client's maps come from.
    /// </summary>
    [Serializable]
    public class GISServerInfo : BaseConfig
    {
        public GISServerInfo(Guid uuid, Guid parent_uuid)
            : base(uuid, parent_uuid, CONFIGURATION_TYPE.NONE)
        {
        }
    }
}
