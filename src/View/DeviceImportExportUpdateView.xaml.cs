using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class DeviceImportExportUpdateView : UserControl
    {
        public DeviceImportExportUpdateView()
        {
            InitializeComponent();
        }
    }
}
