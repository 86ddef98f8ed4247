using System.Collections.Generic;
using System.Windows.Input;
using CommonLib;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Infrastructure.Localization;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.ViewModel
{
    public class IPInstallViewModel : ObservableObject
    {
        #region -- Field --
        private IConfigurationMan configMan;
        private IDialogService dialog;
        private UnitModel selectedMG;
        private DeviceIpScanModel device;
        private string ipAddress;
        private string subnetMask;
        private string gateway;
        private ushort devicePort;
        private ushort httpPort;
        #endregion

        #region -- Singleton Pattern --
        private static IPInstallViewModel instance;
        private IPInstallViewModel()
        {
            configMan = App.GetContainer().Resolve<IConfigurationMan>();
            dialog = App.GetContainer().Resolve<IDialogService>();
        }
        public static IPInstallViewModel Instance
        {
            get
            {
                if (instance == null) instance = new IPInstallViewModel();
                return instance;
            }
        }
        #endregion

        #region -- Property --
        public UnitModel SelectedMG
        {
            get { return selectedMG; }
            set { selectedMG = value; RaisePropertyChanged("SelectedMG"); }
        }

        public DeviceIpScanModel Device
        {
            get { return device; }
            set { device = value; RaisePropertyChanged("Device"); }
        }

        public string IPAddress
        {
            get { return ipAddress; }
            set { ipAddress = value; RaisePropertyChanged("IPAddress"); }
        }

        public string SubnetMask
        {
            get { return subnetMask; }
            set { subnetMask = value; RaisePropertyChanged("SubnetMask"); }
        }

        public string Gateway
        {
            get { return gateway; }
            set { gateway = value; RaisePropertyChanged("Gateway"); }
        }

        public ushort DevicePort
        {
            get { return devicePort; }
            set { devicePort = value; RaisePropertyChanged("DevicePort"); }
        }

        public ushort HttpPort
        {
            get { return httpPort; }
            set { httpPort = value; RaisePropertyChanged("HttpPort"); }
        }
        #endregion

        // the device picked in the scan list of the auto-register pop-up
        public void StartService()
        {
            Device = DeviceAutoRegisterViewModel.Instance.SelectedDeviceIpScanInfo;
            if (Device == null)
                return;
            IPAddress = Device.IPAddress;
            SubnetMask = Device.SubnetMask;
            Gateway = Device.Gateway;
            DevicePort = Device.DevicePort;
            HttpPort = Device.HttpPort;
        }

        public void StopService()
        {
            Device = null;
        }

        public ICommand ApplyCommand
        {
            get { return new RelayCommand(ApplyExecute); }
        }

        private void ApplyExecute()
        {
            if (Device == null || SelectedMG == null)
                return;

            if (!CMCommUtil.IsValidIP(IPAddress) || !CMCommUtil.IsValidIP(SubnetMask) || !CMCommUtil.IsValidIP(Gateway))
            {
                OneBtnMessageViewModel msg = new OneBtnMessageViewModel();
                msg.Message = (string)TranslationManager.Instance.Translate("IDS_CMS_CHECK_IP_ADDR");
                msg.MessageType = IMAGE_TYPE.WARNING_ICON;
                dialog.ShowDialog(this, msg);
                return;
            }

            DeviceIpScan request = ObjectExtensions.Copy((DeviceIpScan)Device.Control);
            request.Uuid = SelectedMG.UID;
            request.m_strIPAddress = IPAddress;
            request.m_strSubnetMask = SubnetMask;
            request.m_strGateway = Gateway;
            request.m_nPort = DevicePort;
            request.m_nHttpPort = HttpPort;

            // DeviceAutoRegisterViewModel.EvtDeviceIPInstall reports the one answer to this request
            DeviceRegistrationViewModel.Instance.m_IPInstallFormCnt = 0;
            DeviceRegistrationViewModel.Instance.m_IPInstallResCnt = 0;
            configMan.RequestCall(REQ_TYPE.CONFIG_SET, SUB_REQ_TYPE.DEVICE, new List<BaseObj>() { request });
        }
    }
}
