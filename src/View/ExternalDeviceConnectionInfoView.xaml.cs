using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class ExternalDeviceConnectionInfoView : UserControl
    {
        public ExternalDeviceConnectionInfoView()
        {
            InitializeComponent();
        }
    }
}
