/*
 * Colours the payment label to match PaymentTypeEnumToStringConverter: green for any paid type,
 * red for Unpaid.
 */
using System;
using System.Globalization;
using TORTATEC.CustomerApp.Model.Enum;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    public class PaymentTypeToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a value of another type also comes out red, the same as unpaid.
            return value is SalesOrderPaymentTypeEnum paymentType && paymentType != SalesOrderPaymentTypeEnum.Unpaid ? Color.Green : Color.Red;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
