/*
 * Carries a defog command with a get flag, a mode and a level. Each field is tagged as a command
 * field and serialized to JSON under a short name. Copy returns a shallow clone.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class DefogCtrl : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Get")]
        public bool m_bGet;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Mode")]
        public uint m_nMode;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Level")]
        public uint m_nLevel;
        public DefogCtrl Copy()
        {
            return (DefogCtrl)MemberwiseClone();
        }
    }

}
