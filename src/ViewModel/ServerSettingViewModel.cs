/*
 * Backs a dialog that chooses how this client reaches its server: pick from servers found by a
 * network scan (Auto), type an address and port (Manual), or use a DDNS name. The constructor
 * resolves the dialog service, reads this machine's MAC addresses, hooks AutoScanEvent to an
 * AutoScanClient and calls StartService. StartService loads the saved mode, address, port and DDNS
 * name from the COMMON registry section and starts the scan. Each scan result is deduplicated and
 * merged into ServerList sorted by address; in Auto mode it may become SelectedServer, whose
 * setter copies its address and port into ServerIP and ServerPort. ApplyCommand checks the current
 * mode's fields, writes all four registry values back and closes the window.
 */
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib;
using CommonLib.Control;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using System.Windows.Threading;
using System.Windows;

namespace ConfigurationManager.ViewModel
{
    class ServerSettingViewModel : ObservableObject
    {
        private readonly IDialogService dialog;
        private System.Windows.Threading.Dispatcher m_mainThreadDispatcher = null;
        private AutoScanClient m_AutoScanClient = null;
        /// <summary>
        /// Guards the rebuilding of ServerList in AutoScanEvent and its clearing in StartService;
        /// m_lstDeviceIpScan is locked on itself instead.
        /// </summary>
        private readonly object m_serverListLock = new object();

        protected string serverIP;
        protected string copyOfServerIP;
        protected string serverPort;
        protected string copyOfServerPort;
        /// <summary>
        /// The local machine's MAC addresses, read once in the constructor and compared with each
        /// scanned server's MAC to spot a server with one of this machine's addresses.
        /// </summary>
        protected List<string> macAddresses;
        protected bool isVisible;
        protected bool isUsingDDNS;
        protected string ddnsUrl;
        protected string selectedServerOption;
        protected bool isServerInfoReadOnly;
        protected bool isServerListEnabled;
        protected List<AutoScanInfoModel> serverList;
        protected AutoScanInfoModel selectedServer;

        public string ServerIP
        {
            get { return serverIP; }
            set
            {
                serverIP = value;
                RaisePropertyChanged("ServerIP");
            }
        }
        public string CopyOfServerIP
        {
            get { return copyOfServerIP; }
            set
            {
                copyOfServerIP = value;
                RaisePropertyChanged("CopyOfServerIP");
            }
        }
        public string ServerPort
        {
            get { return serverPort; }
            set
            {
                serverPort = value;
                RaisePropertyChanged("ServerPort");
            }
        }
        public string CopyOfServerPort
        {
            get { return copyOfServerPort; }
            set
            {
                copyOfServerPort = value;
                RaisePropertyChanged("CopyOfServerPort");
            }
        }
        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }

        /// <summary>
        /// These strings are both the option texts shown to the user and the values compared in
        /// SelectedServerOption, ApplyExecute and AutoScanEvent. Their list order matches the
        /// stored SMSelectedType codes 0, 1 and 2.
        /// </summary>
        private static readonly string STR_ZERO_CONFIG_AUTO = "Auto";
        private static readonly string STR_ZERO_CONFIG_MANUAL = "Manual";
        private static readonly string STR_DDNS = "DDNS";

        public List<string> ServerSelectOptions
        {
            get
            {
                // A new list is built on every read, but its contents are always the same three
                // options.
                return new List<string>()
                { 
                    STR_ZERO_CONFIG_AUTO,
                    STR_ZERO_CONFIG_MANUAL,
                    STR_DDNS
                };
            }
        }

