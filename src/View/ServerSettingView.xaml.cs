using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class ServerSettingView : Window
    {
        public ServerSettingView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
