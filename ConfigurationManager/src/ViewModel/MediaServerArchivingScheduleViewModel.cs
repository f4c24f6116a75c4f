/*
 * Backs a tree of media-server recorders used to configure archiving schedules, hanging each
 * server's schedules beneath it and, under each schedule, either its tasks or its cameras
 * depending on DisplayCameras. SetMediaServerModels builds the top level from a unit list and
 * indexes cameras by parent server. InitArchivingSchedules or AddArchivingSchedules then attach
 * schedule nodes, and UpdateArchivingSchedules rebuilds a schedule's subtree in place. The
 * SelectedItem setter is the hub: it raises the derived flags, finds the recorder above the
 * selection, keeps CurrentMediaServer with its disk names, and reports the change through the
 * messenger and DoSomethingWhenSelectionChange. SetTargetDiskList turns disk info into labels and
 * drops disabled ones, clearing the selection first.
 */
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using Unity;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using System.Windows.Controls;
using System.ComponentModel;
using System;


namespace ConfigurationManager.ViewModel
{
    public class MediaServerArchivingScheduleViewModel : ObservableObject
    {

        /// <summary>
        /// Resolved once in the constructor; the SelectedItem setter tells it about every selection
        /// it does not return early from.
        /// </summary>
        private IMessengerService messenger;
        /// <summary>
        /// Hidden root whose Children collection is what MediaServers exposes, so assigning
        /// MediaServers replaces this collection.
        /// </summary>
        private EnhancedTreeViewItem rootItem;
        /// <summary>
        /// Backing field of SelectedItem; every SelectedItemIs* flag reads it directly.
        /// </summary>
        private UnitModel selectedItem;
        private bool isMultiSelectTree;

        private ObservableCollection<UnitModel> selectedItems;

        /// <summary>
        /// Chooses the shape built under each schedule: false chains its tasks, true lists its
        /// cameras. InitArchivingSchedules and UpdateArchivingSchedules read it at the moment they
        /// run.
        /// </summary>
        public bool DisplayCameras;

        //Recording Server 에 나타나는 Camera 들을 Recording Server UID 로 Index 화한 것
        public Dictionary<Guid, List<Camera>> dicCamerasInMediaServers;
        
        //Camera uid list for Recordingserver in archiving schedule
        public List<Guid> CameraUidListForRecordingserver;

        /// <summary>
        /// Disk names per recorder UID. This class only reads it, in the SelectedItem setter; when
        /// it is non-null it must hold every media server that can become current, since the
        /// dictionary indexer throws KeyNotFoundException for a missing key.
        /// </summary>
        public Dictionary<Guid, ObservableCollection<String>> dicDisksInRecordingServers;

        public ObservableCollection<EnhancedTreeViewItem> MediaServers
        {
            get { return rootItem.Children; }
            set
            {
                rootItem.Children = value;
                RaisePropertyChanged("MediaServers");
            }
        }

        /// <summary>
        /// Called as (old server, new server) after a selection change that was not cut short; the
        /// new server is null when the selection is cleared, and the returned object is ignored.
        /// </summary>
        public Func<MediaServerModel, MediaServerModel, object> DoSomethingWhenSelectionChange;

        private MediaServerModel currentMediaServer;
        /// <summary>
        /// Labels of disks that are not enabled, refilled by SetTargetDiskList and used by
        /// SetFilteredTargetDiskList to prune StringDisksList.
        /// </summary>
        private List<string> disabledDiskList;

        public MediaServerModel CurrentMediaServer
        {
            get
            {
                return currentMediaServer;
            }
            set
            {
                // Stores the result of value.Copy() rather than value itself; a null value clears
                // the field without calling Copy.
                currentMediaServer = value == null ? null : value.Copy();
                RaisePropertyChanged("CurrentMediaServer");
            }
        }

        /// <summary>
        /// Target-disk labels built by SetTargetDiskList; their contents change in place, so only
        /// replacing the list or the SelectedItem setter raises StringDisksList.
        /// </summary>
        private List<string> stringDisksList;
        public List<string> StringDisksList
        {
            get
            {
                return stringDisksList;
            }
            set
            {
                stringDisksList = value;
                RaisePropertyChanged("StringDisksList");
            }
        }

