using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class FindObjectView : Window
    {
        public FindObjectView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
