/*
 * Presents a User configuration for editing: the name, password and contact fields read and write
 * the wrapped User directly. ServerInfos holds one ServerInfo wrapper per server entry, but this
 * class never fills it, so it stays null until assigned. Each ServerInfo writes its edits straight
 * into the User.ServerInfo object it was given and returns that object through ServerInformation.
 */
using System.Collections.ObjectModel;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class UserModel : UnitModel
    {
        private ObservableCollection<ServerInfo> serverInfos;

        /// <summary>
        /// Starts with an empty child collection.
        /// </summary>
        public UserModel(BaseConfig baseConfig)
            : this(baseConfig, new ObservableCollection<EnhancedTreeViewItem>())
        {
        }

        public UserModel(BaseConfig baseConfig, ObservableCollection<EnhancedTreeViewItem> children)
            : base(baseConfig, children)
        {
        }

        public string Password
        {
            get { return ((User)baseConfig).m_strPassword; }
            set
            {
                ((User)baseConfig).m_strPassword = value;
                RaisePropertyChanged("Password");
            }
        }

        public string UserName
        {
            get { return ((User)baseConfig).m_strUserName; }
            set
            {
                ((User)baseConfig).m_strUserName = value;
                RaisePropertyChanged("UserName");
            }
        }

        public string PhoneNumber
        {
            get { return ((User)baseConfig).m_strPhone; }
            set
            {
                ((User)baseConfig).m_strPhone = value;
                RaisePropertyChanged("PhoneNumber");
            }
        }

        public string Address
        {
            get { return ((User)baseConfig).m_strAddress; }
            set
            {
                ((User)baseConfig).m_strAddress = value;
                RaisePropertyChanged("Address");
            }
        }

        public string Email
        {
            get { return ((User)baseConfig).m_strEmail; }
            set
            {
                ((User)baseConfig).m_strEmail = value;
                RaisePropertyChanged("Email");
            }
        }

        /// <summary>
        /// Replacing the collection raises ServerInfos; adding or removing items is announced by
        /// the ObservableCollection's own change events.
        /// </summary>
        public ObservableCollection<ServerInfo> ServerInfos
        {
            get { return serverInfos; }
            set
            {
                serverInfos = value;
                RaisePropertyChanged("ServerInfos");
            }
        }
    }

    public class ServerInfo : ObservableObject
    {
        private User.ServerInfo serverInfo;

        public ServerInfo(User.ServerInfo serverInfo)
        {
            this.serverInfo = serverInfo;
        }

        /// <summary>
        /// Returns the same wrapped entry that the IP, Port, ID and Password setters write into.
        /// </summary>
        public User.ServerInfo ServerInformation
        {
            get { return serverInfo; }
        }

        public string IP
        {
            get { return serverInfo.m_strServerIp; }
            set
            {
                serverInfo.m_strServerIp = value;
                RaisePropertyChanged("IP");
            }
        }

        public string Port
        {
            // The numeric port is converted to text on each read.
            get { return serverInfo.m_nServerPort.ToString(); }
            set
            {
                // int.Parse throws on null, empty, non-numeric or out-of-range text, which leaves
                // the stored port unchanged and raises nothing; "8080" stores 8080.
                serverInfo.m_nServerPort = int.Parse(value);
                RaisePropertyChanged("Port");
            }
        }

        public string ID
        {
            get { return serverInfo.m_strId; }
            set
            {
                serverInfo.m_strId = value;
                RaisePropertyChanged("ID");
            }
        }

        public string Password
        {
            get { return serverInfo.m_strPassword; }
            set
            {
                serverInfo.m_strPassword = value;
                RaisePropertyChanged("Password");
            }
        }
    }
}
