/*
 * Builds the row template for the return machine area list and resolves the styles it uses.
 * LoadDataTemplate lays out a two-column grid: column 0 holds an icon, a tappable area name label
 * and a small detail image, and column 1 holds the return area name. A separator runs along the
 * bottom of both columns. GetStaticResource looks up each style or colour key, first in the page's
 * resources and then in the application's.
 */
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;

namespace CyvoBex.Pages
{
	public partial class ReturnMachineAreaPage : PageBase
    {
       

        /// <summary> Load DataTemplate of Return Machine Grid </summary>
        private object LoadDataTemplate()
        {
            Grid parent = new Grid()
            {
                Style = (Style)GetStaticResource("ListViewCellLayoutStyle")
            };
            // Star widths are proportional, so 0.5* and 0.6* give the first column about 45% of
            // the row width and the second about 55%.
            parent.ColumnDefinitions.Add(new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.5*") });
            parent.ColumnDefinitions.Add(new ColumnDefinition() { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.6*") });            
            var lblBarcodeGuid = new RLabel
            {
                Style = (Style)GetStaticResource("ListLabelCellStyle"),
            };
            // SetDynamicResource keeps following the "Size40" key, so the minimum height changes
            // if that resource is replaced at runtime.
            lblBarcodeGuid.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size40");
            lblBarcodeGuid.SetValue(Grid.ColumnProperty, 0);
            parent.Children.Add(lblBarcodeGuid);            

            RImage img_ReturnAreaIcon = new RImage();
            img_ReturnAreaIcon.SetValue(Grid.ColumnProperty, 0);
            img_ReturnAreaIcon.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Center);
            img_ReturnAreaIcon.SetValue(View.VerticalOptionsProperty, LayoutOptions.Center);
            img_ReturnAreaIcon.SetValue(View.MarginProperty, new Thickness(2.0));
            // The source is bound per item, so each row shows the icon path from its own
            // ReturnMachineIconPath.
            img_ReturnAreaIcon.SetBinding(Image.SourceProperty, new Binding("ReturnMachineIconPath"));
            parent.Children.Add(img_ReturnAreaIcon);

            var lblAreaName = new RLabel
            {
                Style = (Style)GetStaticResource("ListLabelCellStyle"),
            };
            lblAreaName.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size30");
            lblAreaName.SetValue(Grid.ColumnProperty, 0);
            lblAreaName.SetValue(Label.HorizontalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            lblAreaName.SetBinding(Label.TextProperty, new Binding("CustomerAreaName"));
            // The Tag carries the row's AreaNo on the same label that raises Clicked, tying the
            // tap to a specific area.
            lblAreaName.SetBinding(RLabel.TagProperty, new Binding("AreaNo"));
            // Tapping is switched on explicitly before btnAreaEditClicked is attached to Clicked.
            lblAreaName.SetValue(RLabel.EnableTapProperty, true);
            lblAreaName.Clicked += btnAreaEditClicked;
            parent.Children.Add(lblAreaName);
            // This fixed 10x10 image sits in the bottom-right corner of column 0, over the other
            // elements there, and has no binding or handler of its own.
            var btnAreaEdit = new RImage
            {
                HeightRequest = 10,
                WidthRequest= 10,
                Margin = new Thickness(0, 0,1, 2),
                Source = "detail_icon.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
            };
            btnAreaEdit.SetValue(Grid.ColumnProperty, 0);
            parent.Children.Add(btnAreaEdit);
           
            var lblReturnArea = new RLabel
            {
                Style = (Style)GetStaticResource("ListLabelCellStyle"),
            };
            lblReturnArea.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size30");
            lblReturnArea.SetValue(Grid.ColumnProperty, 1);
            lblReturnArea.SetValue(Label.HorizontalTextAlignmentProperty, new Xamarin.Forms.TextAlignmentConverter().ConvertFromInvariantString("Start"));
            // Column 1 shows the item's AreaName.
            lblReturnArea.SetBinding(Label.TextProperty, new Binding("AreaName"));
            parent.Children.Add(lblReturnArea);
            BoxView separator = new BoxView
            {
                Margin = new Thickness(0d),
                HeightRequest = 1,
                BackgroundColor = (Color)GetStaticResource("ListViewCellSeparatorColor"),
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                InputTransparent = true
            };
            separator.SetValue(Grid.ColumnProperty, 0);
            // Spanning both columns draws one continuous line under the whole row.
            separator.SetValue(Grid.ColumnSpanProperty, 2);
            parent.Children.Add(separator);

            return new RViewCell
            {
                View = parent
            };
        }

        /// <summary> Look up a static resource on the page, then in the application </summary>
        private object GetStaticResource(string key)
        {
            object value;
            // Resources may be null on a page with no dictionary, so it is checked before
            // TryGetValue.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            // The application dictionary's indexer throws KeyNotFoundException for a missing key,
            // and callers cast the result directly to Style or Color.
            return Application.Current.Resources[key];
        }
    }
}