        public bool SelectedItemIsRecordingServer
        {
            get
            {
                // A null selection reports false; otherwise a node counts as a recording server
                // when its base unit's channel type is RECORDER, which requires BaseUnit to be
                // non-null.
                if (selectedItem == null)
                    return false;

                else if (selectedItem.BaseUnit.ChannelType == CHANNEL_TYPE.RECORDER)
                {
                    return true;
                }
                return false;
            }
        }

        public bool SelectedItemIsArchivingSchedule
        {
            get
            {
                // Schedule and task nodes share the ArchivingScheduleModel type and differ only by
                // modelType, so both the type test and the modelType check are needed.
                if (selectedItem == null)
                    return false;

                else if (selectedItem is ArchivingScheduleModel && ((ArchivingScheduleModel)selectedItem).modelType == ArchivingScheduleModel.ModelType.ARCHIVING_SCHEDULE)
                {
                    return true;
                }
                return false;
            }
        }

        public bool SelectedItemIsArchivingTask
        {
            get
            {
                if (selectedItem == null)
                    return false;

                else if (selectedItem is ArchivingScheduleModel && ((ArchivingScheduleModel)selectedItem).modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                {
                    return true;
                }
                return false;
            }
        }

        public bool SelectedItemIsFirstTask
        {
            get
            {
                // True only for a task whose TaskPriority equals 1; any other priority or node
                // kind gives false.
                if (selectedItem == null)
                    return false;

                else if (selectedItem is ArchivingScheduleModel && ((ArchivingScheduleModel)selectedItem).modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK 
                        && ((ArchivingScheduleModel)selectedItem).TaskPriority == 1)
                {
                    return true;
                }
                return false;
            }
        }


        /// <summary>
        /// Selecting drives most of the view: derived flags, the current media server, the
        /// messenger notification and the selection callback.
        /// </summary>
        public UnitModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                // Captured before anything changes so the callback can receive the server that was
                // current before this selection.
                MediaServerModel oldMediaServer = CurrentMediaServer;
                MediaServerModel newMediaServer = null;

                selectedItem = value;

                // These notifications fire before the early returns below, so the flags refresh
                // even when the rest of the setter is skipped.
                RaisePropertyChanged("SelectedItemIsRecordingServer");
                RaisePropertyChanged("SelectedItemIsArchivingSchedule");
                RaisePropertyChanged("SelectedItemIsArchivingTask");
                RaisePropertyChanged("SelectedItemIsFirstTask");
                RaisePropertyChanged("StringDisksList");

                RaisePropertyChanged("SelectedItem");

                
                
                // A task shows its period text and its stored target disk only after it is picked.
                // The casts here and in the properties above apply only when the selection is an
                // ArchivingScheduleModel, since recorder nodes are selected too.
                if (selectedItem is ArchivingScheduleModel && ((ArchivingScheduleModel)selectedItem).modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                {
                    ((ArchivingScheduleModel)selectedItem).DisplayTaskPeriodDescription = ((ArchivingScheduleModel)selectedItem).GetTaskPeriodDescription();
                }
                // Each pick reloads SelectedTargetDisk from the task's stored target_disk, so a
                // value set on the node earlier is replaced.
                if (selectedItem is ArchivingScheduleModel && ((ArchivingScheduleModel)selectedItem).modelType == ArchivingScheduleModel.ModelType.ARCHIVING_TASK)
                {
                    ((ArchivingScheduleModel)selectedItem).SelectedTargetDisk = ((ArchivingScheduleModel)selectedItem).MsArchivingTask.target_disk;
                }

                //이미 같은 객체를 선택했으면 다시 지정하지 않음
                if (value != null && value.BaseUnit.ChannelType == CHANNEL_TYPE.RECORDER)
                    if (CurrentMediaServer != null)
                        if (value.UID == CurrentMediaServer.UID)
                            return;

                // Clearing the selection clears the current server and still notifies, with the
                // callback getting (old, null).
                if (value == null)
                    CurrentMediaServer = null;
                else
                {



                    // Walks up Parent links until a RECORDER node; each node on the way must have
                    // a UnitModel parent, or the cast or the next ChannelType read fails. Example:
                    // a task under a schedule under server S climbs task, schedule, then S.
                    UnitModel unitModel = selectedItem;
                    while (unitModel.BaseUnit.ChannelType != CHANNEL_TYPE.RECORDER)
                        unitModel = (UnitModel)unitModel.Parent;

                    // Only media-server recorders become current; for any other recorder type the
                    // setter returns without notifying the messenger or the callback, leaving
                    // CurrentMediaServer as it was.
                    if (((Recorder)unitModel.BaseUnit).RecorderType == RECORDER_TYPE.MEDIA_SERVER)
                    {
                        // Built before the checks so both branches below can assign it; when the
                        // server is unchanged it is discarded and the existing current server,
                        // with its disk list, is kept.
                        MediaServerModel temporalCurrentMediaServer = new MediaServerModel(unitModel.BaseUnit, false);
                        if (currentMediaServer == null)
                        {
                            CurrentMediaServer = temporalCurrentMediaServer;

                            if (dicDisksInRecordingServers != null)
                            {
                                // This empty collection is overwritten two lines later by
                                // diskList.Copy(); the lookup between them throws if the server's
                                // UID is not a key.
                                CurrentMediaServer.DiskNameList = new ObservableCollection<string>();
                                var diskList = dicDisksInRecordingServers[CurrentMediaServer.UID];
                                CurrentMediaServer.DiskNameList = diskList.Copy();
                            }
                        }
                        else if (unitModel.UID != currentMediaServer.UID)
                        {
                            
                            // Moving the selection to a node of another server swaps the current
                            // server; selecting a schedule or task under the same server keeps it.
                            CurrentMediaServer = temporalCurrentMediaServer;

                            if (dicDisksInRecordingServers != null)
                            {
                                CurrentMediaServer.DiskNameList = new ObservableCollection<string>();
                                var diskList = dicDisksInRecordingServers[CurrentMediaServer.UID];
                                CurrentMediaServer.DiskNameList = diskList.Copy();
                            }
                        }
                        // Either the freshly built server or the unchanged current one, so for a
                        // move within one server the callback receives the same object as old and
                        // new.
                        newMediaServer = CurrentMediaServer;
                    }
                    else
                        return;
                }
                // Reached when the selection was cleared, or lies under a media server and is not
                // the current server's own node.
                messenger.SelectedUnitChanged(selectedItem);
                if (DoSomethingWhenSelectionChange != null)
                    DoSomethingWhenSelectionChange.Invoke(oldMediaServer, newMediaServer);
            }
        }

