/*
 * Drives the system manager through a Client harness and checks the results. The checks cover the
 * manager's status, the DataCenter, the dictionaries and sets of the device side, the store, and
 * what each ViewerMan received. Requests enter through c.m_UI.Send or through another viewer made
 * by c.UI. Device events and late server answers are injected by calling OnEventEx or OnResponseEx
 * on a peer taken from c.m_dicPeer. Each test creates any extra viewer before the action it should
 * observe, and reads the newest answer with Last().
 */
using System;
using System.IO;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CommonLib.IManager;
using DllSystemMan;
using SystemManExample;
using Xunit;

// The model type is process-wide (CommUtil), so the tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DllSystemMan.Tests
{
    public class SystemManTests
    {
        /// <summary>
        /// A live-stream request for a camera: media id 0 when opening, and the id from the open's
        /// answer when closing.
        /// </summary>
        static MediaReq Live(Guid CamUuid, uint nMediaID = 0)
        {
            return new MediaReq { Uuid = CamUuid, m_nMediaID = nMediaID, m_nStreamType = STREAM_TYPE.STREAM_LIVE };
        }

        /// <summary>
        /// A recorder on the network (under media gateway MgUuid) with a camera and a relay,
        /// registered by the UI; the recorder's uuid, then the camera's and the relay's.
        /// </summary>
        static Guid[] AddRecorder(Client c, Guid MgUuid)
        {
            // The recorder, camera and relay go onto the device side already CONNECTED, the camera
            // able to play and show live. The UI then registers only a bare recorder with the same
            // uuid, and the DataCenter afterwards holds the camera and relay too.
            Recorder rec = new Recorder(Guid.NewGuid(), MgUuid, RECORDER_TYPE.RECORDER) { Status = ENTITY_STATUS.CONNECTED };
            Camera cam = new Camera(Guid.NewGuid(), rec.Uuid) { Status = ENTITY_STATUS.CONNECTED,
                Capability = ENTITY_CAPABILITY.ENTITY_CAPABILITY_POSSIBLE_PLAY | ENTITY_CAPABILITY.UCAP_LIVE };
            Relay relay = new Relay(Guid.NewGuid(), rec.Uuid) { Status = ENTITY_STATUS.CONNECTED };
            c.m_Devices.Add(rec);
            c.m_Devices.Add(cam);
            c.m_Devices.Add(relay);
            c.m_UI.Send(REQ_TYPE.OBJECT_ADD, SUB_REQ_TYPE.OBJECT_RECORDER, new Recorder(rec.Uuid, MgUuid, RECORDER_TYPE.RECORDER));
            return new[] { rec.Uuid, cam.Uuid, relay.Uuid };
        }

        /// <summary>
        /// Joins a peer's received commands in order, for example
        /// "SYS_UI_START,QUERY_HIS_PLAY_STOP".
        /// </summary>
        static string Commands(ViewerMan Peer)
        {
            return string.Join(",", Peer.m_lstReq.Select(r => r.m_nCommand));
        }

        [Fact]
        public void StartLoadsTheLocalDBAndReleaseEmptiesIt()
        {
            Layout layout = new Layout(Guid.NewGuid(), Guid.Empty);
            // Constructing the Client starts the service: the seed layout is in the DataCenter and
            // the VIEW peer has been sent SYS_UI_START.
            Client c = new Client(layout);
            Assert.NotNull(c.m_DataCenter.SysInfo);
            Assert.Same(layout, c.m_DataCenter.GetConfig(layout.Uuid));
            Assert.Contains(c.Peer(MAN_TYPE.VIEW).m_lstReq, r => r.m_nCommand == REQ_TYPE.SYS_UI_START);

            // StopService sends SYS_UI_STOP and Release empties the DataCenter. Dispose is called
            // directly because this test has no using block.
            c.m_Sys.StopService();
            Assert.Contains(c.Peer(MAN_TYPE.VIEW).m_lstReq, r => r.m_nCommand == REQ_TYPE.SYS_UI_STOP);
            c.m_Sys.Release();
            Assert.Null(c.m_DataCenter.GetConfig(layout.Uuid));
            c.m_Sys.Dispose();
        }

        [Fact]
        public void LogInChecksThePasswordAndLogOutEnds()
        {
            using (Client c = new Client())
            {
                // A wrong password closes the client once, with m_nClose at 1, and the status does
                // not become LOG_IN.
                c.LogIn("wrong");
                Assert.Equal(1, c.m_nClose);
                Assert.NotEqual(SERVICE_STATUS.LOG_IN, c.m_Sys.m_nStatus);

                // An accepted log-in sets LOG_IN, answers OK, stores the user's uuid in the
                // DataCenter and sends UI_LOGIN to the POMS peer.
                c.LogIn();
                Assert.Equal(SERVICE_STATUS.LOG_IN, c.m_Sys.m_nStatus);
                Assert.Equal(RES_CODE.OK, c.m_UI.m_lstRes.Last().m_nResCode);
                Assert.Equal(c.m_User.Uuid, c.m_DataCenter.UserUuid);
                Assert.Contains(c.Peer(MAN_TYPE.POMS).m_lstReq, r => r.m_nCommand == REQ_TYPE.UI_LOGIN);

                // LOGOUT sets LOG_OUT, is answered to the UI and sends UI_LOGOUT to POMS.
                c.m_UI.Send(REQ_TYPE.LOGOUT, SUB_REQ_TYPE.NONE);
                Assert.Equal(SERVICE_STATUS.LOG_OUT, c.m_Sys.m_nStatus);
                Assert.Equal(REQ_TYPE.LOGOUT, c.m_UI.m_lstRes.Last().m_nCommand);
                Assert.Contains(c.Peer(MAN_TYPE.POMS).m_lstReq, r => r.m_nCommand == REQ_TYPE.UI_LOGOUT);
            }
        }

        [Fact]
        public void LockAndUnlockTheScreen()
        {
            using (Client c = new Client())
            {
                ViewerMan other = c.UI(MAN_TYPE.MAN_VM);
                c.LogIn();
                // Locking notifies the other viewer with SYS_UI_LOCK; unlocking needs the
                // admin/4321 pair and sends SYS_UI_UNLOCK.
                c.m_UI.Send(new RequestObj(REQ_TYPE.UI_LOCK) { m_nParam = 1 });
                Assert.Equal(SERVICE_STATUS.LOCK, c.m_Sys.m_nStatus);
                Assert.Contains(other.m_lstEvt, e => e.m_nCommand == EVENT_TYPE.SYS_UI_LOCK);

                c.m_UI.Send(REQ_TYPE.UI_UNLOCK, SUB_REQ_TYPE.NONE, new LogInInfo { m_strID = "admin", m_strPassword = "4321" });
                Assert.Equal(SERVICE_STATUS.LOG_IN, c.m_Sys.m_nStatus);
                Assert.Equal(RES_CODE.OK, c.m_UI.m_lstRes.Last().m_nResCode);
                Assert.Contains(other.m_lstEvt, e => e.m_nCommand == EVENT_TYPE.SYS_UI_UNLOCK);
            }
        }

        [Fact]
        public void ObjectsAreAddedUpdatedDeletedAndMirrored()
        {
            using (Client c = new Client())
            {
                ViewerMan other = c.UI(MAN_TYPE.MAN_VM);
                User bob = new User(Guid.NewGuid(), Guid.Empty) { Name = "bob" };
                // The added object itself, not a copy, is what the DataCenter returns and what the
                // other viewer's event carries.
                c.m_UI.Send(REQ_TYPE.OBJECT_ADD, SUB_REQ_TYPE.OBJECT_USER, bob);
                Assert.Same(bob, c.m_DataCenter.GetConfig(bob.Uuid));
                Assert.Contains(other.m_lstEvt, e => e.m_lstData.Contains(bob));

                User bob2 = new User(bob.Uuid, Guid.Empty) { Name = "bob2" };
                // Updates replace by uuid: bob2, a separate object with bob's uuid, becomes the
                // stored config.
                c.m_UI.Send(REQ_TYPE.OBJECT_UPDATE, SUB_REQ_TYPE.OBJECT_USER, bob2);
                Assert.Same(bob2, c.m_DataCenter.GetConfig(bob.Uuid));
                Assert.Contains(other.m_lstEvt, e => e.m_lstData.Contains(bob2));

                // Deleting with bob2 removes the entry from both the DataCenter and the store.
                c.m_UI.Send(REQ_TYPE.OBJECT_DELETE, SUB_REQ_TYPE.OBJECT_USER, bob2);
                Assert.Null(c.m_DataCenter.GetConfig(bob.Uuid));
                Assert.False(c.m_Store.m_dicObject.ContainsKey(bob.Uuid));

                // A GET carrying a SystemInfo is answered with the DataCenter's own SysInfo
                // instance.
                c.m_UI.Send(REQ_TYPE.OBJECT_GET, SUB_REQ_TYPE.NONE, new SystemInfo());
                Assert.Same(c.m_DataCenter.SysInfo, c.m_UI.m_lstRes.Last().m_lstData[0]);
            }
        }

        [Fact]
        public void DeviceConnectAndDisconnectChangeTheUnits()
        {
            using (Client c = new Client())
            {
                ViewerMan other = c.UI(MAN_TYPE.MAN_VM);
                Guid[] arrUuid = AddRecorder(c, Guid.NewGuid());
                BaseUnit rec = c.m_DataCenter.GetChannel(arrUuid[0]);
                BaseUnit cam = c.m_DataCenter.GetChannel(arrUuid[1]);
                Assert.Equal(ENTITY_STATUS.CONNECTED, cam.Status);

                // Disconnecting a held recorder marks it CONNFAIL and drops its session on the
                // device side.
                c.m_UI.Send(REQ_TYPE.DEVICE_DISCONN, SUB_REQ_TYPE.NONE, new Recorder(rec.Uuid, rec.ParentUuid, RECORDER_TYPE.RECORDER));
                Assert.Equal(ENTITY_STATUS.CONNFAIL, rec.Status);
                Assert.DoesNotContain(rec.Uuid, c.m_Devices.m_setSession);
                // A recorder the client does not hold is refused, not sent to the device.
                c.m_UI.Send(REQ_TYPE.DEVICE_DISCONN, SUB_REQ_TYPE.NONE, new Recorder(Guid.NewGuid(), rec.ParentUuid, RECORDER_TYPE.RECORDER));
                Assert.Equal(RES_CODE.UNAVAILABLE_UNIT, c.m_UI.m_lstRes.Last().m_nResCode);

                // The recorder's stream reports the NVR gone: its units fail.
                c.m_dicPeer[MAN_TYPE.DEVICE_MAN].OnEventEx(new EventObj(EVENT_TYPE.EVT_STREAM_CONNECT, SUB_EVENT_TYPE.EVT_NVR_DISCONNECT) { m_Uuid = rec.Uuid });
                Assert.Equal(ENTITY_STATUS.CONNFAIL, cam.Status);

                // Connecting again restores both the recorder and the camera to CONNECTED, and the
                // other viewer hears EVT_DEVICE_CONNECT.
                c.m_UI.Send(REQ_TYPE.DEVICE_CONN, SUB_REQ_TYPE.NONE, new Recorder(rec.Uuid, rec.ParentUuid, RECORDER_TYPE.RECORDER));
                Assert.Equal(ENTITY_STATUS.CONNECTED, rec.Status);
                Assert.Equal(ENTITY_STATUS.CONNECTED, cam.Status);
                Assert.Contains(other.m_lstEvt, e => e.m_nCommand == EVENT_TYPE.EVT_DEVICE_CONNECT);

                // The server answers a connect after the client dropped the recorder: the others still hear of it.
                RequestObj late = new RequestObj(REQ_TYPE.DEVICE_CONN) { m_nResCode = RES_CODE.RES_DEVICE_DISCONNECTED };
                late.m_lstData.Add(new Recorder(Guid.NewGuid(), rec.ParentUuid, RECORDER_TYPE.RECORDER));
                late.PushRequestor(MAN_TYPE.UI_MAN);
                late.PushRequestor(c.m_Sys.m_nManType);
                c.m_dicPeer[MAN_TYPE.DATABASE].OnResponseEx(late);
                Assert.Equal(EVENT_TYPE.EVT_DEVICE_DISCONNECT, other.m_lstEvt.Last().m_nCommand);
            }
        }

        [Fact]
        public void LiveMediaIsSharedPerCameraAndReleased()
        {
            using (Client c = new Client())
            {
                ViewerMan other = c.UI(MAN_TYPE.MAN_VM);
                Guid CamUuid = AddRecorder(c, Guid.NewGuid())[1];
                // Two viewers open the same camera: each gets its own media id, but only one
                // device stream exists.
                c.m_UI.Send(REQ_TYPE.MEDIA_OPEN, SUB_REQ_TYPE.NONE, Live(CamUuid));
                other.Send(REQ_TYPE.MEDIA_OPEN, SUB_REQ_TYPE.NONE, Live(CamUuid));
                uint nMine = ((MediaReq)c.m_UI.m_lstRes.Last().m_lstData[0]).m_nMediaID;
                uint nOther = ((MediaReq)other.m_lstRes.Last().m_lstData[0]).m_nMediaID;
                Assert.Single(c.m_Devices.m_dicStream);

                // PushFrames on the MAN_SEC device reports 1, and each viewer receives that frame
                // under its own media id.
                Assert.Equal(1, c.Device(MAN_TYPE.MAN_SEC).PushFrames());
                Assert.Equal(new[] { nMine }, c.m_UI.m_lstMediaID);
                Assert.Equal(new[] { nOther }, other.m_lstMediaID);

                // The stream stays open until the last viewer closes it.
                c.m_UI.Send(REQ_TYPE.MEDIA_CLOSE, SUB_REQ_TYPE.NONE, Live(CamUuid, nMine));
                Assert.Single(c.m_Devices.m_dicStream);
                other.Send(REQ_TYPE.MEDIA_CLOSE, SUB_REQ_TYPE.NONE, Live(CamUuid, nOther));
                Assert.Empty(c.m_Devices.m_dicStream);

                // A stream still open when the service stops is closed at the device.
                c.m_UI.Send(REQ_TYPE.MEDIA_OPEN, SUB_REQ_TYPE.NONE, Live(CamUuid));
                Assert.Single(c.m_Devices.m_dicStream);
                c.m_Sys.StopService();
                Assert.Empty(c.m_Devices.m_dicStream);
            }
        }

        [Fact]
        public void DeviceRequestsReachTheDevices()
        {
            using (Client c = new Client())
            {
                Guid[] arrUuid = AddRecorder(c, Guid.NewGuid());
                PtzCtrl ptz = new PtzCtrl { Uuid = arrUuid[1], m_nCommand = PTZ_COMMAND.PTZ_PAN_TILT, m_nAction = PTZ_ACTION.PTZ_UP };
                // PTZ, image settings and focus requests each land in m_dicControl under the
                // camera's uuid; every later request replaces the one before it.
                c.m_UI.Send(REQ_TYPE.PTZ_CONTROL, SUB_REQ_TYPE.NONE, ptz);
                Assert.Same(ptz, c.m_Devices.m_dicControl[arrUuid[1]]);

                ImageCamera image = new ImageCamera { Uuid = arrUuid[1] };
                c.m_UI.Send(REQ_TYPE.IMAGE_CAMERA_IMG_SET, SUB_REQ_TYPE.NONE, image);
                Assert.Same(image, c.m_Devices.m_dicControl[arrUuid[1]]);
                ImageFocusControl focus = new ImageFocusControl { Uuid = arrUuid[1], m_nParameter = IMAGE_FOCUS_PARAM.CONTROL_PARAM_ZOOM };
                c.m_UI.Send(REQ_TYPE.IMAGEFOCUSING_CONTROL, SUB_REQ_TYPE.NONE, focus);
                Assert.Same(focus, c.m_Devices.m_dicControl[arrUuid[1]]);

                // Alarm out with status 1 is stored for the relay and sets INPUT_ACTIVATION on the
                // relay's unit.
                c.m_UI.Send(REQ_TYPE.ALARM_OUT, SUB_REQ_TYPE.NONE, new AlarmOutCtrl { Uuid = arrUuid[2], m_nStatus = 1 });
                Assert.Equal(1, c.m_Devices.m_dicRelay[arrUuid[2]]);
                Assert.True(c.m_DataCenter.GetChannel(arrUuid[2]).Status.HasFlag(ENTITY_STATUS.INPUT_ACTIVATION));

                BaseUnit cam = c.m_DataCenter.GetChannel(arrUuid[1]);
                // DEVICE_RECORD sets the camera's RECORD flag and adds it to m_setRecording;
                // DEVICE_EXTRNAL clears the flag.
                c.m_UI.Send(REQ_TYPE.DEVICE_RECORD, SUB_REQ_TYPE.NONE, new MediaCtrl { Uuid = cam.Uuid });
                Assert.True(cam.Status.HasFlag(ENTITY_STATUS.RECORD));
                Assert.Contains(cam.Uuid, c.m_Devices.m_setRecording);
                c.m_UI.Send(REQ_TYPE.DEVICE_EXTRNAL, SUB_REQ_TYPE.NONE, new MediaCtrl { Uuid = cam.Uuid });
                Assert.False(cam.Status.HasFlag(ENTITY_STATUS.RECORD));
            }
        }

        [Fact]
        public void AGetOfACameraIsAnsweredByTheDevice()
        {
            using (Client c = new Client())
            {
                Guid[] arrUuid = AddRecorder(c, Guid.NewGuid());
                // The GET answer is a Camera built by the device side, parented to the recorder
                // and CONNECTED, not the bare Camera that was sent.
                c.m_UI.Send(REQ_TYPE.OBJECT_GET, SUB_REQ_TYPE.NONE, new Camera(arrUuid[1], Guid.Empty));
                RequestObj ResObj = c.m_UI.m_lstRes.Last();
                Assert.Equal(new object[] { REQ_TYPE.OBJECT_GET, RES_CODE.SUCCESS }, new object[] { ResObj.m_nCommand, ResObj.m_nResCode });
                Camera cam = (Camera)ResObj.m_lstData.Single();
                Assert.Equal(arrUuid[0], cam.ParentUuid);
                Assert.Equal(ENTITY_STATUS.CONNECTED, cam.Status);

                // A camera uuid the devices do not know is answered with UUID_NOT_FOUND.
                c.m_UI.Send(REQ_TYPE.OBJECT_GET, SUB_REQ_TYPE.NONE, new Camera(Guid.NewGuid(), Guid.Empty));
                Assert.Equal(RES_CODE.UUID_NOT_FOUND, c.m_UI.m_lstRes.Last().m_nResCode);
            }
        }

        [Fact]
        public void StreamAuthorityIsHeldPerRecorder()
        {
            using (Client c = new Client())
            {
                ViewerMan other = c.UI(MAN_TYPE.MAN_VM);
                Guid RecUuid = AddRecorder(c, Guid.NewGuid())[0];
                Func<SearchAuthority> Auth = () => new SearchAuthority { Uuid = RecUuid, m_nStreamType = STREAM_TYPE.STREAM_NOMALREC };
                // The first viewer to claim authority for the recorder gets NO_ERROR. A second
                // viewer is refused with the net-ack error code cast to RES_CODE.
                c.m_UI.Send(REQ_TYPE.SEARCH_AUTHORITY, SUB_REQ_TYPE.DISCONNECT_MEDIA_SPECIFIC_COMMAND, Auth());
                Assert.Equal(RES_CODE.NO_ERROR, c.m_UI.m_lstRes.Last().m_nResCode);

                other.Send(REQ_TYPE.SEARCH_AUTHORITY, SUB_REQ_TYPE.DISCONNECT_MEDIA_SPECIFIC_COMMAND, Auth());
                Assert.Equal((RES_CODE)NetAckArg.RET_ERR_ANOTHER_MAN_CANT_USE, other.m_lstRes.Last().m_nResCode);

                // The holder's request with SUB_REQ_TYPE.NONE releases the authority and empties
                // the set, so the other viewer's next claim succeeds.
                c.m_UI.Send(REQ_TYPE.SEARCH_AUTHORITY, SUB_REQ_TYPE.NONE, Auth());
                Assert.Empty(c.m_Devices.m_setAuthority);
                other.Send(REQ_TYPE.SEARCH_AUTHORITY, SUB_REQ_TYPE.DISCONNECT_MEDIA_SPECIFIC_COMMAND, Auth());
                Assert.Equal(RES_CODE.NO_ERROR, other.m_lstRes.Last().m_nResCode);
                Assert.Contains(RecUuid, c.m_Devices.m_setAuthority);
            }
        }

        [Fact]
        public void PlaybackAndSearchAreRoutedByStreamType()
        {
            using (Client c = new Client())
            {
                c.m_UI.Send(REQ_TYPE.QUERY_HIS_PLAY_STOP, SUB_REQ_TYPE.NONE, new SearchTime { m_nStreamType = STREAM_TYPE.RECORD });
                c.m_UI.Send(REQ_TYPE.QUERY_HIS_PLAY_RESUME, SUB_REQ_TYPE.NONE, new SearchTime { m_nStreamType = STREAM_TYPE.REMOTE });
                c.m_UI.Send(REQ_TYPE.PLAY_REQ, SUB_REQ_TYPE.STREAM_START);
                c.m_UI.Send(REQ_TYPE.PLAY_REQ, SUB_REQ_TYPE.SET_PLAY);
                // Each expected string begins with the SYS_UI_START sent at start-up. A RECORD
                // stop goes to MEDIA_PLAY; a REMOTE resume and one PLAY_REQ go to CHANNEL; the
                // STREAM_START request reaches MEDIA_GW.
                Assert.Equal("SYS_UI_START,QUERY_HIS_PLAY_STOP", Commands(c.Peer(MAN_TYPE.MEDIA_PLAY)));
                Assert.Equal("SYS_UI_START,QUERY_HIS_PLAY_RESUME,PLAY_REQ", Commands(c.Peer(MAN_TYPE.CHANNEL)));
                Assert.Contains(c.Peer(MAN_TYPE.MEDIA_GW).m_lstReq, r => r.m_nSubCommand == SUB_REQ_TYPE.STREAM_START);
            }
        }

        [Fact]
        public void ViewersAreShownAndClosed()
        {
            using (Client c = new Client())
            {
                c.m_UI.Send(REQ_TYPE.SHOW_VIEWER, SUB_REQ_TYPE.NONE, new ShowViewer { m_nManType = MAN_TYPE.PLAYBACK_MAN, m_bShow = true });
                // Showing the playback viewer registers a visible ViewerForm as that manager's
                // input sink; hiding it disposes the form and removes the sink.
                ViewerForm form = (ViewerForm)c.m_Sys.GetInputSink(MAN_TYPE.PLAYBACK_MAN).DestMan;
                Assert.True(form.Visible);

                c.m_UI.Send(REQ_TYPE.SHOW_VIEWER, SUB_REQ_TYPE.NONE, new ShowViewer { m_nManType = MAN_TYPE.PLAYBACK_MAN, m_bShow = false });
                Assert.True(form.IsDisposed);
                Assert.Null(c.m_Sys.GetInputSink(MAN_TYPE.PLAYBACK_MAN));
            }
        }

        [Fact]
        public void EventsGoToTheirListedManagers()
        {
            using (Client c = new Client())
            {
                ViewerMan events = c.UI(MAN_TYPE.EVENT_MAN);
                Guid CamUuid = AddRecorder(c, Guid.NewGuid())[1];
                BaseUnit cam = c.m_DataCenter.GetChannel(CamUuid);
                BaseMan device = c.m_dicPeer[MAN_TYPE.SVR_EVENT];

                // Video loss sets VideoLose on the camera and reaches EVENT_MAN but not the main
                // UI.
                device.OnEventEx(new EventObj(EVENT_TYPE.EVT_EVENT_VIDEO_LOSS_START) { m_Uuid = CamUuid });
                Assert.True(cam.Status.HasFlag(ENTITY_STATUS.VideoLose));
                Assert.Contains(events.m_lstEvt, e => e.m_nCommand == EVENT_TYPE.EVT_EVENT_VIDEO_LOSS_START);
                Assert.DoesNotContain(c.m_UI.m_lstEvt, e => e.m_nCommand == EVENT_TYPE.EVT_EVENT_VIDEO_LOSS_START);

                // Record start sets the camera's IsRecording flag.
                device.OnEventEx(new EventObj(EVENT_TYPE.EVT_DEVICE_RECORD_START) { m_Uuid = CamUuid });
                Assert.True(cam.Status.HasFlag(ENTITY_STATUS.IsRecording));

                // An event with no list of its own goes to every manager.
                device.OnEventEx(new EventObj(EVENT_TYPE.EVT_STREAM_PLAY_FORWARD));
                Assert.Contains(c.m_UI.m_lstEvt, e => e.m_nCommand == EVENT_TYPE.EVT_STREAM_PLAY_FORWARD);
                Assert.Contains(events.m_lstEvt, e => e.m_nCommand == EVENT_TYPE.EVT_STREAM_PLAY_FORWARD);
            }
        }

        [Fact]
        public void TheEventTableIsLoadedAtLogInAndUpdatedByEvents()
        {
            using (Client c = new Client())
            {
                // The description is changed in the store before LogIn, and after log-in the
                // DataCenter's event table shows it.
                EventInfo info = c.m_Store.m_EventTable.Get(LOG_TYPE.DISK_FULL);
                info.m_strDescription = "disk full at the server";
                c.LogIn();
                Assert.Equal("disk full at the server", c.m_DataCenter.EvtTable.Get(LOG_TYPE.DISK_FULL).m_strDescription);

                EventTable changed = new EventTable();
                changed.Add(LOG_TYPE.DISK_FULL, info.m_nUnitType, info.m_nUseType, 1, info.m_Color, "Disk", "disk changed", false, "", false, true, true);
                EventObj evt = new EventObj(EVENT_TYPE.EVT_EVENT_TABLE_UPDATE);
                evt.m_lstData.Add(changed);
                // A table-update event from the DATABASE peer replaces the DISK_FULL entry in the
                // DataCenter's table.
                c.m_dicPeer[MAN_TYPE.DATABASE].OnEventEx(evt);
                Assert.Equal("disk changed", c.m_DataCenter.EvtTable.Get(LOG_TYPE.DISK_FULL).m_strDescription);
            }
        }

        [Fact]
        public void AnInsertedLogIsStoredAndConfirmed()
        {
            using (Client c = new Client())
            {
                Log log = new Log(LOG_TYPE.USER) { m_strLogMsg = "operator note" };
                // The inserted log is kept in the store and echoed to the UI as a LOG_EVENT with
                // LOG_CONFIRM carrying the same object.
                c.m_UI.Send(REQ_TYPE.INSERT_LOG, SUB_REQ_TYPE.NONE, log);
                Assert.Contains(log, c.m_Store.m_lstLog);
                Assert.Contains(c.m_UI.m_lstEvt, e => e.m_nCommand == EVENT_TYPE.LOG_EVENT && e.m_nSubCommand == SUB_EVENT_TYPE.LOG_CONFIRM && e.m_lstData.Contains(log));
            }
        }

        [Fact]
        public void TheConfigurationIsResetExportedAndImported()
        {
            using (Client c = new Client())
            {
                string strCab = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".cab");
                // The registry language is saved first so the test can write it back after the
                // import changes it.
                string strLanguage = CommUtil.GetRegValueEx("COMMON", "Language");
                c.m_Store.SysInfo.m_nLanguage = LANGUAGE_TYPE.DE;
                // The export is made while the store's language is DE.
                c.m_UI.Send(REQ_TYPE.CONFIG_EXPORT, SUB_REQ_TYPE.NONE, new CfgExport { m_nChannelType = CHANNEL_TYPE.MGMT, m_strFileName = strCab });
                Assert.Equal(RES_CODE.SUCCESS, c.m_UI.m_lstRes.Last().m_nResCode);

                // Initializing resets the language to EN and sends SYS_EVT_INITIALIZE to the UI.
                c.m_UI.Send(REQ_TYPE.CONFIG_INITIALIZE, SUB_REQ_TYPE.NONE);
                Assert.Equal(LANGUAGE_TYPE.EN, c.m_Store.SysInfo.m_nLanguage);
                Assert.Contains(c.m_UI.m_lstEvt, e => e.m_nCommand == EVENT_TYPE.SYS_EVT_INITIALIZE);

                // Importing the cab brings DE back into the DataCenter and into the registry.
                c.m_UI.Send(REQ_TYPE.CONFIG_IMPORT, SUB_REQ_TYPE.NONE, new CfgImport { m_nChannelType = CHANNEL_TYPE.MGMT, m_strFileName = strCab });
                Assert.Equal(RES_CODE.SUCCESS, c.m_UI.m_lstRes.Last().m_nResCode);
                Assert.Equal(LANGUAGE_TYPE.DE, c.m_DataCenter.SysInfo.m_nLanguage);
                Assert.Equal((int)LANGUAGE_TYPE.DE, CommUtil.GetRegIntValueEx("COMMON", "Language"));
                CommUtil.SetRegValueEx("COMMON", "Language", strLanguage);
                File.Delete(strCab);
            }
        }

        [Fact]
        public void RecordersMoveToAnotherMediaGateway()
        {
            using (Client c = new Client())
            {
                Guid[] arrUuid = AddRecorder(c, Guid.NewGuid());
                // The open gives exactly one device stream, whose key is kept to compare after the
                // move.
                c.m_UI.Send(REQ_TYPE.MEDIA_OPEN, SUB_REQ_TYPE.NONE, Live(arrUuid[1]));
                uint nOldStream = c.m_Devices.m_dicStream.Keys.Single();

                ChangeMediagatewayInfo info = new ChangeMediagatewayInfo { m_NewMediagatewayUuid = Guid.NewGuid() };
                info.ltDevice.Add(new ChangeMediagatewayInfo.DeviceInfo { m_DeviceUuid = arrUuid[0] });
                EventObj evt = new EventObj(EVENT_TYPE.EVT_CHANGE_MEDIA_GATEWAY);
                evt.m_lstData.Add(info);
                c.m_dicPeer[MAN_TYPE.DATABASE].OnEventEx(evt);

                // After the gateway change event, the recorder's parent is the new gateway in both
                // the DataCenter and the device side, and the camera keeps the recorder as its
                // parent.
                Assert.Equal(info.m_NewMediagatewayUuid, c.m_DataCenter.GetChannel(arrUuid[0]).ParentUuid);
                Assert.Equal(arrUuid[0], c.m_DataCenter.GetParentUuid(arrUuid[1]));
                Assert.Equal(info.m_NewMediagatewayUuid, c.m_Devices.m_dicUnit[arrUuid[0]].ParentUuid);
                // The camera's stream is opened again through the new gateway.
                Assert.NotEqual(nOldStream, c.m_Devices.m_dicStream.Keys.Single());
                // The reopened stream still delivers frames, and the UI receives one media id.
                c.Device(MAN_TYPE.MAN_SEC).PushFrames();
                Assert.Single(c.m_UI.m_lstMediaID);
            }
        }
    }
}
