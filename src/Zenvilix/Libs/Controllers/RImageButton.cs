using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>
    /// An image button with a Tag, so a row's handler can tell which item it belongs to.
    /// </summary>
    public class RImageButton : ImageButton
    {
        public static readonly BindableProperty TagProperty = BindableProperty.Create(nameof(Tag), typeof(object), typeof(RImageButton));

        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }
    }
}
