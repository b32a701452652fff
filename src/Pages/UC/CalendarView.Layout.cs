/*
 * Builds the calendar control in code: local converters and styles, then a three-row grid with
 * month navigation, a weekday header above the bound day list, and a today button.
 */
using CyvoBex.Commons;
using Plugin.Media.Abstractions;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarView : UCBase
    {
        private RListView lvData;

        /// <summary>
        /// Checks the control's own dictionary before the application's, so local keys win; returns
        /// null if neither has the key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        private void InitializeComponent()
        {
            // Resources
            var resources = new ResourceDictionary();
            resources.Add("DateToStyleConvertor", new DateToStyleConvertor());
            resources.Add("FormatDatetimeConvertor", new FormatDatetimeConvertor());

            var calendarButton = new Style(typeof(RButton));
            calendarButton.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Transparent });
            calendarButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            calendarButton.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 0 });
            calendarButton.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 0d });
            calendarButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.White });
            calendarButton.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = 20d });
            calendarButton.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 50d });
            calendarButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d });
            calendarButton.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            calendarButton.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            calendarButton.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            calendarButton.Setters.Add(new Setter { Property = RButton.ImagePaddingProperty, Value = new Thickness(0) });
            resources.Add("CalendarButton1", calendarButton);

            var whiteButton = new Style(typeof(RButton));
            whiteButton.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.Black });
            whiteButton.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            whiteButton.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 5 });
            whiteButton.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 0d });
            whiteButton.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
            whiteButton.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = new DynamicResource("FontSize13") });
            whiteButton.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = new DynamicResource("Size30") });
            whiteButton.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = new DynamicResource("Size120") });
            resources.Add("WhiteButtonStyle", whiteButton);

            var headerLabel = new Style(typeof(RLabel));
            headerLabel.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.FromHex("#C2C2C2") });
            headerLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            headerLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("FontSize12") });
            headerLabel.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill });
            headerLabel.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            headerLabel.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            headerLabel.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
            headerLabel.Setters.Add(new Setter { Property = RLabel.IsMultiLineProperty, Value = true });
            headerLabel.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            headerLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            resources.Add("ListHearderStyleCalender", headerLabel);

            var dateButton = new Style(typeof(RButton));
            dateButton.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 0 });
            dateButton.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = new DynamicResource("FontSize12") });
            dateButton.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill });
            dateButton.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            dateButton.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(1) });
            resources.Add("DateStyleCalender", dateButton);

            Resources = resources;
            BackgroundColor = Color.Transparent;
            this.SetBinding(VisualElement.WidthRequestProperty, "ScreenWidth");
            this.SetBinding(VisualElement.HeightRequestProperty, "ScreenHeight");

            // Main layout
            var mainGrid = new Grid
            {
                Style = (Style)FindResource("CommonGridLayoutStyle"),
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            mainGrid.BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor");
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            tapGesture.Tapped += Handle_Tapped;
            mainGrid.GestureRecognizers.Add(tapGesture);

            // Month navigation
            var monthGrid = new Grid
            {
                Style = (Style)FindResource("CommonGridLayoutStyle"),
                BackgroundColor = Color.Gray,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            Grid.SetRow(monthGrid, 0);

            var prevButton = new RButton
            {
                Style = (Style)FindResource("CalendarButton1"),
                BorderRadius = 0,
                BorderWidth = 0,
                ImageSource = ImageSource.FromFile("prev_button2.png"),
                Text = ""
            };
            prevButton.SetValue(RButton.ImagePaddingProperty, new Thickness(2));
            prevButton.Clicked += btnPrevCalendar;
            monthGrid.Children.Add(prevButton);

            var dateParameter = ((IMarkupExtension)new TranslateExtension { Text = "Report_FormatDateCalendar" }).ProvideValue(null);
            var monthLabel = new RLabel
            {
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center
            };
            monthLabel.SetBinding(Label.TextProperty, new Binding("CurrentDate", BindingMode.OneWay, (IValueConverter)FindResource("FormatDatetimeConvertor"), dateParameter));
            monthLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
            monthGrid.Children.Add(monthLabel);

            var nextButton = new RButton
            {
                Style = (Style)FindResource("CalendarButton1"),
                BorderRadius = 0,
                BorderWidth = 0,
                ImageSource = ImageSource.FromFile("next_button2.png"),
                Text = "",
                HorizontalOptions = LayoutOptions.End
            };
            nextButton.SetValue(RButton.ImagePaddingProperty, new Thickness(2));
            nextButton.Clicked += btnNextCalendar;
            monthGrid.Children.Add(nextButton);

            mainGrid.Children.Add(monthGrid);

            // Days
            var daysGrid = new Grid
            {
                Style = (Style)FindResource("CommonGridLayoutStyle"),
                Margin = new Thickness(1, 0)
            };
            Grid.SetRow(daysGrid, 1);
            daysGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            daysGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var weekGrid = new Grid
            {
                Style = (Style)FindResource("ListViewCellLayoutStyle"),
                VerticalOptions = LayoutOptions.Fill,
                ColumnSpacing = 0
            };
            Grid.SetRow(weekGrid, 0);
            for (int column = 0; column < 7; column++)
                weekGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.142, GridUnitType.Star) });

            string[] weekDays = { "S", "M", "T", "W", "T", "F", "S" };
            for (int column = 0; column < weekDays.Length; column++)
            {
                var dayLabel = new RLabel
                {
                    Style = (Style)FindResource("ListHearderStyleCalender"),
                    Text = weekDays[column]
                };
                Grid.SetColumn(dayLabel, column);
                weekGrid.Children.Add(dayLabel);
            }

            var divider = new BoxView
            {
                BackgroundColor = Color.FromHex("#C2C2C2"),
                Margin = new Thickness(0, 0, -1, 0),
                WidthRequest = 2,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.End
            };
            Grid.SetColumn(divider, 3);
            weekGrid.Children.Add(divider);

            daysGrid.Children.Add(weekGrid);

            lvData = new RListView
            {
                StyleId = "lvData",
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.FromHex("#F2F2F2")
            };
            Grid.SetRow(lvData, 1);
            lvData.SetBinding(ListView.RowHeightProperty, "RowHeight");
            lvData.SetValue(RListView.EnableScrollingProperty, false);
            lvData.SetValue(RListView.AllowsSelectionProperty, false);
            lvData.SetBinding(ListView.ItemsSourceProperty, "Data");
            lvData.ItemTemplate = new DataTemplate(LoadDataTemplate);
            daysGrid.Children.Add(lvData);

            mainGrid.Children.Add(daysGrid);

            // Today
            var todayGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Style = (Style)FindResource("ListViewCellLayoutStyle")
            };
            Grid.SetRow(todayGrid, 2);

            var todayButton = new RButton
            {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 36,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("WhiteButtonStyle")
            };
            todayButton.SetBinding(Button.TextProperty, "btnTypeCalendarName");
            todayButton.Clicked += btnTodayClicked;
            todayButton.SetBinding(VisualElement.IsEnabledProperty, "enableBtnToday");
            todayGrid.Children.Add(todayButton);

            mainGrid.Children.Add(todayGrid);

            Content = mainGrid;
        }
    }
}
