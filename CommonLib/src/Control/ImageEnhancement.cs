/*
 * Holds two image enhancement payloads. One sends a camera-setting action under the JSON name
 * DisableAction; the other sends a parameter selector with a disable flag. Neither class defines
 * Copy.
 */
using System;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class ImageEnhancementOptions : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DisableAction")]
        public CAMERA_SETTING_ACTION m_nDISEnableAction;
    }
    [Serializable]
    public class ImageEnhancement : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Parameter")]
        public IMAGE_ENHANCEMENT_PARAM m_nParameter;
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Disable")]
        public bool m_bDISEnable;
    }
}
