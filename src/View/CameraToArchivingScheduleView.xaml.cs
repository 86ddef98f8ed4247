using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class CameraToArchivingScheduleView : UserControl
    {
        public CameraToArchivingScheduleView()
        {
            InitializeComponent();
        }

        // The assign command reads SelectedCameras.
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            CameraToArchivingScheduleViewModel viewModel = DataContext as CameraToArchivingScheduleViewModel;
            MediaServerModel item = e.NewValue as MediaServerModel;
            if (viewModel != null)
                viewModel.SelectedCameras = item == null ? new ObservableCollection<MediaServerModel>() : new ObservableCollection<MediaServerModel> { item };
        }
    }
}
