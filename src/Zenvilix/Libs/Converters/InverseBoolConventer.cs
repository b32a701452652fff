/*
 * Negates a bool in both binding directions; null or any value that is not a bool counts as false,
 * so it comes out as true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    /// <summary>true to false and false to true, both ways.</summary>
    public class InverseBoolConventer : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool b && b);
        }
    }
}
