using System.Collections.Generic;
using CommonLib;

namespace SBCommonLib
{
    /// <summary>
    /// Commands between the configuration program and the scheduled-backup service.
    /// </summary>
    public enum SB_CMD_TYPE
    {
        RUN,
        GET_STATUS,
        GET_STATUS_END,
        LANGUAGE_CHANGE,
        CHANGE_USE_DEVICES_NAME,
        INIT_XML_DATABASE,
    }

    /// <summary>
    /// One message to or from the service: a command, its number argument, and the status rows of
    /// a GET_STATUS reply.
    /// </summary>
    public class SBRequest
    {
        public SB_CMD_TYPE m_nCmdType;
        public int m_nResType;
        public List<SBStatusList> m_SBStatusList = new List<SBStatusList>();
    }
}
