using System;
using System.Globalization;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    // StateEnum to a text colour; StateEnum has no state the app uses, so every value is black.
    public class EnumStateToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Color.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
