/*
 * Drives the layout management page: a unit tree beside the editLayoutView editor and its xScreen,
 * wired to the messenger service from the container. A ChangeConfigView message that leaves Map /
 * Layout disables the editor and starts a one-shot timer, which blanks the screen and, when it
 * isn't rendering, drops six message handlers. Returning either cancels that or registers them
 * again, with handlersDeRegistered recording which. Picking a tree layout offers to save pending
 * edits, then loads a copy with unknown cameras cleared. CheckXScreenChanges is handed to the view
 * model as a delegate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


using Unity;


using CommonLib.Channels;
using CommonLib;
using XScreenCtrl;
using ConfigurationManager.View;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;




namespace ConfigurationManager.View {
    /// <summary>
    /// LayoutManagementView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class LayoutManagementView : UserControl {
        #region member variables
        private IConfigurationMan configMan;
        private readonly IMessengerService messenger;

        /// <summary>
        /// One-shot close delay: leaving the Map / Layout menu starts it, and a quick return can
        /// stop it before it fires.
        /// </summary>
        System.Timers.Timer mediaCloseTimer = new System.Timers.Timer();

        /// <summary>
        /// Set when the close timer has dropped the message handlers, cleared when they are
        /// registered again.
        /// </summary>
        private volatile bool handlersDeRegistered;
        #endregion

        #region constructors
        public LayoutManagementView() {
            // InitializeComponent must run first, because the ChangeLanguage registration below
            // reads editLayoutView, a markup element that is null before it.
            InitializeComponent();

            this.Name = "LayoutManagementView";
            
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            
            // 100 ms with AutoReset off, so each Start fires Elapsed at most once; Elapsed runs on
            // a thread-pool thread and sets a flag that ChangeConfigView reads, so that flag is
            // volatile.
            mediaCloseTimer.Interval = 100;
            mediaCloseTimer.AutoReset = false;
            mediaCloseTimer.Elapsed += mediaCloseTimer_Elapsed;

            // Kept for the control's whole lifetime, since the timer never drops it; payloads that
            // are not a string array are ignored.
            messenger.Messenger.Register<Message>("ChangeConfigView", 
                x =>
                {
                    if (x.Payload is string[])
                        ChangeConfigView(x.Payload as string[]);
                });

            messenger.Messenger.Register<Message>("ChangeLanguage", editLayoutView.OnChangeLanguage);
        }
        #endregion
        #region public methods
        /// <summary>
        /// Only the editor is closed here; the timer and the messenger registrations are left as
        /// they are.
        /// </summary>
        public void CloseView()
        {
            if (editLayoutView != null)
            {
                editLayoutView.CloseView();
            }
        }
        #endregion
        #region private methods
        private void mediaCloseTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs args)
        {

            // Shows an empty layout-only screen with the fixed pattern value 5, the same reset
            // used when the tree selection becomes null.
            CommonLib.Channels.Layout tmpLayout = new CommonLib.Channels.Layout();
            tmpLayout.m_nPattern = (LAYOUT_PATTERN)5;
            tmpLayout.m_nScreenMode = SCREEN_MODE.SCREEN_MODE_LAYOUT_ONLY;
            editLayoutView.xScreen.SetLayout(tmpLayout, false);
            // Handlers are dropped only when the screen has stopped rendering; otherwise they stay
            // registered and the flag stays false, so a later return just re-enables the editor.
            if (editLayoutView.xScreen.IsDoRender == false)
            {
                handlersDeRegistered = true;
                messenger.Messenger.DeRegister("OnResponse",
                 new Action<Message>(OnResponse));

                messenger.Messenger.DeRegister("UpdateUnitList",
                         new Action<Message>(OnUpdateUnitList));

                messenger.Messenger.DeRegister("UseDevicesName",
                        new Action<Message>(OnUseDevicesName));

                messenger.Messenger.DeRegister("OnLogoutResponse",
                 new Action<Message>(editLayoutView.OnLogoutResponse));

                messenger.Messenger.DeRegister("OnForceLogoutResponse",
                 new Action<Message>(editLayoutView.OnLogoutResponse));

                messenger.Messenger.DeRegister("OnPTZControlEvent",
                 new Action<Message>(editLayoutView.OnPTZControlEvent));
            }
        }

        /// <summary>
        /// The screen shows the second device names (or the first) as the system says.
        /// </summary>
        private void OnUseDevicesName(Message x)
        {
            // Rewrites every screen parameter with its current value except the fourth, which
            // takes the payload; the payload must be a bool or the cast throws.
            editLayoutView.xScreen.SetParam(
                editLayoutView.xScreen.Params.nDisplayOSD,
                editLayoutView.xScreen.Params.nDateFormat, editLayoutView.xScreen.Params.nTimeFormat,
                (bool)x.Payload,
                editLayoutView.xScreen.Params.bKeepAspectRatio,
                editLayoutView.xScreen.Params.nEventSingleMode,
                editLayoutView.xScreen.Params.nLowProfileTileNum, editLayoutView.xScreen.Params.nFullDecTileNum, editLayoutView.xScreen.Params.nDeblockingTileNum,
                editLayoutView.xScreen.Params.nBufferingSec, false);
        }
        #endregion
        #region event handlers
        protected void ChangeConfigView(string[] selectedMenu)
        {
            // When index 0 is Map / Layout and index 1 isn't, editing is disabled and the close
            // timer armed; the reverse re-enables it, and any other pair does nothing. The array
            // needs at least two entries.
            if (selectedMenu[0].Equals("Map / Layout") && !selectedMenu[1].Equals("Map / Layout"))
            {
                editLayoutView.SetEnabled(false);
                mediaCloseTimer.Start();
            }
            else if (!selectedMenu[0].Equals("Map / Layout") && selectedMenu[1].Equals("Map / Layout"))
            {
                // The exact-type test skips a DataContext that is not precisely
                // EditLayoutViewModel, and then nothing is re-enabled.
                if( (editLayoutView.DataContext != null) && (editLayoutView.DataContext.GetType() == typeof(EditLayoutViewModel)) ) {
                    // With a layout already selected and handlers still registered, this only
                    // cancels the pending close and re-enables editing.
                    if (((EditLayoutViewModel)editLayoutView.DataContext).SelectedLayout != null && !handlersDeRegistered)
                    {
                        mediaCloseTimer.Stop();
                        editLayoutView.SetEnabled(true);
                    }
                    else
                    {
                        // With no layout selected, or after the timer dropped them, every handler
                        // dropped by the timer is registered again.
                        editLayoutView.SetEnabled(true);
                        handlersDeRegistered = false;
                        messenger.Messenger.Register<Message>("OnResponse",
                            new Action<Message>(OnResponse));

                        messenger.Messenger.Register<Message>("UpdateUnitList",
                                new Action<Message>(OnUpdateUnitList));

                        messenger.Messenger.Register<Message>("UseDevicesName",
                              new Action<Message>(OnUseDevicesName));

                        messenger.Messenger.Register<Message>("OnLogoutResponse",
                            new Action<Message>(editLayoutView.OnLogoutResponse));

                        messenger.Messenger.Register<Message>("OnForceLogoutResponse",
                            new Action<Message>(editLayoutView.OnLogoutResponse));

                        messenger.Messenger.Register<Message>("OnPTZControlEvent",
                         new Action<Message>(editLayoutView.OnPTZControlEvent));
                    }
                }
            }
        }

        private void EnhancedTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only an exact EnhancedTreeView sender is handled; the selected unit reaches the view
            // model at the end whether it is a layout, another unit or null.
            if (sender.GetType() == typeof(EnhancedTreeView))
            {
                if (((EnhancedTreeView)sender).SelectedItem != null &&
                    ((EnhancedTreeView)sender).SelectedItem.GetType() == typeof(UnitModel))
                {
                    // Unsaved changes raise a yes/no dialog before switching; Yes calls the
                    // editor's Apply_Click to save them, No goes straight on to load the new
                    // selection over them.
                    if (((LayoutManagementViewModel)this.DataContext).CheckModification())
                    {
                        TwoBtnMessageView confirmSaveLayout = new TwoBtnMessageView();
                        TwoBtnMessageViewModel twoButtonVM = new TwoBtnMessageViewModel();
                        twoButtonVM.MessageType = IMAGE_TYPE.QUESTION_ICON;
                        twoButtonVM.Message = (String)TranslationManager.Instance.Translate("IDS_CMS_MSG_SAVE_LAYOUT");
                        confirmSaveLayout.DataContext = twoButtonVM;

                        confirmSaveLayout.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                        Boolean? dialogResult = confirmSaveLayout.ShowDialog();
                        if (dialogResult.Value)
                        {
                            editLayoutView.Apply_Click(null, null);
                        }
                    }

                    // Only Layout units are loaded into the screen; other unit types leave it as
                    // it is.
                    if ( ((UnitModel)((System.Windows.Controls.TreeView)sender).SelectedItem).UnitType == typeof(CommonLib.Channels.Layout) )
                    {
                        // Works on the object returned by Copy() rather than the tree's unit, and
                        // the camera slots below are changed on that object.
                        CommonLib.Channels.Layout newLayout = (CommonLib.Channels.Layout)((UnitModel)((System.Windows.Controls.TreeView)sender).SelectedItem).Unit.Copy();

                        if(newLayout != null) 
                        {
                            // Camera slots whose GUID is not in cameraSiteDictionary become
                            // Guid.Empty: slots [A, B] with only A known end as [A, Empty].
                            for(int i=0; i<newLayout.m_lstCamGUID.Length; i++)
                            {
                                if (((EditLayoutViewModel)editLayoutView.DataContext).AssignmentSiteViewModel.cameraSiteDictionary.ContainsKey(newLayout.m_lstCamGUID[i]) == false)
                                    newLayout.m_lstCamGUID[i] = Guid.Empty;
                            }
                            HandleDeleteButtonEnableDisable();
                        }

                        // Passed by ref, so the call may replace newLayout while loading it into
                        // the screen.
                        CMCommUtil.SetXScreenByLayout(ref newLayout, editLayoutView.xScreen);
                    }
                }
                else if (((EnhancedTreeView)sender).SelectedItem == null)
                {
                    CommonLib.Channels.Layout tmpLayout = new CommonLib.Channels.Layout();
                    tmpLayout.m_nPattern = (LAYOUT_PATTERN)5;
                    tmpLayout.m_nScreenMode = SCREEN_MODE.SCREEN_MODE_LAYOUT_ONLY;
                    editLayoutView.xScreen.SetLayout(tmpLayout, false);
                }

                // The chosen unit is the one the page and its editor work on.
                LayoutManagementViewModel viewModel = DataContext as LayoutManagementViewModel;
                if (viewModel != null)
                    viewModel.SelectedUnit = ((EnhancedTreeView)sender).SelectedItem as UnitModel;
            }
        }

        /// <summary>
        /// Delete is enabled only when the selected tree item is a Layout whose m_nOwnerShip equals
        /// the Uuid of the login user's group; any other item, or none, disables it.
        /// </summary>
        private void HandleDeleteButtonEnableDisable()
        {
            if (this.xTreeViewLayouts.SelectedItem == null || ((UnitModel)this.xTreeViewLayouts.SelectedItem) == null || ((UnitModel)this.xTreeViewLayouts.SelectedItem).Unit == null ||

                ((UnitModel)this.xTreeViewLayouts.SelectedItem).Unit as CommonLib.Channels.Layout == null) //this is not layout
            {
                ((LayoutManagementViewModel)this.DataContext).IsEnableDelete = false;
              
            }
            else
            {
                
                CommonLib.Channels.Layout selected = (CommonLib.Channels.Layout)((UnitModel)this.xTreeViewLayouts.SelectedItem).Unit as CommonLib.Channels.Layout;
                
                Guid userGroupGuid = App.GetContainer().Resolve<IConfigurationMan>().GetLoginUserGroup().Uuid;

                if (selected.m_nOwnerShip == userGroupGuid)
                    ((LayoutManagementViewModel)this.DataContext).IsEnableDelete = true;
                else
                    ((LayoutManagementViewModel)this.DataContext).IsEnableDelete = false;
            }
        }

        /// <summary>
        /// Compares the tree's selected layout with the screen's current one and returns true at
        /// the first difference: screen mode, pattern, a camera slot, or, outside layout-only mode,
        /// a changed map. The loop walks the tree layout's slots, so the screen's array must be at
        /// least as long.
        /// </summary>
        public Boolean CheckXScreenChanges()
        {
            CommonLib.Channels.Layout selectedXScreenLayout = editLayoutView.xScreen.GetLayout();
            CommonLib.Channels.Layout selectedTreeLayout = (CommonLib.Channels.Layout)((LayoutManagementViewModel)this.DataContext).SelectedUnit.Unit;

            if (selectedTreeLayout.m_nScreenMode != selectedXScreenLayout.m_nScreenMode)
                return true;

            if (selectedTreeLayout.m_nPattern != selectedXScreenLayout.m_nPattern)
                return true;

            for (int i = 0; i < selectedTreeLayout.m_lstCamGUID.Length; i++)
            {
                if (selectedTreeLayout.m_lstCamGUID[i] != selectedXScreenLayout.m_lstCamGUID[i])
                {
                    // A differing slot that holds the panorama camera on screen is not a change:
                    // tree [A, B] against screen [A, P], with P equal to m_nPanoramaCamGUID,
                    // passes this check.
                    if (selectedXScreenLayout.m_lstCamGUID[i] == selectedTreeLayout.m_PanoramaInfo.m_nPanoramaCamGUID)
                    {
                        // Panarama Layout인 경우 패너라마 카메라가 있고, Split Layout에 설정된 카메라가 들어가요.
                    }
                    else
                        return true;
                }
            }

            if (selectedXScreenLayout.m_nScreenMode != SCREEN_MODE.SCREEN_MODE_LAYOUT_ONLY)
            {
                if (editLayoutView.xScreen.GetSelectedMapChangedStatus())
                    return true;
            }

            return false;
        }

        protected void OnResponse(Message message)
        {
            RequestObj r = message.Payload as RequestObj;

            if (r != null)
            {
                // Since && binds tighter than ||, the screen-ID test applies only to RES_MEDIA and
                // RES_TS; camera-layout data and map file lists reach the screen regardless. Media
                // and TS responses must carry a MediaReq first in m_lstData.
                if ((r.m_nCommand == REQ_TYPE.RES_MEDIA || r.m_nCommand == REQ_TYPE.RES_TS) && ((CommonLib.Control.MediaReq)r.m_lstData[0]).m_nScreenID == editLayoutView.xScreen.nScreenID ||
                    (r.m_nCommand == REQ_TYPE.DATA && r.m_nSubCommand == SUB_REQ_TYPE.DATA_CAM_LAYOUT) ||
                    (r.m_nCommand == REQ_TYPE.RES_MAP_FILELIST))
                {
                    editLayoutView.xScreen.OnResponse(r);
                }
                else
                {
                    // Maintenance responses go to the editor; every other command is ignored here.
                    if (r.m_nCommand == REQ_TYPE.RES_MAINTENANCE)
                        editLayoutView.OnResponse(r);
                }
            }
        }

        private void OnUpdateUnitList(Message message)
        {
            // Keeps only objects of exactly type Layout; the payload must be an
            // IEnumerable<BaseObj>, since a null from the as cast would throw in Where.
            IEnumerable<BaseObj> resultList = (message.Payload as IEnumerable<BaseObj>).Where(e => e.GetType() == typeof(CommonLib.Channels.Layout)).Select(e => (CommonLib.Channels.BaseConfig)e);

            foreach (CommonLib.Channels.BaseConfig obj in resultList)
            {
                // Each layout is sent to the screen as a SET_LAYOUT map command and applied at
                // once, one after another in list order.
                CommonLib.Control.MapLayout mapLayOut = new CommonLib.Control.MapLayout();
                mapLayOut.Obj = obj;
                mapLayOut.m_MapCommand = MAP_SETUP_COMMAND.SET_LAYOUT;

                editLayoutView.xScreen.RequestMapSet(mapLayOut);
                editLayoutView.xScreen.SetApplyLayout();
            }

            // Refreshed after the updates so the delete state follows the current selection.
            HandleDeleteButtonEnableDisable();
        }

        private void UserControl_DataContextChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Hands CheckXScreenChanges to the view model as a delegate each time an exact
            // LayoutManagementViewModel becomes the DataContext.
            if(this.DataContext != null && this.DataContext.GetType() == typeof(LayoutManagementViewModel))
                ((LayoutManagementViewModel)this.DataContext).CheckXScreenChanges = CheckXScreenChanges;
        }
        #endregion
    }
}
