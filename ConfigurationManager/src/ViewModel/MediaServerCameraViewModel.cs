/*
 * Builds a two-level tree from a flat unit list: media-server recorders as roots, each with its
 * cameras as children. Setting SelectedItem raises its change and passes the new selection to the
 * messenger's SelectedUnitChanged. When the name option changes, each server and camera node
 * raises Name again, so bound labels read it anew.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The tree of the camera setup page: the recording servers and their cameras. Choosing a
    /// node sends SelectedUnitChanged.
    /// </summary>
    public class MediaServerCameraViewModel : ObservableObject
    {
        private readonly IMessengerService messenger;
        private ObservableCollection<EnhancedTreeViewItem> mediaServers = new ObservableCollection<EnhancedTreeViewItem>();
        private UnitModel selectedItem;
        private bool isMultiSelectTree;

        public MediaServerCameraViewModel()
        {
            messenger = App.GetContainer().Resolve<IMessengerService>();
        }

        public ObservableCollection<EnhancedTreeViewItem> MediaServers
        {
            get { return mediaServers; }
            set { mediaServers = value; RaisePropertyChanged("MediaServers"); }
        }

        public UnitModel SelectedItem
        {
            get { return selectedItem; }
            set
            {
                selectedItem = value;
                RaisePropertyChanged("SelectedItem");
                // SelectedUnitChanged is called on every set, null included, after the change is
                // raised.
                messenger.SelectedUnitChanged(selectedItem);
            }
        }

        public bool IsMultiSelectTree
        {
            get { return isMultiSelectTree; }
            set { isMultiSelectTree = value; RaisePropertyChanged("IsMultiSelectTree"); }
        }

        /// <summary>
        /// The media servers among the units, each with its cameras, in creation order.
        /// </summary>
        public void SetMediaServerModels(IEnumerable<BaseObj> units)
        {
            // Sorting once by CreateTime fixes the order of both the servers and each server's
            // cameras, and items that are not a BaseUnit are dropped.
            List<BaseUnit> lstUnit = units.OfType<BaseUnit>().OrderBy(u => u.CreateTime).ToList();
            ObservableCollection<EnhancedTreeViewItem> lstServer = new ObservableCollection<EnhancedTreeViewItem>();
            // Only recorders of type MEDIA_SERVER become roots, so a camera whose ParentUuid
            // matches no such server shows nowhere.
            foreach (Recorder server in lstUnit.OfType<Recorder>().Where(r => r.RecorderType == RECORDER_TYPE.MEDIA_SERVER))
            {
                UnitModel serverModel = new UnitModel(server);
                // Each server rescans the whole unit list, so 5 servers over 1,000 units take
                // 5,000 checks.
                foreach (Camera camera in lstUnit.OfType<Camera>().Where(c => c.ParentUuid == server.Uuid))
                    serverModel.Children.Add(new UnitModel(camera) { Parent = serverModel });
                lstServer.Add(serverModel);
            }
            // The tree is replaced as a whole through the setter, which raises the MediaServers
            // change, rather than being edited in place.
            MediaServers = lstServer;
        }

        /// <summary>
        /// Shows the names again, after the choice between the first and second device name changed.
        /// </summary>
        public void UpdateDeviceAndCameraNameByUseDeviceNameOption()
        {
            foreach (UnitModel server in mediaServers.OfType<UnitModel>())
            {
                server.RaisePropertyChanged("Name");
                foreach (UnitModel camera in server.Children.OfType<UnitModel>())
                    camera.RaisePropertyChanged("Name");
            }
        }
    }
}
