/*
 * Declares OpenApplyHistory, a callback delegate that takes one object item and returns nothing.
 */
using CyvoBex.Pages.Sw2Report;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkListView : UCBase
    {
        public delegate void OpenApplyHistory(object item);
    }
}
