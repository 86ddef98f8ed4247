using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class CameraToMediaServerView : UserControl
    {
        public CameraToMediaServerView()
        {
            InitializeComponent();
        }
    }
}
