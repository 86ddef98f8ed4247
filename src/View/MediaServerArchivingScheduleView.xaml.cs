using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class MediaServerArchivingScheduleView : UserControl
    {
        public MediaServerArchivingScheduleView()
        {
            InitializeComponent();
        }
    }
}
