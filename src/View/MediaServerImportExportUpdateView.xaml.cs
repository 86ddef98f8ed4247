using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class MediaServerImportExportUpdateView : UserControl
    {
        public MediaServerImportExportUpdateView()
        {
            InitializeComponent();
        }
    }
}
