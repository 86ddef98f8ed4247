/*
 * Keeps a data grid's selected cells in a bindable property and opens a schedule detail dialog on
 * a row double-click. Attaching hooks SelectedCellsChanged, which copies the grid's SelectedCells
 * into SelectedCells, and LoadingRow, which wires each realized row's MouseDoubleClick. A
 * double-click with exactly one selected cell builds a ScheduleDetailSettingView that shares the
 * associated element's DataContext. The view model prepares the pickers from the clicked cell, and
 * the dialog is shown modally only if it reports success.
 */
using ConfigurationManager.View;
using ConfigurationManager.ViewModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ConfigurationManager.Utilities.Behavior
{
    //if use this behavior, you must add reference : System.Windows.Interactivity
    public class DataGridSelectedCellsChangedBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty DataGridProperty =
          DependencyProperty.Register("DataGrid", typeof(DataGrid), typeof(DataGridSelectedCellsChangedBehavior),
                                      new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedCellsProperty =
          DependencyProperty.Register("SelectedCells", typeof(Object), typeof(DataGridSelectedCellsChangedBehavior),
                                      new PropertyMetadata(null));

        /// <summary>
        /// Static, so it holds the most recently created dialog across all instances of this
        /// behavior.
        /// </summary>
        public static ScheduleDetailSettingView scheduleDetailSettingView;

        public DataGrid DataGrid
        {
            get { return (DataGrid)GetValue(DataGridProperty); }
            set { SetValue(DataGridProperty, value); }
        }

        [System.ComponentModel.Bindable(true)]
        public object SelectedCells
        {
            get { return GetValue(SelectedCellsProperty); }
            set { SetValue(SelectedCellsProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (DataGrid != null)
            {
                DataGrid.SelectedCellsChanged += SelectedCellsChanged;
                DataGrid.LoadingRow += DataGrid_LoadingRow;
            }
        }

        void DataGrid_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Only a source that is IEnumerable<object> is walked; items without a realized row
            // container give null and are skipped.
            var mySource = DataGrid.ItemsSource as System.Collections.Generic.IEnumerable<object>;

            if (null != mySource)
            {
                // Every row load rescans the whole source, so the same row is visited many times;
                // the remove-then-add below keeps it at one subscription.
                foreach (var item in mySource)
                {
                    var dataGridRow = DataGrid.ItemContainerGenerator.ContainerFromItem(item) as DataGridRow;
                    if (dataGridRow != null)
                    {
                        //remove event handler before add
                        dataGridRow.MouseDoubleClick -= MouseDoubleClick;
                        dataGridRow.MouseDoubleClick += MouseDoubleClick;
                    }
                }
            }
        }
		
        public void SelectedCellsChanged(object sender, System.Windows.Controls.SelectedCellsChangedEventArgs e)
        {
            SelectedCells = DataGrid.SelectedCells;
        }

        public void MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Zero or several selected cells open nothing.
            if (DataGrid.SelectedCells.Count == 1)
            {
                scheduleDetailSettingView = new ScheduleDetailSettingView();
                scheduleDetailSettingView.DataContext = this.AssociatedObject.DataContext;
                if (((DeviceConnectionInfoBaseViewModel)scheduleDetailSettingView.DataContext).SetStartAndEndTimeForDateTimePickerByDoubleClickedCell())
                {
                    scheduleDetailSettingView.WindowStartupLocation = WindowStartupLocation.Manual;
                    // Places the dialog's top-left corner at the screen position of the associated
                    // element's top-left corner, truncated to whole pixels.
                    var point = this.AssociatedObject.PointToScreen(new Point(0, 0));
                    scheduleDetailSettingView.Top = (int)point.Y;
                    scheduleDetailSettingView.Left = (int)point.X;

                    scheduleDetailSettingView.ShowDialog();
                }
            }
        }
    }
}
