/*
 * Holds one license key's display data: server, product, license ID and activation state. It also
 * keeps a child collection, so entries can nest in a tree. The KeyInfo constructor copies the
 * fields, then derives the localized activation text. The activation flag must be set before that
 * text is derived, because the text is computed from the flag.
 */
using CommonLib;
using static CommonLib.Control.License;
using ConfigurationManager.Infrastructure;
using System;
using System.Collections.ObjectModel;

namespace ConfigurationManager.Model
{
    public class LicenseInfoModel : ObservableObject
    {
        string serverName;
        string productName;
        string licenseID;
        bool activationStatus;
        bool isActivatoinVisible;
        Language language;
        string strActivationStatus;

        /// <summary>
        /// Readonly and exposed without a setter, so callers change the contents but never replace
        /// the collection.
        /// </summary>
        readonly ObservableCollection<LicenseInfoModel> _children = new ObservableCollection<LicenseInfoModel>();

        /// <summary>
        /// Leaves all fields at their defaults, including a null activation text.
        /// </summary>
        public LicenseInfoModel()
        {
        }

        public LicenseInfoModel(KeyInfo keyinfo)
        {
            this.serverName = keyinfo.strSeverName;
            this.productName = keyinfo.strProductName;
            this.licenseID = keyinfo.strLicenseID;
            this.activationStatus = keyinfo.bActivation;
            this.isActivatoinVisible = true;
            // The assigned empty string is ignored. The setter picks the activated or deactivated
            // text from activationStatus, which was set two lines above.
            this.StrActivationStatus = "";
        }

        public string ServerName
        {
            get { return this.serverName; }
            set
            {
                this.serverName = value;
                RaisePropertyChanged("ServerName");
            }
        }

        public string ProductName
        {
            get { return this.productName; }
            set
            {
                this.productName = value;
                RaisePropertyChanged("ProductName");
            }
        }

        public String LicenseID
        {
            get { return this.licenseID; }
            set
            {
                this.licenseID = value;
                RaisePropertyChanged("LicenseID");
            }
        }

        public bool ActivationStatus
        {
            get { return this.activationStatus; }
            set
            {
                this.activationStatus = value;
                RaisePropertyChanged("ActivationStatus");
            }
        }

        /// <summary>
        /// Setting ActivationStatus alone does not refresh this text; assigning any value here
        /// recomputes it from the current flag.
        /// </summary>
        public string StrActivationStatus
        {
            get { return this.strActivationStatus; }
            set
            {
                // Fetches the Language singleton on every assignment rather than caching it at
                // construction.
                this.language = Language.GetInstance();
                this.strActivationStatus = this.activationStatus ? language.GetText("IDS_CMS_LICENSE_ACTIVATED") : language.GetText("IDS_CMS_LICENSE_DEACTIVATED");
                RaisePropertyChanged("StrActivationStatus");
            }
        }

        /// <summary>
        /// The setter stores the value without raising PropertyChanged.
        /// </summary>
        public bool IsActivatoinVisible
        {
            get { return this.isActivatoinVisible; }
            set
            {
                this.isActivatoinVisible = value;
            }
        }

        public ObservableCollection<LicenseInfoModel> Children
        {
            get { return _children; }
        }
    }
}
