using System.Collections.Generic;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// An entry of the main menu and the entries below it.
    /// </summary>
    public class MainMenuModel : ObservableObject
    {
        protected bool isSelected;

        public MainMenuModel(string strFullMenuName, List<MainMenuModel> lstSubMenu)
        {
            FullMenuName = strFullMenuName;
            SubMenus = lstSubMenu;
        }

        public string FullMenuName { get; private set; }

        public List<MainMenuModel> SubMenus { get; private set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; RaisePropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// Refreshes every binding of this entry and of the entries below it.
        /// </summary>
        public void CallRaisePropertyChanged()
        {
            RaisePropertyChanged(string.Empty);
            foreach (MainMenuModel subMenu in SubMenus)
                subMenu.CallRaisePropertyChanged();
        }
    }
}
