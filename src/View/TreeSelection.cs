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
    }
}
