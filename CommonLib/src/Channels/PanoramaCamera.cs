/*
 * A camera subtype for panoramic views that adds a frame rate (default 10) and a chosen profile
 * size (default MEDIUM).
 */
using Newtonsoft.Json;

namespace CommonLib.Channels
{
    [System.Serializable]
    public class PanoramaCamera : Camera
    {
        #region member variable

        [JsonProperty("FrameRate")]
        public uint m_nFrameRate = 10;

        [JsonProperty("ProfileType")]
        public PROFILE_TYPE m_nProfileType = PROFILE_TYPE.MEDIUM;

        #endregion

        public PanoramaCamera(System.Guid uuid, System.Guid parentUuid)
            : base(uuid, parentUuid)
        {
            // Runs after the Camera constructor has seeded the five profiles. It goes through the
            // virtual property, so an override would receive this value.
            ChannelSubType = CHANNEL_SUB_TYPE.CAMERA_PANORAMA;
        }
    }
}
