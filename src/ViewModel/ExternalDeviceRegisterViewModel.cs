/*
 * Runs the external-recorder registration flow as one shared view model instance. StartService
 * subscribes two messenger topics and builds a blank connection form with MAC entry enabled.
 * RegisterDeviceCommand then requests the local IP address. The reply is validated and written
 * into the recorder, which is sent as a configuration request. Result messages whose data is a
 * Recorder are turned into a localized warning dialog by PopDeviceStatus. StartService must run
 * before the command or handlers are used, since the connection form is null until then.
 */
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using LogLib;
using Microsoft.Practices.Unity;
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace ConfigurationManager.ViewModel
{
    public class ExternalDeviceRegisterViewModel : ObservableObject
    {
        #region Singleton
        private static ExternalDeviceRegisterViewModel instance;
        public static ExternalDeviceRegisterViewModel Instance
        {
            get
            {
                // Created lazily on first access; every later caller shares this object and its
                // subscriptions.
                if (instance == null)
                    instance = new ExternalDeviceRegisterViewModel();
                return instance;
            }
        }

        private ExternalDeviceRegisterViewModel()
        {
            // Services come from the application's Unity container, so they must be registered
            // before Instance is first read.
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            // Captures the dispatcher of whichever thread first reads Instance.
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }
        #endregion

        #region Service
        private readonly IConfigurationMan configMan;
        private readonly IMessengerService messenger;
        private readonly IDialogService dialog;
        private readonly Dispatcher mainThreadDispatcher;

        public void StartService()
        {
            messenger.Messenger.Register<Message>("OnResponse", this.OnResponse);
            messenger.Messenger.Register<Message>("ResGetIPAddrForExRegister", this.ResGetIPAddrForExRegister);

            // The placeholder Recorder has empty GUIDs and the default recorder type. The real
            // identity and network fields are filled in from user input and in
            // ResGetIPAddrForExRegister.
            ExternalDeviceConnectionInfoViewModel = new ExternalDeviceConnectionInfoViewModel(new DeviceModel(new Recorder(Guid.Empty, Guid.Empty, default(RECORDER_TYPE))));
            // MAC entry is switched on because registration rejects a device whose MAC fails
            // CMCommUtil.IsValidMAC.
            ExternalDeviceConnectionInfoViewModel.IsMACEnabled = true;
        }

        public void StopService()
        {
            // Removes this object's messenger subscriptions, including both handlers added in
            // StartService.
            messenger.Messenger.DeRegister(this);
        }
        #endregion

        #region ViewModel
        private ExternalDeviceConnectionInfoViewModel externalDeviceConnectionInfoViewModel;

        public ExternalDeviceConnectionInfoViewModel ExternalDeviceConnectionInfoViewModel
        {
            get { return externalDeviceConnectionInfoViewModel; }
            set
            {
                externalDeviceConnectionInfoViewModel = value;
                // Raising the change lets the bound view pick up the fresh form each time
                // StartService replaces it.
                RaisePropertyChanged("ExternalDeviceConnectionInfoViewModel");
            }
        }
        #endregion

        private void OnResponse(Message message)
        {
            // The payload is expected to be a RequestObj. The first item of m_lstData decides
            // whether the response concerns a recorder.
            RequestObj ReqObj = (RequestObj)message.Payload;

            // Uses an exact GetType comparison, so only plain Recorder items pass and subclasses
            // are ignored.
            if (ReqObj.m_lstData[0].GetType() != typeof(Recorder))
                return;

            PopDeviceStatus(ReqObj);
        }

        #region Command : RegisterDeviceCommand
        public RelayCommand RegisterDeviceCommand
        {
            // A new RelayCommand is built on every read; it holds no state of its own.
            get { return new RelayCommand(RegisterDeviceExecute); }
        }

        private void RegisterDeviceExecute()
        {
            // Only asks for the local IP address. Registration continues in
            // ResGetIPAddrForExRegister when a message arrives on that topic.
            messenger.ReqGetIPAddrForExRegister("request");
        }
        #endregion

        #region Register Device
        private void ResGetIPAddrForExRegister(Message message)
        {
            // Works on the Recorder that backs the form, so the values the user entered are
            // already on this object.
            Recorder recorder = (Recorder)this.ExternalDeviceConnectionInfoViewModel.SelectedUnit.BaseUnit;
            // The payload carries the IP string that becomes the recorder's management address
            // below.
            string myIP = (string)message.Payload;

            // Checks run in the order port, IP, then MAC. The first failure shows a warning and
            // stops, so nothing is sent. For example, a management port of 70000 or -1 fails here.
            if (recorder.NetInfo.GetPort(ADDRESS_TYPE.MGMT) < 0 || recorder.NetInfo.GetPort(ADDRESS_TYPE.MGMT) > 65535)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_DEVICE_PORT") as string;
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageViewModel);
                return;
            }

            if (CMCommUtil.IsValidIP(myIP) == false)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR") as string;
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageViewModel);
                return;
            }

            if (CMCommUtil.IsValidMAC(((DeviceModel)ExternalDeviceConnectionInfoViewModel.SelectedUnit).MACAll) == false)
            {
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_MAC_ADDR") + "\n" + TranslationManager.Instance.Translate("IDS_CMS_MAC_VALID");
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageViewModel);
                return;
            }

            // Attaches the recorder to the default management parent.
            recorder.ParentUuid = DEF_VALUE.DEFAULT_MGMT_UID;
            recorder.NetInfo.m_strModelName = recorder.NetInfo.m_strModelName;
            // The display names are taken from the model type string, and Name2 copies Name.
            recorder.Name = recorder.NetInfo.m_strModelType;
            recorder.Name2 = recorder.Name;
            // The channel type is the sum of the two enum values, cast back to CHANNEL_TYPE.
            recorder.ChannelType = (CHANNEL_TYPE)((int)VENDOR_TYPE.IP_MODULE + (int)DEVICE_TYPE.RECORDER);
           
            // Exact, case-sensitive match on the model type; any other type gets the second vendor
            // name.
            if (recorder.NetInfo.m_strModelType == "Sanyo DVR")
                recorder.NetInfo.m_strVendorName = "Sanyo";
            else
                recorder.NetInfo.m_strVendorName = "Quavilor";

            recorder.NetInfo.m_strMacAddress = ((DeviceModel)ExternalDeviceConnectionInfoViewModel.SelectedUnit).MACAll;
            recorder.NetInfo.SetAddress(ADDRESS_TYPE.MGMT, myIP);

            // An address of exactly "..." is stored as an empty string instead.
            if (recorder.NetInfo.GetAddress(ADDRESS_TYPE.MGMT) == "...") recorder.NetInfo.SetAddress(ADDRESS_TYPE.MGMT, "");

            recorder.Extension = true;
            recorder.PeerAddress = recorder.NetInfo.GetAddress(ADDRESS_TYPE.MGMT) + ":" + recorder.NetInfo.GetPort(ADDRESS_TYPE.MGMT);

            // Nothing is checked on return here. Result dialogs come from PopDeviceStatus through
            // OnResponse messages.
            configMan.RequestCall(REQ_TYPE.CFG, SUB_REQ_TYPE.CFG_EXTDEVICE_REGI, new List<BaseObj>() { recorder });

            // Stopping and starting again replaces the form with a blank Recorder, ready for the
            // next device. It also subscribes both handlers again after removing the old
            // subscriptions.
            StopService();
            StartService();

            messenger.ReqInitPAddrForRefresh("request");
        }
        #endregion

        /// <summary>
        /// 콜백메시지를 받을 UI에보여줌(등록화면에)
        /// </summary>
        public void PopDeviceStatus(RequestObj ResObj)
        {
            Language language = Language.GetInstance();
            string strMessage = "";

            // Only responses to the external-device registration request produce a dialog; any
            // other command or sub-command is ignored.
            if (ResObj.m_nCommand == REQ_TYPE.CFG && ResObj.m_nSubCommand == SUB_REQ_TYPE.CFG_EXTDEVICE_REGI)
            {
                // Each result code maps to a localized text. Most texts come from
                // Language.GetText, but DEF_STATUS_NOT_ALLOW_PORT uses TranslationManager. Several
                // codes share the connection-failure text.
                switch (ResObj.m_nResCode)
                {
                    case RES_CODE.OK:
                        strMessage = language.GetText("IDS_CMS_MSG_REGISTERED");
                        break;
                    case RES_CODE.DEF_STATUS_ALREADY_REGISTERED:
                        strMessage = language.GetText("IDS_CMS_MSG_DUPLICATED_DEVICE");
                        break;
                    case RES_CODE.DEF_STAUS_DUPLICATED_ADDR:
                        strMessage = language.GetText("IDS_CMS_MSG_DUPLICATED_ADDRESS");
                        break;
                    case RES_CODE.DEF_STAUS_DUPLICATED_MAC:
                        strMessage = language.GetText("IDS_CMS_MSG_DUPLICATED_MAC");
                        break;
                    case RES_CODE.ERR_PASSWORD_MISMATCH:
                        strMessage = language.GetText("IDS_CMS_POP_NOTMATCH_PW");
                        break;
                    case RES_CODE.ERR_UNAUTHORIZED_USER:
                        strMessage = language.GetText("IDS_CMS_MSG_CONFIRM_ID");
                        break;
                    case RES_CODE.NOT_PERMITTED:
                    case RES_CODE.ERR_NOT_PERMITTED:
                        strMessage = language.GetText("IDS_CMS_MSG_ERR_PERMISSION");
                        break;
                    case RES_CODE.SERVER_ERROR:
                        strMessage = language.GetText("IDS_CMS_MSG_ERR_NETWORK");
                        break;
                    case RES_CODE.FAIL_CONNECTION:
                        strMessage = language.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        break;
                    case RES_CODE.FAIL_EXTERNAL_CONNECTION:
                        strMessage = language.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        break;
                    case RES_CODE.TOO_MANY_LOGIN_USER:
                        strMessage = language.GetText("IDS_CMS_LOGIN_USER_FULL");
                        break;
                    case RES_CODE.NOT_AVAILABLE_DATA:
                        strMessage = language.GetText("IDS_CMS_MSG_NO_RES");
                        break;
                    case RES_CODE.DEF_STATUS_INVALID_VERSION:
                        strMessage = language.GetText("IDS_CMS_ERR_VERSION_INCOMPATIBLE");
                        break;
                    case RES_CODE.ERR_INSTALLED_ERR_DDNS:
                        strMessage = language.GetText("IDS_CMS_ERR_DDNS");
                        break;
                    case RES_CODE.ERR_INSTALLED_ERR_UPNP_FAIL:
                        // The connection-failure text is followed by the server label, separated
                        // by " - ".
                        strMessage = language.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + " - " + language.GetText("IDS_CMS_SERVER");
                        break;
                    case RES_CODE.DEF_STATUS_NOT_ALLOW_PORT:
                        strMessage = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_CONFIRM_PORT");
                        break;
                    case RES_CODE.LOGIN_TIME_MISMATCH:
                        strMessage = language.GetText("IDS_CMS_MSG_FAIL_CONNECTION");
                        // Shows the generic connection-failure text and also writes the time
                        // mismatch to the error log.
                        LogManager.OutputDebugString(LogManager.LOG_TYPE.LOG_TYPE_ERROR, this, "Res ERR_LOGIN_TIME_MISMATCH", SUB_LOG_TYPE.NONE);
                        break;
                    case RES_CODE.ERR_DUPLICATE_LOGIN:
                        strMessage = language.GetText("IDS_CMS_MSG_FAIL_LOGIN_3TIMES");
                        break;
                    case RES_CODE.ERR_OTHER_MANAGER_CONNECTED:
                        strMessage = language.GetText("IDS_CMS_ANOTHER_MG");
                        break;
                    case RES_CODE.ERR_LOGIN_FAILED:
                        strMessage = language.GetText("IDS_CMS_MSG_ERR_LOGIN");
                        break;
                    case RES_CODE.ERR_TIME_SYNCHRONIZATION_FAILED:
                        strMessage = language.GetText("IDS_CMS_NOTSUPPORT_PROTOCOL");
                        break;
                    case RES_CODE.ERR_UNKNOWN:
                        // Unknown errors are logged only; the method returns before any dialog is
                        // built.
                        LogManager.OutputDebugString(LogManager.LOG_TYPE.LOG_TYPE_ERROR, this, "Res ERR_UNKNOWN", SUB_LOG_TYPE.NONE);
                        return;
                    default:
                        // Unlisted codes append the enum's ToString output directly, with no
                        // separator, to the connection-failure text.
                        strMessage = language.GetText("IDS_CMS_MSG_FAIL_CONNECTION") + ResObj.m_nResCode.ToString();
                        break;
                }

                // Every case that reaches here, including a successful OK, is shown in a
                // one-button dialog with the warning icon.
                OneBtnMessageViewModel oneBtnMessageViewModel = new OneBtnMessageViewModel();
                oneBtnMessageViewModel.Message = strMessage;
                oneBtnMessageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneBtnMessageViewModel);
            }
        }
    }
}
