using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ConfigurationManager.Model;

namespace ConfigurationManager.Infrastructure
{
    /// <summary>
    /// A node of the configuration trees: its children, its parent, and how its header looks.
    /// </summary>
    public class EnhancedTreeViewItem : ObservableObject
    {
        /// <summary>
        /// Gives the image of a node's header.
        /// </summary>
        public delegate string DeleGetTreeViewItemHeaderImageString(EnhancedTreeViewItem item);

        protected ObservableCollection<EnhancedTreeViewItem> children = new ObservableCollection<EnhancedTreeViewItem>();
        private EnhancedTreeViewItem m_Parent;
        private bool m_bIsSelected;
        private bool m_bIsExpanded;
        private bool m_bIsEnabled = true;
        private bool m_bIsEmphasized;
        private object m_Tag;
        private Brush m_Foreground = Brushes.Black;
        private FontStyle m_FontStyle = FontStyles.Normal;
        private string m_strHeaderImage;

        public DeleGetTreeViewItemHeaderImageString GetTreeViewItemHeaderImageString { get; set; }

        public ObservableCollection<EnhancedTreeViewItem> Children
        {
            get { return children; }
            set { children = value; RaisePropertyChanged("Children"); }
        }

        public EnhancedTreeViewItem Parent
        {
            get { return m_Parent; }
            set { m_Parent = value; RaisePropertyChanged("Parent"); }
        }

        public bool IsSelected
        {
            get { return m_bIsSelected; }
            set { m_bIsSelected = value; RaisePropertyChanged("IsSelected"); }
        }

        public bool IsExpanded
        {
            get { return m_bIsExpanded; }
            set { m_bIsExpanded = value; RaisePropertyChanged("IsExpanded"); }
        }

        public bool IsEnabled
        {
            get { return m_bIsEnabled; }
            set { m_bIsEnabled = value; RaisePropertyChanged("IsEnabled"); }
        }

        /// <summary>
        /// Shown in bold: a node just added or assigned.
        /// </summary>
        public bool IsEmphasized
        {
            get { return m_bIsEmphasized; }
            set { m_bIsEmphasized = value; RaisePropertyChanged("IsEmphasized"); }
        }

        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; RaisePropertyChanged("Tag"); }
        }

        public Brush Foreground
        {
            get { return m_Foreground; }
            set { m_Foreground = value; RaisePropertyChanged("Foreground"); }
        }

        public FontStyle FontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; RaisePropertyChanged("FontStyle"); }
        }

        public string HeaderImage
        {
            get { return m_strHeaderImage; }
        }

        /// <summary>
        /// Asks the delegate again for the header image of this node and of every node below it.
        /// </summary>
        public void UpdateTreeViewItemHeaderImageStrings()
        {
            if (GetTreeViewItemHeaderImageString != null)
            {
                m_strHeaderImage = GetTreeViewItemHeaderImageString(this);
                RaisePropertyChanged("HeaderImage");
            }

            foreach (EnhancedTreeViewItem child in children)
                child.UpdateTreeViewItemHeaderImageStrings();
        }
    }

    /// <summary>
    /// The tree view of the configuration pages.
    /// </summary>
    public class EnhancedTreeView : TreeView
    {
        /// <summary>
        /// Every node below the given one, depth first.
        /// </summary>
        public static List<UnitModel> GetAllChild(UnitModel unitModel)
        {
            List<UnitModel> lstChild = new List<UnitModel>();
            foreach (UnitModel child in unitModel.Children)
            {
                lstChild.Add(child);
                lstChild.AddRange(GetAllChild(child));
            }
            return lstChild;
        }
    }
}
