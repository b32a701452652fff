/*
 * Builds, in code, the cell template for a list of report history rows: a six-column grid whose
 * labels, icon and edit marker bind to properties of each row's item. FindResourceValue supplies
 * the styles, converters and colours, looking in the page's own resources before the
 * application's. Most cells bind their background to the item's editEnableColor, so one item
 * property tints the whole row. The template factory runs once for each cell the list creates, so
 * every resource lookup and converter parameter below is resolved again per cell.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Newtonsoft.Json;
using Zenvilix.Libs.Controllers;

using Plugin.Geolocator;
using Xamarin.Essentials;
using CyvoBex.Pages.UC.Sw2Report;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sw2ReportHistoryPage : PageBase
    {
        /// <summary>
        /// Page-level entries win over application-level ones with the same key; the fallback uses
        /// the indexer, so a key missing from both dictionaries is not returned as null.
        /// </summary>
        private object FindResourceValue(string key)
        {
            // Resources can be null on a page that declares no dictionary, so it is checked before
            // TryGetValue.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private DataTemplate InitLoadDataTemplate()
        {
            // Every element is created inside the factory lambda so each cell gets its own view
            // tree; sharing instances across cells would let one item's bindings overwrite
            // another's.
            return new DataTemplate(() =>
            {
                var resultGridLayout = new RGridLayout { Style = (Style)FindResourceValue("ListViewCellLayoutStyle"), HorizontalOptions = LayoutOptions.Fill };
                // Column 0 is a fixed 40 units and the other five split what is left by star
                // weights summing to 1.0; for a 400-unit row, 360 remains, giving 72, 81, 54, 81
                // and 72.
                resultGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
                resultGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
                resultGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.225, GridUnitType.Star) });
                resultGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.15, GridUnitType.Star) });
                resultGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.225, GridUnitType.Star) });
                resultGridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });

                var imTreeShowYN = new RImage
                {
                    Margin = new Thickness(5),
                    Source = ImageSource.FromFile("survey_register.png")
                };
                // The marker image is hidden whenever the item's reportEditFlg is false, leaving
                // only the tinted stack in column 0.
                imTreeShowYN.SetBinding(VisualElement.IsVisibleProperty, new Binding(path: "reportEditFlg", stringFormat: null));

                imTreeShowYN.BackgroundColor = Color.Transparent;

                var gridTreeShowYN = new StackLayout();
                Grid.SetColumn(gridTreeShowYN, 0);
                gridTreeShowYN.SetBinding(VisualElement.BackgroundColorProperty, new Binding(path: "editEnableColor", stringFormat: null));
                gridTreeShowYN.Children.Add(imTreeShowYN);

                resultGridLayout.Children.Add(gridTreeShowYN);

                // Placed in column 1 before resultGridLayoutDraw, which shares that column, so it
                // is drawn underneath and tints the column behind the transparent name label.
                var boxEditColor = new BoxView();
                Grid.SetColumn(boxEditColor, 1);
                boxEditColor.SetBinding(VisualElement.BackgroundColorProperty, new Binding(path: "editEnableColor", stringFormat: null));
                resultGridLayout.Children.Add(boxEditColor);

                // The star row holds the report name and the auto row sizes to the icon, so the
                // name takes whatever height the icon leaves.
                var resultGridLayoutDraw = new Grid
                {
                    Style = (Style)FindResourceValue("CommonGridLayoutStyle"),
                    RowDefinitions =
                    {
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Star)},
                        new RowDefinition {Height = new GridLength(1, GridUnitType.Auto)},
                    }
                };
                Grid.SetColumn(resultGridLayoutDraw, 1);

                var lbNewFlg = new RLabel { Style = (Style)FindResourceValue("ListLabelCellStyle") };
                lbNewFlg.SetBinding(Label.TextProperty, new Binding(path: "reportName", stringFormat: null));
                lbNewFlg.HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"); ;
                lbNewFlg.VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"); ;
                // Transparent so the edit colour from boxEditColor beneath shows through.
                lbNewFlg.BackgroundColor = Color.Transparent;
                resultGridLayoutDraw.Children.Add(lbNewFlg);

                var iconView = new IconView
                {
                    Margin = new Thickness(3),
                };
                // Path "." hands the whole row item to the icon view rather than one of its
                // properties.
                iconView.SetBinding(IconView.ImageDataProperty, new Binding(path: ".", stringFormat: null));
                Grid.SetRow(iconView, 1);
                resultGridLayoutDraw.Children.Add(iconView);

                resultGridLayout.Children.Add(resultGridLayoutDraw);

                var lbApplyVoteDate = new RLabel
                {
                    Style = (Style)FindResourceValue("ListLabelCellStyle")
                };
                Grid.SetColumn(lbApplyVoteDate, 2);
                // The minimum height follows the Size30 resource dynamically, so changing that
                // resource resizes existing rows.
                lbApplyVoteDate.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size30");
                // The date converter receives a translated format string as its parameter,
                // resolved immediately by calling ProvideValue directly instead of through XAML.
                lbApplyVoteDate.SetBinding(Label.TextProperty, new Binding(
                    path: "applyVoteDate",
                    converter: (IValueConverter)FindResourceValue("FormatDatetimeConvertor"),
                    converterParameter: ((IMarkupExtension)new CyvoBex.Commons.TranslateExtension { Text = "UC_Search_Date_Format" }).ProvideValue(null),
                    stringFormat: null));
                lbApplyVoteDate.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                lbApplyVoteDate.SetBinding(VisualElement.BackgroundColorProperty, new Binding("editEnableColor"));
                resultGridLayout.Children.Add(lbApplyVoteDate); //날짜

                var lbHour = new RLabel
                {
                    Style = (Style)FindResourceValue("ListLabelCellStyle")
                };
                Grid.SetColumn(lbHour, 3);
                // The hour value is formatted by the FormatNumberConverter resource and
                // right-aligned below, so numbers line up down the column.
                lbHour.SetBinding(Label.TextProperty, new Binding(
                    path: "hour",
                    converter: (IValueConverter)FindResourceValue("FormatNumberConverter"),
                    stringFormat: null));
                lbHour.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"));
                // Both RLabel-specific flags are set only on the hour label, which distinguishes
                // it from the other text cells.
                lbHour.SetValue(RLabel.FontSizeToFixProperty, true);
                lbHour.SetValue(RLabel.IsListViewHourMeterProperty, true);
                lbHour.SetBinding(VisualElement.BackgroundColorProperty, new Binding("editEnableColor"));
                resultGridLayout.Children.Add(lbHour); //공수


                var lbMatterName = new RLabel
                {
                    Style = (Style)FindResourceValue("ListLabelCellStyle")
                };
                Grid.SetColumn(lbMatterName, 4);
                lbMatterName.SetBinding(Label.TextProperty, new Binding(path: "matterName", stringFormat: null));
                lbMatterName.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"));
                lbMatterName.SetValue(Label.VerticalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                lbMatterName.SetBinding(VisualElement.BackgroundColorProperty, new Binding("editEnableColor"));
                resultGridLayout.Children.Add(lbMatterName);


                var lbDrafter = new RLabel
                {
                    Style = (Style)FindResourceValue("ListLabelCellStyle")
                };
                Grid.SetColumn(lbDrafter, 5);
                lbDrafter.SetBinding(Label.TextProperty, new Binding(path: "drafter", stringFormat: null));
                lbDrafter.SetValue(Label.HorizontalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"));
                lbDrafter.SetValue(Label.VerticalTextAlignmentProperty, (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"));
                lbDrafter.SetBinding(VisualElement.BackgroundColorProperty, new Binding("editEnableColor"));
                resultGridLayout.Children.Add(lbDrafter);



                // The separator is a one-unit line pinned to the bottom of the row;
                // InputTransparent lets taps on it reach the cell underneath.
                var separator = new BoxView
                {
                    InputTransparent = true,
                    HeightRequest = 1,
                    BackgroundColor = (Color)FindResourceValue("ListViewCellSeparatorColor"),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0)
                };
                Grid.SetColumn(separator, 0);
                // Spanning all six columns from column 0 draws the line across the full row width,
                // fixed column included.
                Grid.SetColumnSpan(separator, 6);
                resultGridLayout.Children.Add(separator); //줄추가

                // The grid becomes the cell's view; the list supplies each item as its binding
                // context, which every binding above reads from.
                return new RViewCell { View = resultGridLayout };
            });
        }
    }
}
