/*
 * WPF behavior that, when attached to a TextBox, undoes an edit if the text then ends in anything
 * other than a letter, a decimal digit, a dot or a slash. On every TextChanged event it checks the
 * last character and, if that fails, strips the text added by the first reported change.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ConfigurationManager.Utilities.Behavior
{
    public class TextChangedForGuidBehavior : Behavior<FrameworkElement>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Exact type check, so a control derived from TextBox gets no handler.
            if (AssociatedObject.GetType() == typeof(TextBox))
            {
                ((TextBox)AssociatedObject).TextChanged += TextChanged;
            }
        }

        void TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender == null) return;

            if (sender.GetType() != typeof(TextBox)) return;
            TextBox tb = sender as TextBox;
            if (tb == null) return;


            if (tb.Text.Length > 0)
            {
                
				// Only the final character is checked: typing "a-" removes the "-", but pasting
				// "-a" keeps both characters because the text ends in a letter.
				if (char.GetUnicodeCategory(tb.Text[tb.Text.Length - 1]) != UnicodeCategory.LowercaseLetter
					&& char.GetUnicodeCategory(tb.Text[tb.Text.Length - 1]) != UnicodeCategory.UppercaseLetter
					&& char.GetUnicodeCategory(tb.Text[tb.Text.Length - 1]) != UnicodeCategory.OtherLetter
					&& char.GetUnicodeCategory(tb.Text[tb.Text.Length - 1]) != UnicodeCategory.DecimalDigitNumber
					&& tb.Text[tb.Text.Length - 1] != '.' &&
                    tb.Text[tb.Text.Length - 1] != '/') 
                {
                    // Removing the added span of the first change restores the previous text;
                    // setting tb.Text raises TextChanged again, so the remaining text is checked
                    // the same way.
                    var lastChange = e.Changes.ElementAt(0);
                    var len = lastChange.AddedLength;
                    var offset = lastChange.Offset;
                    tb.Text = tb.Text.Remove(offset, len);
                    // Moves the caret to the end after the rewrite, unless the box is now empty.
                    if(tb.Text.Length > 0)
                        tb.SelectionStart = tb.Text.Length;
                }
            }
        }



    }
}
