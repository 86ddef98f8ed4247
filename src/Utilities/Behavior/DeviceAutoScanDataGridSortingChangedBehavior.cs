/*
 * Numbers the rows of a device scan grid, setting each DeviceIpScanModel's IndexOfList to its
 * 1-based display position. Renumbering runs after the user sorts the grid and after the bound
 * collection changes. The collection is found when the grid's DataContext changes: a
 * DeviceAutoRegisterViewModel supplies Devices, and an AddMediaGatewayViewModel supplies
 * MediaGateways.
 */
using ConfigurationManager.Model;
using ConfigurationManager.ViewModel;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ConfigurationManager.Utilities.Behavior
{
    public class DeviceAutoScanDataGridSortingChangedBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty DataGridProperty =
          DependencyProperty.Register(
            "DataGrid", typeof(DataGrid), typeof(DeviceAutoScanDataGridSortingChangedBehavior),
            new PropertyMetadata(null));

        public DataGrid DataGrid
        {
            get { return (DataGrid)GetValue(DataGridProperty); }
            set { SetValue(DataGridProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (DataGrid != null)
            {
                DataGrid.DataContextChanged += new DependencyPropertyChangedEventHandler(DataGridLoaded);
                DataGrid.Sorting += new System.Windows.Controls.DataGridSortingEventHandler(DataGridSortingChanged);
            }
        }

        private void DataGridLoaded(object sender, DependencyPropertyChangedEventArgs args)
        {
            // Types are compared exactly, so any other context, including a subclass of either
            // view model, yields null and nothing is hooked.
            ObservableCollection<DeviceIpScanModel> source =
                DataGrid.DataContext.GetType() == typeof(DeviceAutoRegisterViewModel)
                    ? ((DeviceAutoRegisterViewModel) DataGrid.DataContext).Devices
                    : DataGrid.DataContext.GetType() == typeof(AddMediaGatewayViewModel)
                        ? ((AddMediaGatewayViewModel)DataGrid.DataContext).MediaGateways
                    : null;
            if (source == null)
                return;
            // Each DataContext change adds a subscription to the collection of the new context.
            source.CollectionChanged += new NotifyCollectionChangedEventHandler(DataGridSourceChanged);
        }

        private void DataGridSortingChanged(object sender, DataGridSortingEventArgs args)
        {
            if (DataGrid.Items.Count > 0)
            {
                // Sorting is raised before the grid reorders its items, so the numbering is queued
                // on the dispatcher to run once the new order is in place; for example, after a
                // descending sort of three rows the top row gets 1 and the bottom row 3.
                this.Dispatcher.BeginInvoke((System.Action)(() =>
                            {
                                for (int j = 0; j < DataGrid.Items.Count; j++)
                                {
                                    ((DeviceIpScanModel)DataGrid.Items[j]).IndexOfList = j + 1;
                                }
                            }));
            }
        }

        private void DataGridSourceChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (DataGrid.Items.Count > 0)
            {
                // Queued so it runs after the change has been handled, then rebuilds every index
                // from the grid's current order; for example, removing the second of three rows
                // renumbers the remaining two as 1 and 2. An empty grid queues nothing.
                this.Dispatcher.BeginInvoke((System.Action)(() =>
                    {
                        for (int j = 0; j < DataGrid.Items.Count; j++)
                        {
                            ((DeviceIpScanModel)DataGrid.Items[j]).IndexOfList = j + 1;
                        }
                    }));
            }
        }
    }
}
