/*
 * Models entities as a class tree rooted at BaseEntity, which keeps the type, capability bits and
 * status bits in protected fields. Capability and status are each exposed twice: as a typed enum
 * property and as a raw ulong property over the same field. Each leaf constructor runs the base
 * chain, which tags the object as DATA_TYPE.ENTITY and stores the uuid, and then writes its own
 * ENTITY_TYPE into m_nType. Of the intermediate classes, only BaseVideoEntity adds fields (the
 * video and audio codec capabilities); the media, meta and control bases add nothing.
 */
using System;
using System.Collections.Generic;
using CommonLib.Json;
using Newtonsoft.Json;
namespace CommonLib.Channels.Entities
{
    public class BaseEntity : BaseObj
    {
        /// <summary>
        /// This is set only by leaf constructors and the Type setter; a BaseEntity or intermediate
        /// class built directly leaves it at the enum's default value.
        /// </summary>
        protected ENTITY_TYPE    m_nType;
        /// <summary>
        /// Capability and CapabilityEx both read and write this one field, so setting either
        /// changes what the other returns.
        /// </summary>
        protected UInt64        m_nCapability;
        protected UInt64        m_nStatus;

        /// <summary>
        /// Free-form string pairs; unlike the properties below, this field carries no
        /// MessageDistributor tag.
        /// </summary>
        public Dictionary<String, String> m_lstTempParam = new Dictionary<string, string>();

        public BaseEntity(Guid uuid) : base(DATA_TYPE.ENTITY)
        {
            // The uuid is stored after the base constructor has set the data type.
            m_Uuid = uuid;
        }

        [MessageDistributor(MessageType.Config)]
        public virtual ENTITY_TYPE Type
        {
            get
            {
                return this.m_nType;
            }
            set
            {
                this.m_nType = value;
            }
        }

        /// <summary>
        /// Converts between the enum and the stored ulong on each get and set, with no check that
        /// the value matches a named enum member.
        /// </summary>
        [MessageDistributor(MessageType.Config), JsonProperty("EntityCapability")]
        public virtual ENTITY_CAPABILITY Capability
        {
            get
            {
                return (ENTITY_CAPABILITY)this.m_nCapability;
            }
            set
            {
                this.m_nCapability = (ulong) value;
            }
        }

        /// <summary>
        /// Passes the raw 64-bit value through with no enum conversion, tagged Attribute where
        /// Capability is tagged Config.
        /// </summary>
        [MessageDistributor(MessageType.Attribute)]
        public ulong CapabilityEx
        {
            get
            {
                return this.m_nCapability;
            }
            set
            {
                this.m_nCapability = value;
            }
        }

        /// <summary>
        /// Same two-view scheme as Capability, over m_nStatus; StatusEx below is the raw view and
        /// is also tagged Status.
        /// </summary>
        [MessageDistributor(MessageType.Status), JsonProperty("EntityStatus")]
        public virtual ENTITY_STATUS Status
        {
            get
            {
                return (ENTITY_STATUS)this.m_nStatus;
            }
            set
            {
                this.m_nStatus = (ulong)value;
            }
        }

        [MessageDistributor(MessageType.Status)]
        public ulong StatusEx
        {
            get
            {
                return this.m_nStatus;
            }
            set
            {
                this.m_nStatus = value;
            }
        }
    }

    public class BaseMediaEntity : BaseEntity
    {
        public BaseMediaEntity(Guid uuid) : base(uuid) { }
    }

    public class BaseVideoEntity : BaseMediaEntity
    {
        [MessageDistributor(MessageType.Config), JsonProperty("VideoCodecCap")]
        public CODEC_TYPE m_nVideoCodecCap ;

        [MessageDistributor(MessageType.Config), JsonProperty("AudioCodecCap")]
        public CODEC_TYPE m_nAudioCodecCap;
        public BaseVideoEntity(Guid uuid) : base(uuid) { }
        
    }

    public class BaseMetaEntity : BaseMediaEntity
    {
        public BaseMetaEntity (Guid uuid) : base(uuid) { }
    }

    public class BaseControlEntity : BaseEntity
    {
        public BaseControlEntity(Guid uuid) : base(uuid) { }
    }

    public class LiveVideoEntity : BaseVideoEntity
    {
        public LiveVideoEntity(Guid uuid) : base(uuid) 
        {
            // Runs after the BaseVideoEntity and BaseEntity constructors, so this type overrides
            // the default left by the base chain.
            this.m_nType = ENTITY_TYPE.MEDIA_VIDEO_LIVE;
        }
    }

    public class PlaybackVideoEntity : BaseVideoEntity
    {
        /// <summary>
        /// The playback capabilities, normal speed and slow speed, are stored as separate enum
        /// fields, all tagged Config.
        /// </summary>
        [MessageDistributor(MessageType.Config), JsonProperty("PlayCap")]
        public PLAYBACK_CAP m_nPlayCap ;

        [MessageDistributor(MessageType.Config), JsonProperty("SpeedCap")]
        public PLAYBACK_SPEED_CAP m_nSpeedCap ;
        
        [MessageDistributor(MessageType.Config), JsonProperty("SlowSpeedCap")]
        public PLAYBACK_SPEED_CAP m_nSlowSpeedCap;

        public PlaybackVideoEntity(Guid uuid) : base(uuid) 
		{
            this.m_nType = ENTITY_TYPE.MEDIA_VIDEO_PLAYBACK;
		}
    }

    public class TalkEntity : BaseMediaEntity
    {
        /// <summary>
        /// The audio talk parameters are tagged Config and keep their default numeric values until
        /// assigned.
        /// </summary>
        [MessageDistributor(MessageType.Config), JsonProperty("Codec")]
        public CODEC_TYPE m_nCodec;

        [MessageDistributor(MessageType.Config), JsonProperty("SampleRate")]
        public Int32 m_nSampleRate;

        [MessageDistributor(MessageType.Config), JsonProperty("BitsPerSample")]
        public Int16 m_nBitsPerSample;

        [MessageDistributor(MessageType.Config), JsonProperty("Channel")]
        public Int16 m_nChannel;

        [MessageDistributor(MessageType.Config), JsonProperty("FrameSize")]
        public Int32 m_nFrameSize;

        public TalkEntity(Guid uuid) : base(uuid)
        {
            this.m_nType = ENTITY_TYPE.MEDIA_AUDIO_TALK;
        }

    }

    public class VaMetaEntity : BaseMetaEntity
    {
        public VaMetaEntity(Guid uuid) : base(uuid) 
        {
            this.m_nType = ENTITY_TYPE.MEDIA_META_VA;
        }
    }

    public class SensorEntity : BaseEntity
    {
        public SensorEntity(Guid uuid) : base(uuid) 
        {
            this.m_nType = ENTITY_TYPE.SENSOR;
        }
    }

    public class PosMetaEntity : BaseMetaEntity
    {
        public PosMetaEntity(Guid uuid) : base(uuid) 
        {
            this.m_nType = ENTITY_TYPE.MEDIA_META_POS;
        }
    }

    public class RelayEntity : BaseControlEntity
    {
        public RelayEntity(Guid uuid) : base(uuid) 
        {
            // Relay is the only leaf class under BaseControlEntity.
            this.m_nType = ENTITY_TYPE.CONTROL_RELAY;
        }
    }
}
