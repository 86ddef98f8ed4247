using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ConfigurationManager.View
{
    // A button with PopupClose.OnClick="True" closes the in-screen pop-up it stands in (the pop-up's IsOpen unchecks its opener).
    public static class PopupClose
    {
        public static readonly DependencyProperty OnClickProperty =
            DependencyProperty.RegisterAttached("OnClick", typeof(bool), typeof(PopupClose), new PropertyMetadata(false, OnClickChanged));

        public static bool GetOnClick(DependencyObject d)
        {
            return (bool)d.GetValue(OnClickProperty);
        }

        public static void SetOnClick(DependencyObject d, bool value)
        {
            d.SetValue(OnClickProperty, value);
        }

        private static void OnClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                ((ButtonBase)d).Click += ClosePopup;
        }

        private static void ClosePopup(object sender, RoutedEventArgs e)
        {
            DependencyObject d = (DependencyObject)sender;
            while (d != null && !(d is Popup))
                d = LogicalTreeHelper.GetParent(d);
            if (d != null)
                ((Popup)d).IsOpen = false;
        }
    }
}
