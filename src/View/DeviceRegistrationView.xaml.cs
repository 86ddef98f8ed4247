using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class DeviceRegistrationView : UserControl
    {
        public DeviceRegistrationView()
        {
            InitializeComponent();
        }

        // the plain view hosts no WinForms control that would cover the auto-registration pop-up
        public void DisableWinformControl()
        {
        }
    }
}
