/*
 * Defines the recorder unit with its recorder type, user authority key and configurable flag, all
 * tagged for configuration messages. It also has a copy constructor that takes every field from
 * another recorder.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    /// <summary>
    /// A recording device (NVR, DVR or recording server); its cameras are its children.
    /// </summary>
    [Serializable]
    public partial class Recorder : BaseComponent
    {
        protected RECORDER_TYPE m_nRecorderType = RECORDER_TYPE.NONE;

        public Recorder(Guid uuid, Guid parent_uuid, RECORDER_TYPE type)
            : base(uuid, parent_uuid, CHANNEL_TYPE.RECORDER)
        {
            m_nRecorderType = type;
        }

        /// <summary>
        /// A copy of another recorder's values; its network settings are its own.
        /// </summary>
        public Recorder(Recorder recorder)
            : base(recorder.Uuid, recorder.ParentUuid, recorder.ChannelType)
        {
            // Walks from Recorder up through each base class and copies every instance field,
            // public or not, by reflection. DeclaredOnly visits each field once, and auto-property
            // backing fields are included. Fields declared in a subclass of Recorder are not
            // copied. Reference fields still point at the source's objects after the loop, so the
            // next two lines replace two of them.
            for (Type type = typeof(Recorder); type != null; type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    field.SetValue(this, field.GetValue(recorder));
            }
            // Replaces the shared reference with the object NetInfo.Copy returns.
            m_NetworkInfo = recorder.NetInfo.Copy();
            // A new dictionary with the same entries, so adding or removing keys on one recorder
            // leaves the other alone.
            m_lstTempParam = new Dictionary<string, string>(recorder.m_lstTempParam);
        }

        /// <summary>
        /// Kept in a field so the copy constructor's loop picks it up.
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("RecorderType")]
        public RECORDER_TYPE RecorderType
        {
            get { return m_nRecorderType; }
            set { m_nRecorderType = value; }
        }

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("UserAuthorityKey")]
        public string UserAuthorityKey { get; set; } = string.Empty;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("Configurable")]
        public bool Configurable { get; set; }
    }
}
