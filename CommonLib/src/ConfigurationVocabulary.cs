using System;

namespace CommonLib
{
    /// <summary>
    /// The configuration program's fixed values.
    /// </summary>
    public static partial class DEF_VALUE
    {
        /// <summary>
        /// The management server's own entry, the parent of the top user groups.
        /// </summary>
        public static readonly Guid DEFAULT_MGMT_UID = new Guid("00000000-0000-0000-0000-000000000002");

        /// <summary>
        /// The administrators' user group, which may not be deleted.
        /// </summary>
        public static readonly Guid DEFAULT_USER_GROUP_UID = new Guid("00000000-0000-0000-0000-000000000003");

        /// <summary>
        /// The units a new system already has (its top site and its management server); a system
        /// with no more has no channel yet.
        /// </summary>
        public const int INIT_SM_UNIT_CNT = 2;
    }

    public static partial class INI_VALUE
    {
        /// <summary>
        /// 1: the device scan may import devices from an NIV/SMV recorder's DB.
        /// </summary>
        public static int CONFIG_CAN_LOAD_NIV_SMV_DB = 0;
        public static bool DISPLAY_IPS = false;
        public static bool SETUP_FPS_FRAMERATE = false;
    }

    public static partial class PTZ_CAP
    {
        public const PTZ_CAP_TYPE PTZ_CAP_AF = PTZ_CAP_TYPE.AF;
        public const PTZ_CAP_TYPE PTZ_CAP_DIGITAL_WDR = PTZ_CAP_TYPE.DIGITAL_WDR;
        public const PTZ_CAP_TYPE PTZ_CAP_HOME_POSITION = PTZ_CAP_TYPE.HOME_POSITION;
    }

    /// <summary>
    /// The federation results, as RES_CODE values.
    /// </summary>
    public static class RESPONSE
    {
        public const RES_CODE SUCCESS = RES_CODE.SUCCESS;
        public const RES_CODE FEDERATION_ADDCONSUMER_FAILED = RES_CODE.FEDERATION_ADDCONSUMER_FAILED;
        public const RES_CODE FEDERATION_ADD_SITE_FAILED = RES_CODE.FEDERATION_ADD_SITE_FAILED;
        public const RES_CODE FEDERATION_ALREADY_FEDERATED = RES_CODE.FEDERATION_ALREADY_FEDERATED;
        public const RES_CODE FEDERATION_CURRENT_SYSTEM_IP = RES_CODE.FEDERATION_CURRENT_SYSTEM_IP;
        public const RES_CODE FEDERATION_CYCLIC_DEPENDENCY = RES_CODE.FEDERATION_CYCLIC_DEPENDENCY;
        public const RES_CODE FEDERATION_DATA_PARSING_ERROR = RES_CODE.FEDERATION_DATA_PARSING_ERROR;
        public const RES_CODE FEDERATION_DATA_SAVE_FAILED = RES_CODE.FEDERATION_DATA_SAVE_FAILED;
        public const RES_CODE FEDERATION_DELETE_FAILED = RES_CODE.FEDERATION_DELETE_FAILED;
        public const RES_CODE FEDERATION_DELETE_SITE_FAILED = RES_CODE.FEDERATION_DELETE_SITE_FAILED;
        public const RES_CODE FEDERATION_DUPLICATE_SITE = RES_CODE.FEDERATION_DUPLICATE_SITE;
        public const RES_CODE FEDERATION_INVALID_FEDERATED_SITE_RESPONSE = RES_CODE.FEDERATION_INVALID_FEDERATED_SITE_RESPONSE;
        public const RES_CODE FEDERATION_JOB_CREATION_FAILED = RES_CODE.FEDERATION_JOB_CREATION_FAILED;
        public const RES_CODE FEDERATION_JOB_DUPLICATE = RES_CODE.FEDERATION_JOB_DUPLICATE;
        public const RES_CODE FEDERATION_JOB_FETCH_FAILED = RES_CODE.FEDERATION_JOB_FETCH_FAILED;
        public const RES_CODE FEDERATION_JOB_MODIFICATION_FAILED = RES_CODE.FEDERATION_JOB_MODIFICATION_FAILED;
        public const RES_CODE FEDERATION_NOT_DIRECTLY_FEDERATED = RES_CODE.FEDERATION_NOT_DIRECTLY_FEDERATED;
        public const RES_CODE FEDERATION_NO_SITE_INFO_AVAILABLE = RES_CODE.FEDERATION_NO_SITE_INFO_AVAILABLE;
        public const RES_CODE FEDERATION_SYNC_FAILED = RES_CODE.FEDERATION_SYNC_FAILED;
        public const RES_CODE FEDERATION_SYNC_JOB_ALREADY_ENABLED = RES_CODE.FEDERATION_SYNC_JOB_ALREADY_ENABLED;
        public const RES_CODE FEDERATION_SYNC_JOB_ALREADY_PAUSED = RES_CODE.FEDERATION_SYNC_JOB_ALREADY_PAUSED;
        public const RES_CODE FEDERATION_SYNC_JOB_IN_PROGRESS = RES_CODE.FEDERATION_SYNC_JOB_IN_PROGRESS;
        public const RES_CODE FEDERATION_UPDATE_SITE_FAILED = RES_CODE.FEDERATION_UPDATE_SITE_FAILED;
    }

