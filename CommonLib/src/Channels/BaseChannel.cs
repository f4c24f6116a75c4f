/*
 * Keeps a channel's linked entities as a map from entity uuid to entity type and answers lookups
 * by type. Adds and lookups lock the map itself, and lookups return new lists of uuids instead of
 * handing out the map. Both constructors mark the unit with the CHANNEL data type, and the
 * sub-type property is virtual so subclasses can replace it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib.Channels.Entities;
using Newtonsoft.Json;
using CommonLib.Json;

namespace CommonLib.Channels
{
    [Serializable]
    public class BaseChannel : BaseUnit
    {
        protected CHANNEL_SUB_TYPE m_nChannelSubType;

        /// <summary>
        /// Keyed by entity uuid, so each uuid holds exactly one type. It is serialized under the
        /// name EntityList.
        /// </summary>
        [MessageDistributor(MessageType.LinkInformation)]
        [JsonProperty("EntityList")]
        public Dictionary<System.Guid, ENTITY_TYPE> m_lstEntity = new Dictionary<System.Guid, ENTITY_TYPE>();

        public BaseChannel(System.Guid uuid, System.Guid parent_uuid, CHANNEL_TYPE type)
            : base(uuid, parent_uuid, type)
        {
            m_nDataType = DATA_TYPE.CHANNEL;
        }

        public BaseChannel(CHANNEL_TYPE type)
            : base(type)
        {
            m_nDataType = DATA_TYPE.CHANNEL;
        }

        public void AddEntityUuid(ENTITY_TYPE type, System.Guid uuid)
        {
            lock (m_lstEntity)
            {
                // A uuid already present keeps its first type, and a second add with another type
                // is ignored without error.
                if (!m_lstEntity.ContainsKey(uuid))
                    m_lstEntity.Add(uuid, type);
            }
        }

        public List<System.Guid> GetEntityUuidList(ENTITY_TYPE type)
        {
            List<System.Guid> returnList = null;

            lock (m_lstEntity)
            {
                // ENTITY_UNKNOWN works as a wildcard that returns every uuid. Any other type
                // returns only the uuids mapped to it, or an empty list when none are.
                if (type == ENTITY_TYPE.ENTITY_UNKNOWN)
                    returnList = m_lstEntity.Select((kv) => { return kv.Key; }).ToList();
                else
                    returnList = m_lstEntity.Where((kv) => { return kv.Value == type; }).Select((kv) => { return kv.Key; }).ToList();
            }

            return returnList;
        }

        public System.Guid GetEntityUuid(ENTITY_TYPE type)
        {
            lock (m_lstEntity)
            {
                List<System.Guid> list = m_lstEntity.Where((kv) => { return kv.Value == type; }).Select((kv) => { return kv.Key; }).ToList();

                // With several matches, the first in the dictionary's enumeration order wins. With
                // none, control falls through to Guid.Empty.
                if (list.Count > 0)
                    return list[0];
            }

            return System.Guid.Empty;
        }

        public void ClearEntity()
        {
            m_lstEntity.Clear();
        }

        #region JsonProperty로 사용(상속하는곳에 같은 이름으로 사용)

        // 하위 타입은 공통 속성이 있는데 다르게 사용할 경우 base에서 virtual로 추가 후 하위에서 override 하여 추가
        [MessageDistributor(MessageType.SubType)]
        public virtual CHANNEL_SUB_TYPE ChannelSubType
        {
            get { return m_nChannelSubType; }
            set { m_nChannelSubType = value; }
        }
        #endregion
    }

}
