/*
 * Component for a transaction server that adds a session id. Copy returns a shallow clone, so
 * reference-type members stay shared with the original.
 */
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    public class TransactionServer : BaseComponent
    {
        /// <summary>
        /// Exposed only through SessionID, which carries the Control message tag and no
        /// JsonProperty name.
        /// </summary>
        protected string m_strSessionID;

        public TransactionServer(System.Guid uuid, System.Guid parent_uuid)
            : base(uuid, parent_uuid, CHANNEL_TYPE.TRANSACTION_SERVER)
        {
        }

        public TransactionServer Copy()
        {
            return (TransactionServer)this.MemberwiseClone();
        }

        #region JsonProperty로 사용

        [MessageDistributor(MessageType.Control)]
        public string SessionID
        {
            get { return m_strSessionID; }
            set { m_strSessionID = value; }
        }
        #endregion
    }
}
