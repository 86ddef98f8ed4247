using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    public partial class BackupStatusView : UserControl
    {
        public BackupStatusView()
        {
            InitializeComponent();
        }
    }
}
