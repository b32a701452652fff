/*
 * Picks one of two colors from a converter parameter written as trueHex_falseHex, depending on
 * whether the bound value is true; converting back returns null.
 */
using System;
using Xamarin.Forms;
using System.Linq;

namespace Zenvilix.Libs.Converters
{
    public class BoolToColorConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The parameter must hold at least two underscore-separated entries; a null parameter
            // or a single entry throws before the value is looked at.
            var parameterList = parameter.ToString().Split('_').ToList();
            var trueColor = Color.FromHex(parameterList[0]);
            var falseColor = Color.FromHex(parameterList[1]);

            if (value == null)
            {
                return falseColor;
            }

            // A string counts as true only when it reads "true" in any case; any other non-null
            // value is cast to bool, so a value of another type throws.
            if (value.GetType() == typeof(string) || value.GetType() == typeof(string))
            {
                if (((string)value).ToLower() == "true")
                {
                    return trueColor;
                }
                else
                {
                    return falseColor;
                }
            }
            else
            {
                if ((bool)value)
                {
                    return trueColor;
                }
                else
                {
                    return falseColor;
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
