using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class LivePanoramaManagementView : UserControl
    {
        public LivePanoramaManagementView()
        {
            InitializeComponent();
        }

        // SelectedAssignedCameras is what the view model's Deassign removes.
        private void OnAssignedCameraSelected(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            LivePanoramaManagementViewModel viewModel = DataContext as LivePanoramaManagementViewModel;
            UnitModel item = e.NewValue as UnitModel;
            if (viewModel != null)
                viewModel.SelectedAssignedCameras = item == null ? new ObservableCollection<UnitModel>() : new ObservableCollection<UnitModel> { item };
        }
    }
}
