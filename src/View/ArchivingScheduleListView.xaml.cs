using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class ArchivingScheduleListView : UserControl
    {
        public ArchivingScheduleListView()
        {
            InitializeComponent();
        }
    }
}
