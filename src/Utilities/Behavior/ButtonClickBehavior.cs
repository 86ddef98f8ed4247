/*
 * Forwards a button's click into a bindable property. When the Button given to the behavior is
 * clicked, the behavior writes that same button into PopupButton, so a binding on PopupButton can
 * hand the clicked button to its source.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ConfigurationManager.Utilities.Behavior
{
    public class ButtonClickBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty ButtonProperty =
            DependencyProperty.Register("Button", typeof(Button), typeof(ButtonClickBehavior),
                new PropertyMetadata(null));

        public static readonly DependencyProperty PopupButtonProperty =
            DependencyProperty.Register("PopupButton", typeof(Object), typeof(ButtonClickBehavior),
                new PropertyMetadata(null));

        public Button Button
        {
            get { return (Button)GetValue(ButtonProperty); }
            set { SetValue(ButtonProperty, value); }
        }

        /// <summary>
        /// Marked bindable so the clicked button can flow out through a binding.
        /// </summary>
        [System.ComponentModel.Bindable(true)]
        public object PopupButton
        {
            get { return GetValue(PopupButtonProperty); }
            set { SetValue(PopupButtonProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Button is read only once, here, so it must already be set when the behavior
            // attaches; assigning it later hooks no handler.
            if (Button != null)
            {
                Button.Click += Button_Click;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            PopupButton = Button;
        }
    }
}
