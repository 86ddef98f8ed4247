using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class PasswordChangeView : Window
    {
        public PasswordChangeView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        private void Password_Changed(object sender, RoutedEventArgs e)
        {
            ConfigurationManager.ViewModel.PasswordChangeViewModel vm = DataContext as ConfigurationManager.ViewModel.PasswordChangeViewModel;
            if (vm == null)
                return;

            vm.NewPassword = xNewPassword.Password;
            vm.ConfirmPassword = xConfirmPassword.Password;
            vm.IsPasswordConfirmed = xNewPassword.Password == xConfirmPassword.Password;
        }
    }
}
