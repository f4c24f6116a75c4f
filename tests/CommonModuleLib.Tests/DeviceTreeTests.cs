using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CommonLib;
using CommonLib.Channels;
using CommonLib.IManager;
using Xunit;

namespace CommonModuleLib.Tests
{
    public class DeviceTreeTests
    {
        /// <summary>
        /// The host's start of the device tree: a menu on a form, the site table of the
        /// DataCenter handed to the tree, which shows site, recorder and its two cameras, each
        /// named "name(address)".
        /// </summary>
        [Fact]
        public void DeviceTree_ShowsSiteRecorderAndCamerasOfDataCenter()
        {
            DataCenter dataCenter = new DataCenter();
            Site site = new Site(Guid.NewGuid(), Guid.Empty) { Name = "Site A" };
            Recorder recorder = new Recorder(Guid.NewGuid(), site.Uuid, RECORDER_TYPE.NONE) { Name = "NVR 1" };
            Camera cam1 = new Camera(Guid.NewGuid(), recorder.Uuid) { Name = "Door", PeerAddress = "127.0.0.1" };
            Camera cam2 = new Camera(Guid.NewGuid(), recorder.Uuid) { Name = "Hall", PeerAddress = "127.0.0.1" };
            foreach (BaseUnit unit in new BaseUnit[] { site, recorder, cam1, cam2 })
            {
                BaseUnit channel = unit;
                dataCenter.AddChannel(ref channel);
            }
            SiteTable table = new SiteTable(Guid.NewGuid(), Guid.Empty);
            table.AddNode(site.Uuid, Guid.Empty, 0, CHANNEL_TYPE.SITE);
            table.AddNode(cam1.Uuid, site.Uuid, 1, CHANNEL_TYPE.CAMERA);
            table.AddNode(cam2.Uuid, site.Uuid, 2, CHANNEL_TYPE.CAMERA);

            using (Form form = new Form())
            {
                MenuComponent menu = new MenuComponent(new BaseMan(), MAN_TYPE.MON) { m_DataCenter = dataCenter, Dock = DockStyle.Fill };
                form.Controls.Add(menu);
                form.Show();
                DeviceTreeCtrl deviceTree = new DeviceTreeCtrl(menu);
                List<SiteTable.ChannelNode> lstSite = new List<SiteTable.ChannelNode> { table.GetNode(site.Uuid) };
                deviceTree.Init_AssignDictionary(lstSite);
                deviceTree.AddTreeNode(lstSite);
                Application.DoEvents();

                TreeNodeCollection nodes = menu.CustomDeviceTreeview.treeView.Nodes;
                TreeNode siteNode = nodes.Find(site.Uuid.ToString(), true).Single();
                TreeNode recorderNode = siteNode.Nodes.Find(recorder.Uuid.ToString(), false).Single();
                Assert.Equal(new[] { "Door(127.0.0.1)", "Hall(127.0.0.1)" }, recorderNode.Nodes.Cast<TreeNode>().Select(n => n.Text).OrderBy(s => s));
            }
        }
    }
}
