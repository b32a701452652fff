/*
 * Maps two bindable switches onto built-in ListView settings: EnableScrolling to the vertical
 * scroll bar's visibility, and AllowsSelection to SelectionMode Single or None.
 */
using Xamarin.Forms;

namespace Zenvilix.Libs.Controllers
{
    /// <summary>ListView whose scrolling and row selection can be switched off.</summary>
    public class RListView : ListView
    {
        /// <summary>
        /// The callbacks run only when a value changes, so while both stay at their default true,
        /// ListView keeps its own settings for both.
        /// </summary>
        public static readonly BindableProperty EnableScrollingProperty = BindableProperty.Create(nameof(EnableScrolling), typeof(bool), typeof(RListView), true,
            propertyChanged: (b, o, n) => ((RListView)b).VerticalScrollBarVisibility = (bool)n ? ScrollBarVisibility.Default : ScrollBarVisibility.Never);
        public static readonly BindableProperty AllowsSelectionProperty = BindableProperty.Create(nameof(AllowsSelection), typeof(bool), typeof(RListView), true,
            propertyChanged: (b, o, n) => ((RListView)b).SelectionMode = (bool)n ? ListViewSelectionMode.Single : ListViewSelectionMode.None);

        public bool EnableScrolling { get { return (bool)GetValue(EnableScrollingProperty); } set { SetValue(EnableScrollingProperty, value); } }
        public bool AllowsSelection { get { return (bool)GetValue(AllowsSelectionProperty); } set { SetValue(AllowsSelectionProperty, value); } }

        /// <summary>
        /// RecycleElement reuses cells for other rows, so a cell must take everything it shows from
        /// its binding context.
        /// </summary>
        public RListView() : base(ListViewCachingStrategy.RecycleElement)
        {
        }
    }
}
