/*
 * Adds to the partial DTCSearchPage class a static date format string taken from the app's
 * localized resources.
 */
using CyvoBex.Libs.Controllers;
using CyvoBex.Libs.Models;
using CyvoBex.Pages;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CyvoBex.Libs.DIService;

namespace CyvoBex.Pages
{
    public partial class DTCSearchPage : PageBase
    {


        /// <summary>
        /// Set once when the type initializes, so a later change of resource culture does not
        /// update this copy.
        /// </summary>
        private static string Dtc_Date_Format = CyvoBex.Resources.AppResources.DTC_Date_format;


    }

}
