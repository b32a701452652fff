using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>The row cell of the app's lists: a ViewCell whose View is the whole row.</summary>
    public class RViewCell : ViewCell
    {
    }
}
