namespace CommonLib.Control
{
    public partial class MediaServerConfig
    {
        /// <summary>
        /// The command of a recording-server request (m_nMsCommand).
        /// </summary>
        public enum CommandType : uint
        {
            MS_GET_INFO = 1,
            MS_ADD_DB,
            MS_UPDATE_DB,
            MS_CHANGE_DB,
            MS_DELETE_DB,
            MS_INIT,
            MS_IMPORT,
            MS_EXPORT,
            MS_UPGRADE,
            MS_IMPORT_SYSLOG,
            MS_EXPORT_SYSLOG,
        }

        /// <summary>
        /// What a recording-server request is about (m_nMsSubCommand). The camera-list values are
        /// the numbers the store's UpdateMsObj takes: 3 replaces the camera and disk lists, the
        /// others merge cameras into them.
        /// </summary>
        public enum SUB_COMMAND : uint
        {
            MS_CAMERA_LIST = 3,
            MS_ADD_CAMERA = 22,
            MS_DEL_CAMERA = 25,
            MS_UPDATE_CAMERA = 26,
            MS_DEL_CAMERA_DBDEL = 27,
            MS_DEVICE_CAMERA_LIST = 28,
            MS_GET_RECORD_PROFILE = 52,
            MS_RECORD_INFO = 55,
            MS_DISK_INFO = 60,
            MS_GET_DISK_WITH_SMARTINFO,
            MS_GET_MEDIASERVER,
            MS_GET_SYSTEM_SETTING,
            MS_SECURITY,
            MS_ARCHIVING,
            MS_UPDATE_BACKUP,
        }
    }
}
