using System.Windows;
using System.Windows.Input;

namespace ConfigurationManager.View
{
    public partial class ScheduleDetailSettingView : Window
    {
        public ScheduleDetailSettingView()
        {
            InitializeComponent();
        }

        private void Title_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
    }
}
