/*
 * Maps a sales order status to its localised label for display. Values of any other type pass
 * through as their ToString text, and null stays null. Reverse conversion is refused, so bindings
 * using it must be one-way.
 */
using System;
using System.Globalization;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    public class OrderStatusEnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A boxed plain number does not match the enum type here, so it is shown as the number
            // and not translated.
            if (!(value is SalesOrderStatusEnum status))
            {
                return value?.ToString();
            }
            switch (status)
            {
                // New means no driver has taken the order yet, the same stage
                // LocalServices.ParseToLocalService turns into ServiceState.WaitForDriver.
                case SalesOrderStatusEnum.New:
                    return AppResource.Waiting;
                case SalesOrderStatusEnum.Accepted:
                    return AppResource.DriverFound;
                case SalesOrderStatusEnum.DriverArrived:
                    return AppResource.TheDriverArrivedPickupPoint;
                case SalesOrderStatusEnum.OnTrip:
                    return AppResource.Moving;
                case SalesOrderStatusEnum.AtStopPoint:
                    return AppResource.ReachStopPoint;
                case SalesOrderStatusEnum.Completed:
                    return AppResource.Completed;
                case SalesOrderStatusEnum.Paid:
                    return AppResource.Paid;
                case SalesOrderStatusEnum.Rejected:
                    return AppResource.TripReject;
                case SalesOrderStatusEnum.Obsolete:
                    return AppResource.Obsolete;
                // Any number cast to the enum without a case above shows its enum name, or the
                // bare number, untranslated.
                default:
                    return status.ToString();
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
