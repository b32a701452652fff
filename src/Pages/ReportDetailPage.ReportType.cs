/*
 * Nests a report-kind enum inside the partial ReportDetailPage class.
 */
using Zenvilix.Libs;
using Zenvilix.Libs.Controllers;
using CyvoBex.Models;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace CyvoBex.Pages
{
    public partial class ReportDetailPage : PageBase
    {
        public enum ReportType
        {
            /// <summary>
            /// Zero, so an unassigned ReportType field defaults to None.
            /// </summary>
            None = 0,
            Month = 1,
            Week = 2,
            Date = 3,
        }
    }
}
