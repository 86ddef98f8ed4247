using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ConfigurationManager.Interface;

namespace ConfigurationManager.Infrastructure
{
    public class WindowViewModelMappings : IWindowViewModelMappings
    {
        private readonly Dictionary<Type, Type> mappings = new Dictionary<Type, Type>();

        public void AddWindowViewModelMapping(Type windowType, Type viewModelType)
        {
            mappings[viewModelType] = windowType;
        }

        public Type GetWindowTypeFromViewModelType(Type viewModelType)
        {
            for (Type t = viewModelType; t != null; t = t.BaseType)
            {
                if (mappings.TryGetValue(t, out Type windowType))
                    return windowType;
            }
            throw new ArgumentException("No window is mapped to " + viewModelType);
        }
    }

    public class DialogService : IDialogService
    {
        private readonly IWindowViewModelMappings windowViewModelMappings;
        private readonly List<FrameworkElement> views = new List<FrameworkElement>();

        public DialogService(IWindowViewModelMappings windowViewModelMappings)
        {
            this.windowViewModelMappings = windowViewModelMappings;
        }

        public ReadOnlyCollection<FrameworkElement> Views
        {
            get { return views.AsReadOnly(); }
        }

        public void Register(FrameworkElement view)
        {
            if (!views.Contains(view))
                views.Add(view);
        }

        public void Unregister(FrameworkElement view)
        {
            views.Remove(view);
        }

        public bool? ShowDialog(object ownerViewModel, object viewModel)
        {
            return CreateWindow(ownerViewModel, viewModel, windowViewModelMappings.GetWindowTypeFromViewModelType(viewModel.GetType())).ShowDialog();
        }

        public bool? ShowDialog<T>(object ownerViewModel, object viewModel) where T : Window
        {
            return CreateWindow(ownerViewModel, viewModel, typeof(T)).ShowDialog();
        }

        public void Show(object ownerViewModel, object viewModel)
        {
            ShowWindow(ownerViewModel, viewModel);
        }

        public void Show<T>(object ownerViewModel, object viewModel) where T : Window
        {
            CreateWindow(ownerViewModel, viewModel, typeof(T)).Show();
        }

        public Window ShowWindow(object ownerViewModel, object viewModel)
        {
            Window window = CreateWindow(ownerViewModel, viewModel, windowViewModelMappings.GetWindowTypeFromViewModelType(viewModel.GetType()));
            window.Show();
            return window;
        }

        public MessageBoxResult ShowMessageBox(object ownerViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            Window owner = FindOwnerWindow(ownerViewModel);
            return owner != null ? MessageBox.Show(owner, messageBoxText, caption, button, icon) : MessageBox.Show(messageBoxText, caption, button, icon);
        }

        public FrameworkElement GetViewFromViewModel(object viewModel)
        {
            FrameworkElement view = views.FirstOrDefault(v => v.DataContext == viewModel);
            if (view != null || Application.Current == null)
                return view;
            foreach (Window window in Application.Current.Windows)
            {
                if ((view = FindView(window, viewModel)) != null)
                    return view;
            }
            return null;
        }

        // The outermost view (a UserControl or Window; a ContentPresenter shares its DataContext) showing the view model.
        private static FrameworkElement FindView(DependencyObject element, object viewModel)
        {
            var fe = element as FrameworkElement;
            if ((fe is UserControl || fe is Window) && fe.DataContext == viewModel)
                return fe;
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                FrameworkElement view = FindView(VisualTreeHelper.GetChild(element, i), viewModel);
                if (view != null)
                    return view;
            }
            return null;
        }

        private Window FindOwnerWindow(object ownerViewModel)
        {
            FrameworkElement view = ownerViewModel == null ? null : GetViewFromViewModel(ownerViewModel);
            Window owner = view == null ? null : (view as Window ?? Window.GetWindow(view));
            if (owner == null && Application.Current != null)
                owner = Application.Current.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current.MainWindow;
            return owner != null && owner.IsVisible ? owner : null;
        }

        private Window CreateWindow(object ownerViewModel, object viewModel, Type windowType)
        {
            Window window = (Window)Activator.CreateInstance(windowType);
            window.DataContext = viewModel;
            Window owner = FindOwnerWindow(ownerViewModel);
            if (owner != null && owner != window)
                window.Owner = owner;

            if (viewModel is IRequestCloseViewModel requestClose)
            {
                EventHandler handler = (s, e) => window.Close();
                requestClose.RequestClose += handler;
                window.Closed += (s, e) => requestClose.RequestClose -= handler;
            }
            return window;
        }
    }
}
