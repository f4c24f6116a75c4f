/*
 * Keeps status for one device and its children: CameraInfo rows with UUID, parent UUID, status and
 * type, and DiskInfo rows made of four HDD string lists. The constructor allocates both lists, and
 * GetMaxChannel and GetMaxDisk report their sizes. The layout is the same as DVRSnmpData.
 */
using System.Collections.Generic;
using System;
namespace CommonLib.Control
{
    /// <summary>
    /// NVR 산하 정보 리스트 관리하는 클래스
    /// </summary>
    [Serializable]
    public class NVRSnmpData
    {
        [Serializable]
        public class CameraInfo
        {
            public Guid m_Uuid;
            public Guid m_ParentUuid;
            public ulong m_nStatus;
            public ulong m_nType;
        };

        [Serializable]
        public class DiskInfo
        {
            public List<string> m_lstStrHDDCheck = new List<string>();
            public List<string> m_lstStrHDDTotalSize = new List<string>();
            public List<string> m_lstStrHDDFullStatus = new List<string>();
            public List<string> m_lstStrHDDFailStatus= new List<string>();
        };

        public Guid m_Uuid = Guid.Empty;
        public Guid m_ParentUuid;
        public ulong m_nChannelType;
        public List<CameraInfo> m_lstCameraInfo;
        public List<DiskInfo> m_lstDiskInfo;
        public string m_sName;
        public string m_sNameExt;
        public string m_strAddress = "";
        public int m_nDeviceStatus;
        public uint m_nSubType;
        public uint m_nResCode;

        public NVRSnmpData()
        {
            m_lstCameraInfo = new List<CameraInfo>();
            m_lstDiskInfo = new List<DiskInfo>();
        }

        /// <summary>
        /// MemberwiseClone shares both lists and every entry with the source, so editing a camera
        /// or disk through the copy changes the original.
        /// </summary>
        public NVRSnmpData Copy()
        {
            return (NVRSnmpData)this.MemberwiseClone();
        }

        /// <summary>
        /// 채널 개수
        /// </summary>
        public int GetMaxChannel() 
        {
            if (this.m_lstCameraInfo == null) return 0;

            return m_lstCameraInfo.Count;
        }

        /// <summary>
        /// 최대 디스크 개수
        /// </summary>
        public int GetMaxDisk() 
        {
            // Returns 0 if the public field was set to null. With two DiskInfo entries it returns
            // 2, a count rather than the highest disk index.
            if (this.m_lstDiskInfo == null) return 0;

            return m_lstDiskInfo.Count;
        }
    }
}
