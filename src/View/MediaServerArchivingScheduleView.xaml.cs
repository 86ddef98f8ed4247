using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class MediaServerArchivingScheduleView : UserControl
    {
        public MediaServerArchivingScheduleView()
        {
            InitializeComponent();
        }

        // The assign/deassign commands read SelectedItems.
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            MediaServerArchivingScheduleViewModel viewModel = DataContext as MediaServerArchivingScheduleViewModel;
            UnitModel item = e.NewValue as UnitModel;
            if (viewModel != null)
                viewModel.SelectedItems = item == null ? new ObservableCollection<UnitModel>() : new ObservableCollection<UnitModel> { item };
        }
    }
}
