/*
 * Reacts to left-button releases on a data grid's column headers. On attach it hooks the grid's
 * tunneling PreviewMouseLeftButtonUp. For a header hit, it records the header in the bindable
 * SelectedColumn and passes the grid and header to CMCommUtil.ActForDataGridColumnClick.
 */
using ConfigurationManager.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace ConfigurationManager.Utilities.Behavior
{
    //if use this behavior, you must add reference : System.Windows.Interactivity
    public class DataGridPreviewMouseLeftBtnUpBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty DataGridProperty =
            DependencyProperty.Register("DataGrid", typeof (DataGrid), typeof (DataGridPreviewMouseLeftBtnUpBehavior),
                                        new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedColumnProperty =
          DependencyProperty.Register("SelectedColumn", typeof(object), typeof(DataGridPreviewMouseLeftBtnUpBehavior),
                                      new PropertyMetadata(null));

        public DataGrid DataGrid
        {
            get { return (DataGrid) GetValue(DataGridProperty); }
            set { SetValue(DataGridProperty, value); }
        }
        
        [System.ComponentModel.Bindable(true)]
        public object SelectedColumn
        {
            get { return GetValue(SelectedColumnProperty); }
            set { SetValue(SelectedColumnProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // DataGrid must already be set when the behavior attaches, since it is read only here.
            if (DataGrid != null)
            {
                DataGrid.PreviewMouseLeftButtonUp += DataGrid_PreviewMouseLeftButtonUp;
            }
        }

        void DataGrid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DependencyObject obj = (DependencyObject)e.OriginalSource;
            // Matches only when the element reported as OriginalSource is itself a
            // DataGridColumnHeader; a release on a cell, or on an element inside the header, is
            // ignored.
            if (obj is DataGridColumnHeader)
            {
                // SelectedColumn is set before the call, because the call reads the header back
                // from it.
                SelectedColumn = obj;
                CMCommUtil.ActForDataGridColumnClick(DataGrid, (DataGridColumnHeader)SelectedColumn);
            }
        }
    }
}
