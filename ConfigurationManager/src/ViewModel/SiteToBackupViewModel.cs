/*
 * Drives the screen that assigns recorders and their cameras to scheduled backup lists, showing a
 * device tree (Devices) beside the backup tree held by AssignmentBackupViewModel. StartService
 * registers message handlers and requests the backup schedule list and the sorted unit list. The
 * replies fill the backup tree through OnGetBackupScheduleList and the device tree through
 * OnGetUnitList. AssignExecute and DeassignExecute turn the current selections into SBBackupList
 * requests through configMan. OnUpdateBackupScheduleList applies incoming assign and deassign
 * entries to both trees on the dispatcher thread. The two trees stay consistent through the shared
 * cameraBackupDictionary and deviceBackupDictionary and through IsEnabled, which is cleared on
 * cameras once they are assigned.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using LogLib;
using Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Usually reached through Instance. The public constructor serves callers that supply their
    /// own services, and it only wires up the device tree.
    /// </summary>
    public class SiteToBackupViewModel : ConfigViewModel
    {
        #region Fields

        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Dispatcher of the thread that built this object. OnUpdateBackupScheduleList queues its
        /// tree edits on it so that bound collections are changed on that thread.
        /// </summary>
        private Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Hidden root of the device tree. Devices exposes and replaces its Children rather than
        /// the root itself, and OnGetUnitList passes it to the sorting helper.
        /// </summary>
        private EnhancedTreeViewItem root;

        /// <summary>
        /// Units selected in the device tree. AssignExecute reads it, and StartService replaces it
        /// with an empty collection.
        /// </summary>
        private ObservableCollection<UnitModel> selectedUnits;
        /// <summary>
        /// Owns the backup-side tree and the camera and device dictionaries, which this class reads
        /// and edits as well.
        /// </summary>
        private AssignmentBackupViewModel assignmentBackupViewModel;

        /// <summary>
        /// Maps a unit UID to every UnitModel built for it. Each OnGetUnitList rebuilds it from
        /// scratch and OnUpdateUnitList reads it to rename models, so it is null until the first
        /// unit list arrives.
        /// </summary>
        public Dictionary<Guid, List<UnitModel>> linearDevices;
        #endregion

        #region Properties

        /// <summary>
        /// The setter raises change notification so the view rebinds after OnGetUnitList swaps in a
        /// freshly sorted list.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Devices
        {
            get { return this.root.Children; }
            set
            {
                this.root.Children = value;
                RaisePropertyChanged("Devices");
            }
        }
        public ObservableCollection<UnitModel> SelectedUnits
        {
            get { return this.selectedUnits; }
            set
            {
                this.selectedUnits = value;
                RaisePropertyChanged("SelectedUnits");
            }
        }
        public AssignmentBackupViewModel AssignmentBackupViewModel
        {
            get { return this.assignmentBackupViewModel; }
            set
            {
                this.assignmentBackupViewModel = value;
                RaisePropertyChanged("AssignmentBackupViewModel");
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Resolves its services from the application container. Only Instance calls it.
        /// </summary>
        private SiteToBackupViewModel()
        {
            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            this.dialog = App.GetContainer().Resolve<IDialogService>();

            this.assignmentBackupViewModel = new AssignmentBackupViewModel(true);

            this.selectedUnits = new ObservableCollection<UnitModel>();

            this.root = new EnhancedTreeViewItem();

            this.mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        private static SiteToBackupViewModel instance;

        /// <summary>
        /// Created on first access and then reused.
        /// </summary>
        public static SiteToBackupViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new SiteToBackupViewModel();
                return instance;
            }
        }

        
        /// <summary>
        /// Handlers are registered before the two requests are sent, so the replies find a handler.
        /// GetUnitList is registered again here because OnGetUnitList deregisters itself after one
        /// reply.
        /// </summary>
        public override void StartService()
        {
            this.messenger.Messenger.Register<Message>("GetBackupScheduleList", OnGetBackupScheduleList);
            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.messenger.Messenger.Register<Message>("UpdateBackupScheduleList", OnUpdateBackupScheduleList);
            this.messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            this.messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);

            // Clears any device selection left from an earlier session.
            this.SelectedUnits = new ObservableCollection<UnitModel>();

            this.configMan.RequestCall(REQ_TYPE.GET_LIST, SUB_REQ_TYPE.SCHEDULE_BACKUP, new List<BaseObj>());
            this.configMan.RequestCall(REQ_TYPE.GET_LIST, SUB_REQ_TYPE.SORT_BY_NAME, new List<BaseObj>());
        }

        public override void StopService()
        {
            // Drops the handlers that were registered for this instance.
            this.messenger.Messenger.DeRegister(this);
        }

        public override bool CheckModification()
        {
            // No edit is held locally, because assignments are sent as requests when the commands
            // run, so there is nothing unsaved to report.
            return false;
        }

        #endregion
        /// <summary>
        /// Only GetUnitList is registered here. This instance therefore builds the device tree but
        /// does not follow schedule or name updates unless StartService runs too.
        /// </summary>
        public SiteToBackupViewModel(IConfigurationMan configMan, IMessengerService messenger, IDialogService dialog)
        {
                     
            this.configMan = configMan;
            this.messenger = messenger;
            this.dialog = dialog;

            this.mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            this.assignmentBackupViewModel = new AssignmentBackupViewModel(true);

            this.selectedUnits = new ObservableCollection<UnitModel>();

            this.root = new EnhancedTreeViewItem();

            this.messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            this.configMan.RequestCall(REQ_TYPE.GET_LIST, SUB_REQ_TYPE.SORT_BY_NAME, new List<BaseObj>());
        }

        #region Methods

        /// <summary>
        /// Builds the device tree from a unit-list reply and then deregisters itself, so only the
        /// first reply after each registration is processed.
        /// </summary>
        protected void OnGetUnitList(Message message)
        {
            // Keeps cameras and exact Recorder instances, leaving out recorders of type
            // ELMEBEX_BACKUP_DVR. Subclasses of Recorder fail the exact type check and are
            // dropped.
            var list = from e in (IEnumerable<BaseObj>)message.Payload
                       where e is Camera ||
                           (e.GetType() == typeof(Recorder) && ((Recorder)e).RecorderType != RECORDER_TYPE.ELMEBEX_BACKUP_DVR)
                       select e;

            // The flag is raised only for the sorting and linearising calls below and is cleared
            // again before returning.
            CMCommUtil.IsFederationRequiredForDevices = true;

            List<Type> rootUnitTypeList;
            rootUnitTypeList = new List<Type> { typeof(Recorder), typeof(Camera) };
            linearDevices = new Dictionary<Guid, List<UnitModel>>();
            // The lambdas pick out recorders, pick out cameras already keyed in
            // cameraBackupDictionary, and disable a model. The helper applies them while building
            // the tree under root.
            Devices = CMCommUtil.SortUnitListAsUnitModels(list, root,
                                                          rootUnitTypeList,
                                                          e => e.UnitType == typeof(Recorder),
                                                          e => e.UnitType == typeof(Camera)
                                                               && assignmentBackupViewModel.cameraBackupDictionary.ContainsKey(e.UID),
                                                          e => e.IsEnabled = false, true);

            // Fills linearDevices from the new tree so that later renames reach every model of a
            // unit.
            CMCommUtil.GetLinearUnitModelsFromRootUnitModels(Devices, ref linearDevices);
            
            // A recorder is disabled when none of its cameras is enabled. This includes a recorder
            // with no cameras at all, since Exists on an empty list is false.
            for (int k = 0; k < Devices.Count; k++)
            {

            UnitModel device = (UnitModel)Devices[k];
            
                if (!device.Children.ToList().Exists(c => ((UnitModel)c).IsEnabled))
                    device.IsEnabled = false;
            }

            // Passes the raw payload, not the filtered list, to the backup-side view model.
            this.assignmentBackupViewModel.SetUnitAssignedToBackup(message.Payload as IEnumerable<BaseObj>);
            CMCommUtil.IsFederationRequiredForDevices = false;           
            this.messenger.Messenger.DeRegister("GetUnitList", (Action<Message>)OnGetUnitList);
        }

        protected void OnGetBackupScheduleList(Message message)
        {
            // A payload of another type yields null, and the reply is ignored.
            IEnumerable<SBBackupList> backupList = message.Payload as IEnumerable<SBBackupList>;

            if (backupList != null)
                AssignmentBackupViewModel.SetScheduleBackupList(backupList);

        }

        /// <summary>
        /// Applies the assign and deassign entries of each incoming SBBackupList to the backup
        /// tree, the device tree and the two dictionaries. The payload must be a
        /// List&lt;SBBackupList&gt;, because the direct cast accepts no other type.
        /// </summary>
        void OnUpdateBackupScheduleList(Message message)
        {
       
            List<SBBackupList> backupList = (List<SBBackupList>)message.Payload;         

            foreach (var backup in backupList)
            {
                LogManager.OutputDebugString("TX TX TX Scheuld Backup  [SiteToBackup]    from OnUpdateBackupScheduleList() with List<SBBackupList> backupList  : " + backup.m_lstSBAssignTable.Count.ToString());               
                    
                // Backup lists are matched by casting the root model's UuID to uint and comparing
                // it with m_nBackupListUID. A list with no matching root is skipped.
                var findBackup = assignmentBackupViewModel.RootUnits.ToList().Find(b =>  (uint)b.UuID == backup.m_nBackupListUID );     

                if (findBackup != null)
                {
                    // All edits run later on the captured dispatcher. Because backup and
                    // findBackup are declared inside the loop, each queued action works on its own
                    // list.
                    Action action = () =>
                    {
                        for (int idx = 0; idx < backup.m_lstSBAssignTable.Count; ++idx)
                        {
                            var unitAssignInfo = backup.m_lstSBAssignTable[idx];
                            if (unitAssignInfo.m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN)
                            {
                                // Existing backup-side node for this recorder, or null if the
                                // recorder has no cameras in this list yet.
                                var device = findBackup.Children.Select(e => (BackupModel)e).ToList().Find(b => b.Unit.Uuid == unitAssignInfo.m_nDeviceUID);
                                // The recorder must exist in the device tree; otherwise the whole
                                // entry is ignored.
                                var unitDevice = CMCommUtil.FindUnitModelByUID(Devices, unitAssignInfo.m_nDeviceUID);

                                if (unitDevice != null)
                                {
                                    if (device == null)
                                    {
                                        // First assignment of this recorder to the list: create
                                        // its node and record the list under the recorder UID in
                                        // deviceBackupDictionary.
                                        device = new BackupModel(unitDevice.Unit);

                                        device.Parent = findBackup;
                                        findBackup.AddChild(device);

                                        if (!assignmentBackupViewModel.deviceBackupDictionary.ContainsKey((Guid)device.UuID))
                                            assignmentBackupViewModel.deviceBackupDictionary[(Guid)device.UuID] = new List<BackupModel>();

                                        assignmentBackupViewModel.deviceBackupDictionary[(Guid)device.UuID].Add(findBackup);
                                    }

                                    foreach (var assignedCamUID in unitAssignInfo.m_lstCHUID)
                                    {
                                        // Channel UIDs not found among the recorder's cameras are
                                        // skipped.
                                        UnitModel assignedCamUnit = (UnitModel)unitDevice.Children.ToList().Find(u => ((UnitModel)u).UID == assignedCamUID);
                                        if (assignedCamUnit == null)
                                            continue;

                                        BackupModel assigningCam = new BackupModel(assignedCamUnit.Unit);
                                        assigningCam.Parent = device;

                                        // Keeps cameras ordered by CreateTime by inserting before
                                        // the first child created later, else appending. Example:
                                        // children with times 10 and 30 and a new camera at 20
                                        // give index 1, so the order becomes 10, 20, 30.
                                        int insertIndex = device.Children.ToList().FindIndex(c => ((BackupModel)c).Unit.CreateTime > assigningCam.Unit.CreateTime);

                                        if (insertIndex >= 0)
                                            device.Children.Insert(insertIndex, assigningCam);
                                        else
                                            device.AddChild(assigningCam);



                                        // Marks the camera as assigned in the device tree, and
                                        // disables the recorder once none of its cameras stays
                                        // enabled.
                                        assignedCamUnit.IsEnabled = false;
                                        if (!assignedCamUnit.Parent.Children.ToList().Exists(c => ((UnitModel)c).IsEnabled))
                                            assignedCamUnit.Parent.IsEnabled = false;

                                        // A camera may belong to several lists, so each key holds
                                        // a list of backup roots.
                                        if (!assignmentBackupViewModel.cameraBackupDictionary.ContainsKey(assignedCamUID))
                                            assignmentBackupViewModel.cameraBackupDictionary[assignedCamUID] = new List<BackupModel>();

                                        assignmentBackupViewModel.cameraBackupDictionary[assignedCamUID].Add(findBackup);
                                    }
                                }
                            }
                            else if (unitAssignInfo.m_nOperation == SBBackupList.UNIT_ASSIGN_OPERATION.DEASSIGN)
                            {
                                // Deassign entries for a recorder that is not present under this
                                // list are ignored.
                                var device = findBackup.Children.Select(e => (BackupModel)e).ToList().Find(b => b.Unit.Uuid == unitAssignInfo.m_nDeviceUID);

                                if (device != null)
                                {
                                    foreach (Guid deassigningCamUID in unitAssignInfo.m_lstCHUID)
                                    {
                                        // Removes the backup-side camera node. Find gives null
                                        // when the camera is not under this recorder, and that
                                        // null is what DeleteChild receives.
                                        device.DeleteChild(device.Children.Select(e => (BackupModel)e).ToList().Find(c => c.Unit.Uuid == deassigningCamUID));

                                        // Looks for the recorder among the top-level Devices only.
                                        UnitModel deviceFromTreeModel = (UnitModel)Devices.ToList().Find(d => ((UnitModel)d).UID == (Guid)device.UuID);
                                        if (deviceFromTreeModel != null)
                                        {
                                            UnitModel unitFromTreeModel = (UnitModel)deviceFromTreeModel.Children.ToList().Find(c => ((UnitModel)c).UID == deassigningCamUID);

                                            if (unitFromTreeModel != null)
                                            {
                                                // Re-enables the camera and its recorder so that
                                                // they can be assigned again.
                                                unitFromTreeModel.IsEnabled = true;

                                                if (!deviceFromTreeModel.IsEnabled)
                                                {
                                                    deviceFromTreeModel.IsEnabled = true;
                                                }
                                            }
                                        }

                                        // Drops this list from the camera's entry and removes the
                                        // key once no list is left. After that, the ContainsKey
                                        // check in OnGetUnitList no longer treats the camera as
                                        // assigned.
                                        if (assignmentBackupViewModel.cameraBackupDictionary.ContainsKey(deassigningCamUID))
                                        {
                                            assignmentBackupViewModel.cameraBackupDictionary[deassigningCamUID].Remove(findBackup);
                                            if (assignmentBackupViewModel.cameraBackupDictionary[deassigningCamUID].Count == 0)
                                                assignmentBackupViewModel.cameraBackupDictionary.Remove(deassigningCamUID);
                                        }

                                    }

                                    // A recorder node left without cameras is removed from the
                                    // list, and its deviceBackupDictionary entry is cleaned up the
                                    // same way.
                                    if (device.Children.Count == 0)
                                    {
                                        findBackup.DeleteChild(device);
                                        if (assignmentBackupViewModel.deviceBackupDictionary.ContainsKey((Guid)device.UuID))
                                        {
                                            assignmentBackupViewModel.deviceBackupDictionary[(Guid)device.UuID].Remove(findBackup);
                                            if (assignmentBackupViewModel.deviceBackupDictionary[(Guid)device.UuID].Count == 0)
                                                assignmentBackupViewModel.deviceBackupDictionary.Remove((Guid)device.UuID);
                                        }
                                    }
                                }
                            }
                        }
                    };

                    mainThreadDispatcher.BeginInvoke(action);
                }

            }
        }

        /// <summary>
        /// Renames tree models after a unit-list update. It relies on linearDevices having been
        /// built by OnGetUnitList.
        /// </summary>
        void OnUpdateUnitList(Message message)
        {
            var newList = message.Payload as IEnumerable<BaseObj>;
            // Same filter as OnGetUnitList, except that ELMEBEX_BACKUP_DVR recorders are kept.
            IEnumerable<BaseUnit> unitList = from e in newList
                                             where e.GetType() == typeof(Recorder)
                                             || e is Camera
                                             select (BaseUnit)e;

            // The backup-side tree is updated first, with the same units.
            this.AssignmentBackupViewModel.UpdateUnitList(unitList);
        

            foreach (BaseUnit newUnit in unitList)
            {
                List<UnitModel> unitModels = new List<UnitModel>();

                // A unit with no models keeps the empty list and is skipped.
                if (linearDevices.ContainsKey(newUnit.Uuid))
                    unitModels = linearDevices[newUnit.Uuid];

                foreach (UnitModel unitModel in unitModels)
                {
                    if (unitModel != null)
                    {
                        // With the device-name option on, recorders and cameras show Name2;
                        // otherwise they show Name.
                        if (App.GetUseDeviceName()) unitModel.Name = newUnit.GetType() == typeof(Recorder) ? ((Recorder)newUnit).Name2
                                                                                            : newUnit is Camera ? ((Camera)newUnit).Name2
                                                                                              : newUnit.Name;
                        else unitModel.Name = newUnit.Name;
                        // Refreshes the header strings so that the new name shows in the tree.
                        unitModel.UpdateTreeViewItemHeaderImageStrings();
                    }
                }
            }
        }

        /// <summary>
        /// A new RelayCommand is returned on each read.
        /// </summary>
        public ICommand AssignCommand
        {
            get { return new RelayCommand(() => AssignExecute()); }
        }

        /// <summary>
        /// Builds an ASSIGN request for one selected backup list from the device-tree selection.
        /// The checks run in order, and the first one that fails shows a warning and stops: no
        /// backup-side selection or a first item with no Backup, more than one item, no devices
        /// selected, or a selected unit that is neither a recorder nor a camera.
        /// </summary>
        private void AssignExecute()
        {            
            Language lang = Language.GetInstance();

            var unitsForAssign = assignmentBackupViewModel.SelectedUnits;

            if (unitsForAssign == null || unitsForAssign.Count == 0 || unitsForAssign[0].Backup == null)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = lang.GetText("IDS_CMS_SELECT_BACKUP_TO_ASSIGN_DEV");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, vm);
            }
            else if (unitsForAssign.Count > 1)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = lang.GetText("IDS_CMS_SELECT_ONE_BACKUP_TO_ASSIGN_DEV");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, vm);
            }
            else if (SelectedUnits.Count == 0)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = lang.GetText("IDS_CMS_SELECT_DEV_IN_BACKUP");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, vm);
            }
            else if (SelectedUnits.ToList().Exists(u => u.UnitType != typeof(Recorder)
                                                        && u.UnitType != typeof(Camera)))
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = lang.GetText("IDS_CMS_CAN_ASSIGN_DEVCAM");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, vm);
            }
            else
            {
                // The copy's assign table is replaced with an empty list, so the request carries
                // only the entries built below.
                var backup = unitsForAssign[0].Copy();

                if (backup == null) return;
                                                             
                backup.Backup.m_lstSBAssignTable = new List<SBBackupList.SBAssignTable>();
                // Drops units whose parent is also selected, so a selected recorder covers its
                // cameras once. Example: with recorder R and its camera C1 both selected, only R
                // remains, and C1 is added through R's enabled children.
                var unitsWithoutSubOfAssigningDevice = SelectedUnits.Where(e =>
                                                        !SelectedUnits.ToList().Exists(u =>
                                                            u.UID == e.ParentUuid))
                                                        .ToList<UnitModel>();
                foreach (var unit in unitsWithoutSubOfAssigningDevice)
                {
                    // A camera selected without its recorder goes into a table for its parent
                    // recorder. That table is created once per recorder and holds the parent's MAC
                    // address.
                    if (unit.UnitType == typeof(Camera))
                    {
                        var targetTable = backup.Backup.m_lstSBAssignTable.Find(d => d.m_nDeviceUID == unit.ParentUuid);

                        if (targetTable == null)
                        {
                            targetTable = new SBBackupList.SBAssignTable();
                            targetTable.m_nDeviceUID = unit.ParentUuid;
                            targetTable.m_strMACAddress = ((Recorder)((UnitModel)unit.Parent).Unit).NetInfo.m_strMacAddress;
                            targetTable.m_nOperation = SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN;
                            backup.Backup.m_lstSBAssignTable.Add(targetTable);
                        }

                        targetTable.m_lstCHUID.Add(unit.UID);
                    }
                    else if (unit.UnitType == typeof(Recorder) && unit.Children.ToList().Exists(u => ((UnitModel)u).IsEnabled))
                    {
                        // A recorder is sent only if some camera of it is still enabled, and then
                        // only with those cameras, since disabled ones are already assigned.
                        var targetTable = new SBBackupList.SBAssignTable();

                        targetTable.m_nDeviceUID = unit.UID;
                        targetTable.m_strMACAddress = ((Recorder)unit.Unit).NetInfo.m_strMacAddress;
                        targetTable.m_nOperation = SBBackupList.UNIT_ASSIGN_OPERATION.ASSIGN;

                        foreach (var childUnit in unit.Children.ToList().FindAll(u => ((UnitModel)u).IsEnabled))
                        {
                            targetTable.m_lstCHUID.Add(((UnitModel)childUnit).UID);
                        }

                        backup.Backup.m_lstSBAssignTable.Add(targetTable);
                    }
                }
                
                              
                LogLib.LogManager.OutputDebugString("TX TX TX Schedule Backup  [SiteToBackup]    entering AssignExecute() with m_lstSBAssignTable " + backup.Backup.m_lstSBAssignTable.Count.ToString());
                // Nothing is sent if every selected unit was filtered out, for instance a recorder
                // whose cameras are all assigned.
                if (backup.Backup.m_lstSBAssignTable.Count != 0)
                    configMan.RequestCall(REQ_TYPE.REQUEST_ASSIGN, SUB_REQ_TYPE.SCHEDULE_BACKUP, new List<BaseObj> { backup.Backup });
                
            }
        }

        /// <summary>
        /// As with AssignCommand, each read builds a new command.
        /// </summary>
        public ICommand DeassignCommand
        {
            get { return new RelayCommand(() => DeassignExecute()); }
        }

        /// <summary>
        /// Builds DEASSIGN requests from the backup-tree selection, grouped into one SBBackupList
        /// per backup list. An empty selection, or any selected node without a Unit, shows a
        /// warning instead.
        /// </summary>
        private void DeassignExecute()
        {
            var unitsForDeassign = assignmentBackupViewModel.SelectedUnits.ToList<BackupModel>();

            if (unitsForDeassign.Count == 0)
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_SELECT_DEVCAM_TO_CANCEL_ASSIGN");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, vm);
            }
            else if (unitsForDeassign.Exists(u => u.Unit == null))
            {
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = Language.GetInstance().GetText("IDS_CMS_CANNOT_BACKUP_TO_CANCEL_ASSIGN");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, vm);
            }
            else
            {
                List<BaseObj> backupList = new List<BaseObj>();

                // Drops items whose parent recorder is also selected, so the recorder's entry
                // covers them.
                var unitsWithoutIncludedParentUnit = unitsForDeassign.Where(e =>
                    !unitsForDeassign.Exists(u => (Guid)u.UuID == e.Unit.ParentUuid))
                    .ToList<BackupModel>();

                foreach (var deassigningUnit in unitsWithoutIncludedParentUnit)
                {
                    SBBackupList targetBackup = null;

                    if (deassigningUnit.Unit.GetType() == typeof(Recorder))
                    {
                        // When a backup device doesn't have any child and be selected,
                        // the action is skipped for performance, since the XML will remain the same.
                        if(deassigningUnit.Children.Count == 0) {
                            continue;
                        }

                        // A recorder node hangs directly under its backup list and a camera node
                        // one level lower, hence Parent versus Parent.Parent.
                        targetBackup = ((BackupModel)deassigningUnit.Parent).Backup.Copy();                                        
                    }
                    else
                    {
                        targetBackup = ((BackupModel)deassigningUnit.Parent.Parent).Backup.Copy();                        
                    }
                    
                    if (targetBackup == null)
                        continue;

                    // The first item for a backup list starts a fresh copy with an empty assign
                    // table and a copied ScheduleInfo. Later items for the same list add to that
                    // copy.
                    var targetBackupInList = (SBBackupList)backupList.Find(b => ((SBBackupList)b).m_nBackupListUID == targetBackup.m_nBackupListUID);
                    if (targetBackupInList == null)
                    {
                        targetBackup.m_lstSBAssignTable = new List<SBBackupList.SBAssignTable>();

                        if (targetBackup.ScheduleInfo != null)
                            targetBackup.ScheduleInfo = (ScheduleInfo)((BaseConfig)targetBackup.ScheduleInfo).Copy();
                    }
                    else
                        targetBackup = targetBackupInList;

                    if (deassigningUnit.Unit.GetType() == typeof(Recorder))
                    {
                        // A recorder is deassigned with all of its cameras listed.
                        SBBackupList.SBAssignTable deassignTarget = new SBBackupList.SBAssignTable();

                        deassignTarget.m_nDeviceUID = (Guid)deassigningUnit.UuID;
                        deassignTarget.m_nOperation = SBBackupList.UNIT_ASSIGN_OPERATION.DEASSIGN;
                        deassignTarget.m_strMACAddress = ((Recorder)deassigningUnit.Unit).NetInfo.m_strMacAddress;

                        foreach (BackupModel cam in deassigningUnit.Children)
                        {
                            deassignTarget.m_lstCHUID.Add((Guid)cam.UuID);
                        }

                        targetBackup.m_lstSBAssignTable.Add(deassignTarget);
                    }
                    else
                    {
                        // Cameras of the same recorder share one DEASSIGN table, which is created
                        // on first use with the recorder's MAC address.
                        var deassignTarget = targetBackup.m_lstSBAssignTable.Find(d => d.m_nDeviceUID == deassigningUnit.Unit.ParentUuid);

                        if (deassignTarget == null)
                        {
                            deassignTarget = new SBBackupList.SBAssignTable();
                            deassignTarget.m_nDeviceUID = deassigningUnit.Unit.ParentUuid;
                            deassignTarget.m_strMACAddress = ((Recorder)((BackupModel)deassigningUnit.Parent).Unit).NetInfo.m_strMacAddress;
                            deassignTarget.m_nOperation = SBBackupList.UNIT_ASSIGN_OPERATION.DEASSIGN;
                            targetBackup.m_lstSBAssignTable.Add(deassignTarget);
                        }

                        deassignTarget.m_lstCHUID.Add((Guid)deassigningUnit.UuID);
                    }

                    // Only new copies are added, because reused ones are already in backupList.
                    if (targetBackupInList == null)
                        backupList.Add(targetBackup);
                }

                // The request is sent even when every item was skipped, in which case backupList
                // is empty.
                configMan.RequestCall(REQ_TYPE.REQUEST_ASSIGN, SUB_REQ_TYPE.SCHEDULE_BACKUP, backupList);
            }
        }

        /// <summary>
        /// Re-applies the device-name option to both trees. The helper refreshes each top-level
        /// device.
        /// </summary>
        void OnChangeUseDeviceNameOption(Message message)
        {
            this.AssignmentBackupViewModel.RefreshDeviceAndCameraNames();

            for (int i = 0; i < Devices.Count; ++i)
            {
                CMCommUtil.RefreshDeviceAndCameraName((UnitModel)Devices[i]);
            }
        }
        #endregion
    }
}
