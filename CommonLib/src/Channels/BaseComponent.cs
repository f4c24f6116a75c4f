/*
 * Base for server-like components. Each constructor marks the unit with the COMPONENT data type,
 * and the class adds a system uuid and a time zone. It also exposes the inherited network info and
 * setup URI fields as JSON properties.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    [Serializable]
    public class BaseComponent : BaseUnit
    {
        #region member variable

        /// <summary>
        /// Starts as Guid.Empty until SystemUuid is set. Unlike the other members, it carries no
        /// JsonProperty or MessageDistributor attribute.
        /// </summary>
        protected System.Guid m_SystemUuid = System.Guid.Empty;

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("TimeZone")]
        public TimeZoneInfo2 m_TimeZone;

        #endregion

        public BaseComponent(System.Guid uuid, System.Guid parent_uuid, CHANNEL_TYPE type)
            : base(uuid, parent_uuid, type)
        {
            m_nDataType = DATA_TYPE.COMPONENT;
        }

        public BaseComponent(CHANNEL_TYPE type)
            : base(type)
        {
            m_nDataType = DATA_TYPE.COMPONENT;
        }


        #region JsonProperty로 사용(상속하는곳에 같은 이름으로 사용)

        public System.Guid SystemUuid
        {
            get { return m_SystemUuid; }
            set { m_SystemUuid = value; }
        }

        [MessageDistributor(MessageType.Configuration)]
        [JsonProperty("NetworkInfo")]
        public NetworkInfo NetInfo
        {
            get { return m_NetworkInfo; }
            set { m_NetworkInfo = value; }
        }

        [MessageDistributor(MessageType.SetupUri)]
        [JsonProperty("SetupURI")]
        public string SetupURI
        {
            get { return m_strSetupURI; }
            set { m_strSetupURI = value; }
        }

        #endregion
    }
}
