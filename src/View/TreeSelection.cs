using System.Windows;

namespace ConfigurationManager.View
{
    // Carries an EnhancedTreeView's selected item to a view model property (TreeView.SelectedItem can't be bound).
    public static class TreeSelection
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeSelection),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static object GetSelectedItem(DependencyObject d)
        {
            return d.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject d, object value)
        {
            d.SetValue(SelectedItemProperty, value);
        }

        // The same item for the view models that read the selection as a list (SelectedUnits, SelectedCameras, ...),
        // bound through Boxed.OneItemList.
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.RegisterAttached("SelectedItems", typeof(object), typeof(TreeSelection),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static object GetSelectedItems(DependencyObject d)
        {
            return d.GetValue(SelectedItemsProperty);
        }

        public static void SetSelectedItems(DependencyObject d, object value)
        {
            d.SetValue(SelectedItemsProperty, value);
        }
    }
}
