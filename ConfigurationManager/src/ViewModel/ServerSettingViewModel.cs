/*
 * Backs the dialog that chooses how the system manager server is located: Auto picks from servers
 * found by a network scan, Manual takes a typed address, and DDNS takes a URL. The constructor
 * loads the saved option, address, port and DDNS URL from the COMMON registry section, then starts
 * an auto-scan client. Scan events append discovered servers to ServerList and, in Auto mode, may
 * choose one through SelectedServer. SelectedServer copies the chosen entry's address and port
 * into ServerIP and ServerPort. ApplyExecute validates the fields, writes all four registry values
 * and closes the window. The option is stored in the registry as an index: 0 Auto, 1 Manual, 2
 * DDNS.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using Unity;
using ConfigurationManager.Model;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    class ServerSettingViewModel : ObservableObject
    {
        private readonly IDialogService dialog;
        Dispatcher m_mainThreadDispatcher = null;
        /// <summary>
        /// The three option strings are both the selector's displayed items and the values compared
        /// in code. Only their index is saved.
        /// </summary>
        private static readonly string STR_ZERO_CONFIG_AUTO = "Auto";
        private static readonly string STR_ZERO_CONFIG_MANUAL = "Manual";
        private static readonly string STR_DDNS = "DDNS";

        /// <summary>
        /// Reports each server found by the scan through AutoScanEvent.
        /// </summary>
        CommonLib.AutoScanClient m_AutoScanClient = null;


        protected string serverIP;
        public string ServerIP
        {
            get
            {
                return serverIP;
            }

            set
            {
                serverIP = value;
                RaisePropertyChanged("ServerIP");
            }
        }

        protected string copyOfServerIP;
        public string CopyOfServerIP
        {
            get
            {
                return copyOfServerIP;
            }

            set
            {
                copyOfServerIP = value;
                RaisePropertyChanged("CopyOfServerIP");
            }
        }

        protected string serverPort;
        public string ServerPort
        {
            get
            {
                return serverPort;
            }

            set
            {
                serverPort = value;
                RaisePropertyChanged("ServerPort");
            }
        }

        protected string copyOfServerPort;
        public string CopyOfServerPort
        {
            get
            {
                return copyOfServerPort;
            }

            set
            {
                copyOfServerPort = value;
                RaisePropertyChanged("CopyOfServerPort");
            }
        }

        /// <summary>
        /// The MAC addresses of this machine. They are compared with a scanned entry's OID to
        /// recognise a server running locally.
        /// </summary>
        protected List<string> macAddresses;

        protected bool isVisible;
        public bool IsVisible
        {
            get
            {
                return isVisible;
            }

            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// Every distinct MAC and IP pair reported by the scan, used to drop repeat events. It is
        /// guarded by its own lock because scan events and StartService both touch it.
        /// </summary>
        private List<CommonLib.Control.DeviceIpScan> m_lstDeviceIpScan = new List<CommonLib.Control.DeviceIpScan>();


        /// <summary>
        /// ServerList must exist before StartService runs, because the SelectedServerOption setter
        /// reads ServerList.Count. macAddresses is loaded and the event handler attached before the
        /// scan starts.
        /// </summary>
        public ServerSettingViewModel()
        {
            dialog = App.GetContainer().Resolve<IDialogService>();
            m_mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            ServerList = new List<AutoScanInfoModel>();

            IsVisible = true;
            macAddresses = CommonLib.CommUtil.GetMacAddressList();

            m_AutoScanClient = new CommonLib.AutoScanClient();
            m_AutoScanClient.OnEvent += new CommonLib.IManager.DeleOnEvent(AutoScanEvent);

            StartService();

            
        }

        private void StartService()
        {
            string ip = string.Empty;
            int port = 0;
            int selectedIdx = 0;
            string ddns = string.Empty;

           

            // The option index, address and port are read separately. The port comes back as an
            // int and is shown as text.
            selectedIdx = CommonLib.CommUtil.GetRegIntValueEx("COMMON", "SMSelectedType");

            ip = CommonLib.CommUtil.GetRegValueEx("COMMON", "SMAddress");
            port = CommonLib.CommUtil.GetRegIntValueEx("COMMON", "SMPort");            
           

            ddns = CommonLib.CommUtil.GetRegValueEx("COMMON", "SMDDNS");

            // Index 0 maps to Auto, 1 to Manual, and any other value to DDNS. Setting the option
            // runs its setter, which finds ServerList still empty here and selects nothing.
            SelectedServerOption = selectedIdx == 0 ? STR_ZERO_CONFIG_AUTO : (selectedIdx == 1 ? STR_ZERO_CONFIG_MANUAL : STR_DDNS);
            ServerIP = ip;
            // In DDNS mode the port field is blanked through the backing field, so no ServerPort
            // change notification is raised.
            if (selectedServerOption == STR_DDNS)
                this.serverPort = "";
            else
                ServerPort = port.ToString();

            DDNSUrl = ddns;

            // Both lists are cleared under the same locks AutoScanEvent uses.
            lock (ServerList)
            {
                ServerList.Clear();
            }

            lock (m_lstDeviceIpScan)
            {
                m_lstDeviceIpScan.Clear();
            }

            m_AutoScanClient.Start(CommonLib.CHANNEL_TYPE.CHANNEL_TYPE_SM, 5000);
         }


        /// <summary>
        /// Treats the first item of the event data as one discovered server. An event repeating a
        /// known MAC and IP pair returns 0 without changing anything.
        /// </summary>
        private int AutoScanEvent(CommonLib.EventObj EvtObj)
        {
            CommonLib.Control.DeviceIpScan DeviceInfo = (CommonLib.Control.DeviceIpScan)EvtObj.m_lstData[0];

            lock (m_lstDeviceIpScan)
            {
                for (int i = 0; i < m_lstDeviceIpScan.Count; i++)
                {
                    if (m_lstDeviceIpScan[i].m_strMACAddress == DeviceInfo.m_strMACAddress && 
                        m_lstDeviceIpScan[i].m_strIPAddress == DeviceInfo.m_strIPAddress)
                    {
                        return 0;
                    }
                }

                m_lstDeviceIpScan.Add(DeviceInfo);
            }

                lock (ServerList)
                {
                    // The port is turned into text so it can be compared with ServerPort and
                    // registry strings.
                    AutoScanInfoModel systemManagerInfo = new AutoScanInfoModel(DeviceInfo.m_strIPAddress, string.Format("{0}", DeviceInfo.m_nPort), DeviceInfo.m_strMACAddress);
                    List<AutoScanInfoModel> newServerList = new List<AutoScanInfoModel>();
                    newServerList.AddRange(ServerList);
                    newServerList.Add(systemManagerInfo);

                    ServerList = newServerList.OrderBy(e => e.Address).ToList();

                    if (SelectedServerOption.Equals(STR_ZERO_CONFIG_AUTO))
                    {
                        string strSMIp = string.Empty;
                        int nSMPort = 0;
                        strSMIp = CommonLib.CommUtil.GetRegValueEx("COMMON", "SMAddress");

                        if (strSMIp == "")
                            strSMIp = "127.0.0.1";

                        nSMPort = CommonLib.CommUtil.GetRegIntValueEx("COMMON", "SMPort");

                        if (nSMPort == 0)
                            nSMPort = 9999;

                        if (systemManagerInfo.Address.Equals(strSMIp) && systemManagerInfo.Port.Equals(nSMPort.ToString()))
                        {
                            SelectedServer = systemManagerInfo;
                        }
                        else if (macAddresses.Exists(m => m.Equals(systemManagerInfo.OID)))
                        {
                            //주소가 바뀌었을때 선택
                            if(ServerIP != strSMIp || ServerPort != nSMPort.ToString())
                                SelectedServer = systemManagerInfo;
                        }
                        else if (ServerList.Count == 1)
                        {
                            // With a single server found, the address fields are set to local
                            // defaults and then filled by SelectedServer from the scan result.
                            ServerIP = "127.0.0.1";
                            ServerPort = "9999";
                            SelectedServer = systemManagerInfo;
                        }
                    }
                }

            return 0;
           
        }

        /// <summary>
        /// A new list is built on each read, and its order matches the stored indices 0, 1 and 2.
        /// </summary>
        public List<string> ServerSelectOptions
        {
            get
            {
                return new List<string>() { STR_ZERO_CONFIG_AUTO, STR_ZERO_CONFIG_MANUAL, STR_DDNS };
            }
        }

        protected bool isUsingDDNS;
        public bool IsUsingDDNS
        {
            get
            {
                return isUsingDDNS;
            }

            set
            {
                isUsingDDNS = value;
                RaisePropertyChanged("IsUsingDDNS");
            }
        }

        protected string ddnsUrl;
        public string DDNSUrl
        {
            get
            {
                return ddnsUrl;
            }

            set
            {
                ddnsUrl = value;
                RaisePropertyChanged("DDNSUrl");
            }
        }

        protected string selectedServerOption;
        public string SelectedServerOption
        {
            get
            {
                return selectedServerOption;
            }

            set
            {
                selectedServerOption = value;
                RaisePropertyChanged("SelectedServerOption");

                // Auto makes the address fields read-only and disables the list, so the address
                // comes only from a scanned entry.
                if (value.Equals(STR_ZERO_CONFIG_AUTO))
                {
                    IsServerInfoReadOnly = true;
                    IsServerListEnabled = false;
                    IsUsingDDNS = false;

                    string serverIPStoredInReg = string.Empty;
                    int serverPortStoredInReg = 0;
                    serverIPStoredInReg = CommonLib.CommUtil.GetRegValueEx("COMMON", "SMAddress");
                    serverPortStoredInReg = CommonLib.CommUtil.GetRegIntValueEx("COMMON", "SMPort");

                    if (ServerList.Count > 0)
                    {
                        int selectedIndex = ServerList.FindIndex(m => m.Address.Equals(serverIPStoredInReg) && m.Port.Equals(serverPortStoredInReg.ToString()));

                        if (selectedIndex < 0)
                        {
                            // When the saved address is not listed, searches for an entry whose
                            // OID equals one of this machine's MAC addresses.
                            foreach (string macAddress in macAddresses)
                            {
                                selectedIndex = ServerList.FindIndex(m => m.OID.Equals(macAddress));
                                if (selectedIndex > 0)
                                {
                                    break;
                                }
                            }
                        }

                        // With no match, the first entry in the address-sorted list is chosen.
                        if (selectedIndex < 0)
                            selectedIndex = 0;

                        SelectedServer = ServerList[selectedIndex];
                    }
                }
                else if (value.Equals(STR_ZERO_CONFIG_MANUAL))
                {
                    IsServerInfoReadOnly = false;
                    IsServerListEnabled = true;
                    IsUsingDDNS = false;
                }
                else if (value.Equals(STR_DDNS))
                {
                    // DDNS changes only IsUsingDDNS. The read-only and list-enabled flags keep
                    // whatever the previous option set.
                    IsUsingDDNS = true;
                }
            }
        }

        protected bool isServerInfoReadOnly;
        public bool IsServerInfoReadOnly
        {
            get
            {
                return isServerInfoReadOnly;
            }

            set
            {
                isServerInfoReadOnly = value;
                RaisePropertyChanged("IsServerInfoReadOnly");
            }
        }

        protected bool isServerListEnabled;
        public bool IsServerListEnabled
        {
            get
            {
                return isServerListEnabled;
            }

            set
            {
                isServerListEnabled = value;
                RaisePropertyChanged("IsServerListEnabled");
            }
        }

        protected List<AutoScanInfoModel> serverList;
        public List<AutoScanInfoModel> ServerList
        {
            get
            {
                return serverList;
            }

            set
            {
                serverList = value;
                RaisePropertyChanged("ServerList");
            }
        }

        protected AutoScanInfoModel selectedServer;
        /// <summary>
        /// A null value is ignored, so clearing the selection in the view leaves the address fields
        /// as they are. A non-null value overwrites ServerIP and ServerPort, which is how a scanned
        /// entry fills them.
        /// </summary>
        public AutoScanInfoModel SelectedServer
        {
            get
            {
                return selectedServer;
            }

            set
            {
                if (value != null)
                {
                    selectedServer = value;

                    RaisePropertyChanged("SelectedServer");
                    ServerIP = value.Address;
                    ServerPort = value.Port;
                }
            }
        }

        /// <summary>
        /// A new command is built on each read. Its parameter is the dialog window to close.
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand<Window>((window) => ApplyExecute(window));
            }
        }

        /// <summary>
        /// Each failed check shows a warning and returns before anything is saved. The window then
        /// stays open.
        /// </summary>
        private void ApplyExecute(Window messageWindow)
        {
            if (!IsUsingDDNS)
            {
                // The IP must be non-empty and accepted by IsValidIP. On failure the field is
                // cleared.
                if (ServerIP == "" || CMCommUtil.IsValidIP(ServerIP) == false)
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_EMPTY_IP");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    ServerIP = "";
                    return;
                }

                // The port must be a whole number from 0 to 65535.
                int portNumber;
                // For example, "8080" passes, while "70000", "-1" and "abc" fail and clear the
                // field.
                if (ServerPort == "" || !int.TryParse(ServerPort, out portNumber) || portNumber < 0 || portNumber > 65535)
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_EMPTY_PORT_NUMBER");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    ServerPort = "";
                    return;
                }

                // Outside DDNS mode the stored URL is emptied.
                DDNSUrl = "";
            }
            else
            {
                if (DDNSUrl == "")
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_EMPTY_DDNS");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    return;
                }

                // In DDNS mode the address is stored empty and the port as "0".
                ServerIP = "";
                ServerPort = "0";
            }


            // Converts the option back to its index, which is the reverse of the mapping in
            // StartService.
            int selectedIndex = SelectedServerOption.Equals(STR_ZERO_CONFIG_AUTO) ? 0 : (SelectedServerOption.Equals(STR_ZERO_CONFIG_MANUAL) ? 1 : 2);

            CommonLib.CommUtil.SetRegValueEx("COMMON", "SMSelectedType", selectedIndex.ToString());           
            CommonLib.CommUtil.SetRegValueEx("COMMON", "SMAddress", ServerIP);
            // The port is written as a string but read back by StartService with GetRegIntValueEx.
            CommonLib.CommUtil.SetRegValueEx("COMMON", "SMPort", ServerPort);

            CommonLib.CommUtil.SetRegValueEx("COMMON", "SMDDNS", DDNSUrl);

            // DialogResult is set to true only after all four values are written.
            messageWindow.DialogResult = true;
            messageWindow.Close();
        }

        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand<Window>((window) => CloseExecute(window));
            }
        }

        /// <summary>
        /// Saves nothing, yet sets DialogResult to true just as Apply does. The caller cannot tell
        /// the two outcomes apart by DialogResult.
        /// </summary>
        private void CloseExecute(Window messageWindow)
        {
            messageWindow.DialogResult = true;
            messageWindow.Close();
        }
    }
}
