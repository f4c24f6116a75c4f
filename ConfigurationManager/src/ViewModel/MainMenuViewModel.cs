/*
 * Holds the list of top-level menu entries and the currently selected one. Whenever a non-null
 * menu is selected, it asks the messenger service to switch the configuration view. The messenger
 * gets the previous and the new full menu names together, so the receiver can tell where the user
 * came from. Toggling the easy-guide flag makes each top menu entry re-raise its own
 * notifications, so bound views refresh.
 */
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.Model;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.ViewModel
{
    public class MainMenuViewModel : ObservableObject
    {
        #region Member Variable

        IMessengerService messenger;
        protected List<MainMenuModel> topMenu;
        protected MainMenuModel selectedMenu;
        protected bool isEasyGuide;

        #endregion // Member Variable

        #region Constructor

        public MainMenuViewModel(IEnumerable<MainMenuModel> topmenu, IMessengerService messenger)
        {
            // ToList builds a new list from the sequence; a null argument throws here, before the
            // messenger is stored.
            TopMenu = topmenu.ToList();
            this.messenger = messenger;
        }

        #endregion // Constructor

        #region Properties

        public List<MainMenuModel> TopMenu
        {
            get
            {
                return topMenu;
            }
            set
            {
                topMenu = value;
                this.RaisePropertyChanged("TopMenu");
            }
        }
        public MainMenuModel SelectedMenu
        {
            get
            {
                return selectedMenu;
            }
            set
            {
                // The old name is read before the field is overwritten. It is empty when nothing
                // was selected, so a first pick of "A" sends {"", "A"}.
                string prevMenu;
                if(selectedMenu != null)
                    prevMenu = selectedMenu.FullMenuName;
                else
                    prevMenu = string.Empty;

                selectedMenu = value;

                RaisePropertyChanged("SelectedMenu");

                // Clearing the selection to null still raises the notification but sends no view
                // change.
                if(selectedMenu != null)
                {
                    string[] menuNames = {prevMenu, selectedMenu.FullMenuName};
                    messenger.ChangeConfigView(menuNames);
                }
            }
        }

        public bool IsEasyGuide
        {
            get
            {
                return isEasyGuide;
            }
            set
            {
                isEasyGuide = value;
                // Only the entries in TopMenu are told to refresh.
                foreach(var menu in TopMenu)
                    menu.CallRaisePropertyChanged();

                RaisePropertyChanged("IsEasyGuide");
            }
        }

        #endregion // Properties
    }
}
