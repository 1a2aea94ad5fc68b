/*
 * Inverts a bool binding in both directions; null or any value that is not a bool counts as false,
 * so it becomes true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    public class ReverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
