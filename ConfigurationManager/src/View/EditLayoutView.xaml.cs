/*
 * Code-behind for a layout editing view that hosts an xScreen control and passes that control's
 * requests to an IConfigurationMan resolved from the container. Map editing buttons each build a
 * MapLayout with a MAP_SETUP_COMMAND and hand it to xScreen.RequestMapSet. Panorama creation goes
 * through a PanoramaLayoutMediator whose capture, progress and completion callbacks are wired in
 * the constructor. panoramaSetup_click loads the selected layout's PanoramaInfo into a setup view
 * model. The "ReqCreatePanoramaImage" message then writes the edited values back and may validate
 * them and start creation, with GetProgressInfo updating a shared progress view model. Most
 * handlers cast DataContext to EditLayoutViewModel, so they depend on that view model being set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using XScreenCtrl;
using Unity;
using CommonLib;
using CommonLib.Channels;
using CommonLib.IManager;
using CommonLib.Control;
using CommonMenuControlLib;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;
using ConfigurationManager.Infrastructure;
using PanoramaLayout;
using System.Threading;

namespace ConfigurationManager.View
{
    /// <summary>
    /// EditLayoutView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class EditLayoutView : UserControl
    {
        /// <summary>
        /// Resolved once in the constructor and used both for every xScreen/mediator request and
        /// for saving layouts in Apply_Click.
        /// </summary>
        private readonly IConfigurationMan configMan = null;
        /// <summary>
        /// Process-wide DataCenter instance, used here only to look up user permissions for
        /// xScreen.
        /// </summary>
        private CommonLib.Channels.DataCenter m_DataCenter = CommonLib.Channels.DataCenter.GetInstance();

        /// <summary>
        /// Holds just xScreen after construction. It is handed to DisplayRatioForm, and SetEnabled
        /// reads its first entry.
        /// </summary>
        private List<XScreen> lstXScreen = new List<XScreen>();

        public PanoramaProgressViewModel ProgressWindow
        {
            set
            {
                progressWindow = value;
            }

            get
            {
                return progressWindow;
            }
        }

        public PanoramaSetupViewModel PanoramaSetupViewModel
        {
            get
            {
                return panoramaSetupViewModel;
            }

            set
            {
                panoramaSetupViewModel = value;
            }
        }

        /// <summary>
        /// One progress view model is reused across panorama runs. Its value and buttons are reset
        /// at the start and end of each run rather than replaced.
        /// </summary>
        private PanoramaProgressViewModel progressWindow = new PanoramaProgressViewModel();
        /// <summary>
        /// Replaced with a fresh instance on each setup click. CreatePanoramaImage later reads
        /// whatever instance is current at that moment.
        /// </summary>
        private PanoramaSetupViewModel panoramaSetupViewModel = new PanoramaSetupViewModel();

        private CommonMenuControlLib.DisplayRatioForm displayRatioForm = null;
        private CommonMenuControlLib.MapDisplayRatioForm mapDisplayRatioForm = null;

        //Panorama
        private PanoramaLayoutMediator panoramaLayoutMediator = null;

        private readonly IDialogService dialog = null;
        private readonly IMessengerService messenger = null;

        //For Opening a File ( Used in "AddIMG_Click" Function )
        private Microsoft.Win32.OpenFileDialog OpenFileDlg = null;

        /// <summary>
        /// Captured in the constructor, which runs on the thread that creates the control.
        /// BeginInvoke on it queues dialog openings to run after the current handler returns.
        /// </summary>
        private readonly System.Windows.Threading.Dispatcher mainThreadDispatcher;

        public EditLayoutView()
        {
            // InitXScreen must run before xScreen is added to lstXScreen and before the panorama
            // delegate is attached, since it sets up the control those steps use.
            InitializeComponent();
            this.Name = "EditLayoutView";

            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();

            InitXScreen();

            lstXScreen.Add(xScreen);

            //For Panorama
            panoramaLayoutMediator = new PanoramaLayoutMediator(Request);
            // The mediator calls back into this view for frame captures, intermediate images and
            // completion. Each callback reads xScreen, so it must stay alive for as long as a run
            // is active.
            panoramaLayoutMediator.del_ImageCapture = GetCaptureImage;
            panoramaLayoutMediator.del_RevProgressPanoImage = RecvMidPanoImage;

            panoramaLayoutMediator.del_EndCreatePanoLayout = EndCreatePanoramaImage;

            xScreen.Dele_GetPanoramaLayoutCamUID = GetPanoramaCamUID;

            messenger = App.GetContainer().Resolve<IMessengerService>();
            // The three message handlers are registered for this instance. Panorama dialogs send
            // their requests here by message name rather than by direct call.
            messenger.Messenger.Register<Message>("ReqMediaOpen", ReqMediaOpen);
            messenger.Messenger.Register<Message>("ReqCancelPano", ReqCancelPano);

            messenger.Messenger.Register<Message>("ReqCreatePanoramaImage", CreatePanoramaImage);

            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        //For Panorama
        public void RecvMidPanoImage(bool bSuccess)
        {
            // On success, the intermediate panorama map is reloaded from GetFilePath() joined with
            // "PanoramaMap.jpg" (a path P becomes P\PanoramaMap.jpg). The thread that made the
            // callback is then blocked for 1000 ms. A failure changes nothing.
            if (bSuccess)
            {
                String strPath = panoramaLayoutMediator.GetFilePath();
                string filepath = String.Format("{0}\\PanoramaMap.jpg", strPath);

                xScreen.SetPanoramaMapImage(filepath);
                Thread.Sleep(1000);
            }
            else
            {

            }
        }

        public void SetEnabled(bool booleanVal)
        {
            // lstXScreen[0] is the same xScreen added in the constructor, so both assignments
            // target one control.
            xScreen.IsDoRender = booleanVal;
            if (lstXScreen != null || lstXScreen.Count != 0)
                lstXScreen[0].IsDoRender = booleanVal;
        }

        /// <summary>
        /// Called by the mediator for each capture. It asks the camera's tile for its current frame
        /// (width, height and raw buffer returned by ref), copies that into a Bitmap, and converts
        /// it to BGRA bytes through the mediator. The camera must currently have a tile in xScreen,
        /// because the returned tile is used without a check.
        /// </summary>
        public PanoImage GetCaptureImage(Guid nCamUID)
        {
            PanoImage panoImage = new PanoImage();
            Int32 nWidth = 0;
            Int32 nHeight = 0;
            Byte[] btCaptureBuffer = null;

            XTile.Tile tile = xScreen.GetTileFromCamUID(nCamUID);

            tile.GetCaptureImage(ref nWidth, ref nHeight, ref btCaptureBuffer);

            System.Drawing.Bitmap captureImage = CommonFunction.CopyDataToBitmap(nWidth, nHeight, btCaptureBuffer);
            Byte[] convertedBGRABuff = panoramaLayoutMediator.ConvertBGRAImage(captureImage);

            // The buffer size counts 4 bytes per pixel of the bitmap. For example, 1920×1080 gives
            // 1920 * 1080 * 4 = 8,294,400 bytes.
            panoImage = new PanoImage
            {
                m_btFrame = convertedBGRABuff,
                m_nBufferSize = captureImage.Width * captureImage.Height * 4,
                m_nHeight = nHeight,
                m_nWidth = nWidth
            };

            return panoImage;
        }

        public void EndCreatePanoramaImage(bool bSuccess)
        {
            // On success, the finished map image is shown, and the shared progress window is put
            // back to its starting state (value 0, OK off, Cancel on) for the next run. On
            // failure, nothing changes.
            if (bSuccess)
            {
                String strPath = panoramaLayoutMediator.GetFilePath();
                string filepath = String.Format("{0}\\PanoramaMap.jpg", strPath);

                xScreen.SetPanoramaMapImage(filepath);

                ProgressWindow.ProgressValue = 0;
                ProgressWindow.OKBtnIsEnabled = false;
                ProgressWindow.CancelBtnIsEnabled = true;
            }
            else
            {

            }
        }

        /// <summary>
        /// xScreen calls this for a camera UID. It answers false only when the UID is the selected
        /// layout's panorama camera and true for any other camera. DataContext and its
        /// SelectedLayout must be non-null for the casts to succeed.
        /// </summary>
        public bool GetPanoramaCamUID(Guid uid)
        {
            //Panorama Layout인 경우는 PTZ카메라가 속한 Panorama Layout에서 Video가 나와야 한다.
            Layout pSelectedLayout = (Layout)((ConfigurationManager.ViewModel.EditLayoutViewModel)DataContext).SelectedLayout.Unit;
            if (pSelectedLayout.m_PanoramaInfo.m_nPanoramaCamGUID == uid)
            {
                return false;
            }

            return true;
        }

        //PanoramaInfo를 생성하는 함수. PanoramaInfo가 생성되지 않은 경우 >> PanoramaLayout인가, 아닌가 구분해야 한다. (PanoramaLayout도 PTZ장비도 아닌 경우는 팝업메세지 출력)
        //일단 PanoramaInfo를 생성하는데 PanoramaInfo중 PanoramaCamUUid여부를 보고 결정해도 된다.
        private void panoramaSetup_click(object sender, RoutedEventArgs e)
        {
            // Setup cannot start without a PTZ camera selected. In that case a localized warning
            // is shown and the handler stops.
            UnitModel pSelectedPTZCamera = ((EditLayoutViewModel)DataContext).SelectedPTZ;
            if (pSelectedPTZCamera == null)
            {
                OneBtnMessageViewModel popupViewModel = new OneBtnMessageViewModel();
                popupViewModel.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_PTZ_SCAN");
                popupViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(DataContext, popupViewModel);
                return;
            }

            // The dialog starts from the eight values stored in the selected layout's
            // PanoramaInfo, so reopening it shows the last saved settings.
            Layout pLayout = (Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit;

            PanoramaSetupViewModel = new PanoramaSetupViewModel();

            PanoramaSetupViewModel.PanStart = pLayout.m_PanoramaInfo.m_nStartPanAngle;
            PanoramaSetupViewModel.PanEnd = pLayout.m_PanoramaInfo.m_nEndPanAngle;
            PanoramaSetupViewModel.TiltStart = pLayout.m_PanoramaInfo.m_nStartTiltAngle;
            PanoramaSetupViewModel.TiltEnd = pLayout.m_PanoramaInfo.m_nEndTiltAngle;
            PanoramaSetupViewModel.PanInterval = pLayout.m_PanoramaInfo.m_nPanMoveValue;
            PanoramaSetupViewModel.TiltInterval = pLayout.m_PanoramaInfo.m_nTiltMoveValue;
            PanoramaSetupViewModel.PanFov = pLayout.m_PanoramaInfo.m_fHorFov;
            PanoramaSetupViewModel.TiltFov = pLayout.m_PanoramaInfo.m_fVerFov;

            // Queued on the dispatcher so the setup dialog opens after this click handler has
            // finished.
            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                PopupPanoramaSettingInfoWindow();
            }));
        }

        //PanoramaLayout을 생성하는 함수.
        public void CreatePanoramaImage(Message message)
        {
            // The payload must be a bool, otherwise the unboxing cast throws. When it is true, the
            // dialog values are written into the selected layout, validated and used to start a
            // run. When it is false, they are only written back.
            bool bIsManualInputForPan;

            //클릭하고 수정버튼 클릭시
            bIsManualInputForPan = (bool)message.Payload;
            if (bIsManualInputForPan == true)
            {
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nStartPanAngle = PanoramaSetupViewModel.PanStart;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nEndPanAngle = PanoramaSetupViewModel.PanEnd;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nStartTiltAngle = PanoramaSetupViewModel.TiltStart;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nEndTiltAngle = PanoramaSetupViewModel.TiltEnd;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nPanMoveValue = PanoramaSetupViewModel.PanInterval;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nTiltMoveValue = PanoramaSetupViewModel.TiltInterval;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_fHorFov = PanoramaSetupViewModel.PanFov;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_fVerFov = PanoramaSetupViewModel.TiltFov;

                // pSelectedPTZCamera is read again here. It is not checked for null on this path,
                // because panoramaSetup_click refuses to open the dialog without one.
                UnitModel pSelectedPTZCamera = ((EditLayoutViewModel)DataContext).SelectedPTZ;
                // A separate Layout carries only the panorama settings, the PTZ camera's UID and
                // the selected layout's Uuid to the mediator. The selected layout object itself is
                // not passed.
                Layout pPanoramaSetupInfo = new Layout();

                pPanoramaSetupInfo.m_PanoramaInfo.m_nStartPanAngle = PanoramaSetupViewModel.PanStart;
                pPanoramaSetupInfo.m_PanoramaInfo.m_nEndPanAngle = PanoramaSetupViewModel.PanEnd;
                pPanoramaSetupInfo.m_PanoramaInfo.m_nStartTiltAngle = PanoramaSetupViewModel.TiltStart;
                pPanoramaSetupInfo.m_PanoramaInfo.m_nEndTiltAngle = PanoramaSetupViewModel.TiltEnd;
                pPanoramaSetupInfo.m_PanoramaInfo.m_nPanMoveValue = PanoramaSetupViewModel.PanInterval;
                pPanoramaSetupInfo.m_PanoramaInfo.m_nTiltMoveValue = PanoramaSetupViewModel.TiltInterval;
                pPanoramaSetupInfo.m_PanoramaInfo.m_fHorFov = PanoramaSetupViewModel.PanFov;
                pPanoramaSetupInfo.m_PanoramaInfo.m_fVerFov = PanoramaSetupViewModel.TiltFov;

                // This flag comes from the setup view model, not from the message payload that
                // chose this branch.
                bool bIsManualInput = panoramaSetupViewModel.IsManualInputForPan;

                pPanoramaSetupInfo.m_PanoramaInfo.m_nPanoramaCamGUID = pSelectedPTZCamera.UID;
                Layout pSelctedLayout = (Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit;
                               
                pPanoramaSetupInfo.Uuid = pSelctedLayout.Uuid;


                // The camera's tile status supplies the image width and height that are later
                // passed to StartCreatePanoramaLayout.
                TileStatus tileStatus = xScreen.GetTileStatusFromCamUID(pPanoramaSetupInfo.m_PanoramaInfo.m_nPanoramaCamGUID);

                // SetCreatePanoramaPath returns error bits, where 0 means the settings passed
                // validation.
                PanoramaLayoutMediator.PanoramaInfoErrorCode eErrCode = 0;

                //여러가지 검증을 한다.
                eErrCode = panoramaLayoutMediator.SetCreatePanoramaPath(pPanoramaSetupInfo, bIsManualInput);

                // Each flag is tested with a bit mask. Because the tests are chained with else-if,
                // only the first set flag is named, in the order pan angle, pan interval, tilt
                // angle, tilt interval. For example, PAN_INTERVAL_ERR|TILT_ANGLE_ERR yields "Pan"
                // plus the interval text, and the tilt error is not mentioned.
                if ((int)eErrCode != 0) //에러가 난 경우에 메세지 창
                {
                    String errMsg = "";

                    if (((int)eErrCode & (int)PanoramaLayoutMediator.PanoramaInfoErrorCode.PAN_ANGLE_ERR) == (int)PanoramaLayoutMediator.PanoramaInfoErrorCode.PAN_ANGLE_ERR)
                        errMsg += "Pan " + CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_ANGLE");
                    else if (((int)eErrCode & (int)PanoramaLayoutMediator.PanoramaInfoErrorCode.PAN_INTERVAL_ERR) == (int)PanoramaLayoutMediator.PanoramaInfoErrorCode.PAN_INTERVAL_ERR)
                        errMsg += " Pan " + CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_INTERVAL");
                    else if (((int)eErrCode & (int)PanoramaLayoutMediator.PanoramaInfoErrorCode.TILT_ANGLE_ERR) == (int)PanoramaLayoutMediator.PanoramaInfoErrorCode.TILT_ANGLE_ERR)
                        errMsg += " Tilt " + CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_ANGLE");
                    else if (((int)eErrCode & (int)PanoramaLayoutMediator.PanoramaInfoErrorCode.TILT_INTERVAL_ERR) == (int)PanoramaLayoutMediator.PanoramaInfoErrorCode.TILT_INTERVAL_ERR)
                        errMsg += " Tilt " + CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_INTERVAL");

                    errMsg += " " + CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_IMAGE_SETTING_INFO_ERR_MSG");

                    OneBtnMessageViewModel popupViewModel = new OneBtnMessageViewModel();
                    popupViewModel.Message = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_IMAGE_SETTING_INFO_ERR") + "\n" + errMsg;
                    popupViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;

                    dialog.ShowDialog(DataContext, popupViewModel);
                }
                else
                {
                    // The shared progress window is reset before the run starts: value 0, OK
                    // disabled and Cancel enabled until the mediator reports completion or an
                    // error.
                    ProgressWindow.ProgressValue = 0;
                    ProgressWindow.OKBtnIsEnabled = false;
                    ProgressWindow.CancelBtnIsEnabled = true;
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_LAYOUT_CREATED");

                    panoramaLayoutMediator.StartCreatePanoramaLayout(pPanoramaSetupInfo, tileStatus.m_nImgWidth, tileStatus.m_nImgHeight);

                    // The progress dialog is queued on the dispatcher, so it opens after this
                    // handler returns and the run has already been started.
                    mainThreadDispatcher.BeginInvoke(new Action(() =>
                    {
                        PopupProgressWindow();
                    }));

                    // GetProgressInfo is attached as the progress callback after
                    // StartCreatePanoramaLayout is called and stays attached for later runs.
                    panoramaLayoutMediator.del_SendProgressInfo = GetProgressInfo;
                }
            }
            else //정보만 수정한 경우
            {
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nStartPanAngle = PanoramaSetupViewModel.PanStart;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nEndPanAngle = PanoramaSetupViewModel.PanEnd;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nStartTiltAngle = PanoramaSetupViewModel.TiltStart;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nEndTiltAngle = PanoramaSetupViewModel.TiltEnd;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nPanMoveValue = PanoramaSetupViewModel.PanInterval;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_nTiltMoveValue = PanoramaSetupViewModel.TiltInterval;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_fHorFov = PanoramaSetupViewModel.PanFov;
                ((Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit).m_PanoramaInfo.m_fVerFov = PanoramaSetupViewModel.TiltFov;                
            }
        }

        public void GetProgressInfo(PanoProgressInfo panoProgInfo)
        {
            if (panoProgInfo == null)
            {
                //잘못된 ReceiveProgress값입니다.(NULL)
            }

            // Without an error, the status shows the current stage, and the percentage is
            // formatted as "(n%)", so 45 becomes "(45%)". During ADDING_IMAGES, a counter such as
            // "( 3/12)" is appended.
            if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.NONE)
            {
                string strPercentage = "(" + panoProgInfo.nPerProgress.ToString() + "%)";

                if (panoProgInfo.progressStat == PanoProgressInfo.ProgressStatus.FOCAL_CALCULATING)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_FOCAL_CALCULATING");
                }
                else if (panoProgInfo.progressStat == PanoProgressInfo.ProgressStatus.ADDING_IMAGES)
                {
                    string currentStatus = "( " + panoProgInfo.nCurrentImageIndex + "/" + panoProgInfo.nTotalImageCount + ")";
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_ADDING_IMAGES") + currentStatus;
                }
                else if (panoProgInfo.progressStat == PanoProgressInfo.ProgressStatus.CREATING_IMAGES)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_CREATING_IMAGES");
                }
                else if (panoProgInfo.progressStat == PanoProgressInfo.ProgressStatus.IMAGE_CREATED) //구성완료.
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_IMAGE_CREATED");
                    // Only the IMAGE_CREATED stage swaps the buttons so the user can confirm with
                    // OK; the earlier stages leave Cancel available.
                    ProgressWindow.OKBtnIsEnabled = true;
                    ProgressWindow.CancelBtnIsEnabled = false;
                }

                ProgressWindow.ProgressPercentage = strPercentage;
                ProgressWindow.ProgressValue = panoProgInfo.nPerProgress;
            }
            else
            {
                // Known error codes set their own localized text, and any other code leaves the
                // previous status visible. Every error path ends with OK enabled and Cancel
                // disabled.
                if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.FOCAL_LENGTH_CALCULATE_FAIL)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_FOCAL_LENGTH_CALCULATE_FAIL");
                }
                else if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.INIT_PANORAMA_FAIL)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_INIT_PANORAMA_FAIL");
                }
                else if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.ADD_IMAGE_FAIL)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_ADD_IMAGE_FAIL");
                }
                else if (panoProgInfo.ErrorCode == PanoProgressInfo.ERROR_CODE.GET_PANORAMA_IMAGE_FAIL)
                {
                    ProgressWindow.Status = CommonLib.Language.GetInstance().GetText("IDS_CMS_PANORAMA_GET_PANORAMA_IMAGE_FAIL");
                }

                ProgressWindow.CancelBtnIsEnabled = false;
                ProgressWindow.OKBtnIsEnabled = true;
            }
        }

        public void ReqMediaOpen(Message message)
        {
            Guid nPanoramaCamUID = (Guid)message.Payload;
            // The previously opened panorama camera is closed before the new one is opened, so at
            // most one stays open through this path. The first call closes nothing because
            // nPreOpen starts empty, and requesting the same UID again closes and reopens it.
            if (nPreOpen != Guid.Empty)
            {
                xScreen.MediaClose_WithCamUID(nPreOpen);
            }

            nPreOpen = nPanoramaCamUID;
            xScreen.SetPanoramaLayoutVideoTile(nPanoramaCamUID);
        }

        /// <summary>
        /// UID of the camera last opened by ReqMediaOpen; Guid.Empty means none has been opened
        /// yet.
        /// </summary>
        Guid nPreOpen = Guid.Empty;

        public void ReqCancelPano(Message message)
        {
            // Cancellation is left to the mediator; the progress window is not reset here.
            panoramaLayoutMediator.StopCreatePanoramaLayout();
        }

        private void PopupProgressWindow()
        {
            dialog.ShowDialog(DataContext, ProgressWindow);
        }

        private void PopupPanoramaSettingInfoWindow()
        {
            dialog.ShowDialog(DataContext, PanoramaSetupViewModel);
        }

        public void OnResponse(CommonLib.RequestObj ResObj)
        {
            // Responses are handed on to the mediator unchanged.
            panoramaLayoutMediator.OnResponse(ResObj);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // After the base handling, the Delete key is forwarded to xScreen, which is
            // responsible for whatever deletion follows.
            if (e.Key == Key.Delete)
            {
                xScreen.XScreen_DeleteKeyDown();
            }
        }

        public void OnChangeLanguage(Message message)
        {
            //Layout, Map Tree를 모두 update하도록 강제 notify한다.
            EventObj m_EventObj = new EventObj();
            // No real mouse input occurs; the command and subcommand are the only fields set on
            // the event object.
            m_EventObj.m_nCommand = EVENT_TYPE.MOUSE_EVENT;
            m_EventObj.m_nSubCommand = SUB_EVENT_TYPE.MOUSE_RBUTTON_UP_EVENT;
            xScreen.Evt_UpdateObject(m_EventObj);
        }

        public void InitXScreen()
        {
            // The view's Request method is passed as the control's request delegate, so every
            // xScreen request ends up in configMan.RequestCall. CMCommUtil.ShowMessageForXscreen
            // is passed as the message callback.
            xScreen.Initialize(2, 0, new DeleRequest(Request), 64, SCREEN_TYPE.MAIN_CONFIG, MAN_TYPE.GUI, CMCommUtil.ShowMessageForXscreen);
            
            //xscreen name change
            xScreen.DeleChangeIconName = ChangeIconName;
            
            // GPS values reported by xScreen are passed on to the view model through OnGetGpsData.
            xScreen.DeleGetGpsData = OnGetGpsData;

            //layout 저장하는 개체가 시작되면서 DoRender를 해야만 Map, Screen Division이 보인다.
            xScreen.IsDoRender = false;
            // Every parameter is passed back from xScreen.Params unchanged, except the device-name
            // argument, taken from App.GetUseDeviceName(), and the last argument, which is false.
            xScreen.SetParam(xScreen.Params.nDisplayOSD, xScreen.Params.nDateFormat, xScreen.Params.nTimeFormat, App.GetUseDeviceName(), xScreen.Params.bKeepAspectRatio, xScreen.Params.nEventSingleMode, xScreen.Params.nLowProfileTileNum, xScreen.Params.nFullDecTileNum, xScreen.Params.nDeblockingTileNum, xScreen.Params.nBufferingSec, false);

            xScreen.DeleGetUserCap = GetUserCap;
        }

        private USER_CAP GetUserCap(Guid nUID)
        {
            // Permissions for the given UID come from DataCenter's parent-user lookup.
            return m_DataCenter.FindParentUserPermission(nUID);
        }

        #region public function

        public void CloseView()
        {
            // After this call, xScreen is disposed and must not be used again by any handler.
            xScreen.Dispose();
        }

        #endregion

        #region Request

        public int Request(ref RequestObj ReqObj)
        {
            // The ref parameter is not modified here; the caller gets back whatever RequestCall
            // returns.
            return configMan.RequestCall(ReqObj);
        }

        #endregion

        #region Layout/Map part
        /// <summary>
        /// Layout Division Part
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScreenDevision_Click(object sender, RoutedEventArgs e)
        {
            // GetType() equality means a subclass of EditLayoutViewModel will not pass this check.
            // A missing selected layout or unit ends the handler silently.
            if (DataContext != null && DataContext.GetType() == typeof(EditLayoutViewModel))
            {
                if (((EditLayoutViewModel)DataContext).SelectedLayout == null)
                    return;

                Layout pSelectedLayout = (Layout)((EditLayoutViewModel)DataContext).SelectedLayout.Unit;
                if (pSelectedLayout == null)
                {
                    return;
                }

                // A CONTROL layout gets a new DisplayRatioForm on every click, set up with the
                // current layout pattern and the xScreen list. The map modes get a
                // MapDisplayRatioForm bound to xScreen, and any other mode opens nothing.
                if (pSelectedLayout.m_nScreenMode == SCREEN_MODE.CONTROL)
                {
                    //Layout Division 선택시, 이전에 실행된 창이 있으면 끄고 다시 연다.
                    displayRatioForm = new DisplayRatioForm();
                    displayRatioForm.SetScreenMode(SCREEN_MODE.CONTROL);
                    displayRatioForm.Ref_lstscreen = lstXScreen;
                    displayRatioForm.ConnectOnNotifySelectedTileStatus();

                    displayRatioForm.SetCurrentLayoutPattern(xScreen.nLayoutType);

                    displayRatioForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;

                    // This converts the button's bottom-right corner to screen coordinates, and
                    // the form's top-left is placed there. The int casts truncate fractional
                    // pixels.
                    System.Windows.Point pt = btnScreenDivision.PointToScreen(new System.Windows.Point(btnScreenDivision.ActualWidth, btnScreenDivision.ActualHeight));

                    displayRatioForm.Top = (int)pt.Y;
                    displayRatioForm.Left = (int)pt.X;
                    displayRatioForm.Show();
                }
                else if (pSelectedLayout.m_nScreenMode == SCREEN_MODE.PANORAMA_MAP ||
                        pSelectedLayout.m_nScreenMode == SCREEN_MODE.INTERNAL_MAP ||
                        pSelectedLayout.m_nScreenMode == SCREEN_MODE.MATRIX_MAP)
                {
                    mapDisplayRatioForm = new MapDisplayRatioForm();
                    mapDisplayRatioForm.StartPosition = System.Windows.Forms.FormStartPosition.Manual;

                    System.Windows.Point pt = btnScreenDivision.PointToScreen(new System.Windows.Point(btnScreenDivision.ActualWidth, btnScreenDivision.ActualHeight));


                    mapDisplayRatioForm.Top = (int)pt.Y;
                    mapDisplayRatioForm.Left = (int)pt.X;

                    mapDisplayRatioForm.ActivateMapDisplayRatio(xScreen);

                    mapDisplayRatioForm.Show();
                }
            }
        }

        /// <summary>
        /// Map Link part
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddLink_Click(object sender, RoutedEventArgs e)
        {
            // With no map link target selected, nothing happens. Otherwise a NEW map object of
            // type MAP_LINK is requested, named "Map Link" and linked to the target layout's Uuid.
            if (DataContext != null && DataContext.GetType() == typeof(EditLayoutViewModel))
            {
                if (((EditLayoutViewModel)DataContext).SelectedMapLink == null)
                    return;

                Layout selectedLayout = (Layout)((EditLayoutViewModel)DataContext).SelectedMapLink.Unit;

                MapLayout ml = new MapLayout();
                ml.m_MapObjectType = MAP_OBJECT_TYPE.MAP_LINK;
                ml.m_strName = "Map Link";
                ml.Obj = selectedLayout;
                ml.m_LinkedUuid = selectedLayout.Uuid;
                ml.m_MapCommand = MAP_SETUP_COMMAND.NEW;

                xScreen.RequestMapSet(ml);
            }
        }

        //For Opening a File
        private void AddIMG_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDlg = new Microsoft.Win32.OpenFileDialog();
            OpenFileDlg.Title = "Add Map";
            OpenFileDlg.Filter = "JPEG, BMP, PNG, TIFF, X|*.jpg;*.bmp;*.png;*.tif;*.x";
            // With link dereferencing off, choosing a shortcut returns the shortcut's own path,
            // which OpenFileDlg_FileOk then rejects.
            OpenFileDlg.DereferenceLinks = false;//Link File을 가져오지 않는다.

            OpenFileDlg.FileOk += OpenFileDlg_FileOk;
            OpenFileDlg.Multiselect = false;

            // Only a confirmed selection sends an ADD_FILE request with the chosen path;
            // cancelling sends nothing.
            if (OpenFileDlg.ShowDialog().Value)
            {
                MapLayout ml = new MapLayout();
                ml.m_strPicFilePath = OpenFileDlg.FileName;
                ml.m_MapCommand = MAP_SETUP_COMMAND.ADD_FILE;
                xScreen.RequestMapSet(ml);
            }
        }

        private void OpenFileDlg_FileOk(object sender, System.ComponentModel.CancelEventArgs e)
        {
            string extension = System.IO.Path.GetExtension(OpenFileDlg.FileName);

            // Extensions are compared ignoring case, so ".LNK" is rejected too. Setting e.Cancel
            // keeps the dialog open instead of returning the file.
            if (string.Compare(extension, ".url", true) == 0 || string.Compare(extension, ".lnk", true) == 0)
                e.Cancel = true;
        }
        #endregion

        public void Apply_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext != null && DataContext.GetType() == typeof(EditLayoutViewModel))
            {
                if (((EditLayoutViewModel)DataContext).SelectedLayout == null)
                    return;

                EditLayoutViewModel viewModel = DataContext as EditLayoutViewModel;
                Layout pSelectedLayout = (Layout)viewModel.SelectedLayout.Unit;
                // For every mode except EXTERNAL_MAP, the current xScreen state is copied into the
                // selected Layout before it is sent.
                if (pSelectedLayout.m_nScreenMode != SCREEN_MODE.EXTERNAL_MAP)
                {
                    CMCommUtil.SetLayoutInfoByXScreen(ref pSelectedLayout, xScreen);
                }

                var ss_modellist = new List<BaseObj>();  //device 연합 권한 configruation에 전달용 layout foldr 리스트 ..

                // For an external map, each child layout whose ownership differs from the parent's
                // has that ownership changed in place, and a copy keeping the same Parent is
                // collected. Children that are null or not Layouts are skipped.
                if (pSelectedLayout.m_nScreenMode == SCREEN_MODE.EXTERNAL_MAP)
                {
                    if (viewModel.SelectedLayout != null)
                    {
                        for (int index = 0; index < viewModel.SelectedOriginLayout.Children.Count; index++)
                        {
                            UnitModel uChild = (UnitModel)viewModel.SelectedOriginLayout.Children[index];
                            if (uChild == null)
                                continue;

                            Layout childLayout = uChild.Unit as Layout;

                            if (childLayout == null)
                                continue;

                            if (childLayout.m_nOwnerShip != pSelectedLayout.m_nOwnerShip)
                            {
                                childLayout.m_nOwnerShip = pSelectedLayout.m_nOwnerShip;
                                UnitModel copyUnitModel = uChild.Copy();
                                copyUnitModel.Parent = uChild.Parent;
                                ((Layout)copyUnitModel.Unit).m_nOwnerShip = pSelectedLayout.m_nOwnerShip;
                                ss_modellist.Add(((Layout)copyUnitModel.Unit));
                            }
                        }
                    }
                }

                // When copies were collected, the parent is put first and the whole list is sent
                // as one LAYOUT_ADD. For example, two mismatched children give [parent, copy1,
                // copy2]; otherwise only the parent is sent.
                if (ss_modellist.Count > 0)
                {
                    ss_modellist.Insert(0, pSelectedLayout);
                    configMan.RequestCall(REQ_TYPE.LAYOUT_MANAGE, (SUB_REQ_TYPE)SUB_REQ_TYPE.LAYOUT_ADD, ss_modellist);
                }
                else
                {
                    configMan.RequestCall(REQ_TYPE.LAYOUT_MANAGE, (SUB_REQ_TYPE)SUB_REQ_TYPE.LAYOUT_ADD, new List<BaseObj>() { pSelectedLayout as BaseObj });

                }

                (DataContext as EditLayoutViewModel).RefreshView();
            }
        }

        private void OnTreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs args)
        {
            var item = args.Source as TreeViewItem;
            if (item != null)
            {
                // Only a double-click on the selected item opens media, and the event is then
                // marked handled.
                if (item.IsSelected)
                {
                    UnitModel uModel = (UnitModel)item.Header;

                    if (uModel != null)
                    {
                        // A camera opens its sub stream in an empty tile. A recorder opens the sub
                        // streams of each of its direct camera children together, unless the
                        // screen mode has both the PLAYBACK and BACKUP bits set.
                        if (uModel.UnitType == typeof(Camera))
                        {
                            List<MediaReq> lstMediaReq = new List<MediaReq>();
                            MediaReq mediaReq = new MediaReq();
                            mediaReq.Uuid = uModel.UID;
                            mediaReq.m_nStreamType = STREAM_TYPE.SUB_STREAM;

                            lstMediaReq.Add(mediaReq);
                            xScreen.MediaOpen_FromEmptyTile(ref lstMediaReq, false, false);
                        }
                        else if (uModel.UnitType == typeof(Recorder))
                        {
                            if ((xScreen.nScreenMode & (SCREEN_MODE.PLAYBACK | SCREEN_MODE.BACKUP)) == (SCREEN_MODE.PLAYBACK | SCREEN_MODE.BACKUP))
                                return;
                            List<MediaReq> lstMediaReq = new List<MediaReq>();
                            foreach (UnitModel child in uModel.Children)
                            {
                                if (child.UnitType == typeof(Camera))
                                {
                                    MediaReq mediaReq = new MediaReq();
                                    mediaReq.Uuid = child.UID;
                                    mediaReq.m_nStreamType = STREAM_TYPE.SUB_STREAM;
                                    lstMediaReq.Add(mediaReq);
                                }
                            }
                            xScreen.MediaOpen_FromEmptyTile(ref lstMediaReq,false ,false);
                        }
                    }
                    args.Handled = true;
                }
            }
        }

        public void OnLogoutResponse(Message message)
        {
            // After logout, the screen is reset to a single-tile CONTROL layout.
            Layout initLayout = new Layout();
            initLayout.m_nPattern = LAYOUT_PATTERN._1x1;
            initLayout.m_nScreenMode = SCREEN_MODE.CONTROL;
            xScreen.SetLayout(initLayout, false);

        }

        private void IconSetting_Click(object sender, RoutedEventArgs e)
        {
            MapLayout ml = new MapLayout();
            ml.m_MapCommand = MAP_SETUP_COMMAND.LIST;
            // The LIST request returns the current map layout. The as-cast gives null if the
            // result is of another type, and that null is passed on to the settings view model.
            ml = xScreen.RequestMapSet(ml) as MapLayout;

            MapIconSettingViewModel viewModel = new MapIconSettingViewModel(ml);

            MapIconSettingView mapIconSettingView = new MapIconSettingView();
            mapIconSettingView.DataContext = (object)viewModel;
            System.Windows.Point pt = btnIconSetting.PointToScreen(new System.Windows.Point(btnIconSetting.ActualWidth, btnIconSetting.ActualHeight));

            mapIconSettingView.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            mapIconSettingView.Top = (int)pt.Y;
            mapIconSettingView.Left = (int)pt.X;

            // Only a confirmed dialog sends the edited mapLayout back with the IMPORT command.
            if (mapIconSettingView.ShowDialog().Value == true)
            {
                viewModel.mapLayout.m_MapCommand = MAP_SETUP_COMMAND.IMPORT;
                xScreen.RequestMapSet(viewModel.mapLayout);
            }
        }

        private void AddIcon_Click(object sender, RoutedEventArgs e)
        {
            //Map Viewmodel 생성
            MapAddIconViewModel viewModel = new MapAddIconViewModel();

            MapAddIconView mapAddIconView = new MapAddIconView();
            mapAddIconView.DataContext = (object)viewModel;
            System.Windows.Point pt = btnIconAdd.PointToScreen(new System.Windows.Point(btnIconAdd.ActualWidth, btnIconAdd.ActualHeight));

            mapAddIconView.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            mapAddIconView.Top = (int)pt.Y;
            mapAddIconView.Left = (int)pt.X;

            if (mapAddIconView.ShowDialog().Value == true)
            {
                string strName = viewModel.Name;
                string strPath = viewModel.Path;

                // Null name or path values are replaced with empty strings before the NEW ICON
                // request.
                if (strName == null) strName = "";
                if (strPath == null) strPath = "";

                MapLayout maplayout = new MapLayout();
                maplayout.m_MapObjectType = MAP_OBJECT_TYPE.ICON;
                maplayout.m_strName = strName;
                maplayout.m_strPicFilePath = strPath;
                maplayout.m_MapCommand = MAP_SETUP_COMMAND.NEW;
                xScreen.RequestMapSet(maplayout);
            }
        }

        private string ChangeIconName(string oldName)
        {
            MapAddIconViewModel viewModel = new MapAddIconViewModel();
            viewModel.Name = oldName;

            MapChangeIconNameView mapChangeIconNameView = new MapChangeIconNameView();
            mapChangeIconNameView.DataContext = (object)viewModel;
            mapChangeIconNameView.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            string tmp = String.Empty;

            // The edited name is returned only on OK; otherwise the old name is returned
            // unchanged.
            if (mapChangeIconNameView.ShowDialog().Value == true)
            {
                tmp = viewModel.Name;
            }
            else
            {
                tmp = oldName;
            }

            return tmp;
        }

        private void OnGetGpsData(Guid Id, MAP_COORD_TYPE nMapCoordType, bool bEast, float lonDo, float lonBun, float lonCho, bool bNorth, float latDon, float latBun, float latCho)
        {
            // The GPS values are forwarded only when DataContext is an EditLayoutViewModel;
            // otherwise they are dropped.
            if (DataContext != null)
            {
                EditLayoutViewModel viewModel = DataContext as EditLayoutViewModel;
                if(viewModel != null)
                {
                    viewModel.OnGetGpsData(Id, nMapCoordType, bEast, lonDo, lonBun, lonCho, bNorth, latDon, latBun, latCho);
                }
            }
        }

        private void CoordinateSettingUI_LostFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext != null)
            {
                EditLayoutViewModel viewModel = DataContext as EditLayoutViewModel;
                if (viewModel != null)
                {
                    Guid Id = Guid.Empty;
                    MAP_COORD_TYPE nMapCoordType = 0;
                    bool bEast = false;
                    float lonDo = 0;
                    float lonBun = 0;
                    float lonCho = 0;
                    bool bNorth = false;
                    float latDon = 0;
                    float latBun = 0;
                    float latCho = 0;

                    viewModel.GetGpsDataFromViewModel(ref Id, ref nMapCoordType, 
                        ref bEast, ref lonDo, ref lonBun, ref lonCho, 
                        ref bNorth, ref latDon, ref latBun, ref latCho);

                    // An empty Id from the view model means there is no map object to update, so
                    // nothing is sent.
                    if (Id != Guid.Empty)
                    {
                        float lon = 0;
                        float lat = 0;

                        if (nMapCoordType == MAP_COORD_TYPE.COORD_DEG)
                        {
                            // Degrees, minutes and seconds become decimal degrees, negated for
                            // west or south. For example, 127° 30' 36" gives 127 + 30/60 + 36/3600
                            // = 127.51, or −127.51 when bEast is false.
                            lon = lonDo + lonBun / 60 + lonCho / 3600;
                            lat = latDon + latBun / 60 + latCho / 3600;

                            if (!bEast)
                                lon *= -1;

                            if (!bNorth)
                                lat *= -1;
                        }
                        else if (nMapCoordType == MAP_COORD_TYPE.COORD_XY)
                        {
                            // In XY mode, the first longitude and latitude fields are used as
                            // plain coordinates. Any other coordinate type sends 0, 0.
                            lon = lonDo;
                            lat = latDon;
                        }

                        MapLayout ml = new MapLayout();
                        ml.Uuid = Id;
                        ml.Logitude = lon;
                        ml.Latitude = lat;
                        ml.m_nMapCoordType = nMapCoordType;
                        ml.m_MapCommand = MAP_SETUP_COMMAND.SET_GPS;
                        xScreen.RequestMapSet(ml);
                    }
                }
            }
        }

        private void SetCoordinate_Click(object sender, RoutedEventArgs e)
        {
            MapLayout ml = new MapLayout();
            // SET_COORDINATE and SET_WALL switch xScreen into their setup modes; both Complete
            // buttons send the same CLEAR_SETUP command.
            ml.m_MapCommand = MAP_SETUP_COMMAND.SET_COORDINATE;
            xScreen.RequestMapSet(ml);
        }

        private void SetWall_Click(object sender, RoutedEventArgs e)
        {
            MapLayout ml = new MapLayout();
            ml.m_MapCommand = MAP_SETUP_COMMAND.SET_WALL;
            xScreen.RequestMapSet(ml);
        }

        private void CompleteCoordinate_Click(object sender, RoutedEventArgs e)
        {
            MapLayout ml = new MapLayout();
            ml.m_MapCommand = MAP_SETUP_COMMAND.CLEAR_SETUP;
            xScreen.RequestMapSet(ml);
        }

        private void CompleteWall_Click(object sender, RoutedEventArgs e)
        {
            MapLayout ml = new MapLayout();
            ml.m_MapCommand = MAP_SETUP_COMMAND.CLEAR_SETUP;
            xScreen.RequestMapSet(ml);
        }

        public void OnPTZControlEvent(Message message)
        {
            EventObj mEvtObj = message.Payload as EventObj;
            // Only a payload that is an EventObj is forwarded to xScreen; anything else is
            // ignored.
            if (mEvtObj != null)
                if (xScreen != null)
                    xScreen.OnEvent(mEvtObj);
        }

        private void CoordinateModeRadioButton_Click(object sender, RoutedEventArgs e)
        {
            // A button whose Tag reads "XY" selects XY coordinates, and every other tag selects
            // degrees.
            if (((RadioButton)sender).Tag.ToString() == "XY")
            {
                MapLayout ml = new MapLayout();
                ml.m_MapCommand = MAP_SETUP_COMMAND.CHANGE_COORD_TYPE;
                ml.m_nMapCoordType = MAP_COORD_TYPE.COORD_XY;
                xScreen.RequestMapSet(ml);
            }
            else
            {
                MapLayout ml = new MapLayout();
                ml.m_MapCommand = MAP_SETUP_COMMAND.CHANGE_COORD_TYPE;
                ml.m_nMapCoordType = MAP_COORD_TYPE.COORD_DEG;
                xScreen.RequestMapSet(ml);
            }
        }
    }
}
