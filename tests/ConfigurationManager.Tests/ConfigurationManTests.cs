/*
 * Runs the configuration manager end to end inside a BackEnd harness. Each test builds a BackEnd,
 * sometimes seeded with objects, logs in and sends requests through it. It then checks the
 * manager's queries, the harness's store, and the callback payloads gathered by the lists that
 * Record returns. The tests take each Record list before the Send or LogIn whose answer it checks,
 * and read it with Single or Last. A change made by another client is checked only after Pump or
 * PumpUntil has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using Microsoft.Win32;
using Xunit;

// The back end, its stand-ins and the DataCenter are process-wide, so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConfigurationManager.Tests
{
    /// <summary>
    /// The tests share no fields: each builds its own BackEnd, passing any seed objects to its
    /// constructor, and disposes it at the end of its using block.
    /// </summary>
    public class ConfigurationManTests
    {
        /// <summary>
        /// Builds a recorder with a new uuid under ParentUuid, named NVR and always given the same
        /// MAC address. So a second recorder made here differs only in uuid, which
        /// LocalStoreQueriesAndDefaultNames relies on when IsDuplicatedDevice reports it.
        /// </summary>
        static Recorder NewRecorder(Guid ParentUuid, RECORDER_TYPE nType = RECORDER_TYPE.RECORDER)
        {
            Recorder rec = new Recorder(Guid.NewGuid(), ParentUuid, nType) { Name = "NVR" };
            rec.NetInfo.m_strMacAddress = "00:16:6c:12:34:56";
            return rec;
        }

        [Fact]
        public void LogInFillsTheStoreAndLogOutEnds()
        {
            using (BackEnd b = new BackEnd())
            {
                // The log-in window is filled with the log-in saved in the local DB.
                string strDB = Path.Combine(Path.GetTempPath(), "config-test-db", "db.xml");
                // The DB path is written to the registry before XMLManager saves the log-in there,
                // so that saved pair is what OnGetLogInInfo receives after the SYSTEM_INFO
                // request.
                CommUtil.SetRegValueEx("COMMON", "DBFilePath", strDB);
                new XMLManager(strDB).InsertLogInInfo(new LogInInfo { m_strID = "admin", m_strPassword = "wrong" });
                List<object> lstSaved = b.Record("OnGetLogInInfo");
                b.Send(REQ_TYPE.GET, SUB_REQ_TYPE.SYSTEM_INFO);
                // ID and password are compared together; the saved password "wrong" is also the
                // one that fails the first log-in below.
                Assert.Equal(new[] { "admin", "wrong" }, new[] { ((LogInInfo)lstSaved.Single()).m_strID, ((LogInInfo)lstSaved.Single()).m_strPassword });

                // Refused: the code, the lock time and the failed log-ins the window shows.
                List<object> lstLogIn = b.Record("LogInRespone");
                b.LogIn("wrong");
                // With one wrong password the payload is the result code as an int, a lock time of
                // 0 and a failure count of 1; no user is logged in afterwards.
                Assert.Equal(new object[] { (int)RES_CODE.RES_ILLEGAL_AUTHENTICATION, 0, 1 }, (object[])lstLogIn.Single());
                Assert.Null(b.m_ConfigMan.GetLoginUser());

                // Accepted: the server's answer, then the loaded store's, after which the window
                // opens the main window.
                b.LogIn();
                Assert.Equal("admin", b.m_ConfigMan.GetLoginUser().Name);
                // Skip(1) drops the refusal's payload. The first code is expected boxed as an int
                // and the second as a RES_CODE, because object equality tells the two apart.
                Assert.Equal(new object[] { (int)RES_CODE.SUCCESS, RES_CODE.SUCCESS }, lstLogIn.Skip(1).Select(param => ((object[])param)[0]));
                // GetLoginInfo holds the password of the accepted log-in, 4321, not the "wrong"
                // one saved in the local DB.
                Assert.Equal("4321", b.m_ConfigMan.GetLoginInfo().m_strPassword);
                // The default site is among the units returned for the management unit once the
                // store is loaded.
                Assert.Contains(b.m_ConfigMan.GetUnitWithSubUnits(DEF_VALUE.DEFAULT_MGMT_UID), unit => unit.Uuid == DEF_VALUE.DEFAULT_SITE_UID);
                // The ID admin2 already exists in the loaded store, so the duplicate check reports
                // it.
                Assert.True(b.m_ConfigMan.IsDuplicateUserID("admin2"));

                // Another administrator changes this user: the server logs this session out.
                List<object> lstForced = b.Record("OnForceLogoutResponse");
                List<object> lstClose = b.Record("OnMainWindowCloseByLogoutResponse");
                // The update comes from a second client, so this session's callbacks are checked
                // only after Pump has run.
                new OtherClient(b).Send(REQ_TYPE.UPDATE, b.m_ConfigMan.GetLoginUser());
                b.Pump();
                // The forced-logout event's first data item is a User whose user name is admin2,
                // and the main window is closed exactly once.
                Assert.Equal("admin2", ((User)((EventObj)lstForced.Single()).m_lstData[0]).m_strUserName);
                Assert.Single(lstClose);

                // Logged in again, the user changes its own account and logs out.
                List<object> lstLogOut = b.Record("OnLogoutResponse");
                b.LogIn();
                // Updating its own account through SUB_REQ_TYPE.USER yields USER_INFO_CHANGED as
                // the only OnLogoutResponse payload; the users page's REQ_COMM_PUT path does the
                // same.
                b.Send(REQ_TYPE.UPDATE, SUB_REQ_TYPE.USER, b.m_ConfigMan.GetLoginUser());
                Assert.Equal(RES_CODE.USER_INFO_CHANGED, lstLogOut.Single());
            }
        }

        [Fact]
        public void ConfigurationIsAddedUpdatedAndDeletedAfterTheChecks()
        {
            using (BackEnd b = new BackEnd())
            {
                // Logging in first loads the store that the later ADD, UPDATE and DELETE requests
                // change.
                b.LogIn();
                Recorder rec = NewRecorder(DEF_VALUE.DEFAULT_SITE_UID);
                Camera cam1 = new Camera(Guid.NewGuid(), rec.Uuid) { Name = "Camera1", m_strShortCut = "7" };
                Camera cam2 = new Camera(Guid.NewGuid(), rec.Uuid) { Name = "Camera2" };
                UserGroup group = new UserGroup(Guid.NewGuid(), DEF_VALUE.DEFAULT_MGMT_UID) { Name = "Guards" };
                User user = new User(Guid.NewGuid(), group.Uuid) { Name = "guard", m_strPassword = "Gu4rd#Night" };
                Layout layout = new Layout(Guid.NewGuid(), Guid.Empty) { Name = "Layout1" };
                // One ADD with SUB_REQ_TYPE.NONE carries four objects of different types in a
                // single list.
                b.Send(REQ_TYPE.ADD, SUB_REQ_TYPE.NONE, new Site(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID) { Name = "Floor1" }, layout,
                    new EventActionTable(Guid.NewGuid(), Guid.Empty), new ScheduleInfo(Guid.NewGuid(), Guid.Empty));
                // The recorder is listed before the two cameras whose ParentUuid it is; cam1
                // already holds shortcut 7.
                b.Send(REQ_TYPE.ADD, SUB_REQ_TYPE.DEVICE, rec, cam1, cam2);
                // The group is added before the user whose ParentUuid it is.
                b.Send(REQ_TYPE.ADD, SUB_REQ_TYPE.RES_USER_GROUP, group);

                // The user screen's checks: a free ID, a strong password, then the server's own.
                Assert.False(b.m_ConfigMan.IsDuplicateUserID("guard"));
                // "guard" fails the strength check, while the user's password "Gu4rd#Night" passes
                // it.
                Assert.NotEqual(SecurityManager.PasswordStrength.OK, SecurityManager.CheckPasswordStrength("guard"));
                Assert.Equal(SecurityManager.PasswordStrength.OK, SecurityManager.CheckPasswordStrength(user.m_strPassword));
                b.Send(REQ_TYPE.ADD, SUB_REQ_TYPE.USER, user);
                Assert.True(b.m_ConfigMan.IsDuplicateUserID("guard"));
                // The same ID under a new uuid is refused, so nothing is stored under the twin's
                // uuid.
                User twin = new User(Guid.NewGuid(), group.Uuid) { Name = "guard" };
                b.Send(REQ_TYPE.ADD, SUB_REQ_TYPE.USER, twin);
                Assert.Null(b.m_ConfigMan.GetConfigWithUID(twin.Uuid));

                // The device screens' checks, and the camera shortcut the back end checks itself.
                Assert.True(CMCommUtil.IsValidIP("10.0.0.7") && CMCommUtil.IsValidMAC(rec.NetInfo.m_strMacAddress));
                // An octet of 300 makes the IP invalid, and a MAC of only three groups is
                // rejected.
                Assert.False(CMCommUtil.IsValidIP("10.0.0.300") || CMCommUtil.IsValidMAC("00:16:6c"));
                List<object> lstResponse = b.Record("OnResponse");
                // Shortcut 7 already belongs to cam1. The update is answered with
                // DUPLICATE_SHORTCUT, and the stored cam2 keeps its empty shortcut, not the "7"
                // set on the local object.
                cam2.m_strShortCut = "7";
                b.Send(REQ_TYPE.UPDATE, SUB_REQ_TYPE.CAMERA, cam2);
                Assert.Equal(RES_CODE.DUPLICATE_SHORTCUT, ((RequestObj)lstResponse.Single()).m_nResCode);
                Assert.Equal("", ((Camera)b.m_Store.m_dicObject[cam2.Uuid]).m_strShortCut);

                layout.Name = "Entrance";
                // A layout rename sent as UPDATE with SUB_REQ_TYPE.NONE can be read back through
                // GetConfigWithUID.
                b.Send(REQ_TYPE.UPDATE, SUB_REQ_TYPE.NONE, layout);
                Assert.Equal("Entrance", b.m_ConfigMan.GetConfigWithUID(layout.Uuid).Name);
                // Deleting the recorder also removes both of its cameras, from the manager's units
                // and from the store's dictionary.
                b.Send(REQ_TYPE.DELETE, SUB_REQ_TYPE.DEVICE, rec);
                Assert.Null(b.m_ConfigMan.GetUnitWithUID(cam1.Uuid));
                Assert.False(b.m_Store.m_dicObject.ContainsKey(rec.Uuid) || b.m_Store.m_dicObject.ContainsKey(cam1.Uuid) || b.m_Store.m_dicObject.ContainsKey(cam2.Uuid));
            }
        }

        [Fact]
        public void ServerPushesKeepTheStoreInStep()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                // Each ADD, UPDATE and DELETE from the other client is followed by Pump before the
                // manager is checked; a name change from NVR to NVR-B shows the update arrived.
                OtherClient other = new OtherClient(b);
                Recorder rec = NewRecorder(DEF_VALUE.DEFAULT_SITE_UID);
                other.Send(REQ_TYPE.ADD, rec);
                b.Pump();
                Assert.Equal("NVR", b.m_ConfigMan.GetUnitWithUID(rec.Uuid).Name);

                rec.Name = "NVR-B";
                other.Send(REQ_TYPE.UPDATE, rec);
                b.Pump();
                Assert.Equal("NVR-B", b.m_ConfigMan.GetUnitWithUID(rec.Uuid).Name);

                other.Send(REQ_TYPE.DELETE, rec);
                b.Pump();
                Assert.Null(b.m_ConfigMan.GetUnitWithUID(rec.Uuid));
            }
        }

        [Fact]
        public void ScheduledBackupListsOptionsAndStatus()
        {
            using (BackEnd b = new BackEnd())
            {
                List<object> lstList = b.Record("GetBackupScheduleList");
                List<object> lstStatus = b.Record("GetBackupStatus");
                // The option configuration and the first GET come before the job exists; the list
                // they bring is not checked.
                b.Send(REQ_TYPE.CONFIGURATION, SUB_REQ_TYPE.BACKUP_OPTION);
                b.Send(REQ_TYPE.GET, SUB_REQ_TYPE.BACKUP);
                SBBackupList job = new SBBackupList { m_strBackupListName = "Night", m_bUse = true };
                job.m_lstSBAssignTable.Add(new SBBackupList.SBAssignTable { m_nDeviceUID = Guid.NewGuid(), m_strMACAddress = "00:16:6c:12:34:56", m_lstCHUID = { Guid.NewGuid() } });
                b.Send(REQ_TYPE.ADD, SUB_REQ_TYPE.BACKUP, job);

                // The list is read back from the XML file; the options go to theirs and make the
                // scheduler run the list.
                b.Send(REQ_TYPE.GET, SUB_REQ_TYPE.BACKUP);
                // Last() is the answer to the second GET, which follows the ADD. It holds exactly
                // one job, named Night.
                Assert.Equal("Night", ((List<SBBackupList>)lstList.Last()).Single().m_strBackupListName);
                b.Send(REQ_TYPE.UPDATE, SUB_REQ_TYPE.BACKUP_OPTION, new SBOption());

                // The status list is read only after PumpUntil(lstStatus). Its single row shows
                // the list name, the assign table's MAC in the camera-name column and the status
                // Scheduled.
                b.Send(REQ_TYPE.GET, SUB_REQ_TYPE.BACKUP_STATUS_START, new SystemInfo { m_bViewCamName2 = true });
                b.PumpUntil(lstStatus);
                SBStatusList row = (SBStatusList)((List<BaseObj>)lstStatus.Single()).Single();
                Assert.Equal(new[] { "Night", "00:16:6c:12:34:56", "Scheduled" }, new[] { row.m_strListName, row.m_strCameraName, row.m_strStatus });
            }
        }

        [Fact]
        public void LocalStoreQueriesAndDefaultNames()
        {
            Recorder rec = NewRecorder(DEF_VALUE.DEFAULT_SITE_UID);
            using (BackEnd b = new BackEnd(rec, new Camera(Guid.NewGuid(), rec.Uuid) { Name = "Camera12" },
                new Camera(Guid.NewGuid(), rec.Uuid) { Name = "Camera3" }, new Layout(Guid.NewGuid(), Guid.Empty) { Name = "Layout4" }))
            {
                b.LogIn();
                // Camera12 and Camera3 already exist under rec, so the next name is Camera13: it
                // follows the highest number in use (12 + 1), not the count of cameras (which
                // would give 3).
                Assert.Equal("Camera13", b.m_ConfigMan.GetChildNewName(rec, new Camera(Guid.NewGuid(), rec.Uuid)));
                Assert.Equal("Layout5", b.m_ConfigMan.GetNewName(new Layout(Guid.NewGuid(), Guid.Empty)));
                // The count includes rec itself: 1 recorder + 2 cameras = 3.
                Assert.Equal(3, b.m_ConfigMan.GetUnitWithSubUnits(rec.Uuid).Count);
                // A second recorder from NewRecorder has the same name and MAC but a new uuid, and
                // is reported as a duplicate.
                Assert.True(b.m_ConfigMan.IsDuplicatedDevice(NewRecorder(DEF_VALUE.DEFAULT_SITE_UID)));

                List<object> lstUnits = b.Record("GetUnitList");
                b.Send(REQ_TYPE.GET, SUB_REQ_TYPE.SEARCH_UNIT);
                Assert.Contains((List<BaseObj>)lstUnits.Single(), obj => obj.Uuid == rec.Uuid);
            }
        }

        [Fact]
        public void AFederationSiteAddedAgainIsReplacedAndItsDeleteDeletesOnlyItsUnits()
        {
            FederationSiteInfo fed = new FederationSiteInfo(Guid.NewGuid(), DEF_VALUE.DEFAULT_MGMT_UID);
            // The site belongs to the federation through SystemGuid, and fedRec sits under that
            // site; localRec, under the default site, is outside it.
            Site site = new Site(Guid.NewGuid(), DEF_VALUE.DEFAULT_MGMT_UID) { SystemGuid = fed.Uuid };
            Recorder fedRec = NewRecorder(site.Uuid);
            Recorder localRec = NewRecorder(DEF_VALUE.DEFAULT_SITE_UID);
            using (BackEnd b = new BackEnd(fed, site, fedRec, localRec))
            {
                b.LogIn();
                fed.Name = "Branch";
                // Adding fed again with the same uuid replaces the stored object, so its new name,
                // Branch, is read back.
                b.Send(REQ_TYPE.ADD, SUB_REQ_TYPE.NONE, fed);
                Assert.Equal("Branch", b.m_ConfigMan.GetConfigWithUID(fed.Uuid).Name);

                // A FEDERATION_UNIT delete removes the recorder under the federation's site and
                // leaves the local recorder.
                b.Send(REQ_TYPE.DELETE, SUB_REQ_TYPE.FEDERATION_UNIT, fed);
                Assert.Null(b.m_ConfigMan.GetUnitWithUID(fedRec.Uuid));
                Assert.NotNull(b.m_ConfigMan.GetUnitWithUID(localRec.Uuid));
            }
        }

        [Fact]
        public void TheStoreLoadsPastAConfigurationWithNoIdAndMovesRecordersToAnotherGateway()
        {
            MediaGateway gw1 = new MediaGateway(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID);
            MediaGateway gw2 = new MediaGateway(Guid.NewGuid(), DEF_VALUE.DEFAULT_SITE_UID);
            Recorder rec1 = NewRecorder(gw1.Uuid), rec2 = NewRecorder(gw1.Uuid);
            Layout layout = new Layout(Guid.NewGuid(), DEF_VALUE.DEFAULT_MGMT_UID);
            // The first seed layout has Guid.Empty as its uuid; the check below shows that objects
            // after it, such as layout, are still loaded.
            using (BackEnd b = new BackEnd(new Layout(Guid.Empty, DEF_VALUE.DEFAULT_MGMT_UID), layout, gw1, gw2, rec1, rec2))
            {
                b.LogIn();
                Assert.NotNull(b.m_ConfigMan.GetConfigWithUID(layout.Uuid));

                ChangeMediagatewayInfo info = new ChangeMediagatewayInfo { m_NewMediagatewayUuid = gw2.Uuid };
                foreach (Recorder rec in new[] { rec1, rec2 })
                    info.ltDevice.Add(new ChangeMediagatewayInfo.DeviceInfo { m_DeviceUuid = rec.Uuid, m_OldMediagatewayUuid = gw1.Uuid });
                // A successful CHANGE_MG_INFO answer is handed straight to OnResponse, and Pump
                // runs before the gateways are checked.
                RequestObj ResObj = new RequestObj(REQ_TYPE.CHANGE_MG_INFO) { m_nResCode = RES_CODE.SUCCESS };
                ResObj.m_lstData.Add(info);
                b.m_ConfigMan.OnResponse(ResObj);
                b.Pump();
                // Order counts here: gw1 is left with only itself, and gw2 lists itself, then
                // rec1, then rec2.
                Assert.Equal(new[] { gw1.Uuid }, b.m_ConfigMan.GetUnitWithSubUnits(gw1.Uuid).Select(unit => unit.Uuid));
                Assert.Equal(new[] { gw2.Uuid, rec1.Uuid, rec2.Uuid }, b.m_ConfigMan.GetUnitWithSubUnits(gw2.Uuid).Select(unit => unit.Uuid));
            }
        }

        [Fact]
        public void RecordingServerConfigurationThroughReqMs()
        {
            Recorder rs = NewRecorder(DEF_VALUE.DEFAULT_SITE_UID, RECORDER_TYPE.XNS_MEDIASERVER);
            rs.Status = ENTITY_STATUS.ONLINE;
            string strRs = rs.Uuid.ToString();
            using (BackEnd b = new BackEnd(rs))
            {
                // The online server's two disks are placed before LogIn, so after the fetch
                // GetMSObjectList holds one ObjectList with both disks.
                b.m_RecordingServers.m_dicServer[rs.Uuid] = new ObjectList { DbGuid = strRs,
                    DiskInfo = new[] { new DiskInfo { DbParentGuid = strRs, DiskName = "D1" }, new DiskInfo { DbParentGuid = strRs, DiskName = "D2" } } };
                // The online recording server's configuration is fetched after GET ALL.
                b.LogIn();
                Assert.Equal(2, b.m_ConfigMan.GetMSObjectList(rs.Uuid).Single().DiskInfo.Length);

                List<object> lstDisk = b.Record("GetMediaServerDiskInfo");
                b.Send(REQ_TYPE.GET, SUB_REQ_TYPE.MEDIASERVER_DISK_INFO, rs);
                // The disk-info answer lists the disks by name in stored order, D1 then D2.
                Assert.Equal(new[] { "D1", "D2" }, ((DiskInfoList)lstDisk.Single()).DiskInfo.Select(disk => disk.DiskName));

                // The cast to object picks the object overload of RequestCall. After Pump, status
                // 2 for D2 shows in the server's entry and in the manager's copy.
                b.m_ConfigMan.RequestCall(REQ_TYPE.UPDATE, SUB_REQ_TYPE.MEDIASERVER_DISK_INFO, (object)new DiskInfo { DbParentGuid = strRs, DiskName = "D2", DiskStatus = 2 });
                b.Pump();
                Assert.Equal(2u, b.m_RecordingServers.m_dicServer[rs.Uuid].DiskInfo[1].DiskStatus);
                Assert.Equal(2u, b.m_ConfigMan.GetMSObjectList(rs.Uuid).Single().DiskInfo[1].DiskStatus);
            }
        }

        [Fact]
        public void LayoutsAreAssignedToUserGroups()
        {
            // There are three groups: the server gives the first two the layout group before
            // log-in, and the third gets it through the Assign request below.
            UserGroup[] arrGroup = Enumerable.Range(0, 3).Select(i => new UserGroup(Guid.NewGuid(), DEF_VALUE.DEFAULT_MGMT_UID)).ToArray();
            Layout layoutGroup = new Layout(Guid.NewGuid(), DEF_VALUE.DEFAULT_MGMT_UID);
            Layout layout = new Layout(Guid.NewGuid(), layoutGroup.Uuid);
            using (BackEnd b = new BackEnd(arrGroup.Concat(new BaseObj[] { layoutGroup, layout }).ToArray()))
            {
                // The server has the layout group assigned to the first two groups; the log-in
                // brings each group's layout table.
                foreach (UserGroup group in arrGroup.Take(2))
                    b.m_Store.m_dicLayoutAssign[group.Uuid] = new Dictionary<Guid, Guid> { { layoutGroup.Uuid, DEF_VALUE.DEFAULT_MGMT_UID } };
                b.LogIn();

                // The Map / Layout Assignment page: the layouts for its left tree; the user groups
                // with their site and layout tables for its right tree and the system's site table
                // from the DataCenter.
                List<object> lstUnits = b.Record("GetUnitList");
                b.Send(REQ_TYPE.GET, SUB_REQ_TYPE.W_USER_GROUP_W_LAYOUT_TABLE);
                // Subset is called with the answer first, so the three groups, the layout group
                // and the layout must all be in the answer, which may hold more.
                Assert.Subset(new HashSet<Guid>(((List<BaseObj>)lstUnits.Single()).Select(obj => obj.Uuid)), new HashSet<Guid>(arrGroup.Select(group => group.Uuid).Concat(new[] { layoutGroup.Uuid, layout.Uuid })));
                DataCenter dataCenter = DataCenter.GetInstance();
                Assert.All(arrGroup, group =>
                {
                    Assert.Contains(dataCenter.GetConfigList(CONFIGURATION_TYPE.UserGroup), config => config.Uuid == group.Uuid);
                    Assert.NotNull(dataCenter.GetSiteTable(group.Uuid));
                });
                Assert.NotNull(dataCenter.GetSiteTable(DEF_VALUE.DEFAULT_SITE_UID).GetNode(DEF_VALUE.DEFAULT_SITE_UID));
                // Group 0's layout table has the layout group as a node whose parent is the
                // management unit, as seeded in m_dicLayoutAssign.
                Assert.Equal(DEF_VALUE.DEFAULT_MGMT_UID, dataCenter.GetLayoutList(arrGroup[0].Uuid).GetNode(layoutGroup.Uuid).m_parentUuid);

                // Its Assign command with the layout group chosen for the third user group; the
                // server keeps it, and the next log-in brings it.
                LayoutTableInfo assign = new LayoutTableInfo { Operation = LayoutTableInfo.OPERATION.Add, Uuid = arrGroup[2].Uuid };
                assign.LayoutAssignList.Add(new LayoutTableInfo.LayoutAssignInfo { NodeGuid = layoutGroup.Uuid, ParentNodeGuid = DEF_VALUE.DEFAULT_MGMT_UID });
                // The new assignment is checked only after a second LogIn has brought the tables
                // again.
                b.Send(REQ_TYPE.ADD, SUB_REQ_TYPE.W_LAYOUT_TABLE_INFO, assign);
                b.LogIn();
                Assert.NotNull(dataCenter.GetLayoutList(arrGroup[2].Uuid).GetNode(layoutGroup.Uuid));

                List<object> lstAnswer = b.Record("UpdateUnitList");
                b.Send(REQ_TYPE.LAYOUT_USERGROUP_ASSIGN, SUB_REQ_TYPE.NONE, layout);
                // Assigning the layout gives one UpdateUnitList answer per user group, each with a
                // single LayoutTableInfo. Both uuid lists are sorted, so the order of the answers
                // is not checked.
                List<LayoutTableInfo> lstInfo = lstAnswer.Select(answer => (LayoutTableInfo)((List<BaseObj>)answer).Single()).ToList();
                Assert.Equal(arrGroup.Select(group => group.Uuid).OrderBy(uuid => uuid), lstInfo.Select(info => info.Uuid).OrderBy(uuid => uuid));
                Assert.All(lstInfo, info => Assert.Equal(layout.Uuid, info.LayoutAssignList.Single().NodeGuid));
                // In the store, the third group's table now maps the layout to the layout group,
                // its parent node.
                Assert.Equal(layoutGroup.Uuid, b.m_Store.m_dicLayoutAssign[arrGroup[2].Uuid][layout.Uuid]);
            }
        }

        /// <summary>
        /// Reads the only object of the latest answer in a recorded list, so each call checks the
        /// answer to the request just sent even when earlier answers are still in the list.
        /// </summary>
        static BaseObj Single(List<object> lstPayload)
        {
            return ((List<BaseObj>)lstPayload.Last()).Single();
        }

        [Fact]
        public void TheUsersPageAddsRenamesAndDeletesUnderItsOwnNames()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstGet = b.Record("GetUnitList"), lstAdd = b.Record("AddUnitList");
                List<object> lstUpdate = b.Record("UpdateUnitList"), lstDelete = b.Record("DeleteUnitList");
                b.Send(REQ_TYPE.REQ_COMM_SUB, SUB_REQ_TYPE.RES_USER_LIST);
                // The user list answer includes the default user group.
                Assert.Contains((List<BaseObj>)lstGet.Single(), obj => obj.Uuid == DEF_VALUE.DEFAULT_USER_GROUP_UID);

                // As AddUserGroupExecute and RegisterExecute build them, with no ID.
                UserGroup group = new UserGroup(Guid.Empty, Guid.Empty) { ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID, m_nPermission = USER_CAP.VIEW_LIVE };
                group.Name = b.m_ConfigMan.GetNewName(group);
                b.Send(REQ_TYPE.REQ_COMM_POST, SUB_REQ_TYPE.RES_USER_GROUP, group);
                // The group was sent with an empty uuid; its uuid is taken from the AddUnitList
                // answer, and each user below is then sent with that uuid as its parent.
                Guid GroupUuid = Single(lstAdd).Uuid;
                List<Guid> lstUser = new List<Guid>();
                foreach (string strName in new[] { "guard1", "guard2" })
                {
                    b.Send(REQ_TYPE.REQ_COMM_POST, SUB_REQ_TYPE.RES_USER, new User(Guid.Empty, Guid.Empty) { Name = strName, ParentUuid = GroupUuid, m_strPassword = "Gu4rd#Night" });
                    lstUser.Add(Single(lstAdd).Uuid);
                }
                // None of the three uuids taken from the answers is empty.
                Assert.DoesNotContain(Guid.Empty, lstUser.Concat(new[] { GroupUuid }));
                Assert.Equal(GroupUuid, b.m_ConfigMan.GetConfigWithUID(lstUser[1]).ParentUuid);

                // Apply sends an edited copy; Delete the user itself.
                User renamed = (User)b.m_ConfigMan.GetConfigWithUID(lstUser[0]).Copy();
                renamed.Name = "guard1b";
                // The PUT sends a renamed copy; both the UpdateUnitList answer and the manager's
                // stored user then carry guard1b.
                b.Send(REQ_TYPE.REQ_COMM_PUT, SUB_REQ_TYPE.RES_USER, renamed);
                Assert.Equal("guard1b", Single(lstUpdate).Name);
                Assert.Equal("guard1b", b.m_ConfigMan.GetConfigWithUID(lstUser[0]).Name);
                // The DELETE is sent with the stored user, and its uuid comes back in
                // DeleteUnitList before the manager drops it.
                b.Send(REQ_TYPE.REQ_COMM_DELETE, SUB_REQ_TYPE.RES_USER, b.m_ConfigMan.GetConfigWithUID(lstUser[1]));
                Assert.Equal(lstUser[1], Single(lstDelete).Uuid);
                Assert.Null(b.m_ConfigMan.GetConfigWithUID(lstUser[1]));

                // Apply on the log-in user itself ends the session (the back end's USER).
                List<object> lstLogOut = b.Record("OnLogoutResponse");
                b.Send(REQ_TYPE.REQ_COMM_PUT, SUB_REQ_TYPE.RES_USER, b.m_ConfigMan.GetLoginUser());
                Assert.Equal(RES_CODE.USER_INFO_CHANGED, lstLogOut.Single());
            }
        }

        [Fact]
        public void TheLayoutPageMakesLayoutsOwnedByTheLogInGroupAndDeletesThem()
        {
            using (BackEnd b = new BackEnd())
            {
                b.LogIn();
                List<object> lstGet = b.Record("GetUnitList"), lstAdd = b.Record("AddUnitList"), lstDelete = b.Record("DeleteUnitList");
                // As AddLayoutExecute builds them, with no ID.
                List<Guid> lstLayout = new List<Guid>();
                for (int i = 0; i < 2; i++)
                {
                    Layout layout = new Layout { ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID, m_nScreenMode = SCREEN_MODE.SINGLELAYOUT, m_nPattern = LAYOUT_PATTERN.SINGLE };
                    layout.Name = b.m_ConfigMan.GetNewName(layout);
                    // Each layout goes out with no uuid as REQUEST_SET with REQUEST_ALL, and its
                    // uuid is read from the AddUnitList answer.
                    b.Send(REQ_TYPE.REQUEST_SET, SUB_REQ_TYPE.REQUEST_ALL, layout);
                    lstLayout.Add(Single(lstAdd).Uuid);
                }
                // Only the first layout is deleted; the list fetched afterwards must leave it out
                // and still hold the second.
                b.Send(REQ_TYPE.REQUEST_DELETE, SUB_REQ_TYPE.REQUEST_ALL, b.m_ConfigMan.GetConfigWithUID(lstLayout[0]));
                Assert.Equal(lstLayout[0], Single(lstDelete).Uuid);

                b.Send(REQ_TYPE.REQUEST_GET, SUB_REQ_TYPE.REQUEST_LIST);
                List<BaseObj> lstUnit = (List<BaseObj>)lstGet.Single();
                Assert.DoesNotContain(lstUnit, obj => obj.Uuid == lstLayout[0]);
                Layout kept = (Layout)lstUnit.Single(obj => obj.Uuid == lstLayout[1]);
                // LayoutToUserGroupViewModel's rule: assignable when the log-in group owns it and
                // the group's table does not hold it yet.
                Guid LogInGroup = b.m_ConfigMan.GetLoginUserGroup().Uuid;
                // The kept layout is owned by the log-in user's group, and that group's layout
                // table has no node for it yet.
                Assert.Equal(LogInGroup, kept.m_nOwnerShip);
                Assert.Null(DataCenter.GetInstance().GetLayoutList(LogInGroup).GetNode(kept.Uuid));
            }
        }

        [Fact]
        public void VendorSupportIsReadFromTheRegistry()
        {
            // Mono keeps registry key names in lower case.
            Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor\acme").Close();
            using (BackEnd b = new BackEnd())
            {
                // Only the vendor name with a key under the created Vendor key is supported;
                // "other" has none.
                Assert.True(b.m_ConfigMan.GetSupportVendor("acme"));
                Assert.False(b.m_ConfigMan.GetSupportVendor("other"));
            }
        }

        [Fact]
        public void LegacyNvrDevicesAreMigrated()
        {
            string strFile = Path.GetTempFileName();
            // One tab-separated device line. The asserts map its name, MAC, IPv4 address, port 554
            // and password onto the recorder, using the IPv4 slots of its address and port lists.
            File.WriteAllText(strFile, "Acme\tNVR\tNVR-16\tLobby NVR\t1\t00:16:6c:12:34:56\t10.0.0.7\t554\t80\tadmin\tpw\tddns1\n");
            using (MigrateDB db = new MigrateDB(strFile, (int)NvrType.NVR_TYPE_NIV20))
            {
                Recorder rec = db.LoadDeviceList().Single();
                Assert.Equal(new[] { "Lobby NVR", "00:16:6c:12:34:56", "10.0.0.7", "pw" },
                    new[] { rec.Name, rec.NetInfo.m_strMacAddress, rec.NetInfo.m_lstAddress[ADDRESS_TYPE.ADDRESS_TYPE_IPV4], rec.NetInfo.m_strPassword });
                Assert.Equal(554, (int)rec.NetInfo.m_lstPort[ADDRESS_TYPE.ADDRESS_TYPE_IPV4]);
            }
            // The file is deleted only after the using block has disposed the MigrateDB that read
            // it.
            File.Delete(strFile);
        }
    }
}
