using System.Windows;
using ConfigurationManager.Interface;

namespace ConfigurationManager.View
{
    // Registers a view with the IDialogService while it is loaded, so dialogs find their owner and GetViewFromViewModel finds the view.
    public static class ViewRegistration
    {
        public static readonly DependencyProperty IsRegisteredProperty =
            DependencyProperty.RegisterAttached("IsRegistered", typeof(bool), typeof(ViewRegistration), new PropertyMetadata(false, OnIsRegisteredChanged));

        public static bool GetIsRegistered(DependencyObject d)
        {
            return (bool)d.GetValue(IsRegisteredProperty);
        }

        public static void SetIsRegistered(DependencyObject d, bool value)
        {
            d.SetValue(IsRegisteredProperty, value);
        }

        private static void OnIsRegisteredChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement view = d as FrameworkElement;
            if (view == null || !(bool)e.NewValue)
                return;

            view.Loaded += (s, a) => App.GetContainer().Resolve<IDialogService>().Register(view);
            view.Unloaded += (s, a) => App.GetContainer().Resolve<IDialogService>().Unregister(view);
        }
    }
}
