using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class DeviceConnectionInfoBaseView : UserControl
    {
        public DeviceConnectionInfoBaseView()
        {
            InitializeComponent();
        }
    }
}
