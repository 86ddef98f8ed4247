/*
 * Shows a tree item's radio button only for the eight event node kinds that the check box
 * converter hides: AlarmOutOn, AlarmOutOff, PresetNum, PresetNum_HomePosition, TourNum,
 * Swing_AutoPanNum, Group_ScanNum and RecordingTime. It collapses the radio button for every other
 * EventNodeType.
 */
using ConfigurationManager.Model;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ConfigurationManager.Utilities.Converter
{
    public class EventTypeTreeItemRadioButtonVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Exact type check: a value that is not an EventNodeType, such as a boxed int,
            // collapses the radio button instead of being cast.
            if (value.GetType() == typeof(EventTypeTreeItemModel.EventNodeType))
            {
                return (EventTypeTreeItemModel.EventNodeType)value == EventTypeTreeItemModel.EventNodeType.AlarmOutOn
                    || (EventTypeTreeItemModel.EventNodeType)value == EventTypeTreeItemModel.EventNodeType.AlarmOutOff
                    || (EventTypeTreeItemModel.EventNodeType)value == EventTypeTreeItemModel.EventNodeType.PresetNum
                    || (EventTypeTreeItemModel.EventNodeType)value == EventTypeTreeItemModel.EventNodeType.PresetNum_HomePosition
                    || (EventTypeTreeItemModel.EventNodeType)value == EventTypeTreeItemModel.EventNodeType.TourNum
                    || (EventTypeTreeItemModel.EventNodeType)value == EventTypeTreeItemModel.EventNodeType.Swing_AutoPanNum
                    || (EventTypeTreeItemModel.EventNodeType)value == EventTypeTreeItemModel.EventNodeType.Group_ScanNum
                    || (EventTypeTreeItemModel.EventNodeType)value == EventTypeTreeItemModel.EventNodeType.RecordingTime ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Returns the value unchanged; no reverse mapping is made.
            return value;
        }
    }
}