    /// <summary>
    /// Requests to a camera's connection, sent as REQ_TYPE values.
    /// </summary>
    public enum CAMERA_REQ_TYPE
    {
        RES_STATUS = REQ_TYPE.RES_STATUS,
        UPDATE_CONN_STATUS_XMEYE = REQ_TYPE.UPDATE_CONN_STATUS_XMEYE,
        CHECK_MULTI_PASSWORD = REQ_TYPE.CHECK_MULTI_PASSWORD,
    }

    /// <summary>
    /// Sub requests of the camera connection requests, sent as SUB_REQ_TYPE values.
    /// </summary>
    public enum SUB_TYPE
    {
        ADD = SUB_REQ_TYPE.ADD,
        CHANGED = SUB_REQ_TYPE.CHANGED,
    }

    /// <summary>
    /// Whether a setting of a camera's image or focus may be set (a bit of its options).
    /// </summary>
    [Flags]
    public enum IMAGE_CAMERA_BACKLIGHT_ACTION
    {
        NONE = 0,
        SET = 0x1,
    }

    [Flags]
    public enum IMAGE_FOCUS_ACTION
    {
        NONE = 0,
        SET = 0x1,
    }

    /// <summary>
    /// The kinds of object in a legacy recorder's DB.
    /// </summary>
    public enum DEVICE_TYPE
    {
        DEVICE_TYPE_OBJ_RECORDER,
        DEVICE_TYPE_OBJ_ENCODER,
        DEVICE_TYPE_OBJ_DECODER,
        DEVICE_TYPE_CHANNEL_ENCODER,
        DEVICE_TYPE_OBJ_CAMERA,
        DEVICE_TYPE_OBJ_SENSOR,
        DEVICE_TYPE_OBJ_RELAY,
    }

    /// <summary>
    /// The legacy recorder whose DB devices are migrated from.
    /// </summary>
    public enum NvrType
    {
        NVR_TYPE_NIV,
        NVR_TYPE_NIV20,
    }

    [Flags]
    public enum NODE_STATUS : long
    {
        NONE = 0,
        CONNECTED = 0x1,
    }

    [Flags]
    public enum UNIT_STATUS : uint
    {
        NONE = 0,
        STATUS_ONLINE = 0x1,
    }

    [Flags]
    public enum UINT_CAP : ulong
    {
        NONE = 0,
        UNIT_CAP_PTZ = 0x1,
    }

    /// <summary>
    /// A log-in that takes over from a user already logged in.
    /// </summary>
    public enum RESPONSE_USER_TYPE
    {
        NORMAL_USER,
        PRIOR_USER,
    }

    /// <summary>
    /// The file format of a scheduled backup.
    /// </summary>
    public enum FILE_BACKUP_TYPE
    {
        NONE,
        EX,
    }

    /// <summary>
    /// What a video screen is used for.
    /// </summary>
    public enum SCREEN_TYPE
    {
        MAIN_VIEW,
        MAIN_CONFIG,
    }

    /// <summary>
    /// A federation request's state on this site.
    /// </summary>
    public enum FederationStatus
    {
        Pending,
        Approved,
        Rejected,
        Invalid,
        Failure,
    }
}
