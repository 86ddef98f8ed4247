using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class UserInfoView : UserControl
    {
        public UserInfoView()
        {
            InitializeComponent();
        }

        // A typed ID must pass ID Check before Register/Apply; SourceUpdated fires only on the user's edits.
        private void ID_Changed(object sender, DataTransferEventArgs e)
        {
            UserInfoViewModel vm = DataContext as UserInfoViewModel;
            if (vm != null)
                vm.IsIDChanged = true;
        }

        private void Password_Changed(object sender, TextChangedEventArgs e)
        {
            UserInfoViewModel vm = DataContext as UserInfoViewModel;
            if (vm != null)
                vm.IsPasswordConfirmed = xPassword.Text == xConfirmPassword.Text;
        }
    }
}
