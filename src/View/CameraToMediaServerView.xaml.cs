using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class CameraToMediaServerView : UserControl
    {
        public CameraToMediaServerView()
        {
            InitializeComponent();
        }

        // The assign command reads SelectedCameras.
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            CameraToMediaServerViewModel viewModel = DataContext as CameraToMediaServerViewModel;
            MediaServerModel item = e.NewValue as MediaServerModel;
            if (viewModel != null)
                viewModel.SelectedCameras = item == null ? new ObservableCollection<MediaServerModel>() : new ObservableCollection<MediaServerModel> { item };
        }
    }
}
