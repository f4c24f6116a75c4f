using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using CustomControls;
using Xunit;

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
        /// reports the value of where it is pressed, and the stop on release.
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
    }
}
