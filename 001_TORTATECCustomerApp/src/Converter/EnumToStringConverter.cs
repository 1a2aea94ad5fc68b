/*
 * Localises any enum value by using its name as a resource key, looked up in the app's current
 * resource culture. Null becomes an empty string.
 */
using System;
using System.Globalization;
using TORTATEC.CustomerApp.Resources;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    // An enum value to the text of the AppResource key of the same name.
    public class EnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return string.Empty;
            }
            // A name with no resource entry falls back to the raw name, so an unmapped value still
            // shows something readable.
            return AppResource.ResourceManager.GetString(value.ToString(), AppResource.Culture) ?? value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