        public bool IsUsingDDNS
        {
            get { return isUsingDDNS; }
            set
            {
                isUsingDDNS = value;
                RaisePropertyChanged("IsUsingDDNS");
            }
        }
        public string DDNSUrl
        {
            get { return ddnsUrl; }
            set
            {
                ddnsUrl = value;
                RaisePropertyChanged("DDNSUrl");
            }
        }
        /// <summary>
        /// Setting a mode also sets the editability flags. Auto makes the address read-only and
        /// disables the list; Manual does the reverse; both clear IsUsingDDNS. DDNS only sets
        /// IsUsingDDNS and leaves the other two flags as they were.
        /// </summary>
        public string SelectedServerOption
        {
            get { return selectedServerOption; }
            set
            {
                selectedServerOption = value;
                RaisePropertyChanged("SelectedServerOption");

                if (value.Equals(STR_ZERO_CONFIG_AUTO))
                {
                    var serverIPStoredInReg = string.Empty;
                    var serverPortStoredInReg = 0;
                    IsServerInfoReadOnly = true;
                    IsServerListEnabled = false;
                    IsUsingDDNS = false;

                    // In Auto mode a list entry is chosen by first looking for the address and
                    // port saved in the registry.
                    serverIPStoredInReg = CommUtil.GetRegValueEx("COMMON", "SMAddress");
                    serverPortStoredInReg = CommUtil.GetRegIntValueEx("COMMON", "SMPort");

                    int idx = 0;
                    // ServerList is still empty when StartService first sets Auto, because the
                    // scan has not started yet. Servers found later are matched in AutoScanEvent
                    // instead.
                    if (ServerList.Count > 0)
                    {
                        // search exact same ip and port
                        idx = ServerList.FindIndex(m => m.Address.Equals(serverIPStoredInReg) && m.Port.Equals(serverPortStoredInReg.ToString()));

                        // serach same mac
                        if (idx < 0)
                        {
                            // With no exact match, look for a scanned server that reports one of
                            // this machine's MAC addresses.
                            foreach (var macAddress in macAddresses)
                            {
                                idx = ServerList.FindIndex(m => m.MacAddress.Equals(macAddress));
                                if (idx > 0) break;
                            }
                        }

                        // With no match at all, the first entry in address order is chosen.
                        if (idx < 0) idx = 0;
                        // Goes through the SelectedServer setter, which overwrites ServerIP and
                        // ServerPort with this entry's values.
                        SelectedServer = ServerList[idx];
                    }
                }
                else if (value.Equals(STR_ZERO_CONFIG_MANUAL))
                {
                    IsServerInfoReadOnly = false;
                    IsServerListEnabled = true;
                    IsUsingDDNS = false;
                }
                else if (value.Equals(STR_DDNS))
                {
                    IsUsingDDNS = true;
                }
            }
        }
        public bool IsServerInfoReadOnly
        {
            get { return isServerInfoReadOnly; }
            set
            {
                isServerInfoReadOnly = value;
                RaisePropertyChanged("IsServerInfoReadOnly");
            }
        }
        public bool IsServerListEnabled
        {
            get { return isServerListEnabled; }
            set
            {
                isServerListEnabled = value;
                RaisePropertyChanged("IsServerListEnabled");
            }
        }

        public List<AutoScanInfoModel> ServerList
        {
            get { return serverList; }
            set
            {
                serverList = value;
                RaisePropertyChanged("ServerList");
            }
        }

        public AutoScanInfoModel SelectedServer
        {
            get { return selectedServer; }
            set
            {
                // A null value is ignored, which keeps the previous selection and the address and
                // port already in the fields.
                if (value != null)
                {
                    selectedServer = value;
                    RaisePropertyChanged("SelectedServer");

                    // Copies the chosen server into the editable fields, so ApplyExecute saves the
                    // server that was selected.
                    ServerIP = value.Address;
                    ServerPort = value.Port;
                }
            }
        }

