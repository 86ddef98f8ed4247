using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class MediaServerCameraView : UserControl
    {
        public MediaServerCameraView()
        {
            InitializeComponent();
        }
    }
}
