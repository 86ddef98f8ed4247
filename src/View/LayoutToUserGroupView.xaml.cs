using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class LayoutToUserGroupView : UserControl
    {
        public LayoutToUserGroupView()
        {
            InitializeComponent();
        }

        // SelectedUnits is what the view model's Assign reads.
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            LayoutToUserGroupViewModel viewModel = DataContext as LayoutToUserGroupViewModel;
            UnitModel item = e.NewValue as UnitModel;
            if (viewModel != null)
                viewModel.SelectedUnits = item == null ? new ObservableCollection<UnitModel>() : new ObservableCollection<UnitModel> { item };
        }
    }
}
