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

        // Each opening starts the option pane's service (BackupManagementViewModel); closing it stops it again.
        private void OnBackupOptionClosed(object sender, System.EventArgs e)
        {
            (DataContext as ViewModel.BackupManagementViewModel)?.BackupOptionViewModel?.StopService();
        }
    }
}
