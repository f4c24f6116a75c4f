/*
 * Drives a window for registering transaction servers. It asks the configuration service to
 * discover media-converter devices and merges each discovery result into TransactionServers on the
 * UI dispatcher. It then sends registration requests, either for scanned rows the user selected or
 * for an IP and port typed by hand. Selected rows are queued in ConnectDevices and sent one at a
 * time; each reply arriving as an "OnResponse" message, or the 45-second timer firing, ends the
 * current attempt and sends the next. Replies and timeouts rewrite a row's status text and keep
 * its language keys so OnChangeLanguage can translate it again. StartService registers the message
 * handlers that all of this depends on, and StopService removes them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using Unity;

using ConfigurationManager.Infrastructure;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Model;
using ConfigurationManager.Interface;
using CommonLib;
using ConfigurationManager.Infrastructure.Localization;
using System.Timers;

namespace ConfigurationManager.ViewModel
{
    #region AddTransactionServerViewModel
    /// <summary>
    /// A single shared instance is reached through Instance; the constructor is private, so every
    /// caller works on the same list, queue and timer.
    /// </summary>
    public class AddTransactionServerViewModel : ObservableObject
    {
        #region Field

        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private IDialogService dialog;

        /// <summary>
        /// Captured from the thread that first reads Instance; list and queue edits made from
        /// messenger or timer callbacks are posted through it.
        /// </summary>
        private readonly Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Bounds one registration attempt: it is started when a request is sent and stopped by
        /// OnResponse or by its own Elapsed handler, which runs on a thread-pool thread rather than
        /// the UI thread.
        /// </summary>
        public System.Timers.Timer m_DeviceConnectTimer;
        /// <summary>
        /// Timeout in milliseconds, i.e. 45 seconds per registration attempt.
        /// </summary>
        private const int DEV_CONNECT_LIMIT = 45000;
        /// <summary>
        /// MAC of the device whose auto-mode request is outstanding, used by the timeout handler to
        /// find the row to mark; manual requests do not set it.
        /// </summary>
        private String connectDeviceMac;

        public static AddTransactionServerViewModel Instance
        {
            // Created on first access and reused afterwards.
            get { if (instance == null) instance = new AddTransactionServerViewModel(); return instance; }
        }

        private static AddTransactionServerViewModel instance;

        private ObservableCollection<EnhancedTreeViewItem> units;

        /// <summary>
        /// Copy of the grid's selection, filled through DataGridSelectedItems and read by
        /// RegisterDeviceExecute.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> dataGridSelectedItems;
        private bool isInProgressDevOption = false;

        public bool IsInProgressDevOption
        {
            get { return isInProgressDevOption; }
            set
            {
                // The value is also reported through the messenger before the property change is
                // raised.
                isInProgressDevOption = value;
                messenger.EvtIsInProgressDevOption(value);
                this.RaisePropertyChanged("IsInProgressDevOption");
            }
        }

        public ObservableCollection<EnhancedTreeViewItem> Units
        {
            get { return units; }
            set
            {
                units = value;
                this.RaisePropertyChanged("Units");
            }
        }

        /// <summary>
        /// Rows shown in the grid, one per discovered MAC; updates keep a row's index.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> transactionServers = new ObservableCollection<DeviceIpScanModel>();

        public ObservableCollection<DeviceIpScanModel> TransactionServers
        {
            get { return transactionServers; }
            set
            {
                transactionServers = value;
                this.RaisePropertyChanged("TransactionServers");
            }
        }

        /// <summary>
        /// Typed as object so the grid can bind its selected-items list. The setter copies the
        /// items into the private collection instead of keeping the passed list, and an element
        /// that is not a DeviceIpScanModel makes the foreach cast throw.
        /// </summary>
        public object DataGridSelectedItems
        {
            get
            {
                return dataGridSelectedItems;
            }
            set
            {
                System.Collections.IList result = (System.Collections.IList)value;
                dataGridSelectedItems.Clear();
                foreach (DeviceIpScanModel item in result)
                    dataGridSelectedItems.Add(item);
            }
        }
        private bool isCheckedManual;
        /// <summary>
        /// True selects manual entry of IP and port; false registers selected scan rows. It also
        /// decides whether results open a dialog and whether a timeout touches the list.
        /// </summary>
        public bool IsCheckedManual
        {
            get
            {
                return this.isCheckedManual;
            }
            set
            {
                this.isCheckedManual = value;
                this.RaisePropertyChanged("IsCheckedManual");
                // The inverse property has no field of its own, so its change is raised here.
                this.RaisePropertyChanged("IsUnCheckedManual");
            }
        }
        /// <summary>
        /// Always the negation of IsCheckedManual; the setter discards the value.
        /// </summary>
        public bool IsUnCheckedManual
        {
            get
            {
                return !this.isCheckedManual;
            }
            set
            {
            }
        }

        private string inputIP = "";
        public string InputIP
        {
            get
            {
                return inputIP;
            }
            set
            {
                inputIP = value;
                this.RaisePropertyChanged("InputIP");
            }
        }
        private string inputPort = "";
        public string InputPort
        {
            get
            {
                return inputPort;
            }
            set
            {
                inputPort = value;
                this.RaisePropertyChanged("InputPort");
            }
        }

        /// <summary>
        /// First-in, first-out queue of scanned devices still to register in auto mode;
        /// ReqRegisterDevice removes the head before sending it.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> connectDevices = new ObservableCollection<DeviceIpScanModel>();
        public ObservableCollection<DeviceIpScanModel> ConnectDevices
        {
            get { return connectDevices; }
            set
            {
                connectDevices = value;
                this.RaisePropertyChanged("ConnectDevices");
            }
        }
        #endregion

        #region constructor
        /// <summary>
        /// Resolves the services from the application container and sets up the timer, but does not
        /// start it.
        /// </summary>
        private AddTransactionServerViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();

            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            dataGridSelectedItems = new ObservableCollection<DeviceIpScanModel>();
            m_DeviceConnectTimer = new System.Timers.Timer();
            m_DeviceConnectTimer.Interval = DEV_CONNECT_LIMIT;
            m_DeviceConnectTimer.Elapsed += ElapseTimeLimitForDeviceConnectRequest;
        }
        //서비스 시작
        public void StartService()
        {
            // Handlers are keyed by message name; scan results, request replies and language
            // switches all arrive through these registrations.
            messenger.Messenger.Register<Message>("DeviceAutoScan", OnDeviceAutoScan);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);

            // Earlier results are dropped so the list starts empty for the new scan.
            transactionServers.Clear();
            AutoScanExecute();
            // Resets the window to auto mode with empty manual fields.
            IsCheckedManual = false;
            InputIP = "";
            InputPort = "";
        }
        //서비스 종료
        public void StopService()
        {
            // Deregisters this instance from the messenger, undoing the registrations made in
            // StartService.
            messenger.Messenger.DeRegister(this);
        }
        #endregion

        #region Command
        //자동등록 버튼 선택 이벤트 핸들러
        public RelayCommand AutoScanCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new RelayCommand(AutoScanExecute);
            }
        }

        /// <summary>
        /// Sends one discovery request for media converters with a scan wait of 20; results come
        /// back later as "DeviceAutoScan" messages, each carrying one DeviceIpScan.
        /// </summary>
        private void AutoScanExecute()
        {
            List<BaseObj> lstArg = new List<BaseObj>();
            DeviceIpScan deviceIpSca = new DeviceIpScan();
            deviceIpSca.m_nScanWaitTime = 20;//s
            deviceIpSca.m_nUnitType = CHANNEL_TYPE.ENUM_MEDIA_CONVERTER;
            lstArg.Add(deviceIpSca);
            configMan.RequestCall(REQ_TYPE.DEVICE_DISCOVERY, SUB_REQ_TYPE.DEVICE_DISCOVERY_TRANCE_SERVER, lstArg);
        }

        private void OnDeviceAutoScan(Message message)
        {
            DeviceIpScan tsRes = (DeviceIpScan)message.Payload;
            // Discovery results for other unit types are ignored, matching the type requested in
            // AutoScanExecute.
            if (!(tsRes.m_nUnitType == CHANNEL_TYPE.ENUM_MEDIA_CONVERTER))
                return;

            DeviceIpScanModel tsInfo = new DeviceIpScanModel(tsRes);

            // Runs on the UI dispatcher because it edits the bound collection.
            Action action = delegate ()
            {
                bool isReady = false;
                // Rows are keyed by MAC. A known MAC whose IP or port changed is replaced in place
                // and keeps its IndexOfList; an unchanged one leaves the row as it is.
                for (int i = 0; i < transactionServers.Count; i++)
                {
                    if (transactionServers[i].MACAddress == tsInfo.MACAddress)
                    {
                        if (transactionServers[i].IPAddress != tsInfo.IPAddress || transactionServers[i].DevicePort != tsInfo.DevicePort)
                        {
                            tsInfo.IndexOfList = transactionServers[i].IndexOfList;
                            transactionServers[i] = tsInfo;
                        }
                        isReady = true;
                        break;
                    }
                }

                if (!isReady)
                {
                    transactionServers.Add(tsInfo);
                    // Set after Add, so indexes start at 1: with an empty list the first device
                    // gets 1, the second 2.
                    tsInfo.IndexOfList = transactionServers.Count;
                }
                SetStatus(tsInfo);
            };
            mainThreadDispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Marks the row as registered and disables it when any TransactionServer unit in Units has
        /// the same MAC; otherwise the row is left alone. Units must be assigned before scan
        /// results arrive, as the loop reads it directly.
        /// </summary>
        private void SetStatus(DeviceIpScanModel tsInfo)
        {

            foreach (UnitModel unit in this.Units)
            {
                if (unit.UnitType == typeof(TransactionServer) &&
                    ((TransactionServer)unit.BaseUnit).NetInfo.m_strMacAddress == tsInfo.MACAddress)
                {
                    tsInfo.StrStatus = (String)TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED");
                    tsInfo.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                    tsInfo.StrLanguageKey2 = "";

                    tsInfo.RowEnabled = false;
                }
            }

        }

        //수신 이벤트 핸들러
        private void OnResponse(Message message)
        {
            // Status is updated first, then the busy flag and timer are cleared, and only then is
            // the next queued device sent, so each device gets its own full timeout window. The
            // flag and timer are cleared even when SetTransactionServerStatus ignores the payload.
            SetTransactionServerStatus((RequestObj)message.Payload);
            IsInProgressDevOption = false;
            m_DeviceConnectTimer.Stop();
            if (ConnectDevices.Count > 0)
                ReqRegisterDevice();   
        }

        //트랜젝션 서버의 상태를 변경한다.
        public void SetTransactionServerStatus(RequestObj ResObj)
        {
            Language lang = Language.GetInstance();
            String strStatus = "";

            // Only the first data object is inspected; replies about other object types change no
            // row and open no dialog.
            if (ResObj.m_lstData[0].GetType() != typeof(TransactionServer))
                return;

            TransactionServer tsMetadata = (TransactionServer)ResObj.m_lstData[0];

            if (ResObj.m_nResCode != RES_CODE.SUCCESS)
            {
                // ERR_REQ_ALREADY leaves rows and dialog untouched.
                if (ResObj.m_nResCode == RES_CODE.ERR_REQ_ALREADY)
                    return;

                // Several codes share a key: ERR_NOT_SUPPORT and ERR_AUTHORIZED both give the
                // permission message, and unlisted codes fall back to the connection-failure text.
                switch (ResObj.m_nResCode)
                {
                    //중복 등록된 장비입니다.
                    case RES_CODE.ERR_DUPLICATED:
                        strStatus = "IDS_CMS_MSG_DUPLICATED_DEVICE";
                        break;
                    //지원하지 않는 등록테이블입니다.
                    case RES_CODE.ERR_NOT_SUPPORT:
                    //인증을 실패하였습니다.
                    case RES_CODE.ERR_AUTHORIZED:
                        strStatus = "IDS_CMS_MSG_ERR_PERMISSION";
                        break;
                    //시도횟수를 초과하였습니다.
                    case RES_CODE.ERR_TRY_OVER:
                        strStatus = "IDS_CMS_MSG_ERR_NETWORK";
                        break;
                    //해당 장비가 존재하지 않습니다.
                    case RES_CODE.ERR_INVALID_DATA:
                        strStatus = "IDS_CMS_MSG_FAIL_CONNECTION";
                        break;

                    case RES_CODE.ERR_CONNECTION_FAIL:                        
                        strStatus = "IDS_CMS_MSG_FAIL_CONNECTION";
                        break;
                    case RES_CODE.ERR_ALREADY_MANAGED:
                        strStatus = "IDS_CMS_ANOTHER_SERVER";
                        break;
                    default:
                        strStatus = "IDS_CMS_MSG_FAIL_CONNECTION";
                        break;
                }
            }
            else
            {
                strStatus = "IDS_CMS_MSG_REGISTERED";
            }

            // Rows are matched by unit address and data port, not by MAC, so a manual entry only
            // updates a row whose scanned IP and port equal the typed ones; the first match ends
            // the search.
            foreach (DeviceIpScanModel tsInfo in transactionServers)
            {
                if (tsInfo.IPAddress == tsMetadata.NetInfo.GetAddress(ADDRESS_TYPE.UNIT) &&
                    (tsInfo.DevicePort == tsMetadata.NetInfo.GetPort(ADDRESS_TYPE.DATA)))
                {
                    tsInfo.StrStatus = lang.GetText(strStatus);                    
                    tsInfo.StrLanguageKey = strStatus;
                    tsInfo.StrLanguageKey2 = "";
                    // Only a success disables the row; failures leave it selectable for another
                    // try.
                    if(strStatus == "IDS_CMS_MSG_REGISTERED") //Registered
                        tsInfo.RowEnabled = false;
                    break;
                }
            }

            // In manual mode the outcome, success included, is also shown in a dialog with the
            // warning icon.
            if (isCheckedManual)
            {
                OneBtnMessageViewModel model = new OneBtnMessageViewModel();
                model.Message = lang.GetText(strStatus);
                model.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, model);
            }
        }
        //수동등록 버튼 선택 이벤트 핸들러
        public RelayCommand RegisterDeviceCommand
        {
            get
            {
                
                return new RelayCommand(RegisterDeviceExecute);
            }
        }

        /// <summary>
        /// In auto mode the current selection is appended to the queue; in manual mode the queue is
        /// not touched and the typed address is used instead.
        /// </summary>
        private void RegisterDeviceExecute()
        {
            if (!IsCheckedManual)
            {
                foreach (DeviceIpScanModel selItem in dataGridSelectedItems)
                {
                    ConnectDevices.Add(selItem);
                }
            }
            ReqRegisterDevice();
        }

        private void ReqRegisterDevice()
        {
            // Posted to the UI dispatcher because this method is also reached from the timer
            // thread and from message handlers.
            Action action = delegate ()
            {
                // Auto mode with nothing queued shows a warning and sends nothing; the timer is
                // not started.
                if (!IsCheckedManual && ConnectDevices.Count == 0)
                {
                    OneBtnMessageViewModel model = new OneBtnMessageViewModel();
                    model.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT") as string;
                    model.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, model);
                    return;
                }

                IsInProgressDevOption = true;

                if (!IsCheckedManual)
                {
                    // Only the head of the queue is sent; the rest wait for OnResponse or the
                    // timeout to call this method again.
                    m_DeviceConnectTimer.Start();
                    TransactionServer tsInfo = new TransactionServer(Guid.Empty, Guid.Empty);
                    tsInfo.Name = configMan.GetNewName(tsInfo);
                    tsInfo.NetInfo.SetAddress(ADDRESS_TYPE.UNIT, ConnectDevices[0].IPAddress);
                    tsInfo.NetInfo.SetPort(ADDRESS_TYPE.DATA, ConnectDevices[0].DevicePort);
                    tsInfo.NetInfo.m_strMacAddress = ConnectDevices[0].MACAddress;
                    tsInfo.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
                    tsInfo.SystemUuid = DEF_VALUE.LOCAL_SYSTEM_GUID;
                    ConnectDevices[0].StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_REGISTER") + " " +
                                                  (string)TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS");
                    ConnectDevices[0].StrLanguageKey = "IDS_CMS_REGISTER";
                    ConnectDevices[0].StrLanguageKey2 = "IDS_CMS_IN_PROGRESS";
                    // Remembered so a timeout can still find this row after it has left the queue.
                    connectDeviceMac = ConnectDevices[0].MACAddress;
                    ConnectDevices.RemoveAt(0);

                    LogInInfo logIn = configMan.GetLoginInfo();

                    //유닛의 등록 위치를 기본사우에서 현재 관리서버로 업데이트한다.
                    SmAssignInfo assignInfo = new SmAssignInfo();
                    assignInfo.m_strAddress = logIn.m_strAddress;
                    // The port field is filled from the login's selected-type value, cast to
                    // ushort.
                    assignInfo.m_nPort = (ushort)logIn.m_nSMSelectedType;
                    assignInfo.m_nSiteGuid = tsInfo.ParentUuid;
                    // The unit and its assignment to the current management server go out in one
                    // request; the reply arrives later through OnResponse.
                    configMan.RequestCall(REQ_TYPE.REGISTRATION, SUB_REQ_TYPE.REG_DATA_BOX, new List<BaseObj>() { tsInfo, assignInfo });                    
                }
                else
                {                  
                    String src = "";
                    bool isValid = true;
                    int portNumber;

                    // Checks run in order and stop at the first failure: empty IP, malformed IP,
                    // empty port, then a port that is not all digits, does not parse or exceeds
                    // 65535. For example "70000" fails the last check and "8080" passes.
                    if (InputIP == "")
                    {
                        isValid = false;
                        src = TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_IP") as string;
                    }
                    else if (!CMCommUtil.IsValidIP(InputIP))
                    {
                        isValid = false;
                        src = TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR") as string;
                    }
                    else if (InputPort == "")
                    {
                        isValid = false;
                        src = TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_PORT_NUMBER") as string;
                    }
                    else if (!IsNumeric(InputPort) || !int.TryParse(InputPort, out portNumber) || portNumber > 65535)
                    {
                        isValid = false;
                        src = TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT") as string;
                    }

                    if (isValid == false)
                    {
                        OneBtnMessageViewModel model = new OneBtnMessageViewModel();
                        model.Message = src;
                        model.MessageType = IMAGE_TYPE.WARNING_ICON;
                        dialog.ShowDialog(this, model);
                        // The busy flag is cleared because no request was sent.
                        IsInProgressDevOption = false;
                    }
                    else
                    {
                        m_DeviceConnectTimer.Start();
                        TransactionServer tsInfo = new TransactionServer(Guid.Empty, Guid.Empty);
                        tsInfo.Name = configMan.GetNewName(tsInfo);

                        tsInfo.NetInfo.SetAddress(ADDRESS_TYPE.UNIT, InputIP);
                        tsInfo.NetInfo.SetPort(ADDRESS_TYPE.DATA, Convert.ToUInt16(InputPort));
                        tsInfo.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
                        tsInfo.SystemUuid = DEF_VALUE.LOCAL_SYSTEM_GUID;
                        //유닛의 등록 위치를 기본사우에서 현재 관리서버로 업데이트한다.
                        LogInInfo logIn = configMan.GetLoginInfo();
                        SmAssignInfo assignInfo = new SmAssignInfo();
                        assignInfo.m_strAddress = logIn.m_strAddress;
                        assignInfo.m_nPort = (ushort)logIn.m_nSMSelectedType;
                        assignInfo.m_nSiteGuid = tsInfo.ParentUuid;
                        
                        configMan.RequestCall(REQ_TYPE.REGISTRATION, SUB_REQ_TYPE.REG_DATA_BOX, new List<BaseObj>() { tsInfo, assignInfo });
                    }
                }
            };
            mainThreadDispatcher.BeginInvoke(action);
        }

        /// <summary>
        /// Returns true when every character is a Unicode number; an empty string also returns
        /// true, which is why the caller checks for empty input first.
        /// </summary>
        public bool IsNumeric(string value)
        {
            foreach (char ch in value)
                { if (!char.IsNumber(ch)) return false; }
            return true;
        }

        /// <summary>
        /// Raised on a thread-pool thread when 45 seconds pass without OnResponse stopping the
        /// timer.
        /// </summary>
        private void ElapseTimeLimitForDeviceConnectRequest(object o, ElapsedEventArgs e)
        {
            // Stopped first so the timer does not fire again for the same attempt.
            m_DeviceConnectTimer.Stop();
            IsInProgressDevOption = false;

            if (isCheckedManual)
            {
                // Don't show...
            }
            else
            {
                // The row holding the remembered MAC is marked as not responding, with its key
                // stored for later translation.
                foreach (DeviceIpScanModel tsInfo in transactionServers)
                {
                    if (connectDeviceMac == tsInfo.MACAddress)
                    {
                        tsInfo.StrStatus = TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES") as string;
                        tsInfo.StrLanguageKey = "IDS_CMS_MSG_NO_RES";
                        tsInfo.StrLanguageKey2 = "";
                    }
                }
                if(ConnectDevices.Count > 0)
                {      
                    // Waits one second on the timer thread before the next queued device is sent.
                    System.Threading.Thread.Sleep(1000);
                    ReqRegisterDevice();
                }
            }
        }

        #endregion
        /// <summary>
        /// Rebuilds each row's status text in the new language from the stored keys. Rows with no
        /// key are skipped, and a second key is appended after a space, as with the register and
        /// in-progress pair.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            Language lang = Language.GetInstance();
            foreach (DeviceIpScanModel tsInfo in transactionServers)
            {
                if (tsInfo.StrLanguageKey == "")
                {
                    continue;
                }
                if (tsInfo.StrLanguageKey2 == "")
                    tsInfo.StrStatus = lang.GetText(tsInfo.StrLanguageKey);
                else tsInfo.StrStatus = lang.GetText(tsInfo.StrLanguageKey) + " " + lang.GetText(tsInfo.StrLanguageKey2);
            }
        }

        public RelayCommand ClosePopupCommand
        {
            get
            {

                // Each read returns a new command bound to ClosePopupExecute.
                return new RelayCommand(ClosePopupExecute);
            }
        }

        private void ClosePopupExecute()
        {
        }
    }
    #endregion constructor
}
