using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class RenameCamerasPopUpView : Window
    {
        public RenameCamerasPopUpView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
