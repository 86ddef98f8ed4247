using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class AssignmentRecordingScheduleView : UserControl
    {
        public AssignmentRecordingScheduleView()
        {
            InitializeComponent();
        }

        // The assign/deassign commands read SelectedRecordingSchedules.
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            AssignmentRecordingScheduleViewModel viewModel = DataContext as AssignmentRecordingScheduleViewModel;
            UnitModel item = e.NewValue as UnitModel;
            if (viewModel != null)
                viewModel.SelectedRecordingSchedules = item == null ? new ObservableCollection<UnitModel>() : new ObservableCollection<UnitModel> { item };
        }
    }
}
