using System.Windows.Controls;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Interface;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;
using Microsoft.Practices.Unity;

namespace ConfigurationManager.View
{
    public partial class ExternalDeviceRegisterView : UserControl
    {
        private readonly IMessengerService messenger;

        public ExternalDeviceRegisterView()
        {
            InitializeComponent();

            messenger = App.GetContainer().Resolve<IMessengerService>();
            // ExternalDeviceRegisterViewModel asks the view for the IP address typed in the form.
            Loaded += (s, e) =>
            {
                messenger.Messenger.DeRegister(this);
                messenger.Messenger.Register<Message>("ReqGetIPAddrForExRegister", OnReqGetIPAddr);
            };
            Unloaded += (s, e) => messenger.Messenger.DeRegister(this);
        }

        private void OnReqGetIPAddr(Message message)
        {
            ExternalDeviceRegisterViewModel viewModel = DataContext as ExternalDeviceRegisterViewModel;
            if (viewModel != null)
                messenger.ResGetIPAddrForExRegister(((DeviceModel)viewModel.ExternalDeviceConnectionInfoViewModel.SelectedUnit).IP);
        }
    }
}
