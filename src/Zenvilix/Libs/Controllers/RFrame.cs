/*
 * Frame that adds four per-corner rounding flags and a border width, all bindable and defaulting
 * to false or 0, and that starts with zero padding. The class only stores these values; nothing
 * here reads them.
 */
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>Frame whose corners are rounded one by one, with a border width.</summary>
    public class RFrame : Frame
    {
        public static readonly BindableProperty HasCornerTopLeftProperty = BindableProperty.Create(nameof(HasCornerTopLeft), typeof(bool), typeof(RFrame), false);
        public static readonly BindableProperty HasCornerTopRightProperty = BindableProperty.Create(nameof(HasCornerTopRight), typeof(bool), typeof(RFrame), false);
        public static readonly BindableProperty HasCornerBottomLeftProperty = BindableProperty.Create(nameof(HasCornerBottomLeft), typeof(bool), typeof(RFrame), false);
        public static readonly BindableProperty HasCornerBottomRightProperty = BindableProperty.Create(nameof(HasCornerBottomRight), typeof(bool), typeof(RFrame), false);
        public static readonly BindableProperty BorderWidthProperty = BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(RFrame), 0d);

        public bool HasCornerTopLeft { get { return (bool)GetValue(HasCornerTopLeftProperty); } set { SetValue(HasCornerTopLeftProperty, value); } }
        public bool HasCornerTopRight { get { return (bool)GetValue(HasCornerTopRightProperty); } set { SetValue(HasCornerTopRightProperty, value); } }
        public bool HasCornerBottomLeft { get { return (bool)GetValue(HasCornerBottomLeftProperty); } set { SetValue(HasCornerBottomLeftProperty, value); } }
        public bool HasCornerBottomRight { get { return (bool)GetValue(HasCornerBottomRightProperty); } set { SetValue(HasCornerBottomRightProperty, value); } }
        public double BorderWidth { get { return (double)GetValue(BorderWidthProperty); } set { SetValue(BorderWidthProperty, value); } }

        public RFrame()
        {
            // Replaces Frame's built-in default padding, so content reaches the border unless a
            // page sets Padding itself.
            Padding = 0;
        }
    }
}
