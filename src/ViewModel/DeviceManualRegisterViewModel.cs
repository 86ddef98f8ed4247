/*
 * Manages manual registration of a device under a selected unit. StartService needs SelectedMG to
 * be set first: it subscribes to two messenger topics and builds a fresh connection form around an
 * empty Recorder whose parent is that unit. RegisterDeviceCommand asks the messenger for an IP
 * address. When the reply arrives on ResGetIPAddrForRegister, the form is validated,
 * IsInProgressDevOption is raised and a connect request is sent through configMan. The
 * "OnResponse" reply clears the busy flag, shows a result dialog through PopDeviceStatus, and on
 * success adds the device to RegisteredDevices. That list's count of the four listed model types
 * decides, unless the wizard license is active, whether the form dims its network-interface-wizard
 * option.
 */
using CommonLib;
using CommonLib.Channels;
using CommonLib.Messages;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using LogLib;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    /// <summary>
    /// One object is shared through Instance, so field values such as ManualAddDevice, IsMS and
    /// RegisteredDevices persist between StartService/StopService cycles.
    /// </summary>
    public class DeviceManualRegisterViewModel : ObservableObject
    {
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        /// <summary>
        /// Captured in the constructor, so this is the dispatcher of whichever thread first reads
        /// Instance; PopDeviceStatus marshals its timeout prompt onto it.
        /// </summary>
        private readonly Dispatcher mainThreadDispatcher;
        /// <summary>
        /// Created lazily by Instance with no locking.
        /// </summary>
        private static DeviceManualRegisterViewModel instance = null;

        private DeviceConnectionInfoViewModel manualAddDevice;
        private UnitModel selectedMG;
        private bool isMS;
        /// <summary>
        /// True from the moment a connect request is sent until the matching "OnResponse" reply is
        /// handled.
        /// </summary>
        private bool isInProgressDevOption = false;
        private ObservableCollection<EnhancedTreeViewItem> units;
        /// <summary>
        /// Initialised here so the Units setter and GetFreeNIWCnt can clear and iterate it before
        /// anything is assigned.
        /// </summary>
        private ObservableCollection<DeviceModel> registeredDevices = new ObservableCollection<DeviceModel>();

        public static DeviceManualRegisterViewModel Instance
        {
            get
            {
                if (instance == null) instance = new DeviceManualRegisterViewModel();
                return instance;
            }
        }
        private DeviceManualRegisterViewModel()
        {
            this.configMan = App.GetContainer().Resolve<IConfigurationMan>();
            this.messenger = App.GetContainer().Resolve<IMessengerService>();
            this.dialog = App.GetContainer().Resolve<IDialogService>();
            // Dispatcher.CurrentDispatcher returns the current thread's dispatcher, creating one
            // if that thread has none yet.
            this.mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }

        public void StartService()
        {
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("ResGetIPAddrForRegister", ResGetIPAddrForRegister);
            Recorder recorder = new Recorder();
            // Throws NullReferenceException if SelectedMG has not been set before StartService.
            recorder.ParentUuid = this.SelectedMG.UID;
            // The form always starts from a new empty Recorder, so values typed in an earlier
            // session do not carry over.
            this.ManualAddDevice = new DeviceConnectionInfoViewModel(new DeviceModel(recorder));
            this.ManualAddDevice.IsVisibleConnect = false;
        }

        public void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        public bool IsInProgressDevOption
        {
            get { return isInProgressDevOption; }
            set
            {
                isInProgressDevOption = value;
                // The messenger is notified on every assignment, even when the value is unchanged.
                messenger.EvtIsInProgressDevOption(value);
                RaisePropertyChanged("IsInProgressDevOption");
            }
        }

        public DeviceConnectionInfoViewModel ManualAddDevice
        {
            get { return manualAddDevice; }
            set { manualAddDevice = value; RaisePropertyChanged("ManualAddDevice"); }
        }

        public UnitModel SelectedMG
        {
            get { return selectedMG; }
            set { selectedMG = value; this.RaisePropertyChanged("SelectedMG"); }
        }

        public bool IsMS
        {
            get { return isMS; }
            set
            {
                isMS = value;
                RaisePropertyChanged("IsMS");
            }
        }

        public ObservableCollection<EnhancedTreeViewItem> Units
        {
            get { return units; }
            set
            {
                units = value;
                RaisePropertyChanged("Units");

                // Rebuilds the list from the two-level tree: each top-level item's children are
                // copied as devices. Example: two units with 3 and 1 children give 4 entries. The
                // foreach casts every item to UnitModel, so another item type throws
                // InvalidCastException, and a null Units throws after the change notification has
                // been raised.
                RegisteredDevices.Clear();
                DeviceModel camera;
                foreach (UnitModel mg in units)
                {
                    foreach (UnitModel camera_ in mg.Children)
                    {
                        // Copy() keeps the list entries apart from the tree's own BaseUnit
                        // objects.
                        camera = new DeviceModel(camera_.BaseUnit.Copy());
                        RegisteredDevices.Add(camera);
                    }
                }
                // The self-assignment re-runs the RegisteredDevices setter purely for its side
                // effects: the change notification and the DimNIWCboItem recount, neither of which
                // Clear/Add trigger.
                this.RegisteredDevices = this.RegisteredDevices;
            }
        }

        public ObservableCollection<DeviceModel> RegisteredDevices
        {
            get { return registeredDevices; }
            set
            {
                registeredDevices = value;
                RaisePropertyChanged("RegisteredDevices");
                // Unless the wizard license is active, this dereferences ManualAddDevice, so
                // StartService must have run before the list is assigned.
                DimNIWCboItem();
            }
        }

        private void OnResponse(Message message)
        {
            RequestObj ResObj = (RequestObj)message.Payload;
            // Acts only on replies whose first data item is exactly a Recorder (a subclass is
            // rejected) or any Camera; all other replies are left alone. An empty m_lstData throws
            // here.
            if (ResObj.m_lstData[0].GetType() != typeof(Recorder) && !(ResObj.m_lstData[0] is Camera)) return;
            PopDeviceStatus(ResObj);
            // Cleared for every accepted reply, failures included, and only after PopDeviceStatus
            // has shown its result dialog.
            this.IsInProgressDevOption = false;

            if (ResObj.m_nResCode == RES_CODE.SUCCESS)
            {
                DeviceModel dev;
                // IsMS is read when the reply arrives, so it must still match the branch used for
                // the request; the cast to Camera below assumes the media-server branch was taken.
                if (IsMS)
                {
                    // Only the model name is taken from the reply; the entry is a media-server
                    // Recorder with empty GUIDs.
                    dev = new DeviceModel(new Recorder(Guid.Empty, Guid.Empty, RECORDER_TYPE.MEDIA_SERVER) {NetInfo = { m_strModelName = ((Camera)ResObj.m_lstData[0]).NetInfo.m_strModelName } });
                    RegisteredDevices.Add(dev);
                }
                else
                {
                    dev = new DeviceModel((BaseUnit)ResObj.m_lstData[0]);
                    RegisteredDevices.Add(dev);
                }
                // Needed because Add does not go through the RegisteredDevices setter that
                // normally triggers the recount.
                DimNIWCboItem();
            }
        }

        public RelayCommand RegisterDeviceCommand
        {
            // Each read creates a new RelayCommand instance.
            get { return new RelayCommand(RegisterDeviceExecute); }
        }

        /// <summary>
        /// Registration continues in ResGetIPAddrForRegister once the address comes back on that
        /// topic.
        /// </summary>
        private void RegisterDeviceExecute()
        {
            //수동 저장 버튼 동작.
            messenger.ReqGetIPAddrForRegister("request");
        }

        private void ResGetIPAddrForRegister(Message message)
        {
            // The form's selected unit must hold a Recorder; any other BaseUnit makes this cast
            // throw.
            Recorder recorder = (Recorder)ManualAddDevice.SelectedUnit.BaseUnit;
            string ipAddr = (string)message.Payload;

            if (recorder.NetInfo.m_strModelType == "SNS-SF004" || recorder.NetInfo.m_strModelType == "SNS-SF008" || recorder.NetInfo.m_strModelType == "SNS-SF016" || recorder.NetInfo.m_strModelType == "SSM-RS00")
            {
                // For the four listed model types, the method returns silently, with no dialog,
                // when at least one such device is already registered and the wizard capability is
                // not activated. Example: one registered and no license gives a count of 1, so it
                // returns; zero registered lets it proceed.
                if (GetFreeNIWCnt() != 0 && !LicenseHandler.CheckActivation(LICENSE_CAP.NETWORK_INTERFACE_WIZARD_ENABLE)) return;
            }

            OneBtnMessageViewModel ompVM;
            // Validation stops at the first failing check, which shows a single warning. The order
            // is device port, HTTP port, IP, MAC, ID. A port is checked against 0..65535 only when
            // its field is visible.
            if (ManualAddDevice.IsDevicePortVisible && (recorder.NetInfo.GetPort(ADDRESS_TYPE.CONTROL) < 0 || recorder.NetInfo.GetPort(ADDRESS_TYPE.CONTROL) > 65535))
            {
                ompVM = new OneBtnMessageViewModel();
                ompVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DEVICE_PORT");
                ompVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, ompVM);
            }
            else if ((ManualAddDevice.IsHttpPortVisible || ManualAddDevice.IsSpinHttpPortVisible) && (recorder.NetInfo.GetPort(ADDRESS_TYPE.WEB_SERVER) < 0 || recorder.NetInfo.GetPort(ADDRESS_TYPE.WEB_SERVER) > 65535))
            {
                ompVM = new OneBtnMessageViewModel();
                ompVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_HTTP_PORT");
                ompVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, ompVM);
            }
            else if (ManualAddDevice.IsIPVisible && !CMCommUtil.IsValidIP(ipAddr))
            {
                ompVM = new OneBtnMessageViewModel();
                ompVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR");
                ompVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, ompVM);
            }
            else if (ManualAddDevice.IsMACVisible && !CMCommUtil.IsValidMAC(((DeviceModel)ManualAddDevice.SelectedUnit).MACAll))
            {
                ompVM = new OneBtnMessageViewModel();
                // A fixed Korean note is appended after the translated text.
                ompVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_MAC_ADDR") + "\nMAC 주소는 6개의 16진수로 구성됩니다.";
                ompVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, ompVM);
            }
            else if (recorder.NetInfo.m_strID == "" && ManualAddDevice.IsIDEnabled)
            {
                ompVM = new OneBtnMessageViewModel();
                ompVM.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_EMPTY_ID");
                ompVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, ompVM);
            }
            else
            {
                // Set before the request is sent; OnResponse clears it.
                this.IsInProgressDevOption = true;

                if (isMS)
                {
                    // In media-server mode a separate Camera is built from the form's network
                    // fields, so the form's Recorder is left unchanged apart from the protocol
                    // type at 229.
                    Camera newCam = new Camera(Guid.Empty, Guid.Empty);
                    newCam.ParentUuid = this.SelectedMG.UID;
                    newCam.NetInfo.m_strModelName = recorder.NetInfo.m_strModelName;
                    // A vendor-name substring inside the model type is replaced before sending;
                    // the form's own value keeps the original text.
                    newCam.NetInfo.m_strModelType = recorder.NetInfo.m_strModelType.Replace("Fensafen", "Quavilor");
                    newCam.NetInfo.m_strVendorName = recorder.NetInfo.m_strVendorName;
                    newCam.NetInfo.m_nConnectType = recorder.NetInfo.m_nConnectType;
                    newCam.NetInfo.SetAddress(ADDRESS_TYPE.CONTROL, recorder.NetInfo.GetAddress(ADDRESS_TYPE.CONTROL));
                    newCam.NetInfo.m_strMacAddress = recorder.NetInfo.m_strMacAddress;
                    newCam.NetInfo.SetPort(ADDRESS_TYPE.CONTROL, recorder.NetInfo.GetPort(ADDRESS_TYPE.CONTROL));
                    newCam.NetInfo.SetPort(ADDRESS_TYPE.WEB_SERVER, recorder.NetInfo.GetPort(ADDRESS_TYPE.WEB_SERVER));
                    newCam.NetInfo.m_strDdnsID = recorder.NetInfo.m_strDdnsID;
                    newCam.NetInfo.m_strID = recorder.NetInfo.m_strID;
                    // Changes the form's Recorder, not the camera; the next line then copies that
                    // protocol onto the camera.
                    if (newCam.NetInfo.m_strModelType == "ONVIF") recorder.NetInfo.m_nDevProtocolType = DEVICE_PROTOCOL_TYPE.ONVIF;
                    newCam.NetInfo.m_nDevProtocolType = recorder.NetInfo.m_nDevProtocolType;
                    newCam.NetInfo.m_nMedProtocolType = recorder.NetInfo.m_nMedProtocolType;
                    // For IP connections this overwrites the control address copied at 223 with
                    // the messenger-supplied address.
                    if (recorder.NetInfo.m_nConnectType == CONNECT_TYPE.IP) newCam.NetInfo.SetAddress(ADDRESS_TYPE.CONTROL, ipAddr);
                    string pwForCopy = recorder.NetInfo.m_strPassword;
                    StrongPW pw = new StrongPW();
                    byte[] encryptPW = pw.EncryptPW(recorder.NetInfo.m_strPassword);
                    // BitConverter.ToString formats the encrypted bytes as uppercase hex pairs
                    // joined by hyphens, e.g. {0x0A, 0xFF} becomes "0A-FF".
                    newCam.NetInfo.m_strPassword = BitConverter.ToString(encryptPW);
                    configMan.RequestCall(REQ_TYPE.REQUEST, SUB_REQ_TYPE.CONNECT_ONVIF_CAM, new List<BaseObj> { newCam });
                    recorder.NetInfo.m_strPassword = pwForCopy;
                }
                else
                {
                    // In this branch the form's own Recorder is changed in place and sent, so the
                    // parent, model type and address edits remain visible in the form.
                    recorder.ParentUuid = this.SelectedMG.UID;
                    recorder.NetInfo.m_strModelType = recorder.NetInfo.m_strModelType.Replace("Fensafen", "Quavilor");
                    if (recorder.NetInfo.m_nConnectType == CONNECT_TYPE.IP)
                    {
                        // IP connections use the messenger address for both the control and the
                        // web-server address.
                        recorder.NetInfo.SetAddress(ADDRESS_TYPE.CONTROL, ipAddr);
                        recorder.NetInfo.SetAddress(ADDRESS_TYPE.WEB_SERVER, ipAddr);                        
                    }                        
                    else if (recorder.NetInfo.m_nConnectType == CONNECT_TYPE.DDNS)
                        recorder.NetInfo.SetAddress(ADDRESS_TYPE.WEB_SERVER, recorder.NetInfo.GetAddress(ADDRESS_TYPE.CONTROL));
                    // A control address that is exactly "..." is sent as an empty string.
                    if (recorder.NetInfo.GetAddress(ADDRESS_TYPE.CONTROL) == "...") recorder.NetInfo.SetAddress(ADDRESS_TYPE.CONTROL, "");
                    string pwForCopy = recorder.NetInfo.m_strPassword;
                    StrongPW pw = new StrongPW();
                    byte[] encryptPW = pw.EncryptPW(recorder.NetInfo.m_strPassword);
                    recorder.NetInfo.m_strPassword = BitConverter.ToString(encryptPW);
                    configMan.RequestCall(REQ_TYPE.REQUEST, SUB_REQ_TYPE.CONNECT_DEV, new List<BaseObj> { recorder });
                    // Restoring the typed password keeps the form showing it and means a retry
                    // encrypts the original text rather than the hex string from the previous
                    // attempt.
                    recorder.NetInfo.m_strPassword = pwForCopy;
                }
            }
        }

        public void DimNIWCboItem()
        {
            // With the wizard license active nothing is dimmed, and the option's existing state is
            // left as it is.
            if (LicenseHandler.CheckActivation(LICENSE_CAP.NETWORK_INTERFACE_WIZARD_ENABLE))
                return;
            // Example: a count of 0 passes false, while 2 passes true.
            ManualAddDevice.DimNIWCboItem(GetFreeNIWCnt() == 0 ? false : true);
        }

        private int GetFreeNIWCnt()
        {
            // Counts by exact match of dev.Model against the same four model types that
            // ResGetIPAddrForRegister checks.
            int freeCnt = 0;
            foreach (DeviceModel dev in RegisteredDevices)
            {
                string model = dev.Model;
                if(model == "SNS-SF004" || model == "SNS-SF008" || model == "SNS-SF016" || model == "SSM-RS00")
                    freeCnt++;
            }
            return freeCnt;
        }

        // 중복 장치 상태 설정에서 우선순위 장치 추가.
        private void ReqRegisterDevice(Recorder priorityDevice)
        {
            // The new Recorder is replaced at once by a copy of priorityDevice, so the object from
            // the reply is not the one that is sent.
            Recorder sendModelObj = new Recorder();
            sendModelObj = (Recorder)priorityDevice.Copy<BaseUnit>();
            RequestObj reqObj = new RequestObj(REQ_TYPE.REQUEST, SUB_REQ_TYPE.CONNECT_DEV);
            reqObj.m_lstData = new List<BaseObj> { sendModelObj };
            // The PARAM_TYPE.DOUBLE_CLICK parameter marks this resend apart from the first
            // request, which goes through the RequestCall overload without a parameter.
            reqObj.m_nParam = (int)PARAM_TYPE.DOUBLE_CLICK;
            configMan.RequestCall(reqObj);
        }

        public void PopDeviceStatus(RequestObj ResObj)
        {
            string strMsg = "";

            // Only connect requests (CONNECT_DEV or CONNECT_ONVIF_CAM) produce a dialog; any other
            // command returns without showing anything. Success also uses the warning-icon dialog
            // below.
            if (ResObj.m_nCommand == REQ_TYPE.REQUEST && (ResObj.m_nSubCommand == SUB_REQ_TYPE.CONNECT_DEV || ResObj.m_nSubCommand == SUB_REQ_TYPE.CONNECT_ONVIF_CAM))
            {
                // Most texts come from Language; ERR_DUPLICATED_PORT uses TranslationManager
                // instead.
                Language CommonLanguage = Language.GetInstance();

                switch (ResObj.m_nResCode)
                {
                    case RES_CODE.SUCCESS:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_REGISTERED");
                        break;
                    case RES_CODE.ERR_DUPLICATED_SERIAL:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_DEVICE");
                        break;
                    case RES_CODE.ERR_DUPLICATED_ADDRESS:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_ADDRESS");
                        break;
                    case RES_CODE.ERR_DUPLICATED_MAC:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_DUPLICATED_MAC");
                        break;
                    case RES_CODE.ERR_LOGIN_WRONG_PASSWORD:
                        strMsg = CommonLanguage.GetText("IDS_CMS_POP_NOTMATCH_PW");
                        break;
                    case RES_CODE.ERR_LOGIN_WRONG_ID:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_CONFIRM_ID");
                        break;
                    case RES_CODE.ERR_TIMEOUT:
                        // On timeout a yes/no prompt is shown synchronously on the captured
                        // dispatcher; confirming resends the reply's device through
                        // ReqRegisterDevice.
                        mainThreadDispatcher.Invoke(new Action(delegate() {
                            TwoBtnMessageViewModel ctmVM = new TwoBtnMessageViewModel();
                            ctmVM.Message = CommonLanguage.GetText("IDS_CMS_MSG_INUSE_CONNECT");
                            ctmVM.MessageType = IMAGE_TYPE.WARNING_ICON;
                            if (dialog.ShowDialog(this, ctmVM).Value)
                            {
                                //  우선순위 장치 추가
                                Recorder priorityDevice = (Recorder)ResObj.m_lstData[0];
                                ReqRegisterDevice(priorityDevice);
                            }
                        }));
                        // Returns so the generic one-button dialog is not shown as well.
                        return;
                    case RES_CODE.ERR_PERMISSION:
                    case RES_CODE.ERR_NO_PERMISSION:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_ERR_PERMISSION");
                        break;
                    case RES_CODE.ERR_WRONG_MODEL:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MODEL_MISMATCH");
                        break;
                    case RES_CODE.ERR_MEDIA_SERVER:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_ERR_NETWORK");
                        break;
                    case RES_CODE.ERR_CONNECTION_RTSP:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        break;
                    case RES_CODE.ERR_TIMEOUT_RTSP:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        break;
                    case RES_CODE.ERR_WEBCLIENT_LIMIT:
                        strMsg = CommonLanguage.GetText("IDS_CMS_LOGIN_USER_FULL");
                        break;
                    case RES_CODE.ERR_UNKNOWN_MODEL:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_NO_RES");
                        break;
                    case RES_CODE.ERR_CONNECTION_DISCONNECTION:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + " - " + CommonLanguage.GetText("IDS_CMS_SERVER");
                        break;
                    case RES_CODE.ERR_DUPLICATED_PORT:
                        strMsg = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT");
                        break;
                    case RES_CODE.ERR_INVALID_PORT:
                        strMsg = CommonLanguage.GetText("IDS_CMS_INVALID_RANGE");
                        break;
                    case RES_CODE.ERR_INVALID_MAC:
                        strMsg = CommonLanguage.GetText("IDS_CMS_ERR_MAC");
                        break;
                    case RES_CODE.ERR_LOGIN:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_ERR_LOGIN");
                        break;
                    case RES_CODE.ERR_VERSION_INCOMPATIBLE:
                        strMsg = CommonLanguage.GetText("IDS_CMS_ERR_VERSION_INCOMPATIBLE");
                        break;
                    case RES_CODE.ERR_DDNS:
                        strMsg = CommonLanguage.GetText("IDS_CMS_ERR_DDNS");
                        break;
                    case RES_CODE.ERR_LOGIN_TIME_MISMATCH:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        LogManager.OutputDebugString(4, this, "Res ERR_LOGIN_TIME_MISMATCH");
                        break;
                    case RES_CODE.ERR_LOGIN_FAIL_3TIMES:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_LOGIN_3TIMES");
                        break;
                    case RES_CODE.ERR_ANOTHER_MG:
                        strMsg = CommonLanguage.GetText("IDS_CMS_ANOTHER_MG");
                        break;
                    case RES_CODE.ERR_NOT_SUPPORTED_PROTOCOL:
                        strMsg = CommonLanguage.GetText("IDS_CMS_NOTSUPPORT_PROTOCOL");
                        break;
                    case RES_CODE.ERR_UNKNOWN:
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        LogManager.OutputDebugString(4, this, "DeviceManualRegisterViewModel SetDeviceStatus : ResCode is ERR_UNKNOWN");
                        break;
                    default:
                        // The result code is appended straight after the text, with no separator.
                        strMsg = CommonLanguage.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + ResObj.m_nResCode;
                        LogManager.OutputDebugString(4, this, "DeviceManualRegisterViewModel : ResCode is not defineded. default ");
                        break;
                }

                OneBtnMessageViewModel ompVM = new OneBtnMessageViewModel();
                ompVM.Message = strMsg;
                ompVM.MessageType = IMAGE_TYPE.WARNING_ICON; ;
                // Unlike the timeout prompt, this dialog is shown on the calling thread.
                dialog.ShowDialog(this, ompVM);
            }

            return;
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
