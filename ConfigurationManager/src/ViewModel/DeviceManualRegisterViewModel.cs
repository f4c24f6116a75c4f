/*
 * Runs a manual device registration form against the configuration manager. StartService must run
 * after SelectedMG is set: it subscribes to two messenger messages and builds a blank editor whose
 * recorder is parented to SelectedMG; StopService removes the subscriptions. The register command
 * only asks the messenger for the connecting IP address. The reply handler checks ports, IP, MAC
 * and ID, encrypts the password and sends a REGISTER_DEVICE request. OnResponse shows the result
 * in a popup, clears the progress flag and, on success, adds the device to RegisteredDevices.
 * RegisteredDevices also feeds GetFreeNIWCnt, which controls whether combo items are dimmed and
 * whether a license check runs before registering.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using LogLib;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The constructor is private and Instance caches one object, so state such as
    /// RegisteredDevices, SelectedMG and IsMS stays on that object between uses unless a caller
    /// assigns it again.
    /// </summary>
    public class DeviceManualRegisterViewModel : ObservableObject
    {
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        /// <summary>
        /// Taken from the thread that first reads Instance, so PopDeviceStatus can show the
        /// release-key confirmation dialog on that thread even when a response arrives elsewhere.
        /// </summary>
        private readonly Dispatcher mainThreadDispatcher;

        private static DeviceManualRegisterViewModel instance;

        private DeviceManualRegisterViewModel()
        {
            // All three services come from the application's Unity container when the single
            // instance is first created.
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        public static DeviceManualRegisterViewModel Instance {
            get {
                if (instance == null) {
                    // The instance is created lazily on first access; no lock is taken around this
                    // check.
                    instance = new DeviceManualRegisterViewModel();
                }
                return instance;
            }
        }

        public void StartService()
        {
            // Both handlers are keyed by message name; "OnResponse" is a shared name, which is why
            // OnResponse filters payloads by type.
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("ResGetIPAddrForRegister", ResGetIPAddrForRegister);

            // A blank recorder with empty GUIDs and type NONE is the template behind the form, so
            // each StartService call starts with a fresh, empty editor; reading SelectedMG.UID
            // throws if SelectedMG is still null.
            Recorder rec = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.NONE);
            rec.ParentUuid = SelectedMG.UID;
            ManualAddDevice = new DeviceConnectionInfoViewModel(new DeviceModel(rec));
            ManualAddDevice.IsVisibleConnect = false;
        }

        public void StopService()
        {
            // Passes this instance so the messenger can drop the handlers that StartService
            // registered.
            messenger.Messenger.DeRegister(this);
        }

        private bool isInProgressDevOption = false;
        /// <summary>
        /// Each assignment is forwarded to messenger.EvtIsInProgressDevOption before
        /// PropertyChanged is raised; it becomes true just before a register request is sent and
        /// false when a matching response arrives.
        /// </summary>
        public bool IsInProgressDevOption {
            get {
                return isInProgressDevOption;
            }
            set {
                isInProgressDevOption = value;
                messenger.EvtIsInProgressDevOption(value);
                RaisePropertyChanged("IsInProgressDevOption");
            }
        }

        private DeviceConnectionInfoViewModel manualAddDevice;
        public DeviceConnectionInfoViewModel ManualAddDevice {
            get { return manualAddDevice; }
            set {
                manualAddDevice = value;
                RaisePropertyChanged("ManualAddDevice");
            }
        }

        private UnitModel selectedMG;
        public UnitModel SelectedMG {
            get { return selectedMG; }
            set {
                selectedMG = value;
                RaisePropertyChanged("SelectedMG");
            }
        }

        private bool isMS = false;
        public bool IsMS {
            get { return isMS; }
            set {
                isMS = value;
                RaisePropertyChanged("IsMS");
            }
        }

        private ObservableCollection<EnhancedTreeViewItem> units;
        public ObservableCollection<EnhancedTreeViewItem> Units {
            get { return units; }
            // Assigning Units rebuilds RegisteredDevices: every item must be a UnitModel whose
            // Children are UnitModels, because the foreach casts each element, and a null value
            // throws at the loop.
            set {
                units = value;
                RaisePropertyChanged("Units");

                RegisteredDevices.Clear();
                foreach (UnitModel mg in units) {
                    foreach (UnitModel device in mg.Children) {
                        var copiedDevice = new DeviceModel(device.BaseUnit.Copy());

                        RegisteredDevices.Add(copiedDevice);
                    }
                }
                // Assigning the collection to itself runs the RegisteredDevices setter after the
                // rebuild. That raises PropertyChanged and re-evaluates DimNIWCboItem for the new
                // device list.
                RegisteredDevices = RegisteredDevices;
            }
        }

        /// <summary>
        /// Starts non-null so the Units setter can clear it and GetFreeNIWCnt can iterate it before
        /// anything is assigned.
        /// </summary>
        private ObservableCollection<DeviceModel> registeredDevices = new ObservableCollection<DeviceModel>();
        public ObservableCollection<DeviceModel> RegisteredDevices {
            get { return registeredDevices; }
            set {
                registeredDevices = value;
                RaisePropertyChanged("RegisteredDevices");

                // Runs on every assignment; ManualAddDevice must already exist (set by
                // StartService) when the NIW_SPLITTER_ADD license is inactive, because
                // DimNIWCboItem then calls into it.
                DimNIWCboItem();
            }
        }

        private void OnResponse(Message message)
        {
            // Handles every "OnResponse" message, so the payload is filtered before use; an empty
            // m_lstData would throw at index 0.
            RequestObj ResObj = (RequestObj)message.Payload;

            // Continues only when the first item is exactly a Recorder (not a subclass) or is any
            // Camera; other responses are left for their own listeners.
            if (ResObj.m_lstData[0].GetType() != typeof(Recorder) && !(ResObj.m_lstData[0] is Camera))
                return;

            // The result popup is shown before the progress flag is cleared, so the busy state
            // lasts until the popup call returns.
            PopDeviceStatus(ResObj);
            IsInProgressDevOption = false;

            if (ResObj.m_nResCode == RES_CODE.NONE) {
                // In IsMS mode the payload is read as a Camera, and the list gets a new IT_SERVER
                // recorder that carries only that camera's model name.
                if (IsMS) {
                    var devModel = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.IT_SERVER);
                    devModel.NetInfo.m_strModelName = ((Camera)ResObj.m_lstData[0]).NetInfo.m_strModelName;

                    var newDevice = new DeviceModel(devModel);
                    RegisteredDevices.Add(newDevice);
                } else {
                    var newDevice = new DeviceModel((Recorder)ResObj.m_lstData[0]);
                    RegisteredDevices.Add(newDevice);
                }
                // Items are added straight to the collection without using the setter, so the dim
                // state is recomputed here explicitly.
                DimNIWCboItem();
            }
        }

        public RelayCommand RegisterDeviceCommand {
            get {
                return new RelayCommand(RegisterDeviceExecute);
            }
        }

        private void RegisterDeviceExecute()
        {
            // No validation happens here; checking and sending continue in ResGetIPAddrForRegister
            // when the "ResGetIPAddrForRegister" reply brings the connecting IP address.
            messenger.ReqGetIPAddrForRegister("request");
        }

        private void ResGetIPAddrForRegister(Message message)
        {
            // Checks run in order, and the first failing check shows a warning and returns before
            // IsInProgressDevOption is set, so no request is sent.
            Recorder dev = (Recorder)ManualAddDevice.SelectedUnit.BaseUnit;
            string connectingIPAddr = (string)message.Payload;

            #region Confirmation
            // For the four listed model types, registration needs the NIW_SPLITTER_ADD capability
            // once any registered device already has one of them. For example, one matching device
            // gives a count of 1, CheckActivation runs, and a false result returns without a
            // popup.
            if ((dev.NetInfo.m_strModelType == "SNS-SF004"
                || dev.NetInfo.m_strModelType == "SNS-SF008"
                || dev.NetInfo.m_strModelType == "SNS-SF016"
                || dev.NetInfo.m_strModelType == "SSM-RS00")
                && GetFreeNIWCnt() != 0) {
                if (!LicenseHandler.CheckActivation(LICENSE_CAP.NIW_SPLITTER_ADD))
                    return;
            }

            // Only visible port fields are checked; the accepted range is 0 to 65535 inclusive, so
            // 0 passes and 70000 fails.
            if (ManualAddDevice.IsDevicePortVisible == true && (dev.NetInfo.GetPort(ADDRESS_TYPE.DEV_IP) < 0 || dev.NetInfo.GetPort(ADDRESS_TYPE.DEV_IP) > 65535)) {
                var popup = new OneBtnMessageViewModel();
                popup.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DEVICE_PORT");
                popup.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, popup);

                return;
            }

            // The HTTP port is checked when either the plain or the spin HTTP field is visible.
            if ((ManualAddDevice.IsHttpPortVisible == true || ManualAddDevice.IsSpinHttpPortVisible == true) && (dev.NetInfo.GetPort(ADDRESS_TYPE.HTTP_IP) < 0 || dev.NetInfo.GetPort(ADDRESS_TYPE.HTTP_IP) > 65535)) {
                var popup = new OneBtnMessageViewModel();
                popup.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_HTTP_PORT");
                popup.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, popup);

                return;
            }

            // The address checked is the one from the reply message, not the address typed into
            // the form.
            if (ManualAddDevice.IsIPVisible == true
                && !CMCommUtil.IsValidIP(connectingIPAddr)) {
                var popup = new OneBtnMessageViewModel();
                popup.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR");
                popup.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, popup);

                return;
            }

            // The MAC comes from SelectedUnit as a DeviceModel; a fixed extra line is appended to
            // the translated warning text.
            if (ManualAddDevice.IsMACVisible == true
                && !CMCommUtil.IsValidMAC(((DeviceModel)ManualAddDevice.SelectedUnit).MACAll)) {
                var popup = new OneBtnMessageViewModel();
                popup.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_MAC_ADDR") + "\nMAC 주소는 6개의 16진수로 구성됩니다.";
                popup.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, popup);

                return;
            }

            // Only an exactly empty ID is rejected, and only while the ID field is enabled; a null
            // ID does not equal "" and passes.
            if (dev.NetInfo.m_strID == "" && ManualAddDevice.IsIDEnabled)
            {
                var popup = new OneBtnMessageViewModel();
                popup.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_ID");
                popup.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, popup);
                return;
            }
            #endregion Confirmation

            // Cleared again in OnResponse when the matching recorder or camera response arrives.
            IsInProgressDevOption = true;
            if (isMS) {
                // The IsMS branch registers a separate Camera built from the form's values under
                // REGISTER_CAMERA, so the form's recorder is not sent.
                var addDevice = new Camera(Guid.Empty, Guid.Empty);
                addDevice.ParentUuid = SelectedMG.UID;
                addDevice.NetInfo.m_strModelName = dev.NetInfo.m_strModelName;
                // Replaces one vendor substring in the model type with another before sending; the
                // ONVIF test below sees the replaced value.
                addDevice.NetInfo.m_strModelType = dev.NetInfo.m_strModelType.Replace("Fensafen", "Quavilor");
                addDevice.NetInfo.m_strVendorName = dev.NetInfo.m_strVendorName;
                addDevice.NetInfo.m_nConnectType = dev.NetInfo.m_nConnectType;
                addDevice.NetInfo.SetAddress(ADDRESS_TYPE.DEV_IP, dev.NetInfo.GetAddress(ADDRESS_TYPE.DEV_IP));
                addDevice.NetInfo.m_strMacAddress = dev.NetInfo.m_strMacAddress;
                addDevice.NetInfo.SetPort(ADDRESS_TYPE.DEV_IP, dev.NetInfo.GetPort(ADDRESS_TYPE.DEV_IP));
                addDevice.NetInfo.SetPort(ADDRESS_TYPE.HTTP_IP, dev.NetInfo.GetPort(ADDRESS_TYPE.HTTP_IP));
                addDevice.NetInfo.m_strDdnsID = dev.NetInfo.m_strDdnsID;
                addDevice.NetInfo.m_strID = dev.NetInfo.m_strID;
                // The ONVIF protocol is written onto the form's recorder and then copied to the
                // camera on the next line, so the form keeps that protocol too.
                if (addDevice.NetInfo.m_strModelType == "ONVIF")
                    dev.NetInfo.m_nDevProtocolType = DEVICE_PROTOCOL_TYPE.ONVIF;
                addDevice.NetInfo.m_nDevProtocolType = dev.NetInfo.m_nDevProtocolType;
                addDevice.NetInfo.m_nMedProtocolType = dev.NetInfo.m_nMedProtocolType;

                // For IP connections the address from the reply overrides the DEV_IP copied from
                // the form above.
                if (dev.NetInfo.m_nConnectType == CONNECT_TYPE.IP)
                    addDevice.NetInfo.SetAddress(ADDRESS_TYPE.DEV_IP, connectingIPAddr);

                // The password is encrypted with StrongPW and stored as BitConverter's dashed hex
                // text, so bytes 0x1A and 0x2B become "1A-2B"; only the camera carries this form.
                var pw = dev.NetInfo.m_strPassword;
                var encryptPW = new StrongPW();
                byte[] encryptdPW = encryptPW.EncryptPW(dev.NetInfo.m_strPassword);
                addDevice.NetInfo.m_strPassword = BitConverter.ToString(encryptdPW);

                configMan.RequestCall(REQ_TYPE.REGISTER_DEVICE, SUB_REQ_TYPE.REGISTER_CAMERA, new List<BaseObj>() { addDevice });
                dev.NetInfo.m_strPassword = pw;
            } else {
                // The recorder branch changes the form's recorder in place (parent, model type,
                // addresses, password) and sends that object.
                dev.ParentUuid = SelectedMG.UID;
                dev.NetInfo.m_strModelType = dev.NetInfo.m_strModelType.Replace("Fensafen", "Quavilor");

                // IP connections set both DEV_IP and HTTP_IP to the reply address; for DDNS,
                // HTTP_IP copies whatever DEV_IP holds.
                if (dev.NetInfo.m_nConnectType == CONNECT_TYPE.IP) {
                    dev.NetInfo.SetAddress(ADDRESS_TYPE.DEV_IP, connectingIPAddr);
                    dev.NetInfo.SetAddress(ADDRESS_TYPE.HTTP_IP, connectingIPAddr);
                } else if (dev.NetInfo.m_nConnectType == CONNECT_TYPE.DDNS) {
                    dev.NetInfo.SetAddress(ADDRESS_TYPE.HTTP_IP, dev.NetInfo.GetAddress(ADDRESS_TYPE.DEV_IP));
                }

                // A DEV_IP of exactly "..." is sent as an empty string instead.
                if (dev.NetInfo.GetAddress(ADDRESS_TYPE.DEV_IP) == "...")
                    dev.NetInfo.SetAddress(ADDRESS_TYPE.DEV_IP, "");

                // The plain password is saved and put back after RequestCall so the form keeps
                // showing it; if RequestCall throws, that restore is skipped.
                var pw = dev.NetInfo.m_strPassword;
                var encryptPW = new StrongPW();
                byte[] encryptdPW = encryptPW.EncryptPW(dev.NetInfo.m_strPassword);
                dev.NetInfo.m_strPassword = BitConverter.ToString(encryptdPW);

                configMan.RequestCall(REQ_TYPE.REGISTER_DEVICE, SUB_REQ_TYPE.REGISTER_RECORDER, new List<BaseObj>() { dev });
                dev.NetInfo.m_strPassword = pw;
            }
        }

        public void DimNIWCboItem()
        {
            // With the license active nothing is dimmed. Otherwise true is passed when at least
            // one registered device has a listed model; for example, an empty list gives false.
            if (LicenseHandler.CheckActivation(LICENSE_CAP.NIW_SPLITTER_ADD))
                return;

            ManualAddDevice.DimNIWCboItem(GetFreeNIWCnt() != 0);
        }

        private int GetFreeNIWCnt()
        {
            int freeNIWCnt = 0;
            // Counts registered devices whose Model is one of the four listed types; an empty list
            // returns 0.
            foreach (DeviceModel dev in RegisteredDevices) {
                var model = dev.Model;
                if (model == "SNS-SF004"
                    || model == "SNS-SF008"
                    || model == "SNS-SF016"
                    || model == "SSM-RS00")
                    freeNIWCnt++;
            }

            return freeNIWCnt;
        }

        /// <summary>
        /// Called only after the user confirms the release-key dialog. It sends a Copy of the
        /// device from the response, as a request object built directly with a fixed m_nParam
        /// value.
        /// </summary>
        private void ReqRegisterDevice(Recorder priorityDevice)
        {
            Recorder addDevice = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.NONE);
            addDevice = (Recorder)priorityDevice.Copy<BaseUnit>();

            RequestObj ReqObj = new RequestObj(REQ_TYPE.REGISTER_DEVICE, SUB_REQ_TYPE.REGISTER_RECORDER);
            ReqObj.m_lstData = new List<BaseObj>() { addDevice };
            ReqObj.m_nParam = 8204;

            configMan.RequestCall(ReqObj);
        }

        public void PopDeviceStatus(RequestObj ResObj)
        {
            Language CommonLanguage = Language.GetInstance();
            string strMsg = "";
            // Only REGISTER_DEVICE responses for recorders or cameras produce a popup; other
            // commands return with no effect.
            if (ResObj.m_nCommand == REQ_TYPE.REGISTER_DEVICE && (ResObj.m_nSubCommand == SUB_REQ_TYPE.REGISTER_RECORDER || ResObj.m_nSubCommand == SUB_REQ_TYPE.REGISTER_CAMERA)) {
                switch (ResObj.m_nResCode) {
                    // Success is shown in the same one-button warning popup as the error codes,
                    // with only the text differing.
                    case RES_CODE.NONE:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_REGISTERED");
                        } break;
                    case RES_CODE.ERR_DUPLICATED_DEVICE:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_DEVICE");
                        } break;
                    case RES_CODE.ERR_DUPLICATED_ADDRESS:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_ADDRESS");
                        } break;
                    case RES_CODE.ERR_DUPLICATED_MAC:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_MAC");
                        } break;
                    case RES_CODE.ERR_PASSWORD_UNMATCHED:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_POP_NOTMATCH_PW");
                        } break;
                    case RES_CODE.ERR_EMPTY_ID:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_CONFIRM_ID");
                        } break;
                    case RES_CODE.ERR_LOGIN_FAIL:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_ERR_LOGIN");
                        } break;
                    // Invoke runs the two-button dialog synchronously on mainThreadDispatcher;
                    // only a true result re-sends the registration. The early return skips the
                    // one-button popup for this code.
                    case RES_CODE.ERR_MISMATCH_SERVER_RELEASE_KEY:
                        mainThreadDispatcher.Invoke(new Action(() => {
                            var popup = new TwoBtnMessageViewModel();
                            popup.Message = CommonLanguage.GetText("IDS_CMS_MSG_INUSE_CONNECT");
                            popup.MessageType = IMAGE_TYPE.WARNING_ICON;
                            bool? isConfirmed = dialog.ShowDialog(this, popup);
                            if (!isConfirmed.Value)
                                return;

                            Recorder priorityDevice = (Recorder)ResObj.m_lstData[0];
                            ReqRegisterDevice(priorityDevice);
                        }));
                        return;
                    // Both permission codes share one message.
                    case RES_CODE.ERR_PERMISSION_DENIED:
                    case RES_CODE.ERR_NO_PERMISSION:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_ERR_PERMISSION");
                        } break;
                    case RES_CODE.ERR_MISMATCH_DEVICE_MODEL:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MODEL_MISMATCH");
                        } break;
                    case RES_CODE.ERR_OUT_OF_NET:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_ERR_NETWORK");
                        } break;
                    case RES_CODE.ERR_SERVER_OFF:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        } break;
                    case RES_CODE.ERR_CONNECTION_FAIL:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        } break;
                    case RES_CODE.ERR_LOGIN_USER_FULL:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_LOGIN_USER_FULL");
                        } break;
                    case RES_CODE.ERR_NO_REMAIN_RESOURCE:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_NO_RES");
                        } break;
                    case RES_CODE.ERR_INCOMPATIBLE_VERSION:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_ERR_VERSION_INCOMPATIBLE");
                        } break;
                    case RES_CODE.ERR_DDNS:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_ERR_DDNS");
                        } break;
                    case RES_CODE.ERR_DDNS_NO_RECORDER:
                        // Joins two translated strings with " - ".
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + " - " + CommonLanguage.GetText("IDS_CMS_SERVER");
                        break;
                    case RES_CODE.ERR_DUPLICATED_PORT:
                        {
                            // This text comes from TranslationManager, unlike the Language lookups
                            // used by the other cases.
                            strMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT");
                        } break;
                    case RES_CODE.ERR_INVALID_RANGE:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_INVALID_RANGE");
                        } break;
                    case RES_CODE.ERR_LOGIN_TIME_MISMATCH:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                            // Shows the generic connection-failure text and logs the specific code
                            // at level 4, so the two cases can be told apart in the log.
                            LogManager.OutputDebugString(4, this, "Res ERR_LOGIN_TIME_MISMATCH", SUB_LOG_TYPE.DEBUge);
                        } break;
                    case RES_CODE.ERR_3TIMES_LOGINFAIL:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_LOGIN_3TIMES");
                        } break;
                    case RES_CODE.ERR_RESERVED_OPERATION:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_ANOTHER_MG");
                        } break;
                    case RES_CODE.ERR_IF_MACADDR:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_ERR_MAC");
                        } break;
                    case RES_CODE.ERR_NOT_SUPPORT_PROTOCOL:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_NOTSUPPORT_PROTOCOL");
                        } break;
                    case RES_CODE.ERR_UNKNOWN:
                        {
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                            LogManager.OutputDebugString(4, this, "DeviceManualRegisterViewModel SetDeviceStatus : ResCode is ERR_UNKNOWN", SUB_LOG_TYPE.DEBUge);
                        } break;
                    default:
                        {
                            // Unlisted codes append the enum's ToString() directly to the message,
                            // with no separator, for example the name of the code.
                            strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + ResObj.m_nResCode.ToString();
                            LogManager.OutputDebugString(4, this, "DeviceManualRegisterViewModel : ResCode is not defineded. default ", SUB_LOG_TYPE.DEBUge);
                        } break;
                }

                // Unlike the release-key case, this popup is shown on whichever thread called
                // PopDeviceStatus.
                var popup = new OneBtnMessageViewModel();
                popup.Message = strMsg;
                popup.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, popup);
            }
        }

        public RelayCommand ClosePopupCommand {
            get {
                // Each read returns a new command bound to ClosePopupExecute, whose body is empty,
                // so running it changes no state.
                return new RelayCommand(ClosePopupExecute);
            }
        }

        private void ClosePopupExecute()
        {

        }
    }
}
