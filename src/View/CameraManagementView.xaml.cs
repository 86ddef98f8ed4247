using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class CameraManagementView : UserControl
    {
        public CameraManagementView()
        {
            InitializeComponent();
        }
    }
}
