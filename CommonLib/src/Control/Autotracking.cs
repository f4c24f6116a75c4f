/*
 * Declares the auto-tracking commands. AutotrackingOptions carries two CAMERA_SETTING_ACTION
 * values, AutotrackingControl carries a parameter with an X/Y target-lock coordinate, and
 * Autotracking carries a parameter with an on/off flag. Each field is serialized under its
 * JsonProperty key.
 */
using System;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;


namespace CommonLib.Control
{
    [Serializable]
    public class AutotrackingOptions : BaseCommand
    {
       [JsonProperty("TargetLockCoodinateAction")]
       [Json.MessageDistributor(Json.MessageType.Command)]
        public CAMERA_SETTING_ACTION m_nTargetLockCoodinateAction;

        [JsonProperty("EnableAction")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public CAMERA_SETTING_ACTION m_nEnableAction;
    }

    [Serializable]
    public class AutotrackingControl : BaseCommand
    {
        [JsonProperty("Parameter")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public AUTOTRACKING_PARAM m_nParameter;

        /// <summary>
        /// X and Y are plain ints with no range check here, so the code that reads them has to
        /// enforce any bounds.
        /// </summary>
        [JsonProperty("TargetLockCoordinateX")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nTargetLockCoordinateX;

        [JsonProperty("TargetLockCoordinateY")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nTargetLockCoordinateY;
    }

    [Serializable]
    public class Autotracking : BaseCommand
    {
        [JsonProperty("Parameter")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public AUTOTRACKING_PARAM m_nParameter;

        [JsonProperty("Enable")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public bool m_bEnable;
    }
}
