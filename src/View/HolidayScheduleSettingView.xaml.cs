using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class HolidayScheduleSettingView : UserControl
    {
        public HolidayScheduleSettingView()
        {
            InitializeComponent();
        }
    }
}
