using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class SystemManagementLicenseView : UserControl
    {
        public SystemManagementLicenseView()
        {
            InitializeComponent();
        }
    }
}
