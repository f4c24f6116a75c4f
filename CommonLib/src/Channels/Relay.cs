/*
 * A relay channel whose kind is kept in its own sub-type field, which defaults to beep. IsBeep and
 * IsAux read that field.
 */
using System;
using Newtonsoft.Json;
using CommonLib.Json;


namespace CommonLib.Channels
{
    [Serializable]
    public class Relay : BaseChannel
    {
        #region member variable

        /// <summary>
        /// This field is separate from the ChannelSubType property inherited from BaseChannel, and
        /// IsBeep and IsAux check only this one.
        /// </summary>
        [MessageDistributor(MessageType.Attribute)]
        [JsonProperty("RelayType")]
        public CHANNEL_SUB_TYPE m_nRelayType = CHANNEL_SUB_TYPE.RELAY_BEEP;

        #endregion

        public Relay(System.Guid uuid, System.Guid parent_uuid)
            : base(uuid, parent_uuid, CHANNEL_TYPE.RELAY)
        {
        }


        #region public method

        public bool IsBeep
        {
            get
            {
                // Any relay type other than RELAY_BEEP and RELAY_AUX makes both properties return
                // false.
                return m_nRelayType == CHANNEL_SUB_TYPE.RELAY_BEEP ? true : false;
            }
        }

        public bool IsAux
        {
            get
            {
                return m_nRelayType == CHANNEL_SUB_TYPE.RELAY_AUX ? true : false;
            }
        }

        #endregion
    }
}
