/*
 * Finds media gateways on the network and registers them with the server. StartService subscribes
 * to three messenger channels and starts a scan, and each scan reply is merged into MediaGateways
 * by MAC address on the captured dispatcher. Registration works from either rows chosen in the
 * scan list, which are queued in ConnectDevices, or a typed IP and port. ReqRegisterDevice sends
 * one device per call, disables the buttons and starts a 45-second timer. OnResponse or the timer
 * then stops the timer and either sends the next queued device or re-enables the buttons. Row
 * status keeps language keys so that OnChangeLanguage can translate it again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using Unity;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using System.Windows.Threading;
using System.Threading;
using System.Net;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// There is only one instance, reached through Instance. The queue, timer and selection outlive
    /// each StartService/StopService cycle, because StartService resets only the scan list, the
    /// manual flag and the typed address.
    /// </summary>
    public class AddMediaGatewayViewModel : ObservableObject
    {
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// This is the dispatcher of whichever thread first reads Instance. Scan merging,
        /// registration requests and the manual-mode timeout dialog are all posted to it.
        /// </summary>
        private readonly Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Elapsed fires on a thread-pool thread. The interval is 45 × 1000 = 45000 ms. The timer
        /// is started once per registration request and stopped by a response or by its own elapse.
        /// </summary>
        public System.Timers.Timer m_DeviceConnectTimer;
        private const int DEV_CONNECT_LIMIT = 45 * 1000;
        /// <summary>
        /// This holds the MAC of the scanned device sent most recently. The timeout handler uses it
        /// to mark that row as unanswered. The manual path never sets it.
        /// </summary>
        private string connectDeviceMac;
        
        #region [ Singleton ]
        private static AddMediaGatewayViewModel instance;
        public static AddMediaGatewayViewModel Instance
        {
            get
            {
                // The first read builds the instance. That read resolves the services from the App
                // container and fixes the dispatcher, so the container must already be ready.
                if (instance == null)
                    instance = new AddMediaGatewayViewModel();
                return instance;
            }
        }
        #endregion

        #region [ Property ]
        private ObservableCollection<EnhancedTreeViewItem> units;
        /// <summary>
        /// Without a media gateway license, scan-list registration stays enabled only while
        /// GetMGCnt() is below this value. For example, 3 registered gives enabled and 4 gives
        /// disabled.
        /// </summary>
        public int MG_REGISTER_LIMIT = 4;

        /// <summary>
        /// This is true from the moment a request is sent until the buttons are re-enabled by a
        /// response or a timeout.
        /// </summary>
        private bool isInProgressDevOption = false;

        private ObservableCollection<DeviceIpScanModel> mediaGateways = new ObservableCollection<DeviceIpScanModel>();
        /// <summary>
        /// This is a private copy of the grid selection. The setter of DataGridSelectedItems
        /// refills it.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> dataGridSelectedItems;

        private bool isEnabledRegisterBtn;
        private bool isEnabledManualRegisterBtn;
        private bool isCheckedManual;
        private String inputIP = "";
        private String inputPort = "";
        /// <summary>
        /// This is the queue of scanned rows still waiting to be registered. Its head is removed as
        /// each request is sent.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> connectDevices = new ObservableCollection<DeviceIpScanModel>();
        #endregion

        private AddMediaGatewayViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            dataGridSelectedItems = new ObservableCollection<DeviceIpScanModel>();

            m_DeviceConnectTimer = new System.Timers.Timer();
            m_DeviceConnectTimer.Interval = DEV_CONNECT_LIMIT;
            m_DeviceConnectTimer.Elapsed += new System.Timers.ElapsedEventHandler(ElapseTimeLimitForDeviceConnectRequest);
        }

        public void StartService()
        {
            // StopService removes all three registrations at once by deregistering this object.
            messenger.Messenger.Register<Message>("DeviceAutoScan", OnDeviceAutoScan);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);

            // Passing true recomputes both buttons from the license and the current gateway count.
            EnabledAddMGBtn(true);
            MediaGateways.Clear();
            AutoScanExecute();
            IsCheckedManual = false;
            InputIP = "";
            InputPort = "";
        }

        public void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        public bool IsInProgressDevOption
        {
            get { return isInProgressDevOption; }
            set
            {
                isInProgressDevOption = value;
                // The flag is also pushed through the messenger, so it is not only a bound view
                // property.
                messenger.EvtIsInProgressDevOption(value);
                RaisePropertyChanged("IsInProgressDevOption");
            }
        }

        public ObservableCollection<EnhancedTreeViewItem> Units
        {
            get { return units; }
            set
            {
                units = value;
                RaisePropertyChanged("Units");
            }
        }

        public ObservableCollection<DeviceIpScanModel> MediaGateways
        {
            get { return mediaGateways; }
            set
            {
                mediaGateways = value;
                RaisePropertyChanged("MediaGateways");
            }
        }

        /// <summary>
        /// The setter casts the value to IList and copies each item into the existing collection,
        /// so the getter keeps returning the same instance. A null or non-list value throws. No
        /// property change is raised.
        /// </summary>
        public Object DataGridSelectedItems
        {
            get { return dataGridSelectedItems; }
            set 
            {
                var selectedItems = (System.Collections.IList)value;
                dataGridSelectedItems.Clear();
                foreach (var selectedItem in selectedItems)
                    dataGridSelectedItems.Add((DeviceIpScanModel)selectedItem);
            }
        }

        public bool IsEnabledRegisterBtn
        {
            get { return isEnabledRegisterBtn; }
            set
            {
                isEnabledRegisterBtn = value;
                RaisePropertyChanged("IsEnabledRegisterBtn");
            }
        }

        public bool IsEnabledManualRegisterBtn
        {
            get { return isEnabledManualRegisterBtn; }
            set
            {
                isEnabledManualRegisterBtn = value;
                RaisePropertyChanged("IsEnabledManualRegisterBtn");
            }
        }

        public bool IsCheckedManual
        {
            get { return isCheckedManual; }
            set 
            {
                // Turning manual mode on clears the typed IP and port. IsUnCheckedManual is
                // derived from this flag, so both names are raised.
                isCheckedManual = value;
                if (isCheckedManual == true)
                {
                    InputIP = "";
                    InputPort = "";
                }
                RaisePropertyChanged("IsCheckedManual");
                RaisePropertyChanged("IsUnCheckedManual");
            }
        }

        public bool IsUnCheckedManual
        {
            // This is a read-only mirror for binding. Assigned values are ignored.
            get { return !isCheckedManual; }
            set { }
        }

        public String InputIP
        {
            get { return inputIP; }
            set
            {
                inputIP = value;
                RaisePropertyChanged("InputIP");
            }
        }

        public String InputPort
        {
            get { return inputPort; }
            set
            {
                inputPort = value;
                RaisePropertyChanged("InputPort");
            }
        }

        public ObservableCollection<DeviceIpScanModel> ConnectDevices
        {
            get { return connectDevices; }
            set
            {
                connectDevices = value;
                RaisePropertyChanged("ConnectDevices");
            }
        }

        /// <summary>
        /// Each read returns a new command. A rescan does not clear MediaGateways, so repeated
        /// replies are merged by MAC.
        /// </summary>
        public RelayCommand AutoScanCommand
        {
            get { return new RelayCommand(AutoScanExecute); }
        }

        /// <summary>
        /// The scan request is asynchronous. It asks for media gateways with m_nScanWaitTime 20,
        /// and replies come back on the DeviceAutoScan channel to OnDeviceAutoScan.
        /// </summary>
        private void AutoScanExecute()
        {
            List<BaseObj> listObj = new List<BaseObj>();
            DeviceIpScan autoScan = new DeviceIpScan();
            
            autoScan.m_nScanWaitTime = 20;
            autoScan.m_nUnitType = CommonLib.CHANNEL_TYPE.MEDIA_GATEWAY;
            listObj.Add(autoScan);

            configMan.RequestCall(REQ_TYPE.SM_DEVICE_SCAN, SUB_REQ_TYPE.SM_ADV_CONFIG_SEARCH_MG, listObj);
        }

        private void OnDeviceAutoScan(Message message)
        {
            DeviceIpScan msg = (DeviceIpScan)message.Payload;
            // Replies for other unit types on this channel are dropped here.
            if (msg.m_nUnitType != CommonLib.CHANNEL_TYPE.MEDIA_GATEWAY) return;

            DeviceIpScanModel mgInfo = new DeviceIpScanModel(msg);
            // The merge runs on the captured dispatcher, so the bound collection and its rows
            // change on that thread.
            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                bool isDuplicate = false;
                for (int i = 0; i < mediaGateways.Count; i++)
                {
                    // If the MAC matches and the IP or port changed, the row is replaced but keeps
                    // its IndexOfList. If the MAC matches and the address is unchanged, the old
                    // row and its status stay, and the new object is discarded.
                    if (mediaGateways[i].MACAddress == mgInfo.MACAddress)
                    {
                        if (mediaGateways[i].IPAddress != mgInfo.IPAddress || mediaGateways[i].DevicePort != mgInfo.DevicePort)
                        {
                            mgInfo.IndexOfList = mediaGateways[i].IndexOfList;
                            mediaGateways[i] = mgInfo;
                        }
                        isDuplicate = true;
                        break;
                    }
                }

                if (isDuplicate == false)
                {
                    mediaGateways.Add(mgInfo);
                    // IndexOfList is 1-based because it is read after Add. The first new row gets
                    // 1 and the third gets 3.
                    mgInfo.IndexOfList = mediaGateways.Count;
                }

                // This also runs for a discarded duplicate, in which case it marks only the unused
                // object.
                SetStatus(mgInfo);
            }));

        }

        private void SetStatus(DeviceIpScanModel mgInfo)
        {
            // Each item of Units is cast to UnitModel, so Units must be set before scan replies
            // arrive. A row whose MAC matches a registered MediaGateway unit is shown as
            // registered and disabled.
            foreach (UnitModel unit in Units)
            {
                if (unit.UnitType == typeof(MediaGateway))
                {
                    if (((MediaGateway) unit.BaseUnit).NetInfo.m_strMacAddress == mgInfo.MACAddress)
                    {
                        mgInfo.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED");
                        mgInfo.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                        mgInfo.StrLanguageKey2 = "";
                        mgInfo.RowEnabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// This handles every OnResponse message. Status updates are limited to gateway replies,
        /// but the timer stop and the queue advance happen for any response.
        /// </summary>
        private void OnResponse(Message message)
        {
            SetMediaGatewayStatus((RequestObj)message.Payload);

            m_DeviceConnectTimer.Stop();
            // Each response advances the queue by one device, and only while the license or the
            // count limit allows. Otherwise the buttons come back on.
            if (ConnectDevices.Count > 0 && GetEnabledAddMGBtn())
                ReqRegisterDevice();
            else
                EnabledAddMGBtn(true);
        }

        /// <summary>
        /// Only the first element of m_lstData is inspected. A non-gateway payload returns with no
        /// row update and no dialog.
        /// </summary>
        public void SetMediaGatewayStatus(RequestObj ResObj)
        {
            Language lang = Language.GetInstance();
            string strMsg = "";

            if (ResObj.m_lstData[0].GetType() != typeof(MediaGateway))
                return;

            var MGInfo = (MediaGateway)ResObj.m_lstData[0];

            if (ResObj.m_nResCode != RES_CODE.SUCCESS)
            {
                // A duplicated name ends here with no row change and no dialog, even in manual
                // mode.
                if (ResObj.m_nResCode == RES_CODE.DUPLICATED_DEVICE_NAME)
                    return;


                // The result code is turned into a language key. INVALID_DEVID, TIME_OUT and any
                // unlisted code all share the connection-failure key.
                switch (ResObj.m_nResCode)
                {
                    case RES_CODE.DUPLICATED_DEVICE:
                        strMsg = "IDS_CMS_MSG_DUPLICATED_DEVICE";
                        break;

                    case RES_CODE.AUTH_FAILED:
                    case RES_CODE.NO_PRIVILEGE:
                        strMsg = "IDS_CMS_MSG_ERR_PERMISSION";
                        break;

                    case RES_CODE.SOCKET_FAIL:
                        strMsg = "IDS_CMS_MSG_ERR_NETWORK";
                        break;

                    case RES_CODE.INVALID_DEVID:
                        strMsg = "IDS_CMS_MSG_FAIL_CONNECTION";
                        break;

                    case RES_CODE.TIME_OUT:
                        strMsg = "IDS_CMS_MSG_FAIL_CONNECTION";
                        break;

                    case RES_CODE.BELONG_TO_ANOTHER_SERVER:
                        strMsg = "IDS_CMS_ANOTHER_SERVER";
                        break;

                    default:
                        strMsg = "IDS_CMS_MSG_FAIL_CONNECTION";
                        break;
                }

            }
            else
            {
                strMsg = "IDS_CMS_MSG_REGISTERED";
            }

            // Rows are matched by management IP and port, not by MAC, so a manual registration can
            // update a scanned row with the same address. Only the first match is updated.
            foreach (DeviceIpScanModel mgData in MediaGateways)
            {
                if (mgData.IPAddress == MGInfo.NetInfo.GetAddress(ADDRESS_TYPE.MGMT) &&
                   mgData.DevicePort == MGInfo.NetInfo.GetPort(ADDRESS_TYPE.MGMT))
                {
                    mgData.StrStatus = lang.GetText(strMsg);
                    mgData.StrLanguageKey = strMsg;
                    mgData.StrLanguageKey2 = "";
                    if (strMsg == "IDS_CMS_MSG_REGISTERED")
                        mgData.RowEnabled = false;
                    break;
                }
            }

            // In manual mode the result, even success, is also shown in a one-button dialog with
            // the warning icon.
            if (isCheckedManual == true)
            {
                OneBtnMessageViewModel msg = new OneBtnMessageViewModel();
                msg.Message = lang.GetText(strMsg);
                msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                this.dialog.ShowDialog(this, msg);
            }
        }

        public RelayCommand RegisterDeviceCommand
        {
            get { return new RelayCommand(RegisterDeviceExecute); }
        }

        private void RegisterDeviceExecute()
        {
            // In scan-list mode the current selection is appended to the queue without clearing
            // what is already there.
            if (IsCheckedManual == false)
            {
                foreach (DeviceIpScanModel selectedItem in dataGridSelectedItems)
                {
                    ConnectDevices.Add(selectedItem);
                }
            }
            ReqRegisterDevice();
        }

        private void ReqRegisterDevice()
        {
            // All the work is posted to the dispatcher because this method is also called from the
            // timer thread and from response handling.
            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                // With an empty queue in scan-list mode, the user gets a "nothing selected"
                // warning and nothing is sent.
                if (IsCheckedManual == false && ConnectDevices.Count == 0)
                {
                    OneBtnMessageViewModel msg = new OneBtnMessageViewModel();
                    msg.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT");
                    msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                    this.dialog.ShowDialog(this, msg);
                }
                else
                {
                    if (IsCheckedManual == false)
                    {
                        // If the limit has been reached, this returns without sending, leaving the
                        // queue and the buttons as they are.
                        if (GetEnabledAddMGBtn() == false)
                            return;

                        // The buttons are disabled and the timer is started before sending, so
                        // either the response or the timeout is what re-enables them.
                        EnabledAddMGBtn(false);
                        m_DeviceConnectTimer.Start();

                        MediaGateway newMG = new MediaGateway(Guid.Empty, Guid.Empty);
                        newMG.Name = configMan.GetNewName(newMG);
                        newMG.NetInfo.SetAddress(ADDRESS_TYPE.MGMT, ConnectDevices[0].IPAddress);
                        newMG.NetInfo.m_strMacAddress = ConnectDevices[0].MACAddress;
                        newMG.NetInfo.SetPort(ADDRESS_TYPE.MGMT, ConnectDevices[0].DevicePort);
                        // Scanned devices are placed under DEFAULT_MGMT_UID, while manual ones use
                        // DEFAULT_SITE_UID.
                        newMG.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;

                        ConnectDevices[0].StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_REGISTER") + " " + (string)TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS");
                        ConnectDevices[0].StrLanguageKey = "IDS_CMS_REGISTER";
                        ConnectDevices[0].StrLanguageKey2 = "IDS_CMS_IN_PROGRESS";
                        // The MAC is saved before the head is removed, because the timeout handler
                        // can find the row only through it.
                        connectDeviceMac = ConnectDevices[0].MACAddress;
                        ConnectDevices.RemoveAt(0);

                        LogInInfo info = configMan.GetLoginInfo();
                        SmAssignInfo assignInfo = new SmAssignInfo();
                        assignInfo.m_strAddress = info.m_strAddress;
                        // The assignment carries the login address, m_nSMSelectedType cast to
                        // ushort as its port, and the new unit's parent as the site guid.
                        assignInfo.m_nPort = (ushort)info.m_nSMSelectedType;
                        assignInfo.m_nSiteGuid = newMG.ParentUuid;
                        configMan.RequestCall(REQ_TYPE.SM_ADV_CONFIG, SUB_REQ_TYPE.SM_ADV_CONFIG_REGISTER_UNIT, new List<BaseObj>() { newMG, assignInfo });
                    }
                    else
                    {
                        String strMsg = "";
                        bool isSuccess = true;
                        int port;
                        // The checks run in order and the first failure decides the message. An
                        // empty or invalid IP is caught before the port. For example, port "70000"
                        // passes the digit and length checks but exceeds 65535, and "-1" fails
                        // IsNumeric.
                        if (InputIP == "")
                        {
                            isSuccess = false;
                            strMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_IP");
                        }
                        else if (CMCommUtil.IsValidIP(InputIP) == false)
                        {
                            isSuccess = false;
                            strMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR");
                        }
                        else if (InputPort == "")
                        {
                            isSuccess = false;
                            strMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_PORT_NUMBER");
                        }
                        else if(IsNumeric(InputPort) == false || InputPort.Length > 5 || int.TryParse(InputPort, out port) == false || port > 65535)
                        {
                            isSuccess = false;
                            strMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT");
                        }

                        if (isSuccess == false)
                        {
                            OneBtnMessageViewModel msg = new OneBtnMessageViewModel();
                            msg.Message = strMsg;
                            msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                            this.dialog.ShowDialog(this, msg);
                        }
                        else
                        {
                            EnabledAddMGBtn(false);
                            m_DeviceConnectTimer.Start();

                            MediaGateway newMG = new MediaGateway(Guid.Empty, Guid.Empty);
                            newMG.Name = configMan.GetNewName(newMG);
                            newMG.NetInfo.SetAddress(ADDRESS_TYPE.MGMT, InputIP);
                            // The port checks above limit the text to a value from 0 to 65535, so
                            // it fits a ushort.
                            newMG.NetInfo.SetPort(ADDRESS_TYPE.MGMT, Convert.ToUInt16(InputPort));
                            newMG.ParentUuid = DEF_VALUE.DEFAULT_SITE_UID;

                            LogInInfo info = configMan.GetLoginInfo();
                            SmAssignInfo assignInfo = new SmAssignInfo();
                            assignInfo.m_strAddress = info.m_strAddress;
                            assignInfo.m_nPort = (ushort)info.m_nSMSelectedType;
                            assignInfo.m_nSiteGuid = newMG.ParentUuid;
                            configMan.RequestCall(REQ_TYPE.SM_ADV_CONFIG, SUB_REQ_TYPE.SM_ADV_CONFIG_REGISTER_UNIT, new List<BaseObj>() { newMG, assignInfo });
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// This returns true for an empty string. Char.IsNumber also accepts non-ASCII numeric
        /// characters, which is why the port check adds int.TryParse.
        /// </summary>
        public bool IsNumeric(string value)
        {
            foreach (char chr in value.ToString())
            {
                if (Char.IsNumber(chr) == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// This runs on the timer thread. In manual mode the warning and button reset are posted to
        /// the dispatcher. In scan-list mode the unanswered row is marked here directly, and the
        /// next queued device is sent after a one-second pause, which blocks only this thread.
        /// </summary>
        private void ElapseTimeLimitForDeviceConnectRequest(object o, System.Timers.ElapsedEventArgs e)
        {
            m_DeviceConnectTimer.Stop();
            if (isCheckedManual == true)
            {
                mainThreadDispatcher.BeginInvoke(new Action(() =>
                {
                    OneBtnMessageViewModel msg = new OneBtnMessageViewModel();
                    msg.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES");
                    msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                    this.dialog.ShowDialog(this, msg);
                    EnabledAddMGBtn(true);
                }));
            }
            else
            {
                foreach (DeviceIpScanModel mgData in MediaGateways)
                {
                    // Every row with the saved MAC is marked, not just the first one.
                    if (connectDeviceMac == mgData.MACAddress)
                    {
                        mgData.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES");   
                        mgData.StrLanguageKey = "IDS_CMS_MSG_NO_RES";
                        mgData.StrLanguageKey2 = "";
                    }
                }

                if (ConnectDevices.Count > 0)
                {
                    Thread.Sleep(1 * 1000);
                    ReqRegisterDevice();
                }
                else
                    EnabledAddMGBtn(true);
            }
        }

        /// <summary>
        /// True enables the buttons: the manual button always comes on, and the scan-list button
        /// only when licensed or under MG_REGISTER_LIMIT. For example, unlicensed with 4 registered
        /// gives manual on and list off. False turns both off and marks a request in progress.
        /// </summary>
        private void EnabledAddMGBtn(bool isFalseEnabled)
        {
            if (isFalseEnabled == false)
            {
                IsEnabledRegisterBtn = false;
                IsEnabledManualRegisterBtn = false;
                IsInProgressDevOption = true;
            }
            else
            {
                IsInProgressDevOption = false;
                IsEnabledManualRegisterBtn = true;
                if (LicenseHandler.CheckActivation(LICENSE_CAP.MEDIA_GATEWAY))
                {
                    IsEnabledRegisterBtn = true;
                }
                else
                    IsEnabledRegisterBtn = (configMan.GetMGCnt() < MG_REGISTER_LIMIT);
            }
        }

        /// <summary>
        /// This uses the same rule as the scan-list button. It is checked before sending each
        /// device so that a run of queued devices stops at the limit.
        /// </summary>
        private bool GetEnabledAddMGBtn()
        {
            if (LicenseHandler.CheckActivation(LICENSE_CAP.MEDIA_GATEWAY))
                return true;
            return (configMan.GetMGCnt() < MG_REGISTER_LIMIT);
        }

        /// <summary>
        /// Status text is rebuilt from the stored keys. Rows with no key are skipped, and two keys,
        /// such as IDS_CMS_REGISTER with IDS_CMS_IN_PROGRESS, are translated separately and joined
        /// with a space.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            Language lang = Language.GetInstance();
            foreach (DeviceIpScanModel mgData in MediaGateways)
            {
                if (mgData.StrLanguageKey == "")
                    continue;

                if (mgData.StrLanguageKey2 == "")
                    mgData.StrStatus = lang.GetText(mgData.StrLanguageKey);
                else
                    mgData.StrStatus = lang.GetText(mgData.StrLanguageKey) + " " +
                                       lang.GetText(mgData.StrLanguageKey2);
            }
        }

        public RelayCommand ClosePopupCommand
        {
            get { return new RelayCommand(ClosePopupExecute); }
        }

        /// <summary>
        /// The close command runs no code in this class.
        /// </summary>
        private void ClosePopupExecute()
        {
        }
    }
}
