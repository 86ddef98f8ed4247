using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class PanoramaProgressView : Window
    {
        public PanoramaProgressView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
