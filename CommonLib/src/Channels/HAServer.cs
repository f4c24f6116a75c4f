/*
 * Component for an HA server, with nothing added beyond BaseComponent.
 */
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    public class HAServer : BaseComponent
    {
        public HAServer(System.Guid uuid, System.Guid parent_uuid)
            : base(uuid, parent_uuid, CHANNEL_TYPE.HA_SERVER)
        {
        }
    }
}
