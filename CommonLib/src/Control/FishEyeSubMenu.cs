/*
 * Describes one fisheye sub-view by its index and view mode, with float pan, tilt and zoom. All
 * fields are tagged as command fields and serialized under short JSON names. Unlike most payloads
 * here, it does not derive from BaseCommand. Copy returns a shallow clone.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class FishEyeSubMenu
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Index")]
        public uint m_nIndex;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Type")]
        public CAMERA_VIEW_MODE m_nType;

        
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Pan")]
        public float m_fPan;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Tilt")]
        public float m_fTilt;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Zoom")]
        public float m_fZoom;
        public FishEyeSubMenu Copy()
        {
            return (FishEyeSubMenu)this.MemberwiseClone();
        }
    }
}
