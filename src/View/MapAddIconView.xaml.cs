using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class MapAddIconView : Window
    {
        public MapAddIconView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
