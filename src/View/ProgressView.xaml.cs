using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class ProgressView : Window
    {
        public ProgressView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
