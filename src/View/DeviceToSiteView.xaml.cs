using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class DeviceToSiteView : UserControl
    {
        public DeviceToSiteView()
        {
            InitializeComponent();
        }
    }
}
