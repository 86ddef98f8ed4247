using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ConfigurationManager.View
{
    public partial class LDAPRegistrationView : UserControl
    {
        public LDAPRegistrationView()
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
    }
}
