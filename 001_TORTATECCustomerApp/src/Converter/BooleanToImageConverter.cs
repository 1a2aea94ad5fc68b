/*
 * Chooses between two bundled icon files for an image binding. It only works one way, so
 * converting back throws NotSupportedException.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Converter
{
    // MyTripModel.IsFavourite to the favourite icon.
    public class BooleanToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything other than a boolean true, null included, gets the off icon.
            return ImageSource.FromFile(value is bool b && b ? "favourite_on.png" : "favourite_off.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
