using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class ExternalDeviceRegisterView : UserControl
    {
        public ExternalDeviceRegisterView()
        {
            InitializeComponent();
        }
    }
}
