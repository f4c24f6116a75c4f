/*
 * Backs the device connection page: it lists selectable device models, works out which address
 * types, protocols and input fields each model allows, and sends connect, disconnect and
 * multi-password requests. The constructor uses IsParentMS to choose where model data comes from:
 * the parent media server's vendor list, or vendor keys in the registry under HKEY_LOCAL_MACHINE.
 * Selecting a model fills AddressTypes with the parallel valueNames and valueData lists. Selecting
 * an address type then scans tags in the matching valueData entry to show, hide or prefill the
 * port, MAC, URL and DDNS fields. Most edits go straight into the DeviceModel behind SelectedUnit,
 * and a 45-second timer clears the shared loading flag after a connect or disconnect request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Infrastructure;
using Unity;
using ConfigurationManager.View;
using System.Runtime.InteropServices;
using ConfigurationManager.Interface;
using System.Timers;
using CommonLib;
using CommonLib.Control;
using ConfigurationManager.Model;
using CommonLib.Channels;
using Microsoft.Win32;

namespace ConfigurationManager.ViewModel
{
    public class DeviceConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        /// <summary>
        /// Resolved from the application container in the constructor and used for parent checks,
        /// media server vendor lists, unit lookups and the requests the commands send.
        /// </summary>
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        /// <summary>
        /// Limits how long the loading state lasts after a connect or disconnect request; both
        /// commands start it and its own Elapsed handler stops it.
        /// </summary>
        public Timer m_DeviceConnectTimer;

        /// <summary>
        /// True when the unit already has a UID, meaning an existing device is being edited;
        /// SetControls then keeps the stored ports instead of overwriting them from registry or
        /// vendor data.
        /// </summary>
        private bool isModifyPage = false;

        /// <summary>
        /// Timer interval in milliseconds: 45000 ms is 45 seconds.
        /// </summary>
        const int DEV_CONNECT_LIMIT = 45000;

        //Custom Info
        private bool isParentMS = false;
        /// <summary>
        /// Vendor list from the parent media server, filled by SetModelNamesFromMS and searched by
        /// the FromMS methods; it stays null when model names come from the registry.
        /// </summary>
        private MsVendor[] lstVendor = null;
        /// <summary>
        /// Combo items for the model selector; their text uses "Fensafen" where registry and vendor
        /// data use "Quavilor", so every lookup converts one spelling into the other.
        /// </summary>
        private List<ComboBoxItem> modelNames = null;
        protected List<string> addressTypes = new List<string>();
        /// <summary>
        /// valueNames and valueData run parallel to addressTypes: entry i of valueData holds the
        /// registry value or vendor field for address type i, and SetControls scans that text for
        /// field tags.
        /// </summary>
        protected List<string> valueNames = new List<string>();
        protected List<string> valueData = new List<string>();
        /// <summary>
        /// Index into AddressTypes and valueData for the current address type; it changes only when
        /// the chosen label is found in AddressTypes.
        /// </summary>
        private int selectedAddressTypeIdx = 0;
        /// <summary>
        /// Visibility and enabled flags for the page's controls; these defaults hold until
        /// SetControls, InitControlsForModifyPage or the protocol methods recompute them.
        /// </summary>
        protected bool isProtocolVisible = true;
        protected bool isIPVisible = true;
        protected bool isURLVisible = false;
        protected bool isMACEnabled = false;
        protected bool isMACVisible = true;
        protected bool isDevicePortVisible = true;
        protected bool isDevicePortEnabled = false;
        protected bool isHttpPortTextBlockVisible = true;
        protected bool isHttpPortVisible = false;
        protected bool isSpinHttpPortVisible = false;
        protected bool isDDNSIDVisible = false;
        protected bool isSunapiMediaProtocolVisible = false; 

        private SystemSettingInfoModel msSystemSettingInfo = null;
        /// <summary>
        /// Root of the vendor tree under HKEY_LOCAL_MACHINE: one subkey per vendor, each with one
        /// subkey per model whose values give the address types, SUNAPI support, Device ID and
        /// Setup Type read below.
        /// </summary>
        private readonly string regVendorKeyPath = @"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor";

        private bool isRsConfigurable = true;
        private bool isVisibleConnect = true;

        /// <summary>
        /// Builds page state in a fixed order: services and timer, parent checks, model list, then
        /// model and finally address type. The model must be set before the address type, because
        /// the SelectedModel setter fills AddressTypes and valueData, and SetControls (run by the
        /// SelectedAddressType setter) indexes valueData.
        /// </summary>
        public DeviceConnectionInfoViewModel(UnitModel selectedUnit)
            : base(new DeviceModel(selectedUnit.BaseUnit))
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            // Clears any password the DeviceModel held, so the page starts with an empty password
            // field.
            Password = "";

            // System.Timers.Timer raises Elapsed on a thread-pool thread and restarts by default;
            // the handler stops it, so each Start yields one timeout.
            m_DeviceConnectTimer = new Timer();
            m_DeviceConnectTimer.Interval = DEV_CONNECT_LIMIT;
            m_DeviceConnectTimer.Elapsed += new ElapsedEventHandler(ElapseTimeLimitForDeviceConnectRequest);

            // Both flags are read from the parent unit before the model list is built, because
            // IsParentMS decides where the model names come from.
            IsParentMS = configMan.IsParentMediaServer(SelectedUnit.ParentUuid);
            IsRsConfigurable = configMan.IsParentRecordingServerConfigurable(SelectedUnit.ParentUuid);

            // Second DeviceModel over the same base unit, used to read the stored model, address
            // type and protocol before the setters below change them.
            DeviceModel selDev = new DeviceModel(selectedUnit.BaseUnit);
            // An empty UID marks a new device; any other UID means an existing one is being
            // edited.
            IsModifyPage = (selDev.UID != Guid.Empty) ? true : false;
            string model = selDev.Model;
            CONNECT_TYPE addressType = selDev.AddressType;

            valueNames = new List<string>();
            valueData = new List<string>();
            // Set when the media server returns no object list or no vendors; the constructor then
            // stops before selecting a model, leaving address types and controls at their
            // defaults.
            bool isNoSupportRecDevice = false;
            if (IsParentMS)
                isNoSupportRecDevice = SetModelNamesFromMS();
            else
				SetModelNamesFromRegistry();

            if (isNoSupportRecDevice)
                return;

            // A new device has no model yet, so the first entry of the model list is taken; this
            // needs ModelNames to hold at least one item.
            if (model == string.Empty)
            {
                model = ModelNames[0].Content.ToString();
                selDev.Model = model;
            }

            // A stored NONE address type is treated as IP; the local addressType stays NONE and
            // the label mapping below also turns it into "IP".
            if (addressType == CONNECT_TYPE.NONE)
            {
                selDev.AddressType = CONNECT_TYPE.IP;
            }
            // The SelectedModel setter below resets this flag first and recomputes it from the
            // protocol settings.
            if (selDev.ProtocolType == DEVICE_PROTOCOL_TYPE.SUNAPI)
                IsSunapiMediaProtocolVisible = true;
            // A fresh item carrying the model text is passed in; the getter later finds the
            // matching ModelNames item by comparing text, so the item itself need not come from
            // the list.
            ComboBoxItem selectedItem = new ComboBoxItem();
            selectedItem.Content = model;
            SelectedModel = selectedItem;
            // Maps the stored CONNECT_TYPE back to its label, with NONE and unlisted types falling
            // back to "IP". Setting it runs SetControls for this type, replacing the first-type
            // default that the SelectedModel setter chose.
            SelectedAddressType = (addressType == CONNECT_TYPE.IP) ? "IP" : (addressType == CONNECT_TYPE.DDNS) ? "Quavilor DDNS" : (addressType == CONNECT_TYPE.URL) ? "URL" : (addressType == CONNECT_TYPE.DALBEREX) ? "Fensafen DDNS" : (addressType == CONNECT_TYPE.S1_DDNS) ? "S1 DDNS" : "IP";
        }

        #region Properties
        public bool IsModifyPage 
        {
            get { return isModifyPage; }
            set { isModifyPage = value; }
        }

        public bool IsRsConfigurable
        {
            get { return isRsConfigurable; }
            set
            {
                isRsConfigurable = value;
                this.RaisePropertyChanged("IsRsConfigurable");
            }
        }

        //Custom Info
        /// <summary>
        /// To show the device adding page when parent server is MS.
        /// </summary>
        public bool IsParentMS
        {
            get { return isParentMS; }
            set 
            { 
                isParentMS = value;
                this.RaisePropertyChanged("IsParentMS");
            }
        }

        /// <summary>
        /// It indicates the list of the vendor that is available for seletion by user.
        /// </summary>
        public MsVendor[] LstMSVendor
        {
            get { return lstVendor; }
            set
            {
                lstVendor = value;
                this.RaisePropertyChanged("LstMSVendor");
            }
        }

        /// <summary>
        /// Indicate model names for device
        /// </summary>
        public List<ComboBoxItem> ModelNames
        {
            get { return modelNames; }
            set
            {
                modelNames = value;
                this.RaisePropertyChanged("ModelNames");
            }
        }

        /// <summary>
        ///  It indicate password for device
        /// </summary>
        public string Password
        {
            // Reads and writes the DeviceModel directly, so the view model keeps no separate copy
            // of the password.
            get { return ((DeviceModel)SelectedUnit).Password; }
            set
            {
                ((DeviceModel)SelectedUnit).Password = value;
                this.RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// First of the three additional passwords that ReqCheckMultiPasswordExecute encrypts and
        /// sends; it is stored on the DeviceModel like Password.
        /// </summary>
        public string Password1
        {
            get { return ((DeviceModel)SelectedUnit).AdditionalPassword1; }
            set
            {
                ((DeviceModel)SelectedUnit).AdditionalPassword1 = value;
                this.RaisePropertyChanged("Password");
            }
        }

        public string Password2
        {
            get { return ((DeviceModel)SelectedUnit).AdditionalPassword2; }
            set
            {
                ((DeviceModel)SelectedUnit).AdditionalPassword2 = value;
                this.RaisePropertyChanged("Password");
            }
        }
        public string Password3
        {
            get { return ((DeviceModel)SelectedUnit).AdditionalPassword3; }
            set
            {
                ((DeviceModel)SelectedUnit).AdditionalPassword3 = value;
                this.RaisePropertyChanged("Password");
            }
        }

        /// <summary>
        /// It indicate address types for device
        /// </summary>
        public List<string> AddressTypes
        {
            get { return addressTypes; }
            set
            {
                addressTypes = value;
                this.RaisePropertyChanged("AddressTypes");
            }
        }

        /// <summary>
        /// The registry-based address type method clears and refills this list in place instead of
        /// assigning a new one.
        /// </summary>
        public List<string> ValueNames
        {
            get { return valueNames; }
            set
            {
                valueNames = value;
                this.RaisePropertyChanged("ValueNames");
            }
        }

        public List<string> ValueData
        {
            get { return valueData; }
            set
            {
                valueData = value;
                this.RaisePropertyChanged("ValueData");
            }
        }

        /// <summary>
        /// It indicate an item to select an appropriate model name for device
        /// </summary>
        public ComboBoxItem SelectedModel
        {
            get
            {
                ComboBoxItem selItem = null;
                // Returns null until a model list has been loaded.
                if (modelNames == null) return selItem;
                foreach (ComboBoxItem item in ModelNames)
                {
                    // The stored model uses the registry spelling, while the combo items show it
                    // with "Quavilor" replaced by "Fensafen". The same replacement is applied here
                    // so the two can be matched. The result is null when no item matches.
                    if (item.Content.ToString() == ((DeviceModel)selectedUnit).Model.Replace("Quavilor", "Fensafen"))
                    {
                        selItem = item;
                        break;
                    }
                }
                return selItem;
            }
            // Order matters: the model text is stored first, then address types, protocol and
            // recorder type are recomputed from it. Last, the first address type is selected so
            // SetControls runs against the fresh valueData.
            set
            {
                IsSunapiMediaProtocolVisible = false;
                ComboBoxItem selItem = value;
                string modelType = selItem.Content.ToString();
                // For a name containing "Combo", the first 38 characters are dropped, and only the
                // rest is stored and used for lookups.
                if (modelType.Contains("Combo")) modelType = modelType.Remove(0, 38);
                ((DeviceModel)selectedUnit).Model = modelType;

                if (IsParentMS)
                {
                    // Media server vendor names use the "Quavilor" spelling, so the display
                    // spelling is converted back before matching.
                    InitializeAddressTypesByModelTypeFromMS(modelType.Replace("Fensafen", "Quavilor"));
                    InitializeProtocolTypeFromMS(modelType);
                }
                else
                {
                    // A model whose registry key lacks a "SUNAPI" value is forced to SVNP.
                    // Assigning SelectedProtocolIdx runs that whole setter, which already fills
                    // the address types, and the branch below then fills them again for the same
                    // model.
                    bool CheckSupportSunapiResult = CheckSupportSunapi(modelType.Replace("Fensafen", "Quavilor"));
                    if (CheckSupportSunapiResult == false) { SelectedProtocolIdx = 1; }

                    if (SelectedProtocolIdx == 1)
                    {
                        InitializeAddressTypesByModelType(modelType.Replace("Fensafen", "Quavilor"));
                    }
                    else if (SelectedProtocolIdx == 0)
                    {
                        // When SUNAPI is selected, the address types come from the shared
                        // "Quavilor SUNAPI" entry instead of the model's own entry.
                        InitializeAddressTypesByModelType("Quavilor SUNAPI");
                    }
                    InitializeProtocolType(modelType);

                    // Only the registry path sets the recorder type; a "Device ID" of 14 under the
                    // model key makes it XMEYE.
                    InitializeRecorderTypeByModelType(modelType);

                }
 
                // Selecting the first address type runs SetControls; with no address types, the
                // previous selection and control states stay as they were.
                if (AddressTypes.Count > 0) SelectedAddressType = AddressTypes[0];

                // IsIDEnabled and IsONVIF depend on the model, so bindings are told to re-read
                // them.
                this.RaisePropertyChanged("SelectedModel");
                this.RaisePropertyChanged("IsIDEnabled");
                this.RaisePropertyChanged("IsONVIF"); 
            }
        }

        /// <summary>
        /// Check the modification page that user modifys the device already registered.
        /// </summary>
        public bool CanChangeModel
        {
            // Only a new device, whose UID is still empty, may change its model.
            get { return (SelectedUnit.UID == Guid.Empty); }
        }

        /// <summary>
        /// It indicates the protocol selected for the device (0: SUNAPI, 1: SVNP).
        /// </summary>
        public int SelectedProtocolIdx
        {
            // Any protocol other than SUNAPI, including an unset one, reads as SVNP (index 1).
            get
            {
                if (((DeviceModel)SelectedUnit).ProtocolType == DEVICE_PROTOCOL_TYPE.SVNP)
                    return 1;   // SVNP
                else if (((DeviceModel)SelectedUnit).ProtocolType == DEVICE_PROTOCOL_TYPE.SUNAPI)
                    return 0;   // SUNAPI
                else
                    return 1;   // SVNP
            }
            // Both branches read the model back through the SelectedModel getter, which needs the
            // stored model text to match a ModelNames item. SUNAPI takes its address types from
            // the shared "Quavilor SUNAPI" entry, and SVNP takes them from the model's own entry.
            // Values other than 0 and 1 change neither the protocol nor the address types, but the
            // first address type is still reselected.
            set
            {
                IsSunapiMediaProtocolVisible = false;
                if (IsParentMS)
                {
                    string modelType = SelectedModel.Content.ToString();
                    if (modelType.Contains("Combo")) modelType = modelType.Remove(0, 38);
                    ((DeviceModel)selectedUnit).Model = modelType;

                    if (value == 1)
                    {
                        ((DeviceModel)SelectedUnit).ProtocolType = DEVICE_PROTOCOL_TYPE.SVNP;
                        InitializeAddressTypesByModelTypeFromMS(modelType.Replace("Fensafen", "Quavilor"));
                    }
                    else if (value == 0)
                    {
                        ((DeviceModel)SelectedUnit).ProtocolType = DEVICE_PROTOCOL_TYPE.SUNAPI;
                        InitializeAddressTypesByModelTypeFromMS("Quavilor SUNAPI");
                        IsSunapiMediaProtocolVisible = true;
                    }
                    if (AddressTypes.Count > 0) SelectedAddressType = AddressTypes[0];
                }
                else 
                {
                    string modelType = SelectedModel.Content.ToString();
                    if (modelType.Contains("Combo")) modelType = modelType.Remove(0, 38);
                    ((DeviceModel)selectedUnit).Model = modelType;

                    if (value == 1)
                    {
                        ((DeviceModel)SelectedUnit).ProtocolType = DEVICE_PROTOCOL_TYPE.SVNP;
                        InitializeAddressTypesByModelType(modelType.Replace("Fensafen", "Quavilor"));
                    }
                    else if (value == 0)
                    {
                        ((DeviceModel)SelectedUnit).ProtocolType = DEVICE_PROTOCOL_TYPE.SUNAPI;
                        InitializeAddressTypesByModelType("Quavilor SUNAPI");
                        IsSunapiMediaProtocolVisible = true;
                    }
                    if (AddressTypes.Count > 0) SelectedAddressType = AddressTypes[0];
                }                
                
                this.RaisePropertyChanged("SelectedProtocolIdx");
                this.RaisePropertyChanged("IsIDEnabled");
            }
        }
        /// <summary>
        /// It indicate address type for device
        /// </summary>
        public string SelectedAddressType
        {
            get
            {
                // Label mapping: DDNS shows as "Quavilor DDNS" and DALBEREX as "Fensafen DDNS";
                // NONE and unlisted types show as "IP".
                return ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.IP ? "IP" : ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.DDNS ? "Quavilor DDNS" : ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.URL ? "URL" : ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.DALBEREX ? "Fensafen DDNS" : ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.S1_DDNS ? "S1 DDNS" : "IP";
            }
            set
            {
                ((DeviceModel)SelectedUnit).AddressType = ((value == "IP") ? CONNECT_TYPE.IP : (value == "Fensafen DDNS") ? CONNECT_TYPE.DALBEREX : (value == "S1 DDNS") ? CONNECT_TYPE.S1_DDNS : (value == "Quavilor DDNS") ? CONNECT_TYPE.DDNS : (value == "URL") ? CONNECT_TYPE.URL : CONNECT_TYPE.IP);
                int idx = AddressTypes.FindIndex(t => t.Equals(value));
                if (idx != -1) SelectedAddressTypeIdx = idx;
                
                // InitControlsForModifyPage runs after SetControls, so for an existing device its
                // choices override the ones taken from valueData. For example, with "IP" on the
                // modify page the MAC field is shown even when valueData holds "DISABLE MAC",
                // though it stays disabled.
                SetControls();
                InitControlsForModifyPage();

                this.RaisePropertyChanged("SelectedAddressType");
            }
        }

        /// <summary>
        /// It indicate the index of the selected address type
        /// </summary>
        public int SelectedAddressTypeIdx
        {
            get
            {
                return selectedAddressTypeIdx;
            }
            set
            {
                // -1, the FindIndex miss value, is ignored, and the previous index is kept.
                if (value == -1) return;
                selectedAddressTypeIdx = value;
                this.RaisePropertyChanged("SelectedAddressTypeIdx");
            }
        }
        /// <summary>
        /// It indicate whether protocol combo box shows or not.
        /// </summary>
        public bool IsProtocolVisible
        {
            get { return isProtocolVisible; }
            set
            {
                isProtocolVisible = value;
                this.RaisePropertyChanged("IsProtocolVisible");
            }
        }
        
        /// <summary>
        /// It indicate whether IP combo box shows or not.
        /// </summary>
        public bool IsIPVisible
        {
            get { return isIPVisible; }
            set
            {
                isIPVisible = value;
                this.RaisePropertyChanged("IsIPVisible");
            }
        }

        /// <summary>
        /// It indicate whether URL shows or not.
        /// </summary>
        public bool IsURLVisible
        {
            get { return isURLVisible; }
            set
            {
                isURLVisible = value;
                this.RaisePropertyChanged("IsURLVisible");
            }
        }

        /// <summary>
        /// It indicate whether MAC text box enables or not.
        /// </summary>
        public bool IsMACEnabled
        {
            get{ return isMACEnabled;}
            set
            {
                isMACEnabled = value;
                this.RaisePropertyChanged("IsMACEnabled");
            }
        }

        /// <summary>
        /// It indicate whether MAC text box shows or not.
        /// </summary>
        public bool IsMACVisible
        {
            get { return isMACVisible; }
            set
            {
                isMACVisible = value;
                this.RaisePropertyChanged("IsMACVisible");
            }
        }

        /// <summary>
        /// It indicate whether device port text box shows or not.
        /// </summary>
        public bool IsDevicePortVisible
        {
            get { return isDevicePortVisible; }
            set
            {
                isDevicePortVisible = value;
                this.RaisePropertyChanged("IsDevicePortVisible");
            }
        }

        /// <summary>
        /// It indicate whether device port text box enables or not.
        /// </summary>
        public bool IsDevicePortEnabled
        {
            get { return isDevicePortEnabled; }
            set
            {
                isDevicePortEnabled = value;
                this.RaisePropertyChanged("IsDevicePortEnabled");
            }
        }

        /// <summary>
        /// It indicate whether HTTP PORT text block shows or not.
        /// </summary>
        public bool IsHttpPortTextBlockVisible
        {
            get { return isHttpPortTextBlockVisible; }
            set
            {
                isHttpPortTextBlockVisible = value;
                this.RaisePropertyChanged("IsHttpPortTextBlockVisible");
            }
        }

        /// <summary>
        /// It indicate whether HTTP PORT text box shows or not.
        /// </summary>
        public bool IsHttpPortVisible
        {
            get { return isHttpPortVisible; }
            set
            {
                isHttpPortVisible = value;
                this.RaisePropertyChanged("IsHttpPortVisible");
            }
        }

        /// <summary>
        /// It indicate whether HTTP PORT spin box shows or not.
        /// </summary>
        public bool IsSpinHttpPortVisible
        {
            get { return isSpinHttpPortVisible; }
            set
            {
                isSpinHttpPortVisible = value;
                this.RaisePropertyChanged("IsSpinHttpPortVisible");
            }
        }

        /// <summary>
        /// It indicate whether DDNS ID shows or not.
        /// </summary>
        public bool IsDDNSIDVisible
        {
            get { return isDDNSIDVisible; }
            set
            {
                isDDNSIDVisible = value;
                this.RaisePropertyChanged("IsDDNSIDVisible");
            }
        }

        /// <summary>
        /// The model and protocol setters reset this to false and set it again only when SUNAPI
        /// applies to the current selection.
        /// </summary>
        public bool IsSunapiMediaProtocolVisible
        {
            get { return isSunapiMediaProtocolVisible; }
            set
            {
                isSunapiMediaProtocolVisible = value;
                this.RaisePropertyChanged("IsSunapiMediaProtocolVisible");
            }
        }

        public int SelectedSunapiMediaProtocolIdx
        {
            get
            {
                // Selector order is 0 TCP, 1 UDP, 2 UDP_MC, 3 HTTP; any other stored type reads as
                // 0.
                if (((DeviceModel)SelectedUnit).SunapiMediaProtocolType == MEDIA_PROTOCOL_TYPE.TCP) return 0;
                else if (((DeviceModel)SelectedUnit).SunapiMediaProtocolType == MEDIA_PROTOCOL_TYPE.UDP) return 1;
                else if (((DeviceModel)SelectedUnit).SunapiMediaProtocolType == MEDIA_PROTOCOL_TYPE.UDP_MC) return 2;
                else if (((DeviceModel)SelectedUnit).SunapiMediaProtocolType == MEDIA_PROTOCOL_TYPE.HTTP) return 3;
                else return 0;
            }
            set
            {
                // Indices outside 0 to 3 leave the stored type unchanged, but the change is still
                // raised.
                if (value == 0)
                    ((DeviceModel)SelectedUnit).SunapiMediaProtocolType = MEDIA_PROTOCOL_TYPE.TCP;
                else if (value == 1)
                    ((DeviceModel)SelectedUnit).SunapiMediaProtocolType = MEDIA_PROTOCOL_TYPE.UDP;
                else if (value == 2)
                    ((DeviceModel)SelectedUnit).SunapiMediaProtocolType = MEDIA_PROTOCOL_TYPE.UDP_MC;
                else if (value == 3)
                    ((DeviceModel)SelectedUnit).SunapiMediaProtocolType = MEDIA_PROTOCOL_TYPE.HTTP;

                this.RaisePropertyChanged("SelectedSunapiMediaProtocolIdx");            
            }
        }

        /// <summary>
        /// It indicate whether device ID shows or not.
        /// </summary>
        public bool IsIDEnabled
        {
            get
            {
                // SSM-RS00, RS10, RS20 and RS30 models have no editable ID unless the license
                // feature is DS_ONPREMISE. The getter also clears the stored ID whenever it
                // returns false, so simply reading it for one of those models empties the ID.
                bool ret = (((DeviceModel)SelectedUnit).Model == "SSM-RS00") || (((DeviceModel)SelectedUnit).Model == "SSM-RS10") || (((DeviceModel)SelectedUnit).Model == "SSM-RS20") || (((DeviceModel)SelectedUnit).Model == "SSM-RS30") ? false : true;
                if (LicenseHandler.GetLicenseFeatureID() == LICENSE_FEATURE_ID.DS_ONPREMISE) ret = true;
                if (!ret) ((DeviceModel)SelectedUnit).ID = "";
                return ret;
            }
        }

        public int SpinHTTPortValue
        {
            get
            {
                // An empty port or one below 80 shows as 80; text that is not a number makes
                // Convert.ToInt32 throw FormatException.
                if (((DeviceModel)selectedUnit).HTTPPort == "" || Convert.ToInt32(((DeviceModel)selectedUnit).HTTPPort) < 80)
                    return 80;
                else
                    return Convert.ToInt32(((DeviceModel)selectedUnit).HTTPPort);
            }
            set
            {
                // Each HTTP port value also sets the device port. 86 becomes HTTP 10000 with
                // device port 10001, and 9994 or 80 become HTTP 80 with device port 60001. Any
                // other value gets the next number, so 8080 gives device port 8081.
                if (value == 86)
                {
                    value = 10000;
                    ((DeviceModel)selectedUnit).DevicePort = "10001";
                }
                else if (value == 9994 || value == 80)
                {
                    value = 80;
                    ((DeviceModel)selectedUnit).DevicePort = "60001";
                }
                else
                {
                    ((DeviceModel)selectedUnit).DevicePort = (value + 1).ToString();
                }

                ((DeviceModel)selectedUnit).HTTPPort = value.ToString();


                this.RaisePropertyChanged("SpinHTTPortValue");
            }
        }
        
        public bool IsConnectDevice
        {
            get
            {
                // True while the CONNECTED bit is clear in the unit's status flags;
                // IsDisConnectDevice is its exact opposite. The setters of both ignore their value
                // and only raise a change, which makes bindings re-read the status.
                return !(((Int64)selectedUnit.STATUS & (Int64)NODE_STATUS.CONNECTED) == (Int64)NODE_STATUS.CONNECTED);
            }
            set
            {
                this.RaisePropertyChanged("IsConnectDevice");
            }
        }

        public bool IsDisConnectDevice
        {
            get
            {
                return (((Int64)selectedUnit.STATUS & (Int64)NODE_STATUS.CONNECTED) == (Int64)NODE_STATUS.CONNECTED);
            }
            set
            {
                this.RaisePropertyChanged("IsDisConnectDevice");
            }
        }

        public bool IsVisibleConnect
        {
            get { return isVisibleConnect; }
            set
            {
                isVisibleConnect = value;
                this.RaisePropertyChanged("IsVisibleConnect");
            }
        }

        public bool IsDoLoading
        {
            // Loading state lives on the DeviceRegistrationViewModel singleton, so this flag is
            // shared with that view model rather than kept per page.
            get { return DeviceRegistrationViewModel.Instance.IsDoLoading; }
            set {
                DeviceRegistrationViewModel.Instance.IsDoLoading = value;
                RaisePropertyChanged("IsDoLoading"); }
        }
        #endregion Properties

        #region CustomCode
        public SystemSettingInfoModel MSSystemSettingInfo 
        {
            get { return msSystemSettingInfo; }
            set
            {
                msSystemSettingInfo = value;
                this.RaisePropertyChanged("MSSystemSettingInfo");
            }
        }

        /// <summary>
        /// it check whether parent server is MS
        /// </summary>
        public bool IsParentMediaServer
        {
            get
            {
                // Looks up the parent again on each read; the parent counts only when it is a
                // Recorder whose type is XMEYE. The connect commands use this to decide whether
                // the unit is handled as a Camera or as a Recorder.
                IConfigurationMan configMan = App.GetContainer().Resolve<IConfigurationMan>();
                var parent = configMan.GetUnitWithUID(SelectedUnit.ParentUuid);
                if (parent != null && parent.GetType() == typeof(Recorder))
                    return ((Recorder)parent).RecorderType == RECORDER_TYPE.XMEYE;                    
                return false;                    
            }
        }

        public bool IsMediaServer
        {
            // Casts the base unit to Recorder, so this applies only to recorder units.
            get { return ((Recorder)SelectedUnit.BaseUnit).RecorderType == RECORDER_TYPE.XMEYE; }
        }

        public bool IsONVIF
        {
            get {
                // ONVIF is recognised by the exact display text "ONVIF" of the selected model;
                // writes to this property have no effect.
                if (SelectedModel == null) return false;
                return SelectedModel.Content.ToString() == "ONVIF"; 
            }
            set
            { 
            }
        }

        public int ONVIFCameraProtocolType
        {
            get
            {
                // The selector index is the stored media protocol value minus one, and the setter
                // adds the one back; for example, index 0 stores the enum value 1. For models that
                // are not ONVIF, the index reads 0 and writes are ignored.
                if (IsONVIF)
                    return (int)((Recorder)SelectedUnit.BaseUnit).NetInfo.m_nMedProtocolType - 1;
                else
                    return 0; 
            }
            set
            {
                if (IsONVIF)
                    ((Recorder)SelectedUnit.BaseUnit).NetInfo.m_nMedProtocolType = (MEDIA_PROTOCOL_TYPE)value + 1;
            }
        }

        /// <summary>
        /// To set the model names registered in registry.
        /// </summary>
        public void SetModelNamesFromRegistry()
        {
            // Opens the vendor tree read-only; when it is missing, ModelNames is left as it was,
            // which is null on a new page.
            RegistryKey vendor = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (vendor == null) return;

            List<string> keyNames = vendor.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> nModelNames = new List<ComboBoxItem>();
            foreach (string key in keyNames)
            {
                // The "Quavilor" vendor goes first with its own ordering and display renaming.
                // Other vendors are added only under an OEM license and keep their raw names.
                if (key != "Quavilor") continue;
                
                RegistryKey vendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + @"\" + key, false);
                if (vendorKey != null)
                {
                    List<string> modelList = vendorKey.GetSubKeyNames().ToList<string>();

                    SortDeviceModel(modelList);
                    vendorKey.Close();

                    foreach (string model in modelList)
                    {
                        // The shared "Quavilor SUNAPI" entry holds address data for the SUNAPI
                        // protocol and is not itself a selectable model.
                        if (model == "Quavilor SUNAPI") continue;

                        ComboBoxItem modelItem = new ComboBoxItem();
                        modelItem.Content = model.Replace("Quavilor", "Fensafen");
                        nModelNames.Add(modelItem);
                    }
                }
            }

            // Without an OEM license only "Quavilor" models are listed. With one, each other
            // vendor's models follow in the order GetSubKeyNames returns them, unsorted and with
            // their registry names unchanged.
            if (LicenseHandler.CheckActivation(LICENSE_CAP.OEM) == true)
            {
                foreach (string key in keyNames)
                {
                    if (key == "Quavilor") continue;

                    RegistryKey vendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + @"\" + key, false);
                    if (vendorKey != null)
                    {
                        List<string> modelList = vendorKey.GetSubKeyNames().ToList<string>();
                        vendorKey.Close();

                        foreach (string model in modelList)
                        {
                            ComboBoxItem modelItem = new ComboBoxItem();
                            modelItem.Content = model;
                            nModelNames.Add(modelItem);
                        }
                    }
                }
            }

            // Assigning through the property raises the change so the combo box reloads its items.
            ModelNames = nModelNames;
        }

        /// <summary>
        /// This moves each listed model that is present to the front. Because each one is inserted
        /// at index 0, the result follows the reverse of this list: "Quavilor DVR" comes first and
        /// "SSM-RS40" comes last among them.
        /// </summary>
        private void SortDeviceModel(List<string> lstModel)
        {
            List<string> sortModelName = new List<string>()
            { 
                "SSM-RS40", "SSM-RS30", "SSM-RS20", "SSM-RS10", "SSM-RS00", "Quavilor Network Camera/Encoder", "Quavilor NVR", "Quavilor DVR"
            };

            // Models missing from this list keep their order behind the moved ones. Example:
            // ["A","Quavilor NVR","SSM-RS00","B"] first becomes ["SSM-RS00","A","Quavilor
            // NVR","B"], then ["Quavilor NVR","SSM-RS00","A","B"].
            foreach (string modelName in sortModelName)
            {
                int index = lstModel.IndexOf(modelName);
                if (index != -1)
                {
                    lstModel.RemoveAt(index);
                    lstModel.Insert(0, modelName);
                }
            }
        }

        public bool SetModelNamesFromMS()
        {
            // Only the first object list and its vendors are used. Returning true means there is
            // nothing to list, and the constructor then stops before choosing a model.
            List<ObjectList> lstObject = configMan.GetMSObjectList((SelectedUnit).ParentUuid);
            if (lstObject.Count == 0)
                return true;

            ObjectList objList = lstObject[0];
            if (objList.MsVendor == null) return true;

            LstMSVendor = objList.MsVendor;

            List<ComboBoxItem> nModelNames = new List<ComboBoxItem>();

            bool isRS00 = false;
            // The ONVIF entry is left out when the unit selected in DeviceRegistrationViewModel is
            // a Recorder whose model name is SSM-RS00.
            if (DeviceRegistrationViewModel.Instance.SelectedUnit.BaseUnit.GetType() == typeof(Recorder) && ((Recorder)DeviceRegistrationViewModel.Instance.SelectedUnit.BaseUnit).NetInfo.m_strModelName == "SSM-RS00") 
                isRS00 = true;

            foreach (MsVendor vendor in LstMSVendor)
            {
                if(isRS00 && vendor.DeviceName == "ONVIF" )
                    continue;
                // The shared "Quavilor SUNAPI" entry supplies address data for the SUNAPI protocol
                // only, so it is not offered as a model.
                if (vendor.DeviceName == "Quavilor SUNAPI")
                    continue;
                ComboBoxItem modelItem = new ComboBoxItem();
                modelItem.Content = vendor.DeviceName.Replace("Quavilor", "Fensafen");
                nModelNames.Add(modelItem);
            }

            ModelNames = nModelNames;
            return false;
        }

        /// <summary>
        /// Disables the four listed models when isDim is true and re-enables every item otherwise;
        /// the items are changed in place, and ModelNames is then raised so the view refreshes.
        /// </summary>
        public void DimNIWCboItem(bool isDim)
        {
            if (isDim)
            {
                for (int i = 0; i < modelNames.Count; i++)
                    if (modelNames[i].Content.ToString().CompareTo("SNS-SF004") == 0 || modelNames[i].Content.ToString().CompareTo("SNS-SF008") == 0 || modelNames[i].Content.ToString().CompareTo("SNS-SF016") == 0 || modelNames[i].Content.ToString().CompareTo("SSM-RS00") == 0)
                        modelNames[i].IsEnabled = false;
            }
            else
            {
                if (modelNames != null)
                {
                    for (int i = 0; i < modelNames.Count; i++)
                        modelNames[i].IsEnabled = true;
                }
            }
            this.RaisePropertyChanged("ModelNames");
        }

        /// <summary>
        /// Checks whether the camera model supports SUNAPI.
        /// </summary>
        /// <param name="modelType">Model Name</param>
        /// <returns>If the camera supports SUNAPI, returns true.</returns>
        private bool CheckSupportSunapi(string modelType)
        {
            // Without an OEM license only the "Quavilor" vendor is checked. The first vendor that
            // has a key for the model decides the answer, and only the presence of a "SUNAPI"
            // value counts, not its content.
            RegistryKey vendor = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (vendor == null) return false;

            List<string> keyNames = vendor.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> nModelNames = new List<ComboBoxItem>();
            foreach (string key in keyNames)
            {
                if (LicenseHandler.CheckActivation(LICENSE_CAP.OEM) == false)
                {
                    if (key != "Quavilor") continue;
                }
                RegistryKey vendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + @"\" + key + @"\" + modelType.Replace("Fensafen", "Quavilor"), false);
                if (vendorKey != null)
                {
                    List<string> tempValue = vendorKey.GetValueNames().Where(e => e.Equals("SUNAPI")).Select(e => e).ToList();
                    if (tempValue.Count > 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }

        private void InitializeProtocolType(string modelType)
        {
            // Starts hidden and is shown only when a vendor's model key has a "SUNAPI" value that
            // Convert.ToBoolean turns into true. The loop does not stop at a match, so when
            // several vendors hold the model, the last one decides.
            IsProtocolVisible = false;

            RegistryKey vendor = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (vendor == null) return;

            List<string> keyNames = vendor.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> nModelNames = new List<ComboBoxItem>();
            foreach (string key in keyNames)
            {
                if (LicenseHandler.CheckActivation(LICENSE_CAP.OEM) == false)
                {
                    if (key != "Quavilor") continue;
                }
                RegistryKey vendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + @"\" + key + @"\" + modelType.Replace("Fensafen", "Quavilor"), false);
                if (vendorKey != null)
                {
                    List<string> tempValue = vendorKey.GetValueNames().Where(e => e.Equals("SUNAPI") ).Select(e => e).ToList();
                    if (tempValue.Count > 0)
                    {
                        IsProtocolVisible = Convert.ToBoolean(vendorKey.GetValue(tempValue[0]));
                        // The media protocol selector follows the current protocol: shown for
                        // SUNAPI (0) and hidden for SVNP (1).
                        if (SelectedProtocolIdx == 1)
                        { IsSunapiMediaProtocolVisible = false; }
                        else if (SelectedProtocolIdx == 0)
                        { IsSunapiMediaProtocolVisible = true; }
                    }
                }
            }
        }

        private void InitializeProtocolTypeFromMS(string modelType)
        {
            // Same idea as InitializeProtocolType but against the media server's vendor list. Here
            // the media selector is shown only when SUNAPI is both supported and selected, and the
            // first matching vendor ends the search.
            IsProtocolVisible = false;

            List<string> nModelNames = new List<string>();

            foreach (MsVendor vendor in LstMSVendor)
            {
                if (vendor.DeviceName == modelType.Replace("Fensafen", "Quavilor"))
                {
                    IsProtocolVisible = Convert.ToBoolean(vendor.SupportSUNAPI);
                    if (IsProtocolVisible == true && SelectedProtocolIdx == 0)
                    {
                        IsSunapiMediaProtocolVisible = true;
                    }
                    break;
                }
            }
        }

        private void InitializeAddressTypesByModelType(string modelType)
        {
            // The first vendor with a key for the model supplies the address types: its value
            // names limited to the five known labels, in the order GetValueNames returns them. If
            // no vendor has the key, AddressTypes, valueNames and valueData keep their earlier
            // contents.
            RegistryKey vendor = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (vendor == null) return;

            List<string> keyNames = vendor.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> nModelNames = new List<ComboBoxItem>();
            foreach (string key in keyNames)
            {
                if (LicenseHandler.CheckActivation(LICENSE_CAP.OEM) == false)
                {
                    if (key != "Quavilor") continue;
                }
                RegistryKey vendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + @"\" + key + @"\" + modelType, false);
                if (vendorKey != null)
                {
                    AddressTypes = vendorKey.GetValueNames().Where(e => (e.Equals("IP") || e.Equals("URL") || e.Equals("Quavilor DDNS") || e.Equals("S1 DDNS") || e.Equals("Fensafen DDNS"))).Select(e => e).ToList();

                    // Cleared and refilled in place so both lists stay index-aligned with the new
                    // AddressTypes, with valueData holding each value's text.
                    valueNames.Clear();
                    valueData.Clear();

                    for (int i = 0; i < addressTypes.Count; i++)
                    {
                        valueNames.Add(addressTypes[i]);
                        valueData.Add(vendorKey.GetValue(valueNames[i]).ToString());
                    }
                    ((Recorder)SelectedUnit.BaseUnit).NetInfo.m_strVendorName = key;
                    break;
                }
            }
        }

        private void InitializeRecorderTypeByModelType(string modelType)
        {
            RegistryKey vendor = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (vendor == null) return;

            List<string> keyNames = vendor.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> nModelNames = new List<ComboBoxItem>();
            foreach (string key in keyNames)
            {
                if (LicenseHandler.CheckActivation(LICENSE_CAP.OEM) == false)
                {
                    if (key != "Quavilor") continue;
                }
                RegistryKey vendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + @"\" + key + @"\" + modelType, false);
                // "Device ID" is unboxed with a direct int cast, so it must be stored as a DWORD.
                // The first vendor key that has one ends the search, and this method only ever
                // sets the type to XMEYE, never back.
                if (vendorKey != null && vendorKey.GetValue("Device ID") != null) 
                {
                    int deviceID = (int)vendorKey.GetValue("Device ID");  
                    if (deviceID == 14)
                    {
                        ((Recorder)SelectedUnit.BaseUnit).RecorderType = RECORDER_TYPE.XMEYE;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// The address types are built in a fixed order: IP, URL, Quavilor DDNS, Fensafen DDNS.
        /// Each empty field is skipped, and valueData is kept parallel. If no vendor matches, both
        /// lists end up empty.
        /// </summary>
        private void InitializeAddressTypesByModelTypeFromMS(string modelType)
        {
            // Only four fields are checked on this path, so "S1 DDNS" never appears in
            // AddressTypes when the data comes from the media server.
            valueNames.Clear();
            valueData.Clear();

            List<string> lstAdress = new List<string>();

            foreach (MsVendor vendor in LstMSVendor)
            {
                if (vendor.DeviceName == modelType.Replace("Fensafen", "Quavilor"))
                {
                    if (vendor.Ip != "")
                    {
                        lstAdress.Add("IP");
                        valueNames.Add("IP");
                        valueData.Add(vendor.Ip);
                    }

                    if (vendor.Url != "")
                    {
                        lstAdress.Add("URL");
                        valueNames.Add("URL");
                        valueData.Add(vendor.Url);
                    }

                    if (vendor.QuavilorDdns != "")
                    {
                        lstAdress.Add("Quavilor DDNS");
                        valueNames.Add("Quavilor DDNS");
                        valueData.Add(vendor.QuavilorDdns);
                    }

                    if (vendor.DalberexDdns != "")
                    {
                        lstAdress.Add("Fensafen DDNS");
                        valueNames.Add("Fensafen DDNS");
                        valueData.Add(vendor.DalberexDdns);
                    }
                    ((Recorder)SelectedUnit.BaseUnit).NetInfo.m_strVendorName = vendor.VendorName;
                    break;
                }
            }

            AddressTypes = lstAdress;
        }

        /// <summary>
        /// Recomputes field visibility from the selected address type and from tags in valueData at
        /// SelectedAddressTypeIdx; that entry must exist, so the lists must already be filled.
        /// Every field starts hidden and the address type picks IP, URL, DDNS ID or MAC. Each port
        /// or MAC tag then adjusts, and on a new device prefills, its field.
        /// </summary>
        private void SetControls()
        {
            IsIPVisible = false;
            IsURLVisible = false;
            IsDDNSIDVisible = false;
            IsMACVisible = false;
            IsDevicePortVisible = false;
            IsHttpPortTextBlockVisible = false;
            IsHttpPortVisible = false;
            IsSpinHttpPortVisible = false;

            switch (SelectedAddressType)
            {
                case "IP":
                    IsIPVisible = true;
                    break;
                case "URL":
                    IsURLVisible = true;
                    break;
                case "Fensafen DDNS":
                    IsDDNSIDVisible = true;
                    break;
                default:
                    IsMACVisible = true;
                    break;
            }

            int findIdx = 0;
            int endIdx = 0;

            // Each value starts one separator character after its tag. Example: for text with
            // "HTTP PORT" at index 0, then a separator, then "80)", the ')' sits at 12, and
            // Substring(10, 2) yields "80".
            findIdx = valueData[SelectedAddressTypeIdx].IndexOf("HTTP PORT");
            if (findIdx != -1)
            {
                IsHttpPortTextBlockVisible = true;
                IsHttpPortVisible = true;
                endIdx = valueData[SelectedAddressTypeIdx].IndexOf(')', findIdx);
                if (!IsModifyPage) ((DeviceModel)SelectedUnit).HTTPPort = valueData[SelectedAddressTypeIdx].Substring(findIdx + 10, endIdx - findIdx - 10);
            }
            else
            {
                // "HTTP SPIN PORT" is 14 characters, so its number starts at offset 15. A value of
                // 80 goes through the SpinHTTPortValue setter, which also sets the device port to
                // 60001; on the modify page the stored HTTP port is used instead.
                findIdx = valueData[SelectedAddressTypeIdx].IndexOf("HTTP SPIN PORT");
                if (findIdx != -1)
                {
                    IsHttpPortTextBlockVisible = true;
                    IsHttpPortVisible = false;
                    IsSpinHttpPortVisible = true;
                    endIdx = valueData[SelectedAddressTypeIdx].IndexOf(')', findIdx);
                    SpinHTTPortValue = IsModifyPage ? Convert.ToInt32(((DeviceModel)SelectedUnit).HTTPPort) : Convert.ToInt32(valueData[SelectedAddressTypeIdx].Substring(findIdx + 15, endIdx - findIdx - 15));
                }
                else
                {
                    IsHttpPortTextBlockVisible = false;
                    IsHttpPortVisible = false;
                    IsSpinHttpPortVisible = false;
                }
            }

            // Checked before "DEVICE PORT" because that tag is also found inside this one. Its
            // value starts at offset 20: 19 characters of tag plus the separator.
            findIdx = valueData[SelectedAddressTypeIdx].IndexOf("DISABLE DEVICE PORT");
            if (findIdx != -1)
            {
                IsDevicePortEnabled = false;
                IsDevicePortVisible = true;
                endIdx = valueData[SelectedAddressTypeIdx].IndexOf(')', findIdx);
                if (!IsModifyPage) ((DeviceModel)SelectedUnit).DevicePort = valueData[SelectedAddressTypeIdx].Substring(findIdx + 20, endIdx - findIdx - 20);
            }
            else
            {
                IsDevicePortEnabled = true;
                IsDevicePortVisible = true;
                findIdx = valueData[SelectedAddressTypeIdx].IndexOf("DEVICE PORT");
                // With SUNAPI selected on a model that offers the protocol choice, the device port
                // is hidden whatever the tags say. Otherwise "DEVICE PORT" prefills a new device's
                // port from offset 12: 11 characters of tag plus the separator.
                if ((IsProtocolVisible == true) && (SelectedProtocolIdx == 0))
                {
                    IsDevicePortVisible = false;
                }
                else if (findIdx != -1)
                {
                    IsDevicePortVisible = true;
                    endIdx = valueData[SelectedAddressTypeIdx].IndexOf(')', findIdx);
                    if (!IsModifyPage) ((DeviceModel)SelectedUnit).DevicePort = valueData[SelectedAddressTypeIdx].Substring(findIdx + 12, endIdx - findIdx - 12);
                }
                else
                {
                    IsDevicePortVisible = false;
                }
            }

            // Tested before "MAC" because "MAC" also matches inside it; this block replaces the
            // MAC visibility that the address-type switch chose.
            findIdx = valueData[SelectedAddressTypeIdx].IndexOf("DISABLE MAC");
            if (findIdx != -1)
            {
                endIdx = valueData[SelectedAddressTypeIdx].IndexOf(')', findIdx);
                IsMACVisible = false;
                IsMACEnabled = false;
            }
            else
            {
                findIdx = valueData[SelectedAddressTypeIdx].IndexOf("MAC");
                if (findIdx != -1)
                {
                    IsMACVisible = true;
                    IsMACEnabled = true;
                }
                else
                    IsMACVisible = false;
            }

            // On the modify page, a recorder's IP and URL addresses take HTTP port visibility from
            // the registry setup type through ShowHttpPort instead of from the tags.
            if (IsModifyPage)
            {
                Recorder recordDev = SelectedUnit.BaseUnit as Recorder;
                if (recordDev != null)
                {
                    if (SelectedAddressType == "IP" || SelectedAddressType == "URL")
                    {
                        bool showHttpPort = ShowHttpPort(recordDev);
                        IsHttpPortVisible = showHttpPort;
                        IsHttpPortTextBlockVisible = showHttpPort;
                    }
                }
            }
        }

        /// <summary>
        /// For an existing device only, forces the IP or URL field to match the address type and
        /// shows the MAC field for every type.
        /// </summary>
        private void InitControlsForModifyPage()
        {
            if (IsModifyPage)
            {
                if (SelectedAddressType == "IP")
                {
                    IsIPVisible = true;
                    IsURLVisible = false;
                }
                else if (SelectedAddressType == "URL")
                {
                    IsIPVisible = false;
                    IsURLVisible = true;
                }
                IsMACVisible = true;
            }
        }

        private bool ShowHttpPort(Recorder Device_Info)
        {
            // If the model type is missing under Quavilor, this falls back to Sanyo when that
            // vendor is supported. With no key found, the HTTP port is shown.
            string VERSION_REG_PATH = @"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor\Quavilor\" + Device_Info.NetInfo.m_strModelType;

            //DEVICE INFO
            RegistryKey regDeviceinfo = Registry.LocalMachine.OpenSubKey(VERSION_REG_PATH, false);
            if (regDeviceinfo == null)
            {
                if (configMan.GetSupportVendor("Sanyo"))
                {
                    VERSION_REG_PATH = @"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor\Sanyo\" + Device_Info.NetInfo.m_strModelType;
                    regDeviceinfo = Registry.LocalMachine.OpenSubKey(VERSION_REG_PATH, false);
                    if (regDeviceinfo == null) return true;

                }
                else
                    return true;
            }

            // Setup Type is read when present; a missing value leaves an empty string, which
            // contains none of the words tested below.
            string[] VersionValue = regDeviceinfo.GetValueNames();
            string sSetupType = "";
            int line;
            int line1;
            for (int i = 0; i < VersionValue.Length; i++)
            {
                if (VersionValue[i] == "Setup Type")
                    sSetupType = regDeviceinfo.GetValue(VersionValue[i]).ToString();
            }

            regDeviceinfo.Close();

            line = Device_Info.NetInfo.m_strModelName.IndexOf("SHR");
            line1 = Device_Info.NetInfo.m_strModelName.IndexOf("SSM-RS");

            // && binds tighter than ||, so the port is hidden when the setup type has none of the
            // three words and the model name has no "SHR", or whenever the model name contains
            // "SSM-RS". Example: "SSM-RS10" hides it even with an HTTP setup type.
            if (!sSetupType.Contains("HTTP") && !sSetupType.Contains("Detroit") && !sSetupType.Contains("WebGate") && line == -1 || line1 != -1)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread 45 seconds after Start; stopping the timer makes it fire
        /// once, and clearing the shared flag lets the commands accept requests again.
        /// </summary>
        private void ElapseTimeLimitForDeviceConnectRequest(object o, ElapsedEventArgs e)
        {
            m_DeviceConnectTimer.Stop();
            IsDoLoading = false;
        }

        #endregion

        #region Relay Command 

        /// <summary>
        /// Request connect device
        /// </summary>
        public RelayCommand ReqConnectDeviceCommand
        {
            // A new RelayCommand is built on each read of the property.
            get { return new RelayCommand(ReqConnectDeviceExecute); }
        }

        /// <summary>
        /// IsDoLoading blocks a second request while one is pending. The unit is fetched again by
        /// UID, and a device unknown to the configuration manager gives null, so nothing is sent. A
        /// media-server parent means the unit is handled as a Camera and sent a RES_STATUS/CHANGED
        /// camera request; otherwise it is a Recorder sent RES_STATUS/UPDATE_STATUS. In both cases
        /// Disable is cleared and isDiscard reset first.
        /// </summary>
        private void ReqConnectDeviceExecute()
        {
            if (IsDoLoading) return;

            BaseUnit baseDev = configMan.GetUnitWithUID(SelectedUnit.UID);
            if (baseDev != null)
            {
                m_DeviceConnectTimer.Start();

                IsDoLoading = true;
                messenger.DoLoading(true);

                if (IsParentMediaServer)
                {
                    ((Camera)baseDev).Disable = false;
                    DeviceRegistrationViewModel.Instance.isDiscard = false;
                    configMan.RequestCall((REQ_TYPE)CAMERA_REQ_TYPE.RES_STATUS, (SUB_REQ_TYPE)SUB_TYPE.CHANGED, new List<BaseObj>() { baseDev });
                }
                else
                {
                    ((Recorder)baseDev).Disable = false;
                    DeviceRegistrationViewModel.Instance.isDiscard = false;
                    configMan.RequestCall(REQ_TYPE.RES_STATUS, SUB_REQ_TYPE.UPDATE_STATUS, new List<BaseObj>() { baseDev });
                }
            }
        }
        /// <summary>
        /// Request disconnect device
        /// </summary>
        public RelayCommand ReqDisConnectDeviceCommand
        {
            get { return new RelayCommand(ReqDisConnectDeviceExecute); }
        }

        /// <summary>
        /// Mirrors ReqConnectDeviceExecute but sets Disable to true, sends the disconnect request
        /// types and leaves isDiscard alone. Within this class, only the timer handler clears the
        /// loading flag afterwards.
        /// </summary>
        private void ReqDisConnectDeviceExecute()
        {
            if (IsDoLoading) return;

            BaseUnit baseDev = configMan.GetUnitWithUID(SelectedUnit.UID);
            if (baseDev != null)
            {
                m_DeviceConnectTimer.Start();

                IsDoLoading = true;
                messenger.DoLoading(true);
                if (IsParentMediaServer)
                {
                    ((Camera)baseDev).Disable = true;
                    configMan.RequestCall((REQ_TYPE)CAMERA_REQ_TYPE.UPDATE_CONN_STATUS_XMEYE, (SUB_REQ_TYPE)SUB_TYPE.CHANGED, new List<BaseObj>() { baseDev });
                }
                else
                {
                    ((Recorder)baseDev).Disable = true;
                    configMan.RequestCall(REQ_TYPE.UPDATE_STATUS, SUB_REQ_TYPE.UPDATE_STATUS, new List<BaseObj>() { baseDev });
                }
            }
        }

        /// <summary>
        /// Request the check of multi-password
        /// </summary>
        public RelayCommand ReqCheckMultiPasswordCommand
        {
            get { return new RelayCommand(ReqCheckMultiPasswordExecute); }
        }

        /// <summary>
        /// Sends three entries for this device's UID in fixed positions. The first is always the
        /// encrypted Password1, and the second and third are empty strings when their password is
        /// null or empty. Encrypted bytes are sent as BitConverter text, two hex digits per byte
        /// joined by hyphens, so bytes 0x0A and 0xFF become "0A-FF".
        /// </summary>
        private void ReqCheckMultiPasswordExecute()
        {
            MultiPasswordInfo multiPass = new MultiPasswordInfo();

            multiPass.Uuid = ((DeviceModel)SelectedUnit).UID;
            
            CommonLib.StrongPW stronpw = new CommonLib.StrongPW();

            // All three passwords are encrypted first, including ones that are later sent as empty
            // strings.
            byte[] bpassword1 = stronpw.EncryptPW(Password1);
            byte[] bpassword2 = stronpw.EncryptPW(Password2);
            byte[] bpassword3 = stronpw.EncryptPW(Password3);
            multiPass.AdditionalPasswordList.Add(BitConverter.ToString(bpassword1));
            if (Password2 == null || Password2 == "")
                multiPass.AdditionalPasswordList.Add("");
            else
                multiPass.AdditionalPasswordList.Add(BitConverter.ToString(bpassword2));
            if (Password3 == null || Password3 == "")
                multiPass.AdditionalPasswordList.Add("");
            else
                multiPass.AdditionalPasswordList.Add(BitConverter.ToString(bpassword3));

            configMan.RequestCall((REQ_TYPE)CAMERA_REQ_TYPE.CHECK_MULTI_PASSWORD, (SUB_REQ_TYPE)SUB_TYPE.ADD, new List<BaseObj>() { multiPass });
        }
        #endregion
    }
}
