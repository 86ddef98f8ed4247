using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ConfigurationManager.View
{
    public partial class DeviceRegistrationView : UserControl
    {
        public DeviceRegistrationView()
        {
            InitializeComponent();
        }

        private void ClosePopup_Click(object sender, RoutedEventArgs e)
        {
            DependencyObject d = (DependencyObject)sender;
            while (d != null && !(d is Popup))
                d = LogicalTreeHelper.GetParent(d);
            if (d != null)
                ((Popup)d).IsOpen = false;
        }

        // the plain view hosts no WinForms control that would cover the auto-registration pop-up
        public void DisableWinformControl()
        {
        }
    }
}