        public ObservableCollection<UnitModel> SelectedItems
        {
            get { return selectedItems; }
            set
            {
                selectedItems = value;
                RaisePropertyChanged("SelectedItems");
            }
        }

        public bool IsMultiSelectTree
        {
            get { return isMultiSelectTree; }
            set
            {
                isMultiSelectTree = value;
                RaisePropertyChanged("IsMultiSelectTree");
            }
        }

        
        /// <summary>
        /// Channel lookup used to turn archived camera UIDs into Camera objects.
        /// </summary>
        private DataCenter m_DataCenter = DataCenter.GetInstance();

        /// <summary>
        /// The default false builds task chains; pass true for a camera view. The messenger is
        /// resolved here, so the application's container must be ready before construction.
        /// </summary>
        public MediaServerArchivingScheduleViewModel(bool displayCameras = false)
        {
            messenger = App.GetContainer().Resolve<IMessengerService>();
            rootItem = new EnhancedTreeViewItem();

            selectedItems = new ObservableCollection<UnitModel>();

            StringDisksList = new List<string>();

            disabledDiskList = new List<string>(); 

            CameraUidListForRecordingserver = new List<Guid>();
            DisplayCameras = displayCameras;
        }

        
        

        /// <summary>
        /// Create the MediaServerModels without new instances
        /// </summary>
        /// <param name="units"></param>
        public void SetMediaServerModels(IEnumerable<BaseObj> units)
        {
            // Rebuilt from scratch on each call, so cameras of servers no longer passed in drop
            // out.
            dicCamerasInMediaServers = new Dictionary<Guid, List<Camera>>(); ;
            // Exact-type match: a subclass of Recorder is not taken even if its RecorderType is
            // MEDIA_SERVER.
            var ordinaryRecorderList = units.Where(e => e.GetType() == typeof(Recorder) && ((Recorder)e).RecorderType == RECORDER_TYPE.MEDIA_SERVER);

            // Clearing the selection runs the full SelectedItem setter, so CurrentMediaServer
            // becomes null and the messenger and callback are told before the tree is replaced.
            SelectedItem = null;
            SelectedItems = new ObservableCollection<UnitModel>();


            //RecordingServers
            var itemDescList = ordinaryRecorderList;
            var parentItem = rootItem;
            var parentAvailableTypeList = new List<Type>
                { typeof(Recorder)
                };

            // Replaces the root's children and raises MediaServers; the predicate keeps only
            // Recorder-typed units at the top level.
            MediaServers = CMCommUtil.SortUnitListAsUnitModels(itemDescList, 
                                                                parentItem,
                                                                parentAvailableTypeList,
                                                                u => u.UnitType == typeof(Recorder), //rootItem.Children = all Recorders Only
                                                                null,
                                                                null,
                                                                true);

            // Built only to test camera parentage below; these models are not put into the tree.
            List<MediaServerModel> lstMediaServer = units.Where(e => e.GetType() == typeof(Recorder) 
                                                                && ((Recorder)e).RecorderType == RECORDER_TYPE.MEDIA_SERVER).Select(e => new MediaServerModel((BaseUnit)e,false)).ToList();
            
            if(lstMediaServer == null) return;

            // Keeps cameras whose ParentUuid matches a media server UID. Example: servers A and B
            // with cameras c1 and c2 under A and c3 under C give {A: [c1, c2]}; B gets no key and
            // c3 is skipped.
            List<Camera> cameraList = units.Where(e => e is Camera && lstMediaServer.ToList().Exists(m => m.UID == ((Camera)e).ParentUuid))
                .Select(e => (Camera)e)
                .ToList();
            foreach (Camera camera in cameraList)
            {
                // Creates each list on first use, so only servers with at least one camera get a
                // key; readers must check ContainsKey.
                if (!dicCamerasInMediaServers.ContainsKey(camera.ParentUuid)) dicCamerasInMediaServers.Add(camera.ParentUuid, new List<Camera>());
                dicCamerasInMediaServers[camera.ParentUuid].Add(camera);
            }
            
        }

