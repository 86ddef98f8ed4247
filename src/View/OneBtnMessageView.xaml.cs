using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class OneBtnMessageView : Window
    {
        public OneBtnMessageView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
