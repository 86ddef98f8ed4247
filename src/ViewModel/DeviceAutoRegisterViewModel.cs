/*
 * Discovers recorders or cameras on the network for the unit chosen in SelectedMG, lists them in
 * Devices and registers the user's selection one device at a time. A scan request goes out through
 * configMan, and each "DeviceAutoScan" message is merged into Devices on the UI dispatcher and
 * marked if already registered. Registration moves selected rows into the ConnectDevices queue.
 * ReqRegisterDevice sends the head of the queue and starts a 120 s timer. OnResponse or the
 * timer's Elapsed handler then updates that row's status and sends the next entry, until the queue
 * is empty and the register button is re-enabled. StartService must run first so that the
 * messenger handlers are registered and the license flags are read.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

using ConfigurationManager.Model;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Infrastructure.Localization;

using XmlLib.Schema;

using CommonLib;

using Timer = System.Timers.Timer;
using Dispatcher = System.Windows.Threading.Dispatcher;
using Language = CommonLib.Language;
using System.Net.NetworkInformation;
using System.Media;
using System.Security.Cryptography;
using CommonLib.Channels;
using CommonLib.LPR;
using ConfigurationManager.View;
using CommonLib.Control;

using Microsoft.Win32;
using Microsoft.Practices.Unity;
using LogLib;
using XmlLib;
namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// Shared view model exposed through Instance. The MS flag switches the whole flow between
    /// Camera units registered with ADD_DEVICE_CAMERA and Recorder units registered with
    /// NET_DEVICE_LOGIN.
    /// </summary>
    public class DeviceAutoRegisterViewModel : ObservableObject
    {
        #region Field

        /*
         * When the server sends a connection request to the device, 
         * the device should be registered within 120 seconds. 
         */
        private const int DEV_CONNECT_LIMIT = 120000; 

        private readonly IConfigurationMan configMan;

        private readonly IMessengerService messenger;

        private readonly IDialogService dialog;

        /// <summary>
        /// Captured in the constructor, so Instance must first be read on the UI thread. Scan
        /// merging and the duplicate-login prompt are marshalled through this dispatcher.
        /// </summary>
        private readonly Dispatcher mainThreadDispatcher;

        /// <summary>
        /// Armed in ReqRegisterDevice for each sent device and stopped by OnResponse when the
        /// matching reply arrives. If no reply arrives within DEV_CONNECT_LIMIT,
        /// ElapseTimeLimitForDeviceConnectRequest marks the row as not responding and moves the
        /// queue on. Each handler stops the timer explicitly because a System.Timers.Timer repeats
        /// by default.
        /// </summary>
        public System.Timers.Timer m_DeviceConnectTimer;


        /// <summary>
        /// Identify the single device whose registration is in flight. OnResponse and the timeout
        /// handler compare replies and rows against these values: by IP alone in ONVIF mode, and
        /// otherwise by MAC, with IP and model also checked on timeout.
        /// </summary>
        private string connectDeviceMac;
        private string connectDeviceIP;
        private string connectDeviceModelName;

        /// <summary>
        /// Lazily created singleton. Instance has no locking, so the first access should come from
        /// a single thread.
        /// </summary>
        private static DeviceAutoRegisterViewModel instance;

        private DeviceManualRegisterViewModel deviceManualRegisterViewModel;
        #endregion Field

        #region CTOR

        public static DeviceAutoRegisterViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new DeviceAutoRegisterViewModel();
                return instance;
            }
        }

        public DeviceManualRegisterViewModel DeviceManualRegisterViewModel
        {
            get { return deviceManualRegisterViewModel; }
            set
            {
                deviceManualRegisterViewModel = value;
                RaisePropertyChanged("DeviceManualRegisterViewModel");
            }
        }

        /// <summary>
        /// Read from the license handler in StartService. IsExternalDeviceLicense limits which
        /// vendor names OnDeviceAutoScan accepts; IsSILicense is only assigned in this class.
        /// </summary>
        private bool IsExternalDeviceLicense = false;
        private bool IsSILicense = false;

        private bool isInProgressDevOption = false;

        #endregion CTOR

        #region Private

        /// <summary>
        /// Rows shown in the scan grid, filled either by network scan results or by a loaded
        /// NIV/SMV database. Each row carries the translated status text and the language keys used
        /// to rebuild it.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> devices
            = new ObservableCollection<DeviceIpScanModel>();
        /// <summary>
        /// Flattened copies of every device under every top unit, rebuilt by the Units setter.
        /// GetFreeNIWCnt counts entries here, and successful non-MS registrations are appended.
        /// </summary>
        private ObservableCollection<DeviceModel> allRegisteredDevices
            = new ObservableCollection<DeviceModel>();

        private ObservableCollection<EnhancedTreeViewItem> units;
        private UnitModel selectedMG;
        /// <summary>
        /// Devices already registered under SelectedMG. SetStatus(devInfo) compares scanned rows
        /// against this list to mark them as registered.
        /// </summary>
        private ObservableCollection<UnitModel> registeredDevices
            = new ObservableCollection<UnitModel>();

        /// <summary>
        /// FIFO queue of pending registrations. ReqRegisterDevice and ReqRegisterVirtualDevice
        /// always consume index 0, and OnResponse or the timeout handler sends the next entry while
        /// Count is above zero.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> connectDevices
            = new ObservableCollection<DeviceIpScanModel>();

        /// <summary>
        /// When true, scans and registrations target Camera units under a child of a top unit; when
        /// false, they target Recorder units directly under a top unit.
        /// </summary>
        private bool isMS = false;
        /// <summary>
        /// 0 means matching by MAC and model; 1 means ONVIF, matching by IP address only. This rule
        /// is used in SetDevceStatus, OnDeviceAutoScan and SetStatus.
        /// </summary>
        private int selectedVendorIndex = 0;
        /// <summary>
        /// A bool despite its name. When true, AutoScanExecute asks for a specific device ID, and
        /// scan merging prefers the DEVICE_PROTOCOL_TYPE.SUNAPI protocol type over ONVIF.
        /// </summary>
        private bool selectedProtocolIndex = false;
        private string inputID;
        private string inputPW;
        protected bool isSunapiMediaProtocolVisible = false;
        private int selectedSunapiMediaProtocolIdx = 0;

        private IPInstallViewModel ipInstallViewModel;

        /// <summary>
        /// Path of the database picked in PopNIVSMVDBPathExecute. OnResponse opens it again after
        /// each successful registration to apply stored unit names.
        /// </summary>
        private string NivSmvFileName = "";

        /// <summary>
        /// Owned copy of the grid's multi-selection. The DataGridSelectedItems setter refills it,
        /// and RegisterDeviceExecute queues its rows.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> dataGridSelectedItems;

        private bool isIPInstall = false;

        private DeviceIpScanModel selectedDeviceIpScanInfo;

        private bool isEnabledRegisterBtn = true;
        private bool isEnabledIPInstallBtn;
        private bool isEnabledManualRegisterBtn = true;

        private bool isNIVDB = false;

        /// <summary>
        /// Parameters for virtual devices, parsed in RegisterDeviceExecute from the ID and password
        /// boxes. port is advanced by 6 for every virtual device sent, so it always holds the next
        /// port to use.
        /// </summary>
        private string modelName;
        private string ipAddr;
        private int port = 0;
        private int port2 = 0;

        /// <summary>
        /// Resolves the services from the Unity container and sets up the connect timer. No
        /// messenger handlers are registered here; StartService does that.
        /// </summary>
        private DeviceAutoRegisterViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            dataGridSelectedItems = new ObservableCollection<DeviceIpScanModel>();
            this.m_DeviceConnectTimer = new Timer();
            this.m_DeviceConnectTimer.Interval = DEV_CONNECT_LIMIT;
            this.m_DeviceConnectTimer.Elapsed += new System.Timers.ElapsedEventHandler(ElapseTimeLimitForDeviceConnectRequest);

            // Set true here, but StartService sets it back to false, so a started service always
            // begins with the protocol option off.
            selectedProtocolIndex = true;
        }

        /// <summary>
        /// Registers the four message handlers, resets the vendor to index 0, which clears Devices
        /// and triggers a scan through the setter, and reads the license state. The protocol flag
        /// is written to the field directly and announced separately, so this step does not start a
        /// second scan.
        /// </summary>
        public void StartService()
        {
            messenger.Messenger.Register<Message>(
                "DeviceAutoScan",
                OnDeviceAutoScan);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse); 
            messenger.Messenger.Register<Message>("EvtDeviceIPInstall", EvtDeviceIPInstall);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);

            SelectedVendorIndex = 0;
            selectedProtocolIndex = false;
            RaisePropertyChanged("SelectedProtocolIndex");    
            // Evaluated once per StartService call, so license changes apply only after the
            // service is restarted.
            IsExternalDeviceLicense = LicenseHandler.CheckActivation(LICENSE_CAP.SSM);
            IsSILicense = LicenseHandler.GetLicenseFeatureID() == LICENSE_FEATURE_ID.SS;
        }

        /// <summary>
        /// Deregisters every handler this instance registered, stops any pending connect timeout,
        /// and stops the manual-registration view model if one was opened.
        /// </summary>
        public void StopService()
        {
            messenger.Messenger.DeRegister(this);

            m_DeviceConnectTimer.Stop();

            if(this.DeviceManualRegisterViewModel != null)
                this.DeviceManualRegisterViewModel.StopService();
        }

        /// <summary>
        /// Besides notifying the view, every assignment is forwarded to the messenger service, so
        /// other views learn when a registration is in progress.
        /// </summary>
        public bool IsInProgressDevOption
        {
            get { return isInProgressDevOption; }
            set
            {
                isInProgressDevOption = value;
                messenger.EvtIsInProgressDevOption(value);
                RaisePropertyChanged("IsInProgressDevOption");
            }
        }

        /// <summary>
        /// Assigning a new tree also rebuilds AllRegisteredDevices from the children of every
        /// top-level unit. Each child is deep-copied through Copy&lt;BaseObj&gt;, so later edits to
        /// the tree do not reach these models.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Units
        {
            get { return units; }
            set
            {
                units = value;
                RaisePropertyChanged("Units");

                AllRegisteredDevices.Clear();
                foreach (UnitModel gateway in units)
                {
                    foreach (UnitModel camera in gateway.Children)
                    {
                        DeviceModel device = new DeviceModel((BaseUnit)camera.Unit.Copy<BaseObj>());
                        AllRegisteredDevices.Add(device);
                    }
                }
            }
        }

        /// <summary>
        /// Changing the target unit rebuilds RegisteredDevices for it and then starts a new network
        /// scan without the 1 s wait.
        /// </summary>
        public UnitModel SelectedMG
        {
            get { return selectedMG; }
            set
            {
                selectedMG = value;
                RaisePropertyChanged("SelectedMG");
                RegisteredDevices.Clear();

                // In MS mode the selected unit is looked up one level down, among the children of
                // each top unit, and only its Camera children are listed.
                if (IsMS)
                {
                    foreach (UnitModel unit in units)
                    {
                        foreach (UnitModel mediaServer in unit.Children)
                        {
                            if (mediaServer.UID == selectedMG.UID)
                            {
                                foreach (UnitModel camera in mediaServer.Children)
                                {
                                    if (camera.BaseUnit is Camera)
                                    {
                                        CameraModel co = new CameraModel(camera.BaseUnit);
                                        RegisteredDevices.Add(co);
                                        LogManager.OutputDebugString(
                                            4, this, ((Camera)camera.BaseUnit).NetInfo.m_strModelName);
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Otherwise the selected unit is a top unit. Only children whose runtime type
                    // is exactly Recorder are kept, so subclasses of Recorder are skipped.
                    foreach (UnitModel unit in units)
                    {
                        if (unit.UID == selectedMG.UID)
                        {
                            foreach (UnitModel camera in unit.Children)
                            {

                                if (camera.Unit.GetType() == typeof(Recorder))
                                {
                                    DeviceModel co = new DeviceModel((BaseUnit)camera.Unit.Copy<BaseObj>());
                                    RegisteredDevices.Add(co);
                                    LogManager.OutputDebugString(
                                        4, this, ((Recorder)camera.Unit).NetInfo.m_strModelName);
                                }
                            }
                        }
                    }
                }

                // AutoScanExecute reads SelectedMG.UID, so this rescan uses the unit that was just
                // assigned.
                AutoScanExecute(false);
            }
        }

        

        public bool IsMS
        {
            get { return isMS; }
            set
            {
                isMS = value;
                RaisePropertyChanged("IsMS");
                RaisePropertyChanged("IsVisibleVendor");
            }
        }

        /// <summary>
        /// The vendor selector is shown only in MS mode, and then only when the currently selected
        /// registration unit's recorder model type differs from the one excluded model type. In MS
        /// mode the selected unit's Unit is cast to Recorder here.
        /// </summary>
        public bool IsVisibleVendor
        {
            get
            {
                if (isMS == false) return false;

                return ((Recorder)DeviceRegistrationViewModel.Instance.SelectedUnit.Unit).NetInfo.m_strModelType != "SSM-RS00"; 
            }
        }



        public ObservableCollection<DeviceIpScanModel> Devices
        {
            get { return devices; }
            set
            {
                devices = value;
                RaisePropertyChanged("Devices");
            }
        }

        public ObservableCollection<DeviceModel> AllRegisteredDevices
        {
            get
            {
                return allRegisteredDevices;
            }
            set
            {
                allRegisteredDevices = value;
                RaisePropertyChanged("AllRegisteredDevices");
            }
        }

        public ObservableCollection<UnitModel> RegisteredDevices
        {
            get { return registeredDevices; }
            set
            {
                registeredDevices = value;
                RaisePropertyChanged("RegisteredDevices");
            }
        }

        public ObservableCollection<DeviceIpScanModel> ConnectDevices
        {
            get { return connectDevices; }
            set
            {
                connectDevices = value;
                RaisePropertyChanged("ConnectDevices");
            }
        }

        /// <summary>
        /// Switching vendors empties the list and rescans, because rows from the other vendor are
        /// matched by different keys. IsONVIF depends on this value, so it is re-announced as well.
        /// </summary>
        public int SelectedVendorIndex
        {
            get
            {
                return selectedVendorIndex;
            }
            set
            {
                Devices.Clear();     
                selectedVendorIndex = value;
                RaisePropertyChanged("IsONVIF");
                RaisePropertyChanged("SelectedVendorIndex");
                AutoScanExecute(false);
            }
        }

        /// <summary>
        /// Changing the protocol empties the list, rescans with the new device ID choice, and hides
        /// the media-protocol selector.
        /// </summary>
        public bool SelectedProtocolIndex
        {
            get
            {
                return selectedProtocolIndex;
            }
            set
            {
                selectedProtocolIndex = value;
                RaisePropertyChanged("SelectedProtocolIndex");

                Devices.Clear();
                AutoScanExecute(false);

                IsSunapiMediaProtocolVisible = false;
            }
        }

        /// <summary>
        /// True only when the vendor selector is visible and ONVIF (index 1) is chosen. In non-MS
        /// mode IsVisibleVendor is false, so this is always false there.
        /// </summary>
        public bool IsONVIF
        {
            get
            {
                return IsVisibleVendor && SelectedVendorIndex == 1;
            }
        }

        public string InputID
        {
            get { return inputID; }
            set
            {
                inputID = value;
                RaisePropertyChanged("InputID");
            }
        }

        public string Password
        {
            get { return inputPW; }
            set
            {
                inputPW = value;
                RaisePropertyChanged("Password");
            }
        }

        public bool IsSunapiMediaProtocolVisible
        {
            get { return isSunapiMediaProtocolVisible; }
            set
            {
                isSunapiMediaProtocolVisible = value;
                RaisePropertyChanged("IsSunapiMediaProtocolVisible");
            }
        }

        public int SelectedSunapiMediaProtocolIdx
        {
            get { return selectedSunapiMediaProtocolIdx; }
            set
            {
                selectedSunapiMediaProtocolIdx = value;
                RaisePropertyChanged("SelectedSunapiMediaProtocolIdx");
            }
        }

        /// <summary>
        /// The IP-install button's enabled state also depends on this flag, so both properties are
        /// announced.
        /// </summary>
        public bool IsEnabledRegisterBtn
        {
            get { return isEnabledRegisterBtn; }
            set
            {
                isEnabledRegisterBtn = value;
                RaisePropertyChanged("IsEnabledRegisterBtn");
                RaisePropertyChanged("IsEnabledIPInstallBtn");
            }
        }

        /// <summary>
        /// Decides whether the ID box is used for the current selection. Example: with no rows
        /// selected it returns true. With two selected rows whose models are both in the listed set
        /// and no LICENSE_FEATURE_ID.SS license, it returns false. A single selected model outside
        /// the set makes it true.
        /// </summary>
        public bool IsIDEnabled
        {
            get
            {
                bool result = false;

                if (dataGridSelectedItems.Count == 0) 
                    return true;

                foreach (DeviceIpScanModel devModel in dataGridSelectedItems)
                {
                    if (devModel.ModelName != "SSM-RS00" &&
                        devModel.ModelName != "SSM-RS10" &&
                        devModel.ModelName != "SSM-RS20" &&
                        devModel.ModelName != "SSM-RS30")
                        result = true;
                } 

                if (LicenseHandler.GetLicenseFeatureID() == LICENSE_FEATURE_ID.SS)
                    result = true;
                
                // Reading this getter has a side effect: when the ID box is disabled, any ID the
                // user typed is cleared.
                if (result == false) InputID = "";

                return result;
            }
        }

        public IPInstallViewModel IPInstallViewModel
        {
            get { return ipInstallViewModel; }
            set
            {
                ipInstallViewModel = value;
                RaisePropertyChanged("IPInstallViewModel");
            }
        }

        /// <summary>
        /// Typed as object so the view can bind the grid's SelectedItems IList. The items are
        /// copied into the owned collection instead of keeping the view's list.
        /// </summary>
        public object DataGridSelectedItems
        {
            get { return dataGridSelectedItems; }
            set
            {
                dataGridSelectedItems.Clear();
                IList selectedItems = (IList)value;
                foreach (DeviceIpScanModel selectItem in selectedItems)
                {
                    dataGridSelectedItems.Add(selectItem);
                }

                // Selecting more than one row disables IP install. A single selection does not
                // re-enable it here; the SelectedDeviceIpScanInfo setter sets it from the row.
                if (selectedItems.Count > 1)
                    IsEnabledIPInstallBtn = false;

                RaisePropertyChanged("IsIDEnabled");
            }
        }

        /// <summary>
        /// While true, the manual-register button is disabled, and RegisterDeviceExecute returns
        /// without doing anything.
        /// </summary>
        public bool IsIPInstall
        {
            get { return isIPInstall; }
            set
            {
                isIPInstall = value;
                IsEnabledManualRegisterBtn = !value;
                RaisePropertyChanged("IsIPInstall");
            }
        }

        /// <summary>
        /// Tracks the focused grid row and resets the media-protocol choice to index 0 for every
        /// new row.
        /// </summary>
        public DeviceIpScanModel SelectedDeviceIpScanInfo
        {
            get { return selectedDeviceIpScanInfo; }
            set
            {
                // A null selection is ignored, so the previous row stays current when the grid
                // clears its selection.
                if (value == null) return;

                selectedDeviceIpScanInfo = value;
                RaisePropertyChanged("SelectedDeviceIpScanInfo");

                // Whether IP install is offered comes from the scanned control object behind the
                // row, not from the model.
                IsEnabledIPInstallBtn = ((DeviceIpScan)SelectedDeviceIpScanInfo.Control).m_bIpInstall;

                IsSunapiMediaProtocolVisible = false;
                SelectedSunapiMediaProtocolIdx = 0;
            }
        }

        /// <summary>
        /// Reads as the stored flag ANDed with IsEnabledRegisterBtn, so IP install is unavailable
        /// while a registration is running.
        /// </summary>
        public bool IsEnabledIPInstallBtn
        {
            get { return isEnabledIPInstallBtn && IsEnabledRegisterBtn; }
            set
            {
                isEnabledIPInstallBtn = value;
                RaisePropertyChanged("IsEnabledIPInstallBtn");
            }
        }

        public bool IsEnabledManualRegisterBtn
        {
            get { return isEnabledManualRegisterBtn; }
            set
            {
                isEnabledManualRegisterBtn = value;
                RaisePropertyChanged("IsEnabledManualRegisterBtn");
            }
        }

        /// <summary>
        /// Entering or leaving database mode empties the list. While this is true, OnDeviceAutoScan
        /// discards scan results, so only rows loaded from the database appear.
        /// </summary>
        public bool IsNIVDB
        {
            get { return isNIVDB; }
            set
            {
                devices.Clear();
                isNIVDB = value;
                RaisePropertyChanged("IsNIVDB");
            }
        }

        /// <summary>
        /// Derived only from the configuration value, where any nonzero value enables loading. The
        /// setter stores nothing and only re-announces the property.
        /// </summary>
        public bool CanLoadNIVDB
        {
            get { return INI_VALUE.CONFIG_CAN_LOAD_NIV_SMV_DB == 0 ? false : true; }
            set
            {
                
                RaisePropertyChanged("CanLoadNIVDB");
            }
        }

        public string NIVSMVFileName
        {
            get { return NivSmvFileName; }
            set
            {
                NivSmvFileName = value;
                RaisePropertyChanged("NIVSMVFileName");
            }
        }

        #endregion Private

        #region Public
        /// <summary>
        /// Resets the scan list and clears the credential inputs.
        /// </summary>
        public void InitDeviceInfo()
        {
            Devices.Clear();
            InputID = "";
            Password = "";
        }
        #endregion

        #region Service
        /// <summary>
        /// Handles a registration reply. It stops the timeout when the reply is for the in-flight
        /// device, writes the row status, adds the unit to the registered lists on success,
        /// optionally applies database names, and then sends the next queued device or re-enables
        /// the buttons.
        /// </summary>
        private void OnResponse(Message message)
        {
            RequestObj resObj = (RequestObj)message.Payload;
            // Modify-device replies, including those sent by the database step below, are skipped,
            // so only add and login results reach the registration logic.
            if (REQ_TYPE.MOD_DEVICE == resObj.m_nCommand)
                return;

            // The in-flight device is matched by IP in ONVIF mode and by MAC otherwise. A reply
            // for another device leaves the timer running. Replies whose first item is neither a
            // Recorder nor a Camera end here.
            if (resObj.m_lstData[0].GetType() == typeof(Recorder))
            {
                if( IsONVIF)
                {
                    if (connectDeviceIP == ((Recorder)resObj.m_lstData[0]).NetInfo.GetAddress(ADDRESS_TYPE.IP))
                        m_DeviceConnectTimer.Stop();
                }
                else
                {
                    if (connectDeviceMac == ((Recorder)resObj.m_lstData[0]).NetInfo.m_strMacAddress)
                        m_DeviceConnectTimer.Stop();
                }
            }
            else if (resObj.m_lstData[0] is Camera)
            {
                if (IsONVIF)
                {
                    if (connectDeviceIP == ((Camera)resObj.m_lstData[0]).NetInfo.GetAddress(ADDRESS_TYPE.IP))
                        m_DeviceConnectTimer.Stop();
                }
                else
                {
                    if (connectDeviceMac == ((Camera)resObj.m_lstData[0]).NetInfo.m_strMacAddress)
                        m_DeviceConnectTimer.Stop();
                }
            }
            else
                return;

            // Returns 1 only when the user accepted the in-use prompt and a forced login was sent.
            // In that case the queue is not advanced below, and the reply to the forced login
            // continues the flow.
            int result = SetDevceStatus(resObj);

            // RES_CODE.NONE means the device was added. The non-MS path also records it in
            // AllRegisteredDevices and drops any listed-model entries from the queue before
            // refreshing the row statuses.
            if (resObj.m_nResCode == RES_CODE.NONE)
            {
                if (isMS == true)
                {
                    CameraModel cModel = new CameraModel((BaseUnit)resObj.m_lstData[0]);
                    RegisteredDevices.Add(cModel);              
                    SetStatus();
                }
                else
                {
                    DeviceModel cModel = new DeviceModel((BaseUnit)resObj.m_lstData[0]);
                    RegisteredDevices.Add(cModel);
                    AllRegisteredDevices.Add(cModel);
                    DimNIWRow();
                    SetStatus();
                }

                // NIV/SMV DB 이용 설정이 활성화일 경우
                if (IsNIVDB)
                {
                    // Renames the new units from the database file. Only when UpdateUnitName
                    // reports a change is a MOD_DEVICE request sent per unit, with the subcommand
                    // chosen by the unit's type and NONE for other types.
                    using (MigrateDB migrateDB = new MigrateDB(NIVSMVFileName, INI_VALUE.CONFIG_CAN_LOAD_NIV_SMV_DB))
                    {
                        if (migrateDB.UpdateUnitName(ref resObj.m_lstData))
                        {
                            foreach (BaseUnit unit in resObj.m_lstData)
                            {
                                var subCmd = unit.GetType() == typeof(Recorder) ? SUB_REQ_TYPE.MOD_RECORDER_INFO :
                                       unit is Camera ? SUB_REQ_TYPE.MOD_DEVICE_CAMERA_INFO :
                                       unit.GetType() == typeof(Sensor) ? SUB_REQ_TYPE.MOD_DEVICE_RECI :
                                       unit.GetType() == typeof(Relay) ? SUB_REQ_TYPE.MOD_DEVICE_RECO : SUB_REQ_TYPE.NONE;

                                configMan.RequestCall(REQ_TYPE.MOD_DEVICE, subCmd, new List<BaseObj>() { unit });
                            }
                        }
                    }
                }
            }


            // Continues the queue with the next device. The prefix of the ID box decides whether
            // the queue holds virtual placeholders or scanned rows.
            if (result == 0 && ConnectDevices.Count > 0)
            {
                // After a failed attempt this waits 1 s before the next request, blocking the
                // thread that delivered the reply.
                if (resObj.m_nResCode != RES_CODE.NONE)
                    Thread.Sleep(1000);

                string[] idParts = inputID.Split('_');
                bool isVirtualDevice = idParts[0] == "vir" ? true : false;
                if (isVirtualDevice)
                    ReqRegisterVirtualDevice();
                else
                    ReqRegisterDevice();
            }
            else
            {
                // Queue empty or a forced login pending: the register button is re-enabled and the
                // in-progress flag cleared.
                EnableConnectBtn();
            }
        }



        /// <summary>
        /// Shows the outcome of an IP-install attempt from an IPINSTALL_RESULTS event: a notice on
        /// success, or a cannot-install message with the MAC on a wrong password. Other result
        /// codes produce no dialog.
        /// </summary>
        private void EvtDeviceIPInstall(Message message)
        {
            // Events are handled only while the two counters on DeviceRegistrationViewModel are
            // equal. After the reset at the end they are 0 and -1, so further events are dropped
            // until m_IPInstallFormCnt is assigned a value equal to m_IPInstallResCnt.
            if (DeviceRegistrationViewModel.Instance.m_IPInstallResCnt != DeviceRegistrationViewModel.Instance.m_IPInstallFormCnt) { return; }

            EventObj resObj = (EventObj)message.Payload;
            switch (resObj.m_nCommand)
            {
                case EVENT_TYPE.IPINSTALL_RESULTS:
                    {
                        if (resObj.m_lstData[0].GetType() == typeof(CommonLib.Control.DeviceIpInstall))
                        {
                            CommonLib.Control.DeviceIpInstall Result = (CommonLib.Control.DeviceIpInstall)resObj.m_lstData[0];
                            // Counted before the dialog is shown. The counters are then reset to 0
                            // and -1 for every event that passed the guard, whatever its command.
                            DeviceRegistrationViewModel.Instance.m_IPInstallResCnt++;
                            
                            if (Result.m_nResCode == RES_CODE.NONE)
                            {
                                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                                vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_DEVICE_IP_APPLY") + "\n"
                                    + (string)TranslationManager.Instance.Translate("IDS_CMS_MAC") + " : " + Result.m_strMACAddress + "\n";
                                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, vm);
                            }
                            else if ( Result.m_nResCode == RES_CODE.ERR_LOGIN_PW_INCORRECT)
                            {
                                Language CommonLanguage = Language.GetInstance();
                                string Message = "";
                                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                                Message = CommonLanguage.GetText("IDS_CMS_CANNOT_IP_INSTALL") + "\n"
                                    + CommonLanguage.GetText("IDS_CMS_MAC") + " : " + Result.m_strMACAddress + "\n";
                                Message += CommonLanguage.GetText("IDS_CMS_POP_NOTMATCH_PW");
                                vm.Message = Message;
                                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, vm);
                            }
                        }

                        break;
                    }
            }

            DeviceRegistrationViewModel.Instance.m_IPInstallFormCnt = -1;
            DeviceRegistrationViewModel.Instance.m_IPInstallResCnt = 0;
        }

        //결과 값 리턴
        public int SetDevceStatus(RequestObj ResObj)
        {
            // Finds the scan row matching a reply and writes a translated status with its language
            // keys, so OnChangeLanguage can rebuild it later. Rows are matched by MAC, model and
            // IP for vendor index 0, or by IP alone for index 1. The return value is 0 except in
            // the accepted in-use case.
            string resStr = string.Empty;
            string resSubStr = string.Empty;

            int result = 0;

            // Replies for anything other than an exact Recorder or any Camera leave the grid
            // untouched and return 0.
            if (ResObj.m_lstData[0].GetType() != typeof(Recorder) && !(ResObj.m_lstData[0] is Camera))
                return 0;

            string deviceMac = "";
            string deviceIP = "";
            string deviceModel = "";

            // The MAC, IP and model are read by subcommand. The NET_DEVICE_LOGIN branch casts to
            // Recorder and ADD_DEVICE_CAMERA casts to Camera, so other subcommands keep empty
            // keys, which only the IP match can satisfy with an empty scan IP.
            switch (ResObj.m_nSubCommand)
            {
                case SUB_REQ_TYPE.NET_DEVICE_LOGIN:
                    {
                        deviceMac = ((Recorder)ResObj.m_lstData[0]).NetInfo.m_strMacAddress;
                        deviceIP = ((Recorder)ResObj.m_lstData[0]).NetInfo.GetAddress(ADDRESS_TYPE.IP);
                        deviceModel = ((Recorder)ResObj.m_lstData[0]).NetInfo.m_strModelName;
                        break;
                    }
                case SUB_REQ_TYPE.ADD_DEVICE_CAMERA:
                    {
                        deviceMac = ((Camera)ResObj.m_lstData[0]).NetInfo.m_strMacAddress;
                        deviceIP = ((Camera)ResObj.m_lstData[0]).NetInfo.GetAddress(ADDRESS_TYPE.IP);
                        deviceModel = ((Camera)ResObj.m_lstData[0]).NetInfo.m_strModelName;
                        break;
                    }
            }

            foreach (DeviceIpScanModel scanDevice in Devices)
            {
                // Only the first matching row is updated; the break after the update ends the
                // search.
                if ((SelectedVendorIndex == 0 && scanDevice.MACAddress == deviceMac && scanDevice.ModelName == deviceModel && scanDevice.IPAddress == deviceIP) ||
                    (SelectedVendorIndex == 1 && scanDevice.IPAddress == deviceIP))
                {
                    Language CommonLanguage = Language.GetInstance();
                    if (ResObj.m_nResCode != RES_CODE.NONE)
                    {
                        // A DB add conflict returns 0 without changing the row, so OnResponse
                        // still moves on to the next queued device.
                        if (ResObj.m_nResCode == RES_CODE.ERR_DB_ADD_CONFLICT) { return result; } 
                        switch (ResObj.m_nResCode)
                        {
                            case RES_CODE.ERR_CONFIGURATION_IS_MISSING_TYPE1:
                                resStr = "IDS_CMS_MSG_DUPLICATED_DEVICE";
                                break;

                            case RES_CODE.ERR_CONFIGURATION_IS_MISSING_TYPE2:
                                resStr = "IDS_CMS_MSG_DUPLICATED_DEVICE";
                                break;
                            case RES_CODE.ERR_CONFIGURATION_IS_MISSING_TYPE3:
                                resStr = "IDS_CMS_MSG_DUPLICATED_DEVICE";
                                break;

                            case RES_CODE.ERR_LOGIN_PW_INCORRECT:
                                resStr = "IDS_CMS_MSG_ERR_PW";
                                break;

                            case RES_CODE.ERR_LOGIN_ID_INCORRECT:
                                resStr = "IDS_CMS_MSG_ERR_ID";
                                break;

                            case RES_CODE.ERR_LOGIN_NO_PARAMETERS:
                                resStr = "IDS_CMS_MSG_ERR_LOGIN";
                                break;

                            case RES_CODE.ERR_LOGIN_USER_INUSE:
                                // Only recorder logins get the reconnect prompt. Invoke is
                                // synchronous, so a result of 1 set inside the dialog lambda is
                                // visible when this method returns. Declining the dialog leaves
                                // result at 0, and the queue continues.
                                if (ResObj.m_nSubCommand == SUB_REQ_TYPE.NET_DEVICE_LOGIN) {

                                    mainThreadDispatcher.Invoke(new Action(() =>
                                    {
                                        bool IsDuplicatedDevice = false;

                                        TwoBtnMessageViewModel vm = new TwoBtnMessageViewModel();
                                        vm.Message = CommonLanguage.GetText("IDS_CMS_MSG_INUSE_CONNECT");
                                        vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                                        IDialogService dialogService = App.GetContainer().Resolve<IDialogService>();
                                        if (dialogService.ShowDialog(this, vm) == false)
                                        {
                                            IsDuplicatedDevice = true;
                                        }

                                        if (IsDuplicatedDevice == false)
                                        {
                                            ReqRegisterDevice((Recorder)ResObj.m_lstData[0]);
                                            // Sends a copy of the same recorder through the
                                            // forced-login overload; the reply comes back through
                                            // OnResponse.
                                            result = 1;
                                        }
                                    }));
                               
                                    resStr = "IDS_CMS_MSG_IN_USE";
                                }

                                break;

                            case RES_CODE.ERR_LOGIN_PERMISSION_DENIED_USER:
                            case RES_CODE.ERR_LOGIN_PERMISSION_DENIED:
                                resStr = "IDS_CMS_MSG_ERR_PERMISSION";
                                break;

                            case RES_CODE.ERR_CONNECT_MODEL_NAME:
                                resStr = "IDS_CMS_MODEL_MISMATCH";
                                break;

                            case RES_CODE.ERR_CONNECT_SOCKET:
                                resStr = "IDS_CMS_MSG_ERR_NETWORK";
                                break;

                            case RES_CODE.ERR_CONNECT_NO_DEVICE:
                                resStr = "IDS_CMS_MSG_FAIL_CONNECTION";
                                break;

                            case RES_CODE.ERR_CONNECT_TIMEOUT:
                                resStr = "IDS_CMS_MSG_FAIL_CONNECTION";
                                break;

                            case RES_CODE.ERR_LOGIN_USER_FULL:
                                resStr = "IDS_CMS_LOGIN_USER_FULL";
                                break;

                            case RES_CODE.ERR_CONNECT_OUTPUT_STREAM:
                                resStr = "IDS_CMS_MSG_NO_RES";
                                break;

                            case RES_CODE.ERR_VERSION_INCOMPATIBLE:
                                resStr = "IDS_CMS_ERR_VERSION_INCOMPATIBLE";
                                break;

                            case RES_CODE.ERR_MEDIA_PORT_IN_USE:
                                resStr = "IDS_CMS_MSG_FAIL_CONNECTION";
                                resSubStr = "IDS_CMS_SERVER";
                                break;

                            case RES_CODE.ERR_MEDIA_TIMEOUT:
                                resStr = "IDS_CMS_INVALID_RANGE";
                                break;

                            case RES_CODE.ERR_LOGIN_TIME_MISMATCH:
                                resStr = "IDS_CMS_MSG_FAIL_CONNECTION";
                                LogManager.OutputDebugString(4, this, "Res ERR_LOGIN_TIME_MISMATCH");
                                break;

                            case RES_CODE.ERR_LOGIN_4TIMES:
                                resStr = "IDS_CMS_MSG_FAIL_LOGIN_3TIMES";
                                break;

                            case RES_CODE.ERR_LOGIN_TO_ANOTHER_MG:
                                resStr = "IDS_CMS_ANOTHER_MG";
                                break;
                            case RES_CODE.ERR_UNKNOWN:
                                resStr = "IDS_CMS_MSG_FAIL_CONNECTION";
                                LogManager.OutputDebugString(4, this, "DeviceAutoRegisterViewModel SetDeviceStatus : ResCode is ERR_UNKNOWN");
                                break;
                            case RES_CODE.ERR_ADDED_DEVICE_PROTOCOL_TYPE: //NOT SUPPORTED PROTOCOL
                                resStr = "IDS_CMS_NOTSUPPORT_PROTOCOL";
                                break;
                            default:
                                LogManager.OutputDebugString(4, this, "DeviceAutoRegisterViewModel SetDeviceStatus : ResCode is not defineded. default ");
                                resStr = "IDS_CMS_MSG_FAIL_CONNECTION";
                                break;
                        }

                        // Error codes that also name the server get a second key, and the status
                        // text joins both translations with a space.
                        if (resSubStr == "")
                        {
                            scanDevice.StrStatus = CommonLanguage.GetText(resStr);
                            scanDevice.StrLanguageKey = resStr;
                            scanDevice.StrLanguageKey2 = "";
                        }
                        else
                        {
                            scanDevice.StrStatus = CommonLanguage.GetText(resStr) + " " + CommonLanguage.GetText(resSubStr);
                            scanDevice.StrLanguageKey = resStr;
                            scanDevice.StrLanguageKey2 = resSubStr;
                        }
                    }
                    else
                    {
                        // A registered row is shown as registered and disabled in the grid.
                        scanDevice.StrStatus = CommonLanguage.GetText("IDS_CMS_MSG_REGISTERED");
                        scanDevice.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                        scanDevice.StrLanguageKey2 = "";
                        scanDevice.RowEnabled = false;
                    }
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Merges one scan result into Devices. Results are ignored without a selected unit, in
        /// database mode, when addressed to a different unit, or when they are not recorders.
        /// Further filters apply by license, vendor and ONVIF mode.
        /// </summary>
        protected void OnDeviceAutoScan(Message message)
        {
            if (selectedMG == null || IsNIVDB) return;

            CommonLib.Control.DeviceIpScan ipScan 
                = (CommonLib.Control.DeviceIpScan)message.Payload;

            // A result is accepted when either its media-server UUID or its own UUID equals the
            // selected unit's UID.
            if (ipScan.m_MediaServerUuid != SelectedMG.UID && ipScan.Uuid != SelectedMG.UID) return;
            if (ipScan.m_nUnitType != CHANNEL_TYPE.DEVICE_RECORDER) return;

            DeviceIpScanModel devInfo = new DeviceIpScanModel(ipScan);

            // Without the external-device license, only results from the built-in vendor name or
            // ONVIF are listed.
            if (IsExternalDeviceLicense == false)
            {
                if(ipScan.m_strVendorName != "Quavilor" && ipScan.m_strVendorName != "ONVIF")
                    return;
            }

            // In MS mode, vendor index 0 drops ONVIF model types and index 1 keeps only them.
            // Outside ONVIF mode, ONVIF model types are always dropped.
            if (IsMS && SelectedVendorIndex == 0 && ipScan.m_strModelType == "ONVIF")
                return;

            if (IsMS && SelectedVendorIndex == 1 && ipScan.m_strModelType != "ONVIF")
                return;

            if (IsONVIF == false && ipScan.m_strModelType == "ONVIF")
                return;

            // The merge runs asynchronously on the UI dispatcher because Devices is bound to the
            // grid. The lock guards the list only against other code that also locks it.
            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                bool isExist = false;
                
                lock (devices)
                {
                    for (int i = 0; i < devices.Count; i++)
                    {
                        DeviceIpScanModel d = devices[i];
                        // Vendor index 0 identifies a device by MAC and model. Its protocol type
                        // is updated when the reply's protocol matches the one chosen by
                        // SelectedProtocolIndex.
                        if (SelectedVendorIndex == 0 && d.MACAddress == devInfo.MACAddress && d.ModelName == devInfo.ModelName)
                        {
                            if (SelectedProtocolIndex == false && ipScan.m_nDeviceProtocolType == DEVICE_PROTOCOL_TYPE.ONVIF)
                            {
                                d.ProtocolType = DEVICE_PROTOCOL_TYPE.ONVIF;
                            }
                            if (SelectedProtocolIndex == true && ipScan.m_nDeviceProtocolType == DEVICE_PROTOCOL_TYPE.SUNAPI)
                            {
                                d.ProtocolType = DEVICE_PROTOCOL_TYPE.SUNAPI;
                            }
                            // Network fields are copied onto the existing row in place, so the
                            // bound row shows the new address. When the changed row is the
                            // selected one, the selection is refreshed with the new data, which
                            // keeps its list index.
                            if (d.IPAddress != devInfo.IPAddress || d.DevicePort != devInfo.DevicePort || d.HttpPort != devInfo.HttpPort
                                || d.SubnetMask != devInfo.SubnetMask || d.Gateway != devInfo.Gateway)
                            {
                                d.IPAddress = devInfo.IPAddress;
                                d.DevicePort = devInfo.DevicePort;
                                d.HttpPort = devInfo.HttpPort;
                                d.SubnetMask = devInfo.SubnetMask;
                                d.Gateway = devInfo.Gateway;
                                devInfo.IndexOfList = d.IndexOfList;
                                d = devInfo;
                                if (SelectedDeviceIpScanInfo != null
                                    && d.MACAddress == SelectedDeviceIpScanInfo.MACAddress
                                    && d.ModelName == SelectedDeviceIpScanInfo.ModelName)
                                    SelectedDeviceIpScanInfo = d;
                            }
                            isExist = true;
                            break;
                        }
                        else if (SelectedVendorIndex == 1 && d.IPAddress == devInfo.IPAddress)
                        {
                            // Vendor index 1 identifies a device by IP, so only ports, mask and
                            // gateway can change for an existing row.
                            if (d.DevicePort != devInfo.DevicePort || d.HttpPort != devInfo.HttpPort ||
                               d.SubnetMask != devInfo.SubnetMask || d.Gateway != devInfo.Gateway)
                            {
                                d.DevicePort = devInfo.DevicePort;
                                d.HttpPort = devInfo.HttpPort;
                                d.SubnetMask = devInfo.SubnetMask;
                                d.Gateway = devInfo.Gateway;
                                devInfo.IndexOfList = d.IndexOfList;
                                d = devInfo;
                                if (SelectedDeviceIpScanInfo != null
                                    && d.MACAddress == SelectedDeviceIpScanInfo.MACAddress)
                                    SelectedDeviceIpScanInfo = d;
                            }
                            isExist = true;
                            break;
                        }
                    }

                    // New devices are appended and get a 1-based index. Example: adding to a list
                    // of 3 rows gives IndexOfList 4.
                    if (!isExist)
                    {
                        devices.Add(devInfo);
                        devInfo.IndexOfList = devices.Count;
                    }
                }
                // Runs for both new and existing results, marking the result as registered when it
                // matches a unit already under SelectedMG.
                SetStatus(devInfo);
            }));
        }

        /// <summary>
        /// Marks scanned rows of the listed models as not supported when at least one registered
        /// device already has such a model. Only rows without a status are changed. The check is
        /// skipped under the NMS license and in MS mode.
        /// </summary>
        private void SetStatus()
        {
            if (LicenseHandler.CheckActivation(LICENSE_CAP.NMS) || IsMS) return;

            if (GetFreeNIWCnt() != 0)
            {
                foreach (DeviceIpScanModel scanDevice in Devices)
                {
                    if (scanDevice.ModelName == "SNS-SF004" ||
                        scanDevice.ModelName == "SNS-SF008" ||
                        scanDevice.ModelName == "SNS-SF016" ||
                        scanDevice.ModelName == "SSM-RS00")
                        if (scanDevice.StrStatus == null)
                        {
                            scanDevice.StrStatus
                                = (string)TranslationManager.Instance.Translate("IDS_CMS_NOT_SUPPORTED");
                            scanDevice.StrLanguageKey = "IDS_CMS_NOT_SUPPORTED";
                            scanDevice.StrLanguageKey2 = "";
                        }
                }

            }
        }

        /// <summary>
        /// Marks one scan result as registered when it matches a unit in RegisteredDevices, then
        /// applies the model rule. MACs are compared case-insensitively through ToUpper. The non-MS
        /// path also requires the same model name and casts every registered unit to Recorder.
        /// </summary>
        private void SetStatus(DeviceIpScanModel devInfo)
        {
            if (isMS == true)
            {
                foreach (UnitModel camera in RegisteredDevices)
                {
                    if (camera.Unit is Camera &&
                        (SelectedVendorIndex == 0 && devInfo.MACAddress.ToUpper() == ((Camera)camera.Unit).NetInfo.m_strMacAddress.ToUpper() ||
                         SelectedVendorIndex == 1 && devInfo.IPAddress == ((Camera)camera.Unit).NetInfo.GetAddress(ADDRESS_TYPE.IP)))
                    {
                        devInfo.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED");
                        devInfo.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                        devInfo.StrLanguageKey2 = "";
                        devInfo.RowEnabled = false;
                    }
                }
            }
            else
            {
                foreach (UnitModel recorder in RegisteredDevices)
                {
                    if ((SelectedVendorIndex == 0 && devInfo.MACAddress.ToUpper() == ((Recorder)recorder.Unit).NetInfo.m_strMacAddress.ToUpper() && devInfo.ModelName == ((Recorder)recorder.Unit).NetInfo.m_strModelName) ||
                        (SelectedVendorIndex == 1 && devInfo.IPAddress == ((Recorder)recorder.Unit).NetInfo.GetAddress(ADDRESS_TYPE.IP)))
                    {
                        devInfo.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED");
                        devInfo.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                        devInfo.StrLanguageKey2 = "";
                        devInfo.RowEnabled = false;
                    }
                }
            }
            SetStatus();
        }



        #endregion

        #region RelayCommand

        /// <summary>
        /// Each get returns a new RelayCommand bound to the same handler.
        /// </summary>
        public RelayCommand RegisterDeviceCommand
        {
            get { return new RelayCommand(RegisterDeviceExecute); }
        }

        /// <summary>
        /// Builds the registration queue from the selection and starts sending it. An ID that
        /// starts with the virtual prefix switches to generating virtual devices from the ID and
        /// password text instead of using the selection.
        /// </summary>
        private void RegisterDeviceExecute()
        {
            if (isEnabledRegisterBtn == false || IsIPInstall == true) return;

            OneBtnMessageViewModel vm;

            // An ID is required only when database mode is off and the ID box is enabled for the
            // current selection.
            if (IsNIVDB == false && IsIDEnabled == true)
            {
                if (InputID == "")
                {
                    vm = new OneBtnMessageViewModel();
                    vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_ID");
                    vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, vm);
                    return;
                }
            }

            // The ID format is prefix_model_address, and the password format is startPort_endPort.
            // Only an ID with exactly three parts is used; otherwise a help message box is shown.
            string[] idParts = inputID.Split('_');
            if (idParts[0] == "vir")   // 가상디바이스를 등록할 경우
            {
                if (idParts.Length != 3)
                {
                    MessageBox.Show(string.Format("★★★   VirtualDevice 등록 방법   ★★★ \n\n ID : vir_모델명_IP주소 \n PW : 시작포트_끝포트 \n\n ★ 예시 ★ \n ID : vir_SNC-B2331_203.0.113.171 \n PW :10001_10025 \n\n 주의사항 : 값을 잘못 입력한 경우엔 책임 못집니다 ^^;"));
                }
                else
                {
                    modelName = idParts[1];
                    ipAddr = idParts[2];
                    string[] tempPort = inputPW.Split('_');
                    port = Convert.ToInt32(tempPort[0]);
                    port2 = Convert.ToInt32(tempPort[1]);
                    // One placeholder is queued per 6-port step, including both ends. Example:
                    // password 20000_20012 gives (20012-20000)/6 = 2, so k runs 0 to 2 and three
                    // devices are queued. They use ports 20000, 20006 and 20012, with HTTP ports
                    // 19999, 20005 and 20011.
                    int numberOfDevices = (port2 - port) / 6;
                    for (int k = 0; k <= numberOfDevices; k++)
                    {
                        CommonLib.Control.DeviceIpScan devInfo = new CommonLib.Control.DeviceIpScan();
                        ConnectDevices.Add(new DeviceIpScanModel(devInfo));
                    }
                    ReqRegisterVirtualDevice();
                }
            }
            else        // 일반 디바이스를 등록할 경우
            {
                // Rows already shown as registered or duplicated are marked duplicated and not
                // queued. The comparison uses translated text, so it depends on the current
                // language, which OnChangeLanguage keeps in step with the keys.
                foreach (DeviceIpScanModel connectDevice in dataGridSelectedItems)
                {

                    // 일반라이센스에서 표준장치 타입일 경우 반환
                    if (!IsMS && !LicenseHandler.CheckActivation(LICENSE_CAP.NMS) && GetFreeNIWCnt() > 0)
                        if (connectDevice.ModelName == "SNS-SF004" ||
                            connectDevice.ModelName == "SNS-SF008" ||
                            connectDevice.ModelName == "SNS-SF016" ||
                            connectDevice.ModelName == "SSM-RS00")
                            continue;

                    if (connectDevice.StrStatus
                        == (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED")
                        || connectDevice.StrStatus
                        == (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATED_DEVICE"))
                    {
                        connectDevice.StrStatus = 
                            (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_DUPLICATED_DEVICE");
                    }
                    else
                    {
                        ConnectDevices.Add(connectDevice);

                    }
                }

                // Called even when nothing was queued; ReqRegisterDevice returns at once on an
                // empty queue.
                ReqRegisterDevice();
            }
        }

        /// <summary>
        /// Sends one virtual device for the current port and drops one placeholder from the queue.
        /// The device gets the parsed model and IP, an empty MAC and fixed login values, and is
        /// placed under SelectedMG. Following devices are sent from OnResponse.
        /// </summary>
        private void ReqRegisterVirtualDevice()
        {
            if (isMS)
            {
                Camera cam = new Camera(Guid.Empty, Guid.Empty);
                cam.NetInfo.m_strVendorName = "Quavilor";
                cam.NetInfo.m_strModelName = modelName;
                cam.NetInfo.m_strModelType = modelName;
                cam.NetInfo.m_nConnectType = CONNECT_TYPE.CON_TCP;
                cam.NetInfo.SetAddress(ADDRESS_TYPE.IP, ipAddr);
                cam.NetInfo.m_strMacAddress = "";
                cam.NetInfo.SetPort(ADDRESS_TYPE.IP, (ushort)port);
                // The HTTP port is set to the new IP port minus 1 after port has been advanced for
                // the next device.
                port += 6;
                cam.NetInfo.SetPort(ADDRESS_TYPE.HTTP, (ushort)(cam.NetInfo.GetPort(ADDRESS_TYPE.IP) - 1));
                cam.NetInfo.m_strID = "admin";
                StrongPW encrypt = new StrongPW();
                byte[] pw = encrypt.EncryptPW("4321");
                // The encrypted password bytes are stored as BitConverter text, hex pairs joined
                // by hyphens.
                cam.NetInfo.m_strPassword = BitConverter.ToString(pw);
                cam.ParentUuid = SelectedMG.UID;
                ConnectDevices.RemoveAt(0);
                configMan.RequestCall(REQ_TYPE.ADD_DEVICE, SUB_REQ_TYPE.ADD_DEVICE_CAMERA, new List<BaseObj>() { cam });
            }
            else
            {
                Recorder recorder = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.DVR);
                recorder.NetInfo.m_strVendorName = "Quavilor";
                recorder.NetInfo.m_strModelName = modelName;
                recorder.NetInfo.m_strModelType = modelName;
                recorder.NetInfo.m_nConnectType = CONNECT_TYPE.CON_TCP;
                recorder.NetInfo.SetAddress(ADDRESS_TYPE.IP, ipAddr);
                recorder.NetInfo.m_strMacAddress = "";
                recorder.NetInfo.SetPort(ADDRESS_TYPE.IP, (ushort)port);
                port += 6;
                recorder.NetInfo.SetPort(ADDRESS_TYPE.HTTP, (ushort)(recorder.NetInfo.GetPort(ADDRESS_TYPE.IP) - 1));
                recorder.NetInfo.m_strID = "admin";
                StrongPW encrypt = new StrongPW();
                byte[] pw = encrypt.EncryptPW("4321");
                recorder.NetInfo.m_strPassword = BitConverter.ToString(pw);
                recorder.ParentUuid = SelectedMG.UID;
                ConnectDevices.RemoveAt(0);
                configMan.RequestCall(REQ_TYPE.ADD_DEVICE, SUB_REQ_TYPE.NET_DEVICE_LOGIN, new List<BaseObj>() { recorder });
            }

        }

        /// <summary>
        /// Sends the head of the queue asynchronously on the UI dispatcher. It builds a Camera in
        /// MS mode or a Recorder otherwise from the row and the credential boxes, marks the row in
        /// progress, records its identity for reply matching and removes it from the queue.
        /// </summary>
        private void ReqRegisterDevice()
        {
            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                if (ConnectDevices.Count == 0)
                {
                    return;
                }

                // Only one registration runs at a time: if any row still shows the in-progress
                // text, nothing is sent and the queue waits.
                foreach (DeviceIpScanModel tmpDev in Devices)
                {
                    if (tmpDev.StrStatus == (string)TranslationManager.Instance.Translate("IDS_CMS_REGISTER")
                                    + " " + (string)TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS"))
                        return;
                }

                // The button is disabled and the timeout armed before sending, so a reply can only
                // stop a timer that is already running.
                IsEnabledRegisterBtn = false;
                IsInProgressDevOption = true;

                this.m_DeviceConnectTimer.Start();

                if (isMS)
                {
                    Camera cam = new Camera(Guid.Empty, Guid.Empty);
                    cam.NetInfo.m_strModelName = ConnectDevices[0].ModelName;
                    cam.NetInfo.m_strModelType = ConnectDevices[0].ModelType;
                    if (ConnectDevices[0].ModelType == "Sanyo DVR")
                        cam.NetInfo.m_strVendorName = "Sanyo";
                    else
                        cam.NetInfo.m_strVendorName = "Quavilor";
                    cam.NetInfo.m_nConnectType = CONNECT_TYPE.CON_TCP;
                    cam.NetInfo.SetAddress(ADDRESS_TYPE.IP, ConnectDevices[0].IPAddress, ConnectDevices[0].DevicePort);
                    cam.NetInfo.SetAddress(ADDRESS_TYPE.HTTP, ConnectDevices[0].IPAddress, ConnectDevices[0].HttpPort);
                    cam.NetInfo.m_strMacAddress = ConnectDevices[0].MACAddress;
                    cam.NetInfo.m_strID = InputID;
                    cam.ParentUuid = SelectedMG.UID;
                    cam.NetInfo.m_nDevProtocolType = ConnectDevices[0].ProtocolType;

                    StrongPW encrypt = new StrongPW();
                    byte[] pw = encrypt.EncryptPW(inputPW);
                    cam.NetInfo.m_strPassword = BitConverter.ToString(pw);

                    // Index 0 to 3 selects UDP, TCP, TCP/UDP multicast or direct. Any other index
                    // leaves the media protocol type unchanged.
                    if (SelectedSunapiMediaProtocolIdx == 0)
                        cam.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.TYPE_UDP;
                    else if (SelectedSunapiMediaProtocolIdx == 1)
                        cam.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.TYPE_TCP;
                    else if (SelectedSunapiMediaProtocolIdx == 2)
                        cam.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.TYPE_TCP_UDP_MULTICAST;
                    else if (SelectedSunapiMediaProtocolIdx == 3)
                        cam.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.TYPE_DIRECT;

                    ConnectDevices[0].StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_REGISTER")
                                    + " " + (string)TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS");
                    ConnectDevices[0].StrLanguageKey = "IDS_CMS_REGISTER";
                    ConnectDevices[0].StrLanguageKey2 = "IDS_CMS_IN_PROGRESS";
                    connectDeviceMac = ConnectDevices[0].MACAddress;
                    connectDeviceIP = ConnectDevices[0].IPAddress;
                    connectDeviceModelName = ConnectDevices[0].ModelName;
                    // The row is dequeued before the request is sent, so ConnectDevices.Count
                    // already excludes the in-flight device when the reply arrives.
                    ConnectDevices.RemoveAt(0);
                    configMan.RequestCall(REQ_TYPE.ADD_DEVICE, SUB_REQ_TYPE.ADD_DEVICE_CAMERA, new List<BaseObj>() { cam });
                }
                else
                {
                    Recorder recorder = new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.DVR);
                    recorder.NetInfo.m_strModelName = ConnectDevices[0].ModelName;
                    recorder.NetInfo.m_strModelType = ConnectDevices[0].ModelType;

                    

                    // The recorder type starts as DVR and is taken from the vendor registry key
                    // under HKLM. Without that key nothing is sent for the recorder.
                    RegistryKey vendorKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor", false);
                    if (vendorKey == null) return;
                    List<ComboBoxItem> result = new List<ComboBoxItem>();
                    foreach (var item in vendorKey.GetSubKeyNames())
                    {
                        // Without the SSM license only the built-in vendor subkey is searched. The
                        // first vendor that has a subkey for this model decides the type, and the
                        // loop then stops.
                        if (!LicenseHandler.CheckActivation(LICENSE_CAP.SSM) && item != "Quavilor")
                            continue;
                        RegistryKey vModelKey
                            = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor\" + item + @"\" + recorder.NetInfo.m_strModelName, false);
                        if (vModelKey != null)
                        {
                            // A Device ID value of 14 makes the recorder NVR_WISE; any other value
                            // keeps DVR.
                            int deviceID = (int)vModelKey.GetValue("Device ID");
                            if (deviceID == 14)
                            {
                                recorder.RecorderType = CommonLib.Channels.RECORDER_TYPE.NVR_WISE;
                            }
                            break;
                        }
                    }                 

                    recorder.NetInfo.m_strVendorName = ConnectDevices[0].VendorName;
                    recorder.NetInfo.m_nConnectType = CONNECT_TYPE.CON_TCP;
                    recorder.NetInfo.SetAddress(ADDRESS_TYPE.IP, ConnectDevices[0].IPAddress, ConnectDevices[0].DevicePort);
                    recorder.NetInfo.SetAddress(ADDRESS_TYPE.HTTP, ConnectDevices[0].IPAddress, ConnectDevices[0].HttpPort);
                    recorder.NetInfo.m_strMacAddress = ConnectDevices[0].MACAddress;
                    recorder.NetInfo.m_strID = InputID;
                    recorder.NetInfo.m_strPassword = inputPW;
                    recorder.NetInfo.m_nDevProtocolType = ConnectDevices[0].ProtocolType;

                    // In database mode, when both credential boxes are empty, the ID and password
                    // loaded from the database for this row are used.
                    if (IsNIVDB)
                    {
                        if (InputID == "" && inputPW == "")
                        {
                            recorder.NetInfo.m_strID = ConnectDevices[0].DeviceIDForLoadDB;
                            recorder.NetInfo.m_strPassword = ConnectDevices[0].DevicePWForLoadDB;
                        }
                    }

                    recorder.ParentUuid = SelectedMG.UID;
                    // Encryption happens after the credential choice, so database passwords are
                    // encrypted the same way as typed ones.
                    StrongPW encrypt = new StrongPW();
                    byte[] pw = encrypt.EncryptPW(recorder.NetInfo.m_strPassword);
                    recorder.NetInfo.m_strPassword = BitConverter.ToString(pw);

                    if (SelectedSunapiMediaProtocolIdx == 0)
                        recorder.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.TYPE_UDP;
                    else if (SelectedSunapiMediaProtocolIdx == 1)
                        recorder.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.TYPE_TCP;
                    else if (SelectedSunapiMediaProtocolIdx == 2)
                        recorder.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.TYPE_TCP_UDP_MULTICAST;
                    else if (SelectedSunapiMediaProtocolIdx == 3)
                        recorder.NetInfo.m_nMedProtocolType = MEDIA_PROTOCOL_TYPE.TYPE_DIRECT;

                    ConnectDevices[0].StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_REGISTER")
                                    + " " + (string)TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS");
                    ConnectDevices[0].StrLanguageKey = "IDS_CMS_REGISTER";
                    ConnectDevices[0].StrLanguageKey2 = "IDS_CMS_IN_PROGRESS";
                    connectDeviceMac = ConnectDevices[0].MACAddress;
                    connectDeviceIP = ConnectDevices[0].IPAddress;
                    connectDeviceModelName = ConnectDevices[0].ModelName;
                    ConnectDevices.RemoveAt(0);
                    configMan.RequestCall(REQ_TYPE.ADD_DEVICE, SUB_REQ_TYPE.NET_DEVICE_LOGIN, new List<BaseObj>() { recorder });
                }

            }), new object[0]);


        }

        /// <summary>
        /// Re-sends a recorder login as a separate request carrying a fixed m_nParam value. The
        /// recorder is copied first, so the reply's object is not reused. Nothing is sent in MS
        /// mode.
        /// </summary>
        private void ReqRegisterDevice(Recorder priorityDevice)
        {
            if (IsMS) return;
            Recorder recorder = (Recorder)(priorityDevice as BaseUnit).Copy<BaseUnit>();
            RequestObj tempReqObj = new RequestObj(REQ_TYPE.ADD_DEVICE, SUB_REQ_TYPE.NET_DEVICE_LOGIN);
            tempReqObj.m_lstData = new List<BaseObj> { recorder };
            tempReqObj.m_nParam = 8204;
            configMan.RequestCall(tempReqObj);

        }

        /// <summary>
        /// Raised on a thread-pool thread after DEV_CONNECT_LIMIT with no matching reply. It marks
        /// the in-flight row as not responding, then sends the next queued device after 1 s or
        /// re-enables the buttons. ReqRegisterDevice itself posts its work to the UI dispatcher.
        /// </summary>
        private void ElapseTimeLimitForDeviceConnectRequest(object o, System.Timers.ElapsedEventArgs e)
        {
            this.m_DeviceConnectTimer.Stop();
            // Matching follows OnResponse: IP alone in ONVIF mode, otherwise MAC, IP and model
            // together.
            if (IsONVIF)
            {
                foreach (DeviceIpScanModel scanDevice in Devices)
                {
                    if (connectDeviceIP == scanDevice.IPAddress)
                    {
                        scanDevice.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES");
                        scanDevice.StrLanguageKey = "IDS_CMS_MSG_NO_RES";
                        scanDevice.StrLanguageKey2 = "";
                    }
                }
            }
            else
            {
                foreach (DeviceIpScanModel scanDevice in Devices)
                {
                    if (connectDeviceMac == scanDevice.MACAddress && connectDeviceIP == scanDevice.IPAddress && connectDeviceModelName == scanDevice.ModelName)
                    {
                        scanDevice.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES");
                        scanDevice.StrLanguageKey = "IDS_CMS_MSG_NO_RES";
                        scanDevice.StrLanguageKey2 = "";
                    }
                }
            }

            if (ConnectDevices.Count > 0)
            {
                Thread.Sleep(1000);
                ReqRegisterDevice();
            }
            else
                EnableConnectBtn();
        }

        /// <summary>
        /// Ends a registration run: the register button (and through it IP install) becomes
        /// available again, and listeners are told that nothing is in progress.
        /// </summary>
        private void EnableConnectBtn()
        {
            IsEnabledRegisterBtn = true;
            IsInProgressDevOption = false;
        }

        /// <summary>
        /// After a successful non-MS registration, queued devices of the listed models are removed
        /// once any registered device already has such a model. This does not apply under the NMS
        /// license.
        /// </summary>
        private void DimNIWRow()
        {
            if (LicenseHandler.CheckActivation(LICENSE_CAP.NMS)) return;
            if (GetFreeNIWCnt() != 0)
            {
                // Iterates backwards so RemoveAt does not shift the indexes still to be visited.
                for (int i = ConnectDevices.Count - 1; i >= 0; i--)
                {
                    if (ConnectDevices[i].ModelName == "SNS-SF004" ||
                        ConnectDevices[i].ModelName == "SNS-SF008" ||
                        ConnectDevices[i].ModelName == "SNS-SF016" ||
                        ConnectDevices[i].ModelName == "SSM-RS00")
                        ConnectDevices.RemoveAt(i);
                }

            }
        }

        /// <summary>
        /// Counts devices in AllRegisteredDevices whose model is in the listed set. Example: two
        /// registered devices with listed models give 2, so any nonzero result activates the rules
        /// in SetStatus, DimNIWRow and RegisterDeviceExecute.
        /// </summary>
        private int GetFreeNIWCnt()
        {
            int n = 0;
            foreach (DeviceModel allDevices in AllRegisteredDevices)
            {
                if (allDevices.Model == "SNS-SF004" ||
                    allDevices.Model == "SNS-SF008" ||
                    allDevices.Model == "SNS-SF016" ||
                    allDevices.Model == "SSM-RS00")
                    n++;
            }
            return n;
        }

        /// <summary>
        /// The button path scans and then waits 1 s; property-triggered scans do not wait.
        /// </summary>
        public RelayCommand AutoScanCommand
        {
            get { return new RelayCommand(() => AutoScanExecute(true)); }
        }

        /// <summary>
        /// Sends an asynchronous device search for recorders under SelectedMG with a scan wait time
        /// of 20. Results arrive later as "DeviceAutoScan" messages handled by OnDeviceAutoScan.
        /// </summary>
        private void AutoScanExecute(bool bSleep)
        {
            List<BaseObj> list = new List<BaseObj>();

            CommonLib.Control.DeviceIpScan ipScan =
                new CommonLib.Control.DeviceIpScan();
            ipScan.m_nScanWaitTime = 20;
            ipScan.m_MediaServerUuid = SelectedMG.UID;
            ipScan.m_nUnitType = CHANNEL_TYPE.DEVICE_RECORDER;
            // In MS mode the device ID comes from the MS vendor list of SelectedMG, and ONVIF
            // takes precedence when the vendor index is 1. Otherwise it is read from the registry
            // only when the protocol option is on. Without a match the default ID of the new scan
            // object is kept.
            if (IsMS)
            {
                ipScan.Uuid = selectedMG.UID;
                if (selectedVendorIndex == 0 && selectedProtocolIndex == true)
                    ipScan.m_nDeviceID = (uint)GetDeviceIDFormRSVendor("Quavilor SUNAPI");
                if (selectedVendorIndex == 1)
                    ipScan.m_nDeviceID = (uint)GetDeviceIDFormRSVendor("ONVIF");
            }
            else
            {
                if (selectedProtocolIndex == true)
                    ipScan.m_nDeviceID = (uint)GetDeviceIDFromRegistry("Quavilor SUNAPI");
            }
            list.Add(ipScan);
            configMan.RequestCall(REQ_TYPE.CONFIG_SCAN, SUB_REQ_TYPE.DEV_SEARCH_AND_RECV_ASYNC, list);

            // The sleep blocks the calling thread, which is the UI thread for the command.
            if (bSleep == true)
                System.Threading.Thread.Sleep(1000);
        }

        /// <summary>
        /// Reads the Device ID value of a model under the built-in vendor's registry key.
        /// </summary>
        private int GetDeviceIDFromRegistry(string model)
        {
            RegistryKey vModelKey
                = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Quavilor\Velnelor\TSM-2100\XNS\Vendor\Quavilor\" + model, false);

            return (int)vModelKey.GetValue("Device ID");
        }

        /// <summary>
        /// Looks up a device ID by name in the vendor list of the first object list returned for
        /// SelectedMG. It returns 0 when there is no list, no vendor list or no vendor with that
        /// name.
        /// </summary>
        private int GetDeviceIDFormRSVendor(string model)
        {
            int result = 0;
            List<ObjectList> oList = configMan.GetMSObjectList(selectedMG.UID);
            if (oList.Count == 0) return 0;
            ObjectList listRS = oList[0];
            if (listRS.MsVendor == null) return 0;
            List<MsVendor> tempResult = listRS.MsVendor.ToList();
            MsVendor Vendor = tempResult.Find(v => v.DeviceName == model);
            if (Vendor != null)
                result = (int)Vendor.DeviceSpId;

            return result;

        }

        public ICommand PopIPInstallCommand
        {
            get { return new RelayCommand(PopIPInstallExecute); }

        }

        /// <summary>
        /// Opens the IP-install view model for the current unit; the view is shown through the
        /// IPInstallViewModel binding.
        /// </summary>
        private void PopIPInstallExecute()
        {
            this.IPInstallViewModel = ConfigurationManager.ViewModel.IPInstallViewModel.Instance;
            this.IPInstallViewModel.SelectedMG = SelectedMG;
            this.IPInstallViewModel.StartService();

        }

        public ICommand PopAddManualRegisterDeviceCommand
        {
            get { return new RelayCommand<UIElement>(ui => PopAddManualRegisterDeviceExecute(ui)); }
        }

        /// <summary>
        /// Opens manual registration for the unit selected in DeviceRegistrationViewModel. A
        /// MediaGateway opens it in non-MS mode and an NVR_WISE recorder in MS mode. Any other unit
        /// unchecks the toggle, cast here to CheckBox, and shows a select-unit warning.
        /// </summary>
        private void PopAddManualRegisterDeviceExecute(UIElement targetUI)
        {
            if (targetUI == null) return;
  
            if (DeviceRegistrationViewModel.Instance.SelectedUnit.UnitType == typeof(MediaGateway))
            {
                // Removes the registration view's own response handler before the manual view
                // model starts, so both do not react to the same replies.
                messenger.Messenger.DeRegister("OnResponse", new Action<Message>(DeviceRegistrationViewModel.Instance.OnResponse)); 
                this.DeviceManualRegisterViewModel = ConfigurationManager.ViewModel.DeviceManualRegisterViewModel.Instance;
                this.DeviceManualRegisterViewModel.IsMS = false;
                // IsMS and SelectedMG are set before StartService, and Units is assigned after it.
                this.DeviceManualRegisterViewModel.SelectedMG = SelectedMG;
                this.DeviceManualRegisterViewModel.StartService();
                this.DeviceManualRegisterViewModel.Units = DeviceRegistrationViewModel.Instance.Devices;

            }

            else if (DeviceRegistrationViewModel.Instance.SelectedUnit.UnitType == typeof(Recorder) &&
                     ((Recorder)DeviceRegistrationViewModel.Instance.SelectedUnit.Unit)
                         .RecorderType == RECORDER_TYPE.NVR_WISE)
            {
                messenger.Messenger.DeRegister("OnResponse", new Action<Message>(DeviceRegistrationViewModel.Instance.OnResponse));
                this.DeviceManualRegisterViewModel = ConfigurationManager.ViewModel.DeviceManualRegisterViewModel.Instance;
                this.DeviceManualRegisterViewModel.IsMS = true;
                this.DeviceManualRegisterViewModel.SelectedMG = SelectedMG;
                this.DeviceManualRegisterViewModel.StartService();
                this.DeviceManualRegisterViewModel.Units = DeviceRegistrationViewModel.Instance.Devices;
            }
            else
            {
                ((CheckBox)targetUI).IsChecked = false;
                OneBtnMessageViewModel vm = new OneBtnMessageViewModel();
                vm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_MEDIAGATEWAY");
                vm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, vm);
                return;
            }
        }

        public RelayCommand ManualCloseCommand
        {
            get { return new RelayCommand(ManualCloseExecute); }
        }

        /// <summary>
        /// Stops the manual-registration view model; DeviceManualRegisterViewModel must have been
        /// set by opening it first.
        /// </summary>
        private void ManualCloseExecute()
        {

            this.DeviceManualRegisterViewModel.StopService();
        }



        /// <summary>
        /// Re-translates every row's status from its stored language keys, so statuses follow a
        /// language change. Rows with an empty first key are left as they are.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            Language CommonLanguage = Language.GetInstance();

            foreach (DeviceIpScanModel deviceItem in Devices)
            {
                if (deviceItem.StrLanguageKey == "")
                {
                    continue;
                }

                if (deviceItem.StrLanguageKey2 == "")
                    deviceItem.StrStatus
                        = CommonLanguage.GetText(deviceItem.StrLanguageKey);
                else
                    deviceItem.StrStatus
                        = CommonLanguage.GetText(deviceItem.StrLanguageKey) + " "
                        + CommonLanguage.GetText(deviceItem.StrLanguageKey2);

            }
        }

        public RelayCommand CloseIPInstallCommand
        {
            get { return new RelayCommand(CloseIPInstallExecute); }
        }

        /// <summary>
        /// Stops the IP-install view model; PopIPInstallExecute must have assigned it first.
        /// </summary>
        private void CloseIPInstallExecute()
        {
            this.IPInstallViewModel.StopService();
        }

        public RelayCommand PopNIVSMVDBPathCommand
        {
            get { return new RelayCommand(PopNIVSMVDBPathExecute); }
        }

        /// <summary>
        /// Lets the user pick a NIV/SMV database file, loads its devices into the grid, and
        /// remembers the path for the renaming step in OnResponse.
        /// </summary>
        private void PopNIVSMVDBPathExecute()
        {
            #region Open Files

            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.Title = "NIV/SMV DB " + (string)TranslationManager.Instance.Translate("IDS_CMS_IMPORT");

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                if (!File.Exists(openFileDialog.FileName))
                {
                    MessageBox.Show((string)TranslationManager.Instance.Translate("IDS_CMS_BACKUP_FILE_PATH_WRONG"));
                }
                else
                {
                    MessageBox.Show((string)TranslationManager.Instance.Translate("IDS_CMS_LOG_SYSTEM_CONFIG_IMPORT"));
                    // Rows are loaded before the path is stored, so the file name is saved only
                    // after LoadNIVSMVDB returns normally.
                    LoadNIVSMVDB(openFileDialog.FileName);

                    NIVSMVFileName = openFileDialog.FileName;
                }
            }

            #endregion Open Files
        }

        /// <summary>
        /// Converts every recorder in the database into a scan row carrying the recorder's address,
        /// ports, name and stored credentials. The row status is left empty, so these rows can be
        /// queued like scanned devices.
        /// </summary>
        private void LoadNIVSMVDB(string dbFile)
        {
            MigrateDB mdb = new MigrateDB(dbFile, INI_VALUE.CONFIG_CAN_LOAD_NIV_SMV_DB);
            // This local list shadows the Devices property, so the rows below are appended through
            // the devices field.
            List<CommonLib.Channels.Recorder> Devices = mdb.LoadDeviceList();

            if (Devices == null) return;

            foreach (Recorder rec in Devices)
            {
                DeviceIpScanModel devInfo = new DeviceIpScanModel(new CommonLib.Control.DeviceIpScan()
                {
                    m_strVendorName = rec.NetInfo.m_strVendorName,
                    m_strModelType = rec.NetInfo.m_strModelType,
                    m_strModelName = rec.NetInfo.m_strModelName,
                    m_strIPAddress = rec.NetInfo.GetAddress(ADDRESS_TYPE.IP),
                    m_strMACAddress = rec.NetInfo.m_strMacAddress,
                    m_strDeviceName = rec.Name,
                    m_nPort = rec.NetInfo.GetPort(ADDRESS_TYPE.IP),
                    m_nHttpPort = rec.NetInfo.GetPort(ADDRESS_TYPE.HTTP),
                });

                // Kept on the row for ReqRegisterDevice, which uses them when database mode is on
                // and both credential boxes are empty.
                devInfo.DeviceIDForLoadDB = rec.NetInfo.m_strID;
                devInfo.DevicePWForLoadDB = rec.NetInfo.m_strPassword;

                devices.Add(devInfo);
            }

            // Disposed only on the path that read a non-null list.
            mdb.Dispose();
        }
        #endregion Service
    }
}
