using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class DeviceManualRegisterView : UserControl
    {
        public DeviceManualRegisterView()
        {
            InitializeComponent();
        }
    }
}
