/*
 * Mirrors a data grid's selection into a bindable SelectedItems property. After attaching, each
 * SelectionChanged on the grid writes the grid's SelectedItems into that property, so a binding
 * can push the selection to its source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ConfigurationManager.Utilities.Behavior
{
    //if use this behavior, you must add reference : System.Windows.Interactivity
    public class DataGridSelectedItemsChangedBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty DataGridProperty =
          DependencyProperty.Register("DataGrid", typeof (DataGrid), typeof (DataGridSelectedItemsChangedBehavior),
                                      new PropertyMetadata(null));

        public static readonly DependencyProperty SelectedItemsProperty =
          DependencyProperty.Register("SelectedItems", typeof(Object), typeof(DataGridSelectedItemsChangedBehavior),
                                      new PropertyMetadata(null));

        public DataGrid DataGrid
        {
            get { return (DataGrid) GetValue(DataGridProperty); }
            set { SetValue(DataGridProperty, value); }
        }

        [System.ComponentModel.Bindable(true)]
        public object SelectedItems
        {
            get { return GetValue(SelectedItemsProperty); }
            set { SetValue(SelectedItemsProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // DataGrid is read once here; set it before the behavior attaches, or no handler is
            // hooked.
            if (DataGrid != null)
            {
                DataGrid.SelectionChanged += DataGrid_SelectionChanged;
            }
        }

        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Runs for additions, removals and clears alike, so the property is refreshed on every
            // selection change.
            SelectedItems = DataGrid.SelectedItems;
        }
    }
}
