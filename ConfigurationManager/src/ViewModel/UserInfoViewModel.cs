using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The panel of a user: its ID and password, and what the page checks of them before it
    /// saves (the ID was changed, the password was typed twice alike).
    /// </summary>
    public class UserInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        private readonly IConfigurationMan configMan;
        private readonly IDialogService dialog;
        private string password = string.Empty;
        private string confirmPassword = string.Empty;

        public UserInfoViewModel(UnitModel selectedUnit, IDialogService dialog, IConfigurationMan configMan)
            : base(selectedUnit)
        {
            this.configMan = configMan;
            this.dialog = dialog;
            password = ((User)selectedUnit.BaseConfig).m_strPassword ?? string.Empty;
        }

        public bool IsForAddUser { get; set; }
        public bool IsIDChanged { get; set; }
        public bool IsPasswordConfirmed { get; set; }
        public bool IsValidPassword { get; set; }

        /// <summary>
        /// Changing the ID asks for a new duplicate check before the user is saved.
        /// </summary>
        public string UserID
        {
            get { return ((User)selectedUnit.BaseConfig).Name; }
            set
            {
                ((User)selectedUnit.BaseConfig).Name = value;
                IsIDChanged = true;
                RaisePropertyChanged("UserID");
            }
        }

        /* CheckID Command */
        public ICommand CheckIDCommand
        {
            get { return new RelayCommand(CheckIDExecute); }
        }

        /// <summary>
        /// The duplicate check of the ID: a free ID may be saved, a taken one is told and stays
        /// unchecked.
        /// </summary>
        private void CheckIDExecute()
        {
            if (!configMan.IsDuplicateUserID(UserID))
            {
                IsIDChanged = false;
                return;
            }
            var oneBtnVM = new OneBtnMessageViewModel();
            oneBtnVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_EXIST_SAME_NAME");
            oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
            dialog.ShowDialog(this, oneBtnVM);
        }

        /// <summary>
        /// A user of an LDAP user group logs in with the directory's password.
        /// </summary>
        public bool IsLDAPUser
        {
            get
            {
                UserGroup userGroup = configMan.GetConfigWithUID(selectedUnit.ParentUuid) as UserGroup;
                return userGroup != null && userGroup.m_userGroupType == USER_GROUP_TYPE.LDAP;
            }
        }

        public string Password
        {
            get { return password; }
            set { password = value ?? string.Empty; CheckPassword(); RaisePropertyChanged("Password"); }
        }

        public string ConfirmPassword
        {
            get { return confirmPassword; }
            set { confirmPassword = value ?? string.Empty; CheckPassword(); RaisePropertyChanged("ConfirmPassword"); }
        }

        private void CheckPassword()
        {
            IsPasswordConfirmed = password == confirmPassword;
        }
    }

    /// <summary>
    /// The panel of a user group.
    /// </summary>
    public class UserGroupInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        public UserGroupInfoViewModel(UnitModel selectedUnit, IDialogService dialog)
            : base(selectedUnit)
        {
        }
    }
}
