/*
 * Maps a bound boolean, or the string "true", to one of two strings given in the converter
 * parameter as trueValue_falseValue; converting back returns null.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    public class BoolToValueConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var parameters = parameter.ToString().Split('_').ToList();
            var trueValue = parameters[0];
            // With no underscore the whole parameter is the true value and the false case returns
            // null; for example "Yes" gives "Yes" or null.
            var falseValue = parameters.Count() > 1 ? parameters[1] : null;

            if (value == null)
            {
                return falseValue;
            }

            // Text other than "true" in any case counts as false; a non-string value that is not a
            // bool fails the cast below.
            if (value.GetType() == typeof(string) || value.GetType() == typeof(string))
            {
                if (((string)value).ToLower() == "true")
                {
                    return trueValue;
                }
                else
                {
                    return falseValue;
                }
            }
            else
            {
                if ((bool)value)
                {
                    return trueValue;
                }
                else
                {
                    return falseValue;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
