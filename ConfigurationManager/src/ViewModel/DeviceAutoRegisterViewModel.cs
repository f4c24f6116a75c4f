/*
 * Drives the automatic device registration screen. It asks the configuration manager to scan the
 * network under the selected gateway, merges each scan result that arrives as a "DeviceAutoScan"
 * message into Devices, and registers the rows the user picks. Registration runs one device at a
 * time: selected rows are queued in ConnectDevices, ReqRegisterDevice sends the add request for
 * the head of the queue and starts a two-minute timer, and each "OnResponse" message or timer
 * expiry updates that row and sends the next request until the queue is empty. IsMS switches the
 * whole flow between adding cameras and adding recorders. SelectedMG must be assigned before
 * StartService, because StartService triggers a scan that reads it.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Control;
using LogLib;
using Unity;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Singleton view model behind the automatic registration view. Its collections, flags and
    /// in-flight device fields are shared by the scan handler, the registration queue and the
    /// timeout handler.
    /// </summary>
    public class DeviceAutoRegisterViewModel : ObservableObject
    {
        /// <summary>
        /// Services resolved from the application container in the constructor; configMan carries
        /// every scan, add and update request this class sends.
        /// </summary>
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        /// <summary>
        /// Dispatcher of the thread that first reads Instance. Scan merges, registration steps and
        /// the in-use dialog are marshalled onto it, so Instance should first be touched on the UI
        /// thread.
        /// </summary>
        private readonly Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Time limit for one add request. ReqRegisterDevice starts it, and OnResponse stops it
        /// when the matching device answers. If no answer comes,
        /// ElapseTimeLimitForDeviceConnectRequest is raised after DEV_CONNECT_LIMIT milliseconds
        /// (120000 ms). As a System.Timers.Timer without a synchronizing object, its Elapsed
        /// handler runs on a thread-pool thread.
        /// </summary>
        public System.Timers.Timer m_DeviceConnectTimer;
        private const int DEV_CONNECT_LIMIT = 120000;    //2 min
        /// <summary>
        /// Identity of the device whose add request is in flight, copied from the queue head just
        /// before it is dequeued. OnResponse matches replies against it by IP when IsONVIF and by
        /// MAC otherwise; the timeout handler uses IP, or MAC, IP and model together.
        /// </summary>
        private string connectDeviceMac;
        private string connectDeviceIP;
        private string connectDeviceModelName;

        /// <summary>
        /// Created on first access; the private constructor means every caller shares this single
        /// instance and its state.
        /// </summary>
        private static DeviceAutoRegisterViewModel instance = null;
        public static DeviceAutoRegisterViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new DeviceAutoRegisterViewModel();
                return instance;
            }
        }

        /// <summary>
        /// Only wires things up: the timer is configured but not started, and selectedProtocolIndex
        /// is written through its field so no scan is requested. StartService later sets it to
        /// false.
        /// </summary>
        private DeviceAutoRegisterViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            dataGridSelectedItems = new ObservableCollection<DeviceIpScanModel>();
            m_DeviceConnectTimer = new System.Timers.Timer();
            m_DeviceConnectTimer.Interval = (double)DEV_CONNECT_LIMIT;
            m_DeviceConnectTimer.Elapsed += new System.Timers.ElapsedEventHandler(ElapseTimeLimitForDeviceConnectRequest);
            selectedProtocolIndex = true;
        }

        /// <summary>
        /// Manual-registration view model, assigned by PopAddManualRegisterDeviceExecute.
        /// StopService and ManualCloseExecute forward to it.
        /// </summary>
        private DeviceManualRegisterViewModel deviceManualRegisterViewModel;
        public DeviceManualRegisterViewModel DeviceManualRegisterViewModel
        {
            get
            {
                return deviceManualRegisterViewModel;
            }

            set
            {
                deviceManualRegisterViewModel = value;
                RaisePropertyChanged("DeviceManualRegisterViewModel");
            }
        }
        /// <summary>
        /// Read in StartService. IsExternalDeviceLicense lets OnDeviceAutoScan keep results of any
        /// vendor.
        /// </summary>
        private bool IsExternalDeviceLicense = false;
        private bool IsSILicense = false;

        #region override Service Interface
        /// <summary>
        /// Order matters. Handlers are registered first. Setting SelectedVendorIndex then clears
        /// Devices and calls AutoScanExecute, which reads SelectedMG.UID, so a gateway must already
        /// be selected. The protocol flag is then reset through its field and only announced, so it
        /// does not trigger a second scan.
        /// </summary>
        public void StartService()
        {
            messenger.Messenger.Register<Message>("DeviceAutoScan", OnDeviceAutoScan);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("EvtDeviceIPInstall", EvtDeviceIPInstall);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);

            SelectedVendorIndex = 0;
            selectedProtocolIndex = false;
            RaisePropertyChanged("SelectedProtocolIndex");
            IsExternalDeviceLicense = LicenseHandler.CheckActivation(LICENSE_CAP.CAPABILITY_EXTERNAL_SUPPORT);
            IsSILicense = LicenseHandler.GetLicenseFeatureID() == LICENSE_FEATURE_ID.XPHOENIX;
        }

        /// <summary>
        /// Deregisters this object from the messenger, stops any pending time limit, and stops the
        /// manual-registration view model if one was opened. Devices and the pending queue are left
        /// as they are.
        /// </summary>
        public void StopService()
        {
            messenger.Messenger.DeRegister(this);
            m_DeviceConnectTimer.Stop();
            if(DeviceManualRegisterViewModel != null)
                DeviceManualRegisterViewModel.StopService();
        }
        #endregion

        private bool isInProgressDevOption = false;
        /// <summary>
        /// The setter also reports the value to the messenger. ReqRegisterDevice sets it true when
        /// a request starts, and EnableConnectBtn sets it false when the run ends.
        /// </summary>
        public bool IsInProgressDevOption
        {
            get
            {
                return isInProgressDevOption;
            }
            set
            {
                isInProgressDevOption = value;
                messenger.EvtIsInProgressDevOption(value);
                RaisePropertyChanged("IsInProgressDevOption");
            }
        }
        /// <summary>
        /// Devices holds the scan or import rows shown in the grid. AllRegisteredDevices holds
        /// units under every top-level node of Units. RegisteredDevices holds only those under
        /// SelectedMG and marks rows already registered. connectDevices is the pending registration
        /// queue, always consumed from index 0.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> devices = new ObservableCollection<DeviceIpScanModel>();
        private ObservableCollection<DeviceModel> allRegisteredDevices = new ObservableCollection<DeviceModel>();
        private ObservableCollection<UnitModel> registeredDevices = new ObservableCollection<UnitModel>();
        private ObservableCollection<DeviceIpScanModel> connectDevices = new ObservableCollection<DeviceIpScanModel>();

        private ObservableCollection<EnhancedTreeViewItem> units;
        /// <summary>
        /// The setter rebuilds AllRegisteredDevices from the Copy() of each second-level node's
        /// unit, and GetFreeNIWCnt counts over that list. The value must not be null and every node
        /// must be a UnitModel, or the loops throw.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Units
        {
            get
            {
                return units;
            }
            set
            {
                units = value;
                RaisePropertyChanged("Units");

                AllRegisteredDevices.Clear();
                foreach (UnitModel ms in units)
                {
                    foreach (UnitModel dev in ms.Children)
                    {
                        DeviceModel item = new DeviceModel((BaseUnit)dev.Unit.Copy());
                        AllRegisteredDevices.Add(item);
                    }
                }
            }
        }

        private UnitModel selectedMG;
        /// <summary>
        /// Refills RegisteredDevices for the new gateway, then requests a scan. In MS mode the
        /// gateway is looked for one level down, among children of top-level nodes, and its units
        /// that are Camera (subclasses included) are taken. Otherwise the gateway is a top-level
        /// node and only units whose exact type is Recorder are taken. A null value fails because
        /// the loops and AutoScanExecute read its UID.
        /// </summary>
        public UnitModel SelectedMG
        {
            get
            {
                return selectedMG;
            }
            set
            {
                selectedMG = value;
                RaisePropertyChanged("SelectedMG");

                RegisteredDevices.Clear();
                if (IsMS)
                {
                    foreach (UnitModel s in units)
                    {
                        foreach (UnitModel m in s.Children)
                        {
                            if (m.UID == selectedMG.UID)
                            {
                                foreach (UnitModel c in m.Children)
                                {
                                    if (c.BaseUnit is Camera)
                                    {
                                        CameraModel item = new CameraModel(c.BaseUnit, null);
                                        RegisteredDevices.Add(item);
                                        LogManager.OutputDebugString((int)LogManager.LOG_TYPE.DEBUG, this,
                                            ((Camera)c.BaseUnit).NetInfo.m_strModelName);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    foreach (UnitModel ms in units)
                    {
                        if (ms.UID == selectedMG.UID)
                        {
                            foreach (UnitModel dev in ms.Children)
                            {
                                if (dev.Unit.GetType() == typeof(Recorder))
                                {
                                    DeviceModel item = new DeviceModel((BaseUnit)dev.Unit.Copy());
                                    RegisteredDevices.Add(item);
                                    LogManager.OutputDebugString((int)LogManager.LOG_TYPE.DEBUG, this,
                                        ((Recorder)dev.Unit).NetInfo.m_strModelName);
                                }
                            }
                        }
                    }
                }
                // Scan without the one-second pause. The results reach OnDeviceAutoScan, where
                // SetStatus compares them against the list just rebuilt.
                AutoScanExecute(false);
            }
        }

        private bool isMS = false;
        /// <summary>
        /// IsVisibleVendor is computed from this flag, so its change is announced as well.
        /// </summary>
        public bool IsMS
        {
            get
            {
                return isMS;
            }
            set
            {
                isMS = value;
                RaisePropertyChanged("IsMS");
                RaisePropertyChanged("IsVisibleVendor");
            }
        }

        /// <summary>
        /// Always false outside MS mode. In MS mode it reads the unit selected in
        /// DeviceRegistrationViewModel, which must then be a Recorder. It hides the vendor choice
        /// for one fixed model type.
        /// </summary>
        public bool IsVisibleVendor
        {
            get
            {
                if (!IsMS)
                    return false;
                return ((Recorder)DeviceRegistrationViewModel.Instance.SelectedUnit.Unit).NetInfo.m_strModelType != "SSM-RS00";
            }
        }

        public ObservableCollection<DeviceIpScanModel> Devices
        {
            get
            {
                return devices;
            }
            set
            {
                devices = value;
                RaisePropertyChanged("Devices");
            }
        }

        public ObservableCollection<DeviceModel> AllRegisteredDevices
        {
            get
            {
                return allRegisteredDevices;
            }
            set
            {
                allRegisteredDevices = value;
                RaisePropertyChanged("AllRegisteredDevices");
            }
        }

        public ObservableCollection<UnitModel> RegisteredDevices
        {
            get
            {
                return registeredDevices;
            }
            set
            {
                registeredDevices = value;
                RaisePropertyChanged("RegisteredDevices");
            }
        }

        public ObservableCollection<DeviceIpScanModel> ConnectDevices
        {
            get
            {
                return connectDevices;
            }
            set
            {
                connectDevices = value;
                RaisePropertyChanged("ConnectDevices");
            }
        }

        private int selectedVendorIndex;
        /// <summary>
        /// Index 0 matches rows by MAC and model. Index 1 matches them by IP address and, while the
        /// vendor choice is visible, means ONVIF (see IsONVIF). Devices is emptied before the new
        /// value is stored and a rescan is sent, so rows of the two vendor modes never mix.
        /// </summary>
        public int SelectedVendorIndex
        {
            get
            {
                return selectedVendorIndex;
            }
            set
            {
                Devices.Clear();
                selectedVendorIndex = value;
                RaisePropertyChanged("IsONVIF");
                RaisePropertyChanged("SelectedVendorIndex");

                AutoScanExecute(false);
            }
        }

        private bool selectedProtocolIndex;
        /// <summary>
        /// When true, AutoScanExecute puts a vendor-protocol device ID into the scan request, and
        /// OnDeviceAutoScan can store that protocol type on existing rows. Any change clears the
        /// rows, rescans and hides the media-protocol selector.
        /// </summary>
        public bool SelectedProtocolIndex
        {
            get
            {
                return selectedProtocolIndex;
            }
            set
            {
                selectedProtocolIndex = value;
                RaisePropertyChanged("SelectedProtocolIndex");

                Devices.Clear();

                AutoScanExecute(false);

                //suanpie 프로토콜 선택시 SunapiTransportProtocol 비활성화
                IsSunapiMediaProtocolVisible = false;
            }
        }

        /// <summary>
        /// True only when the vendor choice is visible (so MS mode) and index 1 is chosen.
        /// OnResponse and the timeout handler then match devices by IP instead of by MAC.
        /// </summary>
        public bool IsONVIF
        {
            get
            {
                return IsVisibleVendor && SelectedVendorIndex == 1;
            }
        }

        private string inputID;
        public string InputID
        {
            get
            {
                return inputID;
            }
            set
            {
                inputID = value;
                RaisePropertyChanged("InputID");
            }
        }

        /// <summary>
        /// The backing field inputPW is read directly by the registration code. For virtual devices
        /// it holds a start and an end port joined by an underscore instead of a password.
        /// </summary>
        private string inputPW;
        public string Password
        {
            get
            {
                return inputPW;
            }
            set
            {
                inputPW = value;
                RaisePropertyChanged("Password");
            }
        }

        // 수나피 프로토콜 선택 시 하위 스트리밍 프로토콜 선택 UI visible 여부
        protected bool isSunapiMediaProtocolVisible = false;
        public bool IsSunapiMediaProtocolVisible
        {
            get
            {
                return isSunapiMediaProtocolVisible;
            }

            set
            {
                isSunapiMediaProtocolVisible = value;
                RaisePropertyChanged("IsSunapiMediaProtocolVisible");
            }
        }

        // 수나피 프로토콜 선택 UI에서 선택한 프로토콜 인덱스(0: Automatic, 1: RTP(UDP), 2: RTP(TCP), 3: RTSP)
        private int selectedSunapiMediaProtocolIdx = 0;
        public int SelectedSunapiMediaProtocolIdx
        {
            get
            {
                return selectedSunapiMediaProtocolIdx;
            }
            set
            {
                selectedSunapiMediaProtocolIdx = value;
                RaisePropertyChanged("SelectedSunapiMediaProtocolIdx");
            }
        }

        private IPInstallViewModel ipInstallViewModel;
        public IPInstallViewModel IPInstallViewModel
        {
            get
            {
                return ipInstallViewModel;
            }
            set
            {
                ipInstallViewModel = value;

                RaisePropertyChanged("IPInstallViewModel");
            }
        }

        private ObservableCollection<DeviceIpScanModel> dataGridSelectedItems = null;
        /// <summary>
        /// Exposed as Object for the grid's selected-items binding. The setter expects an IList of
        /// DeviceIpScanModel and copies its elements into this class's own collection, so the
        /// grid's list is only seen again on the next set. Selecting more than one row disables IP
        /// install. IsIDEnabled is re-announced because it depends on the selection.
        /// </summary>
        public Object DataGridSelectedItems
        {
            get
            {
                return dataGridSelectedItems;
            }
            set
            {
                System.Collections.IList tmp = (System.Collections.IList)value;
                dataGridSelectedItems.Clear();
                foreach (var dgRightSelectedItem in tmp)
                    dataGridSelectedItems.Add((DeviceIpScanModel)dgRightSelectedItem);

                if (tmp.Count > 1)
                    IsEnabledIPInstallBtn = false;

                RaisePropertyChanged("IsIDEnabled");
            }
        }

        private bool isEnabledRegisterBtn = true;
        /// <summary>
        /// IsEnabledIPInstallBtn combines its own flag with this one, so its change is announced
        /// too.
        /// </summary>
        public bool IsEnabledRegisterBtn
        {
            get
            {
                return isEnabledRegisterBtn;
            }
            set
            {
                isEnabledRegisterBtn = value;
                RaisePropertyChanged("IsEnabledRegisterBtn");
                RaisePropertyChanged("IsEnabledIPInstallBtn");
            }
        }

        private bool isIPInstall = false;
        /// <summary>
        /// The manual register button is enabled exactly when this is false. RegisterDeviceExecute
        /// also refuses to run while it is true.
        /// </summary>
        public bool IsIPInstall
        {
            get
            {
                return isIPInstall;
            }
            set
            {
                isIPInstall = value;
                IsEnabledManualRegisterBtn = ((value == true) ? false : true);

                RaisePropertyChanged("IsIPInstall");
            }
        }

        /// <summary>
        /// An ID is needed when nothing is selected, or when at least one selected row has a model
        /// outside the four listed names. The license feature check forces true. Reading the
        /// property also clears InputID whenever the result is false. Example: two selected rows,
        /// both with listed models, and no such feature give false and an emptied ID.
        /// </summary>
        public bool IsIDEnabled
        {
            get
            {
                bool isIdEnabled = false;
                if (dataGridSelectedItems.Count == 0)
                    return true;

                foreach (DeviceIpScanModel wave in dataGridSelectedItems)
                {
                    if (wave.ModelName != "SSM-RS00" && wave.ModelName != "SSM-RS10"
                        && wave.ModelName != "SSM-RS20" && wave.ModelName != "SSM-RS30")
                        isIdEnabled = true;
                }

                if (LicenseHandler.GetLicenseFeatureID() == LICENSE_FEATURE_ID.XPHOENIX)
                    isIdEnabled = true;
                

                if (!isIdEnabled)
                    InputID = "";

                return isIdEnabled;
            }
        }

        private DeviceIpScanModel selectedDeviceIpScanInfo;
        /// <summary>
        /// Null is ignored, so the binding cannot clear the selection. A new selection takes the
        /// IP-install capability from the row's Control object, which must be a DeviceIpScan. It
        /// also hides the media-protocol selector and resets its index to 0.
        /// </summary>
        public DeviceIpScanModel SelectedDeviceIpScanInfo
        {
            get
            {
                return selectedDeviceIpScanInfo;
            }
            set
            {
                if (value == null)
                    return;

                selectedDeviceIpScanInfo = value;
                RaisePropertyChanged("SelectedDeviceIpScanInfo");

                //IP 변경 기능 목록에서 선택한 장치가 IP변경 가능한 모델인지 체크
                IsEnabledIPInstallBtn = ((DeviceIpScan)SelectedDeviceIpScanInfo.Control).m_bIpInstall;

                // 스트리밍 프로토콜 선택 UI 초기화
                IsSunapiMediaProtocolVisible = false;
                SelectedSunapiMediaProtocolIdx = 0;
            }
        }

        private bool isEnabledIPInstallBtn = true;
        /// <summary>
        /// True only when both its own flag and IsEnabledRegisterBtn are true, so it stays off for
        /// the whole time a registration runs.
        /// </summary>
        public bool IsEnabledIPInstallBtn
        {
            get
            {
                return isEnabledIPInstallBtn && IsEnabledRegisterBtn;
            }
            set
            {
                isEnabledIPInstallBtn = value;
                RaisePropertyChanged("IsEnabledIPInstallBtn");
            }
        }

        private bool isEnabledManualRegisterBtn = true;
        public bool IsEnabledManualRegisterBtn
        {
            get
            {
                return isEnabledManualRegisterBtn;
            }
            set
            {
                isEnabledManualRegisterBtn = value;
                RaisePropertyChanged("IsEnabledManualRegisterBtn");
            }
        }

        /// <summary>
        /// Empties the scan rows and both credential fields. It does not touch the queue, the
        /// registered lists or the timer.
        /// </summary>
        public void InitDeviceInfo()
        {
            Devices.Clear();
            InputID = "";
            Password = "";
        }

        /// <summary>
        /// Handles the reply to each add request, whether sent from the queue, by virtual
        /// registration or as the priority re-send. Update replies are ignored, as are replies
        /// whose first data item is neither a Recorder of exact type nor a Camera. The timer stops
        /// only when the reply belongs to the device recorded in the connectDevice fields: matched
        /// by IP in ONVIF mode, by MAC otherwise.
        /// </summary>
        private void OnResponse(Message message)
        {
            RequestObj ResObj = (RequestObj)message.Payload;

            if (ResObj.m_nCommand == REQ_TYPE.CMD_UPDATE)
                return;

            if (ResObj.m_lstData[0].GetType() == typeof(Recorder))
            {
                if (IsONVIF)
                {
                    if (connectDeviceIP == ((Recorder)ResObj.m_lstData[0]).NetInfo.GetAddress(ADDRESS_TYPE.ADDRESS_DEVICE))
                        m_DeviceConnectTimer.Stop();
                }
                else
                {
                    if (connectDeviceMac == ((Recorder)ResObj.m_lstData[0]).NetInfo.m_strMacAddress)
                        m_DeviceConnectTimer.Stop();
                }
            }
            else if (ResObj.m_lstData[0] is Camera)
            {
                if (IsONVIF)
                {
                    if (connectDeviceIP == ((Camera)ResObj.m_lstData[0]).NetInfo.GetAddress(ADDRESS_TYPE.ADDRESS_DEVICE))
                        m_DeviceConnectTimer.Stop();
                }
                else
                {
                    if (connectDeviceMac == ((Camera)ResObj.m_lstData[0]).NetInfo.m_strMacAddress)
                        m_DeviceConnectTimer.Stop();
                }
            }
            else
                return;

            // Writes the row status first. A return of 1 means the in-use dialog re-sent the
            // recorder as a priority request; that case skips the queue step below and re-enables
            // the register button.
            int nContinueFlag = SetDevceStatus(ResObj);

            // On success the new unit joins RegisteredDevices, so later scan rows with the same
            // identity show as registered. Outside MS mode it also joins AllRegisteredDevices.
            // DimNIWRow then drops the limited models from the queue once any of them counts as
            // registered.
            if (ResObj.m_nResCode == RES_CODE.ERR_NONE)
            {
                if (isMS)
                {
                    CameraModel item = new CameraModel((BaseUnit)ResObj.m_lstData[0], null);
                    RegisteredDevices.Add(item);
                    SetStatus();
                }
                else
                {
                    DeviceModel item = new DeviceModel((BaseUnit)ResObj.m_lstData[0]);
                    RegisteredDevices.Add(item);
                    AllRegisteredDevices.Add(item);
                    DimNIWRow();
                    SetStatus();
                }

                // In import mode, names stored in the import file are applied to the unit just
                // added. When MigrateDB.UpdateUnitName returns true, each unit in the list it was
                // given by ref is sent as an update request.
                if (IsNIVDB)
                {
                    MigrateDB migrateDB = new MigrateDB(NIVSMVFileName, INI_VALUE.CONFIG_CAN_LOAD_NIV_SMV_DB);

                    List<BaseObj> registry = ResObj.m_lstData.Where(e => e as BaseUnit != null).ToList();
                    if (migrateDB.UpdateUnitName(ref registry))
                    {
                        foreach (BaseUnit unit in registry)
                        {
                            // Exact-type checks are used for Recorder, Sensor and Relay, and an is
                            // check for Camera. Example: a Relay unit yields the relay update
                            // subcommand, and any unlisted type falls through to the encoder one.
                            SUB_REQ_TYPE sub_type = unit.GetType() == typeof(Recorder)
                                                    ? SUB_REQ_TYPE.SUBCMD_UPDATE_DEVICE
                                                    : unit is Camera
                                                      ? SUB_REQ_TYPE.SUBCMD_UPDATE_CAMERA
                                                      : unit.GetType() == typeof(Sensor)
                                                        ? SUB_REQ_TYPE.SUBCMD_UPDATE_SENSOR
                                                        : unit.GetType() == typeof(Relay)
                                                          ? SUB_REQ_TYPE.SUBCMD_UPDATE_RELAY
                                                          : SUB_REQ_TYPE.SUBCMD_UPDATE_ENCODER;
                            configMan.RequestCall(REQ_TYPE.CMD_UPDATE, sub_type,
                                                  new List<BaseObj>() { unit });
                        }
                    }

                    migrateDB.Dispose();
                }
            }

            // The queue continues only when no priority re-send happened and items remain. After a
            // failed add, the current thread waits one second before the next request. An ID whose
            // first underscore-separated part is "vir" continues virtual registration. Any other
            // ID, for example "admin", which splits to {"admin"}, sends the next queued row.
            if (nContinueFlag == 0 && ConnectDevices.Count > 0)
            {
                if (ResObj.m_nResCode != RES_CODE.ERR_NONE)
                    System.Threading.Thread.Sleep(1000);
                string[] tmpstring = inputID.Split('_');
                bool isVirtual = (tmpstring[0] == "vir");

                if (isVirtual)
                    ReqRegisterVirtualDevice();
                else
                    ReqRegisterDevice();
            }
            else    //register all devices finish, enable register btn.
            {
                EnableConnectBtn();
            }
        }

        //ip 변경에 대한 result값을 받아서 ip변경 성공 실패 여부에 대한 MsgBox를 호출함.
        private void EvtDeviceIPInstall(Message message)
        {
            // Reports an IP change only when DeviceRegistrationViewModel's result count equals its
            // form count; otherwise the message is dropped with nothing changed. A handled result
            // bumps the result count and shows a dialog for success or for code 0x1001; other
            // codes show nothing.
            if (DeviceRegistrationViewModel.Instance.m_IPInstallResCnt != DeviceRegistrationViewModel.Instance.m_IPInstallFormCnt)
                return;
            EventObj eventObj = (EventObj)message.Payload;
            switch (eventObj.m_nCommand)
            {
                case EVENT_TYPE.EVT_RESULT:
                    {
                        if (eventObj.m_lstData[0].GetType() == typeof(DeviceIpInstall))
                        {
                            DeviceIpInstall Data = (DeviceIpInstall)eventObj.m_lstData[0];

                            DeviceRegistrationViewModel.Instance.m_IPInstallResCnt++;
                           
                            if (Data.m_nResCode == RES_CODE.ERR_NONE) //Success To IP Assigned
                            {
                                OneBtnMessageViewModel ovm = new OneBtnMessageViewModel();
                                ovm.Message = TranslationManager.Instance.Translate("IDS_CMS_DEVICE_IP_APPLY") + "\n";
                                ovm.Message += TranslationManager.Instance.Translate("IDS_CMS_MAC") + " : " + Data.m_strMACAddress + "\n";
                                ovm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, ovm);
                            }
                            else if ((int)Data.m_nResCode == 0x1001) // Incorrect password
                            {
                                Language CommonLanguage = Language.GetInstance();
                                string strMessage = "";
                                OneBtnMessageViewModel ovm = new OneBtnMessageViewModel();
                                strMessage = CommonLanguage.GetText("IDS_CMS_CANNOT_IP_INSTALL") + "\n";
                                strMessage += CommonLanguage.GetText("IDS_CMS_MAC") + " : " + Data.m_strMACAddress + "\n";
                                strMessage += CommonLanguage.GetText("IDS_CMS_POP_NOTMATCH_PW");
                                ovm.Message = strMessage;
                                ovm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, ovm);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            // Reached for every message that passed the count check, whatever its command.
            // Example: form 1 and result 1 pass; afterwards -1 and 0 differ, so later messages are
            // dropped until the counts are made equal again.
            DeviceRegistrationViewModel.Instance.m_IPInstallFormCnt = -1;
            DeviceRegistrationViewModel.Instance.m_IPInstallResCnt = 0;
        }

        /// <summary>
        /// Writes the status text and its language keys onto the Devices row the reply refers to.
        /// It returns 1 only when the in-use dialog re-sent the recorder with priority, else 0. The
        /// device identity is read as a Recorder for the device subcommand and as a Camera for the
        /// camera subcommand. With any other subcommand it stays as empty strings, which only match
        /// rows whose compared fields are empty.
        /// </summary>
        public int SetDevceStatus(RequestObj ResObj)
        {
            int res = 0;
            string strMessage = "";
            string strMessage2 = "";
            if (ResObj.m_lstData[0].GetType() != typeof(Recorder) && ResObj.m_lstData[0] as Camera == null)
                return res;


            string strMacAddress = "";
            string strDevIPAddress = "";
            string strModelName = "";

            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUBCMD_ADD_DEVICE)
            {
                strMacAddress = ((Recorder)ResObj.m_lstData[0]).NetInfo.m_strMacAddress;
                strDevIPAddress = ((Recorder)ResObj.m_lstData[0]).NetInfo.GetAddress(ADDRESS_TYPE.ADDRESS_DEVICE);
                strModelName = ((Recorder)ResObj.m_lstData[0]).NetInfo.m_strModelName;
            }
            else if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUBCMD_ADD_CAMERA)
            {
                strMacAddress = ((Camera)ResObj.m_lstData[0]).NetInfo.m_strMacAddress;
                strDevIPAddress = ((Camera)ResObj.m_lstData[0]).NetInfo.GetAddress(ADDRESS_TYPE.ADDRESS_DEVICE);
                strModelName = ((Camera)ResObj.m_lstData[0]).NetInfo.m_strModelName;
            }

            foreach (DeviceIpScanModel item in Devices)
            {
                // Vendor 0 needs MAC, model and IP all equal; vendor 1 needs only the IP. Only the
                // first matching row is changed, because of the break below.
                if ((SelectedVendorIndex == 0 && item.MACAddress == strMacAddress && item.ModelName == strModelName && item.IPAddress == strDevIPAddress) || (SelectedVendorIndex == 1 && item.IPAddress == strDevIPAddress))
                {
                    Language CommonLanguage = Language.GetInstance();
                    if (ResObj.m_nResCode != RES_CODE.ERR_NONE)
                    {
                        // A cancelled request clears the row's status text.
                        if (ResObj.m_nResCode == RES_CODE.ERR_REQ_CANCEL)
                        {
                            item.StrStatus = null;
                            item.StrLanguageKey = "";
                            item.StrLanguageKey2 = "";
                            return res;
                        }

                        switch (ResObj.m_nResCode)
                        {
                            case RES_CODE.ERR_INVALID_PARAM: //2020-10-31 Duplicated Device Problem Solving.
                            case RES_CODE.ERR_RES_DUPLICATE_DEVICE: //2020-10-31 Duplicated Device Problem Solving.
                            case RES_CODE.ERR_OBJ_EXIST:  //2020-10-31 Duplicated Device Problem Solving.
                                strMessage = "IDS_CMS_MSG_DUPLICATED_DEVICE";
                                break;
                            case RES_CODE.ERR_LOGIN_INVALID_PW:
                                strMessage = "IDS_CMS_MSG_ERR_PW";
                                break;
                            case RES_CODE.ERR_LOGIN_INVALID_ID:
                                strMessage = "IDS_CMS_MSG_ERR_ID";
                                break;
                            case RES_CODE.ERR_LOGIN_INVALID_MG_ID:
                                strMessage = "IDS_CMS_MSG_ERR_LOGIN";
                                break;
                            case RES_CODE.ERR_OBJ_IN_USE:
                                // A recorder reported in use gets a yes/no dialog. The dialog runs
                                // synchronously on the UI thread through Invoke, so res is already
                                // set when this method returns. Answering yes re-sends a copy of
                                // the recorder as a priority request and sets res to 1. Answering
                                // no leaves only the status text.
                                if (ResObj.m_nSubCommand == SUB_REQ_TYPE.SUBCMD_ADD_DEVICE)
                                {
                                    mainThreadDispatcher.Invoke((Action)(() =>
                                    {
                                        bool connectAsConfigFile = false;
                                        TwoBtnMessageViewModel ovm = new TwoBtnMessageViewModel();
                                        ovm.Message = CommonLanguage.GetText("IDS_CMS_MSG_INUSE_CONNECT");
                                        ovm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                        IDialogService dialogService = App.GetContainer().Resolve<IDialogService>();
                                        bool? isYesno = dialogService.ShowDialog(this, ovm);
                                        if (isYesno.Value == false)
                                        {
                                            connectAsConfigFile = true;
                                        }
                                        if (connectAsConfigFile == false)
                                        {
                                            ReqRegisterDevice((Recorder)ResObj.m_lstData[0]);
                                            res = 1;
                                        }
                                    }));
                                    strMessage = "IDS_CMS_MSG_IN_USE";
                                }
                                break;
                            case RES_CODE.ERR_MODEL_LICENSE:
                            case RES_CODE.ERR_LOGIN_INVALID_PERMISSION:
                                strMessage = "IDS_CMS_MSG_ERR_PERMISSION";
                                break;
                            case RES_CODE.ERR_MODEL_MISMATCH:
                                strMessage = "IDS_CMS_MODEL_MISMATCH";
                                break;
                            case RES_CODE.ERR_REQ_NETWORK:
                                strMessage = "IDS_CMS_MSG_ERR_NETWORK";
                                break;
                            case RES_CODE.ERR_REQ_SEND:
                                strMessage = "IDS_CMS_MSG_FAIL_CONNECTION";
                                break;
                            case RES_CODE.ERR_REQ_RECEIVE:
                                strMessage = "IDS_CMS_MSG_FAIL_CONNECTION";
                                break;
                            case RES_CODE.ERR_LOGIN_INVALID_USERFULL:
                                strMessage = "IDS_CMS_LOGIN_USER_FULL";
                                break;
                            case RES_CODE.ERR_RESPONSE_TIMEOUT:
                                strMessage = "IDS_CMS_MSG_NO_RES";
                                break;
                            case RES_CODE.ERR_LOGIN_VERSION_MISMATCH:
                                strMessage = "IDS_CMS_ERR_VERSION_INCOMPATIBLE";
                                break;
                            case RES_CODE.ERR_REQ_KEYINFO_INVALID:
                                strMessage = "IDS_CMS_MSG_FAIL_CONNECTION";
                                strMessage2 = "IDS_CMS_SERVER";
                                break;
                            case RES_CODE.ERR_INVALID_DATA:
                                strMessage = "IDS_CMS_INVALID_RANGE";
                                break;
                            case RES_CODE.ERR_LOGIN_TIME_MISMATCH:
                                strMessage = "IDS_CMS_MSG_FAIL_CONNECTION";
                                LogManager.OutputDebugString((int)LogManager.LOG_TYPE.DEBUG, this, "Res ERR_LOGIN_TIME_MISMATCH");
                                break;
                            case RES_CODE.ERR_LOGIN_FAIL_3TIMES:
                                strMessage = "IDS_CMS_MSG_FAIL_LOGIN_3TIMES";
                                break;
                            case RES_CODE.ERR_LOGIN_INVALID_MG_EXIST:
                                strMessage = "IDS_CMS_ANOTHER_MG";
                                break;
                            case RES_CODE.ERR_PROTOCOL:
                                strMessage = "IDS_CMS_NOTSUPPORT_PROTOCOL";
                                break;
                            case RES_CODE.ERR_UNKNOWN:
                                strMessage = "IDS_CMS_MSG_FAIL_CONNECTION";
                                LogManager.OutputDebugString((int)LogManager.LOG_TYPE.DEBUG, this, "DeviceAutoRegisterViewModel SetDeviceStatus : ResCode is ERR_UNKNOWN");
                                break;
                            default:
                                LogManager.OutputDebugString((int)LogManager.LOG_TYPE.DEBUG, this, "DeviceAutoRegisterViewModel SetDeviceStatus : ResCode is not defineded. default " );
                                strMessage = "IDS_CMS_MSG_FAIL_CONNECTION";
                                break;
                        }

                        // Only the key-info error sets a second key. Both keys are stored so
                        // OnChangeLanguage can rebuild the text in another language.
                        if (strMessage2 == "")
                        {
                            item.StrStatus = CommonLanguage.GetText(strMessage);
                            item.StrLanguageKey = strMessage;
                            item.StrLanguageKey2 = "";
                        }
                        else
                        {
                            item.StrStatus = CommonLanguage.GetText(strMessage) + " " + CommonLanguage.GetText(strMessage2);
                            item.StrLanguageKey = strMessage;
                            item.StrLanguageKey2 = strMessage2;
                        }
                    }
                    else
                    {
                        // Success marks the row registered and disables it, so it cannot be picked
                        // and queued again.
                        item.StrStatus = CommonLanguage.GetText("IDS_CMS_MSG_REGISTERED");
                        item.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                        item.StrLanguageKey2 = "";
                        item.RowEnabled = false;
                    }

                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Merges one scan result into Devices. The result is ignored when no gateway is selected,
        /// in import mode, when it belongs to another gateway (neither its media-server UUID nor
        /// its own UUID matches), or when its unit type is not media gateway.
        /// </summary>
        protected void OnDeviceAutoScan(Message message)
        {
            if (selectedMG == null)
                return; //check exception to register
            if (IsNIVDB)
                return;

            DeviceIpScan ipScan = (DeviceIpScan)message.Payload;
            if (ipScan.m_MediaServerUuid != SelectedMG.UID && ipScan.Uuid != SelectedMG.UID)
                return;

            if (ipScan.m_nUnitType != CHANNEL_TYPE.CHANNEL_TYPE_MEDIAGATEWAY)
                return;

            DeviceIpScanModel devInfo = new DeviceIpScanModel(ipScan);
            // Without the external-device license, only the built-in vendor and ONVIF results are
            // kept. In MS mode the next filters keep ONVIF results out of vendor 0 and non-ONVIF
            // results out of vendor 1. ONVIF results are also dropped whenever IsONVIF is false.
            if (!IsExternalDeviceLicense)
            {

                if (ipScan.m_strVendorName != "Quavilor" && ipScan.m_strVendorName != "ONVIF")
                    return;
            }

            //Vendor selection on MS: do not show ONVIF devices when SUNAPI selected
            if (IsMS && SelectedVendorIndex == 0 && ipScan.m_strModelType == "ONVIF")
                return;

            //ONVIF에서 SUNAPI장비 목록 조회 배제.
            if (IsMS && SelectedVendorIndex == 1 && ipScan.m_strModelType != "ONVIF")
                return;

            if (!IsONVIF && ipScan.m_strModelType == "ONVIF")
                return;

            // The merge is queued asynchronously on the UI thread because Devices is bound to the
            // grid. It locks the collection for any other code that locks the same object.
            mainThreadDispatcher.BeginInvoke((Action)(() =>
            {
                bool isFind = false;
                lock (devices)
                {
                    for (int i = 0; i < devices.Count; i++)
                    {
                        DeviceIpScanModel item = devices[i];
                        // Vendor 0 identifies a row by MAC and model. The row's ProtocolType,
                        // which ReqRegisterDevice later copies into the request, is updated in two
                        // cases: the result reports the any-protocol type while the protocol flag
                        // is off, or the vendor protocol type while it is on.
                        if (SelectedVendorIndex == 0 && item.MACAddress == devInfo.MACAddress && item.ModelName == devInfo.ModelName)
                        {
                            if (SelectedProtocolIndex == false && ipScan.m_nDeviceProtocolType == DEVICE_PROTOCOL_TYPE.DEVICE_PROTOCOL_TYPE_ANY)
                            {
                                item.ProtocolType = DEVICE_PROTOCOL_TYPE.DEVICE_PROTOCOL_TYPE_ANY;
                            }

                            //TYPE_BOTH 인 장비가 SUNAPI 프로토콜의 장비 조회 요청에 대한 Respond 저장
                            if (SelectedProtocolIndex == true && ipScan.m_nDeviceProtocolType == DEVICE_PROTOCOL_TYPE.DEVICE_PROTOCOL_TYPE_SUNAPI)
                            {
                                item.ProtocolType = DEVICE_PROTOCOL_TYPE.DEVICE_PROTOCOL_TYPE_SUNAPI;
                            }

                            // When any address field differs, the existing row's fields are
                            // overwritten in place. The following assignment only rebinds the
                            // local variable: the collection keeps the old object. The new object
                            // takes the old list index, and if it is the currently selected device
                            // it becomes the selection, which re-runs the selection setter's
                            // resets.
                            if (item.IPAddress != devInfo.IPAddress || item.DevicePort != devInfo.DevicePort || item.HttpPort != devInfo.HttpPort || item.SubnetMask != devInfo.SubnetMask || item.Gateway != devInfo.Gateway)
                            {
                                item.IPAddress = devInfo.IPAddress;
                                item.DevicePort = devInfo.DevicePort;
                                item.HttpPort = devInfo.HttpPort;
                                item.SubnetMask = devInfo.SubnetMask;
                                item.Gateway = devInfo.Gateway;

                                devInfo.IndexOfList = item.IndexOfList;
                                item = devInfo;
                                if (SelectedDeviceIpScanInfo != null && item.MACAddress == SelectedDeviceIpScanInfo.MACAddress && item.ModelName == SelectedDeviceIpScanInfo.ModelName)
                                    SelectedDeviceIpScanInfo = item;
                            }

                            isFind = true;
                            break;
                        }
                        else if (SelectedVendorIndex == 1 && item.IPAddress == devInfo.IPAddress)
                        {
                            if (item.DevicePort != devInfo.DevicePort || item.HttpPort != devInfo.HttpPort || item.SubnetMask != devInfo.SubnetMask || item.Gateway != devInfo.Gateway)
                            {
                                item.DevicePort = devInfo.DevicePort;
                                item.HttpPort = devInfo.HttpPort;
                                item.SubnetMask = devInfo.SubnetMask;
                                item.Gateway = devInfo.Gateway;

                                devInfo.IndexOfList = item.IndexOfList;
                                item = devInfo;
                                if (SelectedDeviceIpScanInfo != null && item.MACAddress == SelectedDeviceIpScanInfo.MACAddress)
                                    SelectedDeviceIpScanInfo = item;
                            }
                            isFind = true;
                            break;
                        }
                    }

                    // New rows get a 1-based position: the first row added gets IndexOfList 1, the
                    // third gets 3.
                    if (!isFind)
                    {
                        devices.Add(devInfo);
                        devInfo.IndexOfList = devices.Count;
                    }
                }

                // The status is computed on devInfo, which is the object held in the list only
                // when it was just added.
                SetStatus(devInfo);
            }));
        }

        /// <summary>
        /// Marks rows carrying one of the four listed limited models as not supported, and only
        /// rows that have no status yet. This applies only in recorder mode, only without the NIW0
        /// license capability, and only once at least one such model is registered (GetFreeNIWCnt
        /// above 0). Example: one registered limited unit plus a fresh row with a listed model
        /// gives that row the not-supported text.
        /// </summary>
        private void SetStatus()
        {
            // 라이센스 활성화시 NIW 장비제외 X
            if (LicenseHandler.CheckActivation(LICENSE_CAP.CAPABILITY_NIW0))
                return;

            // MSP의 경우도 NIW 장비제외하지 않음.
            if (IsMS)
                return;

            if (GetFreeNIWCnt() == 0) //NIW 제한 장비는 활성화 안됨
                return;

            foreach (DeviceIpScanModel item in Devices)
            {
                if (item.ModelName == "SNS-SF004" ||
                    item.ModelName == "SNS-SF008" ||
                    item.ModelName == "SNS-SF016" ||
                    item.ModelName == "SSM-RS00")
                    if (item.StrStatus == null)
                    {
                        item.StrStatus = TranslationManager.Instance.Translate("IDS_CMS_NOT_SUPPORTED").ToString();
                        item.StrLanguageKey = "IDS_CMS_NOT_SUPPORTED";
                        item.StrLanguageKey2 = "";
                    }
            }
        }

        /// <summary>
        /// Marks devInfo registered, and disables it, when an entry in RegisteredDevices is the
        /// same device; then it applies the limited-model rule. MS mode compares cameras by MAC
        /// ignoring case (vendor 0) or by IP (vendor 1). Recorder mode also requires equal model
        /// names for vendor 0. It casts every entry to Recorder, so the list must hold only
        /// recorders in that mode.
        /// </summary>
        private void SetStatus(DeviceIpScanModel devInfo)
        {
            if (isMS)
            {
                foreach (UnitModel item in RegisteredDevices)
                {
                    if (item.Unit is Camera
                        && ((SelectedVendorIndex == 0 && devInfo.MACAddress.ToUpper() == ((Camera)item.Unit).NetInfo.m_strMacAddress.ToUpper())
                        || (SelectedVendorIndex == 1 && devInfo.IPAddress == ((Camera)item.Unit).NetInfo.GetAddress(ADDRESS_TYPE.ADDRESS_DEVICE))))
                    {
                        devInfo.StrStatus = TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED").ToString();
                        devInfo.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                        devInfo.StrLanguageKey2 = "";
                        devInfo.RowEnabled = false;
                    }
                }
            }
            else
            {
                foreach (UnitModel item in RegisteredDevices)
                {
                    if ((SelectedVendorIndex == 0 && devInfo.MACAddress.ToUpper() == ((Recorder)item.Unit).NetInfo.m_strMacAddress.ToUpper() && devInfo.ModelName == ((Recorder)item.Unit).NetInfo.m_strModelName) || (SelectedVendorIndex == 1 && devInfo.IPAddress == ((Recorder)item.Unit).NetInfo.GetAddress(ADDRESS_TYPE.ADDRESS_DEVICE)))
                    {
                        devInfo.StrStatus = TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED").ToString();
                        devInfo.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                        devInfo.StrLanguageKey2 = "";
                        devInfo.RowEnabled = false;
                    }
                }
            }

            SetStatus();
        }

        #region RegisterCommands
        /// <summary>
        /// Each read returns a new command object. Guarding happens inside RegisterDeviceExecute,
        /// not through a can-execute check.
        /// </summary>
        public RelayCommand RegisterDeviceCommand
        {
            get
            {
                return new RelayCommand(RegisterDeviceExecute);
            }
        }

        /// <summary>
        /// Builds the registration queue from the selected rows and starts the first request. It
        /// does nothing while a registration runs or an IP install is active. It shows a warning
        /// when an ID is required but empty.
        /// </summary>
        private void RegisterDeviceExecute()
        {
            if (isEnabledRegisterBtn == false || IsIPInstall == true)
                return;

            if (!IsNIVDB && IsIDEnabled)
            {
                if (InputID == "")
                {
                    OneBtnMessageViewModel ovm = new OneBtnMessageViewModel();
					ovm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_ID");
                    ovm.MessageType = ConfigurationManager.Infrastructure.IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, ovm);
                    return;
                }
            }

            // An ID whose first underscore-separated part is "vir" selects virtual registration.
            // That path needs exactly three parts: the prefix, a model name and an IP address. Any
            // other count shows a fixed usage message and stops.
            string[] tmpstring = inputID.Split('_');
            if (tmpstring[0] == "vir")
            {
                if (tmpstring.Length != 3)
                {
                    MessageBox.Show("★★★   VirtualDevice 등록 방법   ★★★ \n\n ID : vir_모델명_IP주소 \n PW : 시작포트_끝포트 \n\n ★ 예시 ★ \n ID : vir_SNC-B2331_203.0.113.171 \n PW :10001_10025 \n\n 주의사항 : 값을 잘못 입력한 경우엔 책임 못집니다 ^^;");
                    return;
                }

                modelName = tmpstring[1];
                ipAddr = tmpstring[2];

                // The password field holds start and end ports, for example "1000_1030". Integer
                // division gives (1030 - 1000) / 6 = 5, so the loop queues 6 placeholder rows.
                // Each response consumes one placeholder until the queue is empty. Both parts must
                // be numeric, or Convert.ToInt32 throws.
                string[] strPW = inputPW.Split('_');
                port = Convert.ToInt32(strPW[0]);
                port2 = Convert.ToInt32(strPW[1]);

                int count1 = (Convert.ToInt32(port2) - Convert.ToInt32(port)) / 6;
                for (int qq = 0; qq <= count1; qq++)
                {
                    DeviceIpScan deviceIpScan = new DeviceIpScan();
                    DeviceIpScanModel info = new DeviceIpScanModel(deviceIpScan);
                    ConnectDevices.Add(info);
                }

                ReqRegisterVirtualDevice();
            }
            else
            {
                // Each selected row is queued unless one of two cases applies. A limited model
                // that SetStatus would mark unsupported is skipped. A row already showing the
                // registered or duplicated text is relabelled as duplicated (text only; its keys
                // are unchanged) and skipped.
                foreach (DeviceIpScanModel item in dataGridSelectedItems)
                {
                    if (!IsMS)
                    {
                        if (!LicenseHandler.CheckActivation(LICENSE_CAP.CAPABILITY_NIW0)
                            && GetFreeNIWCnt() > 0
                            && (item.ModelName == "SNS-SF004" || item.ModelName == "SNS-SF008" || item.ModelName == "SNS-SF016" || item.ModelName == "SSM-RS00"))
                        {
                            continue;    // Not support NIW device
                        }
                    }

                    if (item.StrStatus == TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED").ToString()
                        || item.StrStatus == TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATED_DEVICE").ToString())
                    {
                        item.StrStatus = TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATED_DEVICE").ToString();
                    }
                    else
                    {
                        ConnectDevices.Add(item);
                    }
                }

                // Called even when nothing was queued; ReqRegisterDevice then returns without
                // changing any state.
                ReqRegisterDevice();
            }
        }

        /// <summary>
        /// State for virtual registration kept between calls: port advances by 6 per request, while
        /// ipAddr and modelName stay the same for the whole batch.
        /// </summary>
        int port;
        int port2;
        string ipAddr;
        string modelName;

        /// <summary>
        /// Sends one virtual device per call: a camera in MS mode, a recorder otherwise. It carries
        /// the stored model and IP, the current port, an empty MAC, and a fixed login ID and
        /// password encrypted like user passwords. It removes one placeholder from the queue, and
        /// an empty queue makes RemoveAt(0) throw. It does not start the timer or record the
        /// in-flight identity.
        /// </summary>
        private void ReqRegisterVirtualDevice()
        {
            if (isMS)
            {
                Camera newDev = new Camera(Guid.Empty, Guid.Empty);

                newDev.NetInfo.m_strVendorName = "Quavilor";
                newDev.NetInfo.m_strModelName = modelName;
                newDev.NetInfo.m_strModelType = modelName;
                newDev.NetInfo.m_nConnectType = CONNECT_TYPE.CONNECT_TYPE_LAN;
                newDev.NetInfo.SetAddress(ADDRESS_TYPE.ADDRESS_DEVICE, ipAddr);
                newDev.NetInfo.m_strMacAddress = "";
                newDev.NetInfo.SetPort(ADDRESS_TYPE.ADDRESS_DEVICE, (ushort)port);
                // Worked example: with port 1000 the device port becomes 1000 and the HTTP port
                // 999, and the next call starts at 1006. The HTTP port is read back from the
                // stored device port, so the increment does not affect it.
                port += 6;
                newDev.NetInfo.SetPort(ADDRESS_TYPE.ADDRESS_DEVICE_HTTP, (ushort)(newDev.NetInfo.GetPort(ADDRESS_TYPE.ADDRESS_DEVICE) - 1));
                newDev.NetInfo.m_strID = "admin";

                StrongPW pw = new StrongPW();
                byte[] encPWData = pw.EncryptPW("4321");
                newDev.NetInfo.m_strPassword = BitConverter.ToString(encPWData);

                newDev.ParentUuid = SelectedMG.UID;

                ConnectDevices.RemoveAt(0);

                configMan.RequestCall(REQ_TYPE.CMD_ADD, SUB_REQ_TYPE.SUBCMD_ADD_CAMERA, new List<BaseObj>() { newDev });
            }
            else
            {
                Recorder newDev = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.RECORDER_TYPE_UNKNOWN);

                newDev.NetInfo.m_strVendorName = "Quavilor";
                newDev.NetInfo.m_strModelName = modelName;
                newDev.NetInfo.m_strModelType = modelName;
                newDev.NetInfo.m_nConnectType = CONNECT_TYPE.CONNECT_TYPE_LAN;
                newDev.NetInfo.SetAddress(ADDRESS_TYPE.ADDRESS_DEVICE, ipAddr);
                newDev.NetInfo.m_strMacAddress = "";
                newDev.NetInfo.SetPort(ADDRESS_TYPE.ADDRESS_DEVICE, (ushort)port);
                port += 6;
                newDev.NetInfo.SetPort(ADDRESS_TYPE.ADDRESS_DEVICE_HTTP, (ushort)(newDev.NetInfo.GetPort(ADDRESS_TYPE.ADDRESS_DEVICE) - 1));
                newDev.NetInfo.m_strID = "admin";

                StrongPW pw = new StrongPW();
                byte[] encPWData = pw.EncryptPW("4321");
                newDev.NetInfo.m_strPassword = BitConverter.ToString(encPWData);

                newDev.ParentUuid = SelectedMG.UID;

                ConnectDevices.RemoveAt(0);

                configMan.RequestCall(REQ_TYPE.CMD_ADD, SUB_REQ_TYPE.SUBCMD_ADD_DEVICE, new List<BaseObj>() { newDev });
            }
        }

        /// <summary>
        /// Sends the add request for the queue head, queued asynchronously on the UI thread so
        /// callers such as the timer handler return at once. Nothing changes when the queue is
        /// empty or a row already shows the in-progress text, which keeps one request in flight.
        /// Otherwise it disables registration, starts the time limit, builds the unit, marks and
        /// records the row, dequeues it and sends the request.
        /// </summary>
        private void ReqRegisterDevice()
        {
            mainThreadDispatcher.BeginInvoke((Action)(() =>
            {
                if (ConnectDevices.Count == 0)
                    return;

                //자동등록 진행여부 체크
                foreach (DeviceIpScanModel item in Devices)
                {
                    // The check compares translated text, so it must be built exactly like the
                    // in-progress status set further down.
                    if (item.StrStatus == (TranslationManager.Instance.Translate("IDS_CMS_REGISTER") + " " + TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS")))
                        return;
                }

                IsEnabledRegisterBtn = false;
                IsInProgressDevOption = true;

                //Device Register Connect Limit Time Timer Start
                m_DeviceConnectTimer.Start();

                // MS mode adds a camera under the gateway. The vendor name is one of two fixed
                // strings, chosen by the row's model type. The password is encrypted and written
                // as dash-separated hex: bytes 0x1A and 0x2B become "1A-2B".
                if (isMS)
                {
                    Camera newDev = new Camera(Guid.Empty, Guid.Empty);

                    newDev.NetInfo.m_strModelName = ConnectDevices[0].ModelName;
                    newDev.NetInfo.m_strModelType = ConnectDevices[0].ModelType;
                    if (ConnectDevices[0].ModelType == "Sanyo DVR")
                        newDev.NetInfo.m_strVendorName = "Sanyo";
                    else
                        newDev.NetInfo.m_strVendorName = "Quavilor";

                    newDev.NetInfo.m_nConnectType = CONNECT_TYPE.CONNECT_TYPE_LAN;
                    // Device and HTTP addresses both use the row's IP, with its device port and
                    // HTTP port respectively. The protocol type is the one OnDeviceAutoScan stored
                    // on the row.
                    newDev.NetInfo.SetAddress(ADDRESS_TYPE.ADDRESS_DEVICE, ConnectDevices[0].IPAddress, ConnectDevices[0].DevicePort);
                    newDev.NetInfo.SetAddress(ADDRESS_TYPE.ADDRESS_DEVICE_HTTP, ConnectDevices[0].IPAddress, ConnectDevices[0].HttpPort);
                    newDev.NetInfo.m_strMacAddress = ConnectDevices[0].MACAddress;
                    newDev.NetInfo.m_strID = InputID;
                    newDev.ParentUuid = SelectedMG.UID;
                    newDev.NetInfo.m_nDevProtocolType = ConnectDevices[0].ProtocolType;

                    StrongPW pw = new StrongPW();
                    byte[] encPWData = pw.EncryptPW(inputPW);
                    newDev.NetInfo.m_strPassword = BitConverter.ToString(encPWData);

                    // 수나피 스트리밍 프로토콜 UI에 선택한 프로토콜로 장치 생성
                    if (SelectedSunapiMediaProtocolIdx == 0)
                        newDev.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.MEDIA_SUNAPI_RTP_TCP_UDP_AUTO;
                    else if(SelectedSunapiMediaProtocolIdx == 1)
                        newDev.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.MEDIA_SUNAPI_RTP_UDP;
                    else if(SelectedSunapiMediaProtocolIdx == 2)
                        newDev.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.MEDIA_SUNAPI_RTP_TCP;
                    else if(SelectedSunapiMediaProtocolIdx == 3)
                        newDev.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.MEDIA_SUNAPI_RTSP;

                    // Text and both keys are set together so that OnChangeLanguage can translate
                    // the in-progress status again.
                    ConnectDevices[0].StrStatus = TranslationManager.Instance.Translate("IDS_CMS_REGISTER") + " " + TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS");
                    ConnectDevices[0].StrLanguageKey = "IDS_CMS_REGISTER";
                    ConnectDevices[0].StrLanguageKey2 = "IDS_CMS_IN_PROGRESS";

                    // The in-flight identity is copied before RemoveAt(0), because afterwards
                    // index 0 is the next queued row.
                    connectDeviceMac = ConnectDevices[0].MACAddress;
                    connectDeviceIP = ConnectDevices[0].IPAddress;
                    connectDeviceModelName = ConnectDevices[0].ModelName;

                    ConnectDevices.RemoveAt(0);

                    configMan.RequestCall(REQ_TYPE.CMD_ADD, SUB_REQ_TYPE.SUBCMD_ADD_CAMERA, new List<BaseObj>() { newDev });
                }
                else
                {
                    // Recorder mode looks the model up under each vendor subkey in the registry to
                    // decide whether the recorder is a module type. Without the external-support
                    // capability, only the built-in vendor's subkey is searched. The first subkey
                    // that contains the model ends the search.
                    Recorder newDev = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.RECORDER_TYPE_UNKNOWN);

                    newDev.NetInfo.m_strModelName = ConnectDevices[0].ModelName;
                    newDev.NetInfo.m_strModelType = ConnectDevices[0].ModelType;

                    RegistryKey hklm = Microsoft.Win32.Registry.LocalMachine;
                    RegistryKey regHGGrp = hklm.OpenSubKey(@"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor", false);
                    // This return comes after the timer was started and registration disabled,
                    // with the row still at the head of the queue. The timeout handler later calls
                    // back into this method.
                    if (regHGGrp == null) return;
                    List<string> VendorList = regHGGrp.GetSubKeyNames().ToList();
                    List<ComboBoxItem> lstComboGroup = new List<ComboBoxItem>();

                    foreach (string strVendor in VendorList)
                    {
                        if (!LicenseHandler.CheckActivation(LICENSE_CAP.CAPABILITY_EXTERNAL_SUPPORT))
                        {
                            if (strVendor != "Quavilor")
                            {
                                continue;
                            }
                        }
                        RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor\" + strVendor + @"\" + newDev.NetInfo.m_strModelName, false);
                        if (regKey != null)
                        {
                            // The value is unboxed to int, so it must be stored as a DWORD. Value
                            // 0x0E switches the recorder to the module type; any other value keeps
                            // the unknown type.
                            int deviceId = (int)regKey.GetValue("Device ID");
                            if (deviceId == 0x0E) // DEVICE_ID_MODULE
                            {
                                newDev.RecorderType = RECORDER_TYPE.RECORDER_TYPE_MODULE;
                            }
                            break;
                        }
                    }
                    // The vendor name sent comes from the row itself, not from the registry search
                    // above.
                    newDev.NetInfo.m_strVendorName = ConnectDevices[0].VendorName;
                    newDev.NetInfo.m_nConnectType = CONNECT_TYPE.CONNECT_TYPE_LAN;
                    newDev.NetInfo.SetAddress(ADDRESS_TYPE.ADDRESS_DEVICE, ConnectDevices[0].IPAddress, ConnectDevices[0].DevicePort);
                    newDev.NetInfo.SetAddress(ADDRESS_TYPE.ADDRESS_DEVICE_HTTP, ConnectDevices[0].IPAddress, ConnectDevices[0].HttpPort);
                    newDev.NetInfo.m_strMacAddress = ConnectDevices[0].MACAddress;
                    newDev.NetInfo.m_strID = InputID;
                    // The password stays plain until the import substitution below, then is
                    // encrypted once, whichever source it came from.
                    newDev.NetInfo.m_strPassword = inputPW;
                    newDev.NetInfo.m_nDevProtocolType = ConnectDevices[0].ProtocolType;

                    // When importing and both fields are left empty, the login ID and password come
                    // from the record loaded from the database file.
                    if (IsNIVDB)
                    {
                        if (InputID == "" && inputPW == "")
                        {
                            newDev.NetInfo.m_strID = ConnectDevices[0].DeviceIDForLoadDB;
                            newDev.NetInfo.m_strPassword = ConnectDevices[0].DevicePWForLoadDB;
                        }
                    }

                    newDev.ParentUuid = SelectedMG.UID;

                    StrongPW pw = new StrongPW();
                    byte[] encPWData = pw.EncryptPW(newDev.NetInfo.m_strPassword);
                    newDev.NetInfo.m_strPassword = BitConverter.ToString(encPWData);

                    // 수나피 스트리밍 프로토콜 UI에 선택한 프로토콜로 장치 생성
                    if (SelectedSunapiMediaProtocolIdx == 0)
                        newDev.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.MEDIA_SUNAPI_RTP_TCP_UDP_AUTO;
                    else if(SelectedSunapiMediaProtocolIdx == 1)
                        newDev.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.MEDIA_SUNAPI_RTP_UDP;
                    else if(SelectedSunapiMediaProtocolIdx == 2)
                        newDev.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.MEDIA_SUNAPI_RTP_TCP;
                    else if(SelectedSunapiMediaProtocolIdx == 3)
                        newDev.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.MEDIA_SUNAPI_RTSP;

                    ConnectDevices[0].StrStatus = TranslationManager.Instance.Translate("IDS_CMS_REGISTER") + " " + TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS");
                    ConnectDevices[0].StrLanguageKey = "IDS_CMS_REGISTER";
                    ConnectDevices[0].StrLanguageKey2 = "IDS_CMS_IN_PROGRESS";

                    connectDeviceMac = ConnectDevices[0].MACAddress;
                    connectDeviceIP = ConnectDevices[0].IPAddress;
                    connectDeviceModelName = ConnectDevices[0].ModelName;

                    ConnectDevices.RemoveAt(0);

                    configMan.RequestCall(REQ_TYPE.CMD_ADD, SUB_REQ_TYPE.SUBCMD_ADD_DEVICE, new List<BaseObj>() { newDev });
                }
            }));
        }

        /// <summary>
        /// Re-sends a copy of a recorder reported in use, flagged as a priority-user request
        /// through m_nParam. It bypasses the queue, the timer and the row status, and does nothing
        /// in MS mode.
        /// </summary>
        private void ReqRegisterDevice(Recorder priorityDevice)
        {
            if (IsMS)
                return;
            Recorder newDev = null;
            newDev = (Recorder)((BaseUnit)priorityDevice).Copy();
            RequestObj reqObj = new RequestObj(REQ_TYPE.CMD_ADD, SUB_REQ_TYPE.SUBCMD_ADD_DEVICE);
            reqObj.m_lstData = new List<BaseObj>() { newDev };
            reqObj.m_nParam = (int)RESPONSE_USER_TYPE.PRIOR_USER;
            configMan.RequestCall(reqObj);
        }

        /// <summary>
        /// Runs on a thread-pool thread when an add request got no matching reply within two
        /// minutes. It marks the in-flight device's rows as not responding: matched by IP in ONVIF
        /// mode, by MAC, IP and model otherwise. After a one-second pause on that thread, it sends
        /// the next queued request, or re-enables registration when the queue is empty.
        /// </summary>
        private void ElapseTimeLimitForDeviceConnectRequest(object o, ElapsedEventArgs e)
        {
            // The timer repeats by default, so it is stopped first; ReqRegisterDevice starts it
            // again for the next request.
            m_DeviceConnectTimer.Stop();
            if (IsONVIF)
            {
                foreach (DeviceIpScanModel item in Devices)
                {
                    if (connectDeviceIP == item.IPAddress)
                    {
                        item.StrStatus = TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES").ToString();
                        item.StrLanguageKey = "IDS_CMS_MSG_NO_RES";
                        item.StrLanguageKey2 = "";
                    }
                }
            }
            else
            {
                foreach (DeviceIpScanModel item in Devices)
                {
                    if (connectDeviceMac == item.MACAddress && connectDeviceIP == item.IPAddress && connectDeviceModelName == item.ModelName)
                    {
                        item.StrStatus = TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES").ToString();
                        item.StrLanguageKey = "IDS_CMS_MSG_NO_RES";
                        item.StrLanguageKey2 = "";
                    }
                }
            }

            if (ConnectDevices.Count > 0)
            {
                System.Threading.Thread.Sleep(1000);
                ReqRegisterDevice();
            }
            else
                EnableConnectBtn();
        }

        /// <summary>
        /// Ends a registration run: re-enables the register button, and with it the IP-install
        /// button, and clears the progress flag sent to the messenger.
        /// </summary>
        private void EnableConnectBtn()
        {
            IsEnabledRegisterBtn = true;
            IsInProgressDevOption = false;
        }

        /// <summary>
        /// Removes the four listed limited models from the pending queue, under the same license
        /// and registered-count conditions as SetStatus(), but in MS mode too. It walks backward so
        /// RemoveAt never shifts rows still to be checked. Example: with 3 rows where rows 2 and 0
        /// match, row 2 is removed, row 1 is kept, then row 0 is removed.
        /// </summary>
        private void DimNIWRow()
        {
            // 라이센스 활성화시 NIW 장비제외 X
            if (LicenseHandler.CheckActivation(LICENSE_CAP.CAPABILITY_NIW0))
                return;

            if (GetFreeNIWCnt() == 0) //NIW 제한 장비는 활성화 안됨
                return;

            for (int i = ConnectDevices.Count - 1; i >= 0; i--)
            {
                if (ConnectDevices[i].ModelName == "SNS-SF004" ||
                    ConnectDevices[i].ModelName == "SNS-SF008" ||
                    ConnectDevices[i].ModelName == "SNS-SF016" ||
                    ConnectDevices[i].ModelName == "SSM-RS00")
                    ConnectDevices.RemoveAt(i);
            }
        }

        /// <summary>
        /// Counts entries of AllRegisteredDevices whose model is one of the four listed names. For
        /// example, two such units give 2; callers only test whether the result is zero.
        /// </summary>
        private int GetFreeNIWCnt()
        {
            int freeNIWCnt = 0;
            foreach (DeviceModel item in AllRegisteredDevices)
            {
                if (item.Model == "SNS-SF004" ||
                    item.Model == "SNS-SF008" ||
                    item.Model == "SNS-SF016" ||
                    item.Model == "SSM-RS00")
                    freeNIWCnt++;
            }

            return freeNIWCnt;
        }
        #endregion

        //auto device scan request
        public RelayCommand AutoScanCommand
        {
            get
            {
                return new RelayCommand(() => AutoScanExecute(true));
            }
        }

        /// <summary>
        /// Sends one scan request for the selected gateway, with wait time 20; results come back
        /// one device at a time to OnDeviceAutoScan. In MS mode the request is also addressed by
        /// UUID, and the device ID comes from the gateway's vendor list. It uses the
        /// vendor-protocol entry for vendor 0 with the protocol flag set and the ONVIF entry for
        /// vendor 1. In recorder mode the registry supplies it when the flag is set.
        /// </summary>
        private void AutoScanExecute(bool bSleep)
        {
            List<BaseObj> items = new List<BaseObj>();
            DeviceIpScan ipScan = new DeviceIpScan();
            ipScan.m_nScanWaitTime = 20;
            ipScan.m_MediaServerUuid = SelectedMG.UID;
            ipScan.m_nUnitType = CHANNEL_TYPE.CHANNEL_TYPE_MEDIAGATEWAY;
            if (IsMS)
            {
                ipScan.Uuid = selectedMG.UID;
                if (selectedVendorIndex == 0 && selectedProtocolIndex)
                    ipScan.m_nDeviceID = (uint)GetDeviceIDFormRSVendor("Quavilor SUNAPI");
                if (selectedVendorIndex == 1)
                    ipScan.m_nDeviceID = (uint)GetDeviceIDFormRSVendor("ONVIF");
            }
            else
            {
                if (selectedProtocolIndex)
                    ipScan.m_nDeviceID = (uint)GetDeviceIDFromRegistry("Quavilor SUNAPI");
            }

            items.Add(ipScan);
            configMan.RequestCall(REQ_TYPE.CMD_SCAN, SUB_REQ_TYPE.SUBCMD_DEVICE_SCAN, items);
            // Only the user command passes true. The pause blocks the calling thread for one
            // second after the request has already been sent.
            if (bSleep)
            {
                System.Threading.Thread.Sleep(1000);

            }
        }

        //Type of "DEVICE_INFO_REGISTRY_MODE.DEVICE_INFO_REGISTRY_MODE_" changed form string to uint (29 or 33).
        // devID : not used (bypassing)
        private int GetDeviceIDFromRegistry(string model)
        {
            // Reads the model's "Device ID" value under the built-in vendor's registry key. The
            // key must exist, since OpenSubKey returns null for a missing key, and the value must
            // be a DWORD to unbox to int.
            int DevID = 0;  //mode 29 or 33 is used for Quavilor vendor modules
            RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor\Quavilor\" + model, false);
            DevID = (int)regKey.GetValue("Device ID");
            return DevID;
        }

        // devID : MS에서 받은 devID를 그대로 사용함. (registry에 저장된 device id와는 일치하지 않음)
        private int GetDeviceIDFormRSVendor(string model)
        {
            // Returns the DeviceSpId of the entry named exactly model in the vendor list of the
            // first object list reported for the gateway. It returns 0 when there is no object
            // list, no vendor list or no such entry, and the scan then carries device ID 0.
            int devID = 0;

            List<ObjectList> ret = configMan.GetMSObjectList(selectedMG.UID);
            if (ret.Count == 0)
                return 0;
            ObjectList lst = ret[0];
            if (lst.MsVendor == null)
                return 0;

            List<MsVendor> vendors = lst.MsVendor.ToList();
            MsVendor vendor = vendors.Find(v => v.DeviceName == model);
            if (vendor != null)
                devID = (int)vendor.DeviceSpId;

            return devID;
        }

        public ICommand PopIPInstallCommand
        {
            get
            {
                return new RelayCommand(PopIPInstallExecute);
            }
        }

        /// <summary>
        /// Opens the shared IP-install view model for the current gateway; SelectedMG is assigned
        /// before StartService.
        /// </summary>
        private void PopIPInstallExecute()
        {
            IPInstallViewModel = ConfigurationManager.ViewModel.IPInstallViewModel.Instance;
            IPInstallViewModel.SelectedMG = SelectedMG;
            IPInstallViewModel.StartService();
        }

        private bool isNIVDB = false;
        /// <summary>
        /// Switching import mode first empties the rows, so imported rows and scan rows never mix.
        /// While it is on, scan results are dropped and registration may take credentials from the
        /// import file.
        /// </summary>
        public bool IsNIVDB
        {
            get
            {
                return isNIVDB;
            }
            set
            {
                Devices.Clear();
                isNIVDB = value;
                RaisePropertyChanged("IsNIVDB");
            }
        }

        /// <summary>
        /// The getter reads the configuration value on each access. The setter ignores its value
        /// and only raises the notification so bindings read the getter again.
        /// </summary>
        public bool CanLoadNIVDB
        {
            get
            {
                return (INI_VALUE.CONFIG_CAN_LOAD_NIV_SMV_DB == 0) ? false : true;
            }
            set
            {
                RaisePropertyChanged("CanLoadNIVDB");
            }
        }

        private string NivSmvFileName = "";
        /// <summary>
        /// Path of the chosen import file. OnResponse opens it again after each successful add to
        /// apply the stored unit names.
        /// </summary>
        public string NIVSMVFileName
        {
            get
            {
                return NivSmvFileName;
            }
            set
            {
                NivSmvFileName = value;
                RaisePropertyChanged("NIVSMVFileName");
            }
        }

        public ICommand PopAddManualRegisterDeviceCommand
        {
            get
            {
              return new RelayCommand<UIElement>((ui) => PopAddManualRegisterDeviceExecute(ui));
            }
        }
        /// <summary>
        /// Opens manual registration for the unit selected in DeviceRegistrationViewModel. A media
        /// gateway opens it in recorder mode and a module-type recorder in MS mode. Anything else
        /// unchecks the triggering control, which must be a CheckBox, and shows a warning.
        /// DeviceRegistrationViewModel's response handler is removed first. SelectedMG and IsMS are
        /// set before StartService, and Units after it.
        /// </summary>
        private void PopAddManualRegisterDeviceExecute(UIElement targetUI)
        {
            if (targetUI == null)
                return;

            if (DeviceRegistrationViewModel.Instance.SelectedUnit.UnitType == typeof(MediaGateway))
            {
                messenger.Messenger.DeRegister("OnResponse", new Action<Message>(DeviceRegistrationViewModel.Instance.OnResponse));
                DeviceManualRegisterViewModel = ConfigurationManager.ViewModel.DeviceManualRegisterViewModel.Instance;
                DeviceManualRegisterViewModel.IsMS = false;
                DeviceManualRegisterViewModel.SelectedMG = SelectedMG;
                DeviceManualRegisterViewModel.StartService();
                DeviceManualRegisterViewModel.Units = DeviceRegistrationViewModel.Instance.Devices;
            }
            else if (DeviceRegistrationViewModel.Instance.SelectedUnit.UnitType == typeof(Recorder) &&
                     ((Recorder)DeviceRegistrationViewModel.Instance.SelectedUnit.Unit).RecorderType == RECORDER_TYPE.RECORDER_TYPE_MODULE)
            {
                messenger.Messenger.DeRegister("OnResponse", new Action<Message>(DeviceRegistrationViewModel.Instance.OnResponse));
                DeviceManualRegisterViewModel = ConfigurationManager.ViewModel.DeviceManualRegisterViewModel.Instance;
                DeviceManualRegisterViewModel.IsMS = true;
                DeviceManualRegisterViewModel.SelectedMG = SelectedMG;
                DeviceManualRegisterViewModel.StartService();
                DeviceManualRegisterViewModel.Units = DeviceRegistrationViewModel.Instance.Devices;
            }
            else
            {
                ((CheckBox)targetUI).IsChecked = false;
                OneBtnMessageViewModel ovm = new OneBtnMessageViewModel();
                ovm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_MEDIAGATEWAY");
                ovm.MessageType = ConfigurationManager.Infrastructure.IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, ovm);
            }
        }

        public RelayCommand ManualCloseCommand
        {
            get
            {
                return new RelayCommand(ManualCloseExecute);
            }
        }
        /// <summary>
        /// Stops the manual-registration view model opened by PopAddManualRegisterDeviceExecute.
        /// </summary>
        private void ManualCloseExecute()
        {
            DeviceManualRegisterViewModel.StopService();
        }

        /// <summary>
        /// Rebuilds each row's status in the new language from its stored keys. Rows with an empty
        /// first key are skipped. A non-empty second key is translated and appended after a space.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            Language CommonLanguage = Language.GetInstance();
            foreach (DeviceIpScanModel item in Devices)
            {
                if (item.StrLanguageKey == "")
                    continue;

                if (item.StrLanguageKey2 == "")
                    item.StrStatus = CommonLanguage.GetText(item.StrLanguageKey);
                else
                    item.StrStatus = CommonLanguage.GetText(item.StrLanguageKey) + " " + CommonLanguage.GetText(item.StrLanguageKey2);
            }
        }

        public RelayCommand CloseIPInstallCommand
        {
            get
            {
                return new RelayCommand(CloseIPInstallExecute);
            }
        }
        /// <summary>
        /// Stops the IP-install view model opened by PopIPInstallExecute.
        /// </summary>
        private void CloseIPInstallExecute()
        {
            this.IPInstallViewModel.StopService();
        }

        public RelayCommand PopNIVSMVDBPathCommand
        {
            get
            {
                return new RelayCommand(PopNIVSMVDBPathExecute);
            }
        }
        /// <summary>
        /// Lets the user pick an import file. After a confirmation message it loads the file into
        /// Devices, then stores its path, in that order.
        /// </summary>
        private void PopNIVSMVDBPathExecute()
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Title = "NIV/SMV DB " + TranslationManager.Instance.Translate("IDS_CMS_IMPORT");
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Checks the path again after the dialog, which already requires an existing file.
                if (!File.Exists(openFileDialog.FileName))
                {
                    MessageBox.Show(TranslationManager.Instance.Translate("IDS_CMS_BACKUP_FILE_PATH_WRONG").ToString());
                }
                else
                {
                    MessageBox.Show(TranslationManager.Instance.Translate("IDS_CMS_LOG_SYSTEM_CONFIG_IMPORT").ToString());
                    LoadNIVSMVDB(openFileDialog.FileName);
                    NIVSMVFileName = openFileDialog.FileName;
                }
            }
        }

        /// <summary>
        /// Turns each recorder read from the import file into a scan-style row appended to Devices.
        /// Each row keeps the stored login ID and password, which ReqRegisterDevice uses when both
        /// input fields are empty. Rows are appended without the duplicate check and list index
        /// that scan results get. MigrateDB is disposed after the loop.
        /// </summary>
        private void LoadNIVSMVDB(string dbFile)
        {
            MigrateDB migrateDB = new MigrateDB(dbFile, INI_VALUE.CONFIG_CAN_LOAD_NIV_SMV_DB);

            List<Recorder> recorders = migrateDB.LoadDeviceList();
            if (recorders == null)  //nothing, shouldn't happen
                return;

            foreach (Recorder recorder in recorders)
            {
                DeviceIpScan ipScan = new DeviceIpScan();
                ipScan.m_strVendorName = recorder.NetInfo.m_strVendorName;
                ipScan.m_strModelType = recorder.NetInfo.m_strModelType;
                ipScan.m_strModelName = recorder.NetInfo.m_strModelName;
                ipScan.m_strIPAddress = recorder.NetInfo.GetAddress(ADDRESS_TYPE.ADDRESS_DEVICE);
                ipScan.m_strMACAddress = recorder.NetInfo.m_strMacAddress;
                ipScan.m_strDeviceName = recorder.Name;
                ipScan.m_nPort = recorder.NetInfo.GetPort(ADDRESS_TYPE.ADDRESS_DEVICE);
                ipScan.m_nHttpPort = recorder.NetInfo.GetPort(ADDRESS_TYPE.ADDRESS_DEVICE_HTTP);

                DeviceIpScanModel item = new DeviceIpScanModel(ipScan);
                item.DeviceIDForLoadDB = recorder.NetInfo.m_strID;
                item.DevicePWForLoadDB = recorder.NetInfo.m_strPassword;
                Devices.Add(item);
            }

            migrateDB.Dispose();
        }
    }
}
