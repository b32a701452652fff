/*
 * After a 400 ms pause, sets the report page's operation, fuel and construction chart pairs to
 * their ready state, calling Ready with false on each background control and true on its chart.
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
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportDetailPage : PageBase
    {
        async System.Threading.Tasks.Task ReadyCharts()
        {
            // A caller that awaits this method continues only after the pause and all three pairs
            // have been set.
            await Task.Delay(400);
            ChartBackground_Operation.Ready(false);
            Chart_Operation.Ready(true);

            ChartBackground_Fuel.Ready(false);
            Chart_Fuel.Ready(true);

            ChartBackground_Construction.Ready(false);
            Chart_Construction.Ready(true);
        }
    }
}
