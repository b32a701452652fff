using System;
using System.Globalization;
using CyvoBex.Resources;
using Xamarin.Forms;

namespace CyvoBex.Pages.UC
{
    /// <summary>
    /// Turns a machine value into a "label: value" line of the map's machine information; the
    /// parameter is the resource key of the label (DisplaySerialNumber: the shown number's), and dates use the map's date format.
    /// </summary>
    public class MapView_KeyValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var key = parameter as string;
            // The shown serial number is the one the user's display setting picks (Machine.DisplaySerialNumber)
            if (key == "DisplaySerialNumber")
                key = GlobalData.SystemFlg != GlobalData.SystemFlgs.SW2 && GlobalData.SearchSetting == GlobalData.SearchSettings.CustomerManagementNo
                    ? "UC_MapView_CustomerManagementNo" : "UC_MapView_ManufacturerSN";
            var label = key == null ? "" : AppResources.ResourceManager.GetString(key, AppResources.Culture) ?? key;
            var text = value is DateTime date ? date.ToString(AppResources.UC_MapView_Date_Format) : value?.ToString() ?? "";
            return label + ": " + text;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
