/*
 * Gives the return-machine page one shared date format string, read from the app's resources.
 */
using Zenvilix.Libs.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Models;
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Headers;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class ReturnMachinePage : PageBase
	{
		/// <summary>
		/// Set once when the type initializes and shared by every page instance.
		/// </summary>
		static string Date_Format = AppResources.DTC_Date_format;
    }
}
