/*
 * Exposes a UserGroup's permission value for binding; both accessors cast the stored config to
 * UserGroup, so the model must wrap one.
 */
using System.Collections.ObjectModel;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class UserGroupModel : UnitModel
    {
        /// <summary>
        /// Starts with an empty child collection.
        /// </summary>
        public UserGroupModel(BaseConfig baseConfig)
            : this(baseConfig, new ObservableCollection<EnhancedTreeViewItem>())
        {
        }

        public UserGroupModel(BaseConfig baseConfig, ObservableCollection<EnhancedTreeViewItem> children)
            : base(baseConfig, children)
        {
        }

        public USER_CAP Permission
        {
            get { return ((UserGroup)baseConfig).m_nPermission; }
            set
            {
                ((UserGroup)BaseConfig).m_nPermission = value;
                RaisePropertyChanged("Permission");
            }
        }
    }
}
