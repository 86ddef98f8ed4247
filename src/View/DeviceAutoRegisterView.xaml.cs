using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class DeviceAutoRegisterView : UserControl
    {
        public DeviceAutoRegisterView()
        {
            InitializeComponent();
        }
    }
}
