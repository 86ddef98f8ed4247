using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class MapIconSettingView : Window
    {
        public MapIconSettingView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
