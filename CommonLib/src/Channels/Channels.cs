/*
 * Declares the record classes for gateways, decoder servers and their monitors, walls and their
 * monitors, and for the layout, sequence and spot-event configurations tied to a wall, plus two
 * plain connection and service records. Component and channel classes pass a CHANNEL_TYPE to their
 * base, and configuration classes pass a CONFIGURATION_TYPE to BaseConfig. Fields tagged with
 * MessageDistributor get an Attribute or Status category and a JSON name through JsonProperty;
 * untagged fields get neither. Each record offers Copy, a plain MemberwiseClone, or DeepCopy,
 * which clones the record and then rebuilds every list it owns from per-item Copy calls, so a
 * clone and its source never share one of those lists.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CommonLib.Json;
namespace CommonLib.Channels
{
    /// <summary>
    /// VM Gateway
    /// </summary>
    public class Vmg : BaseComponent
    {
        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("UserGroupUuid")]
        public Guid m_UserGroupUuid;

        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("LicenseChannel")]
        public uint m_nLicenseChannel;

        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("PCSpec")]
        public string m_strPCSpec = "";

        /// <summary>
        /// Unlike the three fields above it, this one carries no MessageDistributor or JsonProperty
        /// tag.
        /// </summary>
        public string m_strSession = "";

        public Vmg(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CHANNEL_TYPE.VM_GATEWAY) { }

        /// <summary>
        /// The uuids are reset to Guid.Empty after the base constructor runs, so a parameterless
        /// Vmg has empty identifiers whatever that base constructor assigns.
        /// </summary>
        public Vmg() : base(CHANNEL_TYPE.VM_GATEWAY)
        {
            this.Uuid = Guid.Empty;
            this.ParentUuid = Guid.Empty;
        }

        public Vmg Copy()
        {
            // Every field declared in Vmg is a value type or an immutable string, so the clone's
            // own fields change independently of the source; inherited fields follow the same
            // shallow MemberwiseClone rule.
            return (Vmg)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Decoder Server
    /// </summary>
    public class DecoderServer : BaseComponent
    {
        /// <summary>
        /// Fields tagged Attribute describe the server itself, while the Status-tagged fields below
        /// hold its runtime and display settings.
        /// </summary>
        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("UserGroupUuid")]
        public Guid m_UserGroupUuid;

        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("MaxMonitorCnt")]
        public int m_nMaxMonitorCnt;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("ActiveMonitorCnt")]
        public int m_nActiveMonitorCnt = 0;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("TilePatternCap")]
        public int m_nTilePatternCap = 0;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("UseIFrame")]
        public int m_nUseIFrame = 0;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("UseLowResolution")]
        public int m_nUseLowResolution = 0;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("VideoBuffer")]
        public int m_nVideoBuffer = 0;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("CudaDecoderCap")]
        public bool m_bCudaDecoderCap = false;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("UseCudaDecoder")]
        public bool m_bUseCudaDecoder = false;

        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("DecoderType")]
        public DECODER_TYPE m_nDecoderType = DECODER_TYPE.NONE;

        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("PCSpec")]
        public string m_strPCSpec = "";

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("DisplayOSD")]
        public DISPLAY_OSD_TYPE m_nDisplayOSD = DISPLAY_OSD_TYPE.DISPLAY_OSD_ALL;

        /// <summary>
        /// The server owns this list, and DeepCopy gives each clone its own list with its own
        /// monitor objects.
        /// </summary>
        [MessageDistributor(MessageType.Status)]
        [JsonProperty("DecoderMonitorList")]
        public List<DecoderMonitor> m_lstDecoderMonitor = new List<DecoderMonitor>();

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("CudaDecoderChannel")]
        public int m_nCudaDecoderChannel = 16;

        public DecoderServer(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CHANNEL_TYPE.DECODER_SERVER)
        {
            // Both constructors create NetInfo, so it is non-null after either one.
            this.NetInfo = new NetworkInfo();
        }

        public DecoderServer() : base(CHANNEL_TYPE.DECODER_SERVER)
        {
            this.NetInfo = new NetworkInfo();
        }

        /// <summary>
        /// MemberwiseClone alone would leave the clone pointing at the same monitor list. For
        /// example, with two monitors the clone gets a new list holding two new DecoderMonitor
        /// objects, so toggling m_bActivated on a clone's monitor leaves the source's monitor
        /// unchanged.
        /// </summary>
        public DecoderServer DeepCopy()
        {
            DecoderServer c = (DecoderServer)this.MemberwiseClone();
            c.m_lstDecoderMonitor   = new List<DecoderMonitor>();
            foreach(DecoderMonitor m in this.m_lstDecoderMonitor)
            {
                c.m_lstDecoderMonitor.Add(m.Copy());
            }
            return c;
        }
    }
    /// <summary>
    /// A decoder monitor points back to its server through m_DecoderServerUuid and gives its
    /// position on that server in m_nDecoderMonitorIndex.
    /// </summary>
    public class DecoderMonitor : BaseChannel
    {
        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("DecoderServerUuid")]
        public Guid m_DecoderServerUuid;

        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("DecoderMonitorIndex")]
        public uint m_nDecoderMonitorIndex;

        /// <summary>
        /// New monitors start activated unless a caller or deserialization sets this to false.
        /// </summary>
        [MessageDistributor(MessageType.Status)]
        [JsonProperty("Activated")]
        public bool m_bActivated = true;

        public DecoderMonitor(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CHANNEL_TYPE.DECODER_MONITOR) { }
        public DecoderMonitor() : base(CHANNEL_TYPE.DECODER_MONITOR) { }

        public DecoderMonitor Copy()
        {
            // A shallow copy is enough here because the fields declared in this class are Guid,
            // uint and bool values.
            return (DecoderMonitor)this.MemberwiseClone();
        }

    }

    public class VideoWall : BaseComponent
    {
        [MessageDistributor(MessageType.Status)]
        [JsonProperty("Row")]
        public uint m_nRow;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("Column")]
        public uint m_nColumn;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("MaxPortCnt")]
        public uint m_nMaxPortCnt;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("LastWallModeUuid")]
        public Guid m_LastWallModeUuid;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("LastWallModeType")]
        public WALLMODE m_LastWallModeType;


        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("LicenseChannel")]
        public uint m_nLicenseChannel;

        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("UserGroupUuid")]
        public Guid m_UserGroupUuid;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("WallType")]
        public WALL_TYPE m_nWallType = WALL_TYPE.MONITORWALL;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("WallPattern")]
        public string m_strWallPattern = "";

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("WallOsdFlag")]
        public string m_strWallOsdflag = "1111111110";

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("OsdTextSize")]
        public uint m_nOsdTextSize = 13;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("OsdIconSize")]
        public uint m_nOsdIconSize = 1;

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("MapTileSize")]
        public uint m_nMapTileSize = 1;


        /// <summary>
        /// This list is owned by the wall, and DeepCopy rebuilds it item by item the same way
        /// DecoderServer does for its monitors.
        /// </summary>
        [MessageDistributor(MessageType.Status)]
        [JsonProperty("WallMonitorList")]
        public List<WallMonitor> m_lstWallMonitor = new List<WallMonitor>();

        public VideoWall(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CHANNEL_TYPE.VIDEO_WALL) { }
        public VideoWall() : base(CHANNEL_TYPE.VIDEO_WALL) { }

        public VideoWall DeepCopy()
        {
            // After MemberwiseClone the clone shares m_lstWallMonitor with the source, so the next
            // line must replace it before any items are added, or the copies would be appended to
            // the source's own list.
            VideoWall c = (VideoWall)this.MemberwiseClone();
            c.m_lstWallMonitor = new List<WallMonitor>();
            foreach(WallMonitor m in this.m_lstWallMonitor)
            {
                c.m_lstWallMonitor.Add(m.Copy());
            }
            return c;
        }
    }

    /// <summary>
    /// None of these fields carries a MessageDistributor or JsonProperty tag. A wall monitor refers
    /// to its decoder monitor both by uuid and by index, and to the decoder by m_DecoderUuid, which
    /// starts as Guid.Empty.
    /// </summary>
    public class WallMonitor : BaseChannel
    {
        public uint m_nWallMonitorIndex;
        public Guid m_DecoderMonitorUuid;
        public uint m_nDecoderMonitorIndex;
        public Guid m_DecoderUuid = Guid.Empty;        
        public uint m_nSourceIndex;
        public string m_strSourceName = "";
        public SVM_DEVICE_TYPE m_nMonitorSourceType;
        public bool m_bAlarmMonitor;
        public WallMonitor(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CHANNEL_TYPE.WALL_MONITOR) { }

        public WallMonitor() : base(CHANNEL_TYPE.WALL_MONITOR) { }
        public WallMonitor Copy()
        {
            return (WallMonitor)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Unlike the component classes, this record has only the constructor that takes a uuid and
    /// parent uuid. Its items map a wall monitor index to an item type and item uuid.
    /// </summary>
    public class WallLayout : BaseConfig
    {        
        public Guid m_WallUuid;
        public Guid m_UserGroupUuid;
        public uint m_nRow;
        public uint m_nCol;
        public WALL_LAYOUT_TYPE m_nWallLayoutType;
        public string m_strWallPattern = "";

        public List<WallLayoutItem> m_lstWallLayoutItem = new List<WallLayoutItem>();
        public WallLayout(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CONFIGURATION_TYPE.WALL_LAYOUT) { }
        public WallLayout DeepCopy()
        {
            // The clone's item list is replaced first and then refilled with a copy of each item,
            // so editing the clone's items never changes the source layout.
            WallLayout c = (WallLayout)this.MemberwiseClone();
            c.m_lstWallLayoutItem = new List<WallLayoutItem>();
            foreach(WallLayoutItem m in this.m_lstWallLayoutItem)
            {
                c.m_lstWallLayoutItem.Add(m.Copy());
            }
            return c;
        }

        /// <summary>
        /// m_MonitorItemUuid starts as Guid.Empty until an item is assigned.
        /// </summary>
        public class WallLayoutItem
        {
            public uint m_nWallMonitorIndex;
            public MONITOR_ITEM_TYPE m_nMonitorItemType;
            public Guid m_MonitorItemUuid = Guid.Empty;
            public WallLayoutItem Copy()
            {
                return (WallLayoutItem)this.MemberwiseClone();
            }
        }
    }

    /// <summary>
    /// Each sequence item names a wall layout, how long it lasts and an order value. Nothing here
    /// sorts the list by m_nOrder, so list position and order value can differ.
    /// </summary>
    public class WallSequence : BaseConfig
    {
        public Guid m_WallUuid;
        public Guid m_UserGroupUuid;

        public List<WallSequenceItem> m_lstWallSequenceItem = new List<WallSequenceItem>();
        public WallSequence(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CONFIGURATION_TYPE.WALL_SEQUENCE) { }
        public WallSequence DeepCopy()
        {
            // The same replace-then-refill step as in WallLayout applies, so the sequence items
            // are never shared between clone and source.
            WallSequence c = (WallSequence)this.MemberwiseClone();
            c.m_lstWallSequenceItem = new List<WallSequenceItem>();
            foreach(WallSequenceItem m in this.m_lstWallSequenceItem)
            {
                c.m_lstWallSequenceItem.Add(m.Copy());
            }
            return c;
        }

        public class WallSequenceItem
        {
            public Guid m_WallLayoutUuid;
            public uint m_nDuration;
            public uint m_nOrder;

            public WallSequenceItem Copy()
            {
                return (WallSequenceItem)this.MemberwiseClone();
            }
        }
    }

    /// <summary>
    /// A wall spot holds a reset time and a list of events, and each event links an event sender to
    /// a wall layout and a monitor layout.
    /// </summary>
    public class WallSpot : BaseConfig
    {
        public Guid m_WallUuid;
        public Guid m_UserGroupUuid ;
        public uint m_nResetTime;
        public List<WallSpotEvent> m_lstWallSpotEvent = new List<WallSpotEvent>();
        public WallSpot(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CONFIGURATION_TYPE.WALL_SPOT) { }

        public WallSpot DeepCopy()
        {
            // The event list is rebuilt for the clone, and each event is shallow-copied; its
            // fields are Guid, enum and UInt64 values.
            WallSpot c = (WallSpot)this.MemberwiseClone();
            c.m_lstWallSpotEvent = new List<WallSpotEvent>();
            foreach(WallSpotEvent m in this.m_lstWallSpotEvent)
            {
                c.m_lstWallSpotEvent.Add(m.Copy());
            }
            return c;
        }

        public class WallSpotEvent
        {
            public Guid m_nWallLayoutUuid;
            public Guid m_MonitorLayoutUuid;
            public SPOT_EVENT_SENDER_TYPE m_nEventSenderType ;
            public Guid m_EventSenderUuid;
            /// <summary>
            /// The 64-bit flag field is copied as a value by WallSpotEvent.Copy.
            /// </summary>
            public UInt64  m_nEventFlag ;

            public WallSpotEvent Copy()
            {
                return (WallSpotEvent)this.MemberwiseClone();
            }
        }
    }

    /// <summary>
    /// A monitor sequence is a list of monitor layouts, each with a duration and an order value,
    /// scoped to a wall and a user group.
    /// </summary>
    public class MonitorSequence : BaseConfig
    {
        public Guid m_WallUuid;
        public Guid m_UserGroupUuid ;

        public List<MonitorSequenceItem> m_lstMonitorSequenceItem = new List<MonitorSequenceItem>();
        public MonitorSequence(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CONFIGURATION_TYPE.MONITOR_SEQUENCE) { }
        public MonitorSequence DeepCopy()
        {
            // The clone gets its own list of copied items, so reordering or editing it leaves the
            // source sequence as it was.
            MonitorSequence c = (MonitorSequence)this.MemberwiseClone();
            c.m_lstMonitorSequenceItem = new List<MonitorSequenceItem>();
            foreach(MonitorSequenceItem m in this.m_lstMonitorSequenceItem)
            {
                c.m_lstMonitorSequenceItem.Add(m.Copy());
            }
            return c;
        }

        public class MonitorSequenceItem
        {
            public Guid m_MonitorLayoutUuid;
            public uint m_nDuration;
            public uint m_nOrder;
            public MonitorSequenceItem Copy()
            {
                return (MonitorSequenceItem)this.MemberwiseClone();
            }
        }
    }

    /// <summary>
    /// A monitor spot has the same event shape as WallSpot without the wall layout, plus the string
    /// m_strActivMonitor, which starts empty.
    /// </summary>
    public class MonitorSpot : BaseConfig
    {
        public Guid m_WallUuid;
        public Guid m_UserGroupUuid ;
        public string m_strActivMonitor = "" ;

        public List<MonitorSpotEvent> m_lstMonitorSpotEvent = new List<MonitorSpotEvent>();
        public MonitorSpot(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CONFIGURATION_TYPE.MONITOR_SPOT) { }
        public MonitorSpot DeepCopy()
        {
            // The event list is replaced and refilled per item, as in the other DeepCopy methods.
            MonitorSpot c = (MonitorSpot)this.MemberwiseClone();
            c.m_lstMonitorSpotEvent = new List<MonitorSpotEvent>();
            foreach(MonitorSpotEvent m in this.m_lstMonitorSpotEvent)
            {
                c.m_lstMonitorSpotEvent.Add(m.Copy());
            }
            return c;
        }

        public class MonitorSpotEvent
        {
            public Guid m_MonitorLayoutUuid;
            public SPOT_EVENT_SENDER_TYPE m_nEventSenderType ;
            public Guid m_EventSenderUuid;
            public UInt64  m_nEventFlag ;
            public MonitorSpotEvent Copy()
            {
                return (MonitorSpotEvent)this.MemberwiseClone();
            }
        }
    }

    /// <summary>
    /// A tile spot starts with the LAYOUT_PATTERN.SQURE_4X4 pattern and owns two separate lists,
    /// one of camera-triggered events and one of tile items.
    /// </summary>
    public class TileSpot : BaseConfig
    {
        public Guid m_WallUuid;
        public Guid m_UserGroupUuid ;
        public LAYOUT_PATTERN  m_nLayoutPattern = LAYOUT_PATTERN.SQURE_4X4 ;

        public List<TileSpotEvent> m_lstTileSpotEvent = new List<TileSpotEvent>();
        public List<TileSpotItem> m_lstTileSpotItem = new List<TileSpotItem>();
        public TileSpot(Guid uuid, Guid parent_uuid) : base(uuid, parent_uuid, CONFIGURATION_TYPE.TILE_SPOT) { }
        public TileSpot DeepCopy()
        {
            // Both owned lists must be rebuilt. For example, with three events and two items the
            // clone ends with new lists of three and two copied objects; skipping the second
            // rebuild would leave the clone sharing m_lstTileSpotItem with the source.
            TileSpot c = (TileSpot)this.MemberwiseClone();
            c.m_lstTileSpotEvent = new List<TileSpotEvent>();
            foreach(TileSpotEvent m in this.m_lstTileSpotEvent)
            {
                c.m_lstTileSpotEvent.Add(m.Copy());
            }
            c.m_lstTileSpotItem = new List<TileSpotItem>();
            foreach(TileSpotItem t in this.m_lstTileSpotItem)
            {
                c.m_lstTileSpotItem.Add(t.Copy());
            }
            return c;
        }

        public class TileSpotEvent
        {
            public Guid m_CameraUuid;
            public SPOT_EVENT_SENDER_TYPE m_nEventSenderType ;
            public Guid m_EventSenderUuid;
            public UInt64  m_nEventFlag ;

            public TileSpotEvent Copy()
            {
                return (TileSpotEvent)this.MemberwiseClone();
            }
        }

        /// <summary>
        /// m_nOrder is a signed int here, while the order fields in the sequence items are uint.
        /// </summary>
        public class TileSpotItem
        {
            public uint m_nMonitorNumber  ;
            public uint m_nTilePatternID;
            public int m_nOrder  ;

            public TileSpotItem Copy()
            {
                return (TileSpotItem)this.MemberwiseClone();
            }
        }
    }

    /// <summary>
    /// A connection record derived from BaseObj with no uuid constructor; every string field starts
    /// empty rather than null.
    /// </summary>
    public class ZeroConfig : BaseObj
    {
        public ushort m_nPort;
        public UInt32 m_nSMPort;
        public string m_strAddress = "";
        public string m_strSMAddress = "";
        public string m_strID = "";
        public string m_strPassword = "";
        public string m_strSessionID = "";

        public ZeroConfig(){}

        public ZeroConfig Copy()
        {
            // Only value fields and immutable strings are declared here, so the shallow copy is
            // independent for these fields.
            return (ZeroConfig)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Holds a service's type, address, port and status; Copy is a shallow MemberwiseClone like the
    /// other records.
    /// </summary>
    public class ServiceInfo : BaseObj
    {
        public UNIT_TYPE m_nServiceType;
        public ushort m_nPort;
        public string m_strAddress = "";
        public Z_SERVICE_STATUS m_nServiceStatus;

        public ServiceInfo() { }

        public ServiceInfo Copy()
        {
            return (ServiceInfo)this.MemberwiseClone();
        }

    }
}
