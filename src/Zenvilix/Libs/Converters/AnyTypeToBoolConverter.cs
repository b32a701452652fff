/*
 * Turns any bound value into true when its text matches, ignoring case, one of the
 * underscore-separated options in the converter parameter; a null value, an empty parameter or no
 * match gives false.
 */
using System;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    public class AnyTypeToBoolConverter : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The cast throws if the parameter is a non-string object.
            if (string.IsNullOrEmpty((string)parameter))
            {
                return false;
            }

            // Example: parameter "Open_Closed" with value "closed" matches the second option and
            // returns true.
            var parameters = ((string)parameter).Split('_');

            if (value != null)
            {
                var valueString = value.ToString();
                foreach (var _paraneter in parameters)
                {
                    if (_paraneter.ToLower() == valueString.ToLower())
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
