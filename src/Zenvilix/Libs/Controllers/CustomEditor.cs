using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>The multi-line text box of the image editor's text tool.</summary>
    public class CustomEditor : Editor
    {
    }
}
