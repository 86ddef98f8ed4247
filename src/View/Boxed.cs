using System;
using System.Globalization;
using System.Windows.Data;

namespace ConfigurationManager.View
{
    public static class Boxed
    {
        public static readonly object False = false;
        public static readonly object True = true;
        public static readonly object Zero = 0;
        public static readonly object One = 1;
        public static readonly object Two = 2;
        public static readonly IValueConverter Not = new NotConverter();

        private class NotConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return !(bool)value;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return !(bool)value;
            }
        }
    }
}
