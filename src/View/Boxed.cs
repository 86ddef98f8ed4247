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
        public static readonly IValueConverter OneItemList = new OneItemListConverter();
        public static readonly IValueConverter NotNull = new NotNullConverter();

        // A tree's selected item as the one-item list a view model's selection collection holds (empty for another type).
        private class OneItemListConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Binding.DoNothing;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                System.Collections.IList list = (System.Collections.IList)Activator.CreateInstance(targetType);
                if (targetType.GetGenericArguments()[0].IsInstanceOfType(value))
                    list.Add(value);
                return list;
            }
        }

        private class NotNullConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value != null;
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Binding.DoNothing;
            }
        }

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
