/*
 * Image subclass that adds nothing to the base Image.
 */
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    public class RImage : Image
    {
    }
}
