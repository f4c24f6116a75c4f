/*
 * A named role that pairs user and channel permissions with a set of channel uuids. Its data type
 * is fixed as ROLE in the base constructor, and the uuid is assigned afterward.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Channels
{
    public class Role : BaseObj
    {
        #region member variable

        protected string m_strName;
        private USER_PERMISSION m_nUserPermission;
        private CHANNEL_PERMISSION m_nChannelPermission;

        /// <summary>
        /// A HashSet, so a channel uuid added twice is stored once.
        /// </summary>
        public HashSet<System.Guid> m_lstChannelGuid = new HashSet<Guid>();
        #endregion

        public Role(System.Guid uuid)
            :base(DATA_TYPE.ROLE)
        {
            // Set after the base constructor has run, because the BaseObj constructor shown here
            // receives only the data type.
            this.Uuid = uuid;
        }

        #region JsonProperty로 사용(상속하는곳에 같은 이름으로 사용)

        /// <summary>
        /// These three properties carry the Configuration message tag but no JsonProperty name.
        /// </summary>
        [MessageDistributor(MessageType.Configuration)]
        public String Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        [MessageDistributor(MessageType.Configuration)]
        public USER_PERMISSION UserPermission
        {
            get { return m_nUserPermission; }
            set { m_nUserPermission = value; }
        }

        [MessageDistributor(MessageType.Configuration)]
        public CHANNEL_PERMISSION ChannelPermission
        {
            get { return m_nChannelPermission; }
            set { m_nChannelPermission = value; }
        }
        #endregion
    }
}
