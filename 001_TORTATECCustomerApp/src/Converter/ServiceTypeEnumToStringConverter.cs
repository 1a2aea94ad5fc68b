/*
 * Gives the localised name of an order's service type. Any other input, or a service type with no
 * case below, shows its plain text, and null stays null.
 */
using System;
using System.Globalization;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    public class ServiceTypeEnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is ServiceTypeEnum serviceType)
            {
                switch (serviceType)
                {
                    case ServiceTypeEnum.TaxiByHour:
                        return AppResource.TaxiByHour;
                    case ServiceTypeEnum.TaxiByPickupPoint:
                        return AppResource.TaxiByPickupPoint;
                }
            }
            // This line handles both non-enum input and enum numbers outside the two cases; those
            // show as their name or number.
            return value?.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
