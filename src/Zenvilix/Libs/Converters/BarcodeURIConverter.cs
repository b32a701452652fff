/*
 * A one-way converter whose Convert returns the same fixed URI string for every input and leaves
 * value, parameter and culture unread; ConvertBack throws NotSupportedException.
 */
using System;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    public class BarcodeURIConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
        return string.Format("cyleria://readbarcode?");
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
