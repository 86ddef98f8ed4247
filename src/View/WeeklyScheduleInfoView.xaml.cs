using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class WeeklyScheduleInfoView : UserControl
    {
        public WeeklyScheduleInfoView()
        {
            InitializeComponent();
        }
    }
}
