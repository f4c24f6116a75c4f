/*
 * Models a POS channel that records which cameras it is linked to, both as camera guids and as a
 * list of OID strings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using CommonLib.Json;


namespace CommonLib.Channels
{
    [Serializable]
    public class Epos : BaseChannel
    {
        #region member variable

        [MessageDistributor(MessageType.Status)]
        [JsonProperty("LinkedCameraGuidList")]
        public List<System.Guid> m_lstCameraGuid = new List<System.Guid>();

        /// <summary>
        /// Unlike the guid list, this field carries no JsonProperty or MessageDistributor
        /// attribute.
        /// </summary>
        public List<string> m_lstLinkedCameraOID = new List<string>();

        #endregion

        public Epos(System.Guid uuid, System.Guid parent_uuid)
            : base(uuid, parent_uuid, CHANNEL_TYPE.POS)
        {
        }
    }
}
