/*
 * Presents a TransactionServer unit's network settings for editing. IPv4 address and port, MAC
 * address, and the DDNS flag, ID and address are read from and written to the unit's NetInfo.
 * StrStatus and RowEnabled are kept only in this model as display state, and both constructors
 * enable the row. DDNS use is offered as a checked and an unchecked property over one flag, and
 * writes to it re-raise DDNSStatus, whose getter always returns an empty string.
 */
using System.Collections.ObjectModel;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.Model
{
    public class TransactionServerModel : UnitModel
    {
        private string strStatus;
        private bool rowEnabled;

        public TransactionServerModel(BaseUnit channel)
            : base(channel)
        {
            RowEnabled = true;
        }

        public TransactionServerModel(BaseUnit channel, ObservableCollection<EnhancedTreeViewItem> children)
            : base(channel, children)
        {
            RowEnabled = true;
        }

        public string IP
        {
            get { return ((TransactionServer)baseUnit).NetInfo.GetAddress(ADDRESS_TYPE.BS_IPV4); }
            set
            {
                ((TransactionServer)baseUnit).NetInfo.SetAddress(ADDRESS_TYPE.BS_IPV4, value);
                RaisePropertyChanged("IP");
            }
        }

        public int PORT
        {
            get { return ((TransactionServer)baseUnit).NetInfo.GetPort(ADDRESS_TYPE.BS_IPV4_PORT); }
            set
            {
                ((TransactionServer)baseUnit).NetInfo.SetPort(ADDRESS_TYPE.BS_IPV4_PORT, (ushort)value);
                RaisePropertyChanged("PORT");
            }
        }

        public string MAC
        {
            get { return ((TransactionServer)baseUnit).NetInfo.m_strMacAddress; }
            set
            {
                ((TransactionServer)baseUnit).NetInfo.m_strMacAddress = value;
                RaisePropertyChanged("MAC");
            }
        }

        public string StrStatus
        {
            get { return strStatus; }
            set
            {
                strStatus = value;
                RaisePropertyChanged("StrStatus");
            }
        }

        public bool RowEnabled
        {
            get { return rowEnabled; }
            set
            {
                rowEnabled = value;
                RaisePropertyChanged("RowEnabled");
            }
        }

        public bool IsCheckedDDNS
        {
            get { return ((TransactionServer)baseUnit).NetInfo.m_bUseDdns; }
            set
            {
                // Only a true assignment writes, so the flag is cleared through IsUnCheckedDDNS.
                // The own property name is raised in both cases, and DDNSStatus only when a write
                // happened.
                if (value == true)
                {
                    ((TransactionServer)baseUnit).NetInfo.m_bUseDdns = value;
                    RaisePropertyChanged("DDNSStatus");
                }
                RaisePropertyChanged("IsCheckedDDNS");
            }
        }

        public bool IsUnCheckedDDNS
        {
            get { return !((TransactionServer)baseUnit).NetInfo.m_bUseDdns; }
            set
            {
                if (value == true)
                {
                    ((TransactionServer)baseUnit).NetInfo.m_bUseDdns = !value;
                    RaisePropertyChanged("DDNSStatus");
                }
                RaisePropertyChanged("IsUnCheckedDDNS");
            }
        }

        public string SMDdns
        {
            get
            {
                // A missing DDNS ID reads as an empty string, so bound text gets no null.
                if (((TransactionServer)baseUnit).NetInfo.m_strDdnsID == null)
                    return "";
                else
                    return ((TransactionServer)baseUnit).NetInfo.m_strDdnsID;
            }
            set
            {
                ((TransactionServer)baseUnit).NetInfo.m_strDdnsID = value;
                RaisePropertyChanged("SMDdns");
            }
        }

        public string WANAddr
        {
            get { return ((TransactionServer)baseUnit).NetInfo.GetAddress(ADDRESS_TYPE.BS_DDNS); }
            set
            {
                ((TransactionServer)baseUnit).NetInfo.SetAddress(ADDRESS_TYPE.BS_DDNS, value);
                RaisePropertyChanged("WANAddr");
            }
        }

        public string DDNSStatus
        {
            get
            {
                // Always empty here; the setter and RefreshProperty only raise the change
                // notification and store nothing.
                return "";
            }
            set
            {
                RaisePropertyChanged("DDNSStatus");
            }
        }

        /// <summary>
        /// Lets a caller make bound views re-read DDNSStatus without assigning a value.
        /// </summary>
        public void RefreshProperty()
        {
            RaisePropertyChanged("DDNSStatus");
        }
    }
}
