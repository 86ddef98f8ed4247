/*
 * Backs a device connection form. It builds the list of selectable device models either from a
 * parent media server's vendor list or from vendor subkeys under HKEY_LOCAL_MACHINE. Each model
 * choice then rederives the address types, the protocol choice and which IP, URL, port, MAC and
 * DDNS fields show. Setting SelectedModel or SelectedProtocolIdx refills AddressTypes and the
 * parallel valueNames/valueData lists, then sets SelectedAddressType, whose setter runs
 * SetControls to parse markers such as "HTTP PORT(...)" out of the matching valueData entry. Edits
 * are written to the DeviceModel behind SelectedUnit. Connect and disconnect commands send
 * requests through the configuration manager and raise a shared loading flag that a 45-second
 * timer clears.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using CommonLib;
using NAudio.Mixer;
using ConfigurationManager.Model;
using CommonLib.Channels;
using Microsoft.Win32;
using System.Linq;
using ConfigurationManager.Interface;
using Microsoft.Practices.Unity;
using ConfigurationManager.Infrastructure;
using System.Timers;
using CommonLib.Control;

namespace ConfigurationManager.ViewModel
{
    public class DeviceConnectionInfoViewModel : DeviceConnectionInfoBaseViewModel
    {
        IConfigurationMan configMan;
        IMessengerService messenger;
        /// <summary>
        /// Timeout for a connect or disconnect request in milliseconds; 45000 gives 45 seconds
        /// before the loading flag is forced off.
        /// </summary>
        private const int DEV_CONNECT_LIMIT = 45000;
        /// <summary>
        /// Created in the constructor but started only by the connect and disconnect commands, and
        /// stopped by its own Elapsed handler, so each start produces one timeout.
        /// </summary>
        public System.Timers.Timer m_DeviceConnectTimer;
        /// <summary>
        /// Root key under HKEY_LOCAL_MACHINE whose subkeys are vendor names and whose grandchildren
        /// are model names. The model keys hold value names for address types, a protocol flag and
        /// "Device ID", which the registry helpers below read.
        /// </summary>
        private readonly string regVendorKeyPath = "SOFTWARE\\Quavilor\\Velnelor\\TSM-2100\\XNS\\Vendor";

        /// <summary>
        /// The base receives a DeviceModel built from selectedUnit.BaseUnit; the members below
        /// reach it by casting SelectedUnit to DeviceModel. Both services are resolved from the
        /// Unity container, so they must be registered before this view model is built.
        /// </summary>
        public DeviceConnectionInfoViewModel(Model.UnitModel selectedUnit) : base(new Model.DeviceModel(selectedUnit.BaseUnit))
        {
            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            // Goes through the Password setter, so the wrapped DeviceModel is cleared and a change
            // notification is raised.
            this.Password = "";
            this.m_DeviceConnectTimer = new System.Timers.Timer();
            // System.Timers.Timer takes its interval as a double in milliseconds.
            this.m_DeviceConnectTimer.Interval = (double)DEV_CONNECT_LIMIT;
            // Elapsed runs on a thread-pool thread, not the UI thread, because no
            // SynchronizingObject is set.
            this.m_DeviceConnectTimer.Elapsed += new System.Timers.ElapsedEventHandler(ElapseTimeLimitForDeviceConnectRequest);

            // Both flags are looked up by the parent's UUID. IsParentMS then decides whether model
            // names, address types and the protocol flag come from the server's vendor list or
            // from the registry.
            IsParentMS = configMan.IsParentMediaServer(SelectedUnit.ParentUuid);
            IsRsConfigurable = configMan.IsParentRecordingServerConfigurable(SelectedUnit.ParentUuid);

            DeviceModel deviceInfo = new DeviceModel(selectedUnit.BaseUnit);
            // A nonempty UID means an existing device is being edited. SetControls then keeps the
            // stored HTTP and device ports instead of replacing them with the defaults parsed from
            // the registry.
            IsModifyPage = deviceInfo.UID != Guid.Empty;

            string modelType = deviceInfo.Model;
            CONNECT_TYPE addressType = deviceInfo.AddressType;

            valueNames = new List<string>();
            valueData = new List<string>();

            // SetModelNamesFromMS returns true when the server reports no object list or no vendor
            // array. The constructor then stops before any model is chosen, and ModelNames stays
            // unset.
            bool isReturn = false;
            if (IsParentMS)
                isReturn = SetModelNamesFromMS();
            else
                SetModelNamesFromRegistry();

            if (isReturn) return;

            // A new device with no model defaults to the first combo entry, which holds the
            // display form of the name.
            if (modelType == string.Empty)
            {
                modelType = ModelNames[0].Content.ToString();
                deviceInfo.Model = modelType;
            }
            // Only deviceInfo changes here. The local addressType stays Unknown, so the label
            // mapping below falls through to "IP" anyway.
            if (addressType == CONNECT_TYPE.Unknown)
            {
                deviceInfo.AddressType = CONNECT_TYPE.IP;
            }
            if (deviceInfo.ProtocolType == DEVICE_PROTOCOL_TYPE.SUNAPI)
                IsSunapiMediaProtocolVisible = true;

            // Assigning a fresh ComboBoxItem runs the SelectedModel setter, which reads only its
            // Content. That setter first resets IsSunapiMediaProtocolVisible to false, so the
            // value set just above survives only if the setter's protocol step turns it on again.
            ComboBoxItem selectedModelItem = new ComboBoxItem();
            selectedModelItem.Content = modelType;
            SelectedModel = selectedModelItem;
            // Maps the enum to the same labels that SelectedAddressType uses, with Unknown and any
            // other value becoming "IP". Assigning the label reruns SetControls for that address
            // type.
            SelectedAddressType = addressType == CONNECT_TYPE.IP ? "IP" :
                addressType == CONNECT_TYPE.Url ? "URL" : addressType == CONNECT_TYPE.DDNS ? "Quavilor DDNS" :
                addressType == CONNECT_TYPE.S1DDNS ? "S1 DDNS" : addressType == CONNECT_TYPE.IPOLIS_DDNS ? "Fensafen DDNS" : "IP";
        }

        public bool IsModifyPage { get; set; }

        bool isRsConfigurable = true;
        public bool IsRsConfigurable
        {
            get { return isRsConfigurable; }
            set
            {
                isRsConfigurable = value;
                RaisePropertyChanged("IsRsConfigurable");
            }
        }

        bool isParentMS;
        public bool IsParentMS
        {
            get { return isParentMS; }
            set
            {
                isParentMS = value;
                RaisePropertyChanged("IsParentMS");
            }
        }
        /// <summary>
        /// Vendor entries reported by the parent media server. SetModelNamesFromMS sets them, and
        /// the two FromMS initializers scan them by device name.
        /// </summary>
        MsVendor[] lstVendor;
        public MsVendor[] LstMSVendor
        {
            get { return lstVendor; }
            set
            {
                lstVendor = value;
                RaisePropertyChanged("LstMSVendor");
            }
        }

        /// <summary>
        /// Display names for the model combo box. Names from the primary vendor have their registry
        /// vendor prefix swapped for the display prefix, and DimNIWCboItem toggles the items'
        /// IsEnabled.
        /// </summary>
        List<ComboBoxItem> modelNames;
        public List<ComboBoxItem> ModelNames
        {
            get { return modelNames; }
            set
            {
                modelNames = value;
                RaisePropertyChanged("ModelNames");
            }
        }

        #region DeviceInfo

        /// <summary>
        /// The password properties read and write the DeviceModel directly with no backing field,
        /// so edits land on the model at once.
        /// </summary>
        public string Password
        {
            get
            {
                return ((DeviceModel)SelectedUnit).Password;
            }
            set
            {
                ((DeviceModel)SelectedUnit).Password = value;
                RaisePropertyChanged("Password");
            }
        }
        /// <summary>
        /// The three additional passwords are what ReqCheckMultiPasswordExecute encrypts and sends
        /// for checking.
        /// </summary>
        public string Password1
        {
            get
            {
                return ((DeviceModel)SelectedUnit).AdditionalPassword1;
            }
            set
            {
                ((DeviceModel)SelectedUnit).AdditionalPassword1 = value;
                RaisePropertyChanged("Password1");
            }
        }
        public string Password2
        {
            get
            {
                return ((DeviceModel)SelectedUnit).AdditionalPassword2;
            }
            set
            {
                ((DeviceModel)SelectedUnit).AdditionalPassword2 = value;
                RaisePropertyChanged("Password2");
            }
        }
        public string Password3
        {
            get
            {
                return ((DeviceModel)SelectedUnit).AdditionalPassword3;
            }
            set
            {
                ((DeviceModel)SelectedUnit).AdditionalPassword3 = value;
                RaisePropertyChanged("Password3");
            }
        }


        /// <summary>
        /// Labels offered for the chosen model, filled by either InitializeAddressTypes method;
        /// SetControls indexes valueData in the same order.
        /// </summary>
        protected List<string> addressTypes;
        public List<string> AddressTypes
        {
            get { return addressTypes; }
            set
            {
                addressTypes = value;
                RaisePropertyChanged("AddressTypes");
            }
        }
        /// <summary>
        /// valueNames and valueData are parallel: valueData[i] holds the registry value data, or
        /// the server string, for address type valueNames[i]. SetControls reads valueData at
        /// SelectedAddressTypeIdx, so the order must match AddressTypes.
        /// </summary>
        protected List<string> valueNames;
        public List<string> ValueNames
        {
            get { return valueNames; }
            set
            {
                valueNames = value;
                RaisePropertyChanged("ValueNames");
            }
        }
        protected List<string> valueData;
        public List<string> ValueData
        {
            get { return valueData; }
            set
            {
                valueData = value;
                RaisePropertyChanged("ValueData");
            }
        }


        /// <summary>
        /// Finds the item whose Content equals the stored model with the vendor prefix swapped to
        /// the display form. It returns null when the list is unset or nothing matches, so a stored
        /// model that is missing from the list shows no selection.
        /// </summary>
        public ComboBoxItem SelectedModel
        {
            get
            {
                ComboBoxItem selectedItem = null;

                if (modelNames == null) return selectedItem;

                foreach (ComboBoxItem item in ModelNames)
                {
                    if (item.Content.ToString() == ((DeviceModel)selectedUnit).Model.Replace("Quavilor", "Fensafen"))
                    {
                        selectedItem = item;
                        break;
                    }
                }

                return selectedItem;
            }
            set
            {
                // Reset first; only the protocol initializers below can turn it back on.
                IsSunapiMediaProtocolVisible = false;
                ComboBoxItem selectedItem = value;
                string selectedModel = selectedItem.Content.ToString();
                // For names containing "Combo", the first 38 characters are dropped before
                // storing. Such a name must be at least 38 characters long here, or Remove throws.
                if (selectedModel.Contains("Combo"))
                    selectedModel = selectedModel.Remove(0, 38);

                ((DeviceModel)selectedUnit).Model = selectedModel;

                // Server-backed units take their address types and protocol flag from LstMSVendor.
                // The registry path below also sets the recorder type, which the server path
                // leaves alone.
                if (IsParentMS)
                {
                    InitializeAddressTypesByModelTypeFromMS(selectedModel.Replace("Fensafen", "Quavilor"));
                    InitializeProtocolTypeFromMS(selectedModel);
                }
                else
                {
                    // If the model key has no protocol-flag value, the protocol is forced to index
                    // 1 through the SelectedProtocolIdx setter. That setter itself reloads address
                    // types and runs SetControls, and the lines below then reload them again for
                    // the resulting index.
                    bool bIsSupport = CheckSupportSunapi(selectedModel.Replace("Fensafen", "Quavilor"));
                    if(!bIsSupport)
                    {
                        SelectedProtocolIdx = 1;
                    }

                    // Index 1 loads address types from the model's own key. Index 0 loads them
                    // from the dedicated protocol key, which SetModelNamesFromRegistry keeps out
                    // of the model list.
                    if (SelectedProtocolIdx == 1)
                    {
                        InitializeAddressTypesByModelType(selectedModel.Replace("Fensafen", "Quavilor"));
                    }
                    else if (SelectedProtocolIdx == 0)
                    {
                        InitializeAddressTypesByModelType("Quavilor SUNAPI");
                    }
                    InitializeProtocolType(selectedModel);
                    // Also sets the recorder type from the model key's "Device ID" value.
                    InitializeRecorderTypeByModelType(selectedModel);
                }

                // Selecting the first address type runs SetControls for it. With an empty list the
                // field visibility from the previous model remains.
                if (AddressTypes.Count > 0)
                    SelectedAddressType = AddressTypes[0];
                RaisePropertyChanged("SelectedModel");
                // IsIDEnabled and IsONVIF depend on the model, so the view is told to re-read
                // them.
                RaisePropertyChanged("IsIDEnabled");
                RaisePropertyChanged("IsONVIF");
            }
        }
        /// <summary>
        /// Model choice is allowed only for a new device: the same empty-UID test as IsModifyPage,
        /// inverted.
        /// </summary>
        public bool CanChangeModel
        {
            get { return SelectedUnit.UID == Guid.Empty; }
        }
        /// <summary>
        /// Index 0 maps to DEVICE_PROTOCOL_TYPE.SUNAPI and index 1 to ISAPI; any other stored
        /// protocol type also reads as 1.
        /// </summary>
        public int SelectedProtocolIdx
        {
            get
            {
                if (((DeviceModel)SelectedUnit).ProtocolType == DEVICE_PROTOCOL_TYPE.ISAPI)
                    return 1;
                else if (((DeviceModel)SelectedUnit).ProtocolType == DEVICE_PROTOCOL_TYPE.SUNAPI)
                    return 0;
                else return 1;
            }
            // Both branches repeat the SelectedModel setter's steps for the current model: shorten
            // "Combo" names, store the name, set the protocol type, reload address types and
            // select the first one. Only the source of the address types differs. Values other
            // than 0 or 1 change neither the protocol nor the address types but still reselect the
            // first address type.
            set
            {
                IsSunapiMediaProtocolVisible = false;

                if (IsParentMS)
                {
                    // SelectedModel must resolve here. If the stored model is not in ModelNames,
                    // the getter returns null and this dereference throws.
                    string selectedModel = SelectedModel.Content.ToString();
                    if (selectedModel.Contains("Combo"))
                        selectedModel = selectedModel.Remove(0, 38);

                    ((DeviceModel)selectedUnit).Model = selectedModel;

                    if (value == 1)
                    {
                        ((DeviceModel)SelectedUnit).ProtocolType = DEVICE_PROTOCOL_TYPE.ISAPI;
                        InitializeAddressTypesByModelTypeFromMS(selectedModel.Replace("Fensafen", "Quavilor"));
                    }
                    else if (value == 0)
                    {
                        ((DeviceModel)SelectedUnit).ProtocolType = DEVICE_PROTOCOL_TYPE.SUNAPI;
                        InitializeAddressTypesByModelTypeFromMS("Quavilor SUNAPI");
                        // The media-protocol picker appears only for index 0.
                        IsSunapiMediaProtocolVisible = true;
                    }

                    if (AddressTypes.Count > 0)
                        SelectedAddressType = AddressTypes[0];
                }
                else
                {
                    string selectedModel = SelectedModel.Content.ToString();
                    if (selectedModel.Contains("Combo"))
                        selectedModel = selectedModel.Remove(0, 38);

                    ((DeviceModel)selectedUnit).Model = selectedModel;

                    if (value == 1)
                    {
                        ((DeviceModel)SelectedUnit).ProtocolType = DEVICE_PROTOCOL_TYPE.ISAPI;
                        InitializeAddressTypesByModelType(selectedModel.Replace("Fensafen", "Quavilor"));
                    }
                    else if (value == 0)
                    {
                        ((DeviceModel)SelectedUnit).ProtocolType = DEVICE_PROTOCOL_TYPE.SUNAPI;
                        InitializeAddressTypesByModelType("Quavilor SUNAPI");
                        IsSunapiMediaProtocolVisible = true;
                    }

                    if (AddressTypes.Count > 0)
                        SelectedAddressType = AddressTypes[0];
                }

                RaisePropertyChanged("SelectedProtocolIdx");
                RaisePropertyChanged("IsIDEnabled");
            }
        }

        /// <summary>
        /// Translates between CONNECT_TYPE and the labels that also serve as registry value names
        /// and AddressTypes entries. Unknown labels and unknown enum values both fall back to IP.
        /// </summary>
        public string SelectedAddressType
        {
            get
            {
                return ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.IP ? "IP" :
                ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.Url ? "URL" : ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.DDNS ? "Quavilor DDNS" :
                ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.S1DDNS ? "S1 DDNS" : ((DeviceModel)SelectedUnit).AddressType == CONNECT_TYPE.IPOLIS_DDNS ? "Fensafen DDNS" : "IP";
            }
            set
            {
                ((DeviceModel)SelectedUnit).AddressType = value == "IP" ? CONNECT_TYPE.IP :
                value == "Fensafen DDNS" ? CONNECT_TYPE.IPOLIS_DDNS : value == "S1 DDNS" ? CONNECT_TYPE.S1DDNS : value == "Quavilor DDNS" ? CONNECT_TYPE.DDNS :
                value == "URL" ? CONNECT_TYPE.Url : CONNECT_TYPE.IP;

                // The label's position in AddressTypes is also its position in valueData. If the
                // label is absent, the index keeps its previous value, and SetControls reads
                // valueData at that index.
                int selectedIdx = AddressTypes.FindIndex(t => t.Equals(value));
                if (selectedIdx >= 0)
                    SelectedAddressTypeIdx = selectedIdx;

                // SetControls must run after the index is updated. InitControlsForModifyPage then
                // overrides IP/URL and MAC visibility for an existing device.
                SetControls();
                InitControlsForModifyPage();
                RaisePropertyChanged("SelectedAddressType");
            }
        }
        int selectedAddressTypeIdx;
        public int SelectedAddressTypeIdx
        {
            get { return selectedAddressTypeIdx; }
            set
            {
                // -1 is ignored, so a cleared selection never becomes the index into valueData.
                if (value == -1) return;
                selectedAddressTypeIdx = value;
                RaisePropertyChanged("SelectedAddressTypeIdx");
            }
        }

        /// <summary>
        /// Set by the two protocol initializers. When true and index 0 is selected, SetControls
        /// hides the device port.
        /// </summary>
        protected bool isProtocolVisible = false;
        public bool IsProtocolVisible
        {
            get { return isProtocolVisible; }
            set
            {
                isProtocolVisible = value;
                RaisePropertyChanged("IsProtocolVisible");
            }
        }

        #region IP

        protected bool isIPVisible = false;
        public bool IsIPVisible
        {
            get { return isIPVisible; }
            set
            {
                isIPVisible = value;
                RaisePropertyChanged("IsIPVisible");
            }
        }
        #endregion

        #region URL
        protected bool isURLVisible = false;
        public bool IsURLVisible
        {
            get { return isURLVisible; }
            set
            {
                isURLVisible = value;
                RaisePropertyChanged("IsURLVisible");
            }
        }

        #endregion


        #region MAC
        /// <summary>
        /// Starts enabled; only a "DISABLE MAC" marker in SetControls turns it off, and a plain
        /// "MAC" marker turns it back on.
        /// </summary>
        protected bool isMACEnabled = true;
        public bool IsMACEnabled
        {
            get { return isMACEnabled; }
            set
            {
                isMACEnabled = value;
                RaisePropertyChanged("IsMACEnabled");
            }
        }

        protected bool isMACVisible = false;
        public bool IsMACVisible
        {
            get { return isMACVisible; }
            set
            {
                isMACVisible = value;
                RaisePropertyChanged("IsMACVisible");
            }
        }
        #endregion

        #region Device Port / HTTP Port
        protected bool isDevicePortVisible = false;
        public bool IsDevicePortVisible
        {
            get { return isDevicePortVisible; }
            set
            {
                isDevicePortVisible = value;
                RaisePropertyChanged("IsDevicePortVisible");
            }
        }
        /// <summary>
        /// Starts false; SetControls enables it unless the value data carries the "DISABLE DEVICE
        /// PORT" marker.
        /// </summary>
        protected bool isDevicePortEnabled = false;
        public bool IsDevicePortEnabled
        {
            get { return isDevicePortEnabled; }
            set
            {
                isDevicePortEnabled = value;
                RaisePropertyChanged("IsDevicePortEnabled");
            }
        }
        protected bool isHttpPortTextBlockVisible = false;
        public bool IsHttpPortTextBlockVisible
        {
            get { return isHttpPortTextBlockVisible; }
            set
            {
                isHttpPortTextBlockVisible = value;
                RaisePropertyChanged("IsHttpPortTextBlockVisible");
            }
        }
        protected bool isHttpPortVisible = false;
        public bool IsHttpPortVisible
        {
            get { return isHttpPortVisible; }
            set
            {
                isHttpPortVisible = value;
                RaisePropertyChanged("IsHttpPortVisible");
            }
        }
        protected bool isSpinHttpPortVisible = false;
        public bool IsSpinHttpPortVisible
        {
            get { return isSpinHttpPortVisible; }
            set
            {
                isSpinHttpPortVisible = value;
                RaisePropertyChanged("IsSpinHttpPortVisible");
            }
        }
        
        #endregion

        #region DDNS ID
        protected bool isDDNSIDVisible = false;
        public bool IsDDNSIDVisible
        {
            get { return isDDNSIDVisible; }
            set
            {
                isDDNSIDVisible = value;
                RaisePropertyChanged("IsDDNSIDVisible");
            }
        }
        #endregion

        #region SunapiMediaProtocol
        protected bool isSunapiMediaProtocolVisible = false;
        public bool IsSunapiMediaProtocolVisible
        {
            get { return isSunapiMediaProtocolVisible; }
            set
            {
                isSunapiMediaProtocolVisible = value;
                RaisePropertyChanged("IsSunapiMediaProtocolVisible");
            }
        }
        /// <summary>
        /// Indices 0 to 3 map to RTP over UDP, RTP over TCP, RTSP over TCP and RTSP over HTTP. An
        /// unrecognised stored type reads as 0, and setting any other index changes nothing but
        /// still raises the notification.
        /// </summary>
        public int SelectedSunapiMediaProtocolIdx
        {
            get
            {
                if (((DeviceModel)SelectedUnit).SunapiMediaProtocolType == MEDIA_PROTOCOL_TYPE.RTP_UDP)
                    return 0;
                else if (((DeviceModel)SelectedUnit).SunapiMediaProtocolType == MEDIA_PROTOCOL_TYPE.RTP_TCP)
                    return 1;
                else if (((DeviceModel)SelectedUnit).SunapiMediaProtocolType == MEDIA_PROTOCOL_TYPE.RTSPoverTCP)
                    return 2;
                else if (((DeviceModel)SelectedUnit).SunapiMediaProtocolType == MEDIA_PROTOCOL_TYPE.RTSPoverHTTP)
                    return 3;
                else
                    return 0;
            }
            set
            {
                if (value == 0)
                    ((DeviceModel)SelectedUnit).SunapiMediaProtocolType = MEDIA_PROTOCOL_TYPE.RTP_UDP;
                else if (value == 1)
                    ((DeviceModel)SelectedUnit).SunapiMediaProtocolType = MEDIA_PROTOCOL_TYPE.RTP_TCP;
                else if (value == 2)
                    ((DeviceModel)SelectedUnit).SunapiMediaProtocolType = MEDIA_PROTOCOL_TYPE.RTSPoverTCP;
                else if (value == 3)
                    ((DeviceModel)SelectedUnit).SunapiMediaProtocolType = MEDIA_PROTOCOL_TYPE.RTSPoverHTTP;

                RaisePropertyChanged("SelectedSunapiMediaProtocolIdx");
            }
        }

        #endregion
        #endregion

        /// <summary>
        /// This getter has a side effect. For the four listed SSM-RS models it clears the stored
        /// ID, unless the license feature is GLOBAL32, which keeps the field enabled for every
        /// model. The ID can therefore be wiped whenever the view re-reads this property.
        /// </summary>
        public bool IsIDEnabled
        {
            get 
            {
                bool isEnabled =  ((DeviceModel)SelectedUnit).Model != "SSM-RS00" && 
                        ((DeviceModel)SelectedUnit).Model != "SSM-RS10" &&
                        ((DeviceModel)SelectedUnit).Model != "SSM-RS20" &&
                        ((DeviceModel)SelectedUnit).Model != "SSM-RS30";

                if( LicenseHandler.GetLicenseFeatureID () == LICENSE_FEATURE_ID.GLOBAL32 ) isEnabled = true;

                if(!isEnabled)
                    ((DeviceModel)SelectedUnit).ID = "";
                return isEnabled; 
            }
        }
        /// <summary>
        /// Substitutes 80 when HTTPPort is empty or below 80. A non-numeric string makes
        /// Convert.ToInt32 throw.
        /// </summary>
        public int SpinHTTPortValue
        {
            get
            {
                if (((DeviceModel)selectedUnit).HTTPPort == "" || Convert.ToInt32(((DeviceModel)selectedUnit).HTTPPort) < 80)
                    return 80;
                else
                    return Convert.ToInt32(((DeviceModel)selectedUnit).HTTPPort);
            }
            // Setting the spin value also derives the device port. 86 becomes HTTP 10000 with
            // device port 10001; 9994 or 80 become HTTP 80 with device port 60001; any other value
            // v gives device port v+1, for example 8080 gives 8081.
            set
            {
                if (value == 86)
                {
                    value = 10000;
                    ((DeviceModel)selectedUnit).DevicePort = "10001";
                }
                else if (value == 9994 || value == 80)
                {
                    value = 80;
                    ((DeviceModel)selectedUnit).DevicePort = "60001";
                }
                else
                {
                    ((DeviceModel)selectedUnit).DevicePort = (value + 1).ToString();
                }

                ((DeviceModel)selectedUnit).HTTPPort = value.ToString();
                RaisePropertyChanged("SpinHTTPortValue");
            }
        }
        /// <summary>
        /// IsConnectDevice and IsDisConnectDevice are complements, both computed from the CONNECTED
        /// bit of STATUS. Their setters store nothing and only make the view re-read the status.
        /// </summary>
        public bool IsConnectDevice
        {
            get { return !(((long)selectedUnit.STATUS & (long)ENTITY_STATUS.CONNECTED) == (long)ENTITY_STATUS.CONNECTED); }
            set
            {
                RaisePropertyChanged("IsConnectDevice");
            }
        }
        public bool IsDisConnectDevice
        {
            get { return ((long)selectedUnit.STATUS & (long)ENTITY_STATUS.CONNECTED) == (long)ENTITY_STATUS.CONNECTED; }
            set
            {
                RaisePropertyChanged("IsDisConnectDevice");
            }
        }

        bool isVisibleConnect = true;
        public bool IsVisibleConnect
        {
            get { return isVisibleConnect; }
            set
            {
                isVisibleConnect = value;
                RaisePropertyChanged("IsVisibleConnect");
            }
        }

        /// <summary>
        /// The flag lives on the DeviceRegistrationViewModel singleton, not on this object. The
        /// connect commands here check it, so they also see loading that was started through that
        /// instance.
        /// </summary>
        public bool IsDoLoading
        {
            get
            {
                return DeviceRegistrationViewModel.Instance.IsDoLoading;
            }
            set
            {
                DeviceRegistrationViewModel.Instance.IsDoLoading = value;
                RaisePropertyChanged("IsDoLoading");
            }
        }

        Model.SystemSettingInfoModel msSystemSettingInfo;
        public Model.SystemSettingInfoModel MSSystemSettingInfo
        {
            get { return msSystemSettingInfo; }
            set
            {
                msSystemSettingInfo = value;
                RaisePropertyChanged("MSSystemSettingInfo");
            }
        }

        /// <summary>
        /// Resolves the parent by UUID. The result is true only when the parent's exact type is
        /// Recorder, not a subclass, and its RecorderType is MASTER_SERVICE. The connect commands
        /// use it to decide whether to cast the unit to Camera or Recorder.
        /// </summary>
        public bool IsParentMediaServer
        {
            get
            {
                IConfigurationMan configMan = App.GetContainer().Resolve<IConfigurationMan>();
                BaseUnit ru = configMan.GetUnitWithUID(SelectedUnit.ParentUuid);
                if (ru != null && ru.GetType() == typeof(Recorder))
                    return ((Recorder)ru).RecorderType == RECORDER_TYPE.MASTER_SERVICE;
                return false;
            }
        }

        /// <summary>
        /// Casts BaseUnit to Recorder without a check, so the selected unit is assumed to be a
        /// Recorder.
        /// </summary>
        public bool IsMediaServer
        {
            get { return ((Recorder)SelectedUnit.BaseUnit).RecorderType == CommonLib.Channels.RECORDER_TYPE.MASTER_SERVICE; }
        }
        /// <summary>
        /// True when the selected combo item reads "ONVIF"; ONVIFCameraProtocolType depends on it.
        /// </summary>
        public bool IsONVIF
        {
            get
            {
                if (SelectedModel == null) return false;
                return SelectedModel.Content.ToString() == "ONVIF";
            }
            set
            {
            }
        }
        /// <summary>
        /// Offsets by one between the combo index and MEDIA_PROTOCOL_TYPE, so index 0 stores the
        /// enum member whose underlying value is 1. For non-ONVIF models it reads 0 and ignores
        /// writes.
        /// </summary>
        public int ONVIFCameraProtocolType
        {
            get
            {
                if (IsONVIF)
                    return (int)(((Recorder)SelectedUnit.BaseUnit).NetInfo.m_nMedProtocolType) - 1;
                else
                    return 0;
            }
            set
            {
                if (IsONVIF)
                    ((Recorder)SelectedUnit.BaseUnit).NetInfo.m_nMedProtocolType = (MEDIA_PROTOCOL_TYPE)(value + 1);
            }
        }

        /// <summary>
        /// Builds the list in two passes over the vendor subkeys. The first pass takes models under
        /// the primary vendor key, sorts them and swaps their prefix to the display form. Only with
        /// the ONVIF license, the second pass adds every model under the other vendors unchanged.
        /// The dedicated protocol key is left out, and a missing root key leaves ModelNames
        /// untouched.
        /// </summary>
        public void SetModelNamesFromRegistry()
        {
            RegistryKey regVendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (regVendorKey == null)
                return;
            List<string> vendorNames = regVendorKey.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> combolist = new List<ComboBoxItem>();

            foreach (string vendorName in vendorNames)
            {
                if (vendorName != "Quavilor")
                    continue;
                RegistryKey regModelKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + "\\" + vendorName, false);
                if (regModelKey == null) continue;
                List<string> deviceNames = regModelKey.GetSubKeyNames().ToList<string>();
                // Sorting happens on the raw key names, before the display swap, so the preferred
                // list must use registry spelling.
                SortDeviceModel(deviceNames);
                regModelKey.Close();
                foreach (string deviceName in deviceNames)
                {
                    if (deviceName == "Quavilor SUNAPI")
                        continue;
                    var cboItem = new ComboBoxItem();
                    cboItem.Content = deviceName.Replace("Quavilor", "Fensafen");
                    combolist.Add(cboItem);
                }
            }

            if (LicenseHandler.CheckActivation(LICENSE_CAP.LIC_CAP_ONVIF) == true)
            {
                foreach (string vendorName in vendorNames)
                {
                    if (vendorName == "Quavilor")
                        continue;

                    RegistryKey regModelKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + "\\" + vendorName, false);

                    if (regModelKey != null)
                    {
                        List<string> deviceNames = regModelKey.GetSubKeyNames().ToList<string>();
                        regModelKey.Close();
                        foreach (string deviceName in deviceNames)
                        {
                            ComboBoxItem cboItem = new ComboBoxItem();
                            cboItem.Content = deviceName;
                            combolist.Add(cboItem);
                        }
                    }
                }
            }

            ModelNames = combolist;
        }
        /// <summary>
        /// Moves each listed model that is present to the front, in list order. Because each is
        /// inserted at index 0, the result is reversed: with all present, the DVR entry comes first
        /// and SSM-RS40 comes last among them, followed by the remaining models in their original
        /// order.
        /// </summary>
        private void SortDeviceModel(List<string> lstModel)
        {
            List<string> lstImportantDevice = new List<string>{
                "SSM-RS40",
                "SSM-RS30",
                "SSM-RS20",
                "SSM-RS10",
                "SSM-RS00",
                "Quavilor Network Camera/Encoder",
                "Quavilor NVR",
                "Quavilor DVR"
            };
            
            foreach (string sImportantDevice in lstImportantDevice)
            {
                int idx = lstModel.IndexOf(sImportantDevice);
                if (idx == -1) continue;
                lstModel.RemoveAt(idx);
                lstModel.Insert(0, sImportantDevice);
            }
        }

        /// <summary>
        /// Takes the vendor array from the first ObjectList the parent server reports. It returns
        /// true, meaning no list was built, when there is none; it returns false after filling
        /// ModelNames.
        /// </summary>
        public bool SetModelNamesFromMS()
        {
            List<ObjectList> lstObjectList = configMan.GetMSObjectList(SelectedUnit.ParentUuid);
            if (lstObjectList.Count == 0)
                return true;
            ObjectList ol = lstObjectList[0];
            if (ol.MsVendor == null) return true;
            LstMSVendor = ol.MsVendor;

            List<ComboBoxItem> combolist = new List<ComboBoxItem>();
            bool bExceptONVIF = false;

            // ONVIF is withheld when the unit selected in the registration view is a Recorder
            // whose model name is SSM-RS00.
            if (DeviceRegistrationViewModel.Instance.SelectedUnit.BaseUnit.GetType() == typeof(CommonLib.Channels.Recorder)
                && ((CommonLib.Channels.Recorder)DeviceRegistrationViewModel.Instance.SelectedUnit.BaseUnit).NetInfo.m_strModelName == "SSM-RS00")
                bExceptONVIF = true;

            foreach (CommonLib.MsVendor m in LstMSVendor)
            {
                if (bExceptONVIF && m.DeviceName == "ONVIF")
                    continue;
                if (m.DeviceName == "Quavilor SUNAPI")
                    continue;
                ComboBoxItem cboItem = new ComboBoxItem();
                cboItem.Content = m.DeviceName.Replace("Quavilor", "Fensafen");
                combolist.Add(cboItem);
            }
            ModelNames = combolist;

            return false;
        }
        /// <summary>
        /// With isDim true, only the four listed models are disabled and other items keep their
        /// state; with false, every item is re-enabled. RaisePropertyChanged re-announces the same
        /// list so the view refreshes item states.
        /// </summary>
        public void DimNIWCboItem(bool isDim)
        {
            int i;
            if (isDim)
            {
                for (i = 0; i < modelNames.Count; i++)
                {
                    if (modelNames[i].Content.ToString().CompareTo("SNS-SF004") == 0 ||
                            modelNames[i].Content.ToString().CompareTo("SNS-SF008") == 0 ||
                            modelNames[i].Content.ToString().CompareTo("SNS-SF016") == 0 ||
                            modelNames[i].Content.ToString().CompareTo("SSM-RS00") == 0)
                        modelNames[i].IsEnabled = false;
                }
            }
            else
            {
                if (modelNames != null)
                {
                    for (i = 0; i < modelNames.Count; i++)
                        modelNames[i].IsEnabled = true;
                }
            }

            RaisePropertyChanged("ModelNames");
        }

        /// <summary>
        /// Returns whether the first model key found under a permitted vendor has the protocol-flag
        /// value. The loop returns at that first key, so later vendors are never checked, and only
        /// the value's presence counts, not its data. Without the ONVIF license only the primary
        /// vendor is searched.
        /// </summary>
        private bool CheckSupportSunapi(string modelType)
        {
            RegistryKey regVendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (regVendorKey == null)
                return false;

            List<string> vendorNames = regVendorKey.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> combolist = new List<ComboBoxItem>();

            foreach (string vendorName in vendorNames)
            {
                if (LicenseHandler.CheckActivation(LICENSE_CAP.LIC_CAP_ONVIF) == false && vendorName != "Quavilor")
                    continue;
                RegistryKey regModelKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + "\\" + vendorName + "\\" + modelType.Replace("Fensafen", "Quavilor"), false);
                if (regModelKey != null)
                {
                    List<string> listValueNames = regModelKey.GetValueNames().Where(e => e.Equals("SUNAPI")).Select(e => e).ToList<string>();
                    if (listValueNames.Count > 0)
                        return true;
                    else
                        return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Unlike CheckSupportSunapi, this reads the flag's data: IsProtocolVisible becomes
        /// Convert.ToBoolean of it. The loop has no break, so a later vendor with the same model
        /// key overrides earlier results; with no flag found, the protocol choice stays hidden.
        /// </summary>
        private void InitializeProtocolType(string modelType)
        {
            IsProtocolVisible = false;

            RegistryKey regVendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (regVendorKey == null)
                return;

            List<string> vendorNames = regVendorKey.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> combolist = new List<ComboBoxItem>();

            foreach (string vendorName in vendorNames)
            {
                if (LicenseHandler.CheckActivation(LICENSE_CAP.LIC_CAP_ONVIF) == false && vendorName != "Quavilor")
                    continue;
                RegistryKey regModelKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + "\\" + vendorName + "\\" + modelType.Replace("Fensafen", "Quavilor"), false);
                if (regModelKey != null)
                {
                    List<string> listValueNames = regModelKey.GetValueNames().Where(e => e.Equals("SUNAPI")).Select(e => e).ToList<string>();
                    if (listValueNames.Count > 0)
                    {
                        IsProtocolVisible = Convert.ToBoolean(regModelKey.GetValue(listValueNames[0]));
                        if (SelectedProtocolIdx == 1)
                        {
                            IsSunapiMediaProtocolVisible = false;
                        }
                        else if (SelectedProtocolIdx == 0)
                        {
                            IsSunapiMediaProtocolVisible = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Server counterpart that matches LstMSVendor by name after swapping the prefix back and
        /// stops at the first match. Here the media-protocol picker is only turned on, never off.
        /// </summary>
        private void InitializeProtocolTypeFromMS(string modelType)
        {
            IsProtocolVisible = false;

            List<string> lstAddressType = new List<string>();

            foreach (CommonLib.MsVendor m in LstMSVendor)
            {
                if (m.DeviceName == modelType.Replace("Fensafen", "Quavilor"))
                {
                    IsProtocolVisible = Convert.ToBoolean(m.SupportSUNAPI);
                    if (IsProtocolVisible && SelectedProtocolIdx == 0)
                    {
                        IsSunapiMediaProtocolVisible = true;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the first permitted vendor that has this model key. Value names equal to one of the
        /// five known labels become AddressTypes in registry order, and each value's data goes into
        /// valueData at the same index. The vendor name is stored on the recorder's NetInfo. If no
        /// vendor has the key, AddressTypes and both value lists keep their earlier contents.
        /// </summary>
        private void InitializeAddressTypesByModelType(string modelType)
        {
            RegistryKey regVendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (regVendorKey == null) 
                return;

            List<string> vendorNames = regVendorKey.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> combolist = new List<ComboBoxItem>();

            foreach(string vendorName in vendorNames)
            {
                if (LicenseHandler.CheckActivation(LICENSE_CAP.LIC_CAP_ONVIF) == false && vendorName != "Quavilor")
                    continue;

                RegistryKey regModelKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + "\\" + vendorName + "\\" + modelType, false);
                if(regModelKey != null)
                {
                    // The property setter raises the notification; the loop below reads the same
                    // list through the field.
                    AddressTypes = regModelKey.GetValueNames().Where(e => e.Equals("IP") || e.Equals("URL") || e.Equals("Quavilor DDNS") || e.Equals("S1 DDNS") || e.Equals("Fensafen DDNS")).Select(e => e).ToList<string>();

                    valueNames.Clear();
                    valueData.Clear();
                    for (int i = 0; i < addressTypes.Count; i++)
                    {
                        valueNames.Add(addressTypes[i]);
                        valueData.Add(regModelKey.GetValue(valueNames[i]).ToString());
                    }

                    ((Recorder)SelectedUnit.BaseUnit).NetInfo.m_strVendorName = vendorName;
                    break;
                }
            }
        }
        
        /// <summary>
        /// Reads "Device ID" from the first permitted vendor's model key that has it: 14 sets
        /// MASTER_SERVICE and any other number sets NONE. The value is unboxed as int, so it must
        /// be stored as a DWORD.
        /// </summary>
        private void InitializeRecorderTypeByModelType(string modelType)
        {
            RegistryKey regVendorKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath, false);
            if (regVendorKey == null)
                return;

            List<string> vendorNames = regVendorKey.GetSubKeyNames().ToList<string>();
            List<ComboBoxItem> combolist = new List<ComboBoxItem>();

            foreach (string vendorName in vendorNames)
            {
                if (LicenseHandler.CheckActivation(LICENSE_CAP.LIC_CAP_ONVIF) == false && vendorName != "Quavilor")
                    continue;

                RegistryKey regModelKey = Registry.LocalMachine.OpenSubKey(regVendorKeyPath + "\\" + vendorName + "\\" + modelType, false);
                if (regModelKey != null && regModelKey.GetValue("Device ID") != null)
                {
                    int selectedDeviceId = (int)regModelKey.GetValue("Device ID");

                    if (selectedDeviceId == 14)
                    {
                        ((CommonLib.Channels.Recorder)SelectedUnit.BaseUnit).RecorderType = RECORDER_TYPE.MASTER_SERVICE;
                    }
                    else
                    {
                        ((CommonLib.Channels.Recorder)SelectedUnit.BaseUnit).RecorderType = RECORDER_TYPE.NONE;
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Clears the value lists first. For the first entry matching the model, it adds a label
        /// for each address field not equal to the empty string, in the fixed order IP, URL and
        /// then the two DDNS fields, with the field text as valueData. No match, or all fields
        /// empty, leaves AddressTypes empty, and no S1 DDNS label comes from this path.
        /// </summary>
        private void InitializeAddressTypesByModelTypeFromMS(string modelType)
        {
            valueNames.Clear();
            valueData.Clear();

            List<string> lstAddressType = new List<string>();

            foreach (CommonLib.MsVendor m in LstMSVendor)
            {
                if (m.DeviceName == modelType.Replace("Fensafen", "Quavilor"))
                {
                    if (m.Ip != "")
                    {
                        lstAddressType.Add("IP");
                        valueNames.Add("IP");
                        valueData.Add(m.Ip);
                    }

                    if (m.Url != "")
                    {
                        lstAddressType.Add("URL");
                        valueNames.Add("URL");
                        valueData.Add(m.Url);
                    }

                    if (m.QuavilorDdns != "")
                    {
                        lstAddressType.Add("Quavilor DDNS");
                        valueNames.Add("Quavilor DDNS");
                        valueData.Add(m.QuavilorDdns);
                    }
                    if (m.IpolisDdns != "")
                    {
                        lstAddressType.Add("Fensafen DDNS");
                        valueNames.Add("Fensafen DDNS");
                        valueData.Add(m.IpolisDdns);
                    }

                    ((Recorder)SelectedUnit.BaseUnit).NetInfo.m_strVendorName = m.VendorName;
                    break;
                }
            }
            AddressTypes = lstAddressType;
        }

        /// <summary>
        /// Sets visibility from the chosen label and from markers in valueData at
        /// SelectedAddressTypeIdx, each written as a name followed by a value that ends at ')'. For
        /// a new device the parsed numbers become the HTTP and device port defaults. valueData must
        /// have an entry at that index.
        /// </summary>
        private void SetControls()
        {
            IsIPVisible = false;
            IsURLVisible = false;
            IsDDNSIDVisible = false;
            IsMACVisible = false;
            IsDevicePortVisible = false;
            IsHttpPortTextBlockVisible = false;
            IsHttpPortVisible = false;
            IsSpinHttpPortVisible = false;

            // The ONVIF case falls into default, so any label other than IP, URL or the DDNS-ID
            // one shows the MAC field; later marker checks can still hide it.
            switch (SelectedAddressType)
            {
                case "IP":
                    IsIPVisible = true;
                    break;
                case "URL":
                    IsURLVisible = true;
                    break;
                case "Fensafen DDNS":
                    IsDDNSIDVisible = true;
                    break;
                case "ONVIF":
                default:
                    IsMACVisible = true;
                    break;
            }

            int idx = 0, endPos = 0;
            
            // Http Port
            idx = valueData[SelectedAddressTypeIdx].IndexOf("HTTP PORT");
            // The value starts 10 characters after the marker, one past the 9-character "HTTP
            // PORT". For "HTTP PORT(8080)" at index 0, the ')' is at 14 and Substring(10, 4)
            // yields "8080".
            if (idx != -1)
            {
                IsHttpPortTextBlockVisible = true;
                IsHttpPortVisible = true;
                endPos = valueData[SelectedAddressTypeIdx].IndexOf(')', idx);

                if(IsModifyPage==false)
                    ((DeviceModel)SelectedUnit).HTTPPort = valueData[SelectedAddressTypeIdx].Substring(idx + 10, endPos - idx - 10);
            }
            else
            {
                // Checked only when "HTTP PORT" is absent; "HTTP SPIN PORT" does not contain that
                // text. Offset 15 skips the 14-character marker plus one. The value goes through
                // SpinHTTPortValue, so the device port is rederived even for an existing device; a
                // stored 80, for example, resets the device port to 60001.
                idx = valueData[SelectedAddressTypeIdx].IndexOf("HTTP SPIN PORT");
                if (idx != -1)
                {
                    IsHttpPortTextBlockVisible = true;
                    IsHttpPortVisible = false;
                    IsSpinHttpPortVisible = true;
                    endPos = valueData[SelectedAddressTypeIdx].IndexOf(')', idx);
                    if (IsModifyPage == true)
                        SpinHTTPortValue = Convert.ToInt32(((DeviceModel)SelectedUnit).HTTPPort);
                    else
                        SpinHTTPortValue = Convert.ToInt32(valueData[SelectedAddressTypeIdx].Substring(idx + 15, endPos - idx - 15));
                }
                else
                {
                    IsHttpPortTextBlockVisible = false;
                    IsHttpPortVisible = false;
                    IsSpinHttpPortVisible = false;
                }
            }
            // This marker contains "DEVICE PORT", so it must be tested first. Offset 20 is its 19
            // characters plus one, and the field stays visible but read-only.
            idx = valueData[SelectedAddressTypeIdx].IndexOf("DISABLE DEVICE PORT");
            if (idx != -1)
            {
                IsDevicePortEnabled = false;
                IsDevicePortVisible = true;
                endPos = valueData[SelectedAddressTypeIdx].IndexOf(')', idx);
                if (IsModifyPage == false)
                    ((DeviceModel)SelectedUnit).DevicePort = valueData[SelectedAddressTypeIdx].Substring(idx + 20, endPos - idx - 20);
            }
            else
            {
                IsDevicePortEnabled = true;
                IsDevicePortVisible = true;
                idx = valueData[SelectedAddressTypeIdx].IndexOf("DEVICE PORT");
                // When the protocol choice is shown and index 0 is selected, the device port is
                // hidden whatever the marker says, and no default is parsed. Offset 12 skips the
                // 11-character "DEVICE PORT" plus one.
                if (IsProtocolVisible && SelectedProtocolIdx==0)
                {
                    IsDevicePortVisible = false;
                }
                else if (idx != -1)
                {
                    IsDevicePortVisible = true;
                    endPos = valueData[SelectedAddressTypeIdx].IndexOf(')', idx);
                    if (IsModifyPage == false)
                        ((DeviceModel)SelectedUnit).DevicePort = valueData[SelectedAddressTypeIdx].Substring(idx + 12, endPos - idx - 12);
                }
                else
                {
                    IsDevicePortVisible = false;
                }
            }

            // "DISABLE MAC" contains "MAC", so it is tested first. When neither marker is present
            // the MAC field is hidden, overriding the switch above.
            idx = valueData[SelectedAddressTypeIdx].IndexOf("DISABLE MAC");
            if (idx != -1)
            {
                endPos = valueData[SelectedAddressTypeIdx].IndexOf(')', idx);
                IsMACVisible = false;
                IsMACEnabled = false;
            }
            else
            {
                idx = valueData[SelectedAddressTypeIdx].IndexOf("MAC");
                if (idx != -1)
                {
                    IsMACVisible = true;
                    IsMACEnabled = true;
                }
                else
                    IsMACVisible = false;
            }

            // For an existing IP or URL device, HTTP port visibility comes from ShowHttpPort
            // instead of the markers.
            if (IsModifyPage == true)
            {
                var device = SelectedUnit.BaseUnit as Recorder;
                if (device != null)
                {
                    if (SelectedAddressType == "IP" || SelectedAddressType == "URL")
                    {
                        var show = ShowHttpPort(device);
                        IsHttpPortVisible = show;
                        IsHttpPortTextBlockVisible = show;
                    }
                }
            }
        }

        /// <summary>
        /// Runs after SetControls for an existing device. It makes the IP or URL field match the
        /// label and shows the MAC field whatever the markers said; other labels leave the IP and
        /// URL visibility from SetControls.
        /// </summary>
        private void InitControlsForModifyPage()
        {
            if (IsModifyPage == true)
            {
                if (SelectedAddressType == "IP")
                {
                    IsIPVisible = true;
                    IsURLVisible= false;
                }
                else if (SelectedAddressType == "URL")
                {
                    IsIPVisible = false;
                    IsURLVisible = true;
                }

                IsMACVisible = true;
            }
        }

        /// <summary>
        /// Opens the model-type key under the primary vendor. It falls back to a second vendor key
        /// only when the configuration manager reports that vendor as supported, and shows the port
        /// when neither key exists. Otherwise the port is hidden when "Setup Type" contains any of
        /// the three listed substrings, or the model name contains SHR or SSM-RS.
        /// </summary>
        private bool ShowHttpPort(Recorder Device_Info)
        {
            string regSubKeyPath = "SOFTWARE\\Quavilor\\Velnelor\\TSM-2100\\XNS\\Vendor\\Quavilor\\" + Device_Info.NetInfo.m_strModelType;

            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regSubKeyPath, false);
            if (regKey == null)
            {
                if (configMan.GetSupportVendor("Sanyo") == true)
                {
                    regSubKeyPath = "SOFTWARE\\Quavilor\\Velnelor\\TSM-2100\\XNS\\Vendor\\Sanyo\\" + Device_Info.NetInfo.m_strModelType;
                    regKey = Registry.LocalMachine.OpenSubKey(regSubKeyPath, false);
                    if (regKey == null)
                        return true;
                }
                else
                    return true;
            }

            string[] keyValueName = regKey.GetValueNames();
            string regSetupType = "";
            for (int idx = 0; idx < keyValueName.Length; idx++)
            {
                if (keyValueName[idx] == "Setup Type")
                    regSetupType = regKey.GetValue(keyValueName[idx]).ToString();
            }
            regKey.Close();

            int shrIdx = Device_Info.NetInfo.m_strModelName.IndexOf("SHR");
            int rsIdx = Device_Info.NetInfo.m_strModelName.IndexOf("SSM-RS");
            if (regSetupType.Contains("HTTP") || regSetupType.Contains("Detroit") || regSetupType.Contains("WebGate") || shrIdx != -1 || rsIdx != -1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// DeviceConnectTimer Tick Event Handler
        /// </summary>
        private void ElapseTimeLimitForDeviceConnectRequest(object o, ElapsedEventArgs e)
        {
            // Stopping keeps the timer, whose AutoReset defaults to true, from firing again every
            // 45 seconds. Clearing IsDoLoading lets the commands run again; this handler runs on a
            // timer thread, so the property change is raised off the UI thread.
            m_DeviceConnectTimer.Stop();
            IsDoLoading = false;
        }
        #region 
        /// <summary>
        /// Each read returns a new RelayCommand wrapping the same handler.
        /// </summary>
        public RelayCommand ReqConnectDeviceCommand
        {
            get { return new RelayCommand(ReqConnectDeviceExecute); }
        }

        /// <summary>
        /// Does nothing while a request is loading or when the UID is unknown to the configuration
        /// manager. Otherwise it starts the timeout, raises both loading indicators, clears Disable
        /// and isDiscard, and sends a state request on the media-server or recorder channel, chosen
        /// by the parent type.
        /// </summary>
        private void ReqConnectDeviceExecute()
        {
            if (IsDoLoading)
                return;

            BaseUnit unit = configMan.GetUnitWithUID(SelectedUnit.UID);
            if (unit != null)
            {
                m_DeviceConnectTimer.Start();
                IsDoLoading = true;
                messenger.DoLoading(true);
                if (IsParentMediaServer)
                {
                    ((Camera)unit).Disable = false;
                    DeviceRegistrationViewModel.Instance.isDiscard = false;
                    configMan.RequestCall(REQ_TYPE.CONFIG_MED_CAMERA_STATE, SUB_REQ_TYPE.MEDIA_SERVER, new List<CommonLib.BaseObj> { unit });
                }
                else
                {
                    ((Recorder)unit).Disable = false;
                    DeviceRegistrationViewModel.Instance.isDiscard = false;
                    configMan.RequestCall(REQ_TYPE.CONFIG_REC_CAMERA_STATE, SUB_REQ_TYPE.RECORDER, new List<CommonLib.BaseObj> { unit });
                }
            }
        }
        #endregion
        #region
        public RelayCommand ReqDisConnectDeviceCommand
        {
            get { return new RelayCommand(ReqDisConnectDeviceExecute); }
        }

        /// <summary>
        /// Mirrors the connect command but sets Disable and sends the disable request; unlike
        /// connect, it leaves isDiscard unchanged.
        /// </summary>
        private void ReqDisConnectDeviceExecute()
        {
            if (IsDoLoading)
                return;

            BaseUnit unit = configMan.GetUnitWithUID(SelectedUnit.UID);
            if (unit != null)
            {
                m_DeviceConnectTimer.Start();
                IsDoLoading = true;
                messenger.DoLoading(true);
                if (IsParentMediaServer)
                {
                    ((Camera)unit).Disable = true;
                    configMan.RequestCall(REQ_TYPE.CONFIG_MED_CAMERA_DISABLE, SUB_REQ_TYPE.MEDIA_SERVER, new List<CommonLib.BaseObj> { unit });
                }
                else
                {
                    ((Recorder)unit).Disable = true;
                    configMan.RequestCall(REQ_TYPE.CONFIG_REC_CAMERA_DISABLE, SUB_REQ_TYPE.RECORDER, new List<CommonLib.BaseObj> { unit });
                }
            }
        }
        #endregion

        public RelayCommand ReqCheckMultiPasswordCommand
        {
            get { return new RelayCommand(ReqCheckMultiPasswordExecute); }
        }

        /// <summary>
        /// Sends the device UID with exactly three entries, one per additional password. Each entry
        /// is the EncryptPW result as hyphen-separated hex from BitConverter.ToString, so bytes
        /// 0x0A and 0xFF give "0A-FF". An empty or null second or third password becomes an empty
        /// string instead; the first is always encrypted.
        /// </summary>
        private void ReqCheckMultiPasswordExecute()
        {
            MultiPasswordInfo info = new MultiPasswordInfo();
            info.Uuid = ((DeviceModel)SelectedUnit).UID;

            StrongPW pw = new StrongPW();
            byte[] tempPW1 = pw.EncryptPW(Password1);
            byte[] tempPW2 = pw.EncryptPW(Password2);
            byte[] tempPW3 = pw.EncryptPW(Password3);
            info.AdditionalPasswordList.Add(BitConverter.ToString(tempPW1));
            if (Password2 == null || Password2 == "") info.AdditionalPasswordList.Add("");
            else info.AdditionalPasswordList.Add(BitConverter.ToString(tempPW2));
            if (Password3 == null || Password3 == "") info.AdditionalPasswordList.Add("");
            else info.AdditionalPasswordList.Add(BitConverter.ToString(tempPW3));

            configMan.RequestCall(REQ_TYPE.CONFIG_CAMERA_MULTIPASSWORD_CHECK, SUB_REQ_TYPE.ALL, new List<BaseObj> { info });
        }
    }
}
