/*
 * Drives the dialog for adding media gateways, either picked from a network auto-scan or typed in
 * by IP and port. Scan results and registration replies arrive as messenger messages, possibly off
 * the UI thread, and are marshalled onto the captured dispatcher before the bound collections
 * change. In auto mode the selected rows are queued in ConnectDevices and registered one at a
 * time. Each request disables the register buttons and starts a 45-second timer, and either a
 * reply or the timeout sends the next queued device. StartService must be called before use and
 * StopService afterwards, since the message handlers are registered only between those calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Timers;
using System.Threading;

using CommonLib;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using CommonLib.Control;
using CommonLib.DB;
using ConfigurationManager.Infrastructure.Localization;
using CommonLib.Channels;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class AddMediaGatewayViewModel : ObservableObject
    {
        /// <summary>
        /// Number of media gateways allowed when the media-gateway license capability is not
        /// activated; checked against configMan.GetMGCnt() by both EnabledAddMGBtn and
        /// GetEnabledAddMGBtn.
        /// </summary>
        public int MG_REGISTER_LIMIT = 4;

        readonly IConfigurationMan configMan;
        readonly IMessengerService messenger;
        IDialogService dialog;
        readonly Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Timeout in milliseconds for one registration request, used as the timer interval: 45
        /// seconds.
        /// </summary>
        private const int DEV_CONNECT_LIMIT = 45000;

        bool isInProgressDevOption = false;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not on the UI thread, so
        /// its handler must go through mainThreadDispatcher for any dialog.
        /// </summary>
        public System.Timers.Timer m_DeviceConnectTimer;

        
       
        ObservableCollection<DeviceIpScanModel> mediaGateways = new ObservableCollection<DeviceIpScanModel>();
        String inputIP = "";
        String inputPort = "";

        /// <summary>
        /// MAC of the device whose registration request is outstanding, so the timeout handler can
        /// mark the right row.
        /// </summary>
        String connectDeviceMac;
        /// <summary>
        /// Queue of scanned devices still waiting to be registered; the head is removed as each
        /// request is sent.
        /// </summary>
        ObservableCollection<DeviceIpScanModel> connectDevices = new ObservableCollection<DeviceIpScanModel>();

        private static AddMediaGatewayViewModel instance = null;
        /// <summary>
        /// Created on first access and reused afterwards, so handler registration and list state
        /// carry over between openings of the dialog.
        /// </summary>
        public static AddMediaGatewayViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new AddMediaGatewayViewModel();
                return instance;
            }
        }

        private AddMediaGatewayViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            // Captures the dispatcher of whichever thread first reads Instance; every later
            // BeginInvoke runs on that thread, so Instance must be first touched from the UI
            // thread.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;

            dataGridSelectedItems = new ObservableCollection<DeviceIpScanModel>();

            // AutoReset stays at its default of true, so each handler stops the timer itself to
            // keep it from firing again.
            m_DeviceConnectTimer = new System.Timers.Timer();
            m_DeviceConnectTimer.Interval = DEV_CONNECT_LIMIT;
            m_DeviceConnectTimer.Elapsed += new System.Timers.ElapsedEventHandler(ElapseTimeLimitForDeviceConnectRequest);
        }

        public void StartService()
        {
            // Scan results, registration replies and language changes all come in through these
            // keys; StopService removes them again.
            messenger.Messenger.Register<Message>("DeviceAutoScan", OnDeviceAutoScan);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            
            EnabledAddMGBtn(true);

            //자동 등록은 자동 스캔
            MediaGateways.Clear();
            
            // Results replace nothing here: the list was cleared just above, and each device from
            // the scan arrives later as its own DeviceAutoScan message.
            AutoScanExecute();
            IsCheckedManual = false;

            InputIP = "";
            InputPort = "";
        }

        public void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        #region Properties
        public bool IsInProgressDevOption
        {
            set
            {
                this.isInProgressDevOption = value;
                // Besides updating bindings, tells other listeners through the messenger that a
                // registration is in progress.
                messenger.EvtIsInProgressDevOption(value);
                RaisePropertyChanged("IsInProgressDevOption");
            }
            get
            {
                return isInProgressDevOption;
            }
        }
        

        ObservableCollection<EnhancedTreeViewItem> units;
        /// <summary>
        /// Set from outside; SetStatus enumerates it for every scan result, so it has to be
        /// assigned before the first result arrives.
        /// </summary>
        public ObservableCollection<EnhancedTreeViewItem> Units
        {
            set
            {
                this.units = value;
                RaisePropertyChanged("Units");
            }
            get
            {
                return units;
            }
        }

        public ObservableCollection<DeviceIpScanModel> MediaGateways
        {
            set
            {
                this.mediaGateways = value;
                RaisePropertyChanged("MediaGateways");
            }
            get
            {
                return mediaGateways;
            }
        }


        ObservableCollection<DeviceIpScanModel> dataGridSelectedItems;
        /// <summary>
        /// Typed as object so a grid's selected-items list can be bound to it. The setter copies
        /// each element into the same backing collection rather than replacing it, and every
        /// element must be a DeviceIpScanModel or the cast inside the loop throws.
        /// </summary>
        public object DataGridSelectedItems
        {
            set
            {
                var ien = (IList)value;

                dataGridSelectedItems.Clear();

                foreach (DeviceIpScanModel dgConnectedDevice in ien)
                    dataGridSelectedItems.Add(dgConnectedDevice);
            }
            get
            {
                return dataGridSelectedItems;
            }
        }

        bool isEnabledRegisterBtn;
        public bool IsEnabledRegisterBtn
        {
            set
            {
                this.isEnabledRegisterBtn = value;
                RaisePropertyChanged("IsEnabledRegisterBtn");
            }
            get
            {
                return isEnabledRegisterBtn;
            }
        }

        bool isEnabledManualRegisterBtn;
        public bool IsEnabledManualRegisterBtn
        {
            set
            {
                this.isEnabledManualRegisterBtn = value;
                RaisePropertyChanged("IsEnabledManualRegisterBtn");
            }
            get
            {
                return isEnabledManualRegisterBtn;
            }
        }

        bool isCheckedManual;
        /// <summary>
        /// Switching to manual mode clears the typed IP and port, and both flags are raised because
        /// IsUnCheckedManual is derived from this field.
        /// </summary>
        public bool IsCheckedManual
        {
            set
            {
                this.isCheckedManual = value;
                if (isCheckedManual == true)
                {
                    InputIP = "";
                    InputPort = "";
                }
                RaisePropertyChanged("IsCheckedManual");
                RaisePropertyChanged("IsUnCheckedManual");
            }
            get
            {
                return isCheckedManual;
            }
        }

        /// <summary>
        /// Read-only in effect: the setter ignores its value, and the getter is always the inverse
        /// of IsCheckedManual.
        /// </summary>
        public bool IsUnCheckedManual
        {
            set
            { }
            get
            {
                return !isCheckedManual;
            }
        }


        public String InputIP
        {
            set
            {
                this.inputIP = value;
                RaisePropertyChanged("InputIP");
            }
            get
            {
                return inputIP;
            }
        }

        public String InputPort
        {
            set
            {
                this.inputPort = value;
                RaisePropertyChanged("InputPort");
            }
            get
            {
                return inputPort;
            }
        }

        public ObservableCollection<DeviceIpScanModel> ConnectDevices
        {
            set
            {
                this.connectDevices = value;
                RaisePropertyChanged("ConnectDevices");
            }
            get
            {
                return connectDevices;
            }
        }

        #endregion Properties

        #region DeviceIpScan
        public RelayCommand AutoScanCommand
        {
            get
            {
                return new RelayCommand(AutoScanExecute);
            }
        }

        /// <summary>
        /// Asks for one scan of media gateways with a wait time of 20; the devices found come back
        /// one by one through OnDeviceAutoScan.
        /// </summary>
        private void AutoScanExecute()
        {
            List<BaseObj> scanInfoList = new List<BaseObj>();
            DeviceIpScan scanInfo = new DeviceIpScan();

            scanInfo.m_nScanWaitTime = 20;
            scanInfo.m_nUnitType = CHANNEL_TYPE.MEDIA_GATEWAY;
            scanInfoList.Add(scanInfo);

            configMan.RequestCall(REQ_TYPE.RES_GET_DEVICE_IP, SUB_REQ_TYPE.RES_AUTO_SCAN, scanInfoList);
        }

        /// <summary>
        /// Scan results for other unit types share this message key and are ignored.
        /// </summary>
        void OnDeviceAutoScan(Message message)
        {
            DeviceIpScan scanInfo = (DeviceIpScan)(message.Payload);

            if (scanInfo.m_nUnitType != CHANNEL_TYPE.MEDIA_GATEWAY)
                return;

            DeviceIpScanModel mgInfo = new DeviceIpScanModel(scanInfo);

            // The list is bound to the view, so the merge is done on the UI thread.
            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                bool findIpAddr = false;
                // Devices are matched by MAC. A known MAC with a new IP or port replaces its row
                // but keeps its IndexOfList; a known MAC with the same address leaves the existing
                // row as it is.
                for (int i = 0; i < mediaGateways.Count; i++)
                {
                    if (mediaGateways[i].MACAddress == mgInfo.MACAddress)
                    {
                        if (mediaGateways[i].IPAddress != mgInfo.IPAddress || mediaGateways[i].DevicePort != mgInfo.DevicePort)
                        {
                            mgInfo.IndexOfList = mediaGateways[i].IndexOfList;
                            mediaGateways[i] = mgInfo;
                        }
                        findIpAddr = true;
                        break;
                    }
                }

                if (findIpAddr == false)
                {
                    mediaGateways.Add(mgInfo);
                    // IndexOfList is the count after adding, so it is 1-based: the first device
                    // found gets 1, the third gets 3.
                    mgInfo.IndexOfList = mediaGateways.Count;
                }
                SetStatus(mgInfo);
            }), new object[] { }); 
        }

        /// <summary>
        /// Marks the row as already registered, and disables it, when any MediaGateway unit in
        /// Units has the same MAC address.
        /// </summary>
        private void SetStatus(DeviceIpScanModel mgInfo)
        {
            foreach (UnitModel unit in Units)
            {
                if (unit.UnitType == typeof(MediaGateway)
                    && ((MediaGateway)unit.BaseUnit).NetInfo.m_strMacAddress == mgInfo.MACAddress) 
                {
                    mgInfo.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED");
                    mgInfo.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                    mgInfo.StrLanguageKey2 = "";
                    mgInfo.RowEnabled = false;
                }
            }
        }


        /// <summary>
        /// Stops the timeout and moves on: if devices are still queued and the gateway limit allows
        /// another, the next one is sent; otherwise the buttons come back on.
        /// </summary>
        private void OnResponse(Message message)
        {
            SetMediaGatewayStatus((RequestObj)message.Payload);
            
            m_DeviceConnectTimer.Stop();
            if ((ConnectDevices.Count > 0) && (GetEnabledAddMGBtn() == true))
                ReqRegisterDevice();
            else
                EnabledAddMGBtn(true);
        }

        /// <summary>
        /// Turns a registration reply into a status string on the matching row. The reply's first
        /// data item must be a MediaGateway, or the method returns without changing anything.
        /// </summary>
        public void SetMediaGatewayStatus(RequestObj ResObj)
        {
            Language lan = Language.GetInstance();
            String registerStatus = "";

            if (ResObj.m_lstData[0].GetType() != typeof(MediaGateway))
                return;

            MediaGateway mediaGateway = (MediaGateway)ResObj.m_lstData[0];

            if (ResObj.m_nResCode == RES_CODE.RES_SUCCESS)
            {
                registerStatus = "IDS_CMS_MSG_REGISTERED";
            }
            else if (ResObj.m_nResCode == RES_CODE.RES_ERR_UNKNOWN)
            {
                // An unknown error leaves the row's status alone and shows no dialog.
                return;
            }
            else if (ResObj.m_nResCode == RES_CODE.RES_ERR_DUPLICATED_DEVICE)
            {
                registerStatus = "IDS_CMS_MSG_DUPLICATED_DEVICE";
            }
            else if (ResObj.m_nResCode == RES_CODE.RES_ERR_NO_PERMISSION
                || ResObj.m_nResCode == RES_CODE.RES_ERR_NOT_CONNECTED_FROM_DEVICE)
            {
                // Lack of permission and a device that did not connect both get the same
                // permission message.
                registerStatus = "IDS_CMS_MSG_ERR_PERMISSION";
            }
            else if (ResObj.m_nResCode == RES_CODE.RES_ERR_SOCKET)
            {
                registerStatus = "IDS_CMS_MSG_ERR_NETWORK";
            }
            else if (ResObj.m_nResCode == RES_CODE.RES_ERR_CONNECTION)
            {
                registerStatus = "IDS_CMS_MSG_FAIL_CONNECTION";
            }
            else if (ResObj.m_nResCode == RES_CODE.RES_ERR_AVAILABLE_CONNECT_DATA)
            {
                registerStatus = "IDS_CMS_MSG_FAIL_CONNECTION";
            }
            else if (ResObj.m_nResCode == RES_CODE.RES_ERR_CONNECTED_OTHER_SERVER)
            {
                registerStatus = "IDS_CMS_ANOTHER_SERVER";
            }
            else
            {
                registerStatus = "IDS_CMS_MSG_FAIL_CONNECTION";
            }
            

            // The row is found by IPv4 address and port, not by MAC, and only the first match is
            // updated.
            foreach (DeviceIpScanModel deviceIpScanModel in MediaGateways)
            {
                if (deviceIpScanModel.IPAddress == mediaGateway.NetInfo.GetAddress(ADDRESS_TYPE.IPV4)
                    && deviceIpScanModel.DevicePort == mediaGateway.NetInfo.GetPort(ADDRESS_TYPE.IPV4))
                {
                    deviceIpScanModel.StrStatus = lan.GetText(registerStatus);
                    deviceIpScanModel.StrLanguageKey = registerStatus;
                    deviceIpScanModel.StrLanguageKey2 = "";
                    // Only a successful registration disables the row, so failed devices can be
                    // selected and tried again.
                    if(registerStatus == "IDS_CMS_MSG_REGISTERED")
                        deviceIpScanModel.RowEnabled = false;
                    break;
                }
            }

            // In manual mode there may be no matching row, so the result is also shown in a
            // dialog, the success case included.
            if(isCheckedManual)
            {
                OneBtnMessageViewModel oneBtnMessageViewMode = new OneBtnMessageViewModel();
                oneBtnMessageViewMode.Message = lan.GetText(registerStatus);
                oneBtnMessageViewMode.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageViewMode);
            } 
        }

        #endregion DeviceIpScan

        #region RegisterDevice
        public RelayCommand RegisterDeviceCommand
        {
            get
            {
                return new RelayCommand(RegisterDeviceExecute);
            }
        }

        /// <summary>
        /// In auto mode the current grid selection is appended to the queue, so selecting again
        /// while a batch is running adds to that batch.
        /// </summary>
        private void RegisterDeviceExecute()
        {
            if(!IsCheckedManual)
            {
                foreach(var device in dataGridSelectedItems)
                {
                    this.ConnectDevices.Add(device);
                }
            }
            
            ReqRegisterDevice();
        }

        private void ReqRegisterDevice()
        {
            // Runs on the UI thread, since this is also reached from the timer's thread-pool
            // thread.
            mainThreadDispatcher.BeginInvoke(new Action(() =>
            {
                if (IsCheckedManual == false
                    && ConnectDevices.Count == 0)
                {
                    OneBtnMessageViewModel oneBtnMessageViewMode = new OneBtnMessageViewModel();
                    oneBtnMessageViewMode.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT");
                    oneBtnMessageViewMode.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, oneBtnMessageViewMode);
                }
                else
                {
                    if (IsCheckedManual == false)
                    {
                        // When the gateway limit has been reached, the method returns silently and
                        // the rest of the queue stays in place.
                        if (GetEnabledAddMGBtn() == false)
                            return;

                        // Buttons are disabled and the timeout started before the request goes
                        // out; OnResponse or the timeout turns them back on.
                        EnabledAddMGBtn(false);
                        m_DeviceConnectTimer.Start();

                        var mediaGateway = new MediaGateway(Guid.Empty, Guid.Empty);
                        mediaGateway.Name = configMan.GetNewName(mediaGateway);
                        mediaGateway.NetInfo.SetAddress(ADDRESS_TYPE.IPV4, ConnectDevices[0].IPAddress);
                        mediaGateway.NetInfo.m_strMacAddress = ConnectDevices[0].MACAddress;
                        mediaGateway.NetInfo.SetPort(ADDRESS_TYPE.IPV4, ConnectDevices[0].DevicePort);

                        // Scanned devices are parented to DEFAULT_MGMT_UID, while manually entered
                        // ones are parented to DEFAULT_SITE_UID.
                        mediaGateway.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;

                        // The status is kept as two language keys so OnChangeLanguage can rebuild
                        // the combined text in the new language.
                        ConnectDevices[0].StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_REGISTER") + " " + (string)TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS");
                        ConnectDevices[0].StrLanguageKey = "IDS_CMS_REGISTER";
                        ConnectDevices[0].StrLanguageKey2 = "IDS_CMS_IN_PROGRESS";
                        // The MAC is remembered before the head is dequeued, so the timeout
                        // handler can still find this row.
                        connectDeviceMac = ConnectDevices[0].MACAddress;
                        ConnectDevices.RemoveAt(0);

                        LogInInfo loginInfo = configMan.GetLoginInfo();

                        SmAssignInfo smAssignInfo = new SmAssignInfo();
                        smAssignInfo.m_strAddress = loginInfo.m_strAddress;
                        // The port sent in SmAssignInfo comes from the login's m_nSMSelectedType,
                        // cast to ushort.
                        smAssignInfo.m_nPort = (ushort)loginInfo.m_nSMSelectedType;
                        smAssignInfo.m_nSiteGuid = mediaGateway.ParentUuid;

                        configMan.RequestCall(REQ_TYPE.REQ_SET_MEDIA_GATEWAY, SUB_REQ_TYPE.REQ_REGISTER_DEVICE,
                              new List<BaseObj>() { mediaGateway, smAssignInfo });
                    }
                    else
                    {
                        String strMessage = "";
                        Boolean isRequest = true;
                        int portValue;
                        
                        // Checks run in order and only the first failure is reported: empty IP,
                        // invalid IP, empty port, bad port.
                        if (InputIP == "")
                        {
                            isRequest = false;
                            strMessage = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_IP");
                        }
                        else if (CMCommUtil.IsValidIP(InputIP) == false)
                        {
                            isRequest = false;
                            strMessage = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR");
                        }
                        else if (InputPort == "")
                        {
                            isRequest = false;
                            strMessage = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_PORT_NUMBER");
                        }
                        else if (IsNumeric(InputPort) == false || !int.TryParse(InputPort, out portValue) || portValue > 65535)
                        {
                            isRequest = false;
                            strMessage = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT");
                        }

                        if (isRequest == false)
                        {
                            OneBtnMessageViewModel oneBtnMessageViewMode = new OneBtnMessageViewModel();
                            oneBtnMessageViewMode.Message = strMessage;
                            oneBtnMessageViewMode.MessageType = IMAGE_TYPE.WARNING_ICON;

                            dialog.ShowDialog(this, oneBtnMessageViewMode);
                        }
                        else
                        {
                            EnabledAddMGBtn(false);
                            m_DeviceConnectTimer.Start();

                            MediaGateway mediaGateway = new MediaGateway(Guid.Empty, Guid.Empty);
                            mediaGateway.Name = configMan.GetNewName(mediaGateway);
                            mediaGateway.NetInfo.SetAddress(ADDRESS_TYPE.IPV4, InputIP);
                            mediaGateway.NetInfo.SetPort(ADDRESS_TYPE.IPV4, Convert.ToUInt16(InputPort));
                            mediaGateway.ParentUuid = DEF_VALUE.DEFAULT_SITE_UID;
                            
                            LogInInfo loginInfo = configMan.GetLoginInfo();
                            
                            SmAssignInfo smAssignInfo = new SmAssignInfo();
                            smAssignInfo.m_strAddress = loginInfo.m_strAddress;
                            smAssignInfo.m_nPort = (ushort)loginInfo.m_nSMSelectedType;
                            smAssignInfo.m_nSiteGuid = mediaGateway.ParentUuid;

                            configMan.RequestCall(REQ_TYPE.REQ_SET_MEDIA_GATEWAY, SUB_REQ_TYPE.REQ_REGISTER_DEVICE,
                               new List<BaseObj>() { mediaGateway, smAssignInfo });
                        }
                    }
                }

            }), new object[] { });
        }
 
        /// <summary>
        /// Returns true for an empty string. Char.IsNumber accepts any Unicode numeric character,
        /// not just 0 to 9.
        /// </summary>
        public bool IsNumeric(String value)
        {
            foreach (char element in value)
            {
                if (!Char.IsNumber(element))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on a timer thread when no reply came within the time limit.
        /// </summary>
        private void ElapseTimeLimitForDeviceConnectRequest(Object o, ElapsedEventArgs e)
        {
            m_DeviceConnectTimer.Stop();

            if (isCheckedManual)
            {
                mainThreadDispatcher.BeginInvoke(new Action(() =>
                {
                    OneBtnMessageViewModel oneBtnMessageViewMode = new OneBtnMessageViewModel();
                    oneBtnMessageViewMode.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES");
                    oneBtnMessageViewMode.MessageType = IMAGE_TYPE.WARNING_ICON;
                    dialog.ShowDialog(this, oneBtnMessageViewMode);

                    EnabledAddMGBtn(true);
                }));
            }
            else
            {
                // Every row with the outstanding MAC is marked as not responding; its row stays
                // enabled.
                foreach (DeviceIpScanModel deviceIpScanModel in MediaGateways)
                {
                    if (connectDeviceMac == deviceIpScanModel.MACAddress)
                    {
                        deviceIpScanModel.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES");
                        deviceIpScanModel.StrLanguageKey = "IDS_CMS_MSG_NO_RES";
                        deviceIpScanModel.StrLanguageKey2 = "";
                    }
                }

                if (ConnectDevices.Count > 0)
                {
                    // Blocks the timer thread for one second before sending the next queued
                    // device; ReqRegisterDevice hands the actual work to the UI thread.
                    Thread.Sleep(1000);
                    ReqRegisterDevice();
                }
                else
                    EnabledAddMGBtn(true);
            }
        }
        #endregion RegisterDevice

        #region EnabledAddMGBtn
        /// <summary>
        /// Disabling turns off both buttons and flags the in-progress state. Enabling always turns
        /// on the manual button, while the auto-register button depends on the license or on the
        /// gateway count: with the limit at 4, three registered gateways leave it on and four turn
        /// it off.
        /// </summary>
        private void EnabledAddMGBtn(Boolean isEnabled)
        {
            if (isEnabled == false)
            {
                IsEnabledRegisterBtn = false;
                IsEnabledManualRegisterBtn = false;
                IsInProgressDevOption = true;
            }
            else
            {
                IsInProgressDevOption = false;
                IsEnabledManualRegisterBtn = true;

                if (LicenseHandler.CheckActivation(LICENSE_CAP.MEDIA_GATEWAY) == true)
                {
                    IsEnabledRegisterBtn = true;
                }
                else
                    IsEnabledRegisterBtn = (configMan.GetMGCnt() >= MG_REGISTER_LIMIT) ? false : true;
            }
        }

        /// <summary>
        /// Same rule as the enabled state of the auto-register button, used to decide whether
        /// another queued device may be sent.
        /// </summary>
        private Boolean GetEnabledAddMGBtn()
        {
            if (LicenseHandler.CheckActivation(LICENSE_CAP.MEDIA_GATEWAY) == true)
                return true;
            else
                return (configMan.GetMGCnt() >= MG_REGISTER_LIMIT) ? false : true;
        }
        #endregion

      




        #region Language
        /// <summary>
        /// Rebuilds each row's status text from its stored language keys. Rows with no key are left
        /// as they are, and rows with a second key get both texts joined by a space, as in the
        /// in-progress status.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            Language lan = Language.GetInstance();
            foreach (DeviceIpScanModel deviceIpScanModel in MediaGateways)
            {
                if (deviceIpScanModel.StrLanguageKey == "")
                    continue;

                if (deviceIpScanModel.StrLanguageKey2 == "")
                    deviceIpScanModel.StrStatus = lan.GetText(deviceIpScanModel.StrLanguageKey);
                else
                    deviceIpScanModel.StrStatus = lan.GetText(deviceIpScanModel.StrLanguageKey) + " " + lan.GetText(deviceIpScanModel.StrLanguageKey2);
            }
        }
        #endregion
        #region ClosePopupCommand
        public RelayCommand ClosePopupCommand
        {
            get { return new RelayCommand(ClosePopupExecute); }
        }

        private void ClosePopupExecute()
        {

        }
        #endregion
    }
}
