using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class RecordingScheduleListView : UserControl
    {
        public RecordingScheduleListView()
        {
            InitializeComponent();
        }
    }
}
