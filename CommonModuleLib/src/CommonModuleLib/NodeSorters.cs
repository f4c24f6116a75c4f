/*
 * Sorts tree nodes with the WinForms IComparer that TreeView sorting uses. The shared Compare
 * takes the NodeInfo from each node's Tag, asks the subclass's key comparison, and falls back to
 * the node text when that gives 0. Each subclass therefore only supplies its key, and nodes with
 * equal keys always end up ordered by their text.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using CommonCustomControlLib.CustomTreeView;

namespace CommonModuleLib
{
    /// <summary>
    /// Base of the sorters: compares the NodeInfo of two nodes, then their text.
    /// </summary>
    public abstract class NodeSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            // The casts throw InvalidCastException for anything that is not a TreeNode.
            TreeNode a = (TreeNode)x, b = (TreeNode)y;
            // A node without a NodeInfo tag is compared as a default NodeInfo, so it still sorts
            // rather than failing.
            int nResult = Compare(a.Tag as NodeInfo ?? new NodeInfo(), b.Tag as NodeInfo ?? new NodeInfo());
            return (nResult != 0) ? nResult : string.Compare(a.Text, b.Text, StringComparison.CurrentCulture);
        }

        protected abstract int Compare(NodeInfo a, NodeInfo b);
    }

    /// <summary>
    /// The units' own order: ordering number, then creation time, then UID.
    /// </summary>
    public class NodeSorterByUID : NodeSorter
    {
        protected override int Compare(NodeInfo a, NodeInfo b)
        {
            int nResult = a.nOrderingNumber.CompareTo(b.nOrderingNumber);
            if (nResult == 0)
                nResult = a.CreateTime.CompareTo(b.CreateTime);
            // The ordinal UID comparison gives a culture-independent last tie-break before the
            // text.
            return (nResult != 0) ? nResult : string.CompareOrdinal(a.UID, b.UID);
        }
    }

    public class NodeSorterByName : NodeSorter
    {
        protected override int Compare(NodeInfo a, NodeInfo b)
        {
            // Returning 0 leaves the order to the base class's culture-aware text comparison.
            return 0;
        }
    }

    public class NodeSorterByType : NodeSorter
    {
        protected override int Compare(NodeInfo a, NodeInfo b)
        {
            return a.NodeType.CompareTo(b.NodeType);
        }
    }

    /// <summary>
    /// Connected nodes first.
    /// </summary>
    public class NodeSorterByConnect : NodeSorter
    {
        protected override int Compare(NodeInfo a, NodeInfo b)
        {
            // The operands are swapped so that connected sorts first: for a connected and b not,
            // false.CompareTo(true) is -1.
            return IsConnected(b).CompareTo(IsConnected(a));
        }

        private static bool IsConnected(NodeInfo info)
        {
            return info.NodeStatus == NODESTATUS.CONNECT || info.NodeStatus == NODESTATUS.NORMAL || info.NodeStatus == NODESTATUS.GOOD;
        }
    }
}
