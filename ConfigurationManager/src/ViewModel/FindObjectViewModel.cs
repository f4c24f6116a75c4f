/*
 * Walks through the tree nodes that match a keyword, one node per Find. Matches are fetched from
 * the root nodes into a cached list with a cursor. Changing the keyword resets the cursor, so the
 * next Find searches again, while later Finds step along the cached list and wrap to its start.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The find window of a page's tree: each Find selects the next node whose name holds the
    /// keyword, expanding the nodes above it.
    /// </summary>
    public class FindObjectViewModel : ObservableObject
    {
        private readonly ObservableCollection<EnhancedTreeViewItem> rootUnits;
        private List<EnhancedTreeViewItem> foundUnits = new List<EnhancedTreeViewItem>();
        private string keyword = string.Empty;
        /// <summary>
        /// A value of -1 means no search is cached for the current keyword, and Find searches anew
        /// while it is below zero.
        /// </summary>
        private int foundIndex = -1;

        /// <summary>
        /// baseViewModel is the page, owner its window, treeName the tree searched ("Site" or
        /// "UserGroup").
        /// </summary>
        public FindObjectViewModel(ObservableCollection<EnhancedTreeViewItem> rootUnits, object baseViewModel, Window owner, string treeName = "Site")
        {
            this.rootUnits = rootUnits;
            BaseViewModel = baseViewModel;
            Owner = owner;
            TreeName = treeName;
        }

        public object BaseViewModel { get; private set; }
        public Window Owner { get; private set; }
        public string TreeName { get; private set; }

        public string Keyword
        {
            get { return keyword; }
            set
            {
                keyword = value;
                foundIndex = -1;
                RaisePropertyChanged("Keyword");
            }
        }

        public ICommand FindCommand
        {
            get { return new RelayCommand(Find); }
        }

        private void Find()
        {
            if (foundIndex < 0)
                foundUnits = CMCommUtil.FindAllUnitModelsByKeyword(rootUnits, keyword);
            // With no match, foundIndex stays at -1, so the next Find searches again.
            if (foundUnits.Count == 0)
                return;

            // With three matches, the cursor goes 0, 1, 2, then back to 0.
            foundIndex = (foundIndex + 1) % foundUnits.Count;
            EnhancedTreeViewItem found = foundUnits[foundIndex];
            // Every ancestor up to the root is expanded before the match is selected.
            for (EnhancedTreeViewItem parent = found.Parent; parent != null; parent = parent.Parent)
                parent.IsExpanded = true;
            found.IsSelected = true;
        }

        public override void Dispose()
        {
            foundUnits.Clear();
        }
    }
}
