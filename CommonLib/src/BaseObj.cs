/*
 * Defines the root object sent on the bus, the system-tree unit built on it, and the site unit.
 * BaseObj keeps the uuid, parent uuid and data type in fields that properties expose under fixed
 * JSON names. BaseUnit adds the channel type, capability, order, network settings and setup URI,
 * plus text and flag properties. Each property is tagged with the message types it belongs to.
 * Constructors write the identity fields directly, and anything left unset keeps its declared
 * default.
 */
using System;
using System.Collections.Generic;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib
{
    /// <summary>
    /// Root of every object that goes on the bus or the wire. Its identity travels with every message
    /// type, and "TypeName" tells JsonObjectConverter which class to create.
    /// </summary>
    [Serializable]
    public partial class BaseObj
    {
        /// <summary>
        /// The thirteen message type flags in one value. TypeName, Uuid and ParentUuid carry all of
        /// them, while other properties name only Attribute, Configuration or Status.
        /// </summary>
        const MessageType ALL_MESSAGE = MessageType.Command | MessageType.Status | MessageType.Attribute | MessageType.Configuration
            | MessageType.VideoSet | MessageType.LinkInformation | MessageType.PosCommand | MessageType.Response
            | MessageType.SetupUri | MessageType.SubType | MessageType.License | MessageType.Event | MessageType.Control;

        /// <summary>
        /// Stays Guid.Empty until a derived constructor or the Uuid setter assigns it.
        /// </summary>
        public Guid m_Uuid = Guid.Empty;
        protected Guid m_ParentUuid = Guid.Empty;
        /// <summary>
        /// Holds the enum's zero value unless the DATA_TYPE constructor is used; BaseUnit
        /// constructors leave it that way because they call the parameterless constructor.
        /// </summary>
        protected DATA_TYPE m_nDataType;

        public BaseObj()
        {
        }

        public BaseObj(DATA_TYPE type)
        {
            m_nDataType = type;
        }

        /// <summary>
        /// Order -2 makes Json.NET write TypeName before properties that have no explicit order,
        /// since it ranks those as -1.
        /// </summary>
        [MessageDistributor(ALL_MESSAGE)]
        [JsonProperty("TypeName", Order = -2)]
        public string TypeName
        {
            // Uses the runtime class name without its namespace, so two classes with the same
            // short name give the same value. The property has no setter, so reading JSON never
            // assigns it.
            get { return GetType().Name; }
        }

        [MessageDistributor(ALL_MESSAGE)]
        [JsonProperty("Uuid")]
        public Guid Uuid
        {
            get { return m_Uuid; }
            set { m_Uuid = value; }
        }

        /// <summary>
        /// Tagged only for attribute and configuration messages, unlike the identity properties.
        /// </summary>
        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("DataType")]
        public DATA_TYPE DataType
        {
            get { return m_nDataType; }
            set { m_nDataType = value; }
        }

        [MessageDistributor(ALL_MESSAGE)]
        [JsonProperty("ParentUuid")]
        public Guid ParentUuid
        {
            get { return m_ParentUuid; }
            set { m_ParentUuid = value; }
        }
    }

    /// <summary>
    /// A unit of the system tree: a site, a server component or a channel.
    /// </summary>
    [Serializable]
    public partial class BaseUnit : BaseObj
    {
        /// <summary>
        /// A unit starts with no channel type until a constructor sets one.
        /// </summary>
        protected CHANNEL_TYPE m_nChannelType = CHANNEL_TYPE.NONE;
        protected ENTITY_CAPABILITY m_nCapability = ENTITY_CAPABILITY.NONE;
        protected ulong m_nOrder = 0;
        /// <summary>
        /// Each unit gets its own NetworkInfo instance, so changing one unit's settings does not
        /// touch another's.
        /// </summary>
        protected NetworkInfo m_NetworkInfo = new NetworkInfo();
        protected string m_strSetupURI = string.Empty;

        /// <summary>
        /// Values kept beside the unit by the program that holds it (TEMP_PARAM_KEY); never sent.
        /// </summary>
        public Dictionary<string, string> m_lstTempParam = new Dictionary<string, string>();

        /// <summary>
        /// Writes the inherited identity fields directly; DataType keeps its zero value.
        /// </summary>
        public BaseUnit(Guid uuid, Guid parent, CHANNEL_TYPE type)
        {
            m_Uuid = uuid;
            m_ParentUuid = parent;
            m_nChannelType = type;
        }

        /// <summary>
        /// Uuid and ParentUuid remain Guid.Empty and must be assigned afterwards.
        /// </summary>
        public BaseUnit(CHANNEL_TYPE type)
        {
            m_nChannelType = type;
        }

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("ChannelType")]
        public CHANNEL_TYPE ChannelType
        {
            get { return m_nChannelType; }
            set { m_nChannelType = value; }
        }

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("Capability")]
        public ENTITY_CAPABILITY Capability
        {
            get { return m_nCapability; }
            set { m_nCapability = value; }
        }

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("Name")]
        public string Name { get; set; } = string.Empty;

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("Name2")]
        public string Name2 { get; set; } = string.Empty;

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("Description")]
        public string Description { get; set; } = string.Empty;

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("PeerAddress")]
        public string PeerAddress { get; set; } = string.Empty;

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("Extension")]
        public bool Extension { get; set; }

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("ExtUuid")]
        public string ExtUuid { get; set; } = string.Empty;

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("Disable")]
        public bool Disable { get; set; }

        [MessageDistributor(MessageType.Attribute | MessageType.Configuration)]
        [JsonProperty("CreateTime")]
        public long CreateTime { get; set; }

        /// <summary>
        /// The only unit property tagged for status messages and no other kind.
        /// </summary>
        [MessageDistributor(MessageType.Status)]
        [JsonProperty("Status")]
        public ENTITY_STATUS Status { get; set; }

        /// <summary>
        /// Tagged for configuration messages only, not attribute messages.
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("Order")]
        public ulong Order
        {
            get { return m_nOrder; }
            set { m_nOrder = value; }
        }
    }

    /// <summary>
    /// A site: the folder that groups servers and devices in the system tree.
    /// </summary>
    [Serializable]
    public partial class Site : BaseUnit
    {
        /// <summary>
        /// The channel type is always SITE; callers supply only the identity.
        /// </summary>
        public Site(Guid uuid, Guid parent)
            : base(uuid, parent, CHANNEL_TYPE.SITE)
        {
        }
    }
}
