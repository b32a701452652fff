/*
 * Formats DateTime values for display with the shared notice date format resource, and turns any
 * other value, including null, into an empty string. The parameter and culture are not read, and
 * converting back throws NotSupportedException.
 */
using System;
using Xamarin.Forms;
using Lan = CyvoBex.Resources;

namespace Zenvilix.Libs.Converters
{
    public class FormatDatetimeConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is DateTime)
            {
                return string.Format(Lan.AppResources.Top_Notice_DateFormat, (DateTime)value);
            }
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
