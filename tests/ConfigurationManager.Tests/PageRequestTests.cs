/*
 * Sends the configuration pages' requests under the request and sub-request pairs each page uses,
 * and checks that they arrive under the message names the pages listen for. Several different
 * pairs have to land on the same message, so the tests loop over pairs and count the recorded
 * answers. The add, rename and delete tests reuse the unit returned by the add answer, so later
 * requests carry the Uuid the back end gave it. Each change is checked both in the recorded
 * message and in the store or through m_ConfigMan.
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
    /// The configuration pages' requests, under the names and with the objects each page sends,
    /// reach the back end's cases and bring back the message the page listens for.
    /// </summary>
    public class PageRequestTests
    {
        [Fact]
        public void PagesListTheStoresUnitsAndRecordingServers()
        {
            // The recorder has no status set; it only needs to show up in every unit-list answer.
            Recorder rs = new Recorder(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID, RECORDER_TYPE.XNS_MEDIASERVER) { Name = "RS" };
            using (BackEnd b = new BackEnd(rs))
            {
                b.LogIn();
                // Panorama, backup, presets, media-server list, camera to recording server,
                // recording-server cameras and external components.
                List<object> lstUnits = b.Record("GetUnitList");
                // Seven different request pairs must all answer on GetUnitList.
                foreach (Tuple<REQ_TYPE, SUB_REQ_TYPE> page in new[] { Tuple.Create(REQ_TYPE.CL_GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT),
                    Tuple.Create(REQ_TYPE.GET_LIST, SUB_REQ_TYPE.SORT_BY_NAME), Tuple.Create(REQ_TYPE.REQ_TYPE_READ, SUB_REQ_TYPE.SUB_UNIT_LIST),
                    Tuple.Create(REQ_TYPE.CM_MS, SUB_REQ_TYPE.GET_ALL_COMMON_OPTION), Tuple.Create(REQ_TYPE.QUERY, SUB_REQ_TYPE.RECORDER),
                    Tuple.Create(REQ_TYPE.Config, SUB_REQ_TYPE.GetUnitList), Tuple.Create(REQ_TYPE.CMD_IS, SUB_REQ_TYPE.CMD_IS_GET_INDEXMAN_XML) })
                    b.Send(page.Item1, page.Item2);
                // Exactly seven answers: each pair answers once, and none is silent or answers
                // twice.
                Assert.Equal(7, lstUnits.Count);
                Assert.All(lstUnits, units => Assert.Contains((List<BaseObj>)units, obj => obj.Uuid == rs.Uuid));

                // The recording servers' configurations the store holds.
                List<object> lstServers = b.Record("GetMediaServerInfoFromRepository");
                // Three different pairs must all answer on GetMediaServerInfoFromRepository; no
                // Pump is called, and m_dicServer is not seeded.
                b.m_ConfigMan.RequestCall(REQ_TYPE.CM_MS, SUB_REQ_TYPE.MS_GET_MS_LIST_FROM_REPOSITORY, new object());
                b.m_ConfigMan.RequestCall(REQ_TYPE.QUERY, SUB_REQ_TYPE.RS_CAMERA_LIST, new object());
                b.m_ConfigMan.RequestCall(REQ_TYPE.Config, SUB_REQ_TYPE.GetLocalMediaServerRecordInfo, new object());
                Assert.Equal(3, lstServers.Count);
            }
        }

        [Fact]
        public void PanoramaAndExternalComponentPagesAddRenameAndDelete()
        {
            Recorder pano = new Recorder(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID, RECORDER_TYPE.PANORAMA) { Name = "Panorama" };
            // No recorder type is given; the external sensor below is added under this recorder.
            Recorder ext = new Recorder(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID) { Name = "External" };
            using (BackEnd b = new BackEnd(pano, ext))
            {
                b.LogIn();
                List<object> lstAdd = b.Record("AddUnitList");
                List<object> lstUpdate = b.Record("UpdateUnitList");
                List<object> lstDelete = b.Record("DeleteUnitList");
                PanoramaCamera view = new PanoramaCamera(Guid.Empty, Guid.Empty) { ParentUuid = b.m_ConfigMan.GetPanoramaDevice().Uuid, ChannelSubType = CHANNEL_SUB_TYPE.PANO_VIEW_CAM };
                // The view must be named through GetNewName before it is added, as the panorama
                // page does; the add answer must keep that name.
                view.Name = b.m_ConfigMan.GetNewName(view);
                // Extension marks the sensor as an external component; its Guid.Empty ID is
                // replaced when it is added.
                Sensor input = new Sensor(Guid.Empty, ext.Uuid) { Name = "Input1", Extension = true };
                // Each tuple gives the add, update and delete request types, the shared sub-type
                // and the unit to send.
                foreach (Tuple<REQ_TYPE, REQ_TYPE, REQ_TYPE, SUB_REQ_TYPE, BaseUnit> page in new[] {
                    Tuple.Create(REQ_TYPE.CL_ADD_UNIT, REQ_TYPE.CL_UPDATE_UNIT, REQ_TYPE.CL_DELETE_UNIT, SUB_REQ_TYPE.CAMERA, (BaseUnit)view),
                    Tuple.Create(REQ_TYPE.CMD_ED, REQ_TYPE.CMD_ED_SET, REQ_TYPE.CMD_ED_DEL, SUB_REQ_TYPE.CMD_ED_SENSOR_INFO, (BaseUnit)input) })
                {
                    b.Send(page.Item1, page.Item4, page.Item5);
                    // Last is used because the recorded lists keep growing across both passes of
                    // the loop.
                    BaseUnit added = (BaseUnit)((List<BaseObj>)lstAdd.Last()).Single();
                    Assert.Equal(page.Item5.Name, added.Name);
                    // The unit from the add answer is renamed and sent, since it carries the Uuid
                    // the back end assigned.
                    added.Name = "Renamed";
                    b.Send(page.Item2, page.Item4, added);
                    Assert.Equal("Renamed", ((List<BaseObj>)lstUpdate.Last()).Single().Name);
                    // The store keys its objects by that assigned Uuid, and the rename must reach
                    // them.
                    Assert.Equal("Renamed", b.m_Store.m_dicObject[added.Uuid].Name);
                    b.Send(page.Item3, page.Item4, added);
                    Assert.Equal(added.Uuid, ((List<BaseObj>)lstDelete.Last()).Single().Uuid);
                    // After the delete, GetUnitWithUID returns null for the unit.
                    Assert.Null(b.m_ConfigMan.GetUnitWithUID(added.Uuid));
                }
            }
        }

        /// <summary>
        /// This test runs without LogIn.
        /// </summary>
        [Fact]
        public void BackupPageListsAndAssigns()
        {
            Guid recorder = Guid.NewGuid(), camera = Guid.NewGuid();
            using (BackEnd b = new BackEnd())
            {
                List<object> lstList = b.Record("GetBackupScheduleList");
                List<object> lstUpdate = b.Record("UpdateBackupScheduleList");
                // The backup option request is sent as the page does; its answer is not recorded.
                b.Send(REQ_TYPE.CONFIGURATION, SUB_REQ_TYPE.BACKUP_OPTION);
                // The job is added with only a name; Single below then requires the list to hold
                // this one job.
                b.Send(REQ_TYPE.ADD, SUB_REQ_TYPE.BACKUP, new SBBackupList { m_strBackupListName = "Night" });
                b.Send(REQ_TYPE.GET_LIST, SUB_REQ_TYPE.SCHEDULE_BACKUP);
                SBBackupList job = ((List<SBBackupList>)lstList.Single()).Single();

                // Assign: the job with only the new assignment.
                SBBackupList assign = new SBBackupList { m_nBackupListUID = job.m_nBackupListUID, m_strBackupListName = job.m_strBackupListName };
                // One assignment: one camera under one device, marked ASSIGN.
                assign.m_lstSBAssignTable.Add(new SBBackupList.SBAssignTable { m_nDeviceUID = recorder, m_nOperation = SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN, m_lstCHUID = { camera } });
                b.Send(REQ_TYPE.REQUEST_ASSIGN, SUB_REQ_TYPE.SCHEDULE_BACKUP, assign);
                // The update answer carries the job with exactly that single camera.
                Assert.Equal(camera, ((List<SBBackupList>)lstUpdate.Single()).Single().m_lstSBAssignTable.Single().m_lstCHUID.Single());
                b.Send(REQ_TYPE.GET_LIST, SUB_REQ_TYPE.SCHEDULE_BACKUP);
                // Reading the list again shows that the assignment was kept under the device.
                Assert.Equal(recorder, ((List<SBBackupList>)lstList.Last()).Single().m_lstSBAssignTable.Single().m_nDeviceUID);
            }
        }

        [Fact]
        public void EventPageAddsAndDeletesAnExternalEvent()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstTable = b.Record("OnResEventTable");
                List<object> lstUpdate = b.Record("UpdateUnitList");
                EventTable add = new EventTable();
                // An external event with a key; the delete below finds it again by that key.
                add.Add(new EventInfo { m_strName = "Door", m_bExternal = true, m_bEventAction = true, m_strExtKey = "DOOR1" });
                b.Send(REQ_TYPE.SET_EX_EVENT, SUB_REQ_TYPE.NONE, add);
                // The add answer on UpdateUnitList holds a table with only the new event.
                Assert.Equal("DOOR1", ((EventTable)((List<BaseObj>)lstUpdate.Single()).Single()).GetList().Single().m_strExtKey);
                b.m_ConfigMan.RequestCall(REQ_TYPE.GET_EVENT_TABLE, SUB_REQ_TYPE.NONE, (IEnumerable<BaseObj>)null);
                // The event is read back from the table answer, so the delete sends the instance
                // the back end returned.
                EventInfo door = ((EventTable)lstTable.Single()).GetList().Single(info => info.m_strExtKey == "DOOR1");
                Assert.True(door.m_bExternal);

                EventTable del = new EventTable();
                del.Add(door);
                b.Send(REQ_TYPE.DEL_EX_EVENT, SUB_REQ_TYPE.NONE, del);
                // The delete also answers on UpdateUnitList, giving two entries in total.
                Assert.Equal(2, lstUpdate.Count);
                Assert.IsType<EventTable>(((List<BaseObj>)lstUpdate.Last()).Single());
                b.m_ConfigMan.RequestCall(REQ_TYPE.GET_EVENT_TABLE, SUB_REQ_TYPE.NONE, (IEnumerable<BaseObj>)null);
                Assert.DoesNotContain(((EventTable)lstTable.Last()).GetList(), info => info.m_strExtKey == "DOOR1");
                // The event is gone both from the table answer and from the store.
                Assert.DoesNotContain(b.m_Store.m_EventTable.GetList(), info => info.m_strExtKey == "DOOR1");
            }
        }

        [Fact]
        public void FederationPageApprovesARequestAndSetsItsEvents()
        {
            // A request with no status set; Approved is set later by the Update.
            FederationSiteRequestInfo request = new FederationSiteRequestInfo { Uuid = Guid.NewGuid(), Name = "Branch", m_ip = "branch.example" };
            FederationEventInfo shared = new FederationEventInfo { Uuid = Guid.NewGuid(), fedevent_systemuuid = request.Uuid.ToString(), fedevent_code = (int)LOG_TYPE.MOTION_DETECTOR_EVENT, fedevent_status = 1 };
            using (BackEnd b = new BackEnd(request, shared))
            {
                b.LogIn();
                List<object> lstRequest = b.Record("GetFederationRequestList");
                List<object> lstEvent = b.Record("GetFederationEventList");
                List<object> lstResponse = b.Record("OnResponse");
                // Two Gets with no objects: the requests answer on GetFederationRequestList and
                // the events on GetFederationEventList.
                b.Send(REQ_TYPE.Get, SUB_REQ_TYPE.FEDERATION);
                b.Send(REQ_TYPE.Get, SUB_REQ_TYPE.FEDERATION_EVENT);
                FederationSiteRequestInfo site = (FederationSiteRequestInfo)((List<BaseObj>)lstRequest.Single()).Single();
                // The seeded address comes back unchanged.
                Assert.Equal("branch.example", site.m_ip);
                Assert.Equal(shared.fedevent_code, ((FederationEventInfo)((List<BaseObj>)lstEvent.Single()).Single()).fedevent_code);

                // Approve, then choose the events: the page's OnResponse tests these names.
                site.m_fedStatus = FederationStatus.Approved;
                b.Send(REQ_TYPE.Update, SUB_REQ_TYPE.FEDERATION, site);
                b.Send(REQ_TYPE.SET, SUB_REQ_TYPE.SET_FEDERATION_LOGLIST, new FederationEventInfo { fedevent_systemuuid = site.Uuid.ToString(), fedevent_code = (int)LOG_TYPE.POS_EVENT, fedevent_status = 1 });
                RequestObj[] arrAnswer = lstResponse.Cast<RequestObj>().ToArray();
                // The loglist answer comes back as FEDERATION_EVENT, not as the
                // SET_FEDERATION_LOGLIST it was sent under.
                Assert.Equal(new List<SUB_REQ_TYPE> { SUB_REQ_TYPE.FEDERATION, SUB_REQ_TYPE.FEDERATION_EVENT }, arrAnswer.Select(answer => answer.m_nSubCommand).ToList());
                // Both answers carry REQ_TYPE.Update, including the one sent as REQ_TYPE.SET.
                Assert.All(arrAnswer, answer => Assert.Equal(new object[] { REQ_TYPE.Update, RES_CODE.SUCCESS }, new object[] { answer.m_nCommand, answer.m_nResCode }));
                Assert.Equal(FederationStatus.Approved, ((FederationSiteRequestInfo)arrAnswer[0].m_lstData[0]).m_fedStatus);
                b.Send(REQ_TYPE.Get, SUB_REQ_TYPE.FEDERATION);
                // A fresh Get shows that the approval was kept, not just echoed in the answer.
                Assert.Equal(FederationStatus.Approved, ((FederationSiteRequestInfo)((List<BaseObj>)lstRequest.Last()).Single()).m_fedStatus);
            }
        }

        /// <summary>
        /// The cameras are read without Pump; the assignment and the Apply both go through
        /// RequestCall followed by Pump.
        /// </summary>
        [Fact]
        public void RecordingServerPagesAssignCamerasAndApplySettings()
        {
            Recorder rs = new Recorder(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID, RECORDER_TYPE.XNS_MEDIASERVER) { Name = "RS", Status = ENTITY_STATUS.ONLINE };
            string strRs = rs.Uuid.ToString();
            using (BackEnd b = new BackEnd(rs))
            {
                b.m_RecordingServers.m_dicServer[rs.Uuid] = new ObjectList { DbGuid = strRs,
                    DiskInfo = new[] { new DiskInfo { DbParentGuid = strRs, DiskName = "D1" }, new DiskInfo { DbParentGuid = strRs, DiskName = "D2" } },
                    MsCamera = new[] { new MsCamera { DbGuid = Guid.NewGuid().ToString(), DbParentGuid = strRs, ActivateIndex = 1 } },
                    RecordInfo = new[] { new RecordInfo { DbParentGuid = strRs, MaxPreRec = 5 } } };
                b.LogIn();

                // Camera to recording server: the server's cameras, then one assigned to disk C.
                List<object> lstCameras = b.Record("GetMediaServerCameraList");
                List<object> lstAssigned = b.Record("OnUpdateMSCameraInfo");
                // The recorder is the data; the answer holds its one seeded camera on
                // GetMediaServerCameraList.
                b.Send(REQ_TYPE.QUERY, SUB_REQ_TYPE.RS_MS_CAN_INFO_EACH, rs);
                MsCamera cam = ((ObjectList)lstCameras.Single()).MsCamera.Single();
                // The seeded Disk is unset, so after the OR it holds only the C bit, which the
                // check below compares against.
                cam.Disk |= (uint)DataManMS.Enumerations.VNPE_DRIVE_INDEX.C;
                b.m_ConfigMan.RequestCall(REQ_TYPE.UPDATE, SUB_REQ_TYPE.RS_MS_CAN_INFO, new ObjectList { MsCamera = new[] { cam } });
                b.Pump();
                // OnUpdateMSCameraInfo records an object array whose second element is the result
                // code.
                Assert.Equal(RES_CODE.SUCCESS, ((object[])lstAssigned.Single())[1]);
                Assert.Equal((uint)DataManMS.Enumerations.VNPE_DRIVE_INDEX.C, b.m_RecordingServers.m_dicServer[rs.Uuid].MsCamera.Single().Disk);

                // The recording-server list's Apply: each disk comes back, then the record settings.
                List<object> lstDisk = b.Record("OnUpdateRSDiskInfo");
                List<object> lstRecord = b.Record("GetMediaServerRecordInfo");
                // Two disks, D1 with status 2, and MaxPreRec changes from 5 to 10.
                b.m_ConfigMan.RequestCall(REQ_TYPE.CM_RS, SUB_REQ_TYPE.MS_REQUEST_SETTING, new ObjectList {
                    RecordInfo = new[] { new RecordInfo { DbParentGuid = strRs, MaxPreRec = 10 } },
                    DiskInfo = new[] { new DiskInfo { DbParentGuid = strRs, DiskName = "D1", DiskStatus = 2 }, new DiskInfo { DbParentGuid = strRs, DiskName = "D2" } } });
                b.Pump();
                // One OnUpdateRSDiskInfo answer per disk, in the order they were sent.
                Assert.Equal(new[] { "D1", "D2" }, lstDisk.Select(disk => ((DiskInfo)disk).DiskName));
                Assert.Equal(10u, ((RecordInfo)lstRecord.Single()).MaxPreRec);
                // The first seeded disk now holds the status 2 sent for D1.
                Assert.Equal(2u, b.m_RecordingServers.m_dicServer[rs.Uuid].DiskInfo[0].DiskStatus);
            }
        }
    }
}
