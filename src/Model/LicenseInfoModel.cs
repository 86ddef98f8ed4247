/*
 * Bindable row of license information for one key: server, product, license ID and activation
 * state. It also holds a localised activation label and a child collection so rows can nest in a
 * tree. The KeyInfo constructor copies those values, then assigns StrActivationStatus so that its
 * setter builds the label. All setters except IsActivatoinVisible's raise change notifications.
 */
using ConfigurationManager.Infrastructure;
using System.Collections.ObjectModel;
using CommonLib.Control.License;
using CommonLib;

namespace ConfigurationManager.Model
{
    public class LicenseInfoModel : ObservableObject
    {
        
        private string serverName;
        private string productName;
        private string licenseID;

        private bool activationStatus;
        private bool isActivatoinVisible;
        Language language;

        private string   strActivationStatus;

         /// <summary>
         /// Created once per instance and exposed by Children without a setter, so callers add and
         /// remove items rather than replace the collection.
         /// </summary>
         private readonly ObservableCollection<LicenseInfoModel> _children = new ObservableCollection<LicenseInfoModel>();

        public LicenseInfoModel()
        {

        }
        public LicenseInfoModel(KeyInfo keyinfo)
        {
            

            serverName = keyinfo.strSeverName;
            productName = keyinfo.strProductName;
            licenseID = keyinfo.strLicenseID;
            
            activationStatus = keyinfo.bActivation;
            isActivatoinVisible = true;

            // Must come after activationStatus is assigned, since the setter derives the label
            // from it; the empty string itself is discarded.
            StrActivationStatus = "";
        }

        public string ServerName
        {
            get { 
                return this.serverName; 
            }
            set 
            {
                serverName = value;
                this.RaisePropertyChanged("ServerName");
            }
        }

        public string ProductName
        {
            get { 
                return this.productName; 
            }
            set 
            {
                productName = value;
                this.RaisePropertyChanged("ProductName");
            }
        }

        public string LicenseID
        {
            get { 
                return this.licenseID; 
            }
            set 
            {
                licenseID = value;
                this.RaisePropertyChanged("LicenseID");
            }
        }

        public bool ActivationStatus
        {
            get
            {
                return this.activationStatus; 
            }
            set
            {
                activationStatus = value;
                this.RaisePropertyChanged("ActivationStatus");
            }
        }

        public string StrActivationStatus
        {
            get
            {
                return strActivationStatus;
            }
            // The assigned value is ignored. The label is rebuilt from activationStatus through
            // the Language singleton's text lookup, so after ActivationStatus changes, this
            // property must be assigned again for the label to follow.
            set {

                language = Language.GetInstance();

                strActivationStatus = activationStatus  ? language.GetText("IDS_CMS_LICENSE_ACTIVATED") : language.GetText("IDS_CMS_LICENSE_DEACTIVATED");
                this.RaisePropertyChanged("StrActivationStatus");
            }
        }
        /// <summary>
        /// True after the KeyInfo constructor and false from the parameterless one; its setter
        /// raises no notification.
        /// </summary>
        public bool IsActivatoinVisible
        {
            get
            {
                return this.isActivatoinVisible;
            }
            set
            {
                this.isActivatoinVisible = value;
            }
        }



        public ObservableCollection<LicenseInfoModel> Children
        {
            get
            {
                return _children;
            }
        }
    }
}
