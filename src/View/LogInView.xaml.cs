using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class LogInView : Window
    {
        public LogInView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
