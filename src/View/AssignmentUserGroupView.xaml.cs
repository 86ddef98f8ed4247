using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class AssignmentUserGroupView : UserControl
    {
        public AssignmentUserGroupView()
        {
            InitializeComponent();
        }

        // SelectedUnits is what SiteToUserGroup and LayoutToUserGroup read for Deassign.
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            AssignmentUserGroupViewModel viewModel = DataContext as AssignmentUserGroupViewModel;
            UnitModel item = e.NewValue as UnitModel;
            if (viewModel != null)
                viewModel.SelectedUnits = item == null ? new ObservableCollection<UnitModel>() : new ObservableCollection<UnitModel> { item };
        }
    }
}
