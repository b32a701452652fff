/*
 * Builds the row template for the page's list of machines to return: a grid showing serial number,
 * latest location and hour meter, plus a checkbox that marks the row for deletion. Each cell binds
 * to its item's DisplaySerialNumber, SerialNumber, LatestLocation, HourMeter and ReturnFlg. Taps
 * on the serial and location labels reach btnDetailClicked and btnMapClicked, and checkbox changes
 * reach Handle_DeleteTapped. Styles, colors and the number converter come from FindStaticResource,
 * which looks in the page's own resources before the application's.
 */
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using CyvoBex.Pages.UC;
using CyvoBex.Commons;
using CyvoBex.Models;
namespace CyvoBex.Pages
{
    public partial class ReturnMachineAreaPage : PageBase
    {
        /// <summary>
        /// 返却機械一覧の行テンプレート
        /// </summary>
        private RViewCell CreateMachineCell()
        {
            var cell = new RViewCell();

            var grid = new Grid
            {
                Style = FindStaticResource<Style>("ListViewCellLayoutStyle")
            };
            // The three star columns share whatever width is left after the fixed 50-unit checkbox
            // column, in the ratio 0.25:0.3:0.2. For example, 300 remaining units split into 100,
            // 120 and 80.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            // This label has no binding and no handler. Its only effect here is to request a
            // minimum height from the Size40 resource in column 0. It is added before the serial
            // label, so the tappable label is drawn on top of it.
            var spacerLabel = new RLabel();
            spacerLabel.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size40");
            Grid.SetColumn(spacerLabel, 0);
            spacerLabel.Style = FindStaticResource<Style>("ListLabelCellStyle");
            grid.Children.Add(spacerLabel);

            var serialLabel = new RLabel();
            Grid.SetColumn(serialLabel, 0);
            serialLabel.Style = FindStaticResource<Style>("ListLabelCellStyle");
            // Tapping must be enabled for Clicked to fire. Text shows DisplaySerialNumber, but Tag
            // carries SerialNumber, so the handler receives the raw serial number instead of the
            // displayed text.
            serialLabel.SetValue(RLabel.EnableTapProperty, true);
            serialLabel.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size30");
            serialLabel.SetBinding(Label.TextProperty, new Binding("DisplaySerialNumber"));
            serialLabel.SetBinding(RLabel.TagProperty, new Binding("SerialNumber"));
            serialLabel.HorizontalTextAlignment = TextAlignment.Start;
            serialLabel.Clicked += btnDetailClicked;
            grid.Children.Add(serialLabel);

            // A 10x10 marker drawn over the bottom-right corner of column 0, on top of the serial
            // label.
            var serialIcon = new RImage
            {
                WidthRequest = 10,
                HeightRequest = 10,
                Source = "detail_icon.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 1, 2)
            };
            Grid.SetColumn(serialIcon, 0);
            grid.Children.Add(serialIcon);

            var locationLabel = new RLabel();
            Grid.SetColumn(locationLabel, 1);
            locationLabel.Style = FindStaticResource<Style>("ListLabelCellStyle");
            locationLabel.SetValue(RLabel.EnableTapProperty, true);
            locationLabel.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size30");
            locationLabel.SetBinding(Label.TextProperty, new Binding("LatestLocation"));
            locationLabel.HorizontalTextAlignment = TextAlignment.Start;
            locationLabel.Clicked += btnMapClicked;
            // The same SerialNumber tag as the serial label, so the map handler can identify the
            // machine in the same way.
            locationLabel.SetBinding(RLabel.TagProperty, new Binding("SerialNumber"));
            grid.Children.Add(locationLabel);

            var locationIcon = new RImage
            {
                WidthRequest = 10,
                HeightRequest = 10,
                Source = "detail_icon.png",
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 1, 2)
            };
            Grid.SetColumn(locationIcon, 1);
            grid.Children.Add(locationIcon);

            var hourMeterLabel = new RLabel();
            Grid.SetColumn(hourMeterLabel, 2);
            hourMeterLabel.Style = FindStaticResource<Style>("ListLabelCellStyle");
            hourMeterLabel.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size30");
            // Hour meter values are passed through the FormatNumberConverter resource for display.
            // The label is right-aligned and has no tap handler.
            hourMeterLabel.SetBinding(Label.TextProperty, new Binding("HourMeter", converter: FindStaticResource<IValueConverter>("FormatNumberConverter")));
            hourMeterLabel.HorizontalTextAlignment = TextAlignment.End;
            grid.Children.Add(hourMeterLabel);

            var deleteCheckbox = new RCheckbox();
            Grid.SetColumn(deleteCheckbox, 3);
            deleteCheckbox.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10, 5, 10, 5));
            deleteCheckbox.HeightRequest = 30;
            deleteCheckbox.BackgroundColor = FindStaticResource<Color>("ListViewBackgroundColor");
            deleteCheckbox.CheckChanged += Handle_DeleteTapped;
            // IsChecked is bound to the item's ReturnFlg. The off and on images show the
            // unselected and selected delete states.
            deleteCheckbox.SetBinding(RCheckbox.IsCheckedProperty, new Binding("ReturnFlg"));
            deleteCheckbox.SetValue(RCheckbox.OffImageSourceProperty, ImageSource.FromFile("returnmachine_delete_row.png"));
            deleteCheckbox.SetValue(RCheckbox.OnImageSourceProperty, ImageSource.FromFile("returnmachine_delete_selected.png"));
            grid.Children.Add(deleteCheckbox);

            // InputTransparent lets taps pass through this line to the views beneath it. Spanning
            // all four columns with end alignment draws a 1-unit rule along the bottom of the row.
            var separator = new BoxView
            {
                InputTransparent = true,
                HeightRequest = 1,
                BackgroundColor = FindStaticResource<Color>("ListViewCellSeparatorColor"),
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 4);
            grid.Children.Add(separator);

            cell.View = grid;
            return cell;
        }

        /// <summary>
        /// Returns a resource from the page's own dictionary if it has one, otherwise from the
        /// application's. The cast fails if the stored value is not a T, and the application lookup
        /// fails if neither dictionary holds the key.
        /// </summary>
        private T FindStaticResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return (T)value;
            }
            return (T)Application.Current.Resources[key];
        }
    }
}
