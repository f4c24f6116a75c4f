using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The backup side of the backup assignment page: each backup job with the devices and
    /// cameras assigned to it, and for each device and camera the jobs that hold it.
    /// </summary>
    public class AssignmentBackupViewModel : ObservableObject
    {
        private ObservableCollection<BackupModel> rootUnits = new ObservableCollection<BackupModel>();
        private ObservableCollection<BackupModel> selectedUnits = new ObservableCollection<BackupModel>();
        private Dictionary<Guid, BaseUnit> assignableUnits = new Dictionary<Guid, BaseUnit>();

        public Dictionary<Guid, List<BackupModel>> deviceBackupDictionary = new Dictionary<Guid, List<BackupModel>>();
        public Dictionary<Guid, List<BackupModel>> cameraBackupDictionary = new Dictionary<Guid, List<BackupModel>>();

        public AssignmentBackupViewModel(bool isMultiSelectTree)
        {
            IsMultiSelectTree = isMultiSelectTree;
        }

        public bool IsMultiSelectTree { get; private set; }

        public ObservableCollection<BackupModel> RootUnits
        {
            get { return rootUnits; }
            set { rootUnits = value; RaisePropertyChanged("RootUnits"); }
        }

        public ObservableCollection<BackupModel> SelectedUnits
        {
            get { return selectedUnits; }
            set { selectedUnits = value; RaisePropertyChanged("SelectedUnits"); }
        }

        /// <summary>
        /// The devices and cameras the jobs may hold; a job's assigned units are found among them.
        /// </summary>
        public void SetUnitAssignedToBackup(IEnumerable<BaseObj> units)
        {
            assignableUnits = units.OfType<BaseUnit>().Where(u => u is Recorder || u is Camera).ToDictionary(u => u.Uuid);
        }

        /// <summary>
        /// Shows the jobs, each with the devices and cameras of its assign table that are known.
        /// </summary>
        public void SetScheduleBackupList(IEnumerable<SBBackupList> backupList)
        {
            deviceBackupDictionary.Clear();
            cameraBackupDictionary.Clear();
            ObservableCollection<BackupModel> lstRoot = new ObservableCollection<BackupModel>();
            foreach (SBBackupList backup in backupList)
            {
                BackupModel backupModel = new BackupModel(backup);
                foreach (SBBackupList.SBAssignTable table in backup.m_lstSBAssignTable)
                {
                    BaseUnit device;
                    if (!assignableUnits.TryGetValue(table.m_nDeviceUID, out device))
                        continue;
                    BackupModel deviceModel = new BackupModel(device) { Parent = backupModel };
                    backupModel.AddChild(deviceModel);
                    Add(deviceBackupDictionary, device.Uuid, backupModel);
                    foreach (Guid camUID in table.m_lstCHUID)
                    {
                        BaseUnit camera;
                        if (!assignableUnits.TryGetValue(camUID, out camera))
                            continue;
                        deviceModel.AddChild(new BackupModel(camera) { Parent = deviceModel });
                        Add(cameraBackupDictionary, camUID, backupModel);
                    }
                }
                lstRoot.Add(backupModel);
            }
            RootUnits = lstRoot;
        }

        /// <summary>
        /// Puts the changed devices and cameras in place of the ones the jobs show.
        /// </summary>
        public void UpdateUnitList(IEnumerable<BaseUnit> unitList)
        {
            foreach (BaseUnit unit in unitList)
            {
                if (assignableUnits.ContainsKey(unit.Uuid))
                    assignableUnits[unit.Uuid] = unit;
                foreach (BackupModel node in AllNodes().Where(n => n.modelType == BackupModel.MODEL_TYPE.UNIT && n.Unit.Uuid == unit.Uuid))
                    node.Unit = unit;
            }
            RefreshDeviceAndCameraNames();
        }

        /// <summary>
        /// Shows the names again, after the choice between the first and second device name changed.
        /// </summary>
        public void RefreshDeviceAndCameraNames()
        {
            foreach (BackupModel node in AllNodes())
                node.RaisePropertyChanged("Name");
        }

        private IEnumerable<BackupModel> AllNodes()
        {
            Stack<BackupModel> stack = new Stack<BackupModel>(rootUnits);
            while (stack.Count > 0)
            {
                BackupModel node = stack.Pop();
                yield return node;
                foreach (BackupModel child in node.Children.OfType<BackupModel>())
                    stack.Push(child);
            }
        }

        private static void Add(Dictionary<Guid, List<BackupModel>> dic, Guid uid, BackupModel backup)
        {
            List<BackupModel> lst;
            if (!dic.TryGetValue(uid, out lst))
                dic[uid] = lst = new List<BackupModel>();
            lst.Add(backup);
        }
    }
}
