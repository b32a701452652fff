/*
 * Grid with a bindable Tag, which can carry any object, such as the item a row layout belongs to.
 */
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    public class RGridLayout : Grid
    {
        public static readonly BindableProperty TagProperty = BindableProperty.Create(nameof(Tag), typeof(object), typeof(RGridLayout));
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }
    }
}
