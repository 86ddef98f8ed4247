/*
 * Lets the Xceed TimePicker change only its minute. After each value change it rebuilds the value
 * from the old hour and second and the new minute, on a fixed date. It writes that value back with
 * its own handler unhooked, so the write does not trigger it again.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;
using Xceed.Wpf.Toolkit;

namespace ConfigurationManager.Utilities.Behavior
{
    public class TimePickerValueChangedBehavior : Behavior<FrameworkElement>
    {
        public static readonly DependencyProperty TimePickerProperty =
            DependencyProperty.Register("TimePicker", typeof(TimePicker), typeof(TimePickerValueChangedBehavior),
                                        new PropertyMetadata(null));

        public TimePicker TimePicker
        {
            get { return (TimePicker)GetValue(TimePickerProperty); }
            set { SetValue(TimePickerProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            if (TimePicker != null)
            {
                TimePicker.ValueChanged += CheckTimePickerValue;
            }
        }

        private void CheckTimePickerValue(object sender, RoutedPropertyChangedEventArgs<object> args)
        {
            // Nothing is adjusted when either value is null or both are equal.
            if (args.OldValue == null || args.NewValue == null || (DateTime) args.OldValue == (DateTime) args.NewValue)
                return;
            // For example, old 10:15:30 and new 11:20:00 give 10:20:30, so a change to the hour or
            // second is discarded.
            var tempDate = new DateTime(1984, 7, 20, ((DateTime)args.OldValue).Hour, ((DateTime)args.NewValue).Minute, ((DateTime)args.OldValue).Second);
            TimePicker.ValueChanged -= CheckTimePickerValue;
            TimePicker.Value = tempDate;
            TimePicker.ValueChanged += CheckTimePickerValue;
        }
    }
}
