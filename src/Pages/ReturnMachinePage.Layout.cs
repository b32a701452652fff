/*
 * Builds the page's view in code: it registers converters and styles, then lays out a top bar, a
 * search panel with a date range and customer name, a sortable list header over its list, and a
 * bottom bar.
 */
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;
using CyvoBex.Commons;
using CyvoBex.Pages.UC;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using CyvoBex.Models;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReturnMachinePage : PageBase
    {
        private BottomBar bottomBar;
        private TopBar topBar;
        private RButton btnAreaSetting, btnSearch, btnClear;
        private REntry txtSearchInput;
        private RListViewX lvData;

        /// <summary>
        /// Page resources are added first so that later GetStaticResource lookups, such as
        /// SearchEntryStyle2, can find them.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("FormatNumberConverter", new FormatNumberConverter());
            resources.Add("FormatDatetimeConvertor", new FormatDatetimeConvertor());
            resources.Add("SortToIconNameConverter", new SortToIconNameConverter());

            var searchEntryStyle3 = new Style(typeof(REntry));
            searchEntryStyle3.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            searchEntryStyle3.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            searchEntryStyle3.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 300d });
            searchEntryStyle3.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            searchEntryStyle3.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchEntryStyle3.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchEntryStyle3.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new DynamicResource("FontSize11") });
            resources.Add("SearchEntryStyle3", searchEntryStyle3);

            var searchButtonStyle = new Style(typeof(RButton));
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.White });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = GetStaticResource("ListViewBackgroundColor") });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 0 });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 0d });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = new DynamicResource("FontSize20") });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 28d });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d });
            searchButtonStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill });
            searchButtonStyle.Setters.Add(new Setter { Property = RButton.ImagePaddingProperty, Value = new Thickness(8) });
            resources.Add("DTCSearchButtonStyle", searchButtonStyle);

            var listLabelCellStyle = new Style(typeof(RLabel));
            listLabelCellStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            listLabelCellStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            listLabelCellStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("FontSize11") });
            listLabelCellStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            listLabelCellStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            listLabelCellStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(3, 0) });
            listLabelCellStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            listLabelCellStyle.Setters.Add(new Setter { Property = Label.PaddingProperty, Value = new Thickness(0, 3) });
            listLabelCellStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
            listLabelCellStyle.Setters.Add(new Setter { Property = RLabel.IsMultiLineProperty, Value = true });
            resources.Add("ListLabelCellStyle_NoFill", listLabelCellStyle);

            var searchEntryStyle2 = new Style(typeof(REntry));
            searchEntryStyle2.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            searchEntryStyle2.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            searchEntryStyle2.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 300d });
            searchEntryStyle2.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            searchEntryStyle2.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            searchEntryStyle2.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchEntryStyle2.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchEntryStyle2.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new DynamicResource("FontSize11") });
            resources.Add("SearchEntryStyle2", searchEntryStyle2);

            var rootGrid = new Grid();
            rootGrid.Style = (Style)GetStaticResource("CommonGridLayoutStyle");
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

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

            var searchGrid = new Grid();
            Grid.SetRow(searchGrid, 1);
            searchGrid.Style = (Style)GetStaticResource("CommonGridLayoutStyle");
            searchGrid.ColumnSpacing = 0;
            searchGrid.RowSpacing = 0;
            searchGrid.Padding = new Thickness(5);
            searchGrid.BackgroundColor = Color.FromHex("#D7D7D7");
            searchGrid.HorizontalOptions = LayoutOptions.Fill;
            searchGrid.VerticalOptions = LayoutOptions.Fill;
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var calendarFrom = new RCalendar();
            Grid.SetRow(calendarFrom, 0);
            Grid.SetColumn(calendarFrom, 0);
            calendarFrom.VerticalOptions = LayoutOptions.Center;
            calendarFrom.HeightRequest = 30;
            calendarFrom.SetBinding(RCalendar.SelectedDateProperty, new Binding("DateFrom", BindingMode.TwoWay));
            calendarFrom.Placeholder = Translate("DTC_OccuredDate");
            searchGrid.Children.Add(calendarFrom);

            var rangeLabel = new RLabel();
            Grid.SetColumn(rangeLabel, 1);
            rangeLabel.HorizontalOptions = LayoutOptions.Center;
            rangeLabel.VerticalOptions = LayoutOptions.Center;
            rangeLabel.FontSize = 25;
            rangeLabel.Text = "~";
            rangeLabel.HorizontalTextAlignment = TextAlignment.Center;
            searchGrid.Children.Add(rangeLabel);

            var calendarTo = new RCalendar();
            Grid.SetRow(calendarTo, 0);
            Grid.SetColumn(calendarTo, 2);
            calendarTo.VerticalOptions = LayoutOptions.Center;
            calendarTo.HeightRequest = 30;
            calendarTo.SetBinding(RCalendar.SelectedDateProperty, new Binding("DateTo", BindingMode.TwoWay));
            searchGrid.Children.Add(calendarTo);

            var btnClearCalendar = new RButton();
            btnClearCalendar.Clicked += ClearCalendarClicked;
            Grid.SetColumn(btnClearCalendar, 3);
            btnClearCalendar.VerticalOptions = LayoutOptions.Center;
            btnClearCalendar.HorizontalOptions = LayoutOptions.Center;
            btnClearCalendar.HeightRequest = 30;
            btnClearCalendar.WidthRequest = 30;
            btnClearCalendar.Style = (Style)GetStaticResource("CommonButtonStyle");
            btnClearCalendar.Margin = new Thickness(0, 1, 0, 0);
            btnClearCalendar.SetValue(Button.BorderRadiusProperty, 0);
            btnClearCalendar.BorderWidth = 0;
            btnClearCalendar.Text = "";
            btnClearCalendar.TextColor = Color.Black;
            btnClearCalendar.BackgroundColor = Color.Transparent;
            btnClearCalendar.ImageSource = ImageSource.FromFile("clear_button.png");
            searchGrid.Children.Add(btnClearCalendar);

            btnAreaSetting = new RButton();
            Grid.SetColumn(btnAreaSetting, 4);
            btnAreaSetting.Style = (Style)GetStaticResource("CommonEntryStyle");
            btnAreaSetting.HeightRequest = 40;
            btnAreaSetting.WidthRequest = 40;
            btnAreaSetting.BackgroundColor = Color.Transparent;
            btnAreaSetting.ImageSource = ImageSource.FromFile("Area_Setting_button.png");
            btnAreaSetting.Clicked += btnAreaSettingClicked;
            btnAreaSetting.HorizontalOptions = LayoutOptions.End;
            btnAreaSetting.VerticalOptions = LayoutOptions.Center;
            btnAreaSetting.Margin = new Thickness(0);
            btnAreaSetting.SetValue(RButton.ImagePaddingProperty, new Thickness(0));
            btnAreaSetting.IsVisible = GlobalData.returnMachineFlg;
            searchGrid.Children.Add(btnAreaSetting);

            btnSearch = new RButton();
            Grid.SetRow(btnSearch, 1);
            Grid.SetColumn(btnSearch, 4);
            btnSearch.Style = (Style)GetStaticResource("CommonEntryStyle");
            btnSearch.HeightRequest = 30;
            btnSearch.WidthRequest = 35;
            btnSearch.BackgroundColor = Color.FromHex("#5A5A5A");
            btnSearch.ImageSource = ImageSource.FromFile("gray_search_icon.png");
            btnSearch.Clicked += btnSearchClicked;
            btnSearch.HorizontalOptions = LayoutOptions.End;
            btnSearch.VerticalOptions = LayoutOptions.Center;
            btnSearch.Margin = new Thickness(4, 0);
            searchGrid.Children.Add(btnSearch);

            var customerAreaGrid = new Grid();
            Grid.SetRow(customerAreaGrid, 1);
            Grid.SetColumnSpan(customerAreaGrid, 4);
            customerAreaGrid.Style = (Style)GetStaticResource("CommonGridLayoutStyle");
            customerAreaGrid.HeightRequest = 30;
            customerAreaGrid.VerticalOptions = LayoutOptions.Center;
            customerAreaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            customerAreaGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var searchInputFrame = new RFrame();
            Grid.SetColumn(searchInputFrame, 0);
            searchInputFrame.SetValue(RFrame.HasCornerTopLeftProperty, true);
            searchInputFrame.SetValue(RFrame.HasCornerBottomLeftProperty, true);
            searchInputFrame.SetValue(RFrame.HasCornerTopRightProperty, false);
            searchInputFrame.SetValue(RFrame.HasCornerBottomRightProperty, false);
            searchInputFrame.BackgroundColor = Color.White;
            searchInputFrame.SetValue(RFrame.HasShadowProperty, false);
            searchInputFrame.SetValue(RFrame.CornerRadiusProperty, "4");

            txtSearchInput = new REntry();
            txtSearchInput.Style = (Style)GetStaticResource("SearchEntryStyle2");
            txtSearchInput.SetValue(REntry.BorderWidthProperty, 0);
            txtSearchInput.SetValue(REntry.PaddingProperty, new Thickness(6, 0, 6, 0));
            txtSearchInput.SetBinding(Entry.TextProperty, new Binding("CustomerAreaName", BindingMode.TwoWay));
            txtSearchInput.Placeholder = Translate("UC_Search_CustomerName");
            txtSearchInput.MaxLength = 360;
            txtSearchInput.TextColor = Color.Black;
            txtSearchInput.Keyboard = Keyboard.Text;
            searchInputFrame.Content = txtSearchInput;
            customerAreaGrid.Children.Add(searchInputFrame);

            var clearButtonFrame = new RFrame();
            Grid.SetColumn(clearButtonFrame, 1);
            clearButtonFrame.SetValue(RFrame.HasCornerTopLeftProperty, false);
            clearButtonFrame.SetValue(RFrame.HasCornerBottomLeftProperty, false);
            clearButtonFrame.SetValue(RFrame.HasCornerTopRightProperty, true);
            clearButtonFrame.SetValue(RFrame.HasCornerBottomRightProperty, true);
            clearButtonFrame.BackgroundColor = Color.White;
            clearButtonFrame.SetValue(RFrame.CornerRadiusProperty, "4");
            clearButtonFrame.SetValue(RFrame.HasShadowProperty, false);

            btnClear = new RButton();
            btnClear.Style = (Style)GetStaticResource("CommonEntryStyle");
            btnClear.Margin = new Thickness(0);
            btnClear.BackgroundColor = Color.Transparent;
            btnClear.HeightRequest = 30;
            btnClear.WidthRequest = 30;
            btnClear.HorizontalOptions = LayoutOptions.Fill;
            btnClear.ImageSource = ImageSource.FromFile("clear_button.png");
            btnClear.Clicked += btnClearCustomerAreaNameClicked;
            clearButtonFrame.Content = btnClear;
            customerAreaGrid.Children.Add(clearButtonFrame);

            searchGrid.Children.Add(customerAreaGrid);
            rootGrid.Children.Add(searchGrid);

            var listGrid = new Grid();
            Grid.SetRow(listGrid, 2);
            listGrid.Style = (Style)GetStaticResource("CommonGridLayoutStyle");
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            headerGrid.Style = (Style)GetStaticResource("ListViewCellLayoutStyle");
            headerGrid.Margin = new Thickness(0);
            headerGrid.VerticalOptions = LayoutOptions.Fill;
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.26, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.44, GridUnitType.Star) });

            var sortAlarmButton = new RButton();
            sortAlarmButton.SetBinding(Button.CommandProperty, new Binding("DataSorting.ChangeSortCommand"));
            sortAlarmButton.CommandParameter = "KeihoIcon";
            Grid.SetColumn(sortAlarmButton, 0);
            sortAlarmButton.Style = (Style)GetStaticResource("SortHeaderButtonStyle");
            headerGrid.Children.Add(sortAlarmButton);

            var sortOccurredDateButton = new RButton();
            sortOccurredDateButton.SetBinding(Button.CommandProperty, new Binding("DataSorting.ChangeSortCommand"));
            sortOccurredDateButton.CommandParameter = "OccurredDate";
            Grid.SetColumn(sortOccurredDateButton, 1);
            sortOccurredDateButton.Style = (Style)GetStaticResource("SortHeaderButtonStyle");
            sortOccurredDateButton.Text = Translate("Top_Occured_DateTime");
            sortOccurredDateButton.SetValue(RButton.TextAlignmentProperty, TextAlignment.Center);
            headerGrid.Children.Add(sortOccurredDateButton);

            var sortSerialNumberButton = new RButton();
            sortSerialNumberButton.SetBinding(Button.CommandProperty, new Binding("DataSorting.ChangeSortCommand"));
            sortSerialNumberButton.CommandParameter = "Serialnumber";
            Grid.SetColumn(sortSerialNumberButton, 2);
            sortSerialNumberButton.Style = (Style)GetStaticResource("SortHeaderButtonStyle");
            sortSerialNumberButton.SetBinding(Button.TextProperty, new Binding("SerialNumberHeader"));
            sortSerialNumberButton.SetValue(RButton.TextAlignmentProperty, TextAlignment.Center);
            headerGrid.Children.Add(sortSerialNumberButton);

            var sortCustomerAreaButton = new RButton();
            sortCustomerAreaButton.SetBinding(Button.CommandProperty, new Binding("DataSorting.ChangeSortCommand"));
            sortCustomerAreaButton.CommandParameter = "CustomerAreaName";
            Grid.SetColumn(sortCustomerAreaButton, 3);
            sortCustomerAreaButton.Style = (Style)GetStaticResource("SortHeaderButtonStyle");
            sortCustomerAreaButton.Text = Translate("UC_Search_CustomerName");
            sortCustomerAreaButton.SetValue(RButton.TextAlignmentProperty, TextAlignment.Center);
            headerGrid.Children.Add(sortCustomerAreaButton);

            var sortAlarmIcon = new RImage();
            Grid.SetColumn(sortAlarmIcon, 0);
            sortAlarmIcon.Style = (Style)GetStaticResource("SortIconStyle");
            sortAlarmIcon.SetBinding(Image.SourceProperty, new Binding("DataSorting", converter: (IValueConverter)GetStaticResource("SortToIconNameConverter"), converterParameter: "KeihoIcon"));
            headerGrid.Children.Add(sortAlarmIcon);

            var sortOccurredDateIcon = new RImage();
            Grid.SetColumn(sortOccurredDateIcon, 1);
            sortOccurredDateIcon.Style = (Style)GetStaticResource("SortIconStyle");
            sortOccurredDateIcon.SetBinding(Image.SourceProperty, new Binding("DataSorting", converter: (IValueConverter)GetStaticResource("SortToIconNameConverter"), converterParameter: "OccurredDate"));
            headerGrid.Children.Add(sortOccurredDateIcon);

            var sortSerialNumberIcon = new RImage();
            Grid.SetColumn(sortSerialNumberIcon, 2);
            sortSerialNumberIcon.Style = (Style)GetStaticResource("SortIconStyle");
            sortSerialNumberIcon.SetBinding(Image.SourceProperty, new Binding("DataSorting", converter: (IValueConverter)GetStaticResource("SortToIconNameConverter"), converterParameter: "Serialnumber"));
            headerGrid.Children.Add(sortSerialNumberIcon);

            var sortCustomerAreaIcon = new RImage();
            Grid.SetColumn(sortCustomerAreaIcon, 3);
            sortCustomerAreaIcon.Style = (Style)GetStaticResource("SortIconStyle");
            sortCustomerAreaIcon.SetBinding(Image.SourceProperty, new Binding("DataSorting", converter: (IValueConverter)GetStaticResource("SortToIconNameConverter"), converterParameter: "CustomerAreaName"));
            headerGrid.Children.Add(sortCustomerAreaIcon);

            var headerSeparator = new BoxView();
            Grid.SetColumn(headerSeparator, 0);
            Grid.SetColumnSpan(headerSeparator, 4);
            headerSeparator.InputTransparent = true;
            headerSeparator.HeightRequest = 1;
            headerSeparator.BackgroundColor = (Color)GetStaticResource("ListViewCellSeparatorColor");
            headerSeparator.VerticalOptions = LayoutOptions.End;
            headerSeparator.HorizontalOptions = LayoutOptions.Fill;
            headerSeparator.Margin = new Thickness(0);
            headerGrid.Children.Add(headerSeparator);

            listGrid.Children.Add(headerGrid);

            lvData = new RListViewX();
            Grid.SetRow(lvData, 1);
            lvData.Style = (Style)GetStaticResource("CommonListViewStyle");
            var itemTemplate = new DataTemplate();
            var itemTemplateLoader = new ItemTemplateLoader();
            itemTemplateLoader.parentValues = new object[] { itemTemplate, lvData, listGrid, rootGrid, this };
            itemTemplateLoader.root = this;
            ((IDataTemplate)itemTemplate).LoadTemplate = itemTemplateLoader.LoadDataTemplate;
            lvData.ItemTemplate = itemTemplate;
            listGrid.Children.Add(lvData);

            rootGrid.Children.Add(listGrid);
            Content = rootGrid;
        }

        private object GetStaticResource(string key)
        {
            object value;
            // Page resources win over application resources, and a key found in neither returns
            // null.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        /// <summary>
        /// Calls TranslateExtension directly, with no service provider.
        /// </summary>
        private static string Translate(string key)
        {
            return (string)((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
