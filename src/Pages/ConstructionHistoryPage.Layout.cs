/*
 * Builds the construction history page's view in code instead of XAML. It registers three
 * converters and three styles in a fresh page resource dictionary, then stacks a top bar, a
 * machine header (serial number, map and detail buttons), a sortable three-column history list and
 * a bottom bar in one grid. Each sort header button and its icon share a column key, so the
 * command's parameter and the icon converter's parameter name the same field. Keys not added here,
 * such as SortHeaderButtonStyle, are found only through the application-level fallback in
 * GetStaticResource.
 */
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Commons;
using CyvoBex.Pages.UC;
using CyvoBex.Services;

namespace CyvoBex.Pages
{
    //-------------------------------------------------------------------
    public partial class ConstructionHistoryPage : Zenvilix.Libs.Controllers.PageBase
    {
        /// <summary>
        /// Created in InitializeComponent. Each row comes from LoadDataTemplate, and a row
        /// selection is handled by lvData_RowSelectedEvent.
        /// </summary>
        private RListViewX lvData;
        private BottomBar bottomBar;
        private TopBar topBar;

        //-------------------------------------------------------------------
        private void InitializeComponent()
        {
            var sortToIconNameConverter = new SortToIconNameConverter();

            Resources = new ResourceDictionary();
            Resources.Add("FormatNumberConverter", new FormatNumberConverter());
            Resources.Add("FormatDatetimeConvertor", new FormatDatetimeConvertor());
            Resources.Add("SortToIconNameConverter", sortToIconNameConverter);

            var searchEntryStyle = new Style(typeof(REntry));
            searchEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#FFFFFF") });
            searchEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            searchEntryStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 300d });
            searchEntryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            searchEntryStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            searchEntryStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchEntryStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new Xamarin.Forms.Internals.DynamicResource("FontSize11") });
            Resources.Add("SearchEntryStyle3", searchEntryStyle);

            var searchButtonStyle = new Style(typeof(RButton));
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.FromHex("#FFFFFF") });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetStaticResource("ListViewBackgroundColor") });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 0 });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 0d });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.FromHex("#000000") });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = new Xamarin.Forms.Internals.DynamicResource("FontSize20") });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 28d });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d });
            searchButtonStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill });
            searchButtonStyle.Setters.Add(new Setter { Property = RButton.ImagePaddingProperty, Value = new Thickness(8) });
            Resources.Add("DTCSearchButtonStyle", searchButtonStyle);

            var labelNoFillStyle = new Style(typeof(RLabel));
            labelNoFillStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            labelNoFillStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#000000") });
            labelNoFillStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new Xamarin.Forms.Internals.DynamicResource("FontSize11") });
            labelNoFillStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            labelNoFillStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            labelNoFillStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(3, 0) });
            labelNoFillStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            labelNoFillStyle.Setters.Add(new Setter { Property = Label.PaddingProperty, Value = new Thickness(0, 3) });
            labelNoFillStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
            labelNoFillStyle.Setters.Add(new Setter { Property = RLabel.IsMultiLineProperty, Value = true });
            Resources.Add("ListLabelCellStyle_NoFill", labelNoFillStyle);

            var rootGrid = new Grid();
            rootGrid.Style = (Style)GetStaticResource("CommonGridLayoutStyle");
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Machine header with map and detail buttons
            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 1);
            headerGrid.Style = (Style)GetStaticResource("ListViewCellLayoutStyle");
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var headerBackground = new RLabel();
            Grid.SetColumn(headerBackground, 0);
            headerBackground.Style = (Style)GetStaticResource("ListLabelCellStyle");
            headerGrid.Children.Add(headerBackground);

            var serialNumberLabel = new RLabel();
            Grid.SetColumn(serialNumberLabel, 0);
            serialNumberLabel.SetValue(RLabel.IsMultiLineProperty, false);
            serialNumberLabel.LineBreakMode = LineBreakMode.TailTruncation;
            serialNumberLabel.Style = (Style)GetStaticResource("ListLabelCellStyle_NoFill");
            serialNumberLabel.SetBinding(Label.TextProperty, new Binding("Machine.DisplaySerialNumber"));
            serialNumberLabel.HorizontalOptions = LayoutOptions.Start;
            serialNumberLabel.Margin = new Thickness(5, 0, 0, 0);
            headerGrid.Children.Add(serialNumberLabel);

            var mapButton = new RButton();
            Grid.SetColumn(mapButton, 1);
            mapButton.Style = (Style)GetStaticResource("DTCSearchButtonStyle");
            mapButton.ImageSource = ImageSource.FromFile("map_button_32.png");
            mapButton.SetValue(RButton.ImagePaddingProperty, new Thickness(0, 1, 2, 4));
            mapButton.Text = "";
            mapButton.Clicked += btnMapClicked;
            headerGrid.Children.Add(mapButton);

            var detailButton = new RButton();
            Grid.SetColumn(detailButton, 2);
            detailButton.Style = (Style)GetStaticResource("DTCSearchButtonStyle");
            detailButton.ImageSource = ImageSource.FromFile("detail_button_32.png");
            detailButton.SetValue(RButton.ImagePaddingProperty, new Thickness(4));
            detailButton.Clicked += btnDetailClicked;
            detailButton.SetBinding(RButton.TagProperty, new Binding("ID"));
            headerGrid.Children.Add(detailButton);

            var headerSeparator = new BoxView();
            Grid.SetColumnSpan(headerSeparator, 3);
            Grid.SetRow(headerSeparator, 1);
            headerSeparator.InputTransparent = true;
            headerSeparator.HeightRequest = 1;
            headerSeparator.BackgroundColor = (Color)GetStaticResource("ListViewCellSeparatorColor");
            headerSeparator.VerticalOptions = LayoutOptions.Start;
            headerSeparator.HorizontalOptions = LayoutOptions.Fill;
            headerGrid.Children.Add(headerSeparator);

            rootGrid.Children.Add(headerGrid);

            // History list with sortable column headers
            var listGrid = new Grid();
            Grid.SetRow(listGrid, 2);
            listGrid.Style = (Style)GetStaticResource("CommonGridLayoutStyle");
            listGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var sortHeaderGrid = new Grid();
            Grid.SetRow(sortHeaderGrid, 0);
            sortHeaderGrid.Style = (Style)GetStaticResource("ListViewCellLayoutStyle");
            sortHeaderGrid.Margin = new Thickness(0);
            sortHeaderGrid.VerticalOptions = LayoutOptions.Fill;
            sortHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
            sortHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            sortHeaderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });

            sortHeaderGrid.Children.Add(CreateSortHeaderButton(0, "ResearchDate", "Construction_Report_Date_Header"));
            sortHeaderGrid.Children.Add(CreateSortHeaderButton(1, "ResearchUser", "Construction_Report_User_Header"));
            sortHeaderGrid.Children.Add(CreateSortHeaderButton(2, "ResearchLocation", "Construction_Research_Location_Header"));

            sortHeaderGrid.Children.Add(CreateSortIcon(0, "ResearchDate", sortToIconNameConverter));
            sortHeaderGrid.Children.Add(CreateSortIcon(1, "ResearchUser", sortToIconNameConverter));
            sortHeaderGrid.Children.Add(CreateSortIcon(2, "ResearchLocation", sortToIconNameConverter));

            var sortHeaderSeparator = new BoxView();
            Grid.SetColumn(sortHeaderSeparator, 0);
            Grid.SetColumnSpan(sortHeaderSeparator, 3);
            sortHeaderSeparator.InputTransparent = true;
            sortHeaderSeparator.HeightRequest = 1;
            sortHeaderSeparator.BackgroundColor = (Color)GetStaticResource("ListViewCellSeparatorColor");
            sortHeaderSeparator.VerticalOptions = LayoutOptions.End;
            sortHeaderSeparator.HorizontalOptions = LayoutOptions.Fill;
            sortHeaderSeparator.Margin = new Thickness(0);
            sortHeaderGrid.Children.Add(sortHeaderSeparator);

            listGrid.Children.Add(sortHeaderGrid);

            lvData = new RListViewX();
            lvData.VerticalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(lvData, 1);
            lvData.Style = (Style)GetStaticResource("CommonListViewStyle");
            lvData.SetValue(RListViewX.AllowsSelectionProperty, true);
            lvData.RowSelectedEvent += lvData_RowSelectedEvent;
            lvData.ItemTemplate = new DataTemplate(LoadDataTemplate);
            listGrid.Children.Add(lvData);

            rootGrid.Children.Add(listGrid);

            bottomBar = new BottomBar();
            Grid.SetRow(bottomBar, 3);
            rootGrid.Children.Add(bottomBar);

            topBar = new TopBar();
            Grid.SetRow(topBar, 0);
            topBar.SetValue(TopBar.ShowBackButtonProperty, true);
            topBar.SetValue(TopBar.ShowHelpButtonProperty, false);
            topBar.SetValue(TopBar.ShowSearchButtonProperty, false);
            topBar.SetValue(TopBar.ShowViewTypeButtonProperty, false);
            rootGrid.Children.Add(topBar);

            Content = rootGrid;
        }

        //-------------------------------------------------------------------
        private RButton CreateSortHeaderButton(int column, string sortKey, string textKey)
        {
            var button = new RButton();
            // The command comes from the page's binding context. The sortKey parameter tells it
            // which column to sort by.
            button.SetBinding(Button.CommandProperty, new Binding("DataSorting.ChangeSortCommand"));
            button.CommandParameter = sortKey;
            Grid.SetColumn(button, column);
            button.Style = (Style)GetStaticResource("SortHeaderButtonStyle");
            // The text is translated once, when the page is built, and is not updated afterwards.
            button.Text = (string)((IMarkupExtension)new TranslateExtension { Text = textKey }).ProvideValue(null);
            button.SetValue(RButton.TextAlignmentProperty, TextAlignment.Center);
            return button;
        }

        //-------------------------------------------------------------------
        private RImage CreateSortIcon(int column, string sortKey, IValueConverter converter)
        {
            var icon = new RImage();
            Grid.SetColumn(icon, column);
            icon.Style = (Style)GetStaticResource("SortIconStyle");
            // Binds to the whole DataSorting object. The converter receives sortKey as its
            // parameter, so each of the three icons can show a different state from the same
            // source.
            icon.SetBinding(Image.SourceProperty, new Binding("DataSorting", converter: converter, converterParameter: sortKey));
            return icon;
        }

        //-------------------------------------------------------------------
        // The row template (moved from ConstructionHistoryPage.RepositoryVersion.cs, another program's page): date, researcher, location
        private object LoadDataTemplate()
        {
            var layout = new Grid();
            layout.Style = (Style)GetStaticResource("ListViewCellLayoutStyle");
            // These 0.25/0.5/0.25 star widths match the sort header's widths, so cells line up
            // under their headers. On a 400-wide row, the columns are 100, 200 and 100.
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });

            var dateLabel = new RLabel();
            Grid.SetColumn(dateLabel, 0);
            dateLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
            dateLabel.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size40");
            dateLabel.SetBinding(Label.TextProperty, new Binding("ResearchDateDisplay"));
            dateLabel.HorizontalTextAlignment = TextAlignment.Center;
            layout.Children.Add(dateLabel);

            var userLabel = new RLabel();
            Grid.SetColumn(userLabel, 1);
            userLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
            userLabel.SetBinding(Label.TextProperty, new Binding("ResearchUser"));
            userLabel.HorizontalTextAlignment = TextAlignment.Start;
            layout.Children.Add(userLabel);

            var locationLabel = new RLabel();
            Grid.SetColumn(locationLabel, 2);
            locationLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
            locationLabel.SetBinding(Label.TextProperty, new Binding("ResearchLocation"));
            locationLabel.HorizontalTextAlignment = TextAlignment.Start;
            layout.Children.Add(locationLabel);

            // A one-unit line placed at the bottom and spanning all three columns, which draws the
            // divider between rows.
            var separator = new BoxView();
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 3);
            separator.InputTransparent = true;
            separator.HeightRequest = 1d;
            separator.BackgroundColor = (Color)GetStaticResource("ListViewCellSeparatorColor");
            separator.VerticalOptions = LayoutOptions.End;
            separator.HorizontalOptions = LayoutOptions.Fill;
            separator.Margin = new Thickness(0d);
            layout.Children.Add(separator);

            // The list view's DataTemplate expects a cell, so the grid is wrapped in a view cell.
            return new RViewCell { View = layout };
        }

        //-------------------------------------------------------------------
        private object GetStaticResource(string key)
        {
            // Page resources are searched first, then application resources, and null is returned
            // if neither has the key. Callers cast the result: a null Style leaves the style
            // unset, but a null cast to Color throws.
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
