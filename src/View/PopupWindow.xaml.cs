using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    // The dialog window of the pop-up panes that a screen opens through IDialogService (event e-mail option, external device register).
    public partial class PopupWindow : Window
    {
        public PopupWindow()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
