using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class DailyScheduleInfoView : UserControl
    {
        public DailyScheduleInfoView()
        {
            InitializeComponent();
        }
    }
}
