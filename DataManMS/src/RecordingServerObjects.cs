namespace CommonLib
{
    /// <summary>
    /// What the configuration program reads of a recording server: its disks, its archiving
    /// schedules and the vendors of the devices it can register.
    /// </summary>
    public partial class ObjectList
    {
        public string DbGuid;
        public DiskInfo[] DiskInfo;
        public MsArchivingSchedule[] MsArchivingSchedule;
        public MsVendor[] MsVendor;
    }

    public partial class MsCamera
    {
        public string DbParentGuid;
        public string OID;
        /// <summary>
        /// The camera's place (from 1) in the server's camera list.
        /// </summary>
        public uint ActivateIndex;
        /// <summary>
        /// The disks the camera records to, one bit per drive (VNPE_DRIVE_INDEX).
        /// </summary>
        public uint Disk;

        /// <summary>
        /// How the camera records: on/off switches are 1 or 0, frame rates are frames per second,
        /// the MPEG frame types 0 (all frames) or 1 (key frames only), durations are seconds (0:
        /// off) and the retention is days (0: unlimited).
        /// </summary>
        public uint AudioRecording;
        public uint NormalMpegFrame;
        public uint NormalMjpegFps;
        public uint EventMpegFrame;
        public uint EventMjpegFps;
        public uint RetentionDays;
        public uint MotionPreRec;
        public uint MotionPostRec;
        public uint SensorPreRec;
        public uint SensorPostRec;
        public uint VAPreRec;
        public uint VAPostRec;
        public uint AudioPreRec;
        public uint AudioPostRec;
        public uint VideoLossPreRec;
        public uint EdgeStorageBackup;
        public uint RecordingEncryption;
        public uint EventRecordingProfile;
        /// <summary>
        /// 1 when the camera has audio, or video analytics.
        /// </summary>
        public uint HasAudio;
        public uint HasVA;
    }

    public partial class RecordInfo
    {
        public string DbParentGuid;
        public uint Type;
        /// <summary>
        /// The most seconds recorded before an event.
        /// </summary>
        public uint MaxPreRec;
    }

    public partial class SystemSettingInfo
    {
        /// <summary>
        /// 1: the server restarts itself every RestartDurationDay days at RestartDurationTime
        /// (seconds after midnight).
        /// </summary>
        public uint UseRestarting;
        public uint RestartDurationDay;
        public uint RestartDurationTime;
    }

    /// <summary>
    /// A disk of a recording server and its state.
    /// </summary>
    [System.Serializable]
    public class DiskInfo
    {
        public string DbParentGuid;
        public string DiskName;
        public uint DiskStatus;
        public string disk_id;
        public string disk_letter;
        public string vol_name;
        public byte control_disk;
        public uint state;

    }

    /// <summary>
    /// The disks of the recording server DbParentGuid.
    /// </summary>
    [System.Serializable]
    public class DiskInfoList
    {
        public string DbParentGuid;
        public DiskInfo[] DiskInfo;
    }

    /// <summary>
    /// A vendor of devices the recording server can register, and how it reaches them.
    /// </summary>
    [System.Serializable]
    public class MsVendor
    {
        public string VendorName;
        public string DeviceName;
        public int DeviceSpId;
        public string Ip;
        public string Url;
        public string DalberexDdns;
        public string QuavilorDdns;
        public uint SupportSUNAPI;
    }

    /// <summary>
    /// An archiving schedule of a recording server: its task and the cameras it copies.
    /// </summary>
    [System.Serializable]
    public class MsArchivingSchedule
    {
        public string uid;
        public string name;
        public string DbParentGuid;
        public MsArchivingTask[] MsArchivingTask;
        public MsArchivingCameraUid[] MsArchivingCameraUid;
    }

    [System.Serializable]
    public class MsArchivingTask
    {
        public string name;
        public string description;
        public uint archiving_type;
        public string target_disk;
    }

    [System.Serializable]
    public class MsArchivingCameraUid
    {
        public string DbCamGuid;
    }

    /// <summary>
    /// The kind of a recording server's disk.
    /// </summary>
    public enum CONTROL_DISK : byte
    {
        NONE,
        CONTROLDISK,
        MOBIE_CLIP_H_ROOT,
        MOBIE_CLIP_DAT,
        MOBIE_CLIP_TEMP,
    }

    public enum DriveState : uint
    {
        DRIVE_DISABLED,
        DRIVE_ENABLED,
    }
}

namespace DataManMS.Enumerations
{
    /// <summary>
    /// The state of a recording server's disk (DiskInfo.DiskStatus).
    /// </summary>
    public enum DISK_STATUS : uint
    {
        STORAGE_STATUS_OK,
        STORAGE_STATUS_WARNING,
        STORAGE_STATUS_CRITICAL,
        STORAGE_STATUS_DETACH,
        NOT_FORMAT,
        NEED_DEFRAG,
        VNDS_USEABLE,
        VNDS_CURRENT,
    }

    /// <summary>
    /// A drive by its letter, one bit each (MsCamera.Disk).
    /// </summary>
    [System.Flags]
    public enum VNPE_DRIVE_INDEX : uint
    {
        A = 1 << 0, B = 1 << 1, C = 1 << 2, D = 1 << 3, E = 1 << 4, F = 1 << 5, G = 1 << 6,
        H = 1 << 7, I = 1 << 8, J = 1 << 9, K = 1 << 10, L = 1 << 11, M = 1 << 12, N = 1 << 13,
        O = 1 << 14, P = 1 << 15, Q = 1 << 16, R = 1 << 17, S = 1 << 18, T = 1 << 19, U = 1 << 20,
        V = 1 << 21, W = 1 << 22, X = 1 << 23, Y = 1 << 24, Z = 1 << 25,
    }
}
