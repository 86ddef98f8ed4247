using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ConfigurationManager.Infrastructure;
using ConfigurationManager.Model;

namespace ConfigurationManager.ViewModel
{
    public class FindObjectViewModel : ObservableObject
    {
        #region -- Field --
        private ObservableCollection<EnhancedTreeViewItem> items;
        private FrameworkElement ownerView;
        private List<EnhancedTreeViewItem> foundItems = new List<EnhancedTreeViewItem>();
        private int foundIndex = -1;
        private string keyword;
        private string result;
        #endregion

        public FindObjectViewModel(ObservableCollection<EnhancedTreeViewItem> items, object owner, FrameworkElement ownerView, string target = null)
        {
            this.items = items;
            this.ownerView = ownerView;
        }

        #region -- Property --
        public string Keyword
        {
            get { return keyword; }
            set
            {
                keyword = value;
                foundItems.Clear();
                foundIndex = -1;
                RaisePropertyChanged("Keyword");
            }
        }

        public string Result
        {
            get { return result; }
            set
            {
                result = value;
                RaisePropertyChanged("Result");
            }
        }
        #endregion

        public ICommand FindCommand
        {
            get { return new RelayCommand(FindExecute); }
        }

        // each press selects the next item whose name holds the keyword
        private void FindExecute()
        {
            if (string.IsNullOrEmpty(Keyword) || items == null)
                return;

            if (foundItems.Count == 0)
                foundItems = CMCommUtil.FindAllUnitModelsByKeyword(items, Keyword);

            if (foundItems.Count == 0)
            {
                Result = "0 / 0";
                return;
            }

            foundIndex = (foundIndex + 1) % foundItems.Count;
            Result = (foundIndex + 1) + " / " + foundItems.Count;

            EnhancedTreeViewItem item = foundItems[foundIndex];
            EnhancedTreeViewItem root = item;
            while (root.Parent != null && !items.Contains(root))
                root = root.Parent;

            if (ownerView != null)
            {
                // the tree may be beside the owner's view in its window (the layout screen's site tree)
                foreach (TreeView tree in FindTrees(Window.GetWindow(ownerView) ?? (DependencyObject)ownerView).Where(t => t.Items.Contains(root)).ToList())
                    EnhancedTreeView.SelectItem(tree, item);
            }
        }

        private static IEnumerable<TreeView> FindTrees(DependencyObject parent)
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is TreeView)
                    yield return (TreeView)child;
                foreach (TreeView tree in FindTrees(child))
                    yield return tree;
            }
        }

        public ICommand CloseCommand
        {
            get { return new RelayCommand<Window>(w => w.Close()); }
        }

        public void Dispose()
        {
            foundItems.Clear();
            items = null;
            ownerView = null;
        }
    }
}
