using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class CameraToArchivingScheduleView : UserControl
    {
        public CameraToArchivingScheduleView()
        {
            InitializeComponent();
        }
    }
}