        /// <summary>
        /// Adds bare schedule nodes, with no tasks or cameras beneath them, under their servers.
        /// </summary>
        public void AddArchivingSchedules(List<ObjectList> objLists)
        {
            foreach (ObjectList objList in objLists)
            {
                if (objList != null && objList.MsArchivingSchedule != null)
                {
                    foreach (MsArchivingSchedule archivingSchedule in objList.MsArchivingSchedule)
                    {

                        // Matches the schedule's DbParentGuid to a top-level server by UID,
                        // parsing its string form into a Guid.
                        UnitModel o = (UnitModel)MediaServers.ToList().Find(m => ((UnitModel)m).UID == Guid.Parse(archivingSchedule.DbParentGuid.ToString()));
                        // A missing server, or one already holding four children, stops the rest
                        // of this ObjectList's schedules rather than just this one; the next
                        // ObjectList is still processed.
                        if (o == null || o.Children.Count == 4) { break; }

                        BaseConfig basicConfig = new BaseConfig();
                        ArchivingScheduleModel arcSche = new ArchivingScheduleModel(basicConfig);
                        arcSche.MsArchivingSchedule = archivingSchedule;
                        arcSche.Name = archivingSchedule.name;
                        arcSche.UID = Guid.Parse(archivingSchedule.uid.ToString());
                        arcSche.Parent = o;
                        o.Children.Add(arcSche);
                    }
                }
            }
        }

