using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class LivePanoramaManagementView : UserControl
    {
        public LivePanoramaManagementView()
        {
            InitializeComponent();
        }
    }
}
