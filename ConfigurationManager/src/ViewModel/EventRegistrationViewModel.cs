/*
 * Drives the event registration screen by loading the event table from the configuration service,
 * publishing the license-permitted entries as EventInfoModel items through the messenger, and
 * writing edits back. StartService subscribes four messenger handlers and requests the table, and
 * OnResEventTable stores the result in EvtTable and builds the filtered model list. Apply checks
 * the selected event's key and then asks the messenger for the edited list. ResGetEventList merges
 * that list into evtTable, copies category settings onto related entries, and sends the whole
 * table back. External events are added or deleted with one-entry tables, and unit-list updates
 * and language changes reload the table.
 */
using System;
using System.Windows.Controls;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;

using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Model;

using Unity;

using CommonLib;

using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// One shared view model whose handlers all read and write the same evtTable. The add, apply
    /// and merge paths all dereference it, so OnResEventTable must have stored a table before they
    /// run.
    /// </summary>
    public class EventRegistrationViewModel : ConfigViewModel
    {
        /// <summary>
        /// These services are resolved once in the constructor and kept for the life of the
        /// singleton.
        /// </summary>
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Holds the dispatcher of whichever thread first reads Instance.
        /// </summary>
        private Dispatcher mainThreadDispatcher;

        #region singleton object
        private static EventRegistrationViewModel instance;
        /// <summary>
        /// Created lazily on the first read, with no lock around the null check and assignment.
        /// </summary>
        public static EventRegistrationViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new EventRegistrationViewModel();

                return instance;
            }
        }
        #endregion singleton object

        /// <summary>
        /// The constructor is private, so Instance is the only way to get the object. Unity's
        /// Resolve throws if the container has no registration for one of the three interfaces, so
        /// the container must be set up before the first read of Instance.
        /// </summary>
        private EventRegistrationViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }
        public override void StartService()
        {
            // Handlers are keyed by message name strings, which must match exactly the names used
            // by whoever sends these messages.
            messenger.Messenger.Register<Message>("OnResEventTable", OnResEventTable);
            messenger.Messenger.Register<Message>("ResGetEventList", ResGetEventList);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);

            // Requests the current table with no payload. Nothing here waits for the answer, so
            // EvtTable keeps its previous value until a table reply is handled.
            configMan.RequestCall(CommonLib.REQ_TYPE.GET_EVENT_TABLE, CommonLib.SUB_REQ_TYPE.NONE, null);

            // The property has no backing field and re-reads the license on each access, so
            // raising its change makes bindings re-check the external-event capability every time
            // the service starts.
            RaisePropertyChanged("IsSupportAddDelExEvent");
        }

        public override void StopService()
        {
            // Unsubscribes this object from the messenger. StartService registers the handlers
            // again and re-requests the table when the screen is started anew.
            messenger.Messenger.DeRegister(this);
        }
        /// <summary>
        /// Always reports no pending modification. Changes reach the service directly from the
        /// command handlers rather than being tracked here.
        /// </summary>
        public override bool CheckModification()
        {
            return false;
        }

        /// <summary>
        /// Local table stored by OnResEventTable. ResGetEventList updates it in place and sends it
        /// whole with SET_EVENT_TABLE, and the add and apply checks search it for duplicate keys.
        /// </summary>
        CommonLib.Control.EventTable evtTable;
        public CommonLib.Control.EventTable EvtTable
        {
            get
            {
                return evtTable;
            }
            set
            {
                evtTable = value;
                RaisePropertyChanged("EvtTable");
            }
        }
        Aga.Controls.Tree.TreeNode selectedItem;
        public Aga.Controls.Tree.TreeNode SelectedItem
        {
            get
            {
                return selectedItem;
            }
            // A null node clears only SelectedEvent: selectedItem keeps the previous node, and no
            // SelectedItem or IsEditableControlUsability change is raised. A non-null node must
            // carry an EventInfoModel in Tag, or the cast throws.
            set
            {
                if (value == null)
                {
                    SelectedEvent = null;
                }
                else
                {
                    selectedItem = value;
                    SelectedEvent = (EventInfoModel)selectedItem.Tag;
                    RaisePropertyChanged("SelectedItem");
                    // Raised here because IsEditableControlUsability is computed from selectedItem
                    // and has no setter of its own to announce changes.
                    RaisePropertyChanged("IsEditableControlUsability");
                }
            }
        }
        EventInfoModel selectedEvent;
        public EventInfoModel SelectedEvent
        {
            get
            {
                return selectedEvent;
            }
            set
            {
                selectedEvent = value;
                RaisePropertyChanged("SelectedEvent");
                // IsShowSelectedEventInfo is derived from SelectedEvent, so it is re-raised on
                // every assignment, including the null one.
                RaisePropertyChanged("IsShowSelectedEventInfo");
            }
        }

        public bool IsShowSelectedEventInfo
        {
            get
            {
                return (SelectedEvent != null) && (SelectedEvent.IsVisibleControl);
            }
        }

        /// <summary>
        /// Queries the license on every read instead of caching, so the answer follows the current
        /// activation whenever bindings re-read it.
        /// </summary>
        public bool IsSupportAddDelExEvent
        {
            get
            {
                return CommonLib.LicenseHandler.CheckActivation(CommonLib.LICENSE_CAP.CAP_EXTERNAL_EVENT);
            }
        }
        #region Add New ExEvent
        /// <summary>
        /// Inputs for a new external event. AddExEventExecute reads these backing fields directly,
        /// and PopAddExEventExecute resets them through the properties so bindings refresh.
        /// </summary>
        string newEventName = "";
        public string NewEventName
        {
            get { return newEventName; }
            set
            {
                newEventName = value;
                RaisePropertyChanged("NewEventName");
            }
        }
        string newEventDescription = "";
        public string NewEventDescription
        {
            get { return newEventDescription; }
            set
            {
                newEventDescription = value;
                RaisePropertyChanged("NewEventDescription");
            }
        }
        string newEventKey = "";
        public string NewEventKey
        {
            get { return newEventKey; }
            set
            {
                newEventKey = value;
                RaisePropertyChanged("NewEventKey");
            }
        }

        /// <summary>
        /// Stored as the enum but exposed as an int so it can be bound as an index. A value set is
        /// cast straight to EVENT_USE_TYPE with no range check.
        /// </summary>
        CommonLib.EVENT_USE_TYPE newEventUseTypeIdx = CommonLib.EVENT_USE_TYPE.EVENT_TYPE_ALL;
        public int NewEventUseTypeIdx
        {
            get
            {
                return (int)newEventUseTypeIdx;
            }
            set
            {
                newEventUseTypeIdx = (CommonLib.EVENT_USE_TYPE)value;
                RaisePropertyChanged("NewEventUseTypeIdx");
            }
        }

        /// <summary>
        /// Kept as a System.Drawing.Color because it is assigned to EventInfo.m_Color, and
        /// converted to and from the WPF color on each access. The default empty color reads back
        /// as opaque black, since only its zero R, G and B are used.
        /// </summary>
        Color newEventColor = new Color();
        public System.Windows.Media.Color NewEventMediaColor
        {
            get
            {
                return DrawingToMediaColor(newEventColor);
            }
            set
            {
                newEventColor = MediaToDrawingColor(value);
                RaisePropertyChanged("NewEventMediaColor");
            }
        }

        /// <summary>
        /// Unit type the next external event is attached to. PopAddExEventExecute copies it from
        /// the selected event before the add.
        /// </summary>
        CommonLib.UNIT_TYPE selectedUnitType = CommonLib.UNIT_TYPE.UNKNOWN;
        public CommonLib.UNIT_TYPE SelectedUnitType
        {
            get
            {
                return selectedUnitType;
            }
            set
            {
                selectedUnitType = value;
                RaisePropertyChanged("SelectedUnitType");
            }
        }

        #endregion

        /// <summary>
        /// Reduced, the result is true when the selected event is external, when its parent node's
        /// unit type is one of the three fire detector types, or when either helper below matches.
        /// For an external event the parent is never read because the &amp;&amp; short-circuits;
        /// otherwise the parent's Tag must be an EventInfoModel. Example: a built-in event under a
        /// fire detector unit gives true, while the same event under another unit with a
        /// non-matching log type gives false.
        /// </summary>
        public bool IsEditableControlUsability
        {
            get
            {
                if (selectedItem == null)
                    return false;
                else
                    return !((!((EventInfoModel)selectedItem.Tag).BExternal)
                    && ((((EventInfoModel)selectedItem.Parent.Tag).UnitType) != CommonLib.UNIT_TYPE.FIRE_DETECTOR
                    && ((EventInfoModel)selectedItem.Parent.Tag).UnitType != CommonLib.UNIT_TYPE.FIRE_DETECTOR_B_MODE
                    && ((EventInfoModel)selectedItem.Parent.Tag).UnitType != CommonLib.UNIT_TYPE.FIRE_DETECTOR_A_MODE
                    && !isAgentVIEvent(selectedItem))) || isSTENTOFONEvent(selectedItem);
            }
        }

        /// <summary>
        /// True when the selected node's log type is one of the eight listed recognition types
        /// (black or white list, known or unknown face, matched or unmatched plate, face covering,
        /// camera sabotage) or VIDEO_RECOG_EVENT itself. The test reads selectedItem's Tag, whose
        /// as-cast result is dereferenced, so it must be an EventInfoModel.
        /// </summary>
        private bool isAgentVIEvent(Aga.Controls.Tree.TreeNode eventTreeNode)
        {
            return !((selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_BLACK_LIST &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_WHITE_LIST &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_KNOWN_FACE &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_UNKNOWN_FACE &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_MATCH_LICENSE_PLATE &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_UNMATCH_LICENSE_PLATE &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FACE_COVERING &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_CAMERA_SABOTAGE) ||
                ((selectedItem.Tag as EventInfoModel).LogType == CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT);
        }

        /// <summary>
        /// True for the six listed counting types (gender statistic, people in, people out,
        /// passer-by, queue time alarm, queue count alarm) or COUNTINGEVT_IN_OUT. Like
        /// isAgentVIEvent, it works on selectedItem's Tag.
        /// </summary>
        private bool isSTENTOFONEvent(Aga.Controls.Tree.TreeNode eventTreeNode)
        {
            return
            #region no editbale
            !((selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.COUNTINGEVT_GENDER_STATISTIC &&
            (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.COUNTINGEVT_PEOPLE_COUNT_IN &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.COUNTINGEVT_PEOPLE_COUNT_OUT &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.COUNTINGEVT_PASSERBY &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.COUNTINGEVT_QUEUE_TIME_ALARM &&
                (selectedItem.Tag as EventInfoModel).LogType != CommonLib.LOG_TYPE.COUNTINGEVT_QUEUE_COUNT_ALARM) ||
                ((selectedItem.Tag as EventInfoModel).LogType == CommonLib.LOG_TYPE.COUNTINGEVT_IN_OUT);
            #endregion
        }


        // Add External Event
        private void AddExEventExecute()
        {
            // The new entry is always marked external with an event action, and is wrapped in its
            // own one-entry table because SET_EX_EVENT takes an EventTable payload. It is built
            // before validation and simply discarded when a check fails.
            CommonLib.Control.EventInfo evt = new CommonLib.Control.EventInfo();
            evt.m_strName = newEventName;
            evt.m_strDescription = newEventDescription;
            evt.m_nUseType = newEventUseTypeIdx;
            evt.m_Color = newEventColor;
            evt.m_nUnitType = selectedUnitType;
            evt.m_bExternal = true;
            evt.m_bEventAction = true;
            evt.m_strExtKey = newEventKey;
            CommonLib.Control.EventTable evtList = new CommonLib.Control.EventTable();
            evtList.Add(evt);
            // An empty key blocks the add with a warning. So does a key equal to any key already
            // in evtTable, compared with exact, case-sensitive string equality, so Door1 and door1
            // count as different keys.
            if (evt.m_strExtKey == "")
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();

                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_EMPTY_EVENT_KEY");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
            }
            else if (evtTable.GetList().Exists(u => u.m_strExtKey.Equals(newEventKey)))
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();

                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_DUPLICATE_EVENT_KEY");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
            }
            else
                configMan.RequestCall(CommonLib.REQ_TYPE.SET_EX_EVENT, CommonLib.SUB_REQ_TYPE.NONE, new List<CommonLib.BaseObj>() { evtList });
        }
        // Delete External Event
        private void DeleteExEventExecute()
        {
            // Deletion needs a selection, and the early return keeps the external check below from
            // reading a null event.
            if (SelectedEvent == null)
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_DEL_EVENT");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }
            // Only external entries may be removed. Built-in events get a warning and no request
            // is sent.
            if (!SelectedEvent.EventInfo.m_bExternal)
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CANNOT_DEL_EVENT");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
            }
            else
            {
                // The selected event's EventInfo is sent alone in a new table with DEL_EX_EVENT.
                // This method leaves the local evtTable and the selection unchanged.
                CommonLib.Control.EventTable evtList = new CommonLib.Control.EventTable();
                evtList.Add(SelectedEvent.EventInfo);
                configMan.RequestCall(CommonLib.REQ_TYPE.DEL_EX_EVENT, CommonLib.SUB_REQ_TYPE.NONE, new List<CommonLib.BaseObj>() { evtList });
            }
        }
        private void ApplyExecute()
        {
            // Both checks apply only when an event is selected; with no selection the edited list
            // is requested straight away. When the checks pass, it asks the messenger for the
            // edited event list, and the table itself is written by ResGetEventList.
            if (SelectedEvent != null && SelectedEvent.EventKey == "")
            {
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();

                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_EMPTY_EVENT_KEY");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
            }
            else if (SelectedEvent != null && evtTable.GetList().Exists(u => u.m_strExtKey.Equals(SelectedEvent.EventKey) && SelectedEvent.LogType != CommonLib.LOG_TYPE.VOICE_ALARM_MODULE_MESSAGE && !u.m_nLogType.Equals(SelectedEvent.LogType)))
            {
                // Reached when another table entry with a different log type already holds the
                // selected event's key. An entry with the same log type is the event itself, so it
                // is not a conflict, and a selected VOICE_ALARM_MODULE_MESSAGE event skips this
                // check entirely. Example: a selected event of type A with key K clashes with an
                // entry of type B holding K.
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();

                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_DUPLICATE_EVENT_KEY");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
            }
            else
                messenger.ReqGetEventList("request");
        }

        /// <summary>
        /// Merges the edited models in the payload, which must be a List&lt;EventInfoModel&gt;,
        /// into evtTable, then sends the whole table with SET_EVENT_TABLE. For some category
        /// elements, the category's settings are first copied onto related entries, and each
        /// element's own entry is updated last. Every update follows one description rule. If the
        /// element's description is editable, non-empty and differs from the default for its log
        /// type, a description is kept and the flag argument is false. Otherwise the description is
        /// blanked and the flag is true.
        /// </summary>
        private void ResGetEventList(Message message)
        {
            // Taken once before any update and used by the video device and system branches, which
            // search the whole table rather than a single unit type.
            List<CommonLib.Control.EventInfo> evtlist = EvtTable.GetList();
            List<EventInfoModel> request = (List<EventInfoModel>)message.Payload;
            foreach (EventInfoModel element in request)
            {
                // For these four categories, every non-external entry of the element's unit type
                // takes the element's use type, priority and color. Each child keeps its own name
                // and key, and keeps its own description when the description rule holds.
                if ((element.LogType == CommonLib.LOG_TYPE.MOTION_DETECTOR_EVENT)
                    || (element.LogType == CommonLib.LOG_TYPE.PERIPHERAL_DEVICE_EVENT)
                    || (element.LogType == CommonLib.LOG_TYPE.SEN_BOX_EVENT)
                    || (element.LogType == CommonLib.LOG_TYPE.FIRE_DETECTOR_EVENT))
                {
                    List<CommonLib.Control.EventInfo> evts = EvtTable.GetList(element.UnitType);
                    foreach (CommonLib.Control.EventInfo evt in evts)
                    {
                        if (!(evt.m_bExternal))
                        {

                            if (element.IsEditableControlDescription && element.EventDescription != EvtTable.GetDefaultEventDescription(element.LogType) && element.EventDescription != "")
                            {
                                evtTable.Update(evt.m_nLogType, element.UseType,
                                element.EventPriorityIndex, element.EventDrawColor, evt.m_strName, evt.m_strDescription, false, evt.m_strExtKey);
                            }
                            else
                            {
                                evtTable.Update(evt.m_nLogType, element.UseType,
                                element.EventPriorityIndex, element.EventDrawColor, evt.m_strName, "", true, evt.m_strExtKey);
                            }
                        }
                    }
                }
                else if (element.LogType == CommonLib.LOG_TYPE.VIDEO_DETECT_EVENT)
                {
                    // Video detect children are split three ways, tested in this order: manual
                    // recording and full-download entries, then the IVE range, then the remaining
                    // built-in entries.
                    List<CommonLib.Control.EventInfo> evts = EvtTable.GetList(element.UnitType);
                    foreach (CommonLib.Control.EventInfo evt in evts)
                    {
                        // These two keep their own use type, plus the priority and color read back
                        // from the table's entry for their log type, and their own description.
                        // Their flag is always false, whatever the element holds.
                        if (evt.m_nLogType == CommonLib.LOG_TYPE.VIDEO_DETECT_MANUAL_RECORDING
                            || evt.m_nLogType == CommonLib.LOG_TYPE.VIDEO_DETECT_FULLDOWNLOAD_COMPLETED)
                        {
                            CommonLib.Control.EventInfo VD_Ev_Info = new CommonLib.Control.EventInfo();
                            VD_Ev_Info = EvtTable.Get(evt.m_nLogType);
                            evtTable.Update(evt.m_nLogType, evt.m_nUseType,
                                                   VD_Ev_Info.m_nPriority, VD_Ev_Info.m_Color, evt.m_strName, evt.m_strDescription, false, evt.m_strExtKey);
                        }
                        else if (evt.m_nLogType >= CommonLib.LOG_TYPE.IVE_EVENT && evt.m_nLogType <= CommonLib.LOG_TYPE.IVE_EVENT_LINE_DETECTED_CUSTOM_RULE)
                        {
                            // Entries whose log type lies between IVE_EVENT and
                            // IVE_EVENT_LINE_DETECTED_CUSTOM_RULE in enum order keep their own use
                            // type but copy priority and color from the IVE_EVENT entry as it
                            // stands at this moment. An IVE_EVENT element later in the same
                            // payload therefore does not reach them in this pass. Any log type
                            // added inside that numeric range joins this group.
                            CommonLib.Control.EventInfo VD_Ev_Info = new CommonLib.Control.EventInfo();
                            VD_Ev_Info = EvtTable.Get(CommonLib.LOG_TYPE.IVE_EVENT);
                            if (element.IsEditableControlDescription && element.EventDescription != EvtTable.GetDefaultEventDescription(element.LogType) && element.EventDescription != "")
                            {
                                evtTable.Update(evt.m_nLogType, evt.m_nUseType,
                                       VD_Ev_Info.m_nPriority, VD_Ev_Info.m_Color, evt.m_strName, evt.m_strDescription, false, evt.m_strExtKey);
                            }
                            else
                            {
                                evtTable.Update(evt.m_nLogType, evt.m_nUseType,
                                       VD_Ev_Info.m_nPriority, VD_Ev_Info.m_Color, evt.m_strName, "", true, evt.m_strExtKey);
                            }
                        }
                        else if (!evt.m_bExternal && evt.m_nLogType != CommonLib.LOG_TYPE.VIDEO_DETECT_UNKNOWN_FACE && evt.m_nLogType != CommonLib.LOG_TYPE.VIDEO_DETECT_KNOWN_FACE)
                        {

                            // Remaining built-in entries take the element's settings, except
                            // VIDEO_DETECT_UNKNOWN_FACE and VIDEO_DETECT_KNOWN_FACE, which this
                            // branch leaves untouched.
                            if (element.IsEditableControlDescription && element.EventDescription != EvtTable.GetDefaultEventDescription(element.LogType) && element.EventDescription != "")
                            {
                                evtTable.Update(evt.m_nLogType, element.UseType,
                                        element.EventPriorityIndex, element.EventDrawColor, evt.m_strName, evt.m_strDescription, false, evt.m_strExtKey);
                            }
                            else
                            {
                                evtTable.Update(evt.m_nLogType, element.UseType,
                                        element.EventPriorityIndex, element.EventDrawColor, evt.m_strName, "", true, evt.m_strExtKey);
                            }
                        }

                    }
                }
                else if (element.UnitType == CommonLib.UNIT_TYPE.VIDEO_DEVICE &&
                    element.LogType == CommonLib.LOG_TYPE.VIDEO_DEVICE_EVENT)
                {
                    // Applies only to a VIDEO_DEVICE element of the device event category. The
                    // four listed status types are found across the whole table by log type, not
                    // by unit type, and each match takes the element's settings. Example: a table
                    // holding DISCONNECT and RESTORE_SEN_DISCONNECT yields two updates.
                    List<CommonLib.LOG_TYPE> findDeviceEvents = new List<CommonLib.LOG_TYPE>();
                    findDeviceEvents.Add(CommonLib.LOG_TYPE.VIDEO_DEVICE_EVENT_FAIL_SEN_DISCONNECT);
                    findDeviceEvents.Add(CommonLib.LOG_TYPE.VIDEO_DEVICE_EVENT_FAIL_SEN_SABOTAGE);
                    findDeviceEvents.Add(CommonLib.LOG_TYPE.VIDEO_DEVICE_EVENT_FAIL_SEN_VIOLATION);
                    findDeviceEvents.Add(CommonLib.LOG_TYPE.VIDEO_DEVICE_EVENT_RESTORE_SEN_DISCONNECT);
                    List<CommonLib.Control.EventInfo> foundEvents = new List<CommonLib.Control.EventInfo>();
                    foreach (CommonLib.Control.EventInfo ev in evtlist)
                    {
                        foreach (CommonLib.LOG_TYPE findEvent in findDeviceEvents)
                            if (ev.m_nLogType == findEvent)
                                foundEvents.Add(ev);
                    }
                    foreach (CommonLib.Control.EventInfo evt in foundEvents)
                    {
                        if (element.IsEditableControlDescription && element.EventDescription != EvtTable.GetDefaultEventDescription(element.LogType) && element.EventDescription != "")
                        {
                            evtTable.Update(evt.m_nLogType, element.UseType, element.EventPriorityIndex,
                                element.EventDrawColor, evt.m_strName, evt.m_strDescription, false, evt.m_strExtKey);
                        }
                        else
                        {
                            evtTable.Update(evt.m_nLogType, element.UseType, element.EventPriorityIndex,
                                element.EventDrawColor, evt.m_strName, "", true, evt.m_strExtKey);
                        }
                    }
                }
                else if (element.LogType == CommonLib.LOG_TYPE.SYSTEM_EVENT)
                {
                    // Same pattern for the system category: the ten listed server, device, client,
                    // POS and standby connection types are searched across the whole table and
                    // take the element's use type, priority and color.
                    List<CommonLib.LOG_TYPE> findStatusEvents = new List<CommonLib.LOG_TYPE>();
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_SERVER_STATUS);
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_DEVICE_STATUS);
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_CLIENT_STATUS);
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_SERVER_CONNECTED);
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_SERVER_DISCONNECTED);
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_DEVICE_CONNECTED);
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_DEVICE_DISCONNECTED);
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_POS_CONNECTED);
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_ORACLE_STANDBY_CONNECTED);
                    findStatusEvents.Add(CommonLib.LOG_TYPE.SYSTEM_ORACLE_STANDBY_DISCONNECTED);

                    List<CommonLib.Control.EventInfo> foundEvents = new List<CommonLib.Control.EventInfo>();
                    foreach (CommonLib.Control.EventInfo ev in evtlist)
                    {
                        foreach (CommonLib.LOG_TYPE findEvent in findStatusEvents)
                            if (ev.m_nLogType == findEvent)
                                foundEvents.Add(ev);
                    }
                    foreach (CommonLib.Control.EventInfo evt in foundEvents)
                    {
                        if (element.IsEditableControlDescription && element.EventDescription != EvtTable.GetDefaultEventDescription(element.LogType) && element.EventDescription != "")
                        {
                            evtTable.Update(evt.m_nLogType, element.UseType, element.EventPriorityIndex,
                                element.EventDrawColor, evt.m_strName, evt.m_strDescription, false, evt.m_strExtKey);
                        }
                        else
                        {
                            evtTable.Update(evt.m_nLogType, element.UseType, element.EventPriorityIndex,
                                element.EventDrawColor, evt.m_strName, "", true, evt.m_strExtKey);
                        }
                    }
                }
                // Runs for every element after any category pass, so the element's own entry ends
                // with the element's name, key and either its kept description or a blank one with
                // the flag true. For a category element, this also rewrites the category entry
                // itself.
                if (element.IsEditableControlDescription && element.EventDescription != EvtTable.GetDefaultEventDescription(element.LogType) && element.EventDescription != "")
                {
                    evtTable.Update(element.LogType, element.UseType, element.EventPriorityIndex,
                        element.EventDrawColor, element.EventName, element.EventDescription, false, element.EventKey);
                }
                else
                {
                    evtTable.Update(element.LogType, element.UseType, element.EventPriorityIndex,
                        element.EventDrawColor, element.EventName, "", true, element.EventKey);
                }
            }
            // The full local table is sent rather than only the changed entries, so every update
            // made by the loop above reaches the service in one request.
            configMan.RequestCall(CommonLib.REQ_TYPE.SET_EVENT_TABLE, CommonLib.SUB_REQ_TYPE.NONE, new List<CommonLib.BaseObj>() { EvtTable });

        }

        /// <summary>
        /// Stores the result of Copy() on the payload as EvtTable, which raises its change, then
        /// builds the model list that the messenger publishes.
        /// </summary>
        private void OnResEventTable(Message message)
        {

            EvtTable = (CommonLib.Control.EventTable)message.Payload.Copy();
            List<CommonLib.Control.EventInfo> evtlist = EvtTable.GetList();
            // Allow list of built-in log types for the screen. Entries whose type is not listed
            // are left out of the published models, but they stay in EvtTable and are still sent
            // back by ResGetEventList.
            List<CommonLib.LOG_TYPE> eventLogType = new List<CommonLib.LOG_TYPE>();
            eventLogType.Add(CommonLib.LOG_TYPE.MOTION_DETECTOR_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.SEN_BOX_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_DETECT_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_DETECT_MANUAL_RECORDING);
            eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_DETECT_FULLDOWNLOAD_COMPLETED);
            eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_DETECT_EVENT_RECORDING);
            eventLogType.Add(CommonLib.LOG_TYPE.IVE_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_DETECT_UNKNOWN_FACE);
            eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_DETECT_KNOWN_FACE);
            eventLogType.Add(CommonLib.LOG_TYPE.POS_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.ALARM_POPUP);
            eventLogType.Add(CommonLib.LOG_TYPE.SYSTEM_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_DEVICE_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.PERIPHERAL_DEVICE_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.FIRE_DETECTOR_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.VOICE_ALARM_MODULE_MESSAGE);
            eventLogType.Add(CommonLib.LOG_TYPE.UNKNOWN_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_CAPTURE_DEVICE_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_CAPTURE_DEVICE_EVENT_SERVER_DISCONNECTED);
            eventLogType.Add(CommonLib.LOG_TYPE.SUAPI_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.SUAPI_MANAGER_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.EMERGENCY_BROADCAST_EVENT);
            eventLogType.Add(CommonLib.LOG_TYPE.SYSTEM_SERVER_EVENT);

            // Recognition types join the list only while CAP_VI is active, and the list is rebuilt
            // only when a table is handled, so a change in activation shows after the next load.
            if (CommonLib.LicenseHandler.CheckActivation(CommonLib.LICENSE_CAP.CAP_VI))
            {
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FACE_ACCEPTANCE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FACE_REJECTION);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_VEHICLE_ACCEPTANCE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_VEHICLE_REJECTION);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FACE_LIST);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FACE_RECG);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_VEHICLE_LIST);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_VEHICLE_RECG);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_PEDESTRIAN_COUNT);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_NORMAL_BEHAVIOR);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_ABNORMAL_BEHAVIOR);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_LOITERING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_VIOLENCE_ACTION);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_CLUSTER_BEHAVIOR);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_TAILGATING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_SPEEDING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_WRONG_DIRECTION);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_STOPPING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_ILLEGAL_PARKING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_CAM_SABOTAGE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_DEFOCUSING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FADING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_SCENE_CHANGE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_VIDEO_LOST);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_ABANDONED_OBJECT);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_MISSING_OBJECT);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_UNATTENDED_OBJECT);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_INTRUSION);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_LINE_CROSSING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_AREA_ENTERING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_AREA_EXITING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FALL_DOWN);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_RUNNING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_CROWDING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_SMOKE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FLAME);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_HELMET);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_OBJECT_COUNTING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_AGE_ESTIMATION);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_GENDER_ESTIMATION);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_HEAD_COUNT);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_DWELL_TIME);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_HEAT_MAP);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_QUEUE_LENGTH);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_OCCUPANCY);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_VEHICLE_COUNT);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_LICENSE_PLATE_RECG);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_LICENSE_PLATE_LIST);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_VEHICLE_COLOR);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_VEHICLE_TYPE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_PERSON_ATTRIBUTE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FACE_MASK);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_BLACK_LIST);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_WHITE_LIST);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_KNOWN_FACE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_UNKNOWN_FACE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_MATCH_LICENSE_PLATE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_UNMATCH_LICENSE_PLATE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_FACE_COVERING);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT_CAMERA_SABOTAGE);
                eventLogType.Add(CommonLib.LOG_TYPE.VIDEO_RECOG_EVENT);
            }

            // Only the COUNTINGEVT parent type depends on CAP_STENTOFON; the counting subtypes
            // below are always added.
            if (CommonLib.LicenseHandler.CheckActivation(CommonLib.LICENSE_CAP.CAP_STENTOFON))
            {
                eventLogType.Add(CommonLib.LOG_TYPE.COUNTINGEVT);
            }

            eventLogType.Add(CommonLib.LOG_TYPE.COUNTINGEVT_PEOPLE_COUNT_OUT);
            eventLogType.Add(CommonLib.LOG_TYPE.COUNTINGEVT_PEOPLE_COUNT_IN);
            eventLogType.Add(CommonLib.LOG_TYPE.COUNTINGEVT_QUEUE_TIME_ALARM);
            eventLogType.Add(CommonLib.LOG_TYPE.COUNTINGEVT_QUEUE_COUNT_ALARM);
            eventLogType.Add(CommonLib.LOG_TYPE.COUNTINGEVT_PASSERBY);
            eventLogType.Add(CommonLib.LOG_TYPE.COUNTINGEVT_IN_OUT);

            List<EventInfoModel> eventinfoList = new List<EventInfoModel>();
            foreach (CommonLib.Control.EventInfo element in evtlist)
            {
                // External entries are published whatever their log type, while built-in ones are
                // published only when their type matches the allow list. Each match adds a model,
                // so a type listed twice would publish the same entry twice.
                if (element.m_bExternal)
                {
                    eventinfoList.Add(new EventInfoModel(element));
                    continue;
                }

                foreach (CommonLib.LOG_TYPE log_type in eventLogType)
                {
                    if (element.m_nLogType == log_type || element.m_bExternal)
                    {
                        eventinfoList.Add(new EventInfoModel(element));
                    }
                }
            }
            // Hands the models to the messenger for display. SelectedItem and SelectedEvent are
            // not reset here, so they may still refer to models from the previous load.
            messenger.SetEventList(eventinfoList);
        }

        private void OnUpdateUnitList(Message message)
        {
            // The payload must be an IEnumerable<BaseObj>. Only objects whose exact runtime type
            // is EventTable count, because GetType is compared rather than tested with is.
            IEnumerable<CommonLib.BaseObj> resEvtTableList = ((message.Payload as IEnumerable<CommonLib.BaseObj>).Where(e => e.GetType() == typeof(CommonLib.Control.EventTable)).Select(e => e));

            // When a table is present, the finished message is shown first and the table is then
            // requested again, so EvtTable and the published list follow the change.
            if (resEvtTableList.Count() > 0)
            {
                OneBtnMessageViewModel dlgMessage = new OneBtnMessageViewModel();
                dlgMessage.Message = (string)TranslationManager.Instance.Translate("STRING_FINISHED");
                dlgMessage.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, dlgMessage);
                configMan.RequestCall(CommonLib.REQ_TYPE.GET_EVENT_TABLE, CommonLib.SUB_REQ_TYPE.NONE, null);
            }
        }

        private void OnChangeLanguage(Message message)
        {
            // Re-requests the table so the model list is built again after the language switch.
            configMan.RequestCall(CommonLib.REQ_TYPE.GET_EVENT_TABLE, CommonLib.SUB_REQ_TYPE.NONE, null);
        }

        /// <summary>
        /// With nothing selected, the check box passed as the parameter is unchecked and a warning
        /// is shown. Otherwise the new-event fields are reset: empty name, description and key, use
        /// type index 1, white color, and the selected event's unit type, which decides where
        /// AddExEventExecute attaches the new event.
        /// </summary>
        private void PopAddExEventExecute(CheckBox chkbox)
        {
            if (SelectedEvent == null)
            {
                chkbox.IsChecked = false;
                OneBtnMessageViewModel message = new OneBtnMessageViewModel();
                message.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT");
                message.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, message);
                return;
            }

            NewEventName = "";
            NewEventDescription = "";
            NewEventUseTypeIdx = 1;
            NewEventKey = "";
            // A default WPF color has alpha 0, and only R, G and B are set here. The conversion to
            // System.Drawing ignores alpha, so the stored color is opaque white with alpha, red,
            // green and blue all 255.
            System.Windows.Media.Color color = new System.Windows.Media.Color();
            color.R = 255;
            color.G = 255;
            color.B = 255;
            NewEventMediaColor = color;
            SelectedUnitType = SelectedEvent.UnitType;
        }

        private Color MediaToDrawingColor(System.Windows.Media.Color mediaColor)
        {
            // Alpha is dropped: the three-argument FromArgb yields alpha 255, so a transparent
            // media color is stored as opaque.
            Color ret = Color.FromArgb(mediaColor.R, mediaColor.G, mediaColor.B);

            return ret;
        }

        private System.Windows.Media.Color DrawingToMediaColor(Color drawColor)
        {
            // FromRgb also produces alpha 255, so NewEventMediaColor always reads as an opaque
            // color.
            System.Windows.Media.Color ret = System.Windows.Media.Color.FromRgb(drawColor.R, drawColor.G, drawColor.B);

            return ret;
        }

        public RelayCommand<CheckBox> PopAddExEventCommand
        {
            get
            {
                // Each read of a command property builds a new RelayCommand, so a binding that
                // reads the property again receives a different instance.
                return new RelayCommand<CheckBox>(PopAddExEventExecute);
            }
        }

        public System.Windows.Input.ICommand AddExEventCommand
        {
            get
            {
                return new RelayCommand(AddExEventExecute);
            }
        }

        public System.Windows.Input.ICommand DeleteExEventCommand
        {
            get
            {
                return new RelayCommand(DeleteExEventExecute);
            }
        }

        public System.Windows.Input.ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand(ApplyExecute);
            }
        }

    }
}
