/*
 * Gives BaseConfig a parameterless constructor and its name and description text. Both are tagged
 * only for configuration messages and start empty, not null.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    /// <summary>
    /// The name and description every configuration object carries.
    /// </summary>
    public partial class BaseConfig
    {
        /// <summary>
        /// Chains to the main constructor, so uuid and parent are Guid.Empty and the type is NONE.
        /// </summary>
        public BaseConfig()
            : this(Guid.Empty, Guid.Empty, CONFIGURATION_TYPE.NONE)
        {
        }

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("Name")]
        public string Name { get; set; } = string.Empty;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("Description")]
        public string Description { get; set; } = string.Empty;
    }
}
