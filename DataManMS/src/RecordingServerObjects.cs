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

        /// <summary>
        /// A copy through the XML form, so it shares nothing with this list.
        /// </summary>
        public T Copy<T>() where T : ObjectList
        {
            return XmlCopy.Of((T)this);
        }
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

        public MsCamera Copy()
        {
            return XmlCopy.Of(this);
        }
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
    public class DiskInfo
    {
        public string DbParentGuid;
        public string DiskName;
        public uint DiskStatus;
        public uint disk_id;
        public string disk_letter;
        public string vol_name;
        public byte control_disk;
        public uint state;

        public DiskInfo Copy()
        {
            return (DiskInfo)MemberwiseClone();
        }
    }

    /// <summary>
    /// The disks of the recording server DbParentGuid.
    /// </summary>
    public class DiskInfoList
    {
        public string DbParentGuid;
        public DiskInfo[] DiskInfo;
    }

    /// <summary>
    /// A vendor of devices the recording server can register, and how it reaches them.
    /// </summary>
    public class MsVendor
    {
        public string VendorName;
        public string DeviceName;
        public string DeviceSpId;
        public string Ip;
        public string Url;
        public string DalberexDdns;
        public string QuavilorDdns;
        public uint SupportSUNAPI;
    }

    /// <summary>
    /// An archiving schedule of a recording server: its task and the cameras it copies.
    /// </summary>
    public class MsArchivingSchedule
    {
        public uint uid;
        public string name;
        public string DbParentGuid;
        public MsArchivingTask[] MsArchivingTask;
        public MsArchivingCameraUid[] MsArchivingCameraUid;

        public MsArchivingSchedule Copy()
        {
            return XmlCopy.Of(this);
        }
    }

    public class MsArchivingTask
    {
        public string name;
        public string description;
        public uint archiving_type;
        public string target_disk;
    }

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

    /// <summary>
    /// Copies an XML object through its XML text.
    /// </summary>
    internal static class XmlCopy
    {
        public static T Of<T>(T obj)
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                serializer.Serialize(stream, obj);
                stream.Position = 0;
                return (T)serializer.Deserialize(stream);
            }
        }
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
