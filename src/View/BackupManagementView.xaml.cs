using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class BackupManagementView : UserControl
    {
        public BackupManagementView()
        {
            InitializeComponent();
        }
    }
}
