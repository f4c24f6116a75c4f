/*
 * Drives a running MediaGatewayService end to end. A shared fixture starts the Program once; each
 * test sends text commands through m_Viewer, m_Device and m_MgmtServer, then checks replies,
 * device log lines, frame counts, events and stored state. Work in the service happens off the
 * test thread, so checks poll with WaitFor and read shared lists under a lock on the list itself.
 * Tests use their own session numbers and close their media or log their session out.
 * StopEndsTheProcess alone runs a second copy in a child process.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using MediaGatewayService;
using Xunit;

namespace MediaGateway.Tests
{
    /// <summary>
    /// One service for the whole run, started as Main starts it. SystemMan's finalizer ends the
    /// process, so it is kept from running when the run ends.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Taken before the service starts, so WebServerWatchdogRunsAtStart can tell this run's log
        /// lines from older ones in the same Log folder.
        /// </summary>
        public DateTime m_tStart = DateTime.Now;
        public Program m_Program;

        /// <summary>
        /// The service runs in its own folder, where it finds its Talk folder.
        /// </summary>
        public ServiceFixture()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            // Program.Start returns the running Program whose m_Viewer, m_Device, m_MgmtServer,
            // m_DataCenter and m_SystemMan fields the tests reach into directly.
            m_Program = Program.Start();
        }

        public void Dispose()
        {
            // Nothing else is shut down here; only that one finalizer is stopped.
            GC.SuppressFinalize(m_Program.m_SystemMan);
        }
    }

    /// <summary>
    /// The name ties MediaGatewayTests to the one ServiceFixture, and xUnit runs the tests of one
    /// collection one at a time, so the shared service never serves two tests at once.
    /// </summary>
    [CollectionDefinition("Service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }

    /// <summary>
    /// One test per job of the service, each through the stand-ins' own lines, as the README shows.
    /// </summary>
    [Collection("Service")]
    public class MediaGatewayTests
    {
        /// <summary>
        /// Unit Uuids the service already knows at start; tests put them as text into command
        /// lines.
        /// </summary>
        const string CAM1 = "33333333-0000-0000-0000-000000000001";
        const string CAM2 = "33333333-0000-0000-0000-000000000002";
        const string RECORDER = "22222222-0000-0000-0000-000000000001";
        const string GATEWAY = "11111111-0000-0000-0000-000000000001";
        const string RELAY = "44444444-0000-0000-0000-000000000001";

        private readonly ServiceFixture m_Fixture;
        private readonly Program m_Program;

        public MediaGatewayTests(ServiceFixture fixture)
        {
            m_Fixture = fixture;
            m_Program = fixture.m_Program;
        }

        /// <summary>
        /// Polls every 50 ms until condition holds or nTimeout ms pass, then asserts once more, so
        /// a timeout fails the test with an assertion rather than an exception.
        /// </summary>
        private static void WaitFor(Func<bool> condition, int nTimeout = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < nTimeout)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        /// <summary>
        /// The first data item of an OPEN_MEDIA reply is the MediaReq: m_nMediaID names the
        /// viewer's media, m_nAgentMID the device stream, which viewers of the same camera and
        /// profile share.
        /// </summary>
        private static MediaReq Media(RequestObj ReqObj)
        {
            return (MediaReq)ReqObj.m_lstData[0];
        }

        /// <summary>
        /// The lock is taken on the log list itself, as the device side adds lines to it while
        /// tests count.
        /// </summary>
        private int DeviceLog(string strPart)
        {
            lock (m_Program.m_Device.m_lstLog)
                return m_Program.m_Device.m_lstLog.Count(line => line.Contains(strPart));
        }

        private int Frames(MediaReq MedReq)
        {
            return m_Program.m_Viewer.FrameCount(MedReq.m_nMediaID);
        }

        [Fact]
        public void LoginAndLogoutSessions()
        {
            // The first login turns the service status ON; a second login is refused with
            // RES_ERR_ALREADY_LOGGED_IN.
            m_Program.m_Viewer.Send("USER_LOGIN NONE");
            Assert.Equal(SERVICE_STATUS.SERVICE_STATUS_ON, m_Program.m_SystemMan.m_nStatus);
            Assert.Equal(RES_CODE.RES_ERR_ALREADY_LOGGED_IN, m_Program.m_Viewer.Send("USER_LOGIN NONE").m_nResCode);

            MediaReq MedReq = Media(m_Program.m_Viewer.Send("OPEN_MEDIA NONE " + CAM2 + " profile=2 sess=7"));
            WaitFor(() => Frames(MedReq) > 0);
            // Logging out session 7 closes the stream it opened without any CLOSE_MEDIA, seen as
            // one closes line for its agent stream.
            m_Program.m_Viewer.Send("USER_LOGOUT_SESSION NONE sess=7");
            WaitFor(() => DeviceLog("stream " + MedReq.m_nAgentMID + " closes") == 1);

            m_Program.m_Viewer.Send("USER_LOGOUT NONE");
            Assert.Equal(SERVICE_STATUS.SERVICE_STATUS_OFF, m_Program.m_SystemMan.m_nStatus);
        }

        [Fact]
        public void StopEndsTheProcess()
        {
            // A separate process is needed because STOP ends the process it reaches; output is
            // read asynchronously so a full output pipe cannot hold up the child.
            ProcessStartInfo info = new ProcessStartInfo(Process.GetCurrentProcess().MainModule.FileName, "MediaGatewayService.exe")
                { WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            using (Process service = Process.Start(info))
            {
                service.BeginOutputReadLine();
                service.StandardInput.WriteLine("STOP NONE");
                Assert.True(service.WaitForExit(15000));
                Assert.Equal(0, service.ExitCode);
            }
        }

        [Fact]
        public void LiveMediaIsSharedAndReopened()
        {
            // Two sessions on the same camera and profile share one device stream: same
            // m_nAgentMID and a single opens line, while each media ID still gets frames.
            MediaReq first = Media(m_Program.m_Viewer.Send("OPEN_MEDIA NONE " + CAM1 + " profile=1 sess=1"));
            MediaReq second = Media(m_Program.m_Viewer.Send("OPEN_MEDIA NONE " + CAM1 + " profile=1 sess=2"));
            string strStream = "stream " + first.m_nAgentMID;
            Assert.Equal(first.m_nAgentMID, second.m_nAgentMID);
            WaitFor(() => Frames(first) > 2 && Frames(second) > 2);
            Assert.Equal(1, DeviceLog(strStream + " opens"));

            // A stream that sends nothing is closed and opened again by the gateway's check.
            m_Program.m_Device.Command("STALL " + CAM1);
            // Frame count before the stall; the wait ends once a second opens line appears and
            // frames flow past this count again, given a longer limit for the gateway's check.
            int nFrames = Frames(first);
            WaitFor(() => DeviceLog(strStream + " opens") == 2 && Frames(first) > nFrames + 2, 40000);

            m_Program.m_Viewer.Send("CLOSE_MEDIA NONE " + CAM1 + " profile=1 sess=1 media=" + first.m_nMediaID);
            // Frames to sess=2 must keep rising after sess=1 closes, so the shared stream outlives
            // a single viewer.
            nFrames = Frames(second);
            WaitFor(() => Frames(second) > nFrames + 2);
            Assert.Equal(1, DeviceLog(strStream + " closes"));
            m_Program.m_Viewer.Send("CLOSE_MEDIA NONE " + CAM1 + " profile=1 sess=2 media=" + second.m_nMediaID);
            WaitFor(() => DeviceLog(strStream + " closes") == 2);
        }

        [Fact]
        public void ControlWaitsForTheOpenResponse()
        {
            // A control sent right after OPEN_MEDIA reaches the device only after the device has
            // answered the open.
            MediaReq MedReq = Media(m_Program.m_Viewer.Send("OPEN_MEDIA NONE " + CAM1 + " profile=3 sess=3"));
            string strControl = "CONTROL_MEDIA NONE " + CAM1 + " sess=3 media=" + MedReq.m_nMediaID;
            m_Program.m_Viewer.Send(strControl + " control=MEDIA_CONTROL_STOP");
            string strStream = "stream " + MedReq.m_nAgentMID;
            WaitFor(() => DeviceLog(strStream + " control MEDIA_CONTROL_STOP") == 1);
            lock (m_Program.m_Device.m_lstLog)
            {
                int nAnswer = m_Program.m_Device.m_lstLog.FindIndex(line => line.StartsWith(strStream + " answers the open"));
                // FindIndex gives -1 when no line matches, which fails the range; otherwise the
                // answer line must come no later than the first control line.
                Assert.InRange(nAnswer, 0, m_Program.m_Device.m_lstLog.FindIndex(line => line.StartsWith(strStream + " control")));
            }

            m_Program.m_Viewer.Send(strControl + " control=FF speed=4");
            // The START line the device logs carries the speed from the earlier FF command along
            // with the seek time, so settings from prior controls go out with START.
            m_Program.m_Viewer.Send(strControl + " control=MEDIA_CONTROL_START seek=2024-07-01T10:00:00");
            Assert.Equal(1, DeviceLog(strStream + " control MEDIA_CONTROL_START: speed 4, paused False, at 2024-07-01T10:00:00"));
            m_Program.m_Viewer.Send("CLOSE_MEDIA NONE " + CAM1 + " profile=3 sess=3 media=" + MedReq.m_nMediaID);
        }

        [Fact]
        public void ListenStopsWithTheLastListener()
        {
            MediaReq first = Media(m_Program.m_Viewer.Send("OPEN_MEDIA NONE " + CAM1 + " profile=2 sess=10"));
            MediaReq second = Media(m_Program.m_Viewer.Send("OPEN_MEDIA NONE " + CAM1 + " profile=2 sess=11"));
            WaitFor(() => Frames(first) > 0 && Frames(second) > 0);
            string strListen = "CONTROL_MEDIA NONE " + CAM1 + " control=CTRL_LISTEN_";
            // Only the first session's agent stream is named, as both sessions share it.
            string strStream = "stream " + first.m_nAgentMID + " control CTRL_LISTEN_";
            m_Program.m_Viewer.Send(strListen + "START sess=10 media=" + first.m_nMediaID);
            m_Program.m_Viewer.Send(strListen + "START sess=11 media=" + second.m_nMediaID);
            // With sess=11 still listening, stopping sess=10 sends nothing to the device: one
            // START, no STOP; the STOP goes out only with the last listener.
            m_Program.m_Viewer.Send(strListen + "STOP sess=10 media=" + first.m_nMediaID);
            Assert.Equal(new[] { 1, 0 }, new[] { DeviceLog(strStream + "START"), DeviceLog(strStream + "STOP") });
            m_Program.m_Viewer.Send(strListen + "STOP sess=11 media=" + second.m_nMediaID);
            Assert.Equal(1, DeviceLog(strStream + "STOP"));

            m_Program.m_Viewer.Send("CLOSE_MEDIA NONE " + CAM1 + " profile=2 sess=10 media=" + first.m_nMediaID);
            m_Program.m_Viewer.Send("CLOSE_MEDIA NONE " + CAM1 + " profile=2 sess=11 media=" + second.m_nMediaID);
        }

        [Fact]
        public void InventoryChangesReachTheOtherManagers()
        {
            const string RECORDER2 = "22222222-0000-0000-0000-000000000002";
            const string CAM9 = "33333333-0000-0000-0000-000000000009";
            m_Program.m_Viewer.Send("ADD NONE " + RECORDER + " uuid=" + RECORDER2 + " name=Recorder2");
            m_Program.m_Viewer.Send("ADD NONE " + CAM2 + " uuid=" + CAM9 + " parent=" + RECORDER2 + " name=Camera9");
            // The new recorder shows up in the management server's data center, not only in the
            // gateway's.
            Assert.NotNull(m_Program.m_MgmtServer.m_DataCenter.GetChannel(new Guid(RECORDER2)));

            // param=1 returns the recorder together with its camera; sorting by Uuid text makes
            // the check ignore order.
            RequestObj ResObj = m_Program.m_Viewer.Send("GET GS_MEDIA_SERVER " + RECORDER2 + " param=1");
            Assert.Equal(new[] { RECORDER2, CAM9 }, ResObj.m_lstData.Select(obj => obj.Uuid.ToString()).OrderBy(str => str));

            // A rename updates the gateway's data center and one CHANGE_VIDEOPROFILE event appears
            // in the device log.
            m_Program.m_Viewer.Send("UPDATE SINGLE_UNIT " + CAM9 + " name=Camera9b");
            Assert.Equal("Camera9b", m_Program.m_DataCenter.GetChannel(new Guid(CAM9)).Name);
            Assert.Equal(1, DeviceLog("event SEND_EVENT/CHANGE_VIDEOPROFILE"));

            // A status pushed by the management server reaches the gateway's copy of CAM2
            // asynchronously, hence the wait.
            m_Program.m_MgmtServer.Command("STATUS " + CAM2 + " CONNECTED,AVAILABLE,ENTITY_STATUS_RECORDING");
            WaitFor(() => m_Program.m_DataCenter.GetChannel(new Guid(CAM2)).Status.HasFlag(ENTITY_STATUS.ENTITY_STATUS_RECORDING));

            // Deleting removes CAM9 locally and sends a REMOVE_DEVICE request for it to the
            // management server.
            m_Program.m_Viewer.Send("DELETE NONE " + CAM9);
            Assert.Null(m_Program.m_DataCenter.GetChannel(new Guid(CAM9)));
            lock (m_Program.m_MgmtServer.m_lstRequest)
                Assert.Contains(m_Program.m_MgmtServer.m_lstRequest, ReqObj => ReqObj.m_nCommand == REQ_TYPE.REMOVE_DEVICE && ReqObj.m_lstData[0].Uuid == new Guid(CAM9));
        }

        [Fact]
        public void DefaultProfilesAreChosenOnConnect()
        {
            // A CONNECT_STATUS event must list CAM1 with profiles 2, 1, 3 and 4 set for high, low,
            // record and analysis.
            Func<Camera, bool> Chosen = camera => camera.Uuid == new Guid(CAM1) && camera.GetVideoProfile(PROFILE_TYPE.HIGH_PROFILE) == 2
                && camera.GetVideoProfile(PROFILE_TYPE.LOW_PROFILE) == 1 && camera.GetVideoProfile(PROFILE_TYPE.RECORD_PROFILE) == 3
                && camera.GetVideoProfile(PROFILE_TYPE.ANALYSIS_PROFILE) == 4;
            WaitFor(() =>
            {
                lock (m_Program.m_Viewer.m_lstEvent)
                    return m_Program.m_Viewer.m_lstEvent.Any(EvtObj => EvtObj.m_nCommand == EVENT_TYPE.EVT_CONNECT_STATUS && EvtObj.m_lstData.OfType<Camera>().Any(Chosen));
            });
        }

        [Fact]
        public void RepeatedEventsInsideTheWindowAreDropped()
        {
            foreach (string strLine in new[] { "EVT_MOTION_DETECT", "EVT_MOTION_DETECT", "EVT_ALARM_IN", "EVT_ALARM_IN", "EVT_VIDEOLOSS" })
                m_Program.m_Device.Command("RAISE " + strLine + " " + CAM2);
            m_Program.m_Device.Command("RAISE EVT_ALARM_OUT " + RELAY);

            Func<EVENT_TYPE, int> Count = nEvent =>
            {
                lock (m_Program.m_MgmtServer.m_lstEvent)
                    return m_Program.m_MgmtServer.m_lstEvent.Count(EvtObj => EvtObj.m_nCommand == nEvent);
            };
            // Waiting for the alarm-out, raised last, before counting gives the earlier events
            // time to arrive; repeats of motion and alarm-in each count once.
            WaitFor(() => Count(EVENT_TYPE.EVT_ALARM_OUT) == 1);
            Assert.Equal(1, Count(EVENT_TYPE.EVT_MOTION_DETECT));
            Assert.Equal(1, Count(EVENT_TYPE.EVT_ALARM_IN));
            Assert.Equal(1, Count(EVENT_TYPE.EVT_VIDEOLOSS));
        }

        [Fact]
        public void PtzAutoPtzAndPresetTours()
        {
            string strPtz = "PTZ_CONTROL NONE " + CAM1;
            // A right move followed by STOP leaves the pan at exactly 1.
            m_Program.m_Viewer.Send(strPtz + " cmd=LEFT_RIGHT action=PTZ_RIGHT");
            m_Program.m_Viewer.Send(strPtz + " cmd=LEFT_RIGHT action=STOP");
            Assert.Equal(1, m_Program.m_Device.m_dicState[new Guid(CAM1)].m_nPan);

            // AUTO_ABS keeps panning for session 9 until stopped; the wait only needs the pan to
            // pass 1.
            m_Program.m_Viewer.Send(strPtz + " cmd=AUTO_ABS action=START sess=9");
            WaitFor(() => m_Program.m_Device.m_dicState[new Guid(CAM1)].m_nPan > 1);
            m_Program.m_Viewer.Send(strPtz + " cmd=AUTO_ABS action=STOP sess=9");

            // A tour over presets 1 and 2 with duration 1; three preset moves show it cycles, and
            // after the UP_DOWN STOP no move may be added within 1.5 s.
            m_Program.m_Viewer.Send(strPtz + " cmd=REFLASH_PTZ_LIST action=PRESET_GROUP_START presets=1,2 duration=1");
            WaitFor(() => DeviceLog("MOVE/MOVE_PRESET") >= 3);
            m_Program.m_Viewer.Send(strPtz + " cmd=UP_DOWN action=STOP");
            int nMoves = DeviceLog("MOVE/MOVE_PRESET");
            Thread.Sleep(1500);
            Assert.Equal(nMoves, DeviceLog("MOVE/MOVE_PRESET"));
        }

        [Fact]
        public void APresetTourTakesAShorterListWhileRunning()
        {
            string strTour = "PTZ_CONTROL NONE " + CAM1 + " cmd=REFLASH_PTZ_LIST action=PRESET_GROUP_START duration=1 presets=";
            int nMoves = DeviceLog("MOVE/MOVE_PRESET");
            m_Program.m_Viewer.Send(strTour + "1,2,3");
            WaitFor(() => DeviceLog("MOVE/MOVE_PRESET") > nMoves);
            // Sending a one-preset list while the 1,2,3 tour runs must switch the running tour so
            // the camera reaches preset 4.
            m_Program.m_Viewer.Send(strTour + "4");
            WaitFor(() => m_Program.m_Device.m_dicState[new Guid(CAM1)].m_nPreset == 4);
            // Stopping the tour keeps it from moving CAM1 during later tests.
            m_Program.m_Viewer.Send("PTZ_CONTROL NONE " + CAM1 + " cmd=UP_DOWN action=STOP");
        }

        [Fact]
        public void TranscodingStaysOffWithoutTheDongle()
        {
            m_Program.m_Viewer.Send("REQ_UPDATE_LICENSE NONE " + GATEWAY);
            // The license sent to the management server has its first key inactive, and with that
            // an OPEN_MEDIA asking for a HIGH transcoder is refused.
            lock (m_Program.m_MgmtServer.m_lstRequest)
                Assert.False(((License)m_Program.m_MgmtServer.m_lstRequest.Last(ReqObj => ReqObj.m_nCommand == REQ_TYPE.REQ_LICENSE).m_lstData[0]).lstKeyInfo[0].bActivation);

            RequestObj ReqObj = m_Program.m_Viewer.Send("OPEN_MEDIA NONE " + CAM2 + " profile=1 sess=8 transcoder=HIGH");
            lock (m_Program.m_Viewer.m_lstResponse)
                Assert.Equal(RES_CODE.RES_CODE_TRANSCODER_NOT_AVAILABLE, m_Program.m_Viewer.m_lstResponse.Single(ResObj => ResObj.m_nSeqID == ReqObj.m_nSeqID).m_nResCode);
        }

        [Fact]
        public void TalkSendsTheWaveToTheSpeaker()
        {
            // The device counts talk bytes received for CAM1; the wait ends when exactly the whole
            // wave has arrived.
            m_Program.m_Viewer.Send("TALK_ACTION NONE " + CAM1 + " index=1");
            // 0.5 s of 8 kHz 16-bit samples, one G.711 byte each.
            WaitFor(() => m_Program.m_Device.m_dicState[new Guid(CAM1)].m_nTalkBytes == 4000);
        }

        [Fact]
        public void RecorderSchedulesAndSearchFollowTheRecorder()
        {
            // The recorder's schedules reach the device after start, so the wait is for their
            // revision numbers to add up to 4.
            WaitFor(() =>
            {
                lock (m_Program.m_Device.m_dicSchedule)
                    return m_Program.m_Device.m_dicSchedule[new Guid(RECORDER)].Values.Sum(schedule => schedule.RevisionNumber) == 4;
            });

            // end is fixed and start varies: a valid range makes the device log both ends with
            // their DST flags, while a start at the Unix epoch is refused with
            // CHANNEL_INVALID_SEARCH_TIME.
            string strSearch = "SEARCH_OPEN_ARCHIVE NONE " + RECORDER + " dest=REC end=2025-01-10T10:00:00 start=";
            m_Program.m_Viewer.Send(strSearch + "2024-07-01T10:00:00");
            Assert.Equal(1, DeviceLog("2024-07-01 (DST 1) to 2025-01-10 (DST 0)"));
            Assert.Equal(RES_CODE.CHANNEL_INVALID_SEARCH_TIME, m_Program.m_Viewer.Send(strSearch + "1970-01-01T00:00:00").m_nResCode);
        }

        [Fact]
        public void WebServerWatchdogRunsAtStart()
        {
            string strCheck = "HttpPort config(4512) != Apache config(-1)";
            // Any log file may hold the mismatch line; its leading 23-character timestamp must be
            // no earlier than a second before the fixture started, so older runs' lines don't
            // count.
            Assert.Contains(Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log"), "*.log").SelectMany(File.ReadAllLines),
                line => line.Contains(strCheck) && DateTime.ParseExact(line.Substring(0, 23), "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) >= m_Fixture.m_tStart.AddSeconds(-1));

            // A REQ_VIDEO_PROFILE for CAM1 must return four profiles.
            RequestObj ReqObj = m_Program.m_Viewer.Send("REQ_VIDEO_PROFILE NONE " + CAM1);
            Assert.Equal(4, ((VideoProfile)ReqObj.m_lstData[0]).m_lstProfile.Count);
        }
    }
}
