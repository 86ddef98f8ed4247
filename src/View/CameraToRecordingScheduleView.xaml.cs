using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class CameraToRecordingScheduleView : UserControl
    {
        public CameraToRecordingScheduleView()
        {
            InitializeComponent();
        }
    }
}
