/*
 * Waits 400 milliseconds, then calls Ready with false on ChartBackground and with true on
 * Chart_View, in that order.
 */
using FFImageLoading.Transformations;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ServiceEvaluationPriorityView : UCBase
    {

        async Task ReadyChart()
        {
            // Callers that await ReadyChart resume only after both Ready calls.
            await Task.Delay(400);
            ChartBackground.Ready(false);
            Chart_View.Ready(true);
        }
    }
}
