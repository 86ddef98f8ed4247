using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class SetIniValueView : Window
    {
        public SetIniValueView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
