/*
 * Runs the Apply paths of the event, recording-server, archiving-schedule and camera-setup pages,
 * and checks both the message each page listens for and the state that is kept. The
 * recording-server tests put an ObjectList into b.m_RecordingServers.m_dicServer, keyed by the
 * recorder's Uuid, before LogIn. They then send through m_ConfigMan.RequestCall and call b.Pump
 * before reading the recorded lists. Each test reads the result twice, from the recorded message
 * and from m_Store or m_dicServer, so a change that is only echoed back and never kept fails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using Xunit;

namespace ConfigurationManager.Tests
{
    /// <summary>
    /// The event page's Apply, the recording-server page's record info and Apply, the archiving
    /// schedule page's list, choice and Assign and the camera setup page's Apply, with the calls and
    /// objects the pages send.
    /// </summary>
    public class PageApplyTests
    {
        /// <summary>
        /// The table is read first, so the Apply sends a full table with every built-in entry, not
        /// just the edited one.
        /// </summary>
        [Fact]
        public void EventPageApplyBringsTheTable()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstTable = b.Record("OnResEventTable");
                List<object> lstUpdate = b.Record("UpdateUnitList");
                // The page edits a copy of the table and sends it whole.
                b.m_ConfigMan.RequestCall(REQ_TYPE.GET_EVENT_TABLE, SUB_REQ_TYPE.NONE, (IEnumerable<BaseObj>)null);
                // The copy is edited and sent, not the recorded answer object.
                EventTable table = (EventTable)((EventTable)lstTable.Single()).Copy();
                EventInfo motion = table.Get(LOG_TYPE.MOTION_DETECT);
                // Only the priority changes, to 3, with the name set to Motion; every other
                // argument passes motion's own values back.
                table.Update(motion.m_nLogType, motion.m_nUseType, 3, motion.m_Color, "Motion", "", true, motion.m_strExtKey);
                b.Send(REQ_TYPE.SET_EVENT_TABLE, SUB_REQ_TYPE.NONE, table);

                // The Apply is answered on UpdateUnitList with one EventTable, not on
                // OnResEventTable.
                EventTable answer = (EventTable)((List<BaseObj>)lstUpdate.Single()).Single();
                Assert.Equal(3, answer.Get(LOG_TYPE.MOTION_DETECT).m_nPriority);
                Assert.Equal(3, b.m_Store.m_EventTable.Get(LOG_TYPE.MOTION_DETECT).m_nPriority);
            }
        }

        /// <summary>
        /// The record info is answered without Pump; the Apply under CM_RS goes through Pump before
        /// its SSL answer is read.
        /// </summary>
        [Fact]
        public void RecordingServerPageGetsRecordInfoAndAppliesSSL()
        {
            Recorder rs = new Recorder(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID, RECORDER_TYPE.XNS_MEDIASERVER) { Name = "RS", Status = ENTITY_STATUS.ONLINE };
            string strRs = rs.Uuid.ToString();
            using (BackEnd b = new BackEnd(rs))
            {
                // The ObjectList is seeded before LogIn, with SSL off (UseSSL 0) and MaxPreRec 5.
                b.m_RecordingServers.m_dicServer[rs.Uuid] = new ObjectList { DbGuid = strRs,
                    DiskInfo = new[] { new DiskInfo { DbParentGuid = strRs, DiskName = "D1" } },
                    RecordInfo = new[] { new RecordInfo { DbParentGuid = strRs, MaxPreRec = 5 } },
                    MsSSLCfg = new[] { new MsSSLCfg { UseSSL = 0 } } };
                b.LogIn();

                // The server chosen in the list: its record info.
                List<object> lstRecord = b.Record("GetMediaServerRecordInfo");
                // The recorder itself is the data, and its record info answers right away with the
                // seeded MaxPreRec of 5.
                b.Send(REQ_TYPE.CM_MS, SUB_REQ_TYPE.MS_ALL_GET_RECORD_INFO, rs);
                Assert.Equal(new object[] { strRs, 5u }, new object[] { ((RecordInfo)lstRecord.Single()).DbParentGuid, ((RecordInfo)lstRecord.Single()).MaxPreRec });

                // Apply, once its disks have come back: the record, disk and SSL settings.
                List<object> lstSSL = b.Record("UpdateRecordingServerSSLoption");
                // The same sub-type as the read above, but under CM_RS it applies settings; UseSSL
                // changes from 0 to 1.
                b.m_ConfigMan.RequestCall(REQ_TYPE.CM_RS, SUB_REQ_TYPE.MS_ALL_GET_RECORD_INFO, new ObjectList {
                    RecordInfo = new[] { new RecordInfo { DbParentGuid = strRs, MaxPreRec = 5 } },
                    DiskInfo = new[] { new DiskInfo { DbParentGuid = strRs, DiskName = "D1" } },
                    MsSSLCfg = new[] { new MsSSLCfg { UseSSL = 1 } } });
                b.Pump();
                ObjectList answer = (ObjectList)lstSSL.Single();
                // The ObjectList sent had no DbGuid, yet the answer carries the server's ID.
                Assert.Equal(new object[] { strRs, 1u }, new object[] { answer.DbGuid, answer.MsSSLCfg.Single().UseSSL });
                // The seeded configuration itself now holds UseSSL 1.
                Assert.Equal(1u, b.m_RecordingServers.m_dicServer[rs.Uuid].MsSSLCfg.Single().UseSSL);
            }
        }

        [Fact]
        public void ArchivingSchedulePageListsChoosesAndAssigns()
        {
            Recorder rs = new Recorder(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID, RECORDER_TYPE.XNS_MEDIASERVER) { Name = "RS", Status = ENTITY_STATUS.ONLINE };
            string strRs = rs.Uuid.ToString();
            // Three cameras; each seeded schedule starts with only the first one assigned.
            string[] arrCam = { Guid.NewGuid().ToString(), Guid.NewGuid().ToString(), Guid.NewGuid().ToString() };
            using (BackEnd b = new BackEnd(rs))
            {
                b.m_RecordingServers.m_dicServer[rs.Uuid] = new ObjectList { DbGuid = strRs,
                    MsCamera = arrCam.Select(cam => new MsCamera { DbGuid = cam, DbParentGuid = strRs }).ToArray(),
                    MsArchivingSchedule = new[] { "Day", "Night" }.Select(name => new MsArchivingSchedule { uid = Guid.NewGuid().ToString(), name = name, DbParentGuid = strRs,
                        MsArchivingCameraUid = new[] { new MsArchivingCameraUid { DbCamGuid = arrCam[0] } } }).ToArray() };
                b.LogIn();

                // Opening the page: the unit list, and from its handler the servers' ObjectLists.
                List<object> lstUnits = b.Record("GetUnitList");
                List<object> lstServers = b.Record("GetMediaServerInfoFromRepository");
                // Only the unit list is asked here; the empty assertion below checks that this
                // does not deliver the servers' ObjectLists.
                b.Send(REQ_TYPE.Get, SUB_REQ_TYPE.GetMediaServerInfoFromRepository);
                Assert.Contains((List<BaseObj>)lstUnits.Single(), obj => obj.Uuid == rs.Uuid);
                Assert.Empty(lstServers);
                // The server lists arrive only after this request and the Pump that follows; the
                // data is a plain object.
                b.m_ConfigMan.RequestCall(REQ_TYPE.Get, SUB_REQ_TYPE.GetMediaServerCameraList, new object());
                b.Pump();
                ObjectList server = ((List<ObjectList>)lstServers.Single()).Single();
                // The seeded server has two schedules (Day and Night) and three cameras.
                Assert.Equal(new[] { 2, 3 }, new[] { server.MsArchivingSchedule.Length, server.MsCamera.Length });

                // A schedule chosen: the server's schedules.
                List<object> lstSchedules = b.Record("GetArchivingSchedule");
                // The DbGuid chooses which server's schedules are sent back.
                b.m_ConfigMan.RequestCall(REQ_TYPE.Get, SUB_REQ_TYPE.GetArchivingScheduleCameraReg, new ObjectList { DbGuid = strRs });
                b.Pump();
                // Index 1 is Night, following the seeded order of Day and Night.
                MsArchivingSchedule night = ((ObjectList)lstSchedules.Single()).MsArchivingSchedule[1];

                // Assign: the schedule in the first of four slots with the second camera added.
                List<object> lstUpdate = b.Record("UpdateArchivingSchedule");
                // The existing first camera is kept and the second camera is appended, so the
                // schedule should end up with two.
                night.MsArchivingCameraUid = new[] { night.MsArchivingCameraUid[0], new MsArchivingCameraUid { DbCamGuid = arrCam[1] } };
                // The three null slots must be skipped: the answer below is read with Single, so
                // only Night may come back.
                b.m_ConfigMan.RequestCall(REQ_TYPE.Set, SUB_REQ_TYPE.GetArchivingScheduleCameraReg, new ObjectList { MsCamera = new[] { server.MsCamera[1] }, MsArchivingSchedule = new[] { night, null, null, null } });
                b.Pump();
                Assert.Equal(arrCam[1], ((ObjectList)lstUpdate.Single()).MsArchivingSchedule.Single().MsArchivingCameraUid[1].DbCamGuid);
                Assert.Equal(arrCam[1], b.m_RecordingServers.m_dicServer[rs.Uuid].MsArchivingSchedule[1].MsArchivingCameraUid[1].DbCamGuid);
            }
        }

        /// <summary>
        /// Only RetentionDays changes, from 7 to 30; the result is checked on OnResponse and in
        /// m_dicServer.
        /// </summary>
        [Fact]
        public void CameraSetupPageApplyIsHeldAndAnswered()
        {
            Recorder rs = new Recorder(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID, RECORDER_TYPE.XNS_MEDIASERVER) { Name = "RS", Status = ENTITY_STATUS.ONLINE };
            string strRs = rs.Uuid.ToString();
            using (BackEnd b = new BackEnd(rs))
            {
                b.m_RecordingServers.m_dicServer[rs.Uuid] = new ObjectList { DbGuid = strRs,
                    MsCamera = new[] { new MsCamera { DbGuid = Guid.NewGuid().ToString(), DbParentGuid = strRs, RetentionDays = 7 } } };
                b.LogIn();

                // The chosen server's cameras; Apply sends them with one setting changed.
                List<object> lstCameras = b.Record("GetMediaServerCameraList");
                List<object> lstResponse = b.Record("OnResponse");
                // The camera list for the recorder answers without Pump.
                b.Send(REQ_TYPE.Config, SUB_REQ_TYPE.GET_MS_CAM_LIST, rs);
                MsCamera cam = ((ObjectList)lstCameras.Single()).MsCamera.Single();
                cam.RetentionDays = 30;
                // The ObjectList carries only the edited camera and no server ID.
                b.m_ConfigMan.RequestCall(REQ_TYPE.GetSet, SUB_REQ_TYPE.SET_RECORDING_ARB_CONFIG, new ObjectList { MsCamera = new[] { cam } });
                b.Pump();
                // Here OnResponse records a bare RES_CODE, not a RequestObj as in the other tests.
                Assert.Equal(RES_CODE.SUCCESS, lstResponse.Single());
                Assert.Equal(30u, b.m_RecordingServers.m_dicServer[rs.Uuid].MsCamera.Single().RetentionDays);
            }
        }
    }
}
