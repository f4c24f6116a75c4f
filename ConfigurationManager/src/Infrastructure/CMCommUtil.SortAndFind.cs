/*
 * Builds tree views of configuration objects from flat object lists, searches those trees, and
 * shows message dialogs. SortUnitListAsUnitModels filters by exact runtime type, sorts, wraps each
 * object in a UnitModel and links children to parents in two passes over the sorted list.
 * SortFederationSiteList instead attaches one root and pulls its descendants in through the
 * recursive AddChild. The Find methods walk the Children collections recursively.
 * ShowMessageForXscreen maps WinForms icon and button enums onto dialog view models and shows them
 * through a dialog service resolved from the Unity container.
 */
#region using...
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib.Channels;
using CommonLib;
using ConfigurationManager.Model;
using Unity;
#endregion

namespace ConfigurationManager.Infrastructure
{
    public partial class CMCommUtil
    {
        /// <summary>
        /// Models for which rootUnitChecker returns true go under rootItem, and every other model
        /// is grouped by its ParentUuid. Each model then takes the group keyed by its own UID as
        /// its Children. A model whose parent is not in the filtered list ends up nowhere in the
        /// tree.
        /// </summary>
        public static ObservableCollection<EnhancedTreeViewItem> SortUnitListAsUnitModels(
            IEnumerable<BaseObj> units,
            EnhancedTreeViewItem rootItem,
            List<Type> typeFilter,
            Func<UnitModel, bool> rootUnitChecker,
            Func<UnitModel, bool> checkSomethingForEachUnitModel = null,
            Func<UnitModel, object> doSomethingForEachUnitModel = null,
            bool isClear = true)
        {
            // With isClear false, the new roots are appended after the children rootItem already
            // has.
            if (isClear) rootItem.Children.Clear();
            bool isUsedBaseConfig = true;

            // Only the first filter type chooses the sort key. A BaseUnit subclass sorts by
            // CreateTime, and anything else sorts by Name. With an empty filter the where clause
            // drops every unit, so the result is empty.
            if (typeFilter.Count > 0)
            {
                if (typeFilter[0].IsSubclassOf(typeof(BaseUnit)))
                    isUsedBaseConfig = false;
            }

            IEnumerable<UnitModel> enumerable = null;
            if (isUsedBaseConfig)
            {
                // The where clause runs before orderby, so only objects whose exact type is in the
                // filter are cast to BaseConfig. Those objects must be BaseConfig, or the cast
                // throws.
                enumerable =
                    from e in units
                    where typeFilter.Exists(t => t == e.GetType())
                    orderby ((BaseConfig)e).Name
                    select new UnitModel(e);
            }
            else
            {
                enumerable =
                    from e in units
                    where typeFilter.Exists(t => t == e.GetType())
                    orderby ((BaseUnit)e).CreateTime
                    select new UnitModel(e);
            }

            // The query is materialized once because it is deferred and creates new UnitModel
            // objects on every enumeration. Enumerating it again would build models that are not
            // linked to the ones placed in the tree.
            List<UnitModel> list = enumerable.ToList();
            Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>> tmp = new Dictionary<Guid, ObservableCollection<EnhancedTreeViewItem>>();

            for (int i = 0; i < list.Count; i++)
            {
                UnitModel um = list[i];

                // Roots are attached immediately, and non-roots wait in tmp until their parent is
                // reached in the second pass.
                if (rootUnitChecker.Invoke(um))
                {
                    rootItem.Children.Add(um);
                    um.Parent = rootItem;
                }
                else
                {
                    ObservableCollection<EnhancedTreeViewItem> children = null;

                    // Example: for A (UID 1, root), B (ParentUuid 1) and C (ParentUuid 1), this
                    // builds tmp {1: [B, C]}, and the second pass sets A.Children to [B, C].
                    if (tmp.TryGetValue(um.ParentUuid, out children) == false)
                    {
                        children = new ObservableCollection<EnhancedTreeViewItem>();
                        tmp.Add(um.ParentUuid, children);
                    }

                    children.Add(um);
                }
            }

            // A second pass is needed because sorting can place a parent after its children, so
            // the groups must be complete before they are handed out.
            for (int i = 0; i < list.Count; i++)
            {
                UnitModel um = list[i];
                ObservableCollection<EnhancedTreeViewItem> tmp2 = null;

                if (tmp.TryGetValue(um.UID, out tmp2))
                {
                    um.Children = tmp2;
                    foreach (UnitModel um2 in um.Children) { um2.Parent = um; }
                    // Removing the group means a later model with the same UID gets an empty
                    // Children list instead of sharing the same children.
                    tmp.Remove(um.UID);
                }
                else
                {
                    // Every model gets a fresh Children collection here, which replaces whatever
                    // it held before.
                    um.Children = new ObservableCollection<EnhancedTreeViewItem>();
                }

                // The action runs only when both callbacks are given and the check returns true
                // for this model.
                if (checkSomethingForEachUnitModel != null)
                    if (checkSomethingForEachUnitModel.Invoke(um))
                        if (doSomethingForEachUnitModel != null)
                            doSomethingForEachUnitModel.Invoke(um);
            }

            // Returns rootItem's own Children collection, so later changes to the tree show
            // through it.
            return rootItem.Children;
        }

