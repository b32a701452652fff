/*
 * Builds the row template for the return-machine list as a four-column grid holding an icon, the
 * return date, a tappable serial number, the company name, a small detail marker and a bottom
 * separator. Each label and image binds to a property of the row's data item. Tapping the serial
 * number calls the page's btnDetailClicked handler, and the label's tag carries SerialNumber.
 * Styles and colors are looked up first in the resources of parentValues, then in the
 * application's resources. root must be set before LoadDataTemplate runs, because the tap handler
 * is taken from it.
 */
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;

namespace CyvoBex.Pages
{
    public partial class ReturnMachinePage : PageBase
    {
        private sealed partial class ItemTemplateLoader
        {
            /// <summary>
            /// Elements are searched in array order for resource keys, and the first dictionary
            /// that holds the key wins; when null, only application resources are used.
            /// </summary>
            internal object[] parentValues;
            internal ReturnMachinePage root;

            /// <summary>
            /// Each call creates a new cell with its own controls, so rows share no views; bindings
            /// resolve against the item the list assigns as the cell's binding context.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var cell = new RViewCell();

                var grid = new Grid
                {
                    Style = (Style)GetStaticResource("ListViewCellLayoutStyle")
                };
                // The icon column is fixed at 30 units and the rest is split by star weights
                // summing to 1: with 330 units left, columns 1 to 3 get about 86, 99 and 145.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.26, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.44, GridUnitType.Star) });

                // This label has no text and sits in column 0 under the icon, which is added after
                // it and so draws on top; it gives the icon cell the list styling and a minimum
                // height.
                var iconBackground = new RLabel
                {
                    Style = (Style)GetStaticResource("ListLabelCellStyle")
                };
                // A dynamic resource, so the minimum height follows later changes to Size40,
                // unlike the one-time static lookups.
                iconBackground.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size40");
                Grid.SetColumn(iconBackground, 0);
                grid.Children.Add(iconBackground);

                var icon = new RImage
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(2)
                };
                Grid.SetColumn(icon, 0);
                icon.SetBinding(Image.SourceProperty, "ReturnMachineIconPath");
                grid.Children.Add(icon);

                var returnDateLabel = new RLabel
                {
                    Style = (Style)GetStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(returnDateLabel, 1);
                returnDateLabel.SetBinding(Label.TextProperty, "ReturnDateFormatMMMddyyyyHHmm");
                grid.Children.Add(returnDateLabel);

                var serialNumberLabel = new RLabel
                {
                    Style = (Style)GetStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(serialNumberLabel, 2);
                serialNumberLabel.SetValue(RLabel.EnableTapProperty, true);
                serialNumberLabel.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size30");
                serialNumberLabel.SetBinding(Label.TextProperty, "DisplaySerialNumber");
                // The text shows DisplaySerialNumber while the tag holds the raw SerialNumber, so
                // the click handler receives the identifier rather than the display form.
                serialNumberLabel.SetBinding(RLabel.TagProperty, "SerialNumber");
                // Subscribes once per created cell; a null root throws here.
                serialNumberLabel.Clicked += root.btnDetailClicked;
                grid.Children.Add(serialNumberLabel);

                var companyNameLabel = new RLabel
                {
                    Padding = new Thickness(1, 0),
                    Style = (Style)GetStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = TextAlignment.Start
                };
                Grid.SetColumn(companyNameLabel, 3);
                companyNameLabel.SetBinding(Label.TextProperty, "CompanyName");
                grid.Children.Add(companyNameLabel);

                // Shares column 2 with the serial-number label and is anchored to its bottom-right
                // corner; being added later, it draws above the label.
                var detailIcon = new RImage
                {
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Source = ImageSource.FromFile("detail_icon.png"),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 1, 2)
                };
                Grid.SetColumn(detailIcon, 2);
                grid.Children.Add(detailIcon);

                // InputTransparent keeps the line from taking touches meant for the cells beneath
                // it.
                var separator = new BoxView
                {
                    InputTransparent = true,
                    HeightRequest = 1,
                    BackgroundColor = (Color)GetStaticResource("ListViewCellSeparatorColor"),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0)
                };
                Grid.SetColumn(separator, 0);
                // Starting at column 0 and spanning four columns, the line runs across the full
                // row width.
                Grid.SetColumnSpan(separator, 4);
                grid.Children.Add(separator);

                cell.View = grid;
                return cell;
            }

            private object GetStaticResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (object parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                        {
                            return value;
                        }
                    }
                }
                // The dictionary indexer throws when the key is absent here too, so every key used
                // above must exist somewhere in the chain.
                return Application.Current.Resources[key];
            }
        }
    }
}
