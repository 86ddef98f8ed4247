using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CommonLib.Channels;
using CommonLib.Control;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.View
{
    public partial class DeviceConnectionInfoView : UserControl
    {
        private readonly IMessengerService messenger;
        private UnitModel targetMediaGateway;

        public DeviceConnectionInfoView()
        {
            InitializeComponent();

            messenger = App.GetContainer().Resolve<IMessengerService>();
            Loaded += (s, e) =>
            {
                messenger.Messenger.DeRegister(this);
                // The view models ask the form's view for the IP address typed in it; only the view showing that form answers.
                messenger.Messenger.Register<Message>("ReqGetIPAddrForRegister", m => { if (IsShowing(DeviceManualRegisterViewModel.Instance.ManualAddDevice)) messenger.ResGetIPAddrForRegister(IP); });
                messenger.Messenger.Register<Message>("ReqGetIPAddrForModify", m => { if (IsShowing(DeviceRegistrationViewModel.Instance.DeviceConnectionInfoViewModel)) messenger.ResGetIPAddrForModify(IP); });
                messenger.Messenger.Register<Message>("ReqGetIPAddrForMSCameraModify", m => { if (IsShowing(DeviceRegistrationViewModel.Instance.CameraConnectionInfoViewModel?.MSCameraConnectionInfoViewModel)) messenger.ResGetIPAddrForMSCameraModify(IP); });
                messenger.Messenger.Register<Message>("ResCheckPopChangeMediaGateway", OnResCheckPopChangeMediaGateway);
            };
            Unloaded += (s, e) => messenger.Messenger.DeRegister(this);
        }

        private bool IsShowing(DeviceConnectionInfoViewModel form)
        {
            return form != null && DataContext == form;
        }

        private string IP
        {
            get { return ((DeviceModel)((DeviceConnectionInfoViewModel)DataContext).SelectedUnit).IP; }
        }

        private void OnMediaGatewaysOpened(object sender, EventArgs e)
        {
            xMediaGateways.ItemsSource = DeviceRegistrationViewModel.Instance.Devices.OfType<UnitModel>().Where(u => u.UnitType == typeof(MediaGateway)).ToList();
        }

        // DeviceRegistrationViewModel asks the user to confirm the move (ReqCheckPopChangeMediaGateway) and answers here.
        private void OnChangeMediaGatewayClick(object sender, RoutedEventArgs e)
        {
            UnitModel mediaGateway = xMediaGateways.SelectedItem as UnitModel;
            if (mediaGateway == null || !IsShowing(DeviceRegistrationViewModel.Instance.DeviceConnectionInfoViewModel)
                || mediaGateway.UID == ((DeviceConnectionInfoViewModel)DataContext).SelectedUnit.ParentUuid)
                return;

            targetMediaGateway = mediaGateway;
            messenger.ReqCheckPopChangeMediaGateway(true);
            targetMediaGateway = null;
        }

        private void OnResCheckPopChangeMediaGateway(Message message)
        {
            if (targetMediaGateway == null || !(bool)message.Payload)
                return;

            ChangeMediagatewayInfo mgInfo = new ChangeMediagatewayInfo();
            mgInfo.m_NewMediagatewayUuid = targetMediaGateway.UID;
            mgInfo.ltDevice.Add(new ChangeMediagatewayInfo.DeviceInfo { m_DeviceUuid = ((DeviceConnectionInfoViewModel)DataContext).SelectedUnit.UID });
            messenger.RequestChangeMediaGateway(mgInfo);
        }
    }
}