        /// <summary>
        /// Populates schedules with their subtrees; it only appends to the existing server nodes
        /// and never clears them.
        /// </summary>
        public void InitArchivingSchedules(List<ObjectList> objLists)
        {
            // Rebuilt on each call from the schedules passed in, so afterwards it holds only their
            // cameras.
            CameraUidListForRecordingserver.Clear();
            foreach (ObjectList objList in objLists)
            {
                if (objList != null && objList.MsArchivingSchedule != null)
                {
                    foreach (MsArchivingSchedule archivingSchedule in objList.MsArchivingSchedule)
                    {
                        // A null entry ends this ObjectList's loop; later entries in it are not
                        // read.
                        if (archivingSchedule == null) { break; }

                        // Camera UIDs are gathered before the parent lookup, so a schedule whose
                        // server is not in the tree still contributes them.
                        if (archivingSchedule.MsArchivingCameraUid != null)
                        {
                            for (int i = 0; i < archivingSchedule.MsArchivingCameraUid.Count(); i++)
                            {
                                MsArchivingCameraUid msArchivingCameraUid = archivingSchedule.MsArchivingCameraUid[i];

                                CameraUidListForRecordingserver.Add(Guid.Parse(msArchivingCameraUid.DbCamGuid.ToString()));
                            }
                        }


                        UnitModel o = (UnitModel)MediaServers.ToList().Find(m => ((UnitModel)m).UID == Guid.Parse(archivingSchedule.DbParentGuid.ToString()));
                        // Without a matching server the rest of this ObjectList is skipped.
                        if (o == null) { break; }
                        
                        BaseConfig basicConfig = new BaseConfig();
                        ArchivingScheduleModel arcSche = new ArchivingScheduleModel(basicConfig);
                        arcSche.MsArchivingSchedule = archivingSchedule;
                        arcSche.Name = archivingSchedule.name;
                        arcSche.UID = Guid.Parse(archivingSchedule.uid.ToString());
                        arcSche.Parent = o;
                        o.Children.Add(arcSche);

                        

                        if (!DisplayCameras)
                        {
                            if (archivingSchedule.MsArchivingTask != null)
                            {
                                foreach (MsArchivingTask archivingTask in archivingSchedule.MsArchivingTask)
                                {
                                    if (archivingTask != null)
                                    {   
                                        BaseConfig baseConfigTask = new BaseConfig();
                                        ArchivingScheduleModel arcScheTask = new ArchivingScheduleModel(baseConfigTask);
                                        arcScheTask.MsArchivingTask = archivingTask;
                                        arcScheTask.modelType = ArchivingScheduleModel.ModelType.ARCHIVING_TASK;
                                        arcScheTask.Name = archivingTask.name;
                                        arcScheTask.Description = archivingTask.description;
                                        arcScheTask.SelectedArchivingtypeIdx = archivingTask.archiving_type;
                                        arcScheTask.Parent = arcSche;
                                        arcSche.AddChild(arcScheTask);
                                        // Moves the cursor to Children[0], which is the task just
                                        // added when the node started empty, so the next task
                                        // becomes its child: tasks T1, T2, T3 give schedule, T1,
                                        // T2, T3 as a single chain rather than siblings.
                                        arcSche = (ArchivingScheduleModel)arcSche.Children[0];
                                    }
                                }
                            }
                            
                        }

                        else
                        {
                            if (archivingSchedule.MsArchivingCameraUid != null)
                            {
                                foreach (MsArchivingCameraUid camUid in archivingSchedule.MsArchivingCameraUid)
                                {
                                    // Camera UIDs are resolved through DataCenter, and each camera
                                    // becomes a direct child of the schedule.
                                    var tmpCam = m_DataCenter.GetChannel(Guid.Parse(camUid.DbCamGuid.ToString()));
                                    // An unknown camera UID returns from the whole method, so
                                    // later cameras, schedules and ObjectLists are not loaded.
                                    if (tmpCam == null) return;
                                    // The cast requires the channel found for the UID to be a
                                    // Camera.
                                    Camera camera = (Camera)tmpCam;
                                    ArchivingScheduleModel arcScheCam = new ArchivingScheduleModel(camera);
                                    arcScheCam.Parent = arcSche;
                                    arcSche.AddChild(arcScheCam);
                                }
                            }
                        }
                    }
                }
            }
        }

