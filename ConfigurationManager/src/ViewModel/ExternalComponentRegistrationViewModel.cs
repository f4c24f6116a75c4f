/*
 * Backs the external-device registration screen. It keeps a tree of extension recorders with their
 * cameras, sensors and relays, tracks the selected node, and turns user commands into requests to
 * the configuration manager. StartService registers the messenger handlers and then asks for data.
 * The GetUnitList reply builds the tree and a Uuid lookup, and the Add, Delete and Update messages
 * later patch both, with tree edits posted to the dispatcher captured at construction. Selecting a
 * node stores a copy, swaps in a matching connection-info panel and notifies the messenger, while
 * Apply on a recorder finishes in ResGetIPAddrForExModify.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using CommonLib.Channels;
using LogLib;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    public class ExternalComponentRegistrationViewModel : ConfigViewModel
    {
        #region Fields
        IConfigurationMan configMan;
        IMessengerService messenger;
        IDialogService dialog;
        /// <summary>
        /// Dispatcher of the thread that runs the constructor, which is the thread that first reads
        /// Instance; OnAddUnitList and OnDeleteUnitList post their tree edits to it.
        /// </summary>
        Dispatcher mainThreadDispatcher;
        static ExternalComponentRegistrationViewModel instance;
        #endregion
        #region Contructor, Init
        /// <summary>
        /// Lazily created single instance; the constructor is private, so this getter is the only
        /// way to obtain one.
        /// </summary>
        public static ExternalComponentRegistrationViewModel Instance
        {
            get
            {
                if( instance == null )
                    instance = new ExternalComponentRegistrationViewModel();

                return instance;
            }
        }
        ExternalComponentRegistrationViewModel()
        {
            // All three services come from the application container, so they must be registered
            // before Instance is first read.
            configMan               = App.GetContainer().Resolve<IConfigurationMan>();
            messenger               = App.GetContainer().Resolve<IMessengerService>();
            dialog                  = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher    = Dispatcher.CurrentDispatcher;
            // Until a unit is selected, both panel properties hold panels built around placeholder
            // units with empty Guids; ChangeDeviceConnectionInfoView replaces them on each
            // selection.
            ExternalDeviceConnectionInfoViewModel = new ExternalDeviceConnectionInfoViewModel(new UnitModel(new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.NORMAL_RECORDER)));
            SensorConnectionInfoViewModel = new SensorConnectionInfoViewModel(new UnitModel(new Sensor(Guid.Empty, Guid.Empty)));
        }
        public override void StartService()
        {
            // Handlers are registered before the request on the last line of this method is
            // issued, so replies posted through these channels find them in place.
            messenger.Messenger.Register<Message>( "GetUnitList"    , OnGetUnitList );
            messenger.Messenger.Register<Message>( "AddUnitList"    , OnAddUnitList );
            messenger.Messenger.Register<Message>( "DeleteUnitList" , OnDeleteUnitList );
            messenger.Messenger.Register<Message>( "UpdateUnitList" , OnUpdateUnitList );
            messenger.Messenger.Register<Message>("OnResponse"      , OnResponse);
            messenger.Messenger.Register<Message>("ResGetIPAddrForExModify", ResGetIPAddrForExModify);

            // Toggling the device-name option refreshes the names shown in the tree.
            messenger.Messenger.Register<Message>("UseDevicesName"      , OnChangeUseDeviceNameOption);
            configMan.RequestCall( REQ_TYPE.CMD_IS, SUB_REQ_TYPE.CMD_IS_GET_INDEXMAN_XML, new List<BaseObj>());
        }

        public override void StopService()
        {
            // Removes every handler this instance registered; the register popup's view model is
            // stopped only if the popup was opened at least once.
            messenger.Messenger.DeRegister(this);
            if ( ExternalDeviceRegisterViewModel != null )
                ExternalDeviceRegisterViewModel.StopService();
        }

        public override bool CheckModification()
        {
            // Always reports no unsaved changes.
            return false;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Default as "Information"
        /// </summary>
        string title = "Information";
        /// <summary>
        /// Default as true
        /// </summary>
        bool isEnabledExternalDeviceConnectionInfoBaseView = true;
        /// <summary>
        /// Bound enable flag for the connection-info area: PopAddDeviceExecute sets it false while
        /// the register popup is open, and PopCloseExecute sets it back to true.
        /// </summary>
        public bool IsEnabledExternalDeviceConnectionInfoBaseView
        {
            get { return isEnabledExternalDeviceConnectionInfoBaseView; }
            set { isEnabledExternalDeviceConnectionInfoBaseView = value; RaisePropertyChanged("IsEnabledExternalDeviceConnectionInfoBaseView"); }
        }
        /// <summary>
        /// Register device을 선택하면 호출된다.
        /// DeviceMonitoringView에서는 사용하지 않고 external device registration view에서만 지원된다.
        /// </summary>
        public ICommand PopAddDeviceCommand
        {
            // A new command object is built on every read; the UI element passed in is only
            // checked for null.
            get { return new RelayCommand<System.Windows.UIElement>(ui => PopAddDeviceExecute(ui)); }
        }
        void PopAddDeviceExecute(System.Windows.UIElement targetUI)
        {
            // A null target ignores the click; otherwise the target is not used further.
            if (targetUI == null)
                return;
            // The register popup uses the shared singleton view model, which is started again on
            // every open.
            ExternalDeviceRegisterViewModel = ViewModel.ExternalDeviceRegisterViewModel.Instance;
            ExternalDeviceRegisterViewModel.StartService();
            IsEnabledExternalDeviceConnectionInfoBaseView = false;
            // The IP address box is disabled under the "request" key while the popup is open and
            // re-enabled with the same key on close.
            messenger.DisableIPAddrBox("request");
        }
        /// <summary>
        /// Register device에서 Cancel버튼을 누르면 호출된다.
        /// </summary>
        public ICommand PopCloseCommand
        {
            get { return new RelayCommand(() => PopCloseExecute()); }
        }
        void PopCloseExecute()
        {
            // Expects PopAddDeviceExecute to have run first, since that is where
            // ExternalDeviceRegisterViewModel gets set.
            ExternalDeviceRegisterViewModel.StopService();
            IsEnabledExternalDeviceConnectionInfoBaseView = true;
            messenger.EnableIPAddrBox("request");
        }

        #region AddCamera, AddInput, AddOutput, Delete, Apply
        public ICommand AddCameraCommand
        {
            get
            {
                return new RelayCommand(() => AddCameraExecute());
            }
        }
        void AddCameraExecute()
        {
            // New channels can only be added under a recorder; with no selection or a non-recorder
            // selection a warning is shown and nothing is sent.
            if (selectedUnit == null || selectedUnit.UnitType!= typeof(Recorder))
            {
                OneBtnMessageViewModel messageDialog = new OneBtnMessageViewModel();
                messageDialog.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_DEVICE");
                messageDialog.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageDialog);
                return;
            }
            // The camera is created with empty Guids and filled in from the selected recorder
            // before it is sent.
            Camera channel = new Camera(Guid.Empty, Guid.Empty);

            channel.ParentUuid = SelectedUnit.UID;
            // configMan picks a free child name under the recorder, and Name2 starts as the same
            // text.
            channel.Name = configMan.GetChildNewName(SelectedUnit.BaseUnit, channel);
            channel.Name2 = channel.Name;
            channel.Extension = true;
            channel.PeerAddress = SelectedUnit.BaseUnit.As<Recorder>().NetInfo.GetAddress(ADDRESS_TYPE.PRIMARY) + ":" + SelectedUnit.BaseUnit.As<Recorder>().NetInfo.GetPort(ADDRESS_TYPE.PRIMARY);
            configMan.RequestCall(REQ_TYPE.CMD_ED, SUB_REQ_TYPE.CMD_ED_CAMERA_INFO, new List<BaseObj>() { channel });
        }
        public ICommand AddInputCommand
        {
            get
            {
                return new RelayCommand(() => AddInputExecute());
            }
        }
        void AddInputExecute()
        {
            // Same recorder-only guard as AddCameraExecute.
            if (selectedUnit == null || selectedUnit.UnitType != typeof(Recorder))
            {
                OneBtnMessageViewModel messageDialog = new OneBtnMessageViewModel();
                messageDialog.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_DEVICE");
                messageDialog.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageDialog);
                return;
            }
            Sensor channel = new Sensor(Guid.Empty, Guid.Empty);

            channel.ParentUuid = SelectedUnit.UID;
            channel.Name = configMan.GetChildNewName(SelectedUnit.BaseUnit, channel);
            // Unlike a camera, a sensor gets no Name2.
            channel.Extension = true;
            channel.PeerAddress = SelectedUnit.BaseUnit.As<Recorder>().NetInfo.GetAddress(ADDRESS_TYPE.PRIMARY) + ":" + SelectedUnit.BaseUnit.As<Recorder>().NetInfo.GetPort(ADDRESS_TYPE.PRIMARY);
            configMan.RequestCall(REQ_TYPE.CMD_ED, SUB_REQ_TYPE.CMD_ED_SENSOR_INFO, new List<BaseObj>() { channel });
        }
        public ICommand AddOutputCommand
        {
            get
            {
                return new RelayCommand(() => AddOutputExecute());
            }
        }
        void AddOutputExecute()
        {
            // Same recorder-only guard; relays are sent under the relay sub-request.
            if (selectedUnit == null || selectedUnit.UnitType != typeof(Recorder))
            {
                OneBtnMessageViewModel messageDialog = new OneBtnMessageViewModel();
                messageDialog.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_DEVICE");
                messageDialog.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageDialog);
                return;
            }
            Relay channel = new Relay(Guid.Empty, Guid.Empty);

            channel.ParentUuid = SelectedUnit.UID;
            channel.Name = configMan.GetChildNewName(SelectedUnit.BaseUnit, channel);
            channel.Extension = true;
            channel.PeerAddress = SelectedUnit.BaseUnit.As<Recorder>().NetInfo.GetAddress(ADDRESS_TYPE.PRIMARY) + ":" + SelectedUnit.BaseUnit.As<Recorder>().NetInfo.GetPort(ADDRESS_TYPE.PRIMARY);
            configMan.RequestCall(REQ_TYPE.CMD_ED, SUB_REQ_TYPE.CMD_ED_RELAY_INFO, new List<BaseObj>() { channel });
        }
        public ICommand DeleteCommand
        {
            get
            {
                return new RelayCommand(() => DeleteExecute());
            }
        }
        void DeleteExecute()
        {
            // Delete accepts a selection of any type, unlike the add commands.
            if (selectedUnit == null)
            {
                OneBtnMessageViewModel messageDialog = new OneBtnMessageViewModel();
                messageDialog.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT");
                messageDialog.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageDialog);
                return;
            }
            SUB_REQ_TYPE sub;
            // Picks the sub-request from the selected unit's type; a type outside the four falls
            // to NONE and the request is still sent.
            sub =
            SelectedUnit.UnitType == typeof( Recorder )         ? SUB_REQ_TYPE.CMD_ED_DEVICE_INFO :
            SelectedUnit.UnitType == typeof( Camera )   ? SUB_REQ_TYPE.CMD_ED_CAMERA_INFO :
            SelectedUnit.UnitType == typeof( Sensor )       ? SUB_REQ_TYPE.CMD_ED_SENSOR_INFO :
            SelectedUnit.UnitType == typeof( Relay )           ? SUB_REQ_TYPE.CMD_ED_RELAY_INFO :
            SUB_REQ_TYPE.NONE;
            // Sends the copy's Unit, whereas ApplyExecute sends its BaseUnit.
            configMan.RequestCall(REQ_TYPE.CMD_ED_DEL, sub, new List<BaseObj>() { selectedUnit.Unit });
        }
        public ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand(() => ApplyExecute());
            }
        }
        void ApplyExecute()
        {
            // Apply needs a selection of any type.
            if (selectedUnit == null)
            {
                OneBtnMessageViewModel messageDialog = new OneBtnMessageViewModel();
                messageDialog.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT");
                messageDialog.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageDialog);
                return;
            }
            SUB_REQ_TYPE sub;
            sub =
            SelectedUnit.UnitType == typeof(Recorder) ? SUB_REQ_TYPE.CMD_ED_DEVICE_INFO :
            SelectedUnit.UnitType == typeof(Camera) ? SUB_REQ_TYPE.CMD_ED_CAMERA_INFO :
            SelectedUnit.UnitType == typeof(Sensor) ? SUB_REQ_TYPE.CMD_ED_SENSOR_INFO :
            SelectedUnit.UnitType == typeof(Relay) ? SUB_REQ_TYPE.CMD_ED_RELAY_INFO :
            SUB_REQ_TYPE.NONE;
            // Channels are saved right away from the edited copy; a recorder save waits until the
            // navigation window returns an IP address.
            if (SelectedUnit.UnitType != typeof(Recorder))
                configMan.RequestCall(
                REQ_TYPE.CMD_ED_SET, sub,
                new List<BaseObj>() { selectedUnit.BaseUnit });
            else
                messenger.ReqGetIPAddrForExModify("request");
        }

        /// <summary>
        /// navigationWnd로 부터 ip addr를 받은 후 저장함
        /// </summary>
        /// <param name="message"></param>
        void ResGetIPAddrForExModify(Message message)
        {
            // The payload is the new primary IP address as a string.
            string IPAddr = (string)message.Payload;

            // The stored unit from configMan, looked up by the selection's UID, is the baseline
            // for detecting an address or port change.
            Recorder OrgModel = configMan.GetUnitWithUID(SelectedUnit.UID) as Recorder;
            if (OrgModel == null)
                return;

            // The edited copy must hold a Recorder; if either lookup fails, nothing is saved.
            Recorder newModel = SelectedUnit.BaseUnit as Recorder;
            if (newModel == null)
                return;
            //set addr
            SelectedUnit.BaseUnit.As<Recorder>().NetInfo.SetAddress(ADDRESS_TYPE.PRIMARY,IPAddr);
            // The copy gets the new address, and its peer address is rebuilt as address:port; the
            // condition below compares the stored and edited address and port.
            string newIP = newModel.NetInfo.GetAddress(ADDRESS_TYPE.PRIMARY) + ":" + newModel.NetInfo.GetPort(ADDRESS_TYPE.PRIMARY);
            newModel.PeerAddress = newIP;
            //check org/new as addr/port
            bool conditon = OrgModel.NetInfo.GetAddress(ADDRESS_TYPE.PRIMARY) != newModel.NetInfo.GetAddress(ADDRESS_TYPE.PRIMARY) ||
                            OrgModel.NetInfo.GetPort(ADDRESS_TYPE.PRIMARY) != newModel.NetInfo.GetPort(ADDRESS_TYPE.PRIMARY)  ;
                                
            configMan.RequestCall( REQ_TYPE.CMD_ED_SET, SUB_REQ_TYPE.CMD_ED_DEVICE_INFO, new List<BaseObj>() { SelectedUnit.BaseUnit });
                //if true setting subUnits peeraddress, save those units
            if (conditon)
            {
                List<BaseUnit> subUnits = configMan.GetUnitWithSubUnits(newModel.Uuid);
                foreach (BaseUnit aunit in subUnits)
                {
                    // Recorder entries in the sub-unit list are skipped, because the recorder was
                    // already saved above.
                    if (aunit.GetType() == typeof(Recorder))
                        continue;
                    SUB_REQ_TYPE sub =
                    aunit.GetType() == typeof(Camera) ? SUB_REQ_TYPE.CMD_ED_CAMERA_INFO :
                    aunit.GetType() == typeof(Sensor) ? SUB_REQ_TYPE.CMD_ED_SENSOR_INFO :
                    aunit.GetType() == typeof(Relay) ? SUB_REQ_TYPE.CMD_ED_RELAY_INFO:
                    SUB_REQ_TYPE.NONE;
                    // Each child takes the recorder's new address:port as its peer address and is
                    // saved by its own request; a type outside the three falls to NONE.
                    aunit.PeerAddress = newIP;
                    configMan.RequestCall(REQ_TYPE.CMD_ED_SET, sub, new List<BaseObj>() { aunit });
                }
            }
        }
        #endregion
        #endregion
        #region Abstract
        /// <summary>
        /// External device를 추가, 수정창을 보이거나 감춘다.
        /// </summary>
        /// <param name="selectedUnit"></param>
        protected void ChangeDeviceConnectionInfoView(UnitModel selectedUnit)
        {
            // The current panel is hidden before any new one is chosen.
            if (SelectedViewModel != null)
                SelectedViewModel.IsVisible = false;

            // With no selection, no panel is shown; the last panel's unit is cleared and the title
            // goes back to "Information".
            if (selectedUnit == null)
            {
                if (SelectedViewModel != null)
                    SelectedViewModel.SelectedUnit = selectedUnit;
                Title = "Information";
            }
            else
            {
                // Recorders get an ExternalDeviceConnectionInfoViewModel, while cameras, sensors
                // and relays all use a new SensorConnectionInfoViewModel that differs only in its
                // title.
                if (selectedUnit.UnitType == typeof(Recorder))
                {
                    ExternalDeviceConnectionInfoViewModel = new ExternalDeviceConnectionInfoViewModel(selectedUnit);
                    SelectedViewModel = ExternalDeviceConnectionInfoViewModel;
                    Title = "External Device";
                }
                else if (selectedUnit.UnitType == typeof(Camera))
                {
                    SensorConnectionInfoViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                    SelectedViewModel = SensorConnectionInfoViewModel;
                    Title = "Camera";
                }
                else if (selectedUnit.UnitType == typeof(Sensor))
                {
                    SensorConnectionInfoViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                    SelectedViewModel = SensorConnectionInfoViewModel;
                    Title = "Sensor";
                }
                else if (selectedUnit.UnitType == typeof(Relay))
                {
                    SensorConnectionInfoViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                    SelectedViewModel = SensorConnectionInfoViewModel;
                    Title = "AlarmOut";
                }
                // For a type outside the four, SelectedViewModel keeps its previous panel, and
                // that panel is shown again.
                SelectedViewModel.IsVisible = true;
                // Passes the SelectedUnit property, which by now holds the copy, because the
                // setter assigns the field before calling this method.
                messenger.SelectedExUnitChanged(SelectedUnit);
            }
        }
        #endregion

        #region Event Response

        void OnResponse(Message message)
        {
            RequestObj ResObj = (RequestObj)message.Payload;
            // Only replies about recorders are handled, judged by the first data entry alone, so
            // the reply's data list must not be empty.
            if ( ResObj.m_lstData[0].GetType() != typeof( Recorder ) )
                return;

            PopDeviceStatus( ResObj );
        }
        public void PopDeviceStatus(RequestObj ResObj)
        {
            Language Lang = Language.GetInstance();
            string strConn = "";
            // Because && binds tighter than ||, this matches any CMD_ID_DEVICE_INFO sub-command,
            // or the reconnect command paired with its device-info sub-command.
            if (ResObj.m_nSubCommand == SUB_REQ_TYPE.CMD_ID_DEVICE_INFO ||
                ResObj.m_nCommand == REQ_TYPE.CMD_IS_RE_CONNECT && ResObj.m_nSubCommand == SUB_REQ_TYPE.CMD_IS_RE_CONNECT_DEVICE_INFO)
            {
                // Every result code is mapped to a localized text and shown in a warning dialog,
                // including success.
                switch (ResObj.m_nResCode)
                {
                    case RES_CODE.RES_OK:
                        strConn = Lang.GetText("IDS_CMS_CONNECT_SUCCEED");
                        break;

                    case RES_CODE.ERR_DUPLICATED_DEVICE:
                        strConn = Lang.GetText("IDS_CMS_MSG_DUPLICATED_DEVICE");
                        break;

                    case RES_CODE.ERR_DUPLICATED_PORT:
                        strConn = Lang.GetText("IDS_CMS_MSG_DUPLICATED_ADDRESS");
                        break;

                    case RES_CODE.ERR_DUPLICATED_MAC:
                        strConn = Lang.GetText("IDS_CMS_MSG_DUPLICATED_MAC");
                        break;

                    case RES_CODE.ERR_LOGIN_NOT_MATCHED_PW:
                        strConn = Lang.GetText("IDS_CMS_POP_NOTMATCH_PW");
                        break;
                    case RES_CODE.ERR_LOGIN_NOT_MATCHED_ID:
                        strConn = Lang.GetText("IDS_CMS_MSG_CONFIRM_ID");
                        break;
                    case RES_CODE.ERR_LOGIN_NOT_AUTHORIZED:
                        strConn = Lang.GetText( "IDS_CMS_MSG_ERR_LOGIN" );
                        break;
                    case RES_CODE.ERR_PERMISSION_DENIED:
                    case RES_CODE.ERR_LOGIN_NOT_PERMISSION:
                        strConn = Lang.GetText("IDS_CMS_MSG_ERR_PERMISSION");
                        break;
                    case RES_CODE.ERR_NETWORK_NOT_CONNECTION:
                        strConn = Lang.GetText("IDS_CMS_MSG_ERR_NETWORK");
                        break;
                    // A timeout, a general failure and a login time mismatch all show the same
                    // connection-failure text.
                    case RES_CODE.ERR_TIMEOUT:
                        strConn = Lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        break;
                    case RES_CODE.ERR_FAIL:
                        strConn = Lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        break;

                    case RES_CODE.ERR_LOGIN_USER_FULL:
                        strConn = Lang.GetText("IDS_CMS_LOGIN_USER_FULL");
                        break;

                    case RES_CODE.ERR_RESOURCE:
                        strConn = Lang.GetText("IDS_CMS_MSG_NO_RES");
                        break;

                    case RES_CODE.ERR_VERSION_INCOMPATIBLE:
                        strConn = Lang.GetText("IDS_CMS_ERR_VERSION_INCOMPATIBLE");
                        break;

                    case RES_CODE.ERR_DDNS:
                        strConn = Lang.GetText("IDS_CMS_ERR_DDNS");
                        break;

                    case RES_CODE.ERR_NOT_FOUND_SERVER:
                        // The text is the connection-failure text, then " - ", then the server
                        // label.
                        strConn = Lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + " - " + Lang.GetText("IDS_CMS_SERVER");
                        break;

                    case RES_CODE.ERR_NOT_PORT_ALLOWED:
                        // This text alone comes from TranslationManager rather than Language.
                        strConn = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT");
                        break;
                    case RES_CODE.ERR_LOGIN_TIME_MISMATCH:
                        strConn = Lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        LogManager.OutputDebugString( 4, this, "Res ERR_LOGIN_TIME_MISMATCH" );
                        break;
                    case RES_CODE.ERR_LOGIN_COUNT_EXIST:
                        strConn = Lang.GetText("IDS_CMS_MSG_FAIL_LOGIN_3TIMES");
                        break;

                    case RES_CODE.ERR_LOGIN_ALREADY_EXIST:
                        strConn = Lang.GetText("IDS_CMS_ANOTHER_MG");
                        break;
                    case RES_CODE.ERR_PROTOCOL_NOT_SUPPORTED:
                        strConn = Lang.GetText("IDS_CMS_NOTSUPPORT_PROTOCOL");
                        break;
                    case RES_CODE.ERR_UNKNOWN:
                        // An unknown result is only logged, and no dialog appears.
                        LogManager.OutputDebugString( 4, this, "Res ERR_UNKNOWN" );
                        return;

                    default:
                        // The enum name is appended directly with no separator, so an unlisted
                        // code shows the failure text followed by the code's name.
                        strConn = Lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + ResObj.m_nResCode.ToString();
                        break;
                }

                OneBtnMessageViewModel messageDialog = new OneBtnMessageViewModel();
                messageDialog.Message = strConn;
                messageDialog.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageDialog);
            }
        }
        private void OnChangeUseDeviceNameOption(Message message)
        {
            // Only top-level items are passed to the refresh helper.
            for (int i = 0; i < Devices.Count; i++)
            {
                CMCommUtil.RefreshDeviceAndCameraName((EnhancedTreeViewItem)Devices[i]);
            }
        }
        #endregion
        /// <summary>
        /// Root nodes of the device tree, bound by the view.
        /// </summary>
        ObservableCollection<EnhancedTreeViewItem> devices;

        /// <summary>
        /// Maps a unit's Uuid to every tree node that shows it; it is built from the tree and read
        /// by OnUpdateUnitList to rename nodes.
        /// </summary>
        Dictionary<Guid, List<UnitModel>> linearDevices;

        /// <summary>
        /// The result of Copy() on the chosen node, which the panels edit and the commands send.
        /// </summary>
        UnitModel selectedUnit;
        /// <summary>
        /// The node instance that was passed to the SelectedUnit setter.
        /// </summary>
        UnitModel originalSelectedUnit;

        public ObservableCollection<EnhancedTreeViewItem> Devices
        {
            get { return devices; }
            set
            {
                devices = value;
                RaisePropertyChanged("Devices");
            }
        }

        public UnitModel SelectedUnit
        {
            get
            {
                return selectedUnit;
            }
            set
            {
                // Keeps the result of Copy() as the working selection and the passed node as the
                // original, then raises the change before swapping the panel.
                selectedUnit = (value == null) ? value : (UnitModel)value.Copy();
                originalSelectedUnit = value;
                RaisePropertyChanged("SelectedUnit");
                ChangeDeviceConnectionInfoView(selectedUnit);
            }
        }
        /// <summary>
        /// Setting this directly leaves the working selection and the panel unchanged.
        /// </summary>
        public UnitModel OriginalSelectedUnit
        {
            get { return originalSelectedUnit; }
            set
            {
                originalSelectedUnit = value;
                RaisePropertyChanged("OriginalSelectedUnit");
            }
        }
        DeviceConnectionInfoBaseViewModel selectedViewModel;
        public DeviceConnectionInfoBaseViewModel SelectedViewModel
        {
            get { return selectedViewModel; }
            set { selectedViewModel = value; RaisePropertyChanged("SelectedViewModel"); }
        }

        protected ExternalDeviceConnectionInfoViewModel externalDeviceConnectionInfoViewModel;
        public ExternalDeviceConnectionInfoViewModel ExternalDeviceConnectionInfoViewModel
        {
            get { return externalDeviceConnectionInfoViewModel; }
            set { externalDeviceConnectionInfoViewModel = value; RaisePropertyChanged("ExternalDeviceConnectionInfoViewModel"); }
        }
        protected SensorConnectionInfoViewModel sensorConnectionInfoViewModel;
        public SensorConnectionInfoViewModel SensorConnectionInfoViewModel
        {
            get { return sensorConnectionInfoViewModel; }
            set { sensorConnectionInfoViewModel = value; RaisePropertyChanged("SensorConnectionInfoViewModel"); }
        }
        public string Title
        {
            get { return title; }
            set { title = value; RaisePropertyChanged("Title"); }
        }

        /// <summary>
        /// Holds the register popup's view model; it is null until the popup is first opened.
        /// </summary>
        ExternalDeviceRegisterViewModel externalDeviceRegisterViewModel;
        public ExternalDeviceRegisterViewModel ExternalDeviceRegisterViewModel
        {
            get { return externalDeviceRegisterViewModel; }
            set
            {
                externalDeviceRegisterViewModel = value;
                RaisePropertyChanged("ExternalDeviceRegisterViewModel");
            }
        }

        #region Event
        protected void OnGetUnitList(Message message)
        {
            // A fresh lookup is created on every full list, so stale entries do not carry over.
            linearDevices = new Dictionary<Guid, List<UnitModel>>();

            // Roots are extension recorders that are not of the NVR_TRANSACTION type and are not
            // under a transaction server; the other listed types can appear under them.
            Devices = CMCommUtil.SortUnitListAsUnitModels(
                (IEnumerable<BaseObj>)message.Payload,
                new EnhancedTreeViewItem(),
                new List<Type> { typeof(Recorder), typeof(Camera), typeof(Sensor) ,typeof(Relay) },
                x => (x.UnitType == typeof(Recorder) && (x.BaseUnit as Recorder).Extension && (x.BaseUnit as Recorder).RecorderType != RECORDER_TYPE.NVR_TRANSACTION && !x.IsParentTransactionServer),
                isClear: true);

            // Fills the lookup from the new tree.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Devices, ref linearDevices);


            // The selection is kept only if its UID is still in the new tree.
            if (SelectedUnit != null
                && CMCommUtil.FindUnitModelByUID(Devices, SelectedUnit.UID) == null)
            {
                SelectedUnit = null;
            }

            // The handler removes itself after the first list, so later GetUnitList messages are
            // ignored until StartService registers it again.
            messenger.Messenger.DeRegister("GetUnitList", (Action<Message>)OnGetUnitList);
        }
        void OnAddUnitList(Message message)
        {
            IEnumerable<BaseObj> unitList = (IEnumerable<BaseObj>)message.Payload;
            // The incoming batch as a list, used to test whether each unit's parent arrived in the
            // same batch.
            List<BaseObj> addingUnits = unitList.ToList();

            ObservableCollection<EnhancedTreeViewItem> addedList = new ObservableCollection<EnhancedTreeViewItem>();

            // Units whose parent is not in the batch become subtree roots; for a batch holding
            // recorder R and its camera C, only R is a root, with C under it.
            addedList = CMCommUtil.SortUnitListAsUnitModels(
                unitList,
                new EnhancedTreeViewItem(),
                new List<Type> { typeof(Recorder), typeof(Camera), typeof(Sensor), typeof(Relay) },
                x => addingUnits.Exists(y => y.Uuid == x.ParentUuid) == false,
                isClear: true);

            // The lookup is extended at once on the calling thread, before the dispatcher attaches
            // the nodes; it needs the dictionary that OnGetUnitList created.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(addedList, ref linearDevices);

            Action MainThreadMethod = () =>
            {
                foreach (UnitModel rootModel in addedList)
                {
                    // Each subtree is attached under its parent if the tree already holds that
                    // parent; otherwise it is added as a new root.
                    UnitModel parentModel = null;
                    // A node whose parent is not in the tree becomes a top-level node. Otherwise it is
                    // attached to its parent. Both happen on the dispatcher thread.
                    if ((parentModel = CMCommUtil.FindUnitModelByUID(Devices, rootModel.ParentUuid)) == null)
                    {
                        Devices.Add(rootModel);
                    }
                    else
                    {
                        parentModel.AddChild(rootModel);
                    }
                }
            };
            // BeginInvoke queues the work and returns without waiting for it.
            mainThreadDispatcher.BeginInvoke(MainThreadMethod);
        }
        void OnDeleteUnitList(Message message)
        {
            IEnumerable<BaseObj> unitList = (IEnumerable<BaseObj>)message.Payload;
            List<BaseObj> deletedUnits = unitList.ToList();

            ObservableCollection<EnhancedTreeViewItem> rootUnits = new ObservableCollection<EnhancedTreeViewItem>();

            // The deleted units are grouped the same way, so only the topmost node of each deleted
            // subtree is removed.
            rootUnits = CMCommUtil.SortUnitListAsUnitModels(
                unitList,
                new EnhancedTreeViewItem(),
                new List<Type> { typeof(Recorder), typeof(Camera), typeof(Sensor), typeof(Relay) },
                x => deletedUnits.Exists(y => y.Uuid == x.ParentUuid) == false,
                isClear: true);

            Action MainThreadMethod = () =>
            {
                foreach (UnitModel rootModel in rootUnits)
                {
                    UnitModel parentModel = null;
                    // If the parent is still in the tree, the node is removed from that parent;
                    // otherwise it is looked up among the roots by UID.
                    if ((parentModel = CMCommUtil.FindUnitModelByUID(Devices, rootModel.ParentUuid)) == null)
                    { // parent is root
                        int removeIndex = -1; // index from zero.

                        if ((removeIndex = Devices.ToList().FindIndex(u => ((UnitModel)u).UID == rootModel.UID)) >= 0)
                        {
                            Devices.RemoveAt(removeIndex);

                            // The selection is cleared only when the tree becomes empty.
                            if (Devices.Count == 0)
                                SelectedUnit = null;
                        }
                    }
                    else
                    {
                        // parent unit setting
                        parentModel.DeleteChild(rootModel);
                    }
                }
                // The lookup is rebuilt from the pruned tree inside the same dispatcher callback,
                // so it matches the tree once the deletions are done.
                linearDevices.Clear();
                CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Devices, ref  linearDevices);
            };

            mainThreadDispatcher.BeginInvoke(MainThreadMethod);
        }
        void OnUpdateUnitList(Message message)
        {

            bool isModified = false;

            // Recorder, Sensor and Relay must match exactly, while Camera also accepts derived
            // types; the non-short-circuit | still yields a plain OR.
            IEnumerable<BaseUnit> unitList = from e in (message.Payload as IEnumerable<BaseObj>)
                                             where e.GetType() == typeof(Recorder)
                                             | e is Camera
                                             | e.GetType() == typeof(Sensor)
                                             | e.GetType() == typeof(Relay)
                                             select (BaseUnit)e;
            foreach (BaseUnit unit in unitList)
            {
                // Units that are not in the lookup are ignored.
                if (linearDevices.ContainsKey(unit.Uuid))
                {
                    List<UnitModel> unitModels = linearDevices[unit.Uuid];

                    foreach (UnitModel unitModel in unitModels)
                    {
                        if (unitModel != null)
                        {
                            // With the device-name option on, recorders and cameras show Name2 and
                            // other units show Name; with it off, every unit shows Name.
                            if (App.GetUseDeviceName())
                                unitModel.Name = unit.GetType() == typeof(Recorder) ? (unit as Recorder).Name2 : unit is Camera ? 
                                    (unit as Camera).Name2 : unit.Name;
                            else
                                unitModel.Name = unit.Name;
                            // Refreshes the tree node's header after the rename.
                            unitModel.UpdateTreeViewItemHeaderImageStrings();
                        }
                    }

                    // Set for every known unit, even if its name did not change.
                    isModified = true;
                }
            }

            // Modified된 device가 있을 때 메시지 박스 출력
            if (isModified)
            {
                // At most one dialog is shown per update message, however many units changed.
                OneBtnMessageViewModel messageDialog = new OneBtnMessageViewModel();
                messageDialog.Message = (string)TranslationManager.Instance.Translate("STRING_FINISHED");
                messageDialog.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, messageDialog);
            }
        }
        #endregion
    }
}
