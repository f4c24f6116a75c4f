/*
 * Models camera image settings as one ImageCamera command with three groups: backlight
 * (compensation mode and WDR level), exposure (PIRIS mode and position) and day/night mode. Each
 * group carries its own parameter enum, and ImageCamera nests the groups under the JSON keys
 * "Backlight", "Exposure" and "DayNight".
 */
using System;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    /// <summary>
    /// Unlike ImageCamera, the three group classes do not derive from BaseCommand; in this code
    /// they are used as members of ImageCamera.
    /// </summary>
    [Serializable]
    public class ImageCameraBacklight
    {
        [JsonProperty("Parameter")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public IMAGE_CAMERA_BACKLIGHT_PARAM m_nParameter;

        [JsonProperty("CompensationMode")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public IMAGE_CAMERA_COMPENSATION_MODE m_nCompensationMode;

        [JsonProperty("WDRLevel")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public IMAGE_SETTING_LEVEL m_nWDRLevel;
    }

    [Serializable]
    public class ImageCameraExposure
    {
        [JsonProperty("Parameter")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public IMAGE_CAMERA_EXPOSURE_PARAM m_nParameter;

        [JsonProperty("PIRISMode")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public IMAGE_CAMERA_PIRISMODE m_nPIRISMode;

        [JsonProperty("PIRISPosition")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public uint m_nPIRISPosition;
    }

    [Serializable]
    public class ImageCameraDayNight
    {
        [JsonProperty("Parameter")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public IMAGE_CAMERA_DAYNIGHT_PARAM m_nParameter;

        [JsonProperty("DayNightMode")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public IMAGE_CAMERA_DAYNIGHT_MODE m_nDayNightMode;
    }

    [Serializable]
    public class ImageCamera : BaseCommand
    {
        /// <summary>
        /// All three groups are created along with the object, so a new ImageCamera never has them
        /// null and callers can set their fields directly. A JSON payload that sends null for a key
        /// can still replace a group with null.
        /// </summary>
        [JsonProperty("Backlight")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public ImageCameraBacklight m_ImageCameraBacklight = new ImageCameraBacklight();

        [JsonProperty("Exposure")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public ImageCameraExposure m_ImageCameraExposure = new ImageCameraExposure();

        [JsonProperty("DayNight")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public ImageCameraDayNight m_ImageCameraDayNight = new ImageCameraDayNight();
    }
}
