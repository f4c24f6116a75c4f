/*
 * Lists apps: each OpenApp has an ID, version, OPEN_SDK_STATUS and OPEN_SDK_PERMISSION, and
 * OpenAppList wraps them under the JSON key "AppList".
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
namespace CommonLib.Control
{
    [Serializable]
    public class OpenAppList : BaseCommand
    {
        public class OpenApp
        {
            [JsonProperty("AppID")]
            [Json.MessageDistributor(Json.MessageType.Command)]
            public string m_strAppID  = "";
            [JsonProperty("Version")]
            [Json.MessageDistributor(Json.MessageType.Command)]
            public string m_strVersion = "";
            [JsonProperty("Status")]
            [Json.MessageDistributor(Json.MessageType.Command)]
            public OPEN_SDK_STATUS m_AppStatus;
            [JsonProperty("Permission")]
            [Json.MessageDistributor(Json.MessageType.Command)]
            public OPEN_SDK_PERMISSION m_AppPermission;
        }
        /// <summary>
        /// Starts as an empty list, so a command with no apps still serializes as an empty array
        /// rather than null.
        /// </summary>
        [JsonProperty("AppList")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public List<OpenApp> m_lstOpenAppList = new List<OpenApp>();
    }
}
