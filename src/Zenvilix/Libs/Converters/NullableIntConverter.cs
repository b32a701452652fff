using System;
using System.Globalization;
using Xamarin.Forms;

namespace Zenvilix.Libs.Converters
{
    /// <summary>An int? shown as text (empty for null); text that is no whole number goes back as null.</summary>
    public class NullableIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() ?? "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return int.TryParse(value as string, NumberStyles.Integer, culture, out int number) ? number : (int?)null;
        }
    }
}
