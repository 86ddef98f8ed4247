using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class ScheduleManagementView : UserControl
    {
        public ScheduleManagementView()
        {
            InitializeComponent();
        }
    }
}
