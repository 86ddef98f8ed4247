using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class AssignmentMediaServerView : UserControl
    {
        public AssignmentMediaServerView()
        {
            InitializeComponent();
        }

        // The deassign command reads SelectedMediaServerModels.
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            AssignmentMediaServerViewModel viewModel = DataContext as AssignmentMediaServerViewModel;
            MediaServerModel item = e.NewValue as MediaServerModel;
            if (viewModel != null)
                viewModel.SelectedMediaServerModels = item == null ? new ObservableCollection<MediaServerModel>() : new ObservableCollection<MediaServerModel> { item };
        }
    }
}
