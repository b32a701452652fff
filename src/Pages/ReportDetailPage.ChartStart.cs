/*
 * Gives the report page a routine that, once awaited, leaves its operation, fuel and construction
 * chart areas in their ready state, with all three pairs handled together after one shared pause.
 */
using FFImageLoading.Svg.Forms;
using CyvoBex.Consts;
using CyvoBex.Controls;
using CyvoBex.Pages.UC.Report;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Models;
using Zenvilix.Libs.Utils.Extentions;
using Zenvilix.Libs.Utils.UI;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CyvoBex.Consts.APIConstants;
using static CyvoBex.Controls.MyPop;

namespace CyvoBex.Pages
{
    public partial class ReportDetailPage : PageBase
    {
        /// <summary>
        /// Same steps as ReportDetailPage.ChartReady.cs's ReadyCharts: a 400 ms delay, then each background gets Ready(false) and its chart
        /// Ready(true).
        /// </summary>
        async System.Threading.Tasks.Task ReadyCharts()
        {
            // Nothing runs before this pause, so none of the six controls changes during the first
            // 400 ms after the call.
            await Task.Delay(400);
            ChartBackground_Operation.Ready(false);
            Chart_Operation.Ready(true);

            // Each pair is set background first, then chart, and the next pair starts only after
            // both calls of the pair before it have returned.
            ChartBackground_Fuel.Ready(false);
            Chart_Fuel.Ready(true);

            ChartBackground_Construction.Ready(false);
            Chart_Construction.Ready(true);
        }
    }
}
