using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class MediaServerCameraSetupView : UserControl
    {
        public MediaServerCameraSetupView()
        {
            InitializeComponent();
        }
    }
}
