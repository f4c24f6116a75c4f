extern alias Module;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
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
    /// The controls of 003 that stand on their own, as the example hosts them, driven through
    /// their handlers; what the example prints is read back.
    /// </summary>
    public class ControlTests : IDisposable
    {
        Form m_Form = new Form { Size = new Size(600, 600) };
        StringWriter m_Printed = new StringWriter();

        public ControlTests()
        {
            Console.SetOut(m_Printed);
        }

        public void Dispose()
        {
            m_Form.Close();
            Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
        }

        /// <summary>
        /// The example puts the control on the form as on its own window, and the form is shown.
        /// </summary>
        void Example(string strControl, string strFile)
        {
            ModuleExample.Program.Show(m_Form, strControl, strFile);
            m_Form.Show();
        }

        /// <summary>
        /// The lines the example has printed.
        /// </summary>
        string[] Printed()
        {
            lock (Console.Out)
                return m_Printed.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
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
        /// The example's search panels: the radio clicked and the mode set are printed by the
        /// example; masking follows the backup permission. The event search criteria: dates, time
        /// type, confirm status (none picked is all three), user and the calendar buttons.
        /// </summary>
        [Fact]
        public void Search_ModePrintedAndEventCriteriaFromTheExample()
        {
            Example("search", null);
            Controls.SearchModePanel modes = m_Form.Controls.OfType<Controls.SearchModePanel>().Single();
            EventSearchPanel criteria = m_Form.Controls.OfType<EventSearchPanel>().Single();
            ((RadioButton)MenuTests.GetField(modes, "smartRadio")).PerformClick();
            modes.SetSearchMode("posRadio");
            modes.SetBackupPermission(false);
            Assert.Equal(new[] { "search mode smartRadio", "search mode posRadio" }, Printed());
            Assert.False(((Control)MenuTests.GetField(modes, "maskingRadio")).Enabled);

            criteria.SetStartTimeCalendar(2024, 7, 1);
            criteria.SetStartTimeDateTime(10, 0, 0);
            criteria.TimeIndex = 1;
            criteria.SetUserID("alice");
            Assert.Equal(new DateTime(2024, 7, 1, 10, 0, 0), criteria.GetStartTime());
            Assert.Equal(CONFIRM_STATUS.STATUS_EVENT_FIRST_OCCUR | CONFIRM_STATUS.STATUS_CONFIRM_EVENT_CONFIRM | CONFIRM_STATUS.STATUS_LOG, criteria.GetStatus);
            criteria.SetConfirmStatus(2);
            Assert.Equal(CONFIRM_STATUS.STATUS_CONFIRM_EVENT_CONFIRM, criteria.GetStatus);
            Assert.Equal(new object[] { 1, "alice" }, new object[] { criteria.TimeIndex, criteria.GetUserID() });
            object calendar = null;
            criteria.ShowCalendarEvent += (s, e) => calendar = s;
            Call(criteria, "EndCalendar_Click", null, EventArgs.Empty);
            Assert.Equal(1, calendar);
        }

        /// <summary>
        /// The example's PTZ panel for its PTZ camera: the Up arrow moves the ball up and prints
        /// the key, its release the stop; the ball dragged up and right gives a positive pan and
        /// tilt, released the stop; right-down goes down; the speed track and the zoom slide are
        /// enabled and print each new value pressed or dragged to, the zoom its stop on release.
        /// </summary>
        [Fact]
        public void Ptz_KeysBallSpeedAndZoomFromTheExample()
        {
            Example("ptz", null);
            PTZPanel panel = m_Form.Controls.OfType<PTZPanel>().Single();
            List<Point> lstMove = new List<Point>();
            panel.PtzMove += pt => lstMove.Add(pt);
            PtzBall ball = panel.m_PtzBall;
            PictureBox pic = (PictureBox)MenuTests.GetField(ball, "PtzBallPIc");
            int nCenterY = pic.Top;
            Call(ball.btnUp, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal(nCenterY - 30, pic.Top);
            Call(ball.btnUp, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
            Assert.Equal(nCenterY, pic.Top);
            ball.Set_Key_SyncMove(PTZ_ACTION.Pan_R_Down);
            Assert.Equal(nCenterY + 30, pic.Top);
            Call(ball, "PtzBallCtrl_MouseDown", ball, new MouseEventArgs(MouseButtons.Left, 1, ball.Width / 2 + 20, ball.Height / 2 - 20, 0));
            Call(ball, "PtzBallCtrl_MouseUp", ball, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            Assert.True(lstMove[0].X > 0 && lstMove[0].Y > 0);
            Assert.Equal(Point.Empty, lstMove[1]);

            PTZSpeedTrack speed = m_Form.Controls.OfType<PTZSpeedTrack>().Single();
            Call(speed, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 0, 0));
            Call(speed, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, 10, 30, 0));
            Call(speed, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 1, 10, 200, 0));
            ZoomSpeedSlide zoom = m_Form.Controls.OfType<ZoomSpeedSlide>().Single();
            Call(zoom, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1000, 10, 0));
            Call(zoom, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1000, 10, 0));
            Assert.True(zoom.bPtzStop);
            string[] arrExpected = { "ptz key " + PTZ_ACTION.Tilt_Up, "ptz key stop", "ptz speed 10", "ptz speed 8", "ptz speed 1", "zoom speed 100" };
            Assert.Equal(arrExpected, Printed().Where(s => s.StartsWith("ptz key") || s.Contains("speed")));
        }

        /// <summary>
        /// The example hands its preset form the PTZ camera's preset answer: the presets are
        /// listed, padded with grey "PRESET nn" up to 20. Its preset hot key, in the application's
        /// message filter: with Num Lock on, Ctrl held down on keypad 1, 2 and Enter goes to preset
        /// 12. The keys are pressed on the X server's keyboard (XTest); the User32 stand-in reads
        /// Ctrl's state back from it.
        /// </summary>
        [Fact]
        public void Preset_ListedFromTheAnswerAndHotKeyGoesToThePreset()
        {
            Example("preset", null);
            MenuTests.Pump(() => Application.OpenForms.OfType<PresetForm>().Any());
            PresetForm form = Application.OpenForms.OfType<PresetForm>().Single();
            ListView list = (ListView)MenuTests.GetField(form, "PresetList");
            Assert.Equal(20, list.Items.Count);
            Assert.Equal(new[] { "Entrance", "Stairs", "PRESET 03" }, list.Items.Cast<ListViewItem>().Take(3).Select(i => i.Text).ToArray());
            list.Focus();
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
            Assert.Equal(new[] { string.Format("preset {0} {1} 12", PTZ_COMMAND.COM_PRESET, PTZ_ACTION.Preset_Go) }, Printed());
        }

        /// <summary>
        /// A preset list answered again replaces the list shown: still 20 rows.
        /// </summary>
        [Fact]
        public void Preset_SecondAnswerReplacesTheList()
        {
            PresetForm form = new PresetForm();
            PtzCtrl presets = new PtzCtrl();
            presets.m_lstItem.Add(new PtzCtrl.ListItem { m_nIndex = 1, m_strName = "Entrance" });
            RequestObj answer = new RequestObj(REQ_TYPE.PTZCTRL_LISTPOS_NOTITY);
            answer.m_lstData.Add(presets);
            form.OnResponse(answer);
            form.OnResponse(answer);
            Assert.Equal(20, ((ListView)MenuTests.GetField(form, "PresetList")).Items.Count);
            form.Dispose();
        }

        /// <summary>
        /// The example's access event: its card holder and door in the list, and its snapshot
        /// fetched from the snapshot server the example starts.
        /// </summary>
        [Fact]
        public void AccessEventDetail_ListsTheEventAndFetchesItsSnapshot()
        {
            Example("access", null);
            TSEventDetailControl detail = m_Form.Controls.OfType<TSEventDetailControl>().Single();
            PictureBox picture = (PictureBox)MenuTests.GetField(detail, "pictureBox1");
            MenuTests.Pump(() => picture.Image != null);
            Assert.Equal(new Size(220, 150), picture.Image.Size);
            DataGridView rows = (DataGridView)MenuTests.GetField(detail, "m_dataListView");
            Assert.Contains("Alice", rows.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Select(c => c.Value as string));
        }

        /// <summary>
        /// The example's layout list names its monitors; a click on its right arrow selects the
        /// next monitor, on its left arrow the one before. The clicks are made on the X server
        /// (XTest), where the monitor's name lies beside the arrows, not over them.
        /// </summary>
        [Fact]
        public void LayoutList_ArrowsSelectTheMonitor()
        {
            Example("lists", null);
            CustomLayoutList layouts = m_Form.Controls.OfType<CustomLayoutList>().Single();
            Label label = (Label)MenuTests.GetField(layouts, "label_Monitor");
            Assert.Equal("IDS_CMS_LIVEVIEWER", label.Text);
            Click((Control)MenuTests.GetField(layouts, "btn_Right"));
            MenuTests.Pump(() => label.Text != "IDS_CMS_LIVEVIEWER");
            Assert.Equal("IDS_CMS_MULTIMONITOR 1", label.Text);
            Click((Control)MenuTests.GetField(layouts, "btn_Left"));
            MenuTests.Pump(() => Printed().Length > 1);
            Assert.Equal(new[] { "monitor 2 selected", "monitor 1 selected" }, Printed());
        }

        /// <summary>
        /// The layout list of a ViewSafe client starts on its first multi-monitor, screen 2.
        /// </summary>
        [Fact]
        public void LayoutList_ViewSafeStartsOnScreenTwo()
        {
            CustomLayoutList layouts = Show(new CustomLayoutList());
            layouts.SetMantype(MAN_TYPE.ViewSafe);
            Assert.Equal(2u, layouts.MonitorScreenID);
            Assert.Equal("IDS_CMS_MULTIMONITOR 1", ((Label)MenuTests.GetField(layouts, "label_Monitor")).Text);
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
        /// A 440 Hz tone of the given samples, 16-bit mono at the given rate.
        /// </summary>
        static string Tone(string strFile, int nRate, int nSamples)
        {
            using (WaveFileWriter writer = new WaveFileWriter(strFile, new WaveFormat(nRate, 16, 1)))
                for (int i = 0; i < nSamples; i++)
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
            string strWav = Tone("tone.wav", 44100, 13230), strPlayed = Path.GetFullPath("played.raw");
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
        /// A WAV file for the talk to a camera, as the example starts it: 1.5 s of 8 kHz, 12000
        /// samples, cut into frames of 2048 bytes, each encoded to G.711 (stubs/DecoderLib) and
        /// handed on; every sample comes out, one byte each, and the stop comes after the last frame.
        /// </summary>
        [Fact]
        public void Talk_EverySampleHandedOnInFramesThenTheStop()
        {
            Example("talk", Tone("talk.wav", 8000, 12000));
            MenuTests.Pump(() => Printed().Contains("talk stopped"));
            string[] arrFrame = Enumerable.Repeat("talk REQ_SEND_DATA to 1 camera(s): 1024 bytes", 11).Concat(new[] { "talk REQ_SEND_DATA to 1 camera(s): 736 bytes", "talk stopped" }).ToArray();
            Assert.Equal(arrFrame, Printed());
        }

        /// <summary>
        /// A talk of a 10 s file closed while it is handed on: its threads end at once, so the
        /// close takes no longer than the pause after a file.
        /// </summary>
        [Fact]
        public void Talk_ClosedWhileTalkingEndsAtOnce()
        {
            Example("talk", Tone("talk10.wav", 8000, 80000));
            MenuTests.Pump(() => Printed().Length > 0);
            Stopwatch watch = Stopwatch.StartNew();
            m_Form.Close();
            Assert.InRange(watch.ElapsedMilliseconds, 0, 3000);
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
        /// The example's PTZ panel with its joystick (the DxInput stand-in reading the file
        /// JOYSTICK_DEVICE of App.config in place of /dev/input/js0): the stick pushed right moves
        /// the ball right and pans right; released, it sends the stop.
        /// </summary>
        [Fact]
        public void Joystick_StickMovesTheBallAndPans()
        {
            using (FileStream stick = new FileStream(ConfigurationManager.AppSettings["JOYSTICK_DEVICE"], FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                Example("ptz", null);
                List<Point> lstMove = new List<Point>();
                m_Form.Controls.OfType<PTZPanel>().Single().PtzMove += pt => lstMove.Add(pt);
                Stick(stick, 0, 32767);
                MenuTests.Pump(() => lstMove.Count > 0);
                Stick(stick, 0, 0);
                MenuTests.Pump(() => lstMove.Contains(Point.Empty));
                m_Form.Close();
                Assert.True(lstMove[0].X > 0 && Math.Abs(lstMove[0].Y) <= 1, lstMove[0].ToString());
                Assert.Equal(Point.Empty, lstMove.Last());
            }
        }

        /// <summary>
        /// The left button pressed and released on the middle of the control.
        /// </summary>
        static void Click(Control control)
        {
            Point pt = control.PointToScreen(new Point(control.Width / 2, control.Height / 2));
            IntPtr pDisplay = XOpenDisplay(IntPtr.Zero);
            XTestFakeMotionEvent(pDisplay, 0, pt.X, pt.Y, IntPtr.Zero);
            XTestFakeButtonEvent(pDisplay, 1, true, IntPtr.Zero);
            XTestFakeButtonEvent(pDisplay, 1, false, IntPtr.Zero);
            XFlush(pDisplay);
            for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < 300; )
                Application.DoEvents();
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
        [DllImport("libXtst.so.6")]
        static extern int XTestFakeButtonEvent(IntPtr pDisplay, uint nButton, bool bPress, IntPtr nDelay);
    }
}
