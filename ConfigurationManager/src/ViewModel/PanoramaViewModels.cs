using ConfigurationManager.Infrastructure;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// The panorama setup dialog: the pan and tilt range the PTZ camera sweeps, the step between
    /// shots and the camera's field of view.
    /// </summary>
    public class PanoramaSetupViewModel : ObservableObject
    {
        public int PanStart { get; set; }
        public int PanEnd { get; set; }
        public int PanInterval { get; set; }
        public int TiltStart { get; set; }
        public int TiltEnd { get; set; }
        public int TiltInterval { get; set; }
        public float PanFov { get; set; }
        public float TiltFov { get; set; }

        /// <summary>
        /// True: the panorama image is made from these values; false: they are only kept.
        /// </summary>
        public bool IsManualInputForPan { get; set; }
    }

    /// <summary>
    /// The progress dialog while a panorama image is made.
    /// </summary>
    public class PanoramaProgressViewModel : ObservableObject
    {
        private int progressValue;
        private string progressPercentage = string.Empty;
        private string status = string.Empty;
        private bool okBtnIsEnabled;
        private bool cancelBtnIsEnabled;

        public int ProgressValue
        {
            get { return progressValue; }
            set { progressValue = value; RaisePropertyChanged("ProgressValue"); }
        }

        public string ProgressPercentage
        {
            get { return progressPercentage; }
            set { progressPercentage = value; RaisePropertyChanged("ProgressPercentage"); }
        }

        public string Status
        {
            get { return status; }
            set { status = value; RaisePropertyChanged("Status"); }
        }

        public bool OKBtnIsEnabled
        {
            get { return okBtnIsEnabled; }
            set { okBtnIsEnabled = value; RaisePropertyChanged("OKBtnIsEnabled"); }
        }

        public bool CancelBtnIsEnabled
        {
            get { return cancelBtnIsEnabled; }
            set { cancelBtnIsEnabled = value; RaisePropertyChanged("CancelBtnIsEnabled"); }
        }
    }
}
