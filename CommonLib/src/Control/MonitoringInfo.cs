/*
 * Gathers monitoring snapshots. MonitoringInfoList holds MonitoringInfo entries, and each
 * MonitoringInfo records system status, CPU, memory and network figures with a time value, plus
 * lists of per-application, per-disk and per-camera detail. Every class has a Copy based on
 * MemberwiseClone.
 */
using System;
using System.Collections.Generic;

namespace CommonLib.Control
{
    [Serializable]
    public class MonitoringInfoList : BaseCommand
    {
        public List<MonitoringInfo> m_lstMonitoringInfo = new List<MonitoringInfo>();

        /// <summary>
        /// This is a shallow copy: the list object is shared, so both instances see the same
        /// MonitoringInfo entries and any that are added or removed.
        /// </summary>
        public MonitoringInfoList Copy()
        {
            return (MonitoringInfoList)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MonitoringInfo : BaseCommand
    {
        public ulong m_nStatus;
        public int m_nCpu;
        public ulong m_nOccurenceTime;
        public uint m_nTotalMenory;
        public uint m_nMenory;
        public double m_nNetworkBytesSent;
        public double m_nNetworkBytesReceived;
        public double m_nNetworkUsage;
        public ulong m_nChannelType;

        public List<MonitoringAppInfo> m_lstMonitoringAppInfo = new List<MonitoringAppInfo>();
        public List<MonitoringDiskInfo> m_lstMonitoringDiskInfo = new List<MonitoringDiskInfo>();
        public List<MonitoringCameraInfo> m_lstMonitoringCameraInfo = new List<MonitoringCameraInfo>();

        /// <summary>
        /// Only the top level is cloned and the three detail lists stay shared with the original.
        /// An independent snapshot needs new lists filled with each element's Copy.
        /// </summary>
        public MonitoringInfo Copy()
        {
            return (MonitoringInfo)this.MemberwiseClone();
        }
    }



    [Serializable]
    public class MonitoringAppInfo : BaseCommand
    {
        public int m_nCpu;
        public double m_nVirtualBytes;
        public double m_nWorkingSetPrivate;
        public string m_strName = "";

        public MonitoringAppInfo Copy()
        {
            return (MonitoringAppInfo)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MonitoringDiskInfo : BaseCommand
    {
        /// <summary>
        /// The space figures are uint, so no value above 4,294,967,295 can be stored; this code
        /// does not fix the unit.
        /// </summary>
        public uint m_nTotalSpace;
        public uint m_nFreeSpace;
        public uint m_nRsUseSpace;
        public uint m_nOtherUseSpace;
        public double m_nAvgDiskBytesRead;
        public double m_nAvgDiskBytesWrite;
        public double m_nAvgDiskReadQueueLength;
        public double m_nAvgDiskWriteQueueLength;
        public double m_nAvgDiskSecRead;
        public double m_nAvgDiskSecWrite;
        public string m_strName = "";

        public MonitoringDiskInfo Copy()
        {
            return (MonitoringDiskInfo)this.MemberwiseClone();
        }
    }

    [Serializable]
    public class MonitoringCameraInfo : BaseCommand
    {
        public ulong m_nStatus;
        /// <summary>
        /// Disk status uses the MONITORING_DISK_STATUS enum, while overall status is a raw ulong.
        /// </summary>
        public MONITORING_DISK_STATUS m_nDiskStatus;
        public int m_nRecordHeight;
        public int m_nRecordWidth;
        public int m_nRecordFramerate;
        public int m_nRecordBitrate;
        public int m_nRecAutodelDuration;
        public ulong m_nChannelType;

        public MonitoringCameraInfo Copy()
        {
            return (MonitoringCameraInfo)this.MemberwiseClone();
        }
    }
}
