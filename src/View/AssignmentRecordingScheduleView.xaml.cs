using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class AssignmentRecordingScheduleView : UserControl
    {
        public AssignmentRecordingScheduleView()
        {
            InitializeComponent();
        }
    }
}
