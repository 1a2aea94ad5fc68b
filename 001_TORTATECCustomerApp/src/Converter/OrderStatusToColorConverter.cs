/*
 * Picks the colour for an order's status label, in step with OrderStatusEnumToStringConverter.
 * Reverse conversion is refused.
 */
using System;
using System.Globalization;
using TORTATEC.CustomerApp.Model.Enum;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    // Red for rejected or cancelled orders, green for finished ones, blue while the order runs.
    public class OrderStatusToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a status, null included, is treated as New and so comes out
            // blue.
            switch (value is SalesOrderStatusEnum status ? status : SalesOrderStatusEnum.New)
            {
                case SalesOrderStatusEnum.Rejected:
                case SalesOrderStatusEnum.Obsolete:
                    return Color.Red;
                case SalesOrderStatusEnum.Completed:
                case SalesOrderStatusEnum.Paid:
                    return Color.Green;
                // New, Accepted, DriverArrived, OnTrip and AtStopPoint land here, as does any
                // unlisted value.
                default:
                    return Color.DeepSkyBlue;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
