using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public partial class DeviceRegistrationViewModel : ConfigViewModel
    {
        #region -- Field --
        private IMessengerService messenger;
        private IDialogService dialog;
        private IConfigurationMan configMan;
        private Dispatcher mainThreadDispatcher;
        private DataCenter m_DataCenter = DataCenter.GetInstance();

        private UnitModel selectedUnit;
        private ObservableCollection<UnitModel> selectedUnits = new ObservableCollection<UnitModel>();
        private ObservableCollection<EnhancedTreeViewItem> devices = new ObservableCollection<EnhancedTreeViewItem>();
        private SortedList<Guid, List<UnitModel>> linearDevices = new SortedList<Guid, List<UnitModel>>();
        private DeviceConnectionInfoBaseViewModel selectedViewModel;
        private Site rootSite;
        private UserGroup adminUserGroup;
        private Window findDialog;
        private FindObjectViewModel findViewModel;
        private string title = "Information";
        private bool isEnabledDeviceConnectionInfoBaseView = true;
        private bool isCanChangeName;
        private bool isInProgressDevOption;

        // set while a changed device is being saved; the device pane shows the loading state
        public bool IsDoLoading;
        // true once an answer to a save has been handled (PopDeviceStatus)
        public bool isDiscard = true;
        // IP install: the answers counted against the requests sent (DeviceAutoRegisterViewModel.EvtDeviceIPInstall)
        public int m_IPInstallFormCnt = -1;
        public int m_IPInstallResCnt;

        private Recorder ReqDeviceInfo;
        private Camera ReqCameraInfo;
        #endregion

        #region -- Singleton Pattern --
        private static DeviceRegistrationViewModel instance;
        private DeviceRegistrationViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
            mainThreadDispatcher = Dispatcher.CurrentDispatcher;
        }
        public static DeviceRegistrationViewModel Instance
        {
            get
            {
                if (instance == null) instance = new DeviceRegistrationViewModel();
                return instance;
            }
        }
        #endregion

        #region -- Property --
        // the selected device as edited in the pane (a copy); OriginalSelectedUnit is its node in the tree
        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                OriginalSelectedUnit = value == null ? null : (CMCommUtil.FindUnitModelByUID(Devices, value.UID) ?? value);
                selectedUnit = value == null ? null : new UnitModel(value.Unit.Copy());
                if (OriginalSelectedUnit != null && !selectedUnits.Contains(OriginalSelectedUnit))
                    SelectedUnits = new ObservableCollection<UnitModel>() { OriginalSelectedUnit };
                RaisePropertyChanged("SelectedUnit");
                RaisePropertyChanged("IsSetupPageBtnEnabled");
                DetermineNameCanBeChangedOrNot();
                ChangeDeviceConnectionInfoView(selectedUnit);
            }
        }

        public UnitModel OriginalSelectedUnit { get; private set; }

        public ObservableCollection<UnitModel> SelectedUnits
        {
            get { return selectedUnits; }
            set
            {
                selectedUnits = value;
                RaisePropertyChanged("SelectedUnits");
            }
        }

        public ObservableCollection<EnhancedTreeViewItem> Devices
        {
            get { return devices; }
            set
            {
                devices = value;
                RaisePropertyChanged("Devices");
            }
        }

        public DeviceConnectionInfoBaseViewModel SelectedViewModel
        {
            get { return selectedViewModel; }
            set
            {
                selectedViewModel = value;
                RaisePropertyChanged("SelectedViewModel");
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }

        public bool IsEnabledDeviceConnectionInfoBaseView
        {
            get { return isEnabledDeviceConnectionInfoBaseView; }
            set
            {
                isEnabledDeviceConnectionInfoBaseView = value;
                RaisePropertyChanged("IsEnabledDeviceConnectionInfoBaseView");
            }
        }

        public bool IsCanChangeName
        {
            get { return isCanChangeName; }
            set
            {
                isCanChangeName = value;
                RaisePropertyChanged("IsCanChangeName");
            }
        }

        public bool IsInProgressDevOption
        {
            get { return isInProgressDevOption; }
            set
            {
                isInProgressDevOption = value;
                RaisePropertyChanged("IsInProgressDevOption");
            }
        }

        public bool IsSetupPageBtnEnabled
        {
            get { return selectedUnit != null && (selectedUnit.Unit is Recorder || selectedUnit.Unit is Camera || selectedUnit.Unit is TransactionServer); }
        }

        public RenameCamerasPopUpViewModel RenameSetupPopup { get; set; }

        // The pop-up panes are made when first opened, after the view has bound to them.
        private AddMediaGatewayViewModel addMediaGatewayViewModel;
        private AddTransactionServerViewModel addTransactionServerViewModel;
        private DeviceAutoRegisterViewModel deviceAutoRegisterViewModel;

        public AddMediaGatewayViewModel AddMediaGatewayViewModel
        {
            get { return addMediaGatewayViewModel; }
            set { addMediaGatewayViewModel = value; RaisePropertyChanged("AddMediaGatewayViewModel"); }
        }

        public AddTransactionServerViewModel AddTransactionServerViewModel
        {
            get { return addTransactionServerViewModel; }
            set { addTransactionServerViewModel = value; RaisePropertyChanged("AddTransactionServerViewModel"); }
        }

        public DeviceAutoRegisterViewModel DeviceAutoRegisterViewModel
        {
            get { return deviceAutoRegisterViewModel; }
            set { deviceAutoRegisterViewModel = value; RaisePropertyChanged("DeviceAutoRegisterViewModel"); }
        }
        public DeviceConnectionInfoViewModel DeviceConnectionInfoViewModel { get; set; }
        public CameraConnectionInfoViewModel CameraConnectionInfoViewModel { get; set; }
        public SensorConnectionInfoViewModel SensorConnectionInfoViewModel { get; set; }
        public SensorConnectionInfoViewModel ExternalDeviceConnectionInfoViewModel { get; set; }
        public EposConnectoinInfoViewModel EposConnectoinInfoViewModel { get; set; }
        public MediaGatewayConnectionInfoViewModel MediaGatewayConnectionInfoViewModel { get; set; }
        public TransactionServerConnectionInfoViewModel TransactionServerConnectionInfoViewModel { get; set; }

        private DeviceImportExportUpdateViewModel deviceImportExportUpdateViewModel;
        public DeviceImportExportUpdateViewModel DeviceImportExportUpdateViewModel
        {
            get { return deviceImportExportUpdateViewModel; }
            set
            {
                deviceImportExportUpdateViewModel = value;
                RaisePropertyChanged("DeviceImportExportUpdateViewModel");
            }
        }
        #endregion

        public override void StartService()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            messenger.Messenger.Register<Message>("AddUnitList", OnAddUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnDeleteUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnUpdateUnitList);
            messenger.Messenger.Register<Message>("ResGetIPAddrForModify", ResGetIPAddrForModify);
            messenger.Messenger.Register<Message>("ResGetIPAddrForMSCameraModify", ResGetIPAddrForMSCameraModify);
            messenger.Messenger.Register<Message>("ResGetMGDDNSIPAddr", ResGetMGDDNSIPAddr);
            messenger.Messenger.Register<Message>("GetMSSystemSetting", ResGetMSSystemSetting);
            messenger.Messenger.Register<Message>("ResDDNSTest", ResDDNSTest);
            messenger.Messenger.Register<Message>("EvtDDNSTest", EvtDDNSTest);
            messenger.Messenger.Register<Message>("ReqCheckPopChangeMediaGateway", ReqCheckPopChangeMediaGateway);
            messenger.Messenger.Register<Message>("RequestChangeMediaGateway", RequestChangeMediaGateway);
            messenger.Messenger.Register<Message>("ResChangeMGInfo", OnMovedToMediaGateway);
            messenger.Messenger.Register<Message>("RenameCameras", RequestRenameCameras);
            messenger.Messenger.Register<Message>("UseDevicesName", OnChangeUseDeviceNameOption);
            messenger.Messenger.Register<Message>("ChangeLanguage", OnChangeLanguage);
            messenger.Messenger.Register<Message>("EvtIsInProgressDevOption", EvtIsInProgressDevOption);
            messenger.Messenger.Register<Message>("OnResponse", OnResponse);
            messenger.Messenger.Register<Message>("OnResponse", OnSaveAnswer);
            messenger.Messenger.Register<Message>("UpdateDeviceConnect", m => EndLoading());

            configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>());
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
            // Panes left open stop with the screen: their handlers would take other screens' answers.
            AddMediaGatewayViewModel?.StopService();
            AddTransactionServerViewModel?.StopService();
            DeviceAutoRegisterViewModel?.StopService();

            if (findDialog != null)
            {
                findDialog.Close();
                findDialog = null;
            }
            if (findViewModel != null)
            {
                findViewModel.Dispose();
                findViewModel = null;
            }
        }

        // OnResponse ends the loading state on CMD_* acks; here a connect/disconnect ends it with CONNECT_STATUS
        // (UpdateDeviceConnect) and a recorder or camera save with its UPDATE_UNIT answer.
        private void OnSaveAnswer(Message message)
        {
            RequestObj res = message.Payload as RequestObj;
            if (res != null && res.m_nCommand == REQ_TYPE.UPDATE_UNIT && (res.m_nSubCommand == SUB_REQ_TYPE.RECORDER || res.m_nSubCommand == SUB_REQ_TYPE.CAMERA))
                EndLoading();
        }

        // A moved device is drawn again under its new media gateway: the tree is read anew.
        private void OnMovedToMediaGateway(Message message)
        {
            messenger.DoLoading(false);
            if (((RequestObj)message.Payload).m_nResCode != RES_CODE.SUCCESS)
                return;
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>());
        }

        private void EndLoading()
        {
            if (!IsDoLoading)
                return;
            IsDoLoading = false;
            if (DeviceConnectionInfoViewModel != null)
                DeviceConnectionInfoViewModel.m_DeviceConnectTimer.Stop();
            if (CameraConnectionInfoViewModel != null)
                CameraConnectionInfoViewModel.MSCameraConnectionInfoViewModel.m_DeviceConnectTimer.Stop();
            messenger.DoLoading(false);
        }

        // a name or description typed in the pane and not applied yet
        public override bool CheckModification()
        {
            BaseUnit stored = selectedUnit == null || selectedUnit.BaseUnit == null ? null : configMan.GetUnitWithUID(selectedUnit.UID);
            return stored != null && (stored.Name != selectedUnit.BaseUnit.Name || stored.Description != selectedUnit.BaseUnit.Description);
        }

        // the device's own web set-up page
        private void PopDeviceSetupExecute()
        {
            if (selectedUnit != null && selectedUnit.Unit is TransactionServer)
            {
                PopTSDeviceSetupExecute();
                return;
            }

            NetworkInfo netInfo = selectedUnit == null ? null : selectedUnit.Unit is Recorder ? ((Recorder)selectedUnit.Unit).NetInfo
                                  : selectedUnit.Unit is Camera ? ((Camera)selectedUnit.Unit).NetInfo : null;
            if (netInfo == null || string.IsNullOrEmpty(netInfo.GetAddress(ADDRESS_TYPE.LOCAL)))
            {
                OneBtnMessageViewModel oneVm = new OneBtnMessageViewModel();
                oneVm.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_MSG_SELECT_DEVICE");
                oneVm.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, oneVm);
                return;
            }

            string strURL = string.Format("http://{0}:{1}", netInfo.GetAddress(ADDRESS_TYPE.LOCAL), netInfo.GetPort(ADDRESS_TYPE.LOCAL_OCX));
            System.Diagnostics.Process.Start(GetSystemDefaultBrowser(), strURL);
        }
    }
}
