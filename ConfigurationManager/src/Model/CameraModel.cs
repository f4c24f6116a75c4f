using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// A camera as the preset and registration pages use it: its kind, PTZ abilities and how it is
    /// mounted, with the entities that belong to it.
    /// </summary>
    public class CameraModel : UnitModel
    {
        public CameraModel(BaseUnit unit)
            : this(unit, null)
        {
        }

        public CameraModel(BaseUnit unit, Dictionary<Guid, BaseEntity> dicEntity)
            : base(unit)
        {
            EntityDictionary = dicEntity ?? new Dictionary<Guid, BaseEntity>();
        }

        public Dictionary<Guid, BaseEntity> EntityDictionary { get; private set; }

        private Camera Camera
        {
            get { return (Camera)baseUnit; }
        }

        public CHANNEL_SUB_TYPE SubType
        {
            get { return Camera.ChannelSubType; }
        }

        public PTZ_CAP_TYPE PtzCap
        {
            get { return Camera.m_nPtzCap; }
        }

        public UINT_CAP UnitCap
        {
            get { return (UINT_CAP)Camera.Capability; }
        }

        public PTZ_INSTALL_TYPE CameraInstallType
        {
            get { return Camera.m_nInstType; }
        }
    }
}
