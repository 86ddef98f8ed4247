/*
 * Turns a GMapModel node type into the visibility of a tree item's check box: FloorLayer nodes
 * hide it and every other node type shows it. A value that is not a GMapNodeType collapses it, and
 * a null value raises NullReferenceException at GetType. ConvertBack returns the value unchanged.
 */
using ConfigurationManager.Model;
using System;
using System.Windows.Data;
using System.Windows;

namespace ConfigurationManager.Utilities.Converter
{
    public class GMapModelTreeItemCheckBoxVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value.GetType() == typeof(GMapModel.GMapNodeType))
            {
                return ((GMapModel.GMapNodeType)value == GMapModel.GMapNodeType.FloorLayer)
                        ? Visibility.Collapsed : Visibility.Visible;    
            }
            else
            {
                return Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
