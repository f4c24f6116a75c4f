/*
 * Drives the federation approval screen: it loads the sites asking to federate and the federation
 * event list, shows the selected site's details, and sends approve, reject and delete decisions
 * back through the configuration manager. StartService registers the message handlers and sends
 * the two Get requests. Replies come back as messenger messages: OnGetFederationRequestList turns
 * site records into FederationApprovalModel rows, and OnGetFederationEventList turns event records
 * into EventInfoModel rows that are handed back to the messenger. Each decision command writes a
 * new federation status onto the selected site's unit, sends an Update request and registers the
 * list handler again. OnResponse then reports the result in a dialog and, on success, refreshes
 * the selected row's status, colour and button states. The SelectedSite setter and OnResponse both
 * set the same button and visibility flags, so they must follow the same rules for mapping a
 * status to a layout.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows;

using Unity;

using CommonLib.Channels;
using CommonLib;
using CommonLib.Control;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// A single shared instance is reached through Instance, because the constructor is private.
    /// The StartService, StopService and CheckModification lifecycle comes from ConfigViewModel.
    /// </summary>
    public class FederationApprovalViewModel : ConfigViewModel
    {
        /// <summary>
        /// Created on the first read of Instance and kept from then on.
        /// </summary>
        static FederationApprovalViewModel instance;

        /// <summary>
        /// Resolved from the application container in the constructor. configMan sends requests,
        /// messenger carries replies and notifications, and dialog shows modal message boxes.
        /// </summary>
        IConfigurationMan configMan;
        IMessengerService messenger;
        IDialogService dialog;

        /// <summary>
        /// Dispatcher of the thread that first read Instance, captured in the constructor.
        /// </summary>
        Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Each read builds a new RelayCommand, so every read of the property returns a different
        /// command object wrapping the same handler.
        /// </summary>
        public ICommand ApproveCommand { get { return new RelayCommand(OnApprove); } }
        public ICommand DeleteCommand { get { return new RelayCommand(OnDelete); } }
        public ICommand ApplyEventModificationCommand { get { return new RelayCommand(ApplyEventModification); } }
        public ICommand RejectCommand { get { return new RelayCommand(OnReject); } }

        /// <summary>
        /// Backing list rebuilt by OnGetFederationRequestList. Handlers edit its items in place and
        /// then publish a re-sorted or copied list through ListOfFederatingSiteInfo so the bound
        /// view refreshes.
        /// </summary>
        List<FederationApprovalModel> listOfFederatingSiteInfo;
        string selectedSiteName;
        string selectedSiteStatus;
        string selectedSiteNote;
        FederationApprovalModel selectedSite;
        /// <summary>
        /// Flags that decide which controls the view enables or shows. They are set by
        /// StartService, the SelectedSite setter and OnResponse.
        /// </summary>
        bool isApprovalViewEnabled;
        bool isApproveBtnEnabled;
        bool isRejectBtnEnabled;
        bool isDeleteBtnEnabled;
        Visibility isEventListVisible;
        bool isApplyBtnEnabled;
        Visibility isNoteVisible;

        /// <summary>
        /// Like every property here, the setter stores the value and raises the change notification
        /// each time, even when the value is unchanged.
        /// </summary>
        public Visibility IsNoteVisible
        {
            get { return isNoteVisible; }
            set
            {
                isNoteVisible = value;
                RaisePropertyChanged("IsNoteVisible");
            }
        }
        public Visibility IsEventListVisible
        {
            get { return isEventListVisible; }
            set
            {
                isEventListVisible = value;
                RaisePropertyChanged("IsEventListVisible");
            }
        }

        public bool IsDeleteBtnEnabled
        {
            get { return isDeleteBtnEnabled; }
            set
            {
                isDeleteBtnEnabled = value;
                RaisePropertyChanged("IsDeleteBtnEnabled");
            }
        }
        public bool IsApproveBtnEnabled
        {
            get { return isApproveBtnEnabled; }
            set
            {
                isApproveBtnEnabled = value;
                RaisePropertyChanged("IsApproveBtnEnabled");
            }
        }
        public bool IsRejectBtnEnabled
        {
            get { return isRejectBtnEnabled; }
            set
            {
                isRejectBtnEnabled = value;
                RaisePropertyChanged("IsRejectBtnEnabled");
            }
        }

        public bool IsApprovalViewEnabled
        {
            get { return isApprovalViewEnabled; }
            set
            {
                isApprovalViewEnabled = value;
                RaisePropertyChanged("IsApprovalViewEnabled");
            }
        }

        /// <summary>
        /// Setting a site copies its name, status text and note into the detail fields and picks
        /// the layout from its FederationStatus. Approved shows the event list and enables Delete.
        /// Rejected shows the note and disables Delete. Pending enables only Approve and Reject.
        /// Any other status disables all three actions and shows the note. Setting null only stores
        /// the value and raises the notification, so the detail fields and buttons keep their
        /// previous values.
        /// </summary>
        public FederationApprovalModel SelectedSite
        {
            get { return selectedSite; }
            set
            {
                selectedSite = value;
                if (selectedSite != null)
                {
                    IsApprovalViewEnabled = true;
                    // Enabled by default here, but every branch below sets it again.
                    IsDeleteBtnEnabled = true;
                    SelectedSiteName = selectedSite.Name;
                    SelectedSiteStatus = selectedSite.Status;
                    SelectedSiteNote = selectedSite.Note;
                    if (selectedSite.FederationStatus == FederationStatus.Approved || selectedSite.FederationStatus == FederationStatus.Rejected)
                    {
                        IsApproveBtnEnabled = false; IsRejectBtnEnabled = false;
                        if (selectedSite.FederationStatus == FederationStatus.Approved)
                        {
                            IsEventListVisible = Visibility.Visible;
                            IsNoteVisible = Visibility.Collapsed;
                            IsDeleteBtnEnabled = true;
                        }
                        else
                        {
                            IsEventListVisible = Visibility.Collapsed;
                            IsNoteVisible = Visibility.Visible;
                            IsDeleteBtnEnabled = false;
                        }
                    }
                    else if (selectedSite.FederationStatus == FederationStatus.Pending)
                    {
                        // Pending leaves IsNoteVisible as it was, so the note's visibility carries
                        // over from the previously selected site, or stays collapsed after
                        // StartService.
                        IsApproveBtnEnabled = true; IsRejectBtnEnabled = true;
                        IsEventListVisible = Visibility.Collapsed;                        
                        IsDeleteBtnEnabled = false;
                    }
                    else
                    {
                        IsApproveBtnEnabled = false; IsRejectBtnEnabled = false;
                        IsEventListVisible = Visibility.Collapsed;
                        IsNoteVisible = Visibility.Visible;
                        IsDeleteBtnEnabled = false;
                    }
                }
                RaisePropertyChanged("SelectedSite");
            }
        }

        /// <summary>
        /// Detail field for the selected site. It is filled from the row by the SelectedSite setter
        /// and cleared by StartService.
        /// </summary>
        public string SelectedSiteName
        {
            get { return selectedSiteName; }
            set
            {
                selectedSiteName = value;
                RaisePropertyChanged("SelectedSiteName");
            }
        }

        public string SelectedSiteStatus
        {
            get
            {
                return selectedSiteStatus;
            }
            set
            {
                selectedSiteStatus = value;
                RaisePropertyChanged("SelectedSiteStatus");
            }
        }

        public string SelectedSiteNote
        {
            get { return selectedSiteNote; }
            set
            {
                selectedSiteNote = value;
                RaisePropertyChanged("SelectedSiteNote");
            }
        }

        /// <summary>
        /// Bound list of rows. The handlers always assign a new list object here rather than adding
        /// or removing items in the published one.
        /// </summary>
        public List<FederationApprovalModel> ListOfFederatingSiteInfo
        {
            get { return listOfFederatingSiteInfo; }
            set
            {
                listOfFederatingSiteInfo = value;
                RaisePropertyChanged("ListOfFederatingSiteInfo");
            }
        }

        /// <summary>
        /// Pulls its services from the container, so the container must be set up before Instance
        /// is first read.
        /// </summary>
        FederationApprovalViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// The first read runs the private constructor, and every later read returns that same
        /// object.
        /// </summary>
        public static FederationApprovalViewModel Instance
        {
            get
            {
                if (instance == null) instance = new FederationApprovalViewModel();
                return instance;
            }
        }

        /// <summary>
        /// Handlers are registered before the two Get requests go out, so the replies have
        /// somewhere to arrive. The detail section is then reset, although SelectedSite itself is
        /// not cleared here.
        /// </summary>
        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetFederationRequestList", OnGetFederationRequestList);
            messenger.Messenger.Register<Message>("GetFederationEventList", OnGetFederationEventList);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);

            // 10102 Federation
            configMan.RequestCall(REQ_TYPE.Get, SUB_REQ_TYPE.FEDERATION, new List<BaseObj> { });
            // Import federation event list
            configMan.RequestCall(REQ_TYPE.Get, SUB_REQ_TYPE.FEDERATION_EVENT, new List<BaseObj> { });

            // Clear event detail section
            SelectedSiteName = string.Empty;
            SelectedSiteStatus = string.Empty;
            SelectedSiteNote = string.Empty;
            // With the approval view disabled and every button off, nothing can be acted on until
            // a site is picked.
            IsApprovalViewEnabled = false;
            IsApproveBtnEnabled = false;
            IsRejectBtnEnabled = false;
            IsDeleteBtnEnabled = false;
            IsEventListVisible = Visibility.Collapsed;
            IsNoteVisible = Visibility.Collapsed;
        }

        /// <summary>
        /// Always reports no unsaved changes, because decisions are sent to the server as soon as
        /// they are confirmed.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Asks the messenger to drop the registrations held for this instance.
        /// </summary>
        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Handles the GetFederationRequestList reply from StartService and the
        /// GetFederationUnitList message registered after approve, reject or delete. The payload
        /// must be an IEnumerable&lt;BaseObj&gt;. Only elements whose exact runtime type is
        /// FederationSiteRequestInfo are kept, because the GetType comparison excludes subclasses.
        /// These are ordered by Uuid and wrapped in UnitModel.
        /// </summary>
        void OnGetFederationRequestList(Message message)
        {
            var federationRequestList = (IEnumerable<BaseObj>)message.Payload;

            List<Type> typeFilter = new List<Type> { typeof(FederationSiteRequestInfo) };
            var FederatingSiteList = from e in federationRequestList
                                     orderby ((BaseConfig)e).Uuid
                                     where typeFilter.Exists(t => t == ((BaseConfig)e).GetType())
                                     select new UnitModel((BaseConfig)e);
            List<UnitModel> list = FederatingSiteList.ToList<UnitModel>();
            // Rebuilt from scratch on every reply, so rows from an earlier reply are replaced
            // rather than merged.
            listOfFederatingSiteInfo = new List<FederationApprovalModel>();

            foreach (UnitModel unit in list)
            {
                // Each row wraps a new, empty FederationSiteRequestInfo rather than the received
                // record, and the values below are copied onto the row field by field.
                FederationSiteRequestInfo federationSiteRequestInfo = new FederationSiteRequestInfo();
                FederationApprovalModel FederatingSiteInfo = new FederationApprovalModel(federationSiteRequestInfo);

                FederatingSiteInfo.Name = (unit.Unit as FederationSiteRequestInfo).Name;
                FederatingSiteInfo.SiteIP = (unit.Unit as FederationSiteRequestInfo).m_ip;
                FederatingSiteInfo.Description = (unit.Unit as FederationSiteRequestInfo).Description;

                FederatingSiteInfo.FederationStatus = (unit.Unit as FederationSiteRequestInfo).m_fedStatus;
                // Status holds localized text for the enum value, so OnChangeLanguage has to
                // compute it again when the language changes.
                FederatingSiteInfo.Status = GetStatusDescription(FederatingSiteInfo.FederationStatus);

                // additional info
                FederatingSiteInfo.Id = (unit.Unit as FederationSiteRequestInfo).m_id;
                FederatingSiteInfo.UUId = (unit.Unit as FederationSiteRequestInfo).Uuid.ToString();
                FederatingSiteInfo.IP = (unit.Unit as FederationSiteRequestInfo).m_ip;
                FederatingSiteInfo.Requestorid = (unit.Unit as FederationSiteRequestInfo).m_requestorid;
                FederatingSiteInfo.Createdtime = (unit.Unit as FederationSiteRequestInfo).m_createdtime;
                FederatingSiteInfo.Updatedtime = (unit.Unit as FederationSiteRequestInfo).m_updatedtime;
                FederatingSiteInfo.Note = (unit.Unit as FederationSiteRequestInfo).m_note;
                FederatingSiteInfo.StatusColor = GetStatusColor((unit.Unit as FederationSiteRequestInfo).m_fedStatus);

                listOfFederatingSiteInfo.Add(FederatingSiteInfo);
            }
            // Rows are published newest first by Updatedtime. Because OrderByDescending is a
            // stable sort, the earlier Uuid ordering only decides the order of rows that share an
            // Updatedtime.
            ListOfFederatingSiteInfo = listOfFederatingSiteInfo.OrderByDescending(x => x.Updatedtime).ToList();

            // Removes the GetFederationUnitList registration added by OnApprove, OnReject or
            // OnDelete, so each action's registration serves one refresh. The
            // GetFederationRequestList registration from StartService stays in place.
            messenger.Messenger.DeRegister("GetFederationUnitList", new Action<Message>(OnGetFederationRequestList));
        }

        /// <summary>
        /// Acts only on Add or Update replies whose sub-command is FEDERATION, FEDERATION_SYNC or
        /// FEDERATION_EVENT, and ignores every other reply. A failure code becomes a resource key
        /// shown in a warning dialog. A success shows the success text and, for FEDERATION, updates
        /// the selected row from the reply.
        /// </summary>
        void OnResponse(Message message)
        {
            RequestObj Data = (RequestObj)message.Payload;
            Language lang = Language.GetInstance();
            if ((Data.m_nCommand == REQ_TYPE.Add) || (Data.m_nCommand == REQ_TYPE.Update))
            {
                string message1 = "";
                if ((Data.m_nSubCommand == SUB_REQ_TYPE.FEDERATION) || (Data.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_SYNC) || (Data.m_nSubCommand == SUB_REQ_TYPE.FEDERATION_EVENT))
                {
                    // Each failure code below maps to its own resource key, and a code with no
                    // branch leaves message1 unchanged.
                    if (Data.m_nResCode != RESPONSE.SUCCESS)
                    {
                        if (Data.m_nResCode == RESPONSE.FEDERATION_ALREADY_FEDERATED)
                            message1 = "IDS_CMS_FEDERATION_ALREADY_FEDERATED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_JOB_CREATION_FAILED)
                            message1 = "IDS_CMS_FEDERATION_JOB_CREATION_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_JOB_DUPLICATE)
                            message1 = "IDS_CMS_FEDERATION_JOB_DUPLICATE";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_JOB_MODIFICATION_FAILED)
                            message1 = "IDS_CMS_FEDERATION_JOB_MODIFICATION_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_DATA_PARSING_ERROR)
                            message1 = "IDS_CMS_FEDERATION_DATA_PARSING_ERROR";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_SYNC_FAILED)
                            message1 = "IDS_CMS_FEDERATION_SYNC_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_DELETE_FAILED)
                            message1 = "IDS_CMS_FEDERATION_DELETE_SITE_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_JOB_FETCH_FAILED)
                            message1 = "IDS_CMS_FEDERATION_JOB_FETCH_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_NO_SITE_INFO_AVAILABLE)
                            message1 = "IDS_CMS_FEDERATION_NO_SITE_INFO_AVAILABLE";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_DATA_SAVE_FAILED)
                            message1 = "IDS_CMS_FEDERATION_DATA_SAVE_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_ADD_SITE_FAILED)
                            message1 = "IDS_CMS_FEDERATION_ADD_SITE_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_UPDATE_SITE_FAILED)
                            message1 = "IDS_CMS_FEDERATION_UPDATE_SITE_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_DELETE_SITE_FAILED)
                            message1 = "IDS_CMS_FEDERATION_DELETE_SITE_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_CYCLIC_DEPENDENCY)
                            message1 = "IDS_CMS_FEDERATION_CYCLIC_DEPENDENCY";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_DUPLICATE_SITE)
                            message1 = "IDS_CMS_FEDERATION_DUPLICATE_SITE";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_NOT_DIRECTLY_FEDERATED)
                            message1 = "IDS_CMS_FEDERATION_NOT_DIRECTLY_FEDERATED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_CURRENT_SYSTEM_IP)
                            message1 = "IDS_CMS_FEDERATION_CURRENT_SYSTEM_IP";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_SYNC_JOB_ALREADY_ENABLED)
                            message1 = "IDS_CMS_FEDERATION_SYNC_JOB_ALREADY_ENABLED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_SYNC_JOB_ALREADY_PAUSED)
                            message1 = "IDS_CMS_FEDERATION_SYNC_JOB_ALREADY_PAUSED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_ADDCONSUMER_FAILED)
                            message1 = "IDS_CMS_FEDERATION_ADDCONSUMER_FAILED";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_SYNC_JOB_IN_PROGRESS)
                            message1 = "IDS_CMS_FEDERATION_SYNC_JOB_IN_PROGRESS";
                        else if (Data.m_nResCode == RESPONSE.FEDERATION_INVALID_FEDERATED_SITE_RESPONSE)
                            message1 = "IDS_CMS_FEDERATION_INVALID_FEDERATED_SITE_RESPONSE";

                        // Show alert message
                        OneBtnMessageViewModel oneBtnVM = new OneBtnMessageViewModel();
                        oneBtnVM.Message = lang.GetText(message1);
                        oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                        dialog.ShowDialog(this, oneBtnVM);
                    }
                    else
                    {
                        // Success uses the same single-button dialog and warning icon as the
                        // failure path, with a different text.
                        message1 = "IDS_CMS_SUCCEED";
                        OneBtnMessageViewModel oneBtnVM = new OneBtnMessageViewModel();
                        oneBtnVM.Message = lang.GetText(message1);
                        oneBtnVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                        dialog.ShowDialog(this, oneBtnVM);

                        // Relies on SelectedSite still being the row the request was sent for, and
                        // on the reply carrying the updated FederationSiteRequestInfo as its first
                        // data element. Status text and colour come from the reply, but the layout
                        // below is chosen from the row's own FederationStatus.
                        if (Data.m_nSubCommand == SUB_REQ_TYPE.FEDERATION)
                        {
                            // Update Status for the approved / rejected site
                            SelectedSite.Status = GetStatusDescription((Data.m_lstData[0] as FederationSiteRequestInfo).m_fedStatus);
                            SelectedSite.StatusColor = GetStatusColor((Data.m_lstData[0] as FederationSiteRequestInfo).m_fedStatus);
                            // Approved shows the event list and enables Delete, and any other
                            // status shows the note instead. This matches the Approved and
                            // Rejected branches of the SelectedSite setter.
                            if (selectedSite.FederationStatus == FederationStatus.Approved)
                            {
                                IsEventListVisible = Visibility.Visible;
                                IsDeleteBtnEnabled = true;
                                IsNoteVisible = Visibility.Collapsed;
                            }
                            else
                            {
                                IsEventListVisible = Visibility.Collapsed;
                                IsDeleteBtnEnabled = false;
                                IsNoteVisible = Visibility.Visible;
                            }
                            // Publishing a re-sorted new list raises the change notification, so
                            // the edited row's new status and colour are redrawn.
                            ListOfFederatingSiteInfo = listOfFederatingSiteInfo.OrderByDescending(x => x.Updatedtime).ToList();
                            // After a decision, neither Approve nor Reject is offered again for
                            // this site.
                            IsApproveBtnEnabled = false;
                            IsRejectBtnEnabled = false;
                            SelectedSiteNote = SelectedSite.Note;
                            SelectedSiteStatus = SelectedSite.Status;
                        }
                        // An Add reply for FEDERATION also passed the block above, so that status
                        // update runs first and is then overridden: the row is forced to Invalid,
                        // with matching text and colour, and the event list is hidden.
                        // SelectedSiteStatus is not refreshed here, so the detail pane keeps the
                        // text set just above.
                        if (Data.m_nSubCommand == SUB_REQ_TYPE.FEDERATION && Data.m_nCommand == REQ_TYPE.Add)
                        {
                            SelectedSite.FederationStatus = FederationStatus.Invalid;
                            SelectedSite.Status = GetStatusDescription(FederationStatus.Invalid);
                            SelectedSite.StatusColor = GetStatusColor(FederationStatus.Invalid);
                            IsEventListVisible = Visibility.Collapsed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the selected site's unit as Approved and sends it as an Update without asking for
        /// confirmation, unlike OnReject and OnDelete. OnResponse handles the result code. The
        /// GetFederationUnitList registration lets a later list message rebuild the rows.
        /// </summary>
        void OnApprove()
        {
            if (SelectedSite == null)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
            else
            {
                (SelectedSite.Unit as FederationSiteRequestInfo).m_fedStatus = FederationStatus.Approved;
                configMan.RequestCall(REQ_TYPE.Update, SUB_REQ_TYPE.FEDERATION, new List<BaseObj> { SelectedSite.Unit });
                messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationRequestList);
            }
        }

        /// <summary>
        /// Asks for confirmation in a dialog with a note box. Only a true result copies the note
        /// onto the row and sends the unit as Rejected. Any other result sends nothing and leaves
        /// the row unchanged.
        /// </summary>
        void OnReject()
        {
            if (SelectedSite == null)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
            else
            {
                TwoBtnMessageViewModel vm = new TwoBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_FEDERATION_REJECT_SELECT_SITE");
                vm.MessageType = IMAGE_TYPE.INFO_ICON;
                vm.IsNoteTextBoxVisible = Visibility.Visible; // show note text box      
                bool result = dialog.ShowDialog(this, vm).Value;
                if (result)
                {
                    SelectedSite.Note = vm.Note;
                    (SelectedSite.Unit as FederationSiteRequestInfo).m_fedStatus = FederationStatus.Rejected;
                    configMan.RequestCall(REQ_TYPE.Update, SUB_REQ_TYPE.FEDERATION, new List<BaseObj> { SelectedSite.Unit });
                    messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationRequestList);
                }
            }
        }

        /// <summary>
        /// Shows the select-site warning when nothing is selected. No request is sent from this
        /// method.
        /// </summary>
        void ApplyEventModification()
        {
            if (SelectedSite == null)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
        }

        /// <summary>
        /// Deletion is sent as an Update that sets the unit's status to Invalid, not as a separate
        /// request type. Like OnReject, it first asks for confirmation with a note. In the
        /// SelectedSite setter, an Invalid site shows the note and disables all three actions.
        /// </summary>
        void OnDelete()
        {
            if (SelectedSite == null)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_MSG_SELECT_SITE");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
            }
            else
            {
                TwoBtnMessageViewModel vm = new TwoBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_MSG_DELETE_SITE");
                vm.MessageType = IMAGE_TYPE.INFO_ICON;
                vm.IsNoteTextBoxVisible = Visibility.Visible; // show note text box  
                bool result = dialog.ShowDialog(this, vm).Value;
                if (result)
                {
                    SelectedSite.Note = vm.Note;
                    (SelectedSite.Unit as FederationSiteRequestInfo).m_fedStatus = FederationStatus.Invalid;
                    configMan.RequestCall(REQ_TYPE.Update, SUB_REQ_TYPE.FEDERATION, new List<BaseObj> { SelectedSite.Unit });
                    messenger.Messenger.Register<Message>("GetFederationUnitList", OnGetFederationRequestList);
                }
            }
        }

        /// <summary>
        /// Converts the payload's FederationEventInfo records, ordered by event code, into
        /// EventInfoModel rows and hands them to the messenger through SetEventList instead of
        /// keeping them here. Only elements whose runtime type is exactly FederationEventInfo are
        /// kept.
        /// </summary>
        void OnGetFederationEventList(Message message)
        {
            var federationEventList = (IEnumerable<BaseObj>)message.Payload;

            List<Type> typeFilter = new List<Type> { typeof(FederationEventInfo) };
            var FederationEventInfoList = from e in federationEventList
                                          orderby ((FederationEventInfo)e).fedevent_code
                                          where typeFilter.Exists(t => t == ((BaseConfig)e).GetType())
                                          select new UnitModel((BaseConfig)e);
            List<UnitModel> list = FederationEventInfoList.ToList<UnitModel>();
            List<EventInfoModel> eventInfoModelList = new List<EventInfoModel>();
            EventTable ctlEventTable = new EventTable();

            foreach (UnitModel unit in list)
            {
                EventInfoModel eventTable = new EventInfoModel();
                eventTable.EventCode = Convert.ToInt32((unit.Unit as FederationEventInfo).fedevent_code);
                eventTable.LogType = (unit.Unit as FederationEventInfo).fedevent_type;
                // The event code is cast to uint and then to LOG_TYPE to look up its text in
                // EventTable.
                eventTable.EventDescription = ctlEventTable.GetDefaultEventDescription((LOG_TYPE)(uint)(unit.Unit as FederationEventInfo).fedevent_code);
                // Convert.ToBoolean turns the stored status into the action flag. For a numeric
                // status, zero gives false and any other value gives true.
                eventTable.BEventAction = Convert.ToBoolean((unit.Unit as FederationEventInfo).fedevent_status);

                // The description is taken from the default description first, then the default
                // event name, then the LOG_TYPE enum name. A code with no named LOG_TYPE member
                // prints as its decimal value.
                if (eventTable.EventDescription == "")
                {
                    eventTable.EventDescription = ctlEventTable.GetDefaultEventName((LOG_TYPE)(uint)(unit.Unit as FederationEventInfo).fedevent_code);
                    if (eventTable.EventDescription == "")
                    {
                        eventTable.EventDescription = ((LOG_TYPE)(uint)(unit.Unit as FederationEventInfo).fedevent_code).ToString();
                    }
                }
                eventInfoModelList.Add(eventTable);
            }

            messenger.SetEventList(eventInfoModelList);
        }

        /// <summary>
        /// Recomputes each row's localized status text, then publishes a new list object so the
        /// bound view gets a different reference and redraws the rows. The detail status is
        /// refreshed too when a site is selected. Colours do not depend on the language and are
        /// left alone.
        /// </summary>
        void OnChangeLanguage(Message message)
        {
            foreach (FederationApprovalModel item in listOfFederatingSiteInfo)
            {
                item.Status = GetStatusDescription(item.FederationStatus);
            }
            ListOfFederatingSiteInfo = new List<FederationApprovalModel>(listOfFederatingSiteInfo);
            if (SelectedSite != null)
            {
                SelectedSiteStatus = GetStatusDescription((SelectedSite).FederationStatus);
            }
        }

        /// <summary>
        /// Returns the System.Drawing known-colour name stored in a row's StatusColor. Approved
        /// gives "Green", Pending "Blue" and Rejected "Red". Invalid, Failure and any other value
        /// give "Black".
        /// </summary>
        string GetStatusColor(FederationStatus status)
        {
            if (status == FederationStatus.Approved)
            {
                return Color.Green.Name;
            }
            else if (status == FederationStatus.Pending)
            {
                return Color.Blue.Name;
            }
            else if (status == FederationStatus.Rejected)
            {
                return Color.Red.Name;
            }
            else
            {
                return Color.Black.Name;
            }
        }

        /// <summary>
        /// Static, so it can be used without the instance. It maps each status to localized text
        /// through the current Language, and a value without a case returns an empty string. The
        /// text follows the language in effect at the time of the call, which is why
        /// OnChangeLanguage calls it again.
        /// </summary>
        public static string GetStatusDescription(FederationStatus status)
        {
            switch (status)
            {
                case FederationStatus.Invalid:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_DE");
                case FederationStatus.Pending:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_PENDING");
                case FederationStatus.Approved:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_APPROVED");
                case FederationStatus.Rejected:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_REJECTED");
                case FederationStatus.Failure:
                    return Language.GetInstance().GetText("IDS_CMS_FEDERATION_FAILURE");
                default:
                    return string.Empty;
            }
        }

    }
}
