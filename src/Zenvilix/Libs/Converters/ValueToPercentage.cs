/*
 * Appends a percent sign to any IConvertible value except a string, formatted in the binding's
 * culture; strings and null pass through, and converting back throws.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    /// <summary>A number to its percentage text: 42.5 to "42.5%"; anything else as it is.</summary>
    public class ValueToPercentage : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // There is no scaling by 100: 0.5 becomes "0.5%".
            return value is IConvertible number && !(value is string)
                ? System.Convert.ToDouble(number, culture).ToString(culture) + "%"
                : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
