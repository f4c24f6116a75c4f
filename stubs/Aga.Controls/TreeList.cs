// Stands for Aga.Controls.Tree, the WPF tree-list control (a list view whose first column holds
// a tree), which the package registry does not serve: the model interface, the nodes and the list
// that shows the expanded nodes of a model in order.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace Aga.Controls.Tree
{
    /// <summary>
    /// Gives the children of a model object; null stands for the root.
    /// </summary>
    public interface ITreeModel
    {
        IEnumerable GetChildren(object parent);
        bool HasChildren(object parent);
    }

    /// <summary>
    /// A row of the tree: the model object (Tag), its place in the tree, and whether its children show.
    /// </summary>
    public class TreeNode : INotifyPropertyChanged
    {
        private readonly TreeList m_Tree;
        private bool m_bIsExpanded;
        private List<TreeNode> m_lstChildren;

        internal TreeNode(TreeList tree, TreeNode parent, object tag, int nLevel)
        {
            m_Tree = tree;
            Parent = parent;
            Tag = tag;
            Level = nLevel;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public TreeNode Parent { get; private set; }
        public object Tag { get; private set; }
        public int Level { get; private set; }

        public bool HasChildren
        {
            get { return m_Tree.Model.HasChildren(Tag); }
        }

        /// <summary>
        /// The child nodes, made from the model on first use.
        /// </summary>
        public IList<TreeNode> Children
        {
            get
            {
                if (m_lstChildren == null)
                    m_lstChildren = m_Tree.Model.GetChildren(Tag).Cast<object>().Select(c => new TreeNode(m_Tree, this, c, Level + 1)).ToList();
                return m_lstChildren;
            }
        }

        public bool IsExpanded
        {
            get { return m_bIsExpanded; }
            set
            {
                if (m_bIsExpanded == value)
                    return;
                m_bIsExpanded = value;
                m_Tree.ShowNodes();
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("IsExpanded"));
            }
        }
    }

    /// <summary>
    /// A list view over a tree model; its items are the nodes whose parents are all expanded.
    /// </summary>
    public class TreeList : ListView
    {
        private readonly ObservableCollection<TreeNode> m_lstRow = new ObservableCollection<TreeNode>();
        private ITreeModel m_Model;
        private List<TreeNode> m_lstNode = new List<TreeNode>();

        public TreeList()
        {
            ItemsSource = m_lstRow;
        }

        public ITreeModel Model
        {
            get { return m_Model; }
            set
            {
                m_Model = value;
                m_lstNode = (value == null) ? new List<TreeNode>() : value.GetChildren(null).Cast<object>().Select(c => new TreeNode(this, null, c, 0)).ToList();
                ShowNodes();
            }
        }

        /// <summary>
        /// The top nodes of the model.
        /// </summary>
        public IEnumerable<TreeNode> Nodes
        {
            get { return m_lstNode; }
        }

        internal void ShowNodes()
        {
            m_lstRow.Clear();
            foreach (TreeNode node in m_lstNode)
                AddRow(node);
        }

        private void AddRow(TreeNode node)
        {
            m_lstRow.Add(node);
            if (node.IsExpanded)
                foreach (TreeNode child in node.Children)
                    AddRow(child);
        }
    }
}
