extern alias Module;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using CommonLib.Control;
using CustomControls;
using CustomControls.CustomScrollBar;
using NAudio.Wave;
using Xunit;
using CustomListItem = Module::CustomControls.CustomListItem;

namespace CommonModuleLib.Tests
{
    /// <summary>
    /// The controls of 003 that stand on their own, driven through their handlers.
    /// </summary>
    public class ControlTests : IDisposable
    {
        Form m_Form = new Form { Size = new Size(600, 600) };

        public void Dispose()
        {
            m_Form.Close();
        }

        T Show<T>(T control) where T : Control
        {
            m_Form.Controls.Add(control);
            m_Form.Show();
            return control;
        }

        static object Call(object obj, string strName, params object[] args)
        {
            return MenuTests.Invoke(obj, strName, args);
        }

        /// <summary>
        /// Panes added by priority, removed, collapsed and expanded back; the scroll menu moves
        /// the scroll bar.
        /// </summary>
        [Fact]
        public void GroupPanes_InsertByPriorityRemoveCollapseExpand()
        {
            CtrlGroupPaneBarEx bar = Show(new CtrlGroupPaneBarEx(new MenuComponent(new CommonLib.IManager.BaseMan(), MAN_TYPE.MON)) { Size = new Size(200, 300) });
            bar.RemoveAll();
            bar.InsertPane(2, new Label(), "Two");
            bar.InsertPane(0, new Label(), "Zero");
            bar.InsertPane(1, new Label(), "One");
            Assert.Equal(new[] { "Zero", "One", "Two" }, bar.groupPane.Select(p => p.Text).ToArray());
            bar.RemovePane("One");
            Assert.Equal(new[] { "Zero", "Two" }, bar.groupPane.Select(p => p.Text).ToArray());
            bar.CollapseAll();
            Assert.True(bar.groupPane.All(p => !p.Expanded));
            bar.ExpandAll();
            Assert.True(bar.groupPane.All(p => p.Expanded));
        }

        /// <summary>
        /// The ball dragged up and right gives a positive pan and tilt, released gives the stop;
        /// the keys move the ball the way they name (right-down goes down); the zoom slide
        /// reports the value of where it is pressed, and the stop on release; the speed track
        /// reports each new value pressed or dragged to, 10 at the top down to 1 at the bottom.
        /// </summary>
        [Fact]
        public void Ptz_BallSpeedAndZoomValues()
        {
            PTZPanel panel = Show(new PTZPanel());
            List<Point> lstMove = new List<Point>();
            panel.PtzMove += pt => lstMove.Add(pt);
            PtzBall ball = panel.m_PtzBall;
            Call(ball, "PtzBallCtrl_MouseDown", ball, new MouseEventArgs(MouseButtons.Left, 1, ball.Width / 2 + 20, ball.Height / 2 - 20, 0));
            Call(ball, "PtzBallCtrl_MouseUp", ball, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.True(lstMove[0].X > 0 && lstMove[0].Y > 0);
            Assert.Equal(Point.Empty, lstMove[1]);
            PictureBox pic = (PictureBox)MenuTests.GetField(ball, "PtzBallPIc");
            int nCenterY = pic.Top;
            ball.Set_Key_SyncMove(PTZ_ACTION.Pan_R_Down);
            Assert.Equal(nCenterY + 30, pic.Top);
            ball.Set_Key_SyncMove(PTZ_ACTION.Pan_R_Up);
            Assert.Equal(nCenterY - 30, pic.Top);

            ZoomSpeedSlide zoom = Show(new ZoomSpeedSlide());
            float fZoom = 0;
            zoom.ValueChanged += (s, f) => fZoom = f;
            Call(zoom, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1000, 10, 0));
            Call(zoom, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1000, 10, 0));
            Assert.Equal(100f, fZoom);
            Assert.True(zoom.bPtzStop);

