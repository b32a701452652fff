/*
 * A StackLayout with a bindable Tag that can hold any object alongside the layout.
 */
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    public class RStackLayout : StackLayout
    {
        public static readonly BindableProperty TagProperty = BindableProperty.Create(nameof(Tag), typeof(object), typeof(RStackLayout));
        public object Tag { get { return GetValue(TagProperty); } set { SetValue(TagProperty, value); } }
    }
}
