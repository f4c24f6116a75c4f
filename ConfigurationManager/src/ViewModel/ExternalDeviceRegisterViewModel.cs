/*
 * Runs the registration flow for an external device through one shared view model. StartService
 * subscribes to two messenger channels and creates a fresh connection info view model for an
 * NVR-type recorder with empty GUIDs and MAC entry enabled. The register command only asks for an
 * IP address over the messenger. The reply checks port, IP and MAC, fills in the recorder, sends
 * an ADD_UNIT request and restarts the service to reset the form. The result comes back on the
 * OnResponse channel, and PopDeviceStatus turns its code into a one-button dialog.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using CommonLib;
using CommonLib.Channels;
using LogLib;

namespace ConfigurationManager.ViewModel
{
    public class ExternalDeviceRegisterViewModel : ObservableObject
    {
        readonly IConfigurationMan configMan;
        readonly IMessengerService messenger;
        readonly IDialogService dialog;
        readonly Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Created on the first read of Instance, so every caller shares one view model and its
        /// messenger subscriptions.
        /// </summary>
        private static ExternalDeviceRegisterViewModel instance;
        public static ExternalDeviceRegisterViewModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ExternalDeviceRegisterViewModel();
                }
                return instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way in; services come from the application container,
        /// and the dispatcher captured belongs to whichever thread first reads Instance.
        /// </summary>
        private ExternalDeviceRegisterViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Must run before the register command is used, because it registers both handlers and
        /// creates the connection info view model that ResGetIPAddrForExRegister reads;
        /// IsMACEnabled is set afterwards so the MAC field starts editable.
        /// </summary>
        public void StartService()
        {       
            //WPF Messenger
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("ResGetIPAddrForExRegister", ResGetIPAddrForExRegister); 

            ExternalDeviceConnectionInfoViewModel = new ExternalDeviceConnectionInfoViewModel(new DeviceModel(new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.NVR)));
            ExternalDeviceConnectionInfoViewModel.IsMACEnabled = true;
        }

        /// <summary>
        /// Unsubscribes this object from the messenger, undoing the registrations made in
        /// StartService.
        /// </summary>
        public void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        ExternalDeviceConnectionInfoViewModel externalDeviceConnectionInfoViewModel;

        public ExternalDeviceConnectionInfoViewModel ExternalDeviceConnectionInfoViewModel
        {
            get { return externalDeviceConnectionInfoViewModel; }
            set
            {
                externalDeviceConnectionInfoViewModel = value;
                RaisePropertyChanged("ExternalDeviceConnectionInfoViewModel");
            }
        }

        /// <summary>
        /// Filters on the runtime type of the first item in m_lstData: anything but a Recorder is
        /// ignored, and PopDeviceStatus then filters again by command.
        /// </summary>
        void OnResponse(Message message)
        {
            RequestObj resObj = (RequestObj)message.Payload;
            Type resType = resObj.m_lstData[0].GetType();

            if (resType != typeof(CommonLib.Channels.Recorder))
            {
                return;
            }

            PopDeviceStatus(resObj);
        }

        public RelayCommand RegisterDeviceCommand
        {
            get
            {
                return new RelayCommand(RegisterDeviceExecute);
            }
        }

        /// <summary>
        /// Nothing is registered here; it only requests the IP address, and the work continues when
        /// the ResGetIPAddrForExRegister message arrives with that address as its payload.
        /// </summary>
        void RegisterDeviceExecute()
        {
            messenger.ReqGetIPAddrForExRegister("request");
        }

        void ResGetIPAddrForExRegister(Message message)
        {
            // The recorder sent is the BaseUnit of the form's DeviceModel, so whatever was edited
            // through the form is what gets registered.
            Recorder recorder2Reg = (Recorder)ExternalDeviceConnectionInfoViewModel.SelectedUnit.BaseUnit;
            // Checks run in the order port, IP, MAC, and the first failure shows a one-button
            // warning and returns with nothing sent; for example a port of 70000 or -1 fails
            // before the IP is looked at.
            string ipAddr = (string)message.Payload;

            //check port valid
            if (recorder2Reg.NetInfo.GetPort(ADDRESS_TYPE.NVR_PROFILE) < 0 || recorder2Reg.NetInfo.GetPort(ADDRESS_TYPE.NVR_PROFILE) > 65535)
            {
                OneBtnMessageViewModel om = new OneBtnMessageViewModel();
                om.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DEVICE_PORT");
                om.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, om);
                return;
            }

            if(!CMCommUtil.IsValidIP(ipAddr))
            {
                OneBtnMessageViewModel om = new OneBtnMessageViewModel();
                om.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR");
                om.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, om);
                return;
            }
            
            // The MAC comes from the DeviceModel's MACAll, the same value later copied into
            // NetInfo.
            if(!CMCommUtil.IsValidMAC(((DeviceModel)ExternalDeviceConnectionInfoViewModel.SelectedUnit).MACAll))
            {
                OneBtnMessageViewModel om = new OneBtnMessageViewModel();
                om.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_MAC_ADDR") + "\n" + TranslationManager.Instance.Translate("IDS_CMS_MAC_VALID");
                om.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, om);
                return;
            }

            // Fills in the record to send: the parent is the default management UID, both names
            // come from the model type, and the channel is marked as an external device.
            recorder2Reg.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            recorder2Reg.NetInfo.m_strModelName = recorder2Reg.NetInfo.m_strModelName;
            recorder2Reg.Name = recorder2Reg.NetInfo.m_strModelType;
            recorder2Reg.Name2 = recorder2Reg.Name;
            recorder2Reg.ChannelType = CHANNEL_TYPE.EXTERNAL_DEVICE;
            // One specific model type string selects one vendor name, and any other model type
            // gets the second.
            if (recorder2Reg.NetInfo.m_strModelType == "Sanyo DVR")
                recorder2Reg.NetInfo.m_strVendorName = "Sanyo";
            else
                recorder2Reg.NetInfo.m_strVendorName = "Quavilor";
            recorder2Reg.NetInfo.m_strMacAddress = ((DeviceModel)ExternalDeviceConnectionInfoViewModel.SelectedUnit).MACAll;
            recorder2Reg.NetInfo.SetAddress(ADDRESS_TYPE.NVR_PROFILE, ipAddr);
            // An address made of only three dots is replaced by an empty string before PeerAddress
            // is built.
            if (recorder2Reg.NetInfo.GetAddress(ADDRESS_TYPE.NVR_PROFILE) == "...")
                recorder2Reg.NetInfo.SetAddress(ADDRESS_TYPE.NVR_PROFILE, "");
            recorder2Reg.Extension = true;
            recorder2Reg.PeerAddress = recorder2Reg.NetInfo.GetAddress(ADDRESS_TYPE.NVR_PROFILE) + ":" + recorder2Reg.NetInfo.GetPort(ADDRESS_TYPE.NVR_PROFILE);
            configMan.RequestCall(REQ_TYPE.ADD_UNIT,
                                 SUB_REQ_TYPE.UNIT_REGISTER,
                                 new List<BaseObj>() { recorder2Reg });
            // Restarting resets the form, because the handlers are registered again and a fresh
            // connection info view model replaces the one just sent, so the next registration
            // starts from an empty recorder.
            StopService();
            StartService();

            messenger.ReqInitPAddrForRefresh("request");

        }

        /// <summary>
        /// Acts only on ADD_UNIT / UNIT_REGISTER results; any other result returns without a
        /// dialog. Every handled code, success included, goes into the same one-button warning
        /// dialog, except ERR_UNKNOWN, which is only logged.
        /// </summary>
        public void PopDeviceStatus(RequestObj ResObj)
        {
            Language lang = Language.GetInstance();
            string strRetCode = "";

            if (ResObj.m_nCommand == REQ_TYPE.ADD_UNIT &&
               (ResObj.m_nSubCommand == SUB_REQ_TYPE.UNIT_REGISTER))
            {
                switch (ResObj.m_nResCode)
                {
                    // Most texts come from Language, but ERR_CONFIRM_REG_PORT uses
                    // TranslationManager; the send, receive and login-time errors share the
                    // generic connection-failure text.
                    case RES_CODE.SUCCESS: strRetCode = lang.GetText("IDS_CMS_MSG_REGISTERED"); break;
                    case RES_CODE.ERR_DEVICE_DUP: strRetCode = lang.GetText("IDS_CMS_MSG_DUPLICATED_DEVICE"); break;
                    case RES_CODE.ERR_IP_DUP: strRetCode = lang.GetText("IDS_CMS_MSG_DUPLICATED_ADDRESS"); break;
                    case RES_CODE.ERR_MAC_DUP: strRetCode = lang.GetText("IDS_CMS_MSG_DUPLICATED_MAC"); break;
                    case RES_CODE.ERR_GLOBAL_PID_NOT_CORRECT: strRetCode = lang.GetText("IDS_CMS_POP_NOTMATCH_PW"); break;
                    case RES_CODE.ERR_CONNECT: strRetCode = lang.GetText("IDS_CMS_MSG_CONFIRM_ID"); break;
                    case RES_CODE.ERR_LOGIN_AUTHORITY_FAIL: strRetCode = lang.GetText("IDS_CMS_MSG_ERR_LOGIN"); break;
                    case RES_CODE.ERR_NOT_AUTHORIZED: 
                    case RES_CODE.ERR_LOGIN_PRIVILEGE_FAIL: strRetCode = lang.GetText("IDS_CMS_MSG_ERR_PERMISSION"); break;
                    case RES_CODE.ERR_BAD_STATUS: strRetCode = lang.GetText("IDS_CMS_MSG_ERR_NETWORK"); break;
                    case RES_CODE.ERR_SEND_FAIL: strRetCode = lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION"); break;
                    case RES_CODE.ERR_RECV_FAIL: strRetCode = lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION"); break;
                    case RES_CODE.ERR_DEVICE_FULL: strRetCode = lang.GetText("IDS_CMS_LOGIN_USER_FULL"); break;
                    case RES_CODE.ERR_NO_RESPONSE: strRetCode = lang.GetText("IDS_CMS_MSG_NO_RES"); break;
                    case RES_CODE.ERR_VERSION_INCOMPATIBLE: strRetCode = lang.GetText("IDS_CMS_ERR_VERSION_INCOMPATIBLE"); break;
                    case RES_CODE.ERR_DDNS: strRetCode = lang.GetText("IDS_CMS_ERR_DDNS"); break;
                    case RES_CODE.ERR_SVR_REG_CANCLE: strRetCode = lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + " - " + lang.GetText("IDS_CMS_SERVER"); break;
                    case RES_CODE.ERR_CONFIRM_REG_PORT: strRetCode = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT"); break;
                    case RES_CODE.ERR_LOGIN_TIME_MISMATCH: strRetCode = lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION"); LogManager.OutputDebugString(4, this, "Res ERR_LOGIN_TIME_MISMATCH"); break;
                    case RES_CODE.ERR_LOGIN_COUNT_FAIL: strRetCode = lang.GetText("IDS_CMS_MSG_FAIL_LOGIN_3TIMES"); break;
                    case RES_CODE.ERR_CLIENT_CONNCETION_ANOTHER_CMS: strRetCode = lang.GetText("IDS_CMS_ANOTHER_MG"); break;
                    case RES_CODE.ERR_NOTSUPPORT_PROTOCOL: strRetCode = lang.GetText("IDS_CMS_NOTSUPPORT_PROTOCOL"); break;
                    case RES_CODE.ERR_UNKNOWN: LogManager.OutputDebugString(4, this, "Res ERR_UNKNOWN"); return;
                    // A code not listed has its ToString text appended straight after the
                    // connection-failure text, with no separator.
                    default: strRetCode = lang.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + ResObj.m_nResCode.ToString(); break;
                }

                OneBtnMessageViewModel om = new OneBtnMessageViewModel();
                om.Message = strRetCode;
                om.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, om);
                return;
            }
        }
    }
}
