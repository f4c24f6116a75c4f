/*
 * Describes the options for the image camera settings: an Action value for compensation mode, WDR
 * level, PIRIS position and day/night mode, ranges for the compensation and day/night modes, and
 * the minimum and maximum PIRIS position.
 */
using System;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class ImageCameraOptions : BaseCommand
    {
        [JsonProperty("CompensationModeAction")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nCompensationModeAction;

        [JsonProperty("WDRLevelAction")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nWDRLevelAction;

        [JsonProperty("PIRISPositionAction")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nPIRISPositionAction;

        [JsonProperty("DayNightModeAction")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nDayNightModeAction;

        [JsonProperty("CompensationModeRange")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nCompensationModeRange;

        /// <summary>
        /// Max and min are stored independently; nothing here checks that min does not exceed max
        /// or that a PIRIS position falls between them.
        /// </summary>
        [JsonProperty("PIRISPositionMax")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public uint m_nPIRISPositionMax;

        [JsonProperty("PIRISPositionMin")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public uint m_nPIRISPositionMin;

        [JsonProperty("DayNightModeRange")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nDayNightModeRange;

        public ImageCameraOptions()
        {
            
        }
    }
}
