/*
 * Builds this view's layout in code: a header bound to survey fields, then a no-data label and a
 * scroll view sharing one row, holding a horizontally scrolling chart over its background and two
 * non-scrolling lists, both bound to DataList.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using CyvoBex.Commons;
using CyvoBex.Models;
using SkiaSharp;
using FFImageLoading.Forms;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using CyvoBex.Pages.UC;

namespace CyvoBex.Pages.UC.Survey
{
    public partial class ServiceCoverHrChartScreenView : UCBase
    {
        RLabel lblNoData;
        Grid root;
        Grid ContentChart;
        VerticalChartBackgound ChartBackground;
        RScrollView listChart;
        VerticalChartView Chart_View;
        Grid ContentChart2;
        /// <summary>
        /// Kept as a field so the list row's height can be changed after layout is built.
        /// </summary>
        RowDefinition row1Hr;
        RListView lvData;
        Grid ContentChart3;
        RowDefinition row1Bl;
        RListView lvData2;

        void InitializeComponent()
        {
            var comboboxEntryStyle = new Style(typeof(REntry));
            comboboxEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            comboboxEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            comboboxEntryStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 300d });
            comboboxEntryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            comboboxEntryStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            comboboxEntryStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            comboboxEntryStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            comboboxEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new DynamicResource("FontSize11") });

            Resources = new ResourceDictionary
            {
                { "InverseBoolConventer", new InverseBoolConventer() },
                { "ValueToPercentage", new ValueToPercentage() },
                { "ComboboxEntryStyle", comboboxEntryStyle }
            };
            BackgroundColor = Color.Transparent;

            var separatorColor = FindStaticResource("ListViewCellSeparatorColor") is Color color ? color : Color.Default;

            var layout = new Grid { Style = (Style)FindStaticResource("CommonGridLayoutStyle") };
            layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Header
            var header = new Grid { Style = (Style)FindStaticResource("ListViewCellLayoutStyle") };
            Grid.SetRow(header, 0);
            header.RowDefinitions.Add(new RowDefinition { Height = 32 });
            header.RowDefinitions.Add(new RowDefinition { Height = 32 });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            header.ColumnDefinitions.Add(new ColumnDefinition { Width = 60 });

            var surveyNameLabel = new RLabel
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)FindStaticResource("ListLabelCellStyle"),
                Padding = new Thickness(10, 0, 0, 0)
            };
            surveyNameLabel.SetValue(RLabel.IsMultiLineProperty, false);
            surveyNameLabel.SetBinding(Label.TextProperty, "surveyName");
            Grid.SetColumn(surveyNameLabel, 0);
            header.Children.Add(surveyNameLabel);

            var achievementLabel = new RLabel
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)FindStaticResource("ListLabelCellStyle"),
                Padding = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            achievementLabel.SetValue(RLabel.IsMultiLineProperty, false);
            achievementLabel.SetBinding(Label.TextProperty, "achievementFigures");
            Grid.SetColumn(achievementLabel, 1);
            header.Children.Add(achievementLabel);

            var graphNameLabel = new RLabel
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                Style = (Style)FindStaticResource("ListLabelCellStyle"),
                Padding = new Thickness(10, 0, 0, 0)
            };
            graphNameLabel.SetValue(RLabel.IsMultiLineProperty, false);
            graphNameLabel.SetBinding(Label.TextProperty, "graphName");
            Grid.SetRow(graphNameLabel, 1);
            Grid.SetColumnSpan(graphNameLabel, 2);
            header.Children.Add(graphNameLabel);

            var headerSeparator = new BoxView
            {
                InputTransparent = true,
                HeightRequest = 1,
                BackgroundColor = separatorColor,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };
            Grid.SetColumnSpan(headerSeparator, 2);
            header.Children.Add(headerSeparator);

            layout.Children.Add(header);

            // No data message
            lblNoData = new RLabel
            {
                Margin = new Thickness(0, 20, 0, 0),
                HorizontalOptions = LayoutOptions.Fill,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black,
                Style = (Style)FindStaticResource("CommonLabelStyle")
            };
            lblNoData.SetDynamicResource(Label.FontSizeProperty, "FontSize15");
            lblNoData.SetBinding(Label.TextProperty, new Binding(".", source: Translate("Report_Daily_No_Data")));
            Grid.SetRow(lblNoData, 1);
            layout.Children.Add(lblNoData);

            // Scrollable content
            var contentScroll = new RScrollView();
            Grid.SetRow(contentScroll, 1);

            root = new Grid { Style = (Style)FindStaticResource("CommonGridLayoutStyle") };
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Chart
            ContentChart = new Grid { Style = (Style)FindStaticResource("CommonGridLayoutStyle") };
            Grid.SetRow(ContentChart, 0);
            ContentChart.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            ChartBackground = new VerticalChartBackgound
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            ChartBackground.SetDynamicResource(VisualElement.HeightRequestProperty, "SizeChartHeight");
            Grid.SetRow(ChartBackground, 0);
            ContentChart.Children.Add(ChartBackground);

            listChart = new RScrollView
            {
                Orientation = ScrollOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Padding = new Thickness(0),
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(40, 0, 35, 0)
            };
            Grid.SetRow(listChart, 0);
            listChart.Scrolled += Chart_Scrolled;
            listChart.SetValue(RScrollView.EnableVerticalScrollProperty, false);

            var chartStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };

            Chart_View = new VerticalChartView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            Chart_View.SetDynamicResource(VisualElement.HeightRequestProperty, "SizeChartHeight");
            chartStack.Children.Add(Chart_View);

            listChart.Content = chartStack;
            ContentChart.Children.Add(listChart);
            root.Children.Add(ContentChart);

            // Hour meter list
            ContentChart2 = new Grid { Style = (Style)FindStaticResource("CommonGridLayoutStyle") };
            Grid.SetRow(ContentChart2, 1);
            ContentChart2.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            row1Hr = new RowDefinition { Height = GridLength.Auto };
            ContentChart2.RowDefinitions.Add(row1Hr);

            var hourMeterHeader = new Grid
            {
                Style = (Style)FindStaticResource("ListViewCellLayoutStyle"),
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(hourMeterHeader, 0);
            hourMeterHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            hourMeterHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var hourMeterTitle = new RLabel
            {
                Style = (Style)FindStaticResource("ListHearderStyle"),
                Text = (string)Translate("Survey_Statistics_HourMeter"),
                HorizontalTextAlignment = TextAlignment.Center,
                HeightRequest = 30
            };
            Grid.SetColumn(hourMeterTitle, 0);
            hourMeterHeader.Children.Add(hourMeterTitle);

            var hourMeterNumberTitle = new RLabel
            {
                Style = (Style)FindStaticResource("ListHearderStyle"),
                Text = (string)Translate("Survey_Statistics_Number"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(hourMeterNumberTitle, 1);
            hourMeterHeader.Children.Add(hourMeterNumberTitle);

            var hourMeterSeparator = new BoxView
            {
                InputTransparent = true,
                HeightRequest = 1,
                BackgroundColor = separatorColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(hourMeterSeparator, 0);
            Grid.SetColumnSpan(hourMeterSeparator, 2);
            hourMeterHeader.Children.Add(hourMeterSeparator);

            ContentChart2.Children.Add(hourMeterHeader);

            lvData = new RListView
            {
                Style = (Style)FindStaticResource("CommonListViewStyle"),
                MinimumHeightRequest = 240,
                HasUnevenRows = false,
                RowHeight = 40,
                Margin = new Thickness(0, 0, 0, 5)
            };
            Grid.SetRow(lvData, 1);
            lvData.SetValue(RListView.AllowsSelectionProperty, false);
            lvData.SetValue(RListView.EnableScrollingProperty, false);
            lvData.SetBinding(ListView.ItemsSourceProperty, "DataList");
            lvData.ItemTemplate = new DataTemplate(CreateSummaryCell);
            ContentChart2.Children.Add(lvData);

            root.Children.Add(ContentChart2);

            // People number list
            ContentChart3 = new Grid { Style = (Style)FindStaticResource("CommonGridLayoutStyle") };
            Grid.SetRow(ContentChart3, 1);
            ContentChart3.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            row1Bl = new RowDefinition { Height = GridLength.Auto };
            ContentChart3.RowDefinitions.Add(row1Bl);

            var blandHeader = new Grid
            {
                Style = (Style)FindStaticResource("ListViewCellLayoutStyle"),
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(blandHeader, 0);
            blandHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            blandHeader.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var blandTitle = new RLabel
            {
                Style = (Style)FindStaticResource("ListHearderStyle"),
                Text = (string)Translate("Survey_Statistics_Bland"),
                HorizontalTextAlignment = TextAlignment.Center,
                HeightRequest = 40
            };
            Grid.SetColumn(blandTitle, 0);
            blandHeader.Children.Add(blandTitle);

            var peopleNumberTitle = new RLabel
            {
                Style = (Style)FindStaticResource("ListHearderStyle"),
                Text = (string)Translate("Survey_Statistics_PeopleNumber"),
                HorizontalTextAlignment = TextAlignment.Center
            };
            Grid.SetColumn(peopleNumberTitle, 1);
            blandHeader.Children.Add(peopleNumberTitle);

            var blandSeparator = new BoxView
            {
                InputTransparent = true,
                HeightRequest = 1,
                BackgroundColor = separatorColor,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(blandSeparator, 0);
            Grid.SetColumnSpan(blandSeparator, 2);
            blandHeader.Children.Add(blandSeparator);

            ContentChart3.Children.Add(blandHeader);

            lvData2 = new RListView
            {
                Style = (Style)FindStaticResource("CommonListViewStyle"),
                HasUnevenRows = false,
                RowHeight = 30,
                MinimumHeightRequest = 240,
                Margin = new Thickness(0, 0, 0, 5)
            };
            Grid.SetRow(lvData2, 1);
            lvData2.SetValue(RListView.AllowsSelectionProperty, false);
            lvData2.SetValue(RListView.EnableScrollingProperty, false);
            lvData2.SetBinding(ListView.ItemsSourceProperty, "DataList");
            lvData2.ItemTemplate = new DataTemplate(new ItemTemplateLoader { root = this }.LoadDataTemplate);
            ContentChart3.Children.Add(lvData2);

            root.Children.Add(ContentChart3);

            contentScroll.Content = root;
            layout.Children.Add(contentScroll);

            Content = layout;
        }

        /// <summary>
        /// Looks in this view's Resources first, then the application's; returns null when neither
        /// has the key, so the Style casts that call it yield a null style.
        /// </summary>
        object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        static object Translate(string key)
        {
            // Calls ProvideValue with a null service provider to get the translated value for the
            // key.
            return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
