/*
 * Component for an external component server. Copy returns a shallow clone, so reference-type
 * members such as the time zone and network info stay shared with the original.
 */
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    public class ExternalComponentServer : BaseComponent
    {
        public ExternalComponentServer(System.Guid uuid, System.Guid parent_uuid)
            : base(uuid, parent_uuid, CHANNEL_TYPE.EXTERNAL_COMPONENT_SERVER)
        {
        }

        public ExternalComponentServer Copy()
        {
            return (ExternalComponentServer)this.MemberwiseClone();
        }
    }
}
