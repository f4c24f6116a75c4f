using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    /// <summary>
    /// An event of the message queue, carried as a Log's extra information: its named parameters.
    /// </summary>
    [Serializable]
    public class MQ_Event
    {
        public Dictionary<string, string> Parameter = new Dictionary<string, string>();
    }

    /// <summary>
    /// A camera of a media gateway's playback, with the media ID its playback runs under.
    /// </summary>
    [Serializable]
    public class VmgCameraItem : BaseObj
    {
        public class CameraItem
        {
            public uint m_nPlaybackMediaID;
        }

        public CameraItem m_CameraItem = new CameraItem();
    }

    /// <summary>
    /// A log-in of a video-management display, passed on to the user-information manager.
    /// </summary>
    [Serializable]
    public class VmdLogInInfo : BaseObj
    {
        public string m_strUserID = "";
        public string m_strPassword = "";
    }

    /// <summary>
    /// The event log entry an instant player is opened for.
    /// </summary>
    [Serializable]
    public class EventLogTagObj : BaseObj
    {
        public Log m_Log;
    }
}
