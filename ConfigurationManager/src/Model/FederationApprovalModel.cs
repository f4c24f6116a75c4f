/*
 * Holds one row of the federation approval list as bindable properties: each setter stores its
 * field and then raises PropertyChanged with the property's own name, so bound cells refresh. The
 * constructor hands the request object to UnitModel and fills none of these fields, so a caller
 * sets them one by one after construction.
 */
using CommonLib;
using CommonLib.Channels;

namespace ConfigurationManager.Model
{
    /// <summary>
    /// A row of the federation approval list: a site's request and how it stands, with the text
    /// and colour its status shows in.
    /// </summary>
    public class FederationApprovalModel : UnitModel
    {
        private string m_Id;
        private string m_UUId;
        private string m_IP;
        private string m_SiteIP;
        private string m_Requestorid;
        private System.DateTime m_Createdtime;
        private System.DateTime m_Updatedtime;
        private string m_Note;
        /// <summary>
        /// FederationStatus, Status and StatusColor are kept apart: setting FederationStatus
        /// changes neither the text nor the colour, so whoever sets it must also set those two for
        /// the row to show the new state.
        /// </summary>
        private FederationStatus m_FederationStatus;
        private string m_Status;
        private string m_StatusColor;

        /// <summary>
        /// Every field of this class keeps its default after construction: null strings,
        /// DateTime.MinValue times and the zero value of FederationStatus.
        /// </summary>
        public FederationApprovalModel(FederationSiteRequestInfo requestInfo)
            : base(requestInfo)
        {
        }

        public string Id
        {
            get { return m_Id; }
            // The string passed to RaisePropertyChanged must match the property name exactly, or
            // bindings to the property miss the update; the same holds for each setter below.
            set { m_Id = value; RaisePropertyChanged("Id"); }
        }

        public string UUId
        {
            get { return m_UUId; }
            set { m_UUId = value; RaisePropertyChanged("UUId"); }
        }

        public string IP
        {
            get { return m_IP; }
            set { m_IP = value; RaisePropertyChanged("IP"); }
        }

        public string SiteIP
        {
            get { return m_SiteIP; }
            set { m_SiteIP = value; RaisePropertyChanged("SiteIP"); }
        }

        public string Requestorid
        {
            get { return m_Requestorid; }
            set { m_Requestorid = value; RaisePropertyChanged("Requestorid"); }
        }

        public System.DateTime Createdtime
        {
            get { return m_Createdtime; }
            set { m_Createdtime = value; RaisePropertyChanged("Createdtime"); }
        }

        public System.DateTime Updatedtime
        {
            get { return m_Updatedtime; }
            set { m_Updatedtime = value; RaisePropertyChanged("Updatedtime"); }
        }

        public string Note
        {
            get { return m_Note; }
            set { m_Note = value; RaisePropertyChanged("Note"); }
        }

        public FederationStatus FederationStatus
        {
            get { return m_FederationStatus; }
            set { m_FederationStatus = value; RaisePropertyChanged("FederationStatus"); }
        }

        public string Status
        {
            get { return m_Status; }
            set { m_Status = value; RaisePropertyChanged("Status"); }
        }

        public string StatusColor
        {
            get { return m_StatusColor; }
            set { m_StatusColor = value; RaisePropertyChanged("StatusColor"); }
        }
    }
}
