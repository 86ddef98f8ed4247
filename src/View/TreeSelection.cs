using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.View
{
    // Carries a TreeView's selected item to a view model property (TreeView.SelectedItem can't be bound).
    public static class TreeSelection
    {
        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeSelection),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedItemChanged));

        public static object GetSelectedItem(DependencyObject d)
        {
            return d.GetValue(SelectedItemProperty);
        }

        public static void SetSelectedItem(DependencyObject d, object value)
        {
            d.SetValue(SelectedItemProperty, value);
        }

        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeView tree = d as TreeView;
            if (tree == null || tree.Tag != null)
                return;

            tree.Tag = tree;
            tree.SelectedItemChanged += (s, a) =>
            {
                if (!Equals(GetSelectedItem(tree), a.NewValue))
                    SetSelectedItem(tree, a.NewValue);
            };
        }
    }
}
