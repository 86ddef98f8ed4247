using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ConfigurationManager.Model;
using ConfigurationManager.View;

namespace ConfigurationManager.Infrastructure
{
    public class EnhancedTreeView : TreeView
    {
        public EnhancedTreeView()
        {
            var image = new FrameworkElementFactory(typeof(Image));
            image.SetBinding(Image.SourceProperty, new Binding("HeaderImageString"));
            image.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 4, 0));
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            var panel = new FrameworkElementFactory(typeof(StackPanel));
            panel.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            panel.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnabled"));
            panel.AppendChild(image);
            panel.AppendChild(text);
            ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding("Children"), VisualTree = panel };
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            TreeSelection.SetSelectedItem(this, e.NewValue);
            TreeSelection.SetSelectedItems(this, e.NewValue);
        }

        public static List<UnitModel> GetAllChild(UnitModel unitModel)
        {
            var result = new List<UnitModel>();
            if (unitModel == null || unitModel.Children == null)
                return result;
            foreach (UnitModel child in unitModel.Children.OfType<UnitModel>())
            {
                result.Add(child);
                result.AddRange(GetAllChild(child));
            }
            return result;
        }

        public static void SelectItem(TreeView tree, EnhancedTreeViewItem item)
        {
            var path = new List<EnhancedTreeViewItem>();
            for (EnhancedTreeViewItem node = item; node != null; node = node.Parent)
                path.Insert(0, node);

            ItemsControl container = tree;
            foreach (EnhancedTreeViewItem node in path.SkipWhile(n => !tree.Items.Contains(n)))
            {
                container.UpdateLayout();
                var treeViewItem = container.ItemContainerGenerator.ContainerFromItem(node) as TreeViewItem;
                if (treeViewItem == null)
                    return;
                if (node == item)
                {
                    treeViewItem.IsSelected = true;
                    treeViewItem.BringIntoView();
                    return;
                }
                treeViewItem.IsExpanded = true;
                container = treeViewItem;
            }
        }
    }
}
