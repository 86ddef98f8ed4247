using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class PanoramaSetupView : Window
    {
        public PanoramaSetupView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