        //아카이빙 스케줄을 업데이트 하는 함수.
        public void UpdateArchivingSchedules(List<ObjectList> objLists)
        {
            // Afterwards it holds only the cameras of the schedules in this update.
            CameraUidListForRecordingserver.Clear();
            UnitModel msUnitModel = null;
            foreach (ObjectList objList in objLists)
            {
                if (objList != null && objList.MsArchivingSchedule != null)
                {
                    // Only the first schedule of each ObjectList is applied; any others in the
                    // same list are ignored.
                    MsArchivingSchedule archivingSchedule = objList.MsArchivingSchedule[0];
                    msUnitModel = (UnitModel)MediaServers.ToList().Find(m => ((UnitModel)m).UID == Guid.Parse(archivingSchedule.DbParentGuid.ToString()));
                    // An unknown server ends the whole update, including later ObjectLists.
                    if (msUnitModel == null) { break; }
                    
                    // Iterates a snapshot of the server's children, each cast to
                    // ArchivingScheduleModel, and matches on the schedule uid.
                    foreach(ArchivingScheduleModel arcSche in msUnitModel.Children.ToList())
                    {
                        if(arcSche.MsArchivingSchedule.uid == archivingSchedule.uid)
                        {
                            
                            //넘어온 아카이빙 스케줄이 Cameras로 구성되어 있을 때. Cameras Handling
                            if(archivingSchedule.MsArchivingCameraUid != null)
                            {
                                for (int i = 0; i < archivingSchedule.MsArchivingCameraUid.Count(); i++)
                                {
                                    MsArchivingCameraUid msArchivingCameraUid = archivingSchedule.MsArchivingCameraUid[i];

                                    CameraUidListForRecordingserver.Add(Guid.Parse(msArchivingCameraUid.DbCamGuid.ToString()));
                                }
                            }



                            BaseConfig basicConfig = new BaseConfig();
                           

                        ArchivingScheduleModel archivingSchedule2 = new ArchivingScheduleModel(basicConfig);
                            
                            // archivingSchedule2 is a cursor that starts at the matched schedule
                            // node and walks down as tasks are chained.
                            archivingSchedule2 = arcSche;


                        if(DisplayCameras == false)
                        {
                            // The schedule node stores the result of Copy() on the incoming
                            // schedule, while the task nodes below keep the incoming task objects
                            // themselves.
                            arcSche.MsArchivingSchedule = archivingSchedule.Copy();
                            arcSche.Name = archivingSchedule.name.Copy();
                            arcSche.Children.Clear(); //기존의 Task or Cameras가 있으면 Clear하고.
                            if (archivingSchedule.MsArchivingTask != null)
                            {
                                //Task를 삽입한다.
                                foreach (MsArchivingTask archivingTask in archivingSchedule.MsArchivingTask)
                                {
                                    if (archivingTask != null)
                                    {
                                        BaseConfig baseConfigTask = new BaseConfig();
                                        ArchivingScheduleModel arcScheTask = new ArchivingScheduleModel(baseConfigTask);
                                        arcScheTask.MsArchivingTask = archivingTask;
                                        arcScheTask.modelType = ArchivingScheduleModel.ModelType.ARCHIVING_TASK;
                                        arcScheTask.Name = archivingTask.name;
                                        arcScheTask.Description = archivingTask.description;
                                        arcScheTask.SelectedArchivingtypeIdx = archivingTask.archiving_type;
                                        arcScheTask.Parent = archivingSchedule2;
                                        archivingSchedule2.AddChild(arcScheTask);
                                        // Same chaining as in InitArchivingSchedules: each task
                                        // becomes the child of the previous one.
                                        archivingSchedule2 = (ArchivingScheduleModel)archivingSchedule2.Children[0];
                                    }
                                }
                            }
                        }
                        else
                        {
                            arcSche.MsArchivingSchedule = archivingSchedule.Copy();
                            arcSche.Name = archivingSchedule.name.Copy();
                            arcSche.Children.Clear(); //기존의 Task or Cameras가 있으면 Clear하고.

                            if (archivingSchedule.MsArchivingCameraUid != null)
                            {
                                foreach(MsArchivingCameraUid camUid in archivingSchedule.MsArchivingCameraUid)
                                {
                                    //Camera 객체를 갖고 오자.
                                    var tmpCam = m_DataCenter.GetChannel(Guid.Parse(camUid.DbCamGuid.ToString()));
                                    // As in InitArchivingSchedules, an unresolved camera ends the
                                    // whole update.
                                    if (tmpCam == null) return;
                                    Camera camera = (Camera)tmpCam;
                                    
                                    ArchivingScheduleModel archivingScheduleCame = new ArchivingScheduleModel(camera);
                                    // Cameras are attached directly under the schedule, since the
                                    // cursor never moves in this branch.
                                    archivingScheduleCame.Parent = archivingSchedule2;
                                    archivingSchedule2.AddChild(archivingScheduleCame);
                                }
                            }

                        }

                        }
                    }
                    
                    

                    

                }
            }
        }



        /// <summary>
        /// Visits only the top-level server nodes; what is refreshed below them is left to
        /// CMCommUtil.RefreshDeviceAndCameraName.
        /// </summary>
        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            //all MS's name and device name and Camera name
            for (int i = 0; i < MediaServers.Count; i++)
            {
                UnitModel msModel = (UnitModel)MediaServers[i];
                CMCommUtil.RefreshDeviceAndCameraName(msModel);
            }
        }

