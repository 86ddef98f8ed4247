using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class CameraConnectionInfoView : UserControl
    {
        public CameraConnectionInfoView()
        {
            InitializeComponent();
        }
    }
}
