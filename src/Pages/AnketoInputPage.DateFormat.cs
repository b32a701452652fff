/*
 * Caches the page's date format, read once from app resources.
 */
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages
{
    public partial class AnketoInputPage : PageBase
    {
        private static string Dtc_Date_Format = AppResources.DTC_Date_format;
    }

}
