using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class SelectPageView : Window
    {
        public SelectPageView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
