namespace CommonLib
{
    /// <summary>
    /// The panels name the bits of a unit's capability and status words under several vocabulary
    /// names. Each name here stands for ENTITY_CAPABILITY or ENTITY_STATUS, the one type of those
    /// words, so the bits compare and test (HasFlag) against the words themselves.
    /// </summary>
    public static class CAP_UNIT
    {
        public const ENTITY_CAPABILITY DELETED = ENTITY_CAPABILITY.DELETED;
        public const ENTITY_CAPABILITY PTZ_SUPPORT = ENTITY_CAPABILITY.PTZ_SUPPORT;
        public const ENTITY_CAPABILITY ABNORMAL_LAY_SUPPORT = ENTITY_CAPABILITY.ABNORMAL_LAY_SUPPORT;
        public const ENTITY_CAPABILITY BASIC_EVENT_FILTER_SUPPORT = ENTITY_CAPABILITY.BASIC_EVENT_FILTER_SUPPORT;
        public const ENTITY_CAPABILITY EVENT_FILTER_SUPPORT = ENTITY_CAPABILITY.EVENT_FILTER_SUPPORT;
        public const ENTITY_CAPABILITY FACERECOGNITOR_SUPPORT = ENTITY_CAPABILITY.FACERECOGNITOR_SUPPORT;
        public const ENTITY_CAPABILITY HEADCOUNT_SUPPORT = ENTITY_CAPABILITY.HEADCOUNT_SUPPORT;
        public const ENTITY_CAPABILITY POS_SUPPORT = ENTITY_CAPABILITY.POS_SUPPORT;
        public const ENTITY_CAPABILITY POS_TEXT_SUPPORT = ENTITY_CAPABILITY.POS_TEXT_SUPPORT;
    }

    public static class DEVICE_CONFIG_CAP
    {
        public const ENTITY_CAPABILITY CAP_DISABLE = ENTITY_CAPABILITY.CAP_DISABLE;
        public const ENTITY_CAPABILITY CAP_CAMERA_SEARCH = ENTITY_CAPABILITY.CAP_CAMERA_SEARCH;
        public const ENTITY_CAPABILITY CAP_METADATA_CLIP = ENTITY_CAPABILITY.CAP_METADATA_CLIP;
        public const ENTITY_CAPABILITY CAP_RECORDING_TYPE_FAILOVER = ENTITY_CAPABILITY.CAP_RECORDING_TYPE_FAILOVER;
        public const ENTITY_CAPABILITY CAP_RECORDING_TYPE_NVR = ENTITY_CAPABILITY.CAP_RECORDING_TYPE_NVR;
    }

    public static class RecorderCapa
    {
        public const ENTITY_CAPABILITY SMART_ANALYSIS = ENTITY_CAPABILITY.SMART_ANALYSIS;
        public const ENTITY_CAPABILITY VIDEOSUMMARY_ANALYSIS = ENTITY_CAPABILITY.VIDEOSUMMARY_ANALYSIS;
        public const ENTITY_CAPABILITY HEATMAP_ANALYSIS = ENTITY_CAPABILITY.HEATMAP_ANALYSIS;
    }

    public static class RECORDER_CAPABILITY
    {
        public const ENTITY_CAPABILITY RECORDER_CAPABILITY_META = ENTITY_CAPABILITY.RECORDER_CAPABILITY_META;
        public const ENTITY_CAPABILITY RECORDER_CAPABILITY_WEBVIEWER_COMPONENT = ENTITY_CAPABILITY.RECORDER_CAPABILITY_WEBVIEWER_COMPONENT;
    }

    public static class CGAP
    {
        public const ENTITY_CAPABILITY IS_INSTANCE = ENTITY_CAPABILITY.IS_INSTANCE;
        public const ENTITY_CAPABILITY SMART_CAMERA = ENTITY_CAPABILITY.SMART_CAMERA;
    }

    public static class CAPABILITIES
    {
        public const ENTITY_CAPABILITY IS_TRANSPARENT = ENTITY_CAPABILITY.IS_TRANSPARENT;
    }

    public static class CAPABILITY
    {
        public const ENTITY_CAPABILITY WEB_GATE = ENTITY_CAPABILITY.WEB_GATE;
    }

    public static class SYSTEM_CAP
    {
        public const ENTITY_CAPABILITY REDSYNC_ON = ENTITY_CAPABILITY.REDSYNC_ON;
    }

    public static class STATUS_UNIT
    {
        public const ENTITY_STATUS CONNECTED = ENTITY_STATUS.CONNECTED;
        public const ENTITY_STATUS RECORDING = ENTITY_STATUS.RECORDING;
    }

    public static class CESTS
    {
        public const ENTITY_STATUS C_CONNECTED = ENTITY_STATUS.CONNECTED;
        public const ENTITY_STATUS C_REC = ENTITY_STATUS.RECORDING;
    }

    /// <summary>
    /// The PTZ capability of a camera (PTZ_CAP_TYPE) as the panels name it.
    /// </summary>
    public static partial class PTZ_CAP
    {
        public const PTZ_CAP_TYPE PTZ_CAP_NONE = PTZ_CAP_TYPE.NONE;
        public const PTZ_CAP_TYPE ALL = PTZ_CAP_TYPE.PTZ;
        public const PTZ_CAP_TYPE ALL_CAP = PTZ_CAP_TYPE.PTZ;
    }

    /// <summary>
    /// Result codes of the backup schedule requests, as RES_CODE values.
    /// </summary>
    public static partial class ErrorCode
    {
        public const RES_CODE ERR_OK = RES_CODE.NOERR;
        public const RES_CODE ERR_NO_SCHEDULED = RES_CODE.ERR_NO_SCHEDULED;
        public const RES_CODE ERR_IN_USE = RES_CODE.ERR_IN_USE;
    }

    /// <summary>
    /// How a device node names its cameras: "name (address)" or "second name (address)".
    /// </summary>
    public enum VIEWCAMERANAMEOFDEVICE
    {
        IP = 0,
        NAME_NO = 1,
    }
}
