/*
 * Returns one of two style names from a month_trueStyle_falseStyle parameter, choosing the first
 * only when the bound value is a date in the current year and the parameter's month equals today's
 * month.
 */
using System;
using System.Linq;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    public class DateToStyleConvertor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Fewer than three underscore-separated entries throws.
            var parameters = parameter.ToString().Split('_').ToList();
            var month = parameters[0];
            var trueStyle = parameters[1];
            var falseStyle = parameters[2];

            DateTime calendarDate;
            if (value != null && value is DateTime)
            {
                calendarDate = (DateTime)value;
            }
            else
            {
                return falseStyle;
            }

            var today = DateTime.Today;
            // The month is compared as text against today's month, not the bound date's month, so
            // it must be written without a leading zero: "3" matches March, "03" never matches.
            if (calendarDate.Year == today.Year && month == today.Month.ToString())
            {
                return trueStyle;
            }
            return falseStyle;

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
