/*
 * Builds the machine list view in code as a three-row grid: a sortable header, the data list, and
 * a favorites save button whose visibility is bound to isChangeFavorites. Header sort buttons and
 * icons bind to DataSorting, and styles resolve locally before application-wide.
 */
using System.Collections.Generic;
using CyvoBex.Commons;
using Newtonsoft.Json;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.MachineSearch
{
    public partial class MachinesListView : UCBase
    {
        /// <summary>
        /// Assigned only in InitializeComponent, which also sets its item template.
        /// </summary>
        private RListViewX lvData;

        private void InitializeComponent()
        {
            Resources = new ResourceDictionary
            {
                { "SortToIconNameConverter", new SortToIconNameConverter() },
                { "FormatNumberConverter", new FormatNumberConverter() },
                {
                    "HeaderButtonFavoritesStyle", new Style(typeof(RButton))
                    {
                        Setters =
                        {
                            new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#C2C2C2") },
                            new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill },
                            new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                            new Setter { Property = View.MarginProperty, Value = new Thickness(0) }
                        }
                    }
                },
                {
                    "FavoritesButtonStyle", new Style(typeof(RButton))
                    {
                        Setters =
                        {
                            new Setter { Property = Button.BorderColorProperty, Value = Color.FromHex("#FFFFFF") },
                            new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#2B2B2B") },
                            new Setter { Property = Button.BorderRadiusProperty, Value = 0 },
                            new Setter { Property = Button.BorderWidthProperty, Value = 0d },
                            new Setter { Property = Button.TextColorProperty, Value = Color.FromHex("#FFFFFF") },
                            new Setter { Property = Button.FontSizeProperty, Value = new DynamicResource("Size20") },
                            new Setter { Property = VisualElement.HeightRequestProperty, Value = new DynamicResource("Size45") },
                            new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill },
                            new Setter { Property = View.MarginProperty, Value = new Thickness(0) },
                            new Setter { Property = RButton.ImagePaddingProperty, Value = new Thickness(10) }
                        }
                    }
                }
            };
            BackgroundColor = Color.Transparent;

            var layoutGrid = new Grid
            {
                Style = (Style)FindResource("CommonGridLayoutStyle"),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
                    new RowDefinition { Height = GridLength.Auto }
                }
            };

            var headerGrid = new Grid
            {
                Style = (Style)FindResource("ListViewCellLayoutStyle"),
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Fill,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.20, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = new GridLength(40) },
                    new ColumnDefinition { Width = new GridLength(40) }
                }
            };
            Grid.SetRow(headerGrid, 0);

            var serialNumberButton = CreateSortButton(0, "SerialNumber");
            serialNumberButton.SetBinding(Button.TextProperty, new Binding("SerialNumberHeader"));
            headerGrid.Children.Add(serialNumberButton);

            var lastLocationButton = CreateSortButton(1, "LatestLocation");
            lastLocationButton.Text = Translate("MachineSearch_LastLocation");
            lastLocationButton.SetValue(RButton.TextAlignmentProperty, TextAlignment.Start);
            headerGrid.Children.Add(lastLocationButton);

            var hourMeterButton = CreateSortButton(2, "HourMeter");
            hourMeterButton.Text = Translate("MachineSearch_HourMeter");
            hourMeterButton.SetValue(RButton.TextAlignmentProperty, TextAlignment.Start);
            headerGrid.Children.Add(hourMeterButton);

            var dtcLabel = new Label
            {
                Style = (Style)FindResource("ListHearderStyle"),
                Text = "DTC",
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(dtcLabel, 3);
            headerGrid.Children.Add(dtcLabel);

            var reportLabel = new RLabel
            {
                Style = (Style)FindResource("ListHearderStyle"),
                FontSize = 10d
            };
            reportLabel.Text = Translate("Report_ScreenTitle");
            reportLabel.HorizontalTextAlignment = TextAlignment.Center;
            Grid.SetColumn(reportLabel, 4);
            headerGrid.Children.Add(reportLabel);

            var favoritesButton = new RButton
            {
                Style = (Style)FindResource("SortHeaderButtonStyle"),
                Text = "",
                ImageSource = "favorites_star_title"
            };
            favoritesButton.Clicked += btnFavoritesClicked;
            favoritesButton.SetValue(RButton.ImagePaddingProperty, new Thickness(10));
            Grid.SetColumn(favoritesButton, 5);
            headerGrid.Children.Add(favoritesButton);

            headerGrid.Children.Add(CreateSortIcon(0, "SerialNumber"));
            headerGrid.Children.Add(CreateSortIcon(1, "LatestLocation"));
            headerGrid.Children.Add(CreateSortIcon(2, "HourMeter"));

            var separator = new BoxView
            {
                InputTransparent = true,
                HeightRequest = 1d,
                BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor"),
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 6);
            headerGrid.Children.Add(separator);

            layoutGrid.Children.Add(headerGrid);

            lvData = new RListViewX
            {
                Style = (Style)FindResource("CommonListViewStyle")
            };
            Grid.SetRow(lvData, 1);
            lvData.ItemTemplate = LoadDataTemplate();
            layoutGrid.Children.Add(lvData);

            var saveFavoritesButton = new RButton
            {
                Style = (Style)FindResource("FavoritesButtonStyle")
            };
            Grid.SetRow(saveFavoritesButton, 2);
            saveFavoritesButton.Clicked += btnSaveFavoritesClicked;
            saveFavoritesButton.Text = Translate("Save_Favorites");
            saveFavoritesButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("isChangeFavorites"));
            layoutGrid.Children.Add(saveFavoritesButton);

            Content = layoutGrid;
        }

        private RButton CreateSortButton(int column, string sortParameter)
        {
            var button = new RButton
            {
                Style = (Style)FindResource("SortHeaderButtonStyle")
            };
            Grid.SetColumn(button, column);
            button.SetBinding(Button.CommandProperty, new Binding("DataSorting.ChangeSortCommand"));
            // Pass the same key to CreateSortIcon for this column so its icon matches this
            // button's sort.
            button.CommandParameter = sortParameter;
            return button;
        }

        private RImage CreateSortIcon(int column, string sortParameter)
        {
            var icon = new RImage
            {
                Style = (Style)FindResource("SortIconStyle")
            };
            Grid.SetColumn(icon, column);
            icon.SetBinding(Image.SourceProperty, new Binding("DataSorting",
                converter: (IValueConverter)FindResource("SortToIconNameConverter"),
                converterParameter: sortParameter));
            return icon;
        }

        private object FindResource(string key)
        {
            // Page resources are checked before application resources, so a local key hides an
            // app-wide one; a key in neither throws.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        private static string Translate(string key)
        {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }
    }
}
