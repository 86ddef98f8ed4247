/*
 * Undoes typed input that leaves a TextBox not parsing as an int, or ending in a space. The
 * inserted span is cut back out and the caret moved to the end.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ConfigurationManager.Utilities.Behavior
{
    public class TextChangedForNumericBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            if (base.AssociatedObject.GetType() == typeof(TextBox))
            {
                //assign the event to the framework element
                ((TextBox)AssociatedObject).TextChanged += TextChanged;
            }
        }

        private void TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender == null || sender.GetType() != typeof(TextBox)) return;
            var textBox = sender as TextBox;
            if (textBox == null) return;
            int number = -1;
            // Empty text, letters, and out-of-range values such as "99999999999" all fail the
            // parse.
            var result = int.TryParse(textBox.Text, out number);
            if (!result || textBox.Text.EndsWith(" "))
            {
                // Only the first change is undone; for example, typing "a" after "12" removes one
                // character at offset 2 and restores "12". A pure deletion has AddedLength 0, so
                // it removes nothing.
                var change = e.Changes.ElementAt(0);
                var addedLength = change.AddedLength;
                var offset = change.Offset;
                textBox.Text = textBox.Text.Remove(offset, addedLength);
                if (textBox.Text.Length > 0) textBox.SelectionStart = textBox.Text.Length;
            }
        }
    }
}