        /// <summary>
        /// Scan results already handled, compared by MAC plus IP; the list also serves as its own
        /// lock object.
        /// </summary>
        private List<DeviceIpScan> m_lstDeviceIpScan = new List<DeviceIpScan>();
        public ServerSettingViewModel()
        {
            dialog = App.GetContainer().Resolve<IDialogService>();
            m_mainThreadDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;

            ServerList = new List<AutoScanInfoModel>();

            IsVisible = true;
            macAddresses = CommUtil.GetMacAddressList();
            m_AutoScanClient = new AutoScanClient();
            // Subscribed before StartService starts the scan, so every result the client reports
            // reaches AutoScanEvent.
            m_AutoScanClient.OnEvent += new IManager.DeleOnEvent(AutoScanEvent);
            StartService();
        }

        private void StartService()
        {
            string serverIPStoredInReg = string.Empty;
            string serverDDNSStoredInReg = string.Empty;
            int serverPortStoredInReg = 0;
            int serverSelectedType = 0;
            // SMSelectedType 0 means Auto, 1 means Manual and any other value means DDNS.
            serverSelectedType = CommUtil.GetRegIntValueEx("COMMON", "SMSelectedType");
            serverIPStoredInReg = CommUtil.GetRegValueEx("COMMON", "SMAddress");
            serverPortStoredInReg = CommUtil.GetRegIntValueEx("COMMON", "SMPort");
            serverDDNSStoredInReg = CommUtil.GetRegValueEx("COMMON", "SMDDNS");

            // Set first; the registry address and port assigned next are what the fields show
            // until a scan result changes them.
            SelectedServerOption = serverSelectedType == 0 ? STR_ZERO_CONFIG_AUTO :
                serverSelectedType == 1 ? STR_ZERO_CONFIG_MANUAL : STR_DDNS;

            ServerIP = serverIPStoredInReg;

            if (selectedServerOption == STR_DDNS) serverPort = "";
            else ServerPort = serverPortStoredInReg.ToString();

            DDNSUrl = serverDDNSStoredInReg;

            // Both lists are emptied before the scan starts, so matching begins with no known
            // servers.
            lock (m_serverListLock)
            {
                ServerList.Clear();
            }

            lock(m_lstDeviceIpScan)
            {
                m_lstDeviceIpScan.Clear();
            }
 
            // Starts scanning for admin-type channels; each result arrives through AutoScanEvent.
            m_AutoScanClient.Start(CHANNEL_TYPE.CHANNEL_TYPE_ADMIN, 5000);
        }

        /// <summary>
        /// Handles one scan result, taken from the first element of EvtObj.m_lstData, and returns 0
        /// on every path.
        /// </summary>
        private int AutoScanEvent(EventObj EvtObj)
        {
            lock (m_lstDeviceIpScan)
            {
                DeviceIpScan device = (DeviceIpScan)EvtObj.m_lstData[0];
                // A result whose MAC and IP both match an earlier one is dropped. The same MAC at
                // a new IP is kept as a separate entry.
                for (int i = 0; i < m_lstDeviceIpScan.Count; i++)
                {
                    if (( m_lstDeviceIpScan[i].m_strMACAddress == device.m_strMACAddress) && (m_lstDeviceIpScan[i].m_strIPAddress == device.m_strIPAddress))
                    return 0;
                }

              m_lstDeviceIpScan.Add(device);
            }

            List<AutoScanInfoModel> tempAutoScanInfoModel;

            lock (m_serverListLock)
            {
                var systemManagerInfo = new AutoScanInfoModel(((DeviceIpScan)EvtObj.m_lstData[0]).m_strIPAddress,
                    string.Format("{0}", ((DeviceIpScan)EvtObj.m_lstData[0]).m_nPort), ((DeviceIpScan)EvtObj.m_lstData[0]).m_strMACAddress);

                // A new list is built and assigned instead of adding in place, so ServerList's
                // setter raises a change notification and bindings see the new entry.
                tempAutoScanInfoModel = new List<AutoScanInfoModel>();
                tempAutoScanInfoModel.AddRange(ServerList);
                tempAutoScanInfoModel.Add(systemManagerInfo);

                ServerList = tempAutoScanInfoModel.OrderBy(e => e.Address).ToList();

                if (SelectedServerOption.Equals(STR_ZERO_CONFIG_AUTO))
                {
                    string appServerIP = string.Empty;
                    int appServerPort = 0;

                    appServerIP = CommUtil.GetRegValueEx("COMMON", "SMAddress");
                    if (appServerIP == "") appServerIP = "127.0.0.1";
                    appServerPort = CommUtil.GetRegIntValueEx("COMMON", "SMPort");
                    if (appServerPort == 0) appServerPort = 9999;

                    // A result matching the saved address and port is always selected.
                    if (systemManagerInfo.Address.Equals(appServerIP) && systemManagerInfo.Port.Equals(appServerPort.ToString()))
                    {
                        SelectedServer = systemManagerInfo;
                    }
                    else
                    {
                        // A server with one of this machine's MAC addresses is selected only when
                        // the fields do not already show the saved address and port, so a server
                        // that already matches is not replaced.
                        if (macAddresses.Exists(m => m.Equals(systemManagerInfo.MacAddress)))
                        {
                            if (ServerIP != appServerIP || ServerPort != appServerPort.ToString())
                                SelectedServer = systemManagerInfo;
                        }
                        else
                        {
                            if (ServerList.Count == 1)
                            {
                                SelectedServer = systemManagerInfo;
                                ServerIP = "127.0.0.1";
                                ServerPort = "9999";
                            }
                        }
                    }
                }
            }
            return 0;
        }
         

