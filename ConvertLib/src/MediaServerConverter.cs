/*
 * Builds the objects of the recording-server protocol from the system's configs: a camera's
 * profile numbers, IP scan and IP install settings, a record schedule and holiday flags. Each
 * static method creates a new object and copies fields into it, with no shared state and no
 * required call order. The schedule and holiday conversions read the same list of schedule configs
 * and use only its ScheduleInfo entries.
 */
using System;
using System.Collections.Generic;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;

namespace ConvertLib
{
    /// <summary>
    /// Converts the system's objects into the XML objects of the recording-server protocol.
    /// </summary>
    public class MediaServerConverter
    {
        /// <summary>
        /// The camera's profile numbers per purpose; the reverse of what a recording server's
        /// dasher status writes back into the camera.
        /// </summary>
        public static MsCamera ConvertCameraMS(Camera camera)
        {
            MsCamera msCamera = new MsCamera();
            msCamera.DbGuid = camera.Uuid.ToString();
            // The five slots are filled independently, so if the camera maps two purposes to the
            // same profile number, that number appears in both.
            msCamera.LiveVideoSource1 = camera.GetVideoProfile(PROFILE_TYPE.PROFILE_HIGH);
            msCamera.LiveVideoSource2 = camera.GetVideoProfile(PROFILE_TYPE.PROFILE_MEDIUM);
            msCamera.MobileVideoSource = camera.GetVideoProfile(PROFILE_TYPE.PROFILE_LOW);
            msCamera.RecordVideoSource = camera.GetVideoProfile(PROFILE_TYPE.PROFILE_RECORD_1);
            msCamera.RecordVideoSource2 = camera.GetVideoProfile(PROFILE_TYPE.PROFILE_RECORD_2);
            return msCamera;
        }

        /// <summary>
        /// Only the wait time and the two ports are copied; every other AutoScan field keeps the
        /// value a new AutoScan has.
        /// </summary>
        public static AutoScan ConvDeviceIpScanMS(DeviceIpScan scan)
        {
            AutoScan autoScan = new AutoScan();
            autoScan.ScanWaitTime = scan.m_nScanWaitTime;
            autoScan.Port = scan.m_nPort;
            autoScan.HttpPort = scan.m_nHttpPort;
            return autoScan;
        }

        /// <summary>
        /// The address, mask, gateway, ports and password are copied as they are, with no format
        /// check.
        /// </summary>
        public static MsDeviceIpInstall ConvertMsDeviceIpInstall(DeviceIpInstall install)
        {
            MsDeviceIpInstall msInstall = new MsDeviceIpInstall();
            msInstall.MACAddress = install.m_strMACAddress;
            msInstall.IPAddress = install.m_strIPAddress;
            msInstall.SubnetMask = install.m_strSubnetMask;
            msInstall.Gateway = install.m_strGateway;
            msInstall.Port = install.m_nPort;
            msInstall.HttpPort = install.m_nHttpPort;
            msInstall.Password = install.m_strPassword;
            return msInstall;
        }

        /// <summary>
        /// A new server entry (UID 0). A slot whose time schedule is not in lstScheduleConfig
        /// is sent empty.
        /// </summary>
        public static MsSchedule ConvertSchedule(RecordSchedule schedule, List<BaseConfig> lstScheduleConfig)
        {
            MsSchedule msSchedule = new MsSchedule();
            msSchedule.GUID = schedule.Uuid.ToString();
            msSchedule.RevisionNumber = schedule.m_nRevisionNumber;
            msSchedule.MsUnit = new MsUnit();
            // The array has one entry per slot, so slot count and order match the schedule even
            // when a slot is blanked.
            msSchedule.ScheduleGUID = new string[schedule.m_nRecordScheduleGuidArray.Length];
            for (int i = 0; i < schedule.m_nRecordScheduleGuidArray.Length; i++)
            {
                Guid slotUuid = schedule.m_nRecordScheduleGuidArray[i];
                // The slot counts only if a ScheduleInfo has that Uuid; another config type with
                // the same Uuid does not. Example: slots [A, B] with only A a ScheduleInfo gives
                // [A as a string, ""].
                bool bKnown = lstScheduleConfig.Exists(cfg => cfg is ScheduleInfo && cfg.Uuid == slotUuid);
                msSchedule.ScheduleGUID[i] = bKnown ? slotUuid.ToString() : "";
            }
            return msSchedule;
        }

        /// <summary>
        /// One Holiday per ScheduleInfo in lstScheduleConfig; other configs are skipped.
        /// </summary>
        public static List<Holiday> ConvertHoliday(List<BaseConfig> lstScheduleConfig)
        {
            List<Holiday> lstHoliday = new List<Holiday>();
            foreach (BaseConfig cfg in lstScheduleConfig)
            {
                ScheduleInfo info = cfg as ScheduleInfo;
                if (info == null)
                    continue;

                Holiday holiday = new Holiday();
                holiday.GUID = info.Uuid.ToString();
                // The protocol carries the holiday switch as an unsigned 1 or 0.
                holiday.Use = info.m_bUseHolidaySchedule ? 1u : 0u;
                lstHoliday.Add(holiday);
            }
            return lstHoliday;
        }
    }
}
