using System;
using System.Collections.Generic;
using System.Windows;
using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Unity;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The layout editor of the layout page: the layout being edited, the site and user group
    /// trees its cameras and rights come from, the map layouts a link may lead to, and the
    /// coordinates of the map object chosen on the screen.
    /// </summary>
    public class EditLayoutViewModel : ObservableObject
    {
        static EditLayoutViewModel instance;

        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        private readonly AssignmentSiteViewModel assignmentSiteViewModel;
        private readonly AssignmentUserGroupViewModel assignmentUserGroupViewModel;
        private List<EnhancedTreeViewItem> mapLayouts = new List<EnhancedTreeViewItem>();
        private UnitModel selectedLayout;
        private UnitModel selectedOriginLayout;
        private UnitModel selectedMapLink;
        private UnitModel selectedPTZ;
        private Window findDialog;
        private FindObjectViewModel findViewModel;

        private Guid mapObjectId = Guid.Empty;
        private MAP_COORD_TYPE mapCoordType;
        private bool isEast = true;
        private bool isNorth = true;
        private float[] longitude = new float[3];
        private float[] latitude = new float[3];

        private EditLayoutViewModel()
        {
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            assignmentSiteViewModel = new AssignmentSiteViewModel(messenger, false) { baseViewModel = this };
            assignmentUserGroupViewModel = new AssignmentUserGroupViewModel(messenger);
        }

        public static EditLayoutViewModel Instance
        {
            get
            {
                if (instance == null) instance = new EditLayoutViewModel();
                return instance;
            }
        }

        public AssignmentSiteViewModel AssignmentSiteViewModel
        {
            get { return assignmentSiteViewModel; }
        }

        public AssignmentUserGroupViewModel AssignmentUserGroupViewModel
        {
            get { return assignmentUserGroupViewModel; }
        }

        /// <summary>
        /// The map layouts (single, alarm and panorama layouts) a map link may lead to.
        /// </summary>
        public List<EnhancedTreeViewItem> MapLayouts
        {
            get { return mapLayouts; }
            set { mapLayouts = value; RaisePropertyChanged("MapLayouts"); }
        }

        /// <summary>
        /// A copy of the chosen layout that the editor changes; the original stays as loaded.
        /// </summary>
        public UnitModel SelectedLayout
        {
            get { return selectedLayout; }
            set { selectedLayout = value; RaisePropertyChanged("SelectedLayout"); }
        }

        public UnitModel SelectedOriginLayout
        {
            get { return selectedOriginLayout; }
            set { selectedOriginLayout = value; RaisePropertyChanged("SelectedOriginLayout"); }
        }

        public UnitModel SelectedMapLink
        {
            get { return selectedMapLink; }
            set { selectedMapLink = value; RaisePropertyChanged("SelectedMapLink"); }
        }

        /// <summary>
        /// The PTZ camera a panorama layout is made with.
        /// </summary>
        public UnitModel SelectedPTZ
        {
            get { return selectedPTZ; }
            set { selectedPTZ = value; RaisePropertyChanged("SelectedPTZ"); }
        }

        public void SetUnitsForSiteTree(IEnumerable<BaseUnit> units)
        {
            assignmentSiteViewModel.SetUnits(units);
        }

        public void SetUnitsForUserGroupTree(IEnumerable<BaseObj> units)
        {
            assignmentUserGroupViewModel.SetUnits(units);
        }

        /// <summary>
        /// Leaves full screen: the main window shows its frame again.
        /// </summary>
        public void EscFullScreenCommandExecute()
        {
            messenger.Messenger.Send("LayoutFullScreen", true);
        }

        /// <summary>
        /// Opens the find window over the site tree; a second call shows it again.
        /// </summary>
        public void FindObjectExcute()
        {
            if (findDialog != null)
                findDialog.Close();
            if (findViewModel == null)
                findViewModel = new FindObjectViewModel(assignmentSiteViewModel.RootUnits, this, dialog.GetViewFromViewModel(this));
            findDialog = dialog.ShowWindow(this, findViewModel);
        }

        /// <summary>
        /// The layout was saved: the editor shows it again.
        /// </summary>
        public void RefreshView()
        {
            RaisePropertyChanged("SelectedLayout");
            RaisePropertyChanged("SelectedOriginLayout");
        }

        /// <summary>
        /// The language changed: the hemisphere names are shown again.
        /// </summary>
        public void RefreshLongitudeAndLatitudeLanguage()
        {
            RaisePropertyChanged("LongitudeName");
            RaisePropertyChanged("LatitudeName");
        }

        public string LongitudeName
        {
            get { return Language.GetInstance().GetText(isEast ? "IDS_CMS_EAST_LONGITUDE" : "IDS_CMS_WEST_LONGITUDE"); }
        }

        public string LatitudeName
        {
            get { return Language.GetInstance().GetText(isNorth ? "IDS_CMS_NORTH_LATITUDE" : "IDS_CMS_SOUTH_LATITUDE"); }
        }

        /// <summary>
        /// Takes the coordinates of the map object chosen on the screen.
        /// </summary>
        public void OnGetGpsData(Guid Id, MAP_COORD_TYPE nMapCoordType, bool bEast, float lonDo, float lonBun, float lonCho, bool bNorth, float latDo, float latBun, float latCho)
        {
            mapObjectId = Id;
            mapCoordType = nMapCoordType;
            isEast = bEast;
            isNorth = bNorth;
            longitude = new[] { lonDo, lonBun, lonCho };
            latitude = new[] { latDo, latBun, latCho };
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Gives the coordinates as edited, for the screen to move the object to.
        /// </summary>
        public void GetGpsDataFromViewModel(ref Guid Id, ref MAP_COORD_TYPE nMapCoordType, ref bool bEast, ref float lonDo, ref float lonBun, ref float lonCho,
            ref bool bNorth, ref float latDo, ref float latBun, ref float latCho)
        {
            Id = mapObjectId;
            nMapCoordType = mapCoordType;
            bEast = isEast;
            lonDo = longitude[0];
            lonBun = longitude[1];
            lonCho = longitude[2];
            bNorth = isNorth;
            latDo = latitude[0];
            latBun = latitude[1];
            latCho = latitude[2];
        }
    }
}
