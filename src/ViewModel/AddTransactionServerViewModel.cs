/*
 * Finds transaction server units on the network and registers them one at a time, either from scan
 * results or from a typed IP and port. StartService subscribes to messenger events and asks the
 * configuration manager for an auto-scan. Each DeviceAutoScan message is merged by MAC address
 * into TransactionServers on the dispatcher thread. Registering puts the selected rows in the
 * ConnectDevices queue, and ReqRegisterDevice sends one SET_SM_ASSIGN request per device while a
 * 45-second timer runs. Either OnResponse or the timer's expiry then records the row's status and
 * starts the next queued request, and stored language keys let OnChangeLanguage rebuild every
 * status text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.Threading;
using System.Timers;
using System.Windows;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;
using ConfigurationManager.View;
using CommonLib;
using CommonLib.Control.LayoutInfo;
using CommonLib.Channels;
using CommonLib.Control;
using XmlLib.XmlResPacket;
using Microsoft.Practices.Unity;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    public class AddTransactionServerViewModel : ObservableObject
    {
        /// <summary>
        /// Interval in milliseconds for System.Timers.Timer, so a registration request gets 45
        /// seconds before its row is marked as unanswered.
        /// </summary>
        private const int DEV_CONNECT_LIMIT = 45000;
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private IDialogService dialog;
        /// <summary>
        /// Dispatcher of the thread that first reads Instance. Scan merges and request building go
        /// through it because the timer's Elapsed event runs on a thread-pool thread, and WPF-bound
        /// ObservableCollections and dialogs belong to this thread.
        /// </summary>
        private readonly Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Started for each registration request and stopped either by OnResponse or by its own
        /// Elapsed handler.
        /// </summary>
        public System.Timers.Timer m_DeviceConnectTimer;
        /// <summary>
        /// MAC address of the scanned device whose request was sent last, which the timeout handler
        /// uses to find the row to mark. Manual requests don't update it.
        /// </summary>
        private string connectDeviceMac= "";

        private bool isInProgressDevOption = false;

        private static AddTransactionServerViewModel instance;
        /// <summary>
        /// Created lazily on first read. The private constructor resolves its services from the
        /// Unity container, so App's container must be ready before then.
        /// </summary>
        public static AddTransactionServerViewModel Instance
        {
            get
            {
                if (instance == null)
                    instance = new AddTransactionServerViewModel();

                return instance;
            }
        }

        /// <summary>
        /// The timer is created stopped and is only armed by ReqRegisterDevice.
        /// dataGridSelectedItems is created once here because the DataGridSelectedItems setter
        /// refills it rather than replacing it.
        /// </summary>
        private AddTransactionServerViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
            dataGridSelectedItems = new ObservableCollection<DeviceIpScanModel>();

            m_DeviceConnectTimer = new System.Timers.Timer(); 
            m_DeviceConnectTimer.Interval = DEV_CONNECT_LIMIT;
            m_DeviceConnectTimer.Elapsed += new ElapsedEventHandler(ElapseTimeLimitForDeviceConnectRequest);
        }

        /// <summary>
        /// Subscribes to scan results, registration responses and language changes, then empties
        /// the list and starts a new scan. Finally it resets the manual-entry fields to auto mode
        /// with an empty IP and port.
        /// </summary>
        public void StartService()
        {
            messenger.Messenger.Register<Message>("DeviceAutoScan", OnDeviceAutoScan);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            transactionServers.Clear();
            AutoScanExecute();

            IsCheckedManual =false;
            InputIP = "";
            InputPort = "";
        }

        /// <summary>
        /// Removes this instance's messenger subscriptions. TransactionServers keeps its rows until
        /// the next StartService clears it.
        /// </summary>
        public void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        /// <summary>
        /// Set true when ReqRegisterDevice begins a request, and cleared by OnResponse or by a
        /// failed manual validation. Each set is forwarded through the messenger service so other
        /// parts can react to it.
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
        /// Tree items of the configured units. SetStatus walks it as UnitModel items to detect
        /// devices already registered, so it must be set before scan results arrive.
        /// </summary>
        private ObservableCollection<EnhancedTreeViewItem> units;
        public ObservableCollection<EnhancedTreeViewItem> Units
        {
            get { return units; }
            set
            {
                units = value;
                RaisePropertyChanged("Units");
            }
        }

        /// <summary>
        /// One row per scanned MAC address. Rows are added or replaced only in OnDeviceAutoScan, on
        /// the dispatcher thread.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> transactionServers = new ObservableCollection<DeviceIpScanModel> { };
        public ObservableCollection<DeviceIpScanModel> TransactionServers
        {
            get { return transactionServers; }
            set
            {
                transactionServers = value;
                RaisePropertyChanged("TransactionServers");
            }
        }

        private ObservableCollection<DeviceIpScanModel> dataGridSelectedItems;
        /// <summary>
        /// Typed as object so a view can bind a grid's selected items to it. The setter casts the
        /// value to IList and copies each DeviceIpScanModel into the existing collection, so the
        /// getter keeps returning the same instance. An element that isn't a DeviceIpScanModel
        /// throws InvalidCastException.
        /// </summary>
        public object DataGridSelectedItems
        {
            get { return dataGridSelectedItems; }
            set
            {
                IList list = (IList)value;
                dataGridSelectedItems.Clear();
                foreach (DeviceIpScanModel dd in list){
                    dataGridSelectedItems.Add(dd);
                }
            }
        }

        private bool isCheckedManual;
        /// <summary>
        /// Switches between auto mode, which uses queued scan rows, and manual mode, which uses the
        /// typed IP and port. The setter also notifies IsUnCheckedManual because that property is
        /// computed from the same field.
        /// </summary>
        public bool IsCheckedManual
        {
            get { return isCheckedManual; }
            set 
            { 
                isCheckedManual = value;
                RaisePropertyChanged("IsCheckedManual");
                RaisePropertyChanged("IsUnCheckedManual");
            }
        }

        /// <summary>
        /// Inverse of IsCheckedManual for bindings. The setter ignores values, so the state changes
        /// only through IsCheckedManual.
        /// </summary>
        public bool IsUnCheckedManual
        {
            get { return !isCheckedManual; }
            set { }
        }

        private string inputIP = "";
        public string InputIP
        {
            get { return inputIP; }
            set 
            { 
                inputIP = value;
                RaisePropertyChanged("InputIP");
            }
        }

        private string inputPort = "";
        public string InputPort
        {
            get { return inputPort; }
            set
            {
                inputPort = value;
                RaisePropertyChanged("InputPort");
            }
        }

        /// <summary>
        /// Queue of scan rows still to register. ReqRegisterDevice takes index 0 and removes it
        /// before sending, so the head is always the next device to request.
        /// </summary>
        private ObservableCollection<DeviceIpScanModel> connectDevices = new ObservableCollection<DeviceIpScanModel> { };
        public ObservableCollection<DeviceIpScanModel> ConnectDevices
        {
            get { return connectDevices; }
            set
            {
                connectDevices = value;
                RaisePropertyChanged("ConnectDevices");
            }
        }

        public RelayCommand AutoScanCommand
        {
            get { return new RelayCommand(AutoScanExecute); }
        }

        /// <summary>
        /// Requests one scan restricted to TRANSACTION_SERVER_UNIT. Nothing is returned here;
        /// results arrive later as DeviceAutoScan messages handled by OnDeviceAutoScan.
        /// </summary>
        private void AutoScanExecute()
        {
            List<CommonLib.BaseObj> lstData = new List<CommonLib.BaseObj>();
            CommonLib.Control.DeviceIpScan devScanInfo = new CommonLib.Control.DeviceIpScan();
            devScanInfo.m_nScanWaitTime = 20;
            devScanInfo.m_nUnitType = CommonLib.CHANNEL_TYPE.TRANSACTION_SERVER_UNIT;
            lstData.Add(devScanInfo);
            configMan.RequestCall(REQ_TYPE.DEVICE, SUB_REQ_TYPE.DEVICE_AUTO_SCAN, lstData);
        }

        private void OnDeviceAutoScan(Message message)
        {
            DeviceIpScan devScan = (DeviceIpScan)message.Payload;
            if (devScan.m_nUnitType != CommonLib.CHANNEL_TYPE.TRANSACTION_SERVER_UNIT)
                return;
            DeviceIpScanModel tsInfo = new DeviceIpScanModel(devScan);

            // Merges by MAC address on the dispatcher thread. A known MAC with a new IP or port
            // replaces its row in place and keeps its IndexOfList, a known MAC with the same
            // address leaves the row as is, and an unknown MAC is appended. For example, with two
            // rows listed, a new MAC becomes the third row with IndexOfList 3, a 1-based position.
            mainThreadDispatcher.BeginInvoke((Action)(() =>
                {
                    bool isListed = false;
                    for (int i = 0; i < transactionServers.Count; i++)
                    {
                        if (transactionServers[i].MACAddress == tsInfo.MACAddress)
                        {
                            if (transactionServers[i].IPAddress != tsInfo.IPAddress || transactionServers[i].DevicePort != tsInfo.DevicePort)
                            {
                                tsInfo.IndexOfList = transactionServers[i].IndexOfList;
                                transactionServers[i] = tsInfo;
                            }
                            isListed = true;
                            break;
                        }
                    }
                    if (!isListed)
                    {
                        transactionServers.Add(tsInfo);
                        tsInfo.IndexOfList = transactionServers.Count;
                    }

                    SetStatus(tsInfo);
                }));
        }

        /// <summary>
        /// Marks tsInfo as registered and disables its row when a configured TransactionServer unit
        /// has the same MAC address. The language keys are stored so OnChangeLanguage can
        /// retranslate the text. Units must hold UnitModel items, or the foreach cast throws.
        /// </summary>
        private void SetStatus(DeviceIpScanModel tsInfo)
        {
            //이미 등록된 장비 상태 업데이트
            foreach (UnitModel item in Units)
            {
                if (item.UnitType == typeof(TransactionServer) && ((TransactionServer)item.BaseUnit).NetInfo.m_strMacAddress == tsInfo.MACAddress)
                {
                    tsInfo.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_REGISTERED");
                    tsInfo.StrLanguageKey = "IDS_CMS_MSG_REGISTERED";
                    tsInfo.StrLanguageKey2 = "";
                    tsInfo.RowEnabled = false;
                }
            }
        }

        /// <summary>
        /// Handles the answer to a SET_SM_ASSIGN request. It records the status, clears the busy
        /// flag and stops the timeout so the Elapsed handler won't also mark the row, then chains
        /// the next queued device.
        /// </summary>
        private void OnResponse(Message message)
        {
            SetTransactionServerStatus((RequestObj)message.Payload);
            IsInProgressDevOption = false;

            //모니터링 요청에 대한 응답 확인후 타이머 중지
            m_DeviceConnectTimer.Stop();

            if (ConnectDevices.Count > 0) // 다른 검색된장비도 자동연결요청 시도
                ReqRegisterDevice();
        }

        /// <summary>
        /// Maps the response code to a language key and writes the translated text to the matching
        /// row. Only success disables the row. Responses whose first data item isn't a
        /// TransactionServer are ignored.
        /// </summary>
        public void SetTransactionServerStatus(RequestObj ResObj)
        {
            CommonLib.Language lan = CommonLib.Language.GetInstance();

            string message = "";

            if (ResObj.m_lstData[0].GetType() != typeof(TransactionServer))
                return;
            TransactionServer ts = (TransactionServer)ResObj.m_lstData[0];


            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                message = "IDS_CMS_MSG_REGISTERED";
            }
            else
            {
                // A socket-connect timeout returns before any row or dialog update, leaving the
                // row's current text in place.
                if (ResObj.m_nResCode == RES_CODE.TIMEOUT_SOCKET_CONNECT)
                    return;
                switch (ResObj.m_nResCode)
                {
                    case RES_CODE.CORE_EXIST:
                        message = "IDS_CMS_MSG_DUPLICATED_DEVICE";
                        break;
                    case RES_CODE.INVALID_PERMISSION:
                    case RES_CODE.ACCESS_DENIED:
                        message = "IDS_CMS_MSG_ERR_PERMISSION";
                        break;
                    case RES_CODE.INVALED_PACKET:
                        message = "IDS_CMS_MSG_ERR_NETWORK";
                        break;
                    case RES_CODE.INVALID_IP_ADDRESS:
                        message = "IDS_CMS_MSG_FAIL_CONNECTION";
                        break;
                    case RES_CODE.BDR_CALL_FAILURE:
                        message = "IDS_CMS_MSG_FAIL_CONNECTION";
                        break;
                    case RES_CODE.ANOTHER_SERVER:
                        message = "IDS_CMS_ANOTHER_SERVER";
                        break;
                    // Any code not listed falls back to the generic connection-failure key.
                    default:
                        message = "IDS_CMS_MSG_FAIL_CONNECTION";
                        break;
                }
            }

            // Rows are matched by IP and device port A, which both auto and manual requests set,
            // whereas MAC is only set for auto requests. Only the first match is updated.
            foreach (DeviceIpScanModel item in transactionServers)
            {
                if (item.IPAddress == ts.NetInfo.GetAddress(ADDRESS_TYPE.FOR_DEVICE) && item.DevicePort == ts.NetInfo.GetPort(ADDRESS_TYPE.FOR_DEVICE_PORT_A))
                {
                    item.StrStatus = lan.GetText(message);
                    item.StrLanguageKey = message;
                    item.StrLanguageKey2 = "";
                    if (message == "IDS_CMS_MSG_REGISTERED")
                        item.RowEnabled = false;
                    break;
                }
            }
            // In manual mode the result, success included, is also shown in a one-button dialog
            // with the warning icon.
            if (isCheckedManual)
            {
                OneBtnMessageViewModel dialogViewModel = new OneBtnMessageViewModel();
                dialogViewModel.Message = lan.GetText(message);
                dialogViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;

                dialog.ShowDialog(this, dialogViewModel);
            }
        }

        public RelayCommand RegisterDeviceCommand
        {
            get { return new RelayCommand(RegisterDeviceExecute); }
        }

        /// <summary>
        /// In auto mode the selected rows are appended to the queue before sending. In manual mode
        /// the queue is left alone and the typed IP and port are used instead.
        /// </summary>
        private void RegisterDeviceExecute()
        {
            if (!IsCheckedManual)
            {
                foreach (DeviceIpScanModel item in dataGridSelectedItems)
                {
                    ConnectDevices.Add(item);
                }
            }
            
            ReqRegisterDevice();
        }

        /// <summary>
        /// The work is posted to the dispatcher thread because this is also called from the timer's
        /// Elapsed handler. Each call sends at most one request.
        /// </summary>
        private void ReqRegisterDevice()
        {
            mainThreadDispatcher.BeginInvoke((Action)(() =>
                
                {
                    OneBtnMessageViewModel dialogViewModel;
                    // An empty queue in auto mode means nothing was selected, so a warning is
                    // shown and no timer or request is started.
                    if (!IsCheckedManual && ConnectDevices.Count == 0)
                    {
                        dialogViewModel = new OneBtnMessageViewModel();
                        dialogViewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NOITEM_SELECT");
                        dialogViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;

                        dialog.ShowDialog(this, dialogViewModel);
                    }
                    else
                    {
                        //메인 루틴 진입중
                        IsInProgressDevOption = true;

                        if (!IsCheckedManual)
                        {
                            //모니터링 요청 유효시간 계산시작  
                            m_DeviceConnectTimer.Start();

                            // The new unit starts with empty Guids and a generated name. Its
                            // address, port A and MAC come from the queue head, whose status
                            // becomes the in-progress text.
                            TransactionServer ts = new TransactionServer(Guid.Empty, Guid.Empty);
                            ts.Name = configMan.GetNewName(ts);
                            ts.NetInfo.SetAddress(ADDRESS_TYPE.FOR_DEVICE, ConnectDevices[0].IPAddress);
                            ts.NetInfo.SetPort(ADDRESS_TYPE.FOR_DEVICE_PORT_A, ConnectDevices[0].DevicePort);
                            ts.NetInfo.m_strMacAddress = ConnectDevices[0].MACAddress;
                            ts.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
                            ts.SystemUuid = DEF_VALUE.LOCAL_SYSTEM_GUID;
                            // Two keys are stored so OnChangeLanguage can rebuild this two-word
                            // text in another language.
                            ConnectDevices[0].StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_REGISTER") + " " + (string)TranslationManager.Instance.Translate("IDS_CMS_IN_PROGRESS");
                            ConnectDevices[0].StrLanguageKey = "IDS_CMS_REGISTER";
                            ConnectDevices[0].StrLanguageKey2 = "IDS_CMS_IN_PROGRESS";

                            // Saved before RemoveAt so the timeout handler can still find this
                            // device's row after it leaves the queue.
                            connectDeviceMac = ConnectDevices[0].MACAddress;

                            ConnectDevices.RemoveAt(0);

                            LogInInfo loginInfo = configMan.GetLoginInfo();

                            // The request carries the new unit plus an SmAssignInfo built from the
                            // current login's address and the unit's parent Guid.
                            SmAssignInfo smInfo = new SmAssignInfo();
                            smInfo.m_strAddress = loginInfo.m_strAddress;
                            smInfo.m_nPort = (ushort)loginInfo.m_nSMSelectedType;
                            smInfo.m_nSiteGuid = ts.ParentUuid;
                            configMan.RequestCall(REQ_TYPE.SM, SUB_REQ_TYPE.SET_SM_ASSIGN, new List<BaseObj>() { ts, smInfo });
                        }
                        else
                        {
                            // Checks run in order, and the first failure picks the message: empty
                            // IP, malformed IP, empty port, then a port that isn't all digits or
                            // doesn't fit a ushort. For example, "70000" passes IsNumeric but
                            // fails ushort.TryParse, so it gives IDS_CMS_MSG_CONFIRM_PORT.
                            string message = "";
                            bool isOk = true;
                            ushort portValue;
                            
                            if (InputIP == "")
                            {
                                isOk = false;
                                message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_IP");
                            }
                            else if (!CMCommUtil.IsValidIP(InputIP))
                            {
                                isOk = false;
                                message = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR");
                            }
                            else if (InputPort == "") 
                            {
                                isOk = false;
                                message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_PORT_NUMBER");
                            }
                            else if (!IsNumeric(InputPort) || !ushort.TryParse(InputPort, out portValue))
                            {
                                isOk = false;
                                message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT");
                            }

                            // On failure the busy flag set above is cleared again, and no timer or
                            // request is started.
                            if(!isOk){
                                dialogViewModel = new OneBtnMessageViewModel();
                                dialogViewModel.Message = message;
                                dialogViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                                dialog.ShowDialog(this, dialogViewModel);
                                IsInProgressDevOption = false;
                            }
                            else
                            {
                                //모니터링 요청 유효시간 계산시작  
                                m_DeviceConnectTimer.Start();

                                TransactionServer ts = new TransactionServer(Guid.Empty, Guid.Empty);
                                ts.Name = configMan.GetNewName(ts);
                                ts.NetInfo.SetAddress(ADDRESS_TYPE.FOR_DEVICE, InputIP);
                                // Validation above has already shown that InputPort parses as a
                                // ushort.
                                ts.NetInfo.SetPort(ADDRESS_TYPE.FOR_DEVICE_PORT_A, Convert.ToUInt16(InputPort));
                                ts.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
                                ts.SystemUuid = DEF_VALUE.LOCAL_SYSTEM_GUID;

                                LogInInfo loginInfo = configMan.GetLoginInfo();

                                SmAssignInfo smInfo = new SmAssignInfo();
                                smInfo.m_strAddress = loginInfo.m_strAddress;
                                smInfo.m_nPort = (ushort)loginInfo.m_nSMSelectedType;
                                smInfo.m_nSiteGuid = ts.ParentUuid;
                                configMan.RequestCall(REQ_TYPE.SM, SUB_REQ_TYPE.SET_SM_ASSIGN, new List<BaseObj>() { ts, smInfo });
                                }
                        }
                    }
                }));
        }

        /// <summary>
        /// Returns true for an empty string. Char.IsNumber also accepts Unicode numeric characters
        /// beyond 0 to 9, such as superscripts, so the port check pairs it with an empty check and
        /// ushort.TryParse.
        /// </summary>
        public bool IsNumeric(string value)
        {
            foreach (char c in value)
            {
                if (!Char.IsNumber(c))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread when a request gets no response within 45 seconds. Stopping
        /// first makes the auto-resetting timer fire once per Start. Manual requests get no
        /// handling here. In auto mode the row matching connectDeviceMac is marked
        /// IDS_CMS_MSG_NO_RES, and after a one-second pause on this thread the next queued device
        /// is requested.
        /// </summary>
        private void ElapseTimeLimitForDeviceConnectRequest(object o, ElapsedEventArgs e)
        {
            m_DeviceConnectTimer.Stop();

            if (isCheckedManual)
            {
            }
            else
            {
                foreach (DeviceIpScanModel item in transactionServers)
                {
                    if (connectDeviceMac == item.MACAddress)
                    {
                        item.StrStatus = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_NO_RES");
                        item.StrLanguageKey = "IDS_CMS_MSG_NO_RES";
                        item.StrLanguageKey2 = "";
                    }
                }
                if (ConnectDevices.Count > 0) // 다른 검색된장비도 자동연결요청 시도
                {
                    Thread.Sleep(1000);
                    ReqRegisterDevice();
                }
            }
        }

        /// <summary>
        /// Rebuilds each row's status text in the new language from its stored keys. A row with no
        /// key keeps its text, one key is translated alone, and two keys are translated and joined
        /// with a space, as for the in-progress status.
        /// </summary>
        private void OnChangeLanguage(Message message)
        {
            CommonLib.Language lan = CommonLib.Language.GetInstance();
            foreach (DeviceIpScanModel item in transactionServers)
            {
                if(item.StrLanguageKey == ""){ }
                else if(item.StrLanguageKey2 =="")
                    item.StrStatus = lan.GetText(item.StrLanguageKey);
                else
                    item.StrStatus = lan.GetText(item.StrLanguageKey) + " " + lan.GetText(item.StrLanguageKey2);
            }
        }

        public RelayCommand ClosePopupCommand
        {
            get { return new RelayCommand(ClosePopupExecute); }
        }

        private void ClosePopupExecute()
        {
        }
    }
}
