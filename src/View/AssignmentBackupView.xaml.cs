using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class AssignmentBackupView : UserControl
    {
        public AssignmentBackupView()
        {
            InitializeComponent();
        }

        // SelectedUnits is what tells BackupManagementViewModel about the selection.
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            AssignmentBackupViewModel viewModel = DataContext as AssignmentBackupViewModel;
            BackupModel item = e.NewValue as BackupModel;
            if (viewModel != null)
                viewModel.SelectedUnits = item == null ? new ObservableCollection<BackupModel>() : new ObservableCollection<BackupModel> { item };
        }
    }
}
