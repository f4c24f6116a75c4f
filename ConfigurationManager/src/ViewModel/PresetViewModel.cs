/*
 * Drives a camera preset and image-settings page: a unit tree selection picks a camera, and the
 * class turns user actions into configMan.RequestCall requests and device replies, arriving as
 * messenger messages, back into bindable state. Selecting an online camera (AfterSelectedUnit)
 * asks for image and focus options, and a tile-status reply then triggers the preset-list request.
 * Ordinary PTZ cameras handle presets one at a time by number, while dewarped fisheye or panorama
 * views keep the whole preset list with pan, tilt and zoom and send the full list back on every
 * add or delete. The flags isSelectedCameraHasHomePosition and FisheyeDewarpOn, set by replies,
 * decide how combo positions map to preset numbers and which request branch is used. Image replies
 * always come as options first and current settings second, because the settings reply looks up
 * indices in the lists that the options reply builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using CommonLib;
using CommonLib.Channels;
using CommonLib.Channels.Entities;
using ConfigurationManager.Interface;
using System.Threading;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Model;
using System.Windows;
using System.Windows.Input;
using System.Diagnostics;
using CommonLib.Control;
using System.Windows.Threading;
using XScreenCtrl;
using XTile;
using System.Collections;
using ConfigurationManager.View;
using Unity;

namespace ConfigurationManager.ViewModel
{
    public class PresetViewModel : ConfigViewModel
    {

        #region Fields
        /// <summary>
        /// Service handles resolved once from the application container in the constructor; the
        /// mask-mode paths resolve messenger again before use.
        /// </summary>
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private readonly Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Backing field for IsMaskMode; true while the screen control has been switched into
        /// mask-drawing mode by EnterMaskModeExecute.
        /// </summary>
        private bool isMaskMode = false;
        /// <summary>
        /// Copied from each TileStatus reply; together with a FISHEYE or PANORAMA sub type it
        /// selects the absolute-position preset branches in listing, moving, saving and deleting.
        /// </summary>
        private bool FisheyeDewarpOn = false;

        #endregion

        #region Constructor

        /// <summary>
        /// Lazily created shared instance; the constructor is private, so every caller goes through
        /// Instance.
        /// </summary>
        private static PresetViewModel instance;

        public static PresetViewModel Instance
        {
            get
            {
                // Created on the first read and returned unchanged on every later read.
                if (instance == null)
                    instance = new PresetViewModel();

                return instance;
            }
        }

        /// <summary>
        /// The find window and its view model are kept between calls so FindObjectExcute can reopen
        /// the same search state; StopService closes and disposes both.
        /// </summary>
        FindObjectViewModel findViewModel;
        System.Windows.Window findDialog;

        /// <summary>
        /// Resolves the configuration, messenger and dialog services, then builds the unit tree
        /// view model and points it back at this page so tree selections can reach
        /// AfterSelectedUnit.
        /// </summary>
        private PresetViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            
            assignmentSiteViewModel = new AssignmentSiteViewModel(messenger, false);
            assignmentSiteViewModel.baseViewModel = this;
        }

        #endregion
        #region 서비스 시작(StartService), 정지(StopService)

        /// <summary>
        /// Registers one handler per message name, then asks configMan for the unit list; the tree
        /// is only filled once that list reaches OnGetUnitList, which deregisters itself after its
        /// first call.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("ResCameraPresetList", ResCameraPresetList);
            messenger.Messenger.Register<Message>("AfterSelectedUnitFromAssignSiteTree", AfterSelectedUnit);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Message>("ResXScreenMaskSettings", ResXScreenMaskSettings);
            messenger.Messenger.Register<Message>("ResImageSettings", ResImageSettings);

            messenger.Messenger.Register<Message>("ResGetTileStatus", ResGetTileStatus);

            messenger.Messenger.Register<Message>("RequestPIris", RequestPIris);

            // Issued after every registration above, so the handlers already exist when replies to
            // this read come in.
            configMan.RequestCall(REQ_TYPE.REQ_TYPE_READ, SUB_REQ_TYPE.SUB_UNIT_LIST, new List<BaseObj>());


        }

        /// <summary>
        /// Deregisters this instance from the messenger, closes the find window and disposes its
        /// view model, then clears the mask flag; clearing the flag here does not send a screen
        /// mode change, unlike the SelectedCamera setter and ExitMaskModeExecute.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);

            if (findDialog != null)
            {
                findDialog.Close();
                findDialog = null;
            }
            if (findViewModel != null)
            {
                findViewModel.Dispose();
                findViewModel = null;
            }

            IsMaskMode = false;
        }


        #endregion

        #region 종료 관련

        /// <summary>
        /// Reports no pending modifications in every case, since settings here are sent to the
        /// device as soon as they are changed.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        #endregion





        #region Property

        #region AssignmentSiteViewModel - ViewModel
        /// <summary>
        /// AssignmentSiteViewModel
        /// </summary>
        protected AssignmentSiteViewModel assignmentSiteViewModel;
        /// <summary>
        /// AssignmentSiteViewModel
        /// </summary>
        public AssignmentSiteViewModel AssignmentSiteViewModel
        {
            get { return assignmentSiteViewModel; }
            set
            {
                assignmentSiteViewModel = value;
                RaisePropertyChanged("AssignmentSiteViewModel");
            }
        }
        #endregion



        private CameraModel selectedCamera;
        /// <summary>
        /// The setter first leaves mask mode on the screen control when it is active, then stores a
        /// new CameraModel built from a Copy() of the given unit and its entity dictionary; value
        /// must not be null because its BaseUnit is read.
        /// </summary>
        public CameraModel SelectedCamera
        {
            get
            {
                return selectedCamera;
            }
            set
            {
                if (IsMaskMode)
                {
                    IsMaskMode = false;
                    messenger = App.GetContainer().Resolve<IMessengerService>();
                    messenger.SetXScreenMaskMode((int)XSCREEN_MODE.MODE_VIEW);
                }
                selectedCamera = new CameraModel(value.BaseUnit.Copy(), value.EntityDictionary);
                RaisePropertyChanged("SelectedCamera");
            }
        }

        private PtzCtrlModel selectedCameraptzCtrl;
        public PtzCtrlModel SelectedCameraptzCtrl
        {
            get
            {
                return selectedCameraptzCtrl;
            }
            set
            {
                selectedCameraptzCtrl = value;
                RaisePropertyChanged("SelectedCameraptzCtrl");
            }
        }

        /// <summary>
        /// True when index 0 of the current list is a home position, real or synthesized in
        /// ResCameraPresetList; then a combo position equals the preset number, otherwise preset
        /// number = position + 1.
        /// </summary>
        private bool isSelectedCameraHasHomePosition;
        private PtzCtrlModel.ListItemModel selectedPresetItem;
        /// <summary>
        /// Null is ignored so that clearing the list selection neither changes the index nor moves
        /// the camera; the index is set before MovePreset, so the name box is refreshed before the
        /// move request goes out.
        /// </summary>
        public PtzCtrlModel.ListItemModel SelectedPresetItem
        {
            get
            {
                return selectedPresetItem;
            }
            set
            {
                if (value == null) return;

                
                selectedPresetItem = value;
                RaisePropertyChanged("SelectedPresetItem");

                // Converts the item's preset number back to a combo position, e.g. item Index 3 on
                // a camera without home position gives SelectedPresetIndex 2.
                if (isSelectedCameraHasHomePosition)
                    SelectedPresetIndex = (int)selectedPresetItem.Index;
                else
                    SelectedPresetIndex = (int)selectedPresetItem.Index - 1;

                MovePreset();
            }
        }

        

        /// <summary>
        /// Builds the preset numbers offered in the combo, from the minimum up to 255 inclusive:
        /// 0..255 (256 entries) when the camera has a home position or is a dewarped
        /// fisheye/panorama view, otherwise 1..255 (255 entries); returns null while no camera is
        /// selected.
        /// </summary>
        public List<int> LstPresetIndex
        {
            get
            {
                if (SelectedCamera == null)
                    return null;

                int minLPResetnumber = 1;

                if ((SelectedCamera.PtzCap & PTZ_CAP.PTZ_CAP_HOME_POSITION) == PTZ_CAP.PTZ_CAP_HOME_POSITION )
                {
                    minLPResetnumber = 0;
                }
                else if ((SelectedCamera.SubType == CHANNEL_SUB_TYPE.FISHEYE || SelectedCamera.SubType == CHANNEL_SUB_TYPE.PANORAMA ) && FisheyeDewarpOn)
                {
                    minLPResetnumber = 0;
                }

                List<int> LstPresetIndex = new List<int>();

                for (int j = minLPResetnumber; j <= 255; j++)
                    LstPresetIndex.Add(j);


                return LstPresetIndex;
            }
        }

        /// <summary>
        /// Holds a combo position, not a preset number; see isSelectedCameraHasHomePosition for the
        /// mapping.
        /// </summary>
        private int selectedPresetIndex;
        public int SelectedPresetIndex
        {
            get
            {
                return selectedPresetIndex;
            }
            // Looks up the preset at this position in the current list and copies its name into
            // SelectedPresetName, or blanks the name when the slot is unused, e.g. position 4
            // without home position matches the item whose Index is 5.
            set
            {
                selectedPresetIndex = value;
                RaisePropertyChanged("SelectedPresetIndex");

                if (SelectedCameraptzCtrl != null)
                {
                    bool isEnableSelectedIndex = false;

                    for (int nLidx = 0; nLidx < SelectedCameraptzCtrl.LstItemModel.Count; nLidx++)
                    {
                        if (isSelectedCameraHasHomePosition)
                        {
                            if (SelectedCameraptzCtrl.LstItemModel[nLidx].Index == (uint)selectedPresetIndex)
                            {
                                SelectedPresetName = SelectedCameraptzCtrl.LstItemModel[nLidx].Name;
                                isEnableSelectedIndex = true;
                                break;
                            }
                               
                        }
                        else
                        {
                            if (SelectedCameraptzCtrl.LstItemModel[nLidx].Index == (uint)selectedPresetIndex + 1)
                            {
                                SelectedPresetName = SelectedCameraptzCtrl.LstItemModel[nLidx].Name;
                                isEnableSelectedIndex = true;
                                break;
                            }

                        }
                    }

                    if (isEnableSelectedIndex == false)
                        SelectedPresetName = "";

                    // The enable state of the name box depends on which item is selected, so it is
                    // re-evaluated after each index change.
                    RaisePropertyChanged("IsEnabledPresetName");
                }

            }
        }

        private string selectedPresetName;
        public string SelectedPresetName
        {
            get
            {
                return selectedPresetName;
            }
            set
            {
                selectedPresetName = value;
                RaisePropertyChanged("SelectedPresetName");
              

            }
        }

        private bool isEnabledPreset;
        public bool IsEnabledPreset
        {
            get
            {
                return isEnabledPreset;
            }
            set
            {
                isEnabledPreset = value;
                RaisePropertyChanged("IsEnabledPreset");
            }
        }

        /// <summary>
        /// Returns IsEnabledPreset except when the selected index matches a list item that is a
        /// home position, which makes it false; with no list model, or no matching item, the plain
        /// IsEnabledPreset value is returned.
        /// </summary>
        public bool IsEnabledPresetName
        {
            get
            {
                if (selectedCameraptzCtrl == null)
                {
                    return isEnabledPreset;
                }

                bool isEnableSelectedIndex = false;

                // The first loop only checks whether any item matches; the second returns on the
                // first match, so an index with no item falls through to the unfiltered flag.
                foreach(PtzCtrlModel.ListItemModel listItemmodel in selectedCameraptzCtrl.LstItemModel)
	            {
		            if (listItemmodel.Index == selectedPresetIndex)
                    {
                        isEnableSelectedIndex = true;
                        break;
                    }
	            }

               

                if (isEnableSelectedIndex == false)
                {
                    return isEnabledPreset;
                }
               
                foreach (PtzCtrlModel.ListItemModel listItemmodel in selectedCameraptzCtrl.LstItemModel)
	            {
		            if (listItemmodel.Index == selectedPresetIndex)
                    {
                        return isEnabledPreset && (listItemmodel.IsHomePosition == false);
                       
                    }
	            }

                return isEnabledPreset;    
            }
        }

        private bool isEnabledPresetGroup;
        public bool IsEnabledPresetGroup
        {
            get
            {
                return isEnabledPresetGroup;
            }
            set
            {
                isEnabledPresetGroup = value;
                RaisePropertyChanged("IsEnabledPresetGroup");
            }
        }

        

        /// <summary>
        /// Always reads true; the setter only raises the change notification and stores nothing.
        /// </summary>
        public bool CanUsePresetGroup
        {
            get { return true; }
            set
            {
                RaisePropertyChanged("CanUsePresetGroup");
            }
        }


        private PresetGroupViewModel presetGroupViewModel;
        public PresetGroupViewModel PresetGroupViewModel
        {
            get
            {
                return presetGroupViewModel;
            }
            set
            {
                presetGroupViewModel = value;
                RaisePropertyChanged("PresetGroupViewModel");
            }
        }

        public bool IsMaskMode
        {
            get
            {
                return isMaskMode;
            }
            set
            {
                isMaskMode = value;
                RaisePropertyChanged("IsMaskMode");
            }
        }

        /// <summary>
        /// True only when the tree has a selected unit whose Unit is a Camera; AfterSelectedUnit
        /// raises its notification after each selection.
        /// </summary>
        public bool IsEnabledMaskMode
        {
            get
            {
                return AssignmentSiteViewModel.SelectedUnit == null ? false : AssignmentSiteViewModel.SelectedUnit.Unit is Camera;
            }
        }

        private bool isEnabledFocus;
        public bool IsEnabledFocus
        {
            get
            {
                return isEnabledFocus;
            }
            set
            {
                isEnabledFocus = value;
                RaisePropertyChanged("IsEnabledFocus");
            }
        }

        private int selectedFocusValueIdx;
        public int SelectedFocusValueIdx
        {
            get
            {
                return selectedFocusValueIdx;
            }
            set
            {
                selectedFocusValueIdx = value;
                RaisePropertyChanged("SelectedFocusValueIdx");
            }
        }

        private bool isEnabledSimpleFocus;
        public bool IsEnabledSimpleFocus
        {
            get
            {
                return isEnabledSimpleFocus;
            }
            set
            {
                isEnabledSimpleFocus = value;
                RaisePropertyChanged("IsEnabledSimpleFocus");
            }
        }

        private bool isEnabledZoom;
        public bool IsEnabledZoom
        {
            get
            {
                return isEnabledZoom;
            }
            set
            {
                isEnabledZoom = value;
                RaisePropertyChanged("IsEnabledZoom");
            }
        }

        private int selectedZoomValueIdx;
        public int SelectedZoomValueIdx
        {
            get
            {
                return selectedZoomValueIdx;
            }
            set
            {
                selectedZoomValueIdx = value;
                RaisePropertyChanged("SelectedZoomValueIdx");
            }
        }

        private bool isEnabledPIrisValue;
        public bool IsEnabledPIrisValue
        {
            get
            {
                return isEnabledPIrisValue;
            }
            set
            {
                isEnabledPIrisValue = value;
                RaisePropertyChanged("IsEnabledPIrisValue");
            }
        }

        /// <summary>
        /// Starts at 1, is reset to 0 by InitCameraSettingControls and is then filled from the
        /// device's PIRIS position in ResImageSettings; RequestPIris sends this value.
        /// </summary>
        private int pIrisValue = 1;
        public int PIrisValue
        {
            get
            {
                return pIrisValue;
            }
            set
            {
                pIrisValue = value;
                RaisePropertyChanged("PIrisValue");
            }
        }

        /// <summary>
        /// Holds the names of compensation modes the camera reports, in the order ResImageSettings
        /// adds them; the names are parsed back to enum values when a mode is chosen.
        /// </summary>
        public List<string> lstWDRMode = new List<string>();
        public List<string> LstWDRMode
        {
            get
            {
                return lstWDRMode;
            }
            set
            {
                lstWDRMode = value;
                RaisePropertyChanged("LstWDRMode");
            }
        }

        private bool isEnabledWDRMode;
        public bool IsEnabledWDRMode
        {
            get
            {
                return isEnabledWDRMode;
            }
            set
            {
                isEnabledWDRMode = value;
                RaisePropertyChanged("IsEnabledWDRMode");
            }
        }

        private int selectedWDRModeIdx;
        public int SelectedWDRModeIdx
        {
            get
            {
                return selectedWDRModeIdx;
            }
            // Every assignment through this setter sends a SET_IMAGE_SETTINGS request for the
            // chosen compensation mode, so code that only mirrors the device state writes the
            // backing field instead; the value must be a valid index into LstWDRMode.
            set
            {
                selectedWDRModeIdx = value;

                ImageCameraBacklight imageCameraBacklight = new ImageCameraBacklight();
                imageCameraBacklight.m_nParameter = IMAGE_CAMERA_BACKLIGHT_PARAM.COMPENSATION_MODE;
                // Works because every entry of LstWDRMode is an enum member name produced by
                // ToString in ResImageSettings.
                imageCameraBacklight.m_nCompensationMode = (IMAGE_CAMERA_COMPENSATION_MODE)Enum.Parse(typeof(IMAGE_CAMERA_COMPENSATION_MODE), LstWDRMode[selectedWDRModeIdx]);
                Trace.WriteLine("WDR Mode 수정 : " + imageCameraBacklight.m_nCompensationMode.ToString());

                ImageCamera imageCamera = new ImageCamera();
                imageCamera.Uuid = SelectedCamera.UID;
                imageCamera.ParentUuid = SelectedCamera.ParentUuid;
                imageCamera.m_ImageCameraBacklight = imageCameraBacklight;

                configMan.RequestCall(REQ_TYPE.SET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { imageCamera });

                RaisePropertyChanged("SelectedWDRModeIdx");
                // The WDR level combo shows only for the WDR mode, so its visibility changes with
                // the mode.
                RaisePropertyChanged("IsVisibleCboWDRLevel");

            }
        }

        private bool isEnabledWDRLevel;
        public bool IsEnabledWDRLevel
        {
            get
            {
                return isEnabledWDRLevel;
            }
            set
            {
                isEnabledWDRLevel = value;
                RaisePropertyChanged("IsEnabledWDRLevel");
            }
        }

        private int selectedWDRLevelIdx;
        public int SelectedWDRLevelIdx
        {
            get
            {
                return selectedWDRLevelIdx;
            }
            // Sends the chosen WDR level at once: position 0, 1 or 2 maps to LOW, MIDDLE or HIGH,
            // and any other value leaves the level at its default in the request.
            set
            {
                selectedWDRLevelIdx = value;

                ImageCameraBacklight imageCameraBacklight = new ImageCameraBacklight();
                imageCameraBacklight.m_nParameter = IMAGE_CAMERA_BACKLIGHT_PARAM.WDR_LEVEL;
                

                if (selectedWDRLevelIdx == 0)
                    imageCameraBacklight.m_nWDRLevel = IMAGE_SETTING_LEVEL.LOW;
                else if (selectedWDRLevelIdx == 1)
                    imageCameraBacklight.m_nWDRLevel = IMAGE_SETTING_LEVEL.MIDDLE;
                else if (selectedWDRLevelIdx == 2)
                    imageCameraBacklight.m_nWDRLevel = IMAGE_SETTING_LEVEL.HIGH;

                ImageCamera imageCamera = new ImageCamera();
                imageCamera.Uuid = SelectedCamera.UID;
                imageCamera.ParentUuid = SelectedCamera.ParentUuid;
                imageCamera.m_ImageCameraBacklight = imageCameraBacklight;

                configMan.RequestCall(REQ_TYPE.SET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { imageCamera });

                RaisePropertyChanged("SelectedWDRLevelIdx");
            }
        }

        /// <summary>
        /// False when no mode is selected (-1) or the index lies past the list; otherwise true only
        /// when the selected entry is the WDR name, e.g. list [OFF, BLC, WDR] with index 2 shows
        /// the level combo.
        /// </summary>
        public bool IsVisibleCboWDRLevel
        {
            get
            {

                if (SelectedWDRModeIdx == -1 || LstWDRMode.Count < (SelectedWDRModeIdx + 1))
                    return false;

                return LstWDRMode[SelectedWDRModeIdx] == IMAGE_CAMERA_COMPENSATION_MODE.WDR.ToString();
                   
            }
        }
        /// <summary>
        /// Day/night mode names supported by the camera, built in ResImageSettings in the order
        /// COLOR, BW, AUTO, EXTERNALBW, SCHEDULE, filtered by the reported range bits.
        /// </summary>
        public  List<string> lstDayNightMode = new List<string>();
        public List<string> LstDayNightMode
        {
            get
            {
                return lstDayNightMode;
            }
            set
            {
                lstDayNightMode = value;
                RaisePropertyChanged("LstDayNightMode");
            }
        }

        private bool isEnabledDayNightMode;
        public bool IsEnabledDayNightMode
        {
            get
            {
                return isEnabledDayNightMode;
            }
            set
            {
                isEnabledDayNightMode = value;
                RaisePropertyChanged("IsEnabledDayNightMode");
            }
        }

        private int selectedDayNightModeIdx;
        public int SelectedDayNightModeIdx
        {
            get
            {
                return selectedDayNightModeIdx;
            }
            // Like the WDR mode setter, each assignment parses the selected name back into the
            // enum and immediately sends it to the camera as a SET_IMAGE_SETTINGS request.
            set
            {
                selectedDayNightModeIdx = value;

                ImageCameraDayNight cameraDayNight = new ImageCameraDayNight();
                cameraDayNight.m_nParameter = IMAGE_CAMERA_DAYNIGHT_PARAM.DAY_NIGHT_MODE;

                cameraDayNight.m_nDayNightMode = (IMAGE_CAMERA_DAYNIGHT_MODE)Enum.Parse(typeof(IMAGE_CAMERA_DAYNIGHT_MODE), LstDayNightMode[selectedDayNightModeIdx]);

                ImageCamera imageCamera = new ImageCamera();
                imageCamera.Uuid = SelectedCamera.UID;
                imageCamera.ParentUuid = SelectedCamera.ParentUuid;
                imageCamera.m_ImageCameraDayNight = cameraDayNight;

                configMan.RequestCall(REQ_TYPE.SET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { imageCamera });
                RaisePropertyChanged("SelectedDayNightModeIdx");
                

            }
        }


        #endregion

        #region Method



        /// <summary>
        /// Resets the preset controls and shows an empty preset list first, so the previous
        /// camera's presets disappear even if the new unit is not a usable camera.
        /// </summary>
        private void AfterSelectedUnit(Message message)
        {
            IsEnabledPreset = false;
            IsEnabledPresetGroup = false;
            RaisePropertyChanged("IsEnabledPresetName");

            // An empty PtzCtrl gives a model with no items, which clears the bound preset list.
            PtzCtrl ptzCtrl = new PtzCtrl();
            SelectedCameraptzCtrl = new PtzCtrlModel(ptzCtrl, SUB_REQ_TYPE.SUB_PTZ_LIST);

            // 선택한 장치가 카메라인 경우
            if (this.AssignmentSiteViewModel.SelectedUnit.UnitType == typeof(Camera))
            {
                // 선택한 카메라가 Online 상태가 아니라면 리턴한다.
                if (!(((uint)this.AssignmentSiteViewModel.SelectedUnit.BaseUnit.Status & (uint)UNIT_STATUS.STATUS_ONLINE) == (uint)UNIT_STATUS.STATUS_ONLINE))
                    return;
                // Retry counters are cleared per selection, so each newly selected camera gets one
                // retry for each failure kind in ResCameraPresetList.
                CntPTZNotReady = 0;
                CntUnknownCamera = 0;
                SelectedCamera = new CameraModel(this.AssignmentSiteViewModel.SelectedUnit.BaseUnit);
                if (!(SelectedCamera.Unit is Camera)) return;

                // Only image and focus options are requested here; the preset list is requested
                // once a tile status arrives in ResGetTileStatus.
                ImageCameraOptions op = new ImageCameraOptions();
                op.Uuid = SelectedCamera.UID;
                op.ParentUuid = SelectedCamera.ParentUuid;
                configMan.RequestCall(REQ_TYPE.GET_IMAGE_SETTINGS_OPTIONS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { op });

                ImageFocusOptions imageFocusOptions = new ImageFocusOptions();
                imageFocusOptions.Uuid = SelectedCamera.UID;
                imageFocusOptions.ParentUuid = SelectedCamera.ParentUuid;
                configMan.RequestCall(REQ_TYPE.GET_IMAGE_FOCUS_OPTIONS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { imageFocusOptions });
            }

            // Runs for non-camera units too, resetting the controls of whatever camera
            // SelectedCamera still holds; an offline camera returns earlier and skips this and the
            // mask-mode refresh.
            InitCameraSettingControls();

            RaisePropertyChanged("IsEnabledMaskMode");

        }

        /// <summary>
        /// Puts every image control back into its empty, disabled state before the options reply
        /// refills it, so a camera that answers nothing shows no stale values.
        /// </summary>
        private void InitCameraSettingControls()
        {
            
            if (SelectedCamera == null) return;

            // Simple focus availability is taken from the PTZ_CAP_DIGITAL_WDR capability bit.
            IsEnabledSimpleFocus = (SelectedCamera.PtzCap & PTZ_CAP.PTZ_CAP_DIGITAL_WDR) == PTZ_CAP.PTZ_CAP_DIGITAL_WDR;



            // The lists are cleared in place and the index fields are written directly, which
            // sends no requests to the camera; List<T> raises no change events, so the
            // notifications below make the bindings re-read.
            LstWDRMode.Clear();
            Trace.WriteLine("LstWDRMode.Clear();");
            LstDayNightMode.Clear();
            IsEnabledWDRMode = false;
            IsEnabledWDRLevel = false;
            IsEnabledDayNightMode = false;
            IsEnabledPIrisValue = false;
            IsEnabledFocus = false;
            IsEnabledZoom = false;
            pIrisValue = 0;
            selectedWDRModeIdx = -1;
            selectedWDRLevelIdx = -1;
            selectedDayNightModeIdx = -1;


            RaisePropertyChanged("LstWDRMode");
            RaisePropertyChanged("LstDayNightMode");
            RaisePropertyChanged("PIrisValue");
            RaisePropertyChanged("SelectedWDRModeIdx");
            RaisePropertyChanged("SelectedWDRLevelIdx");
            RaisePropertyChanged("SelectedDayNightModeIdx");
        }

        /// <summary>
        /// Re-reads the camera from the current tree selection and asks for its presets in one of
        /// two ways: dewarped fisheye/panorama views ask for stored absolute positions, ordinary
        /// cameras ask for the preset list only when they have both the PTZ unit capability and the
        /// PTZ_CAP_AF bit; any other camera gets no request.
        /// </summary>
        private void GetCameraPresetList()
        {
            SelectedCamera = new CameraModel(this.AssignmentSiteViewModel.SelectedUnit.BaseUnit);
            if (!(SelectedCamera.Unit is Camera)) return;
            PtzCtrl ptzCtrl = new PtzCtrl();
            ptzCtrl.Uuid = selectedCamera.UID;
            ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_GET_PRESET_POS;
            ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP;

            if ((SelectedCamera.SubType == CHANNEL_SUB_TYPE.FISHEYE || SelectedCamera.SubType == CHANNEL_SUB_TYPE.PANORAMA) && FisheyeDewarpOn)
            {
                // Dewarped views get presets but no preset groups, and this branch is chosen
                // before the PTZ capability check.
                IsEnabledPreset = true;
                IsEnabledPresetGroup = false;
                configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION, new List<BaseObj>() { ptzCtrl });
            }

            else if ((SelectedCamera.UnitCap & UINT_CAP.UNIT_CAP_PTZ) == UINT_CAP.UNIT_CAP_PTZ && (SelectedCamera.PtzCap & PTZ_CAP.PTZ_CAP_AF) == PTZ_CAP.PTZ_CAP_AF)
            {
                configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new List<BaseObj>() { ptzCtrl });
            }
        }

        /// <summary>
        /// Count retries per failure kind for the current selection; AfterSelectedUnit resets both
        /// to 0.
        /// </summary>
        int CntPTZNotReady = 0;
        int CntUnknownCamera = 0;
        /// <summary>
        /// Stores the dewarp flag before requesting presets because GetCameraPresetList picks its
        /// branch from that flag.
        /// </summary>
        private void ResGetTileStatus(Message message)
        {
            TileStatus ts = (TileStatus)message.Payload;
            FisheyeDewarpOn = ts.m_bFishEyeDewarpOn;
            
            GetCameraPresetList();

        }

        /// <summary>
        /// Handles every preset reply: retries once on an unknown camera or a PTZ protocol that is
        /// not ready, fills the list on success, re-reads the list after an add or delete, and
        /// warns on a duplicate name; the payload's first data item must be a PtzCtrl when the code
        /// is success.
        /// </summary>
        private void ResCameraPresetList(Message message)
        {
            if (SelectedCamera == null) return;

            RequestObj retObj = (RequestObj)message.Payload;

            if (retObj.m_nResCode == RES_CODE.FAIL_UNKNOWN_CAMERA)
            {
                // Asks again once per camera selection, using the current tree selection.
                if (CntUnknownCamera != 0)
                    return;

                CntUnknownCamera++;
                GetCameraPresetList();
            }
            else if (retObj.m_nResCode == RES_CODE.FAIL_PTZ_PROTOCOL_NOT_READY )
            {
                if (CntPTZNotReady != 0)
                    return;

                // Pauses the handling thread for 500 ms before the single retry, so a second
                // not-ready reply for this selection is ignored.
                Thread.Sleep(500);
                CntPTZNotReady++;
                GetCameraPresetList();
            }
            else if (retObj.m_nResCode == RES_CODE.RES_CODE_SUCCESS)
            { 

                PtzCtrl ptzCtrl = (PtzCtrl)retObj.m_lstData[0];

                if (retObj.m_nSubCommand == SUB_REQ_TYPE.SUB_PTZ_LIST)
                {

                    if (ptzCtrl.m_nAction == PTZ_ACTION.PTZ_ACTION_GET_PRESET_POS)
                    {
                        IsEnabledPreset = true;
                        IsEnabledPresetGroup = true;

                        isSelectedCameraHasHomePosition = false;
                        // Cameras with a home position get a synthetic entry at index 0 named
                        // HomePosition, which shifts the combo mapping so position equals preset
                        // number.
                        if ((SelectedCamera.PtzCap & PTZ_CAP.PTZ_CAP_HOME_POSITION) == PTZ_CAP.PTZ_CAP_HOME_POSITION)
                        {
                            PtzCtrl.ListItem listItemC = new PtzCtrl.ListItem();
                            listItemC.m_nIndex = 0;
                            listItemC.m_strName = "HomePosition";

                            ptzCtrl.m_lstItem.Insert(0, listItemC);
                            isSelectedCameraHasHomePosition = true;
                        }
                        
                        SelectedCameraptzCtrl = new PtzCtrlModel(ptzCtrl, retObj.m_nSubCommand);
                        // Resetting to position 0 refreshes the name box and the name-box enable
                        // state for the new list.
                        SelectedPresetIndex = 0;
                    }
                    else if (ptzCtrl.m_nAction == PTZ_ACTION.PTZ_ACTION_ADD_PRESET ||
                        ptzCtrl.m_nAction == PTZ_ACTION.PTZ_ACTION_DEL_PRESET)
                    {
                        // An add or delete reply on the list path triggers a fresh read, so the
                        // shown list comes from the camera; other actions such as go-to or home
                        // preset change nothing here.
                        GetCameraPresetList();
                    }

                }
                else if (retObj.m_nSubCommand == SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION)
                {
                    // Absolute-position reply for dewarped views: the list returned is kept in the
                    // model and later copied as a whole by GetAbsPosition and DeletePresetExecute.
                    IsEnabledPreset = true;
                    isEnabledPresetGroup = false;

                    isSelectedCameraHasHomePosition = false;
                    // Inserts a default HomePosition at index 0 when the list is empty or starts
                    // with another index, and otherwise just marks the existing index 0 entry as
                    // home; either way this branch always ends with the home flag set.
                    if (ptzCtrl.m_lstItem.Count == 0 || (ptzCtrl.m_lstItem.Count > 0 && ptzCtrl.m_lstItem[0].m_nIndex != 0))
                    {
                        PtzCtrl.ListItem listItemC = new PtzCtrl.ListItem();
                        // Default view values depend on the sub type and, for fisheye, on install
                        // type; a sub type matching neither test keeps the item's default pan,
                        // tilt and zoom.
                        if ((SelectedCamera.SubType & CHANNEL_SUB_TYPE.PANORAMA) == CHANNEL_SUB_TYPE.PANORAMA)
                        {
                            listItemC.m_fPan = 0.0f;
                            listItemC.m_fTilt = 0.0f;
                            listItemC.m_fZoom = 114.59f;
                        }
                        else if ((SelectedCamera.SubType & CHANNEL_SUB_TYPE.FISHEYE) == CHANNEL_SUB_TYPE.FISHEYE)
                        {
                            if (SelectedCamera.CameraInstallType == PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_CEILING)
                            {
                                listItemC.m_fPan = 0.5f;
                                listItemC.m_fTilt = 0.5f;
                                listItemC.m_fZoom = 1.5f;
                            }
                            else if (SelectedCamera.CameraInstallType == PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_WALL)
                            {
                                listItemC.m_fPan = 0.0f;
                                listItemC.m_fTilt = 0.6f;
                                listItemC.m_fZoom = 1.5f;
                            }
                            else if (SelectedCamera.CameraInstallType == PTZ_INSTALL_TYPE.PTZ_INSTALL_TYPE_DESK)
                            {
                                listItemC.m_fPan = 0.0f;
                                listItemC.m_fTilt = 0.7f;
                                listItemC.m_fZoom = 1.5f;
                            }
                            else
                            {
                                listItemC.m_fPan = 0.0f;
                                listItemC.m_fTilt = 0.6f;
                                listItemC.m_fZoom = 1.5f;
                            }
                        }
                        

                        listItemC.m_nIndex = 0;
                        listItemC.m_strName = "HomePosition";

                        ptzCtrl.m_lstItem.Insert(0, listItemC);
                        isSelectedCameraHasHomePosition = true;
                    }
                    else if (ptzCtrl.m_lstItem.Count > 0 && ptzCtrl.m_lstItem[0].m_nIndex == 0)
                        isSelectedCameraHasHomePosition = true;

                   
                    
                    SelectedCameraptzCtrl = new PtzCtrlModel(ptzCtrl, retObj.m_nSubCommand);
                    SelectedPresetIndex = 0;
                    
                }
               
            }
            else if (retObj.m_nResCode == RES_CODE.FAIL_EXIST_PRESETNAME)
            {
                // The camera rejected the name as already used, so the user is warned and the list
                // is left as it was.
                OneBtnMessageViewModel message_vm = new OneBtnMessageViewModel();
                message_vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_EXIST_PRESET_NAME");
                message_vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message_vm);
            }
            // The minimum selectable preset number depends on the home flag and dewarp state just
            // updated, so the combo source is rebuilt after every reply.
            RaisePropertyChanged("LstPresetIndex");
         
        }


        /// <summary>
        /// Moves the camera to SelectedPresetItem: dewarped views send an absolute move to the
        /// stored pan, tilt and zoom at speed 50, ordinary cameras send a home-position command for
        /// the home item and a go-to-preset command with the preset number for any other item.
        /// </summary>
        private void MovePreset()
        {
            if ((SelectedCamera.SubType == CHANNEL_SUB_TYPE.FISHEYE || SelectedCamera.SubType == CHANNEL_SUB_TYPE.PANORAMA) && FisheyeDewarpOn)
            {
                PtzCtrl ptzCtrl = new PtzCtrl();

                ptzCtrl.Uuid = ((Camera)SelectedCamera.Unit).Uuid;
                ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_PTZ;
                ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_ABS_MOVE;
                ptzCtrl.m_fPan = SelectedPresetItem.PanF;
                ptzCtrl.m_fTilt = SelectedPresetItem.TiltF;
                ptzCtrl.m_fZoom = SelectedPresetItem.ZoomF;
                ptzCtrl.m_nSpeed = 50;

                configMan.RequestCall(REQ_TYPE.SET_PTZ_ABS_MOVE, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION, new List<BaseObj>() { ptzCtrl });

            }
            else
            {
                if (SelectedPresetItem.IsHomePosition)
                {
                    PtzCtrl ptzCtrl = new PtzCtrl();
                    PtzCtrl.ListItem listItem = new PtzCtrl.ListItem();
                    listItem.m_nIndex = SelectedPresetItem.Index;
                    listItem.m_strName = SelectedPresetItem.Name;

                    ptzCtrl.m_lstItem.Add(listItem);

                    ptzCtrl.Uuid = SelectedCamera.UID;

                    ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_CONTROL;
                    ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_HOME_PRESET;


                    configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new List<BaseObj>() { ptzCtrl });
                }
                else
                {

                    PtzCtrl ptzCtrl = new PtzCtrl();
                    PtzCtrl.ListItem listItem = new PtzCtrl.ListItem();
                    listItem.m_nIndex = SelectedPresetItem.Index;
                    listItem.m_strName = SelectedPresetItem.Name;

                    ptzCtrl.m_lstItem.Add(listItem);

                    ptzCtrl.Uuid = SelectedCamera.UID;

                    ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP;
                    ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_GOTO_PRESET;

                    configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new List<BaseObj>() { ptzCtrl });
                }
            }
        }

        /// <summary>
        /// Each read creates a new RelayCommand bound to SavePresetExecute.
        /// </summary>
        public ICommand SavePresetCommand
        {
            get
            {
                return new RelayCommand(this.SavePresetExecute);
            }
        }

        /// <summary>
        /// Validates the name, refuses when the list already holds exactly 127 items, then saves:
        /// dewarped views first fetch the current absolute position, the home item named
        /// HomePosition is saved as home position, and anything else is added as a numbered preset.
        /// </summary>
        void SavePresetExecute()
        {
            // Preset 명 Validation Check

            if (IsValidPresetName() == false)
            {
                return;
            }

            // The warning fires only when the count equals 127; the list count includes any
            // HomePosition entry.
            if (SelectedCameraptzCtrl.LstItemModel.Count == 127)
            {
                OneBtnMessageViewModel message_vm = new OneBtnMessageViewModel();
                message_vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CANNOT_127PRESET");
                message_vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message_vm);
                return;
            }

            if ((SelectedCamera.SubType == CHANNEL_SUB_TYPE.FISHEYE || SelectedCamera.SubType == CHANNEL_SUB_TYPE.PANORAMA) && FisheyeDewarpOn)
            {
                PtzCtrl ptzCtrl = new PtzCtrl();

                ptzCtrl.ParentUuid = SelectedCamera.ParentUuid;
                ptzCtrl.Uuid = SelectedCamera.UID;
                ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_GET_ABS_POS;
                ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_PTZ;

                // One-shot handler: GetAbsPosition deregisters itself on its first call, so each
                // save registers it again before the position request is sent.
                messenger.Messenger.Register<Message>("GetAbsPosition", GetAbsPosition);
                configMan.RequestCall(REQ_TYPE.SET_PTZ_ABS_MOVE, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION, new List<BaseObj>() { ptzCtrl });


            }
            else
            {
                if (SelectedPresetItem != null && SelectedPresetItem.IsHomePosition && SelectedPresetName == "HomePosition")
                {
                    PtzCtrl ptzCtrl = new PtzCtrl();
                    PtzCtrl.ListItem listItem = new PtzCtrl.ListItem();

                    listItem.m_nIndex = SelectedPresetItem.Index;
                    listItem.m_strName = SelectedPresetItem.Name;
                    ptzCtrl.m_lstItem.Add(listItem);

                    ptzCtrl.Uuid = SelectedCamera.UID;
                    ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_CONTROL;
                    ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_SAVE_HOME_POS;

                    configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new List<BaseObj>() { ptzCtrl });
                }
                else
                {
                    PtzCtrl ptzCtrl = new PtzCtrl();
                    PtzCtrl.ListItem listItem = new PtzCtrl.ListItem();

                    // Maps the combo position to a preset number, e.g. position 2 without home
                    // position saves preset 3.
                    if (isSelectedCameraHasHomePosition)
                        listItem.m_nIndex = (uint)SelectedPresetIndex;
                    else
                        listItem.m_nIndex = (uint)(SelectedPresetIndex + 1);

                    listItem.m_strName = SelectedPresetName;

                    ptzCtrl.m_lstItem.Add(listItem);

                    ptzCtrl.Uuid = SelectedCamera.UID;
                    ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_ADD_PRESET;
                    ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP;
                    configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new List<BaseObj>() { ptzCtrl });
                }
            }
        }

        /// <summary>
        /// Accepts only non-empty names made of ASCII letters and digits, e.g. Gate1 passes while
        /// Gate 1 or a name with non-Latin letters is rejected; on failure a warning dialog with
        /// the matching message is shown and false is returned.
        /// </summary>
        private bool IsValidPresetName()
        {
            bool bValid = true;
            string strErrMsg = "";

            string input = SelectedPresetName;

            if(string.IsNullOrEmpty(input))
            {
                bValid = false;
                strErrMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_PRESET_NAME");
            }
            else if (!Regex.IsMatch(input, "^[a-zA-Z0-9]+$"))
            {
                bValid = false;
                strErrMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_PRESET_ONLY");
            }

            if (!bValid)
            {
                OneBtnMessageViewModel message_vm = new OneBtnMessageViewModel();
                message_vm.Message = strErrMsg;
                message_vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message_vm);
            }
            
            return bValid;
        }

        /// <summary>
        /// Completes a dewarped save: takes the position just read from the camera, merges a new
        /// item with that pan, tilt and zoom into a copy of the whole current list, and sends the
        /// full list back.
        /// </summary>
        private void GetAbsPosition(Message message)
        {
            PtzCtrl ptzCtrlResponse = (PtzCtrl)message.Payload;
            messenger.Messenger.DeRegister("GetAbsPosition", new Action<Message>(GetAbsPosition));

            PtzCtrl ptzCtrl = new PtzCtrl();

            ptzCtrl.ParentUuid = SelectedCamera.ParentUuid;
            ptzCtrl.Uuid = SelectedCamera.UID;
            ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP;
            ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_ADD_PRESET;
            // Copies by position from the model's underlying PtzCtrl, so the model item count and
            // that control's item list must match in length.
            for (int i = 0; i < SelectedCameraptzCtrl.LstItemModel.Count; i++)
            {
                ptzCtrl.m_lstItem.Add(((PtzCtrl)SelectedCameraptzCtrl.Control).m_lstItem[i]);
            }

            PtzCtrl.ListItem listItem = new PtzCtrl.ListItem();

            if (isSelectedCameraHasHomePosition)
                listItem.m_nIndex = (uint)SelectedPresetIndex;
            else
                listItem.m_nIndex = (uint)(SelectedPresetIndex + 1);

            listItem.m_strName = SelectedPresetName;
            listItem.m_fPan = ptzCtrlResponse.m_fPan;
            listItem.m_fTilt = ptzCtrlResponse.m_fTilt;
            listItem.m_fZoom = ptzCtrlResponse.m_fZoom;

            // Stays true only when no existing item has the new preset number; a match is
            // overwritten in place with the new name and position.
            bool isSamePresetIndex = true;
            int insertIndex = -1;

            // Tracks the last item with a smaller number, e.g. numbers [0,2,5] with new number 3
            // give insertIndex 1 and the item lands between 2 and 5; when no item is smaller the
            // new one is appended.
            for (int i = 0; i < ptzCtrl.m_lstItem.Count; i++)
            {
                if (ptzCtrl.m_lstItem[i].m_nIndex == listItem.m_nIndex)
                {
                    isSamePresetIndex = false;

                    ptzCtrl.m_lstItem[i] = listItem;
                    
                }
                else if (ptzCtrl.m_lstItem[i].m_nIndex < listItem.m_nIndex)
                    insertIndex = i;
            }

            if (isSamePresetIndex)
            {
                if (insertIndex == -1)
                    ptzCtrl.m_lstItem.Add(listItem);
                else
                    ptzCtrl.m_lstItem.Insert(insertIndex + 1, listItem);

            }

            configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION, new List<BaseObj>() { ptzCtrl });
        }

        public ICommand DeletePresetCommand
        {
            get
            {
                return new RelayCommand(this.DeletePresetExecute);
            }
        }

        /// <summary>
        /// Deletes the selected preset: a null name stops at once, dewarped views send the whole
        /// list minus the matching number, ordinary cameras send a delete for that single preset
        /// number.
        /// </summary>
        void DeletePresetExecute()
        {
            if (SelectedPresetName == null)
            {
                return;
            }


            if ((SelectedCamera.SubType == CHANNEL_SUB_TYPE.FISHEYE || SelectedCamera.SubType == CHANNEL_SUB_TYPE.PANORAMA) && FisheyeDewarpOn)
            {
                PtzCtrl ptzCtrl = new PtzCtrl();

                ptzCtrl.ParentUuid = SelectedCamera.ParentUuid;
                ptzCtrl.Uuid = SelectedCamera.UID;
                ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_DEL_PRESET;
                ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP;
                // Copies the list from the model's underlying PtzCtrl by position, as in
                // GetAbsPosition, then removes the entry whose number matches the selected
                // position.
                for (int i = 0; i < SelectedCameraptzCtrl.LstItemModel.Count; i++)
                {
                    ptzCtrl.m_lstItem.Add(((PtzCtrl)SelectedCameraptzCtrl.Control).m_lstItem[i]);
                }
                int nLDeletedIndex = -1;
                for (int j = 0; j < ptzCtrl.m_lstItem.Count; j++)
                {
                    if (isSelectedCameraHasHomePosition)
                    {
                        if (ptzCtrl.m_lstItem[j].m_nIndex == (uint)SelectedPresetIndex)
                        {
                            nLDeletedIndex = (int)ptzCtrl.m_lstItem[j].m_nIndex;
                            ptzCtrl.m_lstItem.RemoveAt(j);
                        }
                    }
                    else
                    {
                        if (ptzCtrl.m_lstItem[j].m_nIndex == (uint)SelectedPresetIndex + 1)
                        {
                            nLDeletedIndex = (int)ptzCtrl.m_lstItem[j].m_nIndex;
                            ptzCtrl.m_lstItem.RemoveAt(j);
                        }
                    }
                    
                }
                configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_ABS_POSITION, new List<BaseObj>() { ptzCtrl });

            }
            else
            {
                PtzCtrl ptzCtrl = new PtzCtrl();
                PtzCtrl.ListItem listItem = new PtzCtrl.ListItem();

                // Same position-to-number mapping as saving, e.g. position 0 without home position
                // deletes preset 1.
                if (isSelectedCameraHasHomePosition)
                    listItem.m_nIndex = (uint)SelectedPresetIndex;
                else
                    listItem.m_nIndex = (uint)(SelectedPresetIndex + 1);

                listItem.m_strName = SelectedPresetName;

                ptzCtrl.m_lstItem.Add(listItem);

                ptzCtrl.Uuid = SelectedCamera.UID;
                ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_DEL_PRESET;
                ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_SETUP;
                configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new List<BaseObj>() { ptzCtrl });
            }
        }


        

        public ICommand PopPresetGroupCommand
        {
            get
            {
                return new RelayCommand<UIElement>(ui => PopPresetGroupExecute(ui));
            }
        }

        /// <summary>
        /// Starts the shared preset group view model and hands it the current preset list model
        /// before the camera's group list is requested by its UID.
        /// </summary>
        private void PopPresetGroupExecute(UIElement targetUI)
        {
            PresetGroupViewModel = PresetGroupViewModel.Instance;
            PresetGroupViewModel.StartService();
            PresetGroupViewModel.SelectedCameraptzCtrl = SelectedCameraptzCtrl;

            PresetGroupCtrl pResetGroupCtrl = new PresetGroupCtrl();
            pResetGroupCtrl.m_CamUuid = SelectedCamera.UID;

            configMan.RequestCall(CommonLib.REQ_TYPE.REQ_TYPE_READ, CommonLib.SUB_REQ_TYPE.SUB_PRESET_GROUP_LIST, (new List<BaseObj> { pResetGroupCtrl }));
        }

        

        /// <summary>
        /// Keeps only Site and Recorder of exactly those types plus anything that is a Camera,
        /// feeds them to the tree, then deregisters so later unit lists under this name are
        /// ignored; the payload must be an IEnumerable of BaseObj.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            IEnumerable<BaseObj> result = (message.Payload as IEnumerable<BaseObj>).Where(
                           e => (e.GetType() == typeof(Site) || e.GetType() == typeof(Recorder) || e is Camera))
                           .Select(e => e);
            this.AssignmentSiteViewModel.SetUnits(result);
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
        }

        /// <summary>
        /// Applies the same type filter to updated units and passes them to the tree; if the
        /// selected camera is among them and the tree holds exactly one unit for its Uuid in
        /// linearDevices, SelectedCamera is rebuilt from that unit.
        /// </summary>
        private void OnUpdateUnitList(Message message)
        {

            IEnumerable<BaseObj> updatedUnits = (message.Payload as IEnumerable<BaseObj>).Where(
                    e => (e.GetType() == typeof(Site) || e.GetType() == typeof(Recorder)
                    || e is Camera))
                    .Select(e => (BaseUnit)e);
            this.AssignmentSiteViewModel.UpdateUnitList(updatedUnits);

            if (SelectedCamera != null)
            {
                BaseUnit changeCamInfo = null;
                // The filtered sequence is deferred, so this search, and First below, run the
                // Where filter again on the payload.
                if (updatedUnits.Any(u => ((BaseUnit)u).Uuid == SelectedCamera.UID))
                    changeCamInfo = (BaseUnit)(updatedUnits.First(u => ((BaseUnit)u).Uuid == SelectedCamera.UID));

                if (changeCamInfo != null)
                {
                    if (this.AssignmentSiteViewModel.linearDevices.ContainsKey(changeCamInfo.Uuid) == true)
                    {
                        List<UnitModel> linearDeviceUnits = this.AssignmentSiteViewModel.linearDevices[changeCamInfo.Uuid];
                        if (linearDeviceUnits.Count == 1)
                            SelectedCamera = new CameraModel((BaseUnit)linearDeviceUnits[0].Unit);
                    }
                }
            }
        }


        /// <summary>
        /// Refreshes device and camera names in the tree when the use-device-name option changes.
        /// </summary>
        void OnChangeUseDeviceNameOption(Message obj)
        {
            AssignmentSiteViewModel.UpdateDeviceAndCameraNameByUseDeviceNameOption();
        }


        #region PanoramaZoomMode

        public RelayCommand EnterMaskModeCommand
        {
            get { return new RelayCommand(EnterMaskModeExecute); }
        }

        /// <summary>
        /// Sets the flag and switches the screen control to mask mode so the user can draw mask
        /// figures.
        /// </summary>
        private void EnterMaskModeExecute()
        {
            IsMaskMode = true;
            messenger = App.GetContainer().Resolve<IMessengerService>();
            messenger.SetXScreenMaskMode((int)XSCREEN_MODE.MODE_MASK);

        }


        public RelayCommand ExitMaskModeCommand
        {
            get { return new RelayCommand(ExitMaskModeExecute); }
        }

        /// <summary>
        /// Returns the screen to view mode, then asks it for the drawn mask settings; the answer
        /// arrives as ResXScreenMaskSettings.
        /// </summary>
        private void ExitMaskModeExecute()
        {
            IsMaskMode = false;
            messenger = App.GetContainer().Resolve<IMessengerService>();
            messenger.SetXScreenMaskMode((int)XSCREEN_MODE.MODE_VIEW);
            messenger.ReqXScreenMaskSettings(0);
        }

        /// <summary>
        /// Turns each drawn figure into a MaskRect with its points and original size and sends them
        /// all as one camera mask for the selected camera; the payload must be a List of Figure.
        /// </summary>
        private void ResXScreenMaskSettings(Message message)
        {
            List<Figure> figures = message.Payload as List<Figure>;

            CameraMask cameraMask = new CameraMask();
            cameraMask.Uuid = SelectedCamera.UID;
            cameraMask.ParentUuid = SelectedCamera.ParentUuid;

            foreach(Figure figure in figures)
            {
                MaskRect maskRect = new MaskRect();
                maskRect.m_lstPoints = figure.m_lstPoints;
                maskRect.sizeOrg = figure.m_SizeOrg;
                cameraMask.m_ltMask.Add(maskRect);
            }

            configMan.RequestCall(REQ_TYPE.SET_CAMERA_MASK_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { cameraMask });
        }

        #endregion

        public RelayCommand FocusNearCommand
        {
            get { return new RelayCommand(FocusNearExecute); }
        }

        /// <summary>
        /// Focus steps toward near as a negative value: index 0 sends -100, index 1 sends -10, any
        /// other index sends -1.
        /// </summary>
        private void FocusNearExecute()
        {
            ImageFocusControl imageFocus = new ImageFocusControl();
            imageFocus.Uuid = SelectedCamera.UID;
            imageFocus.ParentUuid = SelectedCamera.ParentUuid;

            imageFocus.m_nParameter = IMAGE_FOCUS_PARAM.VALUE_FOCUS;

            if(SelectedFocusValueIdx == 0)
                imageFocus.m_nFocus = -100;
            else if(SelectedFocusValueIdx == 1)
                imageFocus.m_nFocus = -10;
            else 
                imageFocus.m_nFocus = -1;

            configMan.RequestCall(REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { imageFocus });
        }


        public RelayCommand FocusFarCommand
        {
            get { return new RelayCommand(FocusFarExecute); }
        }

        /// <summary>
        /// Mirror of FocusNearExecute with positive steps: index 0 sends 100, index 1 sends 10, any
        /// other index sends 1.
        /// </summary>
        private void FocusFarExecute()
        {
            
            ImageFocusControl imageFocus = new ImageFocusControl();
            imageFocus.Uuid = SelectedCamera.UID;
            imageFocus.ParentUuid = SelectedCamera.ParentUuid;

            imageFocus.m_nParameter = IMAGE_FOCUS_PARAM.VALUE_FOCUS;

            if(SelectedFocusValueIdx == 0)
                imageFocus.m_nFocus = 100;
            else if(SelectedFocusValueIdx == 1)
                imageFocus.m_nFocus = 10;
            else 
                imageFocus.m_nFocus = 1;

            configMan.RequestCall(REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { imageFocus });

        }
        public RelayCommand SimpleFocusCommand
        {
            get { return new RelayCommand(SimpleFocusExecute); }
        }

        /// <summary>
        /// Sends a one-shot simple focus control action for the selected camera through the PTZ
        /// control request.
        /// </summary>
        private void SimpleFocusExecute()
        {
            PtzCtrl ptzCtrl = new PtzCtrl();
            ptzCtrl.Uuid = SelectedCamera.UID;
            ptzCtrl.m_nAction = PTZ_ACTION.PTZ_ACTION_SIMPLE_FOCUS;
            ptzCtrl.m_nCommand = PTZ_COMMAND.PTZ_COMMAND_CONTROL;

            configMan.RequestCall(REQ_TYPE.GET_PTZ_CONTROL, SUB_REQ_TYPE.SUB_PTZ_LIST, new List<BaseObj>() { ptzCtrl });
        }

        public RelayCommand ZoomInCommand
        {
            get { return new RelayCommand(ZoomInExecute); }
        }

        /// <summary>
        /// Zoom-in steps are negative: index 0 sends -100, index 1 sends -10, any other index sends
        /// -1.
        /// </summary>
        private void ZoomInExecute()
        {
            
            ImageFocusControl imageFocus = new ImageFocusControl();
            imageFocus.Uuid = SelectedCamera.UID;
            imageFocus.ParentUuid = SelectedCamera.ParentUuid;

            imageFocus.m_nParameter = IMAGE_FOCUS_PARAM.VALUE_ZOOM;

            if (SelectedZoomValueIdx == 0)
                imageFocus.m_nZoom = -100;
            else if (SelectedZoomValueIdx == 1)
                imageFocus.m_nZoom = -10;
            else 
                imageFocus.m_nZoom = -1;

            configMan.RequestCall(REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { imageFocus });
        }

        public RelayCommand ZoomOutCommand
        {
            get { return new RelayCommand(ZoomOutExecute); }
        }

        /// <summary>
        /// Zoom-out steps are positive: index 0 sends 100, index 1 sends 10, any other index sends
        /// 1.
        /// </summary>
        private void ZoomOutExecute()
        {
            ImageFocusControl imageFocus = new ImageFocusControl();
            imageFocus.Uuid = SelectedCamera.UID;
            imageFocus.ParentUuid = SelectedCamera.ParentUuid;

            imageFocus.m_nParameter = IMAGE_FOCUS_PARAM.VALUE_ZOOM;

            if (SelectedZoomValueIdx == 0)
                imageFocus.m_nZoom = 100;
            else if (SelectedZoomValueIdx == 1)
                imageFocus.m_nZoom = 10;
            else
                imageFocus.m_nZoom = 1;

            configMan.RequestCall(REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { imageFocus });
        }

        /// <summary>
        /// Handles image replies for the selected camera and ignores any reply whose code is not
        /// success; the options reply always ends by requesting current settings, so the lists
        /// exist before the settings reply looks up its indices.
        /// </summary>
        private void ResImageSettings(Message message)
        {
            RequestObj retObj = message.Payload as RequestObj;

            
            if (retObj.m_nResCode != RES_CODE.RES_CODE_SUCCESS)
                return;

            switch (retObj.m_nCommand)
            {
                case REQ_TYPE.GET_IMAGE_SETTINGS_OPTIONS:

                    ImageCameraOptions imageCameraOptions = (ImageCameraOptions)retObj.m_lstData[0];

                    List<string> lstWDRMode = new List<string>();
                    List<string> lstDayNightMode = new List<string>();

                    // Each supported mode is a bit in the range mask and is added by its enum
                    // name, e.g. a range with the OFF and WDR bits gives [OFF, WDR].
                    if ((imageCameraOptions.m_nCompensationModeRange & (int)IMAGE_CAMERA_COMPENSATION_MODE.OFF) == (int)IMAGE_CAMERA_COMPENSATION_MODE.OFF)
                    {
                        lstWDRMode.Add(IMAGE_CAMERA_COMPENSATION_MODE.OFF.ToString());
                        Trace.WriteLine("LstWDRMode.OFF 추가");
                    }
                    if ((imageCameraOptions.m_nCompensationModeRange & (int)IMAGE_CAMERA_COMPENSATION_MODE.BLC) == (int)IMAGE_CAMERA_COMPENSATION_MODE.BLC)
                    {
                        lstWDRMode.Add(IMAGE_CAMERA_COMPENSATION_MODE.BLC.ToString());
                        Trace.WriteLine("LstWDRMode.BLC 추가");
                    }
                    if ((imageCameraOptions.m_nCompensationModeRange & (int)IMAGE_CAMERA_COMPENSATION_MODE.HLC) == (int)IMAGE_CAMERA_COMPENSATION_MODE.HLC)
                    {
                        lstWDRMode.Add(IMAGE_CAMERA_COMPENSATION_MODE.HLC.ToString());
                        Trace.WriteLine("LstWDRMode.HLC 추가");
                    }
                    if ((imageCameraOptions.m_nCompensationModeRange & (int)IMAGE_CAMERA_COMPENSATION_MODE.WDR) == (int)IMAGE_CAMERA_COMPENSATION_MODE.WDR)
                    {
                        lstWDRMode.Add(IMAGE_CAMERA_COMPENSATION_MODE.WDR.ToString());
                        Trace.WriteLine("LstWDRMode.WDR 추가");
                    }

                    if ((imageCameraOptions.m_nDayNightModeRange & (int)IMAGE_CAMERA_DAYNIGHT_MODE.COLOR) == (int)IMAGE_CAMERA_DAYNIGHT_MODE.COLOR)
                        lstDayNightMode.Add(IMAGE_CAMERA_DAYNIGHT_MODE.COLOR.ToString());
                    if ((imageCameraOptions.m_nDayNightModeRange & (int)IMAGE_CAMERA_DAYNIGHT_MODE.BW) == (int)IMAGE_CAMERA_DAYNIGHT_MODE.BW)
                        lstDayNightMode.Add(IMAGE_CAMERA_DAYNIGHT_MODE.BW.ToString());
                    if ((imageCameraOptions.m_nDayNightModeRange & (int)IMAGE_CAMERA_DAYNIGHT_MODE.AUTO) == (int)IMAGE_CAMERA_DAYNIGHT_MODE.AUTO)
                        lstDayNightMode.Add(IMAGE_CAMERA_DAYNIGHT_MODE.AUTO.ToString());
                    if ((imageCameraOptions.m_nDayNightModeRange & (int)IMAGE_CAMERA_DAYNIGHT_MODE.EXTERNALBW) == (int)IMAGE_CAMERA_DAYNIGHT_MODE.EXTERNALBW)
                        lstDayNightMode.Add(IMAGE_CAMERA_DAYNIGHT_MODE.EXTERNALBW.ToString());
                    if ((imageCameraOptions.m_nDayNightModeRange & (int)IMAGE_CAMERA_DAYNIGHT_MODE.SCHEDULE) == (int)IMAGE_CAMERA_DAYNIGHT_MODE.SCHEDULE)
                        lstDayNightMode.Add(IMAGE_CAMERA_DAYNIGHT_MODE.SCHEDULE.ToString());
                    
                    // Each control is enabled when its action mask has the SET bit; WDR mode and
                    // WDR level both follow the compensation mode action, and the P-Iris check
                    // uses the backlight SET value as well.
                    IsEnabledWDRMode = (imageCameraOptions.m_nCompensationModeAction & (int)IMAGE_CAMERA_BACKLIGHT_ACTION.SET) ==  (int)IMAGE_CAMERA_BACKLIGHT_ACTION.SET;

                    IsEnabledWDRLevel = (imageCameraOptions.m_nCompensationModeAction & (int)IMAGE_CAMERA_BACKLIGHT_ACTION.SET) ==  (int)IMAGE_CAMERA_BACKLIGHT_ACTION.SET;

                    IsEnabledDayNightMode = (imageCameraOptions.m_nDayNightModeAction & (int)IMAGE_CAMERA_BACKLIGHT_ACTION.SET) == (int)IMAGE_CAMERA_BACKLIGHT_ACTION.SET;

                    IsEnabledPIrisValue = (imageCameraOptions.m_nPIRISPositionAction & (int)IMAGE_CAMERA_BACKLIGHT_ACTION.SET) ==  (int)IMAGE_CAMERA_BACKLIGHT_ACTION.SET;

                    // The setters raise list notifications; the index fields were reset to -1 in
                    // InitCameraSettingControls, so no selection is sent while the lists change.
                    LstWDRMode = lstWDRMode;
                    LstDayNightMode = lstDayNightMode;


                    ImageCamera ic = new ImageCamera();
                    ic.Uuid = SelectedCamera.UID;
                    ic.ParentUuid = SelectedCamera.ParentUuid;
                    configMan.RequestCall(REQ_TYPE.GET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { ic });

                    break;
                case REQ_TYPE.GET_IMAGE_SETTINGS:

                    ImageCamera imageCamera = (ImageCamera)retObj.m_lstData[0];

                    // Backing fields are written directly so mirroring the device's state does not
                    // send a SET request back; a mode the list lacks gives -1, which hides the WDR
                    // level combo.
                    selectedWDRModeIdx = LstWDRMode.IndexOf(imageCamera.m_ImageCameraBacklight.m_nCompensationMode.ToString());

                    // A WDR level outside LOW, MIDDLE and HIGH leaves the previous index in place.
                    if (imageCamera.m_ImageCameraBacklight.m_nWDRLevel == IMAGE_SETTING_LEVEL.LOW)
                        selectedWDRLevelIdx = 0;
                    else if (imageCamera.m_ImageCameraBacklight.m_nWDRLevel == IMAGE_SETTING_LEVEL.MIDDLE)
                        selectedWDRLevelIdx = 1;
                    else if (imageCamera.m_ImageCameraBacklight.m_nWDRLevel == IMAGE_SETTING_LEVEL.HIGH)
                        selectedWDRLevelIdx = 2;

                    pIrisValue = (int)imageCamera.m_ImageCameraExposure.m_nPIRISPosition;

                    selectedDayNightModeIdx = LstDayNightMode.IndexOf(imageCamera.m_ImageCameraDayNight.m_nDayNightMode.ToString());

                    RaisePropertyChanged("SelectedWDRModeIdx");
                    RaisePropertyChanged("SelectedWDRLevelIdx");
                    RaisePropertyChanged("PIrisValue");
                    RaisePropertyChanged("SelectedDayNightModeIdx");
                    RaisePropertyChanged("IsVisibleCboWDRLevel");

                    break;

                case REQ_TYPE.SET_IMAGE_SETTINGS:
                    break;

                

                case REQ_TYPE.GET_IMAGE_FOCUS_OPTIONS:

                    ImageFocusOptions imageFocusOptions = (ImageFocusOptions)retObj.m_lstData[0];

                    // Focus and zoom buttons are enabled from the SET bit of their action masks.
                    IsEnabledFocus = (imageFocusOptions.m_nFocusAction & (int)IMAGE_FOCUS_ACTION.SET) == (int)IMAGE_FOCUS_ACTION.SET;

                    IsEnabledZoom = (imageFocusOptions.m_nZoomAction & (int)IMAGE_FOCUS_ACTION.SET) == (int)IMAGE_FOCUS_ACTION.SET;

                    break;

                case REQ_TYPE.SET_IMAGE_FOCUS_CONTROLS:

                    break;
                
            }
        }

        /// <summary>
        /// Sends the current pIrisValue as the PIRIS position of the selected camera; the message
        /// payload is not read, so the value must already be set through PIrisValue.
        /// </summary>
        private void RequestPIris(Message message)
        {
            ImageCameraExposure imageCameraExposure = new ImageCameraExposure();
            imageCameraExposure.m_nParameter = IMAGE_CAMERA_EXPOSURE_PARAM.PIRIS_POSITION;
            imageCameraExposure.m_nPIRISPosition = (uint)pIrisValue;

            ImageCamera imageCamera = new ImageCamera();
            imageCamera.Uuid = SelectedCamera.UID;
            imageCamera.ParentUuid = SelectedCamera.ParentUuid;
            imageCamera.m_ImageCameraExposure = imageCameraExposure;

            configMan.RequestCall(REQ_TYPE.SET_IMAGE_SETTINGS, SUB_REQ_TYPE.SUB_NONE, new List<BaseObj>() { imageCamera });
        }


        #region - 그룹 트리 - Find Object Method -

        /// <summary>
        /// 그룹 트리에서 장치 찾기 팝업
        /// </summary>
        public void FindObjectExcute()
        {
            // The first call builds the find view model over the tree roots and opens its window;
            // later calls close the open window and reopen one on the same view model, keeping its
            // search state.
            if (findDialog == null)
            {
                findViewModel = new FindObjectViewModel(this.assignmentSiteViewModel.RootUnits, this, dialog.GetViewFromViewModel(this));
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
            else
            {
                findDialog.Close();
                findDialog = dialog.ShowWindow(this, findViewModel);
            }
        }

        #endregion

        #endregion

    }
}
