using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;

namespace ConfigurationManager.View
{
    public partial class AssignmentSiteView : UserControl
    {
        public AssignmentSiteView()
        {
            InitializeComponent();
        }

        // SelectedUnits is what DeviceToSite, SiteToUserGroup and LivePanoramaManagement read for Assign/Deassign/MoveUp/MoveDown.
        private void OnSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            AssignmentSiteViewModel viewModel = DataContext as AssignmentSiteViewModel;
            UnitModel item = e.NewValue as UnitModel;
            if (viewModel != null)
                viewModel.SelectedUnits = item == null ? new ObservableCollection<UnitModel>() : new ObservableCollection<UnitModel> { item };
        }
    }
}
