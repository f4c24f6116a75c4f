/*
 * Carries focus and zoom control. ImageFocusOptions gives the zoom and focus Action values and a
 * list of control levels for each, and ImageFocusControl sends a parameter with focus and zoom
 * integers.
 */
using System;
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class ImageFocusOptions : BaseCommand
    {
        [JsonProperty("ZoomAction")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nZoomAction;

        [JsonProperty("FocusAction")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nFocusAction;

        /// <summary>
        /// Both level lists start empty rather than null, so a client can enumerate them before any
        /// levels are filled in.
        /// </summary>
        [JsonProperty("ZoomControlLevelList")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public List<int> m_lstZoomControlLevel = new List<int>();

        [JsonProperty("FocusControlLevelList")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public List<int> m_lstFocusControlLevel = new List<int>();
    }

    [Serializable]
    public class ImageFocusControl : BaseCommand
    {
        [JsonProperty("Parameter")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public IMAGE_FOCUS_PARAM m_nParameter;

        [JsonProperty("Focus")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nFocus;

        [JsonProperty("Zoom")]
        [Json.MessageDistributor(Json.MessageType.Command)]
        public int m_nZoom;
    }
}
