using CyvoBex.Libs.Managers;
using CyvoBex.Libs.Models;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarView : UCBase
    {
    }
}
