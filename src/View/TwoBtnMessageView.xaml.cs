using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class TwoBtnMessageView : Window
    {
        public TwoBtnMessageView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
