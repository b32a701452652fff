using CyvoBex.Models;
using CyvoBex.Models.Classes;
using CyvoBex.Models.ViewModels;
using CyvoBex.Models.Widgets;
using ReactiveUI;
using ReactiveUI.XamForms;
using Zenvilix.Libs;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Effects;
using Zenvilix.Libs.Widgets;
using System.Media;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using TUX.Forms.Controls.Canvas;
using TUX.Framework.Controllers;
using TUX.Framework.Controllers.Animations;
using TUX.Framework.Models;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace CyvoBex.Pages
{
    public partial class ReturnMachineAreaPage : PageBase
    {
    }
}
