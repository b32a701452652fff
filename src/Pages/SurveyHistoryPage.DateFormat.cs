/*
 * Holds the survey history page's date format string, taken from app resources.
 */
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs;
using CyvoBex.Resources;

namespace CyvoBex.Pages
{
    public partial class SurveyHistoryPage : PageBase
    {
        /// <summary>
        /// Captured once at type initialization, so later resource changes aren't seen unless
        /// reassigned.
        /// </summary>
        private static string Dtc_Date_Format = AppResources.DTC_Date_format;
    }
}
