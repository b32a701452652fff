/*
 * Folds several bound values into one boolean for a multi-binding: true only when every value is a
 * boxed bool set to true, and false otherwise; converting back is not supported and returns null.
 */
using System;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    public class AllTrueMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null || !targetType.IsAssignableFrom(typeof(bool)))
                return false;
            foreach (var item in values)
            {
                bool b;
                if (item is bool v)
                    b = v;
                else
                    return false;
                if (!b)
                    return false;
            }
            // An empty array also reaches this line and converts to true.
            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
