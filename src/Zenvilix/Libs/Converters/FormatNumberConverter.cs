using System;
using System.Globalization;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    /// <summary>
    /// A number to its text with thousands separators and at least one decimal, in the format the
    /// pages use for hour meters; anything else to its plain text.
    /// </summary>
    public class FormatNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;
            if (value is IFormattable number && !(value is DateTime) && !(value is Enum))
                return number.ToString("##,###,###0.0#########", culture);
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
