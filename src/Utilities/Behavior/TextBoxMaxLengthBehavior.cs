/*
 * Caps the text of a TextBox or PasswordBox at MaxLength bytes in the system default encoding.
 * Each change measures the new text: if it fits, it becomes the remembered last good value.
 * Otherwise a dispatcher callback puts the last good value back and moves the caret. While
 * restoring, the change handler is unhooked so the reset does not run the check again.
 */
using System;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ConfigurationManager.Utilities.Behavior
{
    public class TextBoxMaxLengthBehavior : Behavior<FrameworkElement>
    {

        /// <summary>
        /// The default of 0 means any non-empty text is over the limit.
        /// </summary>
        public static readonly DependencyProperty MaxLengthProperty =
          DependencyProperty.Register(
            "MaxLength", typeof(int), typeof(TextBoxMaxLengthBehavior), new PropertyMetadata(0));

        /// <summary>
        /// Last text that fit within the limit.
        /// </summary>
        private string oldValue = string.Empty;

        [System.ComponentModel.Bindable(true)]
        public int MaxLength
        {
            get { return (int)GetValue(MaxLengthProperty); }
            set { SetValue(MaxLengthProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Only the exact types TextBox and PasswordBox are hooked; a subclass of either gets
            // no handler.
            if (base.AssociatedObject.GetType() == typeof(TextBox))
            {
                //assign the event to the framework element
                ((TextBox)AssociatedObject).TextChanged += TextChanged;
            }
            else if (base.AssociatedObject.GetType() == typeof(PasswordBox))
            {
                //assign the event to the framework element
                ((PasswordBox)AssociatedObject).PasswordChanged += PasswordChanged;
            }
        }

        public void TextChanged(object sender, TextChangedEventArgs e)
        {
            var text = ((TextBox)sender).Text;
            // The limit counts bytes, not characters. With a single-byte code page "abc" is 3
            // bytes, while a character stored in two bytes by the code page counts as 2.
            var stringToByte = Encoding.Default.GetBytes(text);

            if (stringToByte.Length > MaxLength)
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ((TextBox)AssociatedObject).TextChanged -= TextChanged;
                    // Drops trailing characters until the text fits. The shortened text only sets
                    // the caret position below, while the box gets oldValue; for example,
                    // MaxLength 3 and "abcd" give text "abc" and a caret at 3.
                    while (stringToByte.Length > MaxLength)
                    {
                        text = text.Remove(text.Length - 1, 1);
                        stringToByte = Encoding.Default.GetBytes(text);
                    }
                    ((TextBox)sender).Text = oldValue;
                    ((TextBox)AssociatedObject).SelectionStart = text.Length;
                    ((TextBox)AssociatedObject).TextChanged += TextChanged;
                }));
            }
            else
            {
                oldValue = text;
            }
        }

        public void PasswordChanged(object sender, RoutedEventArgs e)
        {
            var text = ((PasswordBox)sender).Password;
            var stringToByte = Encoding.Default.GetBytes(text);

            if (stringToByte.Length > MaxLength)
            {
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    ((PasswordBox)AssociatedObject).PasswordChanged -= PasswordChanged;
                    while (stringToByte.Length > MaxLength)
                    {
                        text = text.Remove(text.Length - 1, 1);
                        stringToByte = Encoding.Default.GetBytes(text);
                    }
                    ((PasswordBox)sender).Password = oldValue;
                    // PasswordBox has no public selection setter, so its non-public Select(start,
                    // length) is called through reflection with a zero-length selection at the
                    // trimmed length.
                    MethodInfo methodInfo = ((PasswordBox)sender).GetType().GetMethod("Select", BindingFlags.NonPublic | BindingFlags.Instance);
                    methodInfo.Invoke((PasswordBox)sender, new object[] { text.Length, text.Length });
                    ((PasswordBox)AssociatedObject).PasswordChanged += PasswordChanged;
                }));
            }
            else
            {
                oldValue = text;
            }
        }
    }
}
