/*
 * Extends FlexLayout to remember the size it was last laid out at and to offer two attached int
 * properties that push toolbar width and height up to the page returned by GetParentPage, but only
 * when that page is an IRContentPage. Each change handler writes only when the new value differs
 * from the page's current one, and it does nothing for targets that are not a View or for other
 * page types.
 */
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    public partial class RFlexLayout : FlexLayout
    {
        public Size RealSize { get; private set; }

        public static BindableProperty ParentPageToolbarWidthProperty =
            BindableProperty.CreateAttached(
                "ParentPageToolbarWidth",
                typeof(int),
                typeof(RFlexLayout),
                default(int),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    if (bindable is View view)
                    {
                        if (GetParentPage(view) is IRContentPage page && page.ToolbarWidth != (int)newValue)
                        {
                            page.ToolbarWidth = (int)newValue;
                        }
                    }
                });

        public static BindableProperty ParentPageToolbarHeightProperty =
            BindableProperty.CreateAttached(
                "ParentPageToolbarHeight",
                typeof(int),
                typeof(RContentView),
                default(int),
                defaultBindingMode: BindingMode.OneWay,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    if (bindable is View view)
                    {
                        if (GetParentPage(view) is IRContentPage page && page.ToolbarHeight != (int)newValue)
                        {
                            page.ToolbarHeight = (int)newValue;
                        }
                    }
                });

        /// <inheritdoc/>
        protected override void  OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // RealSize changes only during layout, so it keeps its default zero size until the
            // first allocation.
            RealSize = new Size(width, height);
        }
    }
}
