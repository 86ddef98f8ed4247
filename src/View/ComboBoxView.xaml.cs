using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class ComboBoxView : Window
    {
        public ComboBoxView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