        public ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand<Window>((window) => ApplyExecute(window));
            }
        }

        /// <summary>
        /// Outside DDNS mode the address must be a valid IP, the port must be an integer from 0 to
        /// 65535, and the DDNS name is cleared. In DDNS mode the name must not be empty, and the
        /// address and port are saved as "" and "0".
        /// </summary>
        void ApplyExecute(Window messageWindow)
        {
            if (!IsUsingDDNS)
            {
                int port;
                if (ServerIP == "" || !CMCommUtil.IsValidIP(ServerIP))
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_EMPTY_IP");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    // The rejected field is cleared and the window stays open so the user can
                    // enter it again.
                    ServerIP = "";
                    return;
                }
                else if (ServerPort == "" || !int.TryParse(ServerPort, out port) || port < 0 || port > 65535)
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_EMPTY_PORT_NUMBER");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    ServerPort = "";
                    return;
                }

                DDNSUrl = "";
            }
            else
            {
                if (DDNSUrl == "")
                {
                    OneBtnMessageViewModel viewModel = new OneBtnMessageViewModel();
                    viewModel.Message = (string)TranslationManager.Instance.TranslationProvider.Translate("IDS_CMS_MSG_EMPTY_DDNS");
                    viewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, viewModel);
                    return;
                }

                ServerIP = "";
                ServerPort = "0";
            }

            int serverSelectedType = 0;
            // Converts the mode back to the 0/1/2 code that StartService reads.
            serverSelectedType = SelectedServerOption.Equals(STR_ZERO_CONFIG_AUTO) ? 0 : SelectedServerOption.Equals(STR_ZERO_CONFIG_MANUAL) ? 1 : 2;

            // Every value is written as a string, including the port, which StartService reads
            // back as an integer.
            CommUtil.SetRegValueEx("COMMON", "SMSelectedType", serverSelectedType.ToString());
            CommUtil.SetRegValueEx("COMMON", "SMAddress", ServerIP);
            CommUtil.SetRegValueEx("COMMON", "SMPort", ServerPort);
            CommUtil.SetRegValueEx("COMMON", "SMDDNS", DDNSUrl);

            // Setting DialogResult to true tells the caller of ShowDialog that the settings were
            // applied.
            messageWindow.DialogResult = true;
            messageWindow.Close();
        }

        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand<Window>((window) => CloseExecute(window));
            }
        }

        void CloseExecute(Window messageWindow)
        {
            messageWindow.DialogResult = true;
            messageWindow.Close();
        }
    }
}