        /// <summary>
        /// Always clears rootItem, whatever isClear says, and sorts by Uuid. The sort casts every
        /// unit to BaseConfig before the type filter runs. Only the first model, in Uuid order,
        /// that rootUnitChecker accepts becomes a root, and the loop stops there.
        /// </summary>
        public static ObservableCollection<EnhancedTreeViewItem> SortFederationSiteList(
            IEnumerable<BaseObj> units,
            EnhancedTreeViewItem rootItem,
            List<Type> typeFilter,
            Func<UnitModel, bool> rootUnitChecker,
            Func<UnitModel, bool> checkSomethingForEachUnitModel = null,
            Func<UnitModel, object> doSomethingForEachUnitModel = null,
            bool isClear = true)
        {
            rootItem.Children.Clear();

            IEnumerable<UnitModel> enumerable =
            from e in units.OrderBy(e=>((BaseObj)((BaseConfig)e)).Uuid)
            where typeFilter.Exists(t => t == ((BaseConfig)e).GetType())
            select new UnitModel((BaseConfig)e);

            List<UnitModel> list = enumerable.ToList();

            for (int i = 0; i < list.Count; i++)
            {
                UnitModel um = list[i];
                
                if (rootUnitChecker.Invoke(um))
                {
                    rootItem.Children.Add(um);
                    um.Parent = rootItem;

                    AddChild(um, um.BaseConfig.Uuid , list);
                    break;    
                }
            }
           

            return rootItem.Children;
        }

        /// <summary>
        /// Depth-first attachment that rescans the whole list for each node. Every model whose
        /// ParentUuid equals guid is added under parent, and its own children follow recursively.
        /// Models with an empty Uuid are never attached. Parent is not set on the models added
        /// here.
        /// </summary>
        static void AddChild(UnitModel parent ,Guid guid , List<UnitModel> unitModels)
        {
            foreach (var model in unitModels)
            {
                if (model.BaseConfig.ParentUuid == guid && model.BaseConfig.Uuid != Guid.Empty)
                {
                    parent.Children.Add(model);
                    AddChild(model, model.BaseConfig.Uuid, unitModels);
                }
                else continue;
            }
        }

        /// <summary>
        /// Searches all siblings at a level before descending into each sibling's children in
        /// order, and returns the first match or null. A null collection also returns null. Every
        /// item must be a UnitModel, or the cast throws.
        /// </summary>
        public static UnitModel FindUnitModelByUID(IEnumerable<EnhancedTreeViewItem> rootUnitModels, Guid guid)
        {
            UnitModel stockUmForSearh = null;

            if (rootUnitModels == null)
                return stockUmForSearh;

            List<EnhancedTreeViewItem> enumerable = rootUnitModels.ToList();

            if ((stockUmForSearh = (UnitModel)enumerable.Find(u=>((UnitModel)u).UID == guid)) == null)
            {
                foreach (UnitModel um in enumerable)
                {
                    if ((stockUmForSearh = FindUnitModelByUID(um.Children, guid)) != null)
                        break;
                }
            }

            return stockUmForSearh;
        }

        /// <summary>
        /// Case-insensitive substring match on Name, with the same level-first order as
        /// FindUnitModelByUID. A null or empty keyword returns null because IndexOf of an empty
        /// string returns 0, which would otherwise match the first node.
        /// </summary>
        public static UnitModel FindUnitModelByKeyword(IEnumerable<EnhancedTreeViewItem> rootUnitModels, string strKeyword)
        {
            UnitModel stockUmForSearh = null;

            if (rootUnitModels == null || strKeyword == null)
                return stockUmForSearh;
            if (strKeyword.Length == 0)
                return stockUmForSearh;

            List<EnhancedTreeViewItem> enumerable = rootUnitModels.ToList();

            if ((stockUmForSearh = (UnitModel)enumerable.Find(u => ((UnitModel)u).Name.IndexOf(strKeyword, StringComparison.InvariantCultureIgnoreCase) != -1)) == null)
            {
                foreach (UnitModel um in enumerable)
                {
                    if ((stockUmForSearh = FindUnitModelByKeyword(um.Children, strKeyword)) != null)
                        break;
                }
            }

            return stockUmForSearh;
        }

