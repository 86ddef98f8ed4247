using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using CommonLib;
using CommonLib.Channels;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class ExternalComponentRegistrationViewModel : ConfigViewModel
    {
        #region -- Field --
        private IConfigurationMan configMan;
        private IMessengerService messenger;
        private IDialogService dialog;
        private ObservableCollection<EnhancedTreeViewItem> devices;
        private UnitModel selectedUnit;
        private DeviceConnectionInfoBaseViewModel selectedViewModel;
        #endregion

        #region -- Property --
        public ObservableCollection<EnhancedTreeViewItem> Devices
        {
            get { return devices; }
            set
            {
                devices = value;
                RaisePropertyChanged("Devices");
            }
        }

        public UnitModel SelectedUnit
        {
            get { return selectedUnit; }
            set
            {
                selectedUnit = value == null ? null : new UnitModel(((BaseUnit)value.Unit).Copy());
                if (selectedUnit == null)
                    SelectedViewModel = null;
                else if (selectedUnit.UnitType == typeof(Recorder))
                    SelectedViewModel = new ExternalDeviceConnectionInfoViewModel(selectedUnit);
                else
                    SelectedViewModel = new SensorConnectionInfoViewModel(selectedUnit);
                RaisePropertyChanged("SelectedUnit");
                messenger.SelectedExUnitChanged(selectedUnit);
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
        #endregion

        #region -- Singleton Pattern --
        private static ExternalComponentRegistrationViewModel instance;
        private ExternalComponentRegistrationViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            messenger = App.GetContainer().Resolve<IMessengerService>();
            dialog = App.GetContainer().Resolve<IDialogService>();
        }
        public static ExternalComponentRegistrationViewModel Instance
        {
            get
            {
                if (instance == null) instance = new ExternalComponentRegistrationViewModel();
                return instance;
            }
        }
        #endregion

        public override void StartService()
        {
            messenger.Messenger.Register<Message>("AddUnitList", OnChangedUnitList);
            messenger.Messenger.Register<Message>("UpdateUnitList", OnChangedUnitList);
            messenger.Messenger.Register<Message>("DeleteUnitList", OnChangedUnitList);
            ReqUnitList();
        }

        public override void StopService()
        {
            messenger.Messenger.DeRegister(this);
        }

        #region -- Functions --
        private void ReqUnitList()
        {
            messenger.Messenger.Register<Message>("GetUnitList", OnGetUnitList);
            configMan.RequestCall(REQ_TYPE.GET_UNIT_LIST, SUB_REQ_TYPE.ALL_UNIT, new List<BaseObj>());
        }

        private void OnGetUnitList(Message message)
        {
            messenger.Messenger.DeRegister("GetUnitList", new Action<Message>(OnGetUnitList));
            Devices = CMCommUtil.SortUnitListAsUnitModels((IEnumerable<BaseObj>)message.Payload, new EnhancedTreeViewItem(), new List<Type>() { typeof(Recorder), typeof(Camera), typeof(Sensor), typeof(Relay) },
                x => x.UnitType == typeof(Recorder) && ((Recorder)x.BaseUnit).Extension);
            if (selectedUnit != null)
                SelectedUnit = CMCommUtil.FindUnitModelByUID(Devices, selectedUnit.UID);
        }

        private void OnChangedUnitList(Message message)
        {
            if (((IEnumerable<BaseObj>)message.Payload).Any(x => x is BaseUnit && ((BaseUnit)x).ParentUuid == DEF_VALUE.DEFAULT_MGMT_UID
                || CMCommUtil.FindUnitModelByUID(Devices, x.Uuid) != null))
                ReqUnitList();
        }

        private void ShowMessage(string text)
        {
            OneBtnMessageViewModel messageViewModel = new OneBtnMessageViewModel();
            messageViewModel.Message = text;
            messageViewModel.MessageType = IMAGE_TYPE.WARNING_ICON;
            dialog.ShowDialog(this, messageViewModel);
        }
        #endregion

        #region -- Command --
        public ICommand PopRegisterCommand
        {
            get { return new RelayCommand(PopRegisterExecute); }
        }
        private void PopRegisterExecute()
        {
            ExternalDeviceRegisterViewModel.Instance.StartService();
            dialog.ShowDialog(this, ExternalDeviceRegisterViewModel.Instance);
            ExternalDeviceRegisterViewModel.Instance.StopService();
        }

        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }
        private void ApplyExecute()
        {
            if (SelectedUnit == null)
                return;
            if (SelectedUnit.UnitType != typeof(Recorder))
            {
                configMan.RequestCall(REQ_TYPE.UPDATE_UNIT, SelectedUnit.UnitType == typeof(Camera) ? SUB_REQ_TYPE.CAMERA :
                    SelectedUnit.UnitType == typeof(Sensor) ? SUB_REQ_TYPE.SENSOR : SUB_REQ_TYPE.DEVICE, new List<BaseObj>() { SelectedUnit.Unit });
                return;
            }
            Recorder recorder = (Recorder)SelectedUnit.BaseUnit;
            DeviceModel device = (DeviceModel)SelectedViewModel.SelectedUnit;
            if (!CMCommUtil.IsValidIP(device.IP))
            {
                ShowMessage(TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR") as string);
                return;
            }
            if (!CMCommUtil.IsValidMAC(device.MACAll))
            {
                ShowMessage((string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_MAC_ADDR") + "\n" + TranslationManager.Instance.Translate("IDS_CMS_MAC_VALID"));
                return;
            }
            recorder.NetInfo.m_strMacAddress = device.MACAll;
            recorder.NetInfo.SetAddress(ADDRESS_TYPE.MGMT, device.IP);
            recorder.PeerAddress = device.IP + ":" + recorder.NetInfo.GetPort(ADDRESS_TYPE.MGMT);
            configMan.RequestCall(REQ_TYPE.UPDATE_UNIT, SUB_REQ_TYPE.RECORDER, new List<BaseObj>() { recorder });
        }

        public ICommand DeleteCommand
        {
            get { return new RelayCommand(DeleteExecute); }
        }
        private void DeleteExecute()
        {
            if (SelectedUnit == null || SelectedUnit.UnitType != typeof(Recorder))
            {
                ShowMessage(string.Format(TranslationManager.Instance.Translate("IDS_CMS_SELECT_DELETE_UNIT2").ToString(),
                                          TranslationManager.Instance.Translate("IDS_CMS_DEVICE").ToString()));
                return;
            }
            TwoBtnMessageViewModel confirm = new TwoBtnMessageViewModel();
            confirm.Message = Language.GetInstance().GetText("IDS_CMS_MSG_CONFIRM_DELETE");
            confirm.MessageType = IMAGE_TYPE.WARNING_ICON;
            if (dialog.ShowDialog(this, confirm) == true)
                configMan.RequestCall(REQ_TYPE.DEL_UNIT, SUB_REQ_TYPE.RECORDER, new List<BaseObj>() { SelectedUnit.Unit });
        }
        #endregion
    }
}
