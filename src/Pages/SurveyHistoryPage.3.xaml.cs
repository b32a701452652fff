using CyvoBex.DB;
using Zenvilix.Libs.Models.Requests;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Views;
using Zenvilix.Libs.Utilities;
using Xamarin.Forms;
using Zenvilix.Libs.UC;
using Zenvilix.Libs.Models;
using Zenvilix.Libs;
using Zenvilix.Libs.Resources;
using CyvoBex.Classes;
using CyvoBex.Resources;

namespace CyvoBex.Pages
{
    public partial class SurveyHistoryPage : PageBase
    {
        /// <summary>
        /// Read once when the type initializes, so a later change of resource culture won't update
        /// this format.
        /// </summary>
        private static string Dtc_Date_Format = AppResources.DTC_Date_format;
    }
}