        /// <summary>
        /// Descendant matches are collected before this level's matches, so deeper nodes come first
        /// in the list. A null keyword makes IndexOf throw, and an empty keyword matches every
        /// node.
        /// </summary>
        public static List<EnhancedTreeViewItem> FindAllUnitModelsByKeyword(ObservableCollection<EnhancedTreeViewItem> rootUnitModels, string strKeyword)
        {
            List<EnhancedTreeViewItem> allUnitModels = new List<EnhancedTreeViewItem>();

            if (rootUnitModels == null)
                return allUnitModels;

            foreach (EnhancedTreeViewItem um in rootUnitModels)
            {
                if (um.Children.Count > 0)
                    allUnitModels.AddRange(FindAllUnitModelsByKeyword(um.Children, strKeyword));
            }

            List<EnhancedTreeViewItem> enumerable = rootUnitModels.ToList();
            allUnitModels.AddRange(enumerable.FindAll(u => ((UnitModel)u).Name.IndexOf(strKeyword, StringComparison.InvariantCultureIgnoreCase) != -1));

            return allUnitModels;
        }

        /// <summary>
        /// Same traversal and ordering as FindAllUnitModelsByKeyword. Every node with the UID is
        /// returned, so duplicates all appear.
        /// </summary>
        public static List<EnhancedTreeViewItem> FindAllUnitModelsByUID(ObservableCollection<EnhancedTreeViewItem> rootUnitModels, Guid uuid)
        {
            List<EnhancedTreeViewItem> allUnitModels = new List<EnhancedTreeViewItem>();

            if (rootUnitModels == null)
                return allUnitModels;

            foreach (EnhancedTreeViewItem um in rootUnitModels)
            {
                if (um.Children.Count > 0)
                    allUnitModels.AddRange(FindAllUnitModelsByUID(um.Children, uuid));
            }

            List<EnhancedTreeViewItem> enumerable = rootUnitModels.ToList();
            allUnitModels.AddRange(enumerable.FindAll(u => ((UnitModel)u).UID == uuid));

            return allUnitModels;
        }

        /// <summary>
        /// Returns true only when a modal two-button dialog reports a true result. Every other path
        /// returns false.
        /// </summary>
        public static bool ShowMessageForXscreen(
            System.Windows.Forms.MessageBoxIcon iconType,
            System.Windows.Forms.MessageBoxButtons buttonType,
            string title,
            string message,
            bool isModal,
            bool isSingletone,
            string singletoneKey,
            System.Windows.Forms.Screen parentScreen)

        {
            IMAGE_TYPE image_type = IMAGE_TYPE.NONE;
            bool result = false;

            // The main window view model is resolved for each show and passed in as the owner of
            // the dialog.
            ConfigurationManager.Interface.IDialogService _dialogService = App.GetContainer().Resolve<ConfigurationManager.Interface.IDialogService>();

            switch (iconType)
            {
                // In WinForms, Error and Stop share Hand's value, and Warning shares
                // Exclamation's, so all four map to the warning icon. Information shares
                // Asterisk's value. Any other icon leaves NONE.
                case System.Windows.Forms.MessageBoxIcon.Hand:
                case System.Windows.Forms.MessageBoxIcon.Exclamation:
                    image_type = IMAGE_TYPE.WARNING_ICON;
                    break;
                case System.Windows.Forms.MessageBoxIcon.Asterisk:
                    image_type = IMAGE_TYPE.INFO_ICON;
                    break;
                case System.Windows.Forms.MessageBoxIcon.Question:
                    image_type = IMAGE_TYPE.QUESTION_ICON;
                    break;
            }

            // The one-button path never sets result, so OK dialogs always return false.
            if (buttonType == System.Windows.Forms.MessageBoxButtons.OK)
            {
                ConfigurationManager.ViewModel.OneBtnMessageViewModel _viewModel = new ConfigurationManager.ViewModel.OneBtnMessageViewModel();

                _viewModel.Message = message;
                _viewModel.MessageType = image_type;
                _viewModel.Title = title;

                if (isModal)
                {
                    _dialogService.ShowDialog(App.GetContainer().Resolve<ConfigurationManager.Interface.IMainWindowViewModel>(), _viewModel);
                }
                else
                {
                    if (isSingletone)
                    {
                        
                    }
                    else
                    {
                        _dialogService.Show(App.GetContainer().Resolve<ConfigurationManager.Interface.IMainWindowViewModel>(), _viewModel);
                    }
                    
                }
            }
            else if (buttonType == System.Windows.Forms.MessageBoxButtons.OKCancel || buttonType == System.Windows.Forms.MessageBoxButtons.YesNo)
            {
                // Both OKCancel and YesNo use the two-button view model. Any other button type
                // shows nothing.
                ConfigurationManager.ViewModel.TwoBtnMessageViewModel _viewModel = new ConfigurationManager.ViewModel.TwoBtnMessageViewModel();
                _viewModel.Message = message;
                _viewModel.MessageType = image_type;
                _viewModel.Title = title;

                if (isModal)
                {
                    result = (bool)_dialogService.ShowDialog(App.GetContainer().Resolve<ConfigurationManager.Interface.IMainWindowViewModel>(), _viewModel);
                }
                else
                {
                    // A non-modal dialog returns at once, so result stays false without waiting
                    // for the user.
                    _dialogService.Show(App.GetContainer().Resolve<ConfigurationManager.Interface.IMainWindowViewModel>(), _viewModel);
                }
            }
            return result;
        }
    }
}
