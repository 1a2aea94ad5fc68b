using System;
using System.Globalization;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    // Shows the ticket line only when the order has a ticket.
    public class TicketIdToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !string.IsNullOrEmpty(value as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
