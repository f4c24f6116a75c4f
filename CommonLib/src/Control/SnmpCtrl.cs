/*
 * Defines device monitoring payloads. SnmpInfo lists resource samples per device, and the NVR and
 * DVR variants hold lists of their own record types. DriveGroupInfo describes a storage group by
 * its physical and virtual disks. Only SnmpInfo and SnmpData are tagged for distribution and JSON.
 * Every Copy is a MemberwiseClone, so lists stay shared between a copy and its original.
 */
using System;
using System.Collections.Generic;
using CommonLib.Json;
using Newtonsoft.Json;

namespace CommonLib.Control
{
    [Serializable]
    public class SnmpInfo : BaseCommand
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SnmpDataList")]
        public List<SnmpData> m_lstSnmpData = new List<SnmpData>();

        public SnmpInfo Copy()
        {
            return (SnmpInfo)this.MemberwiseClone();
        }
    }
    [Serializable]
    public class NVRSnmpInfo : BaseCommand
    {
        /// <summary>
        /// NVRSnmpData and DVRSnmpData are separate types from SnmpData, so these lists cannot hold
        /// SnmpData records.
        /// </summary>
        public List<NVRSnmpData> m_lstNvrSnmpData = new List<NVRSnmpData>();
        public NVRSnmpInfo Copy()
        {
            return (NVRSnmpInfo)this.MemberwiseClone();
        }
    }
    [Serializable]
    public class DVRSnmpInfo : BaseCommand
    {
        public List<DVRSnmpData> m_lstDvrSnmpData = new List<DVRSnmpData>();
        public DVRSnmpInfo Copy()
        {
            return (DVRSnmpInfo)this.MemberwiseClone();
        }
    }
    [Serializable]
    public class SnmpData
    {
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Uuid")]
        public Guid m_Uuid;                         //device uuid
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ParentUuid")]
        public Guid m_ParentUuid;                   //mediaserver uuid
        /// <summary>
        /// The resource figures are doubles even where the comment gives bytes, so fractional
        /// values fit. The disk sizes further down use long instead.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Memory")]
        public double m_nMemory;                    // 사용 중인 Memory(Byte)
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Bps")]
        public double m_nBPS;                       // 사용 중인 Network Bandwidth(Byte)
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Cpu")]
        public double m_nCPU;                       // 사용 중인 CPU 점유율(%)
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Hdd")]
        public double m_nHDD;                       // 사용 중인 Hard 용량(Byte)
        /// <summary>
        /// Free and total together give the used share; for example, 40 GB free of 100 GB total
        /// means 60% used.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DiskFreeSize")]
        public long m_nDiskFreeSize;                // Free space of file system(Byte)
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("DiskTotalSize")]
        public long m_nDiskTotalSize;               // Total size of file system(Byte)
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Address")]
        public string m_strAddress = "";            // IP Address of device
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("Name")]
        public string m_sName;                      // Device name
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("NameEx")]
        public string m_sNameExt;                   // Device name extension, IPAddress
        /// <summary>
        /// Kept as a raw uint rather than the enum type, so codes the enum does not define pass
        /// through unchanged.
        /// </summary>
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("ResCode")]
        public uint m_nResCode;                     // Device Type. One of the values of the RES_CODE structure.
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("SubType")]
        public uint m_nSubType;                     // Device subtype. One of the values of the DEVICE_SUBTYPE structure.
        [MessageDistributor(MessageType.Command)]
        [JsonProperty("CreateTime")]
        public long m_nCreateTime;                  //장치 생성 시간 => 장치 삭제 시 한번만 메시지 전송하기 위해

        public SnmpData Copy()
        {
            return (SnmpData)this.MemberwiseClone();
        }
    }
    [Serializable]
    public class DriveGroupInfo : BaseCommand
    {
        public string m_strAddress = "";
        public string m_strModelName = "";
        public string m_strName = "";
        public List<PhysicalDiskInfo> m_lstPhysicalDiskInfo = new List<PhysicalDiskInfo>();
        public List<VirtualDiskInfo> m_lstVirtualDiskInfo = new List<VirtualDiskInfo>();

        /// <summary>
        /// The copy shares both disk lists with the original, so adding a disk to the copy's list
        /// adds it to the original's too.
        /// </summary>
        public DriveGroupInfo Copy()
        {
            return (DriveGroupInfo)this.MemberwiseClone();
        }
    }
    [Serializable]
    public class VirtualDiskInfo
    {
        public string m_strName;
        public int m_nStatus;
        public long m_nTotalSpace;
        /// <summary>
        /// Used and free are stored rather than derived from the total; nothing here keeps used
        /// plus free equal to the total.
        /// </summary>
        public long m_nUsedSpace;         // Used Size
        public long m_nFreeSpace;       // Free Size
        /// <summary>
        /// A whole-number percentage; for example, 30 used of 120 total would be stored as 25.
        /// </summary>
        public int m_nUsedRatio;    // Used(%)

        public VirtualDiskInfo Copy()
        {
            return (VirtualDiskInfo)this.MemberwiseClone();
        }
    }
    [Serializable]
    public class PhysicalDiskInfo
    {
        public int m_nStatus;
        /// <summary>
        /// Each physical disk is known only by its slot number and an int status.
        /// </summary>
        public int m_nSlotNumber;

        public PhysicalDiskInfo Copy()
        {
            return (PhysicalDiskInfo)this.MemberwiseClone();
        }
    }
}