        //*Channel 변화에 대응.
        public void UpdateUnitList(IEnumerable<BaseObj> updatedUnits)
        {
            // Keeps media-server recorders of exact type Recorder, and any Camera including
            // subclasses, since cameras use an is test.
            var appropriateUnits = updatedUnits.Where(e => (e.GetType() == typeof(Recorder) && ((Recorder)e).RecorderType == RECORDER_TYPE.MEDIA_SERVER) || e is Camera);

            //Recorder 겸 Storage and Camera들이 변화가 생겼을 때는 MediaServers를 업데이트 해야 한다.
            foreach (BaseUnit unit in appropriateUnits)
            {
                // Searches the tree by UID; units without a node here are ignored, and only header
                // image strings are refreshed.
                UnitModel unitModel = CMCommUtil.FindUnitModelByUID(MediaServers, unit.Uuid);
                if (unitModel != null)
                {
                    unitModel.UpdateTreeViewItemHeaderImageStrings();
                }
            }
        }

        //*Disk List가 넘어오면, members에 반영
        public void SetTargetDiskList(ObjectList diskList)
        {
            // Clearing the selection first runs the SelectedItem setter with null, resetting
            // CurrentMediaServer and notifying the messenger and callback before the lists change.
            SelectedItem = null;

            // Reused in place rather than replaced, so this method raises no StringDisksList
            // notification of its own.
            if (StringDisksList == null)
                StringDisksList = new List<string>();
            else
                StringDisksList.Clear();

            if (disabledDiskList == null)
                disabledDiskList = new List<string>();
            else
                disabledDiskList.Clear(); 
            
            // With a null list or null DiskInfo both lists stay empty and no filtering runs.
            if (diskList != null && diskList.DiskInfo != null)
            {
                for (int i = 0; i < diskList.DiskInfo.Length; i++)
                {
                    DiskInfo disk = diskList.DiskInfo[i];

                    //Control Disk는 필요없기 때문에
                    if ((CONTROL_DISK)disk.control_disk == CONTROL_DISK.CONTROLDISK)
                        continue;

                    // 문자열 + 공백 + 숫자 ex) 드라이브 문자. 볼륨명 추가
                    string strItem = disk.disk_id;
                    // Label example: letter D:, id 1 and volume Data give "D: 1 Data"; no letter,
                    // id 2 and volume Backup give "2 Backup"; with neither letter nor volume the
                    // bare disk_id is used.
                    if (!String.IsNullOrEmpty(disk.disk_letter))
                        strItem = disk.disk_letter + " " + disk.disk_id;

                    // Trimming before appending drops edge whitespace from the earlier part, so
                    // exactly one space precedes the volume name.
                    if (!String.IsNullOrEmpty(disk.vol_name))
                        strItem = strItem.Trim() + " " + disk.vol_name; 

                    // Every non-control disk is added first; disabled ones are removed afterwards
                    // by SetFilteredTargetDiskList.
                    StringDisksList.Add(strItem);
                    
                    //HDD가 Enabled되지 않았을 때, Disabled 값을 TargetDisk 리스트에서 지워준다.
                    if (0 != disk.control_disk
                       && (byte)CONTROL_DISK.MOBIE_CLIP_H_ROOT != disk.control_disk
                        && (byte)CONTROL_DISK.MOBIE_CLIP_DAT != disk.control_disk
                        && (byte)CONTROL_DISK.MOBIE_CLIP_TEMP != disk.control_disk
                       && DriveState.DRIVE_ENABLED != (DriveState)disk.state)
                    {  //임시파일, 데이터베이스, Current설정타겟, Log,Monior이면 enable 안해도 됨.
                        // A disk lands here only when its control_disk is nonzero, not one of the
                        // three MOBIE_CLIP values, and its state is not DRIVE_ENABLED; a disk with
                        // control_disk 0 stays listed whatever its state.
                        disabledDiskList.Add(strItem);
                    }
                   
                }
                // Runs once, after all disks have been labelled.
                SetFilteredTargetDiskList();
            }
        }

        
        /// <summary>
        /// Removes from StringDisksList every label that also appears in disabledDiskList,
        /// comparing by exact string equality.
        /// </summary>
        public void SetFilteredTargetDiskList()
        {
            // Iterates a snapshot so removals do not disturb the enumeration; a label listed twice
            // is visited twice and both copies are removed.
            foreach (string currDisk in StringDisksList.ToList())
            {
                foreach (string disabledDisk in disabledDiskList)
                {
                    if (disabledDisk == currDisk)
                        StringDisksList.Remove(disabledDisk);
                }
            }
        }

    }
}
