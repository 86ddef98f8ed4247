using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class DeviceConnectionInfoView : UserControl
    {
        public DeviceConnectionInfoView()
        {
            InitializeComponent();
        }
    }
}
