using System;
using System.Linq;
using System.Windows.Forms;
using CommonLib;
using Xunit;
namespace CommonModuleLib.Tests
{
    public class DebugTests : MenuTests
    {
        static string Dump(TreeNodeCollection nodes, string ind = "") { return string.Concat(nodes.Cast<TreeNode>().Select(n => ind + n.Text + "\n" + Dump(n.Nodes, ind + "  "))); }
        [Fact]
        public void Dbg()
        {
            var host = Host(MAN_TYPE.EVENTOR);
            Assert.Equal("", "ALARM\n" + Dump(host.m_Menu.CustomAlarmTreeview.treeView.Nodes) + "POS\n" + Dump(host.m_Menu.CustomPosTreeview.treeView.Nodes) + "DEV\n" + Dump(host.m_Menu.CustomDeviceTreeview.treeView.Nodes));
        }
    }
}
