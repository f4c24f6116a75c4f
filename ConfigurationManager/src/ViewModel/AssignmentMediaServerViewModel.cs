using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;
using DataManMS.Enumerations;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The recording-server side of the recording pages: each server with its disks, and on each
    /// disk the cameras that record to it. Choosing a node makes its server the current one.
    /// </summary>
    public class AssignmentMediaServerViewModel : ObservableObject
    {
        private ObservableCollection<MediaServerModel> mediaServers = new ObservableCollection<MediaServerModel>();
        private ObservableCollection<MediaServerModel> selectedMediaServerModels = new ObservableCollection<MediaServerModel>();
        private MediaServerModel selectedMediaServerModel;
        private MediaServerModel currentMediaServer;

        /// <summary>
        /// Called with the old and the new current server when the choice moves to another one.
        /// </summary>
        public Func<MediaServerModel, MediaServerModel, object> DoSomethingWhenSelectionChange;

        /// <summary>
        /// The cameras of each server, by the server's uid.
        /// </summary>
        public Dictionary<Guid, List<Camera>> dicCamerasInMediaServers = new Dictionary<Guid, List<Camera>>();

        public bool IsMultiSelectTree { get; set; }

        public ObservableCollection<MediaServerModel> MediaServers
        {
            get { return mediaServers; }
            set { mediaServers = value; RaisePropertyChanged("MediaServers"); }
        }

        public ObservableCollection<MediaServerModel> SelectedMediaServerModels
        {
            get { return selectedMediaServerModels; }
            set { selectedMediaServerModels = value; RaisePropertyChanged("SelectedMediaServerModels"); }
        }

        public MediaServerModel CurrentMediaServer
        {
            get { return currentMediaServer; }
            set { currentMediaServer = value; RaisePropertyChanged("CurrentMediaServer"); }
        }

        public MediaServerModel SelectedMediaServerModel
        {
            get { return selectedMediaServerModel; }
            set
            {
                selectedMediaServerModel = value;
                RaisePropertyChanged("SelectedMediaServerModel");

                MediaServerModel server = value;
                while (server != null && server.modelType != MediaServerModel.ModelType.MEDIASERVER)
                    server = server.Parent as MediaServerModel;
                if (server == currentMediaServer)
                    return;
                MediaServerModel oldServer = currentMediaServer;
                CurrentMediaServer = server;
                if (DoSomethingWhenSelectionChange != null)
                    DoSomethingWhenSelectionChange(oldServer, server);
            }
        }

        /// <summary>
        /// The media servers among the units; their cameras are kept for the disks to show.
        /// </summary>
        public void SetMediaServerModels(IEnumerable<BaseObj> units)
        {
            List<BaseUnit> lstUnit = units.OfType<BaseUnit>().ToList();
            dicCamerasInMediaServers = new Dictionary<Guid, List<Camera>>();
            ObservableCollection<MediaServerModel> lstServer = new ObservableCollection<MediaServerModel>();
            foreach (Recorder server in lstUnit.OfType<Recorder>().Where(r => r.RecorderType == RECORDER_TYPE.MEDIA_SERVER).OrderBy(r => r.CreateTime))
            {
                lstServer.Add(new MediaServerModel(server, false));
                dicCamerasInMediaServers[server.Uuid] = lstUnit.OfType<Camera>().Where(c => c.ParentUuid == server.Uuid).ToList();
            }
            MediaServers = lstServer;
        }

        /// <summary>
        /// Puts the disks of the given states under their servers, in place of the disks shown.
        /// </summary>
        public void SetDiskInfoModels(DiskInfo[] arrDisk, List<DISK_STATUS> lstStatus)
        {
            foreach (IGrouping<string, DiskInfo> disks in arrDisk.Where(d => d != null).GroupBy(d => d.DbParentGuid))
            {
                MediaServerModel server = FindServer(disks.Key);
                if (server == null)
                    continue;
                server.Children.Clear();
                foreach (DiskInfo disk in disks.Where(d => lstStatus.Contains((DISK_STATUS)d.DiskStatus)))
                    server.Children.Add(new MediaServerModel(disk) { Parent = server });
            }
        }

        /// <summary>
        /// Puts each camera on the first disk of its server that it records to.
        /// </summary>
        public void SetCameraModels(MsCamera[] arrCamera)
        {
            foreach (MsCamera msCamera in arrCamera.Where(c => c != null))
            {
                MediaServerModel server = FindServer(msCamera.DbParentGuid);
                List<Camera> lstCamera;
                if (server == null || !dicCamerasInMediaServers.TryGetValue(server.UID, out lstCamera))
                    continue;
                Camera camera = lstCamera.Find(c => c.Uuid == Guid.Parse(msCamera.DbGuid));
                if (camera == null)
                    continue;
                foreach (MediaServerModel disk in server.Children.OfType<MediaServerModel>())
                    disk.Children.Remove(disk.Children.OfType<MediaServerModel>().FirstOrDefault(c => c.UID == camera.Uuid));
                MediaServerModel target = server.Children.OfType<MediaServerModel>().FirstOrDefault(d => IsOnDisk(msCamera, d.diskInfo));
                if (target != null)
                    target.Children.Add(new MediaServerModel(camera) { Parent = target, camInfo = msCamera });
            }
        }

        public void UpdateCameraModels(MsCamera[] arrCamera)
        {
            SetCameraModels(arrCamera);
        }

        /// <summary>
        /// Takes the disks' new states; a disk not shown yet is added.
        /// </summary>
        public void UpdateDiskModels(ObjectList objList)
        {
            if (objList == null || objList.DiskInfo == null)
                return;
            foreach (DiskInfo disk in objList.DiskInfo.Where(d => d != null))
            {
                MediaServerModel server = FindServer(disk.DbParentGuid ?? objList.DbGuid);
                if (server == null)
                    continue;
                MediaServerModel shown = server.Children.OfType<MediaServerModel>().FirstOrDefault(d => d.diskInfo.DiskName == disk.DiskName);
                if (shown != null)
                    shown.diskInfo = disk;
                else
                    server.Children.Add(new MediaServerModel(disk) { Parent = server });
            }
        }

        /// <summary>
        /// Puts the changed units in place of the ones the nodes show.
        /// </summary>
        public void UpdateUnitList(IEnumerable<BaseObj> units)
        {
            foreach (BaseUnit unit in units.OfType<BaseUnit>())
            {
                foreach (MediaServerModel node in AllNodes().Where(n => n.diskInfo == null && n.UID == unit.Uuid))
                    node.BaseUnit = unit;
                foreach (List<Camera> lstCamera in dicCamerasInMediaServers.Values)
                {
                    int nIndex = lstCamera.FindIndex(c => c.Uuid == unit.Uuid);
                    if (nIndex >= 0 && unit is Camera)
                        lstCamera[nIndex] = (Camera)unit;
                }
            }
            UpdateDeviceAndCameraNameByUseDeviceNameOption();
        }

        /// <summary>
        /// Shows the names again, after the choice between the first and second device name changed.
        /// </summary>
        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            foreach (MediaServerModel node in AllNodes())
                node.RefreshName();
        }

        private MediaServerModel FindServer(string strUid)
        {
            Guid uid;
            return Guid.TryParse(strUid, out uid) ? mediaServers.FirstOrDefault(m => m.UID == uid) : null;
        }

        /// <summary>
        /// The camera records to the disk when the bit of the disk's drive letter is set.
        /// </summary>
        private static bool IsOnDisk(MsCamera camera, DiskInfo disk)
        {
            return disk != null && Enum.GetValues(typeof(VNPE_DRIVE_INDEX)).Cast<VNPE_DRIVE_INDEX>()
                .Any(drive => (camera.Disk & (uint)drive) != 0 && disk.DiskName.Contains(drive.ToString()));
        }

        private IEnumerable<MediaServerModel> AllNodes()
        {
            Stack<MediaServerModel> stack = new Stack<MediaServerModel>(mediaServers);
            while (stack.Count > 0)
            {
                MediaServerModel node = stack.Pop();
                yield return node;
                foreach (MediaServerModel child in node.Children.OfType<MediaServerModel>())
                    stack.Push(child);
            }
        }
    }
}
