using CommonLib.Channels;
using Newtonsoft.Json;

namespace CommonLib
{
    /// <summary>
    /// What a unit or a configuration object is, read through either kind.
    /// </summary>
    public partial class BaseObj
    {
        /// <summary>
        /// The name of the unit or configuration object; empty for other objects.
        /// </summary>
        [JsonIgnore]
        public string Name
        {
            get
            {
                BaseUnit unit = this as BaseUnit;
                if (unit != null)
                    return unit.Name;
                BaseConfig config = this as BaseConfig;
                return config != null ? config.Name : string.Empty;
            }
        }

        /// <summary>
        /// The channel type of a unit; NONE for other objects.
        /// </summary>
        [JsonIgnore]
        public CHANNEL_TYPE ChannelType
        {
            get { BaseUnit unit = this as BaseUnit; return unit != null ? unit.ChannelType : CHANNEL_TYPE.NONE; }
        }

        /// <summary>
        /// The configuration type of a configuration object; NONE for other objects.
        /// </summary>
        [JsonIgnore]
        public CONFIGURATION_TYPE ConfigType
        {
            get { BaseConfig config = this as BaseConfig; return config != null ? config.ConfigType : CONFIGURATION_TYPE.NONE; }
        }
    }

    public partial class BaseUnit
    {
        /// <summary>
        /// This unit as the unit type T it is.
        /// </summary>
        public T As<T>() where T : BaseUnit
        {
            return (T)this;
        }
    }
}
