using System;
using System.Globalization;
using CyvoBex.Commons;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    /// <summary>
    /// A list's DataSorting to the sort icon of the column named by the parameter (its field name).
    /// </summary>
    public class SortToIconNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var sorting = value as DataSorting;
            if (sorting == null)
                return null;
            return sorting.SortImageName(parameter as string);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