            PTZSpeedTrack speed = Show(new PTZSpeedTrack());
            List<int> lstSpeed = new List<int>();
            speed.OnChangedValue += n => lstSpeed.Add(n);
            Call(speed, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 0, 0));
            Call(speed, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, 10, 30, 0));
            Call(speed, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, 10, 200, 0));
            Assert.Equal(new[] { 10, 8, 1 }, lstSpeed);
        }

        /// <summary>
        /// The presets of a PTZ answer are listed, padded with grey "PRESET nn" up to 20.
        /// </summary>
        [Fact]
        public void Presets_ListedFromThePtzAnswer()
        {
            PresetForm form = new PresetForm();
            PtzCtrl ptz = new PtzCtrl();
            ptz.m_lstItem.Add(new PtzCtrl.ListItem { m_nIndex = 1, m_strName = "Door" });
            RequestObj answer = new RequestObj(REQ_TYPE.PTZCTRL_LISTPOS_NOTITY);
            answer.m_lstData.Add(ptz);
            form.OnResponse(answer);
            ListView list = (ListView)MenuTests.GetField(form, "PresetList");
            Assert.Equal(20, list.Items.Count);
            Assert.Equal(new[] { "Door", "PRESET 02" }, list.Items.Cast<ListViewItem>().Take(2).Select(i => i.Text).ToArray());

        }

        /// <summary>
        /// An access event's card holder and door in the list, and its snapshot fetched from the
        /// access-control web server.
        /// </summary>
        [Fact]
        public void AccessEventDetail_ListsTheEventAndFetchesItsSnapshot()
        {
            string strFolder = Path.Combine(Path.GetTempPath(), "module-test-snapshots");
            Directory.CreateDirectory(strFolder);
            using (Bitmap bmp = new Bitmap(8, 6))
                bmp.Save(Path.Combine(strFolder, "door.png"), ImageFormat.Png);
            using (new SnapshotServer.SnapshotServer(19480, strFolder))
            {
                MQ_Event mq = new MQ_Event();
                mq.Parameter[ParseMqEvent.ImageURL] = "http://127.0.0.1:19480/door.png";
                mq.Parameter[ParseMqEvent.cardHolderName] = "Alice";
                mq.Parameter[ParseMqEvent.ioStatausName] = "Door open";
                TSEventDetailControl detail = Show(new TSEventDetailControl(new Log { m_evtExtraInfo = mq }));
                detail.SetData(new Log { m_evtExtraInfo = mq });
                PictureBox picture = (PictureBox)MenuTests.GetField(detail, "pictureBox1");
                MenuTests.Pump(() => picture.Image != null);
                Assert.Equal(new Size(8, 6), picture.Image.Size);
                DataGridView rows = (DataGridView)MenuTests.GetField(detail, "m_dataListView");
                Assert.Contains("Alice", rows.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Select(c => c.Value as string));
            }
        }

        /// <summary>
        /// The layout list's arrows select the next and previous monitor.
        /// </summary>
        [Fact]
        public void LayoutList_ArrowsSelectTheMonitor()
        {
            CustomLayoutList layouts = Show(new CustomLayoutList());
            List<XScreenCtrl.XScreen> lstScreen = new List<XScreenCtrl.XScreen> { new XScreenCtrl.XScreen { nScreenID = 1, bSelectedScreen = true }, new XScreenCtrl.XScreen { nScreenID = 2 } };
            layouts.ChangeMonitor("Right", lstScreen);
            Assert.Equal(new object[] { 2u, false, true }, new object[] { layouts.MonitorScreenID, lstScreen[0].bSelectedScreen, lstScreen[1].bSelectedScreen });
            layouts.ChangeMonitor("Left", lstScreen);
            Assert.Equal(1u, layouts.MonitorScreenID);
        }

        /// <summary>
        /// The scroll list shows its bar once the layouts overflow and scrolls them by its value;
        /// deleting the selected layout selects the next and shifts the monitors' indexes; when
        /// they fit again the bar goes and the list is back at the top. The scroll panel moves
        /// its content to the end and back to the beginning.
        /// </summary>
        [Fact]
        public void ScrollListAndPanel_ScrollTheirContent()
        {
            CustomScrollList list = Show(new CustomScrollList { Dock = DockStyle.None, Size = new Size(280, 219) });
            CustomListItem[] arrItem = Enumerable.Range(0, 12).Select(i => new CustomListItem(new Layout { Uuid = Guid.NewGuid(), Name = "L" + i })).ToArray();
            foreach (CustomListItem item in arrItem)
                list.Add(item);
            list.vScrollBar.Value = 50;
            Assert.Equal(new object[] { true, -50 }, new object[] { list.vScrollBar.Visible, list.LayoutListControl.Top });
            list.SelectedIndex = 1;
            int[] arrMonitor = { 1, 5, -1, -1 };
            Assert.Equal(2, list.Delete(arrItem[1], arrMonitor));
            Assert.Equal(new[] { -1, 4, -1, -1 }, arrMonitor);
            foreach (CustomListItem item in arrItem.Skip(2).Take(5))
                list.Delete(item, arrMonitor);
            Assert.Equal(new object[] { false, 0 }, new object[] { list.vScrollBar.Visible, list.LayoutListControl.Top });

            CustomScrollablePanel panel = Show(new CustomScrollablePanel { AutoScroll = true, Size = new Size(200, 200) });
            Panel content = new Panel { Size = new Size(100, 500) };
            panel.Controls.Add(content);
            panel.Height = 210;
            panel.MoveVScrollEnd();
            Assert.Equal(-290, content.Top);
            panel.MoveVScrollBegin();
            Assert.Equal(0, content.Top);
        }

        /// <summary>
        /// 300 ms of a 440 Hz tone, 16-bit mono at the given rate.
        /// </summary>
        static string Tone(string strFile, int nRate)
        {
            using (WaveFileWriter writer = new WaveFileWriter(strFile, new WaveFormat(nRate, 16, 1)))
                for (int i = 0; i < nRate * 3 / 10; i++)
                    writer.WriteSample((float)(0.25 * Math.Sin(2 * Math.PI * 440 * i / nRate)));
            return Path.GetFullPath(strFile);
        }

        /// <summary>
        /// A WAV and an MP3 file each play to their end at their rate on the sound device (the
        /// stand-in of stubs/WinMM, which records what it plays into WAVEOUT_FILE): the WAV's
        /// samples as they are, the MP3 decoded (stubs/Msacm32) to the tone it holds.
        /// </summary>
        [Fact]
        public void Sound_WavAndMp3PlayToTheDevice()
        {
            string strWav = Tone("tone.wav", 44100), strPlayed = Path.GetFullPath("played.raw");
            File.Delete(strPlayed);
            Environment.SetEnvironmentVariable("WAVEOUT_FILE", strPlayed);
            SoundConverter sound = new SoundConverter();
            foreach (string strFile in new[] { strWav, Path.GetFullPath("tone.mp3") })
            {
                Stopwatch watch = Stopwatch.StartNew();
                sound.PlaySound(strFile);
                MenuTests.Pump(() => sound.waveOut.PlaybackState == PlaybackState.Stopped);
                Assert.InRange(watch.ElapsedMilliseconds, 280, 2000);
            }
            sound.StopWavOut();
            Environment.SetEnvironmentVariable("WAVEOUT_FILE", null);
            byte[] arrPlayed = File.ReadAllBytes(strPlayed), arrWav;
            using (WaveFileReader reader = new WaveFileReader(strWav))
                reader.Read(arrWav = new byte[reader.Length], 0, arrWav.Length);
            Assert.Equal(arrWav, arrPlayed.Take(arrWav.Length));
            int nPeak = Enumerable.Range(0, (arrPlayed.Length - arrWav.Length) / 2).Max(i => Math.Abs((int)BitConverter.ToInt16(arrPlayed, arrWav.Length + 2 * i)));
            Assert.InRange(nPeak, 6000, 11000);
        }

        /// <summary>
        /// A WAV file for the talk to a camera: converted to 8 kHz (stubs/Msacm32), cut into
        /// frames of 2048 bytes (the first 44 read as a header), each encoded to G.711
        /// (stubs/DecoderLib) and handed on with the camera list; at the end the stop is called.
        /// AudioCapture is internal and nothing in 003 creates it: the test makes it through
        /// reflection with the arguments of its file constructor.
        /// </summary>
        [Fact]
        public void Talk_WavFileEncodedAndHandedOnInFrames()
        {
            List<Camera> lstCamera = new List<Camera> { new Camera(Guid.NewGuid(), Guid.NewGuid()) };
            List<byte[]> lstFrame = new List<byte[]>();
            bool bStopped = false;
            Del_TalkMediaData OnTalk = (lstCam, btFrame, nReq, nControl) => { if (lstCam == lstCamera && nReq == REQ_TYPE.REQ_SEND_DATA) lstFrame.Add(btFrame); };
            TalkEntity talk = new TalkEntity(Guid.NewGuid()) { m_nCodec = CODEC_TYPE.CODEC_AUDIO_G711U, m_nSampleRate = 8000, m_nBitsPerSample = 16, m_nChannel = 1 };
            object[] args = { OnTalk, (Del_StopSound)(() => bStopped = true), new List<string> { Tone("talk.wav", 16000) }, lstCamera, 0, talk };
            using ((IDisposable)Activator.CreateInstance(typeof(SoundConverter).Assembly.GetType("CommonModuleLib.AudioCapture"), args))
                MenuTests.Pump(() => bStopped);
            Assert.Equal(new[] { 1024, 1024, 330 }, lstFrame.Select(f => f.Length));
            Assert.True(lstFrame[0].Distinct().Count() > 10);
        }

        static void Stick(FileStream stick, int nAxis, short nValue)
        {
            byte[] arrEvent = new byte[8];
            BitConverter.GetBytes(nValue).CopyTo(arrEvent, 4);
            arrEvent[6] = 2;
            arrEvent[7] = (byte)nAxis;
            stick.Write(arrEvent, 0, 8);
            stick.Flush();
        }

        /// <summary>
        /// The PTZ panel's joystick (the DxInput stand-in reading the file JOYSTICK_DEVICE of
        /// App.config in place of /dev/input/js0): the stick pushed right moves the ball right
        /// and pans right; released, it sends the stop.
        /// </summary>
        [Fact]
        public void Joystick_StickMovesTheBallAndPans()
        {
            using (FileStream stick = new FileStream(ConfigurationManager.AppSettings["JOYSTICK_DEVICE"], FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                PTZPanel panel = Show(new PTZPanel());
                List<Point> lstMove = new List<Point>();
                panel.PtzMove += pt => lstMove.Add(pt);
                panel.m_JoysticCtrl.Active_Joystic(true, PTZ_CAP_TYPE.PTZ);
                Stick(stick, 0, 32767);
                MenuTests.Pump(() => lstMove.Count > 0);
                Stick(stick, 0, 0);
                MenuTests.Pump(() => lstMove.Contains(Point.Empty));
                m_Form.Close();
                Assert.True(lstMove[0].X > 0 && Math.Abs(lstMove[0].Y) <= 1, lstMove[0].ToString());
                Assert.Equal(Point.Empty, lstMove.Last());
            }
        }

        [DllImport("libX11.so.6")]
        static extern IntPtr XOpenDisplay(IntPtr strName);
        [DllImport("libX11.so.6")]
        static extern byte XKeysymToKeycode(IntPtr pDisplay, IntPtr nKeysym);
        [DllImport("libX11.so.6")]
        static extern int XFlush(IntPtr pDisplay);
        [DllImport("libXtst.so.6")]
        static extern int XTestFakeMotionEvent(IntPtr pDisplay, int nScreen, int nX, int nY, IntPtr nDelay);
        [DllImport("libXtst.so.6")]
        static extern int XTestFakeKeyEvent(IntPtr pDisplay, uint nKeycode, bool bPress, IntPtr nDelay);

        List<uint> m_lstPreset = new List<uint>();

        public void OnPreset(PTZ_COMMAND nCommand, PTZ_ACTION nAction, uint nIndex)
        {
            if (nCommand == PTZ_COMMAND.COM_PRESET && nAction == PTZ_ACTION.Preset_Go)
                m_lstPreset.Add(nIndex);
        }

        /// <summary>
        /// The preset hot key, in the application's message filter: with Num Lock on, Ctrl held
        /// down on keypad 1, 2 and Enter goes to preset 12. The keys are pressed on the X
        /// server's keyboard (XTest); the User32 stand-in reads Ctrl's state back from it.
        /// WinMsgHandler is internal and nothing in 003 creates it: the test makes it through
        /// reflection.
        /// </summary>
        [Fact]
        public void PresetHotKey_CtrlKeypadDigitsEnterGoesToThePreset()
        {
            Type type = typeof(PresetForm).Assembly.GetType("CommonModuleLib.WinMsgHandler");
            IMessageFilter filter = (IMessageFilter)Activator.CreateInstance(type, new UserControl());
            type.GetProperty("bActivate").SetValue(filter, true);
            FieldInfo request = type.GetField("deleFunction_Request");
            request.SetValue(filter, Delegate.CreateDelegate(request.FieldType, this, "OnPreset"));
            Application.AddMessageFilter(filter);
            Form form = new Form { Controls = { new TextBox() } };
            form.Show();
            form.Controls[0].Focus();
            IntPtr pDisplay = XOpenDisplay(IntPtr.Zero);
            XTestFakeMotionEvent(pDisplay, 0, form.Left + form.Width / 2, form.Top + form.Height / 2, IntPtr.Zero);
            // Keysyms: Num_Lock, Control_L, KP_1, KP_2, Return; negative is the release.
            foreach (int nKey in new[] { 0xFF7F, -0xFF7F, 0xFFE3, 0xFFB1, -0xFFB1, 0xFFB2, -0xFFB2, 0xFF0D, -0xFF0D, -0xFFE3 })
            {
                XTestFakeKeyEvent(pDisplay, XKeysymToKeycode(pDisplay, (IntPtr)Math.Abs(nKey)), nKey > 0, IntPtr.Zero);
                XFlush(pDisplay);
                for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 100; )
                    Application.DoEvents();
            }
            Application.RemoveMessageFilter(filter);
            form.Close();
            Assert.Equal(new uint[] { 12 }, m_lstPreset);
        }
    }
}
