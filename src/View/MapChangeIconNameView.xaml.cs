using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class MapChangeIconNameView : Window
    {
        public MapChangeIconNameView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
