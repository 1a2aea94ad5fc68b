/*
 * Labels an order's payment type for display. Other input passes through as its text and null
 * stays null; reverse conversion is refused.
 */
using System;
using System.Globalization;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    // Unpaid, or paid (in cash or by transfer).
    public class PaymentTypeEnumToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is SalesOrderPaymentTypeEnum paymentType))
            {
                return value?.ToString();
            }
            // Every type other than Unpaid, whichever way it was paid, shows the same Paid label.
            return paymentType == SalesOrderPaymentTypeEnum.Unpaid ? AppResource.Unpaid : AppResource.Paid;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
