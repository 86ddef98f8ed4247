using System.Windows;
using System.Windows.Controls;

namespace ConfigurationManager.Interface
{
    /* High Level : View 에서 dialog를 띄우기 위한 Interface*/
    public interface IDialogService
    {
        /// <summary>
        /// Read-only wrapper: entries cannot be added or removed through this property itself.
        /// </summary>
        System.Collections.ObjectModel.ReadOnlyCollection<FrameworkElement> Views { get; }

        /// <summary>
        /// Register a view.
        /// </summary>
        /// <param name="view"></param>
        void Register(FrameworkElement view);

        /// <summary>
        /// Unregister the corresponding view to the view model.
        /// </summary>
        /// <param name="view"></param>
        void Unregister(FrameworkElement view);

        /// <summary>
        /// ShowDialog method.
        /// </summary>
        /// <param name="ownerViewModel"></param>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        bool? ShowDialog(object ownerViewModel, object viewModel);

        /// <summary>
        /// Show method.
        /// </summary>
        /// <param name="ownerViewModel"></param>
        /// <param name="viewModel"></param>
        void Show(object ownerViewModel, object viewModel);


        /// <summary>
        /// Generic overloads let the caller pick the window type, and T must derive from Window.
        /// The non-generic overloads leave that choice to the implementation.
        /// </summary>
        bool? ShowDialog<T>(object ownerViewModel, object viewModel) where T : Window;

        /// <summary>
        /// Show method.
        /// </summary>
        /// <param name="ownerViewModel"></param>
        /// <param name="viewModel"></param>
        void Show<T>(object ownerViewModel, object viewModel) where T : Window;

        /// <summary>
        /// ShowMessageBox method.
        /// </summary>
        /// <param name="ownerViewModel"></param>
        /// <param name="messageBoxText"></param>
        /// <param name="caption"></param>
        /// <param name="button"></param>
        /// <param name="icon"></param>
        /// <returns></returns>
        MessageBoxResult ShowMessageBox(object ownerViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);

        /// <summary>
        /// ShowWindow method.
        /// </summary>
        /// <param name="ownerViewModel"></param>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        Window ShowWindow(object ownerViewModel, object viewModel);

        /// <summary>
        /// Returns a FrameworkElement, not a Window, so callers must not assume the result is a
        /// window.
        /// </summary>
        FrameworkElement GetViewFromViewModel(object viewModel);
    }
}
