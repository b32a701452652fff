// SurveyHistoryPage's hand-built layout: its named fields, InitializeComponent and the sort header helpers
// (moved from SurveyHistoryPage.InspectionHistory.cs) and the row template (moved from SurveyHistoryPage.HistoryTable.cs).
using CyvoBex.Commons;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages
{
    public partial class SurveyHistoryPage : PageBase
    {
        /// <summary>
        /// The date entries are bound OneWay to OccDateFrom and OccDateTo, so typed text does not
        /// go back to those properties. The dates are set through the transparent buttons laid over
        /// the entries.
        /// </summary>
        private REntry occ_from;
        private REntry occ_to;
        private RButton btnSearch;
        private RListViewX lvData;
        private UC.BottomBar bottomBar;
        private UC.TopBar topBar;

        /// <summary>
        /// The page's own dictionary is searched before the application's. The result is null if
        /// neither has the key.
        /// </summary>
        private object FindResource(string key)
        {
            object value;

            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }

        /// <summary>
        /// Builds the page in five grid rows: the top bar, a machine row, the date search bar, the
        /// sorted list (the star row) and the bottom bar. The page dictionary is assigned before
        /// any lookup, so FindResource can find the styles added here, while shared styles such as
        /// CommonGridLayoutStyle come from the application. Each date button is added after its
        /// entry and calendar image in the same cell, so it lies on top and takes the tap.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ResourceDictionary();
            var sortToIconNameConverter = new Zenvilix.Libs.Converters.SortToIconNameConverter();
            resources.Add("SortToIconNameConverter", sortToIconNameConverter);
            resources.Add("BoolToColorConvertor", new Zenvilix.Libs.Converters.BoolToColorConvertor());
            resources.Add("InverseBoolConventer", new Zenvilix.Libs.Converters.InverseBoolConventer());
            Resources = resources;

            var searchEntryStyle = new Style(typeof(REntry));
            searchEntryStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            searchEntryStyle.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            searchEntryStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 300d });
            searchEntryStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            searchEntryStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            searchEntryStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchEntryStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchEntryStyle.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new Xamarin.Forms.Internals.DynamicResource("FontSize11") });
            resources.Add("SearchEntryStyle3", searchEntryStyle);

            var searchButtonStyle = new Style(typeof(RButton));
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderColorProperty, Value = Color.White });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = FindResource("ListViewBackgroundColor") });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderRadiusProperty, Value = 0 });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.BorderWidthProperty, Value = 0d });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.TextColorProperty, Value = Color.Black });
            searchButtonStyle.Setters.Add(new Setter { Property = Button.FontSizeProperty, Value = new Xamarin.Forms.Internals.DynamicResource("FontSize20") });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 28d });
            searchButtonStyle.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 28d });
            searchButtonStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchButtonStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchButtonStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Fill });
            searchButtonStyle.Setters.Add(new Setter { Property = RButton.ImagePaddingProperty, Value = new Thickness(8) });
            resources.Add("DTCSearchButtonStyle", searchButtonStyle);

            var cellLabelStyle = new Style(typeof(RLabel));
            cellLabelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new Xamarin.Forms.Internals.DynamicResource("FontSize11") });
            cellLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            cellLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            cellLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(3, 0) });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.PaddingProperty, Value = new Thickness(0, 3) });
            cellLabelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
            cellLabelStyle.Setters.Add(new Setter { Property = RLabel.IsMultiLineProperty, Value = true });
            resources.Add("ListLabelCellStyle_NoFill", cellLabelStyle);

            var layoutGrid = new Grid();
            layoutGrid.Style = (Style)FindResource("CommonGridLayoutStyle");
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            layoutGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var machineGrid = new Grid();
            Grid.SetRow(machineGrid, 1);
            machineGrid.Style = (Style)FindResource("ListViewCellLayoutStyle");
            machineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            machineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            machineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var cellLabel = new RLabel();
            Grid.SetColumn(cellLabel, 0);
            cellLabel.Style = (Style)FindResource("ListLabelCellStyle");
            machineGrid.Children.Add(cellLabel);

            var machineNumberLabel = new RLabel();
            Grid.SetColumn(machineNumberLabel, 0);
            machineNumberLabel.SetValue(RLabel.IsMultiLineProperty, false);
            machineNumberLabel.LineBreakMode = LineBreakMode.TailTruncation;
            machineNumberLabel.Style = (Style)FindResource("ListLabelCellStyle_NoFill");
            machineNumberLabel.SetBinding(Label.TextProperty, "Machine.scmMachineNumber");
            machineNumberLabel.HorizontalOptions = LayoutOptions.Start;
            machineNumberLabel.Margin = new Thickness(5, 0, 0, 0);
            machineGrid.Children.Add(machineNumberLabel);

            var detailButton = new RButton();
            Grid.SetColumn(detailButton, 1);
            detailButton.Style = (Style)FindResource("DTCSearchButtonStyle");
            detailButton.ImageSource = "detail_button_32.png";
            detailButton.SetValue(RButton.ImagePaddingProperty, new Thickness(4));
            detailButton.Clicked += btnDetailClicked;
            detailButton.SetBinding(RButton.TagProperty, "ID");
            machineGrid.Children.Add(detailButton);

            var machineSeparator = new BoxView();
            Grid.SetColumnSpan(machineSeparator, 2);
            Grid.SetRow(machineSeparator, 1);
            machineSeparator.InputTransparent = true;
            machineSeparator.HeightRequest = 1;
            machineSeparator.BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor");
            machineSeparator.VerticalOptions = LayoutOptions.Start;
            machineSeparator.HorizontalOptions = LayoutOptions.Fill;
            machineGrid.Children.Add(machineSeparator);

            layoutGrid.Children.Add(machineGrid);

            var searchGrid = new Grid();
            Grid.SetRow(searchGrid, 2);
            searchGrid.Style = (Style)FindResource("CommonGridLayoutStyle");
            searchGrid.BackgroundColor = Color.FromHex("#D7D7D7");
            searchGrid.HorizontalOptions = LayoutOptions.Fill;
            searchGrid.VerticalOptions = LayoutOptions.Fill;
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            searchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });
            searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(36) });

            occ_from = new REntry();
            occ_from.SetValue(REntry.PaddingProperty, new Thickness(0, 0, 20, 0));
            Grid.SetRow(occ_from, 1);
            Grid.SetColumn(occ_from, 1);
            occ_from.Style = (Style)FindResource("SearchEntryStyle3");
            occ_from.SetBinding(Entry.TextProperty, "OccDateFrom", BindingMode.OneWay);
            occ_from.Placeholder = new TranslateExtension().Translate("Survey_Input_Date_Header");
            occ_from.TextColor = Color.Black;
            searchGrid.Children.Add(occ_from);

            var rangeLabel = new RLabel();
            Grid.SetRow(rangeLabel, 1);
            Grid.SetColumn(rangeLabel, 2);
            rangeLabel.HorizontalOptions = LayoutOptions.Center;
            rangeLabel.VerticalOptions = LayoutOptions.Center;
            rangeLabel.FontSize = 25;
            rangeLabel.Text = "~";
            searchGrid.Children.Add(rangeLabel);

            occ_to = new REntry();
            Grid.SetRow(occ_to, 1);
            Grid.SetColumn(occ_to, 3);
            occ_to.Style = (Style)FindResource("SearchEntryStyle3");
            occ_to.SetBinding(Entry.TextProperty, "OccDateTo", BindingMode.OneWay);
            occ_to.TextColor = Color.Black;
            searchGrid.Children.Add(occ_to);

            var fromCalendarImage = new RImage();
            Grid.SetRow(fromCalendarImage, 1);
            Grid.SetColumn(fromCalendarImage, 1);
            fromCalendarImage.Source = "calendar_button.png";
            fromCalendarImage.VerticalOptions = LayoutOptions.Center;
            fromCalendarImage.HorizontalOptions = LayoutOptions.End;
            fromCalendarImage.HeightRequest = 20;
            fromCalendarImage.WidthRequest = 32;
            fromCalendarImage.BackgroundColor = Color.Transparent;
            searchGrid.Children.Add(fromCalendarImage);

            var fromDateButton = new RButton();
            Grid.SetRow(fromDateButton, 1);
            Grid.SetColumn(fromDateButton, 1);
            fromDateButton.VerticalOptions = LayoutOptions.Center;
            fromDateButton.HorizontalOptions = LayoutOptions.Fill;
            fromDateButton.Style = (Style)FindResource("CommonButtonStyle");
            fromDateButton.WidthRequest = 302;
            fromDateButton.HeightRequest = 32;
            fromDateButton.Margin = new Thickness(0);
            fromDateButton.SetValue(Button.BorderRadiusProperty, 0);
            fromDateButton.BorderWidth = 0;
            fromDateButton.Text = "";
            fromDateButton.TextColor = Color.Black;
            fromDateButton.BackgroundColor = Color.Transparent;
            fromDateButton.Clicked += selectDateFrom;
            searchGrid.Children.Add(fromDateButton);

            var toCalendarImage = new RImage();
            Grid.SetRow(toCalendarImage, 1);
            Grid.SetColumn(toCalendarImage, 3);
            toCalendarImage.Source = "calendar_button.png";
            toCalendarImage.VerticalOptions = LayoutOptions.Center;
            toCalendarImage.HorizontalOptions = LayoutOptions.End;
            toCalendarImage.HeightRequest = 20;
            toCalendarImage.WidthRequest = 32;
            toCalendarImage.BackgroundColor = Color.Transparent;
            searchGrid.Children.Add(toCalendarImage);

            var toDateButton = new RButton();
            Grid.SetRow(toDateButton, 1);
            Grid.SetColumn(toDateButton, 3);
            toDateButton.VerticalOptions = LayoutOptions.Center;
            toDateButton.HorizontalOptions = LayoutOptions.Fill;
            toDateButton.WidthRequest = 302;
            toDateButton.HeightRequest = 32;
            toDateButton.Style = (Style)FindResource("CommonButtonStyle");
            toDateButton.Margin = new Thickness(0);
            toDateButton.SetValue(Button.BorderRadiusProperty, 0);
            toDateButton.BorderWidth = 0;
            toDateButton.Text = "";
            toDateButton.TextColor = Color.Black;
            toDateButton.BackgroundColor = Color.Transparent;
            toDateButton.Clicked += selectDateTo;
            searchGrid.Children.Add(toDateButton);

            var clearButton = new RButton();
            clearButton.Clicked += ClearCalendarClicked;
            Grid.SetRow(clearButton, 1);
            Grid.SetColumn(clearButton, 4);
            clearButton.VerticalOptions = LayoutOptions.Center;
            clearButton.HorizontalOptions = LayoutOptions.Center;
            clearButton.HeightRequest = 30;
            clearButton.WidthRequest = 30;
            clearButton.Style = (Style)FindResource("CommonButtonStyle");
            clearButton.Margin = new Thickness(0, 1, 1, 0);
            clearButton.SetValue(Button.BorderRadiusProperty, 0);
            clearButton.BorderWidth = 0;
            clearButton.Text = "";
            clearButton.TextColor = Color.Black;
            clearButton.BackgroundColor = Color.Transparent;
            clearButton.ImageSource = "clear_button.png";
            searchGrid.Children.Add(clearButton);

            btnSearch = new RButton();
            Grid.SetRow(btnSearch, 1);
            Grid.SetColumn(btnSearch, 5);
            btnSearch.Style = (Style)FindResource("CommonEntryStyle");
            btnSearch.HeightRequest = 30;
            btnSearch.WidthRequest = 50;
            btnSearch.BackgroundColor = Color.FromHex("#5A5A5A");
            btnSearch.ImageSource = "gray_search_icon.png";
            btnSearch.Clicked += btnSearchClicked;
            btnSearch.HorizontalOptions = LayoutOptions.Start;
            btnSearch.VerticalOptions = LayoutOptions.Center;
            btnSearch.Margin = new Thickness(4, 0);
            searchGrid.Children.Add(btnSearch);

            layoutGrid.Children.Add(searchGrid);

            var listGrid = new Grid();
            Grid.SetRow(listGrid, 3);
            listGrid.Style = (Style)FindResource("CommonGridLayoutStyle");
            listGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
            listGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            headerGrid.Style = (Style)FindResource("ListViewCellLayoutStyle");
            headerGrid.Margin = new Thickness(0);
            headerGrid.VerticalOptions = LayoutOptions.Fill;
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            headerGrid.Children.Add(CreateSortHeaderButton("InputDate", "Survey_Input_Date_Header", 0));
            headerGrid.Children.Add(CreateSortHeaderButton("SurveyName", "Survey_Name_Header", 1));
            headerGrid.Children.Add(CreateSortHeaderButton("Position", "Survey_Position_Header", 2));
            headerGrid.Children.Add(CreateSortHeaderButton("Status", "Survey_Input_Status_Header", 3));

            headerGrid.Children.Add(CreateSortIcon("InputDate", 0, sortToIconNameConverter));
            headerGrid.Children.Add(CreateSortIcon("SurveyName", 1, sortToIconNameConverter));
            headerGrid.Children.Add(CreateSortIcon("Position", 2, sortToIconNameConverter));
            headerGrid.Children.Add(CreateSortIcon("Status", 3, sortToIconNameConverter));

            var headerSeparator = new BoxView();
            Grid.SetColumn(headerSeparator, 0);
            Grid.SetColumnSpan(headerSeparator, 4);
            headerSeparator.InputTransparent = true;
            headerSeparator.HeightRequest = 1;
            headerSeparator.BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor");
            headerSeparator.VerticalOptions = LayoutOptions.End;
            headerSeparator.HorizontalOptions = LayoutOptions.Fill;
            headerSeparator.Margin = new Thickness(0);
            headerGrid.Children.Add(headerSeparator);

            listGrid.Children.Add(headerGrid);

            lvData = new RListViewX();
            lvData.VerticalOptions = LayoutOptions.FillAndExpand;
            Grid.SetRow(lvData, 1);
            lvData.Style = (Style)FindResource("CommonListViewStyle");
            lvData.SetValue(RListViewX.AllowsSelectionProperty, true);
            lvData.RowSelectedEvent += lvData_RowSelectedEvent;
            lvData.ItemTemplate = CreateSurveyHistoryItemTemplate();
            listGrid.Children.Add(lvData);

            layoutGrid.Children.Add(listGrid);

            bottomBar = new UC.BottomBar();
            Grid.SetRow(bottomBar, 4);
            layoutGrid.Children.Add(bottomBar);

            topBar = new UC.TopBar();
            Grid.SetRow(topBar, 0);
            topBar.SetValue(UC.TopBar.ShowBackButtonProperty, true);
            topBar.SetValue(UC.TopBar.ShowHelpButtonProperty, false);
            topBar.SetValue(UC.TopBar.ShowSearchButtonProperty, false);
            topBar.SetValue(UC.TopBar.ShowViewTypeButtonProperty, false);
            layoutGrid.Children.Add(topBar);

            SetValue(ContentView.ContentProperty, layoutGrid);
        }

        /// <summary>
        /// The button sends its column's sort key as the command parameter to
        /// DataSorting.ChangeSortCommand, found through the page's BindingContext.
        /// </summary>
        private RButton CreateSortHeaderButton(string sortKey, string textKey, int column)
        {
            var button = new RButton();
            button.SetBinding(Button.CommandProperty, "DataSorting.ChangeSortCommand");
            button.CommandParameter = sortKey;
            Grid.SetColumn(button, column);
            button.Style = (Style)FindResource("SortHeaderButtonStyle");
            button.Text = new TranslateExtension().Translate(textKey);
            button.SetValue(RButton.TextAlignmentProperty, TextAlignment.Center);
            return button;
        }

        /// <summary>
        /// The converter receives the whole DataSorting object plus this column's key and returns
        /// the icon for it. That way, each column's icon refreshes when DataSorting changes.
        /// </summary>
        private RImage CreateSortIcon(string sortKey, int column, IValueConverter converter)
        {
            var icon = new RImage();
            Grid.SetColumn(icon, column);
            icon.Style = (Style)FindResource("SortIconStyle");
            icon.SetBinding(Image.SourceProperty, new Binding("DataSorting", converter: converter, converterParameter: sortKey));
            return icon;
        }

        /// <summary>
        /// Each row uses the same four column widths as the header grid, so cells line up under
        /// their sort buttons.
        /// </summary>
        private DataTemplate CreateSurveyHistoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid layout = new Grid
                {
                    Style = (Style)FindResource("ListViewCellLayoutStyle"),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition(){ Width = new GridLength(0.25, GridUnitType.Star)},
                        new ColumnDefinition(){ Width = new GridLength(0.5, GridUnitType.Star)},
                        new ColumnDefinition(){ Width = new GridLength(0.25, GridUnitType.Star)},
                        new ColumnDefinition(){ Width = new GridLength(50)}
                    }
                };

                RLabel dateLabel = new RLabel
                {
                    Style = (Style)FindResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The converter gets the two colours as one underscore-joined parameter. The same
                // binding is repeated on the name and position labels.
                dateLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("isTempSave", converter: (IValueConverter)FindResource("BoolToColorConvertor"), converterParameter: "#ffc966_#F4F4F4"));
                // Only the date label sets the minimum height, and the other cells stretch to the
                // height of the row it sets.
                dateLabel.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size40");
                dateLabel.SetBinding(Label.TextProperty, "InputDateDisplay");
                layout.Children.Add(dateLabel, 0, 0);

                RLabel surveyNameLabel = new RLabel
                {
                    Style = (Style)FindResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = TextAlignment.Start
                };
                surveyNameLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("isTempSave", converter: (IValueConverter)FindResource("BoolToColorConvertor"), converterParameter: "#ffc966_#F4F4F4"));
                surveyNameLabel.SetBinding(Label.TextProperty, "SurveyName");
                layout.Children.Add(surveyNameLabel, 1, 0);

                RLabel positionLabel = new RLabel
                {
                    Style = (Style)FindResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                positionLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("isTempSave", converter: (IValueConverter)FindResource("BoolToColorConvertor"), converterParameter: "#ffc966_#F4F4F4"));
                positionLabel.SetBinding(Label.TextProperty, "Position");
                layout.Children.Add(positionLabel, 2, 0);

                RLabel temporaryLabel = new RLabel
                {
                    Style = (Style)FindResource("ListLabelCellStyle"),
                    BackgroundColor = Color.FromHex("#ffc966"),
                    Text = new TranslateExtension().Translate("Survey_Input_Temporary"),
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // Both this label and the box below sit in column 3, with opposite visibility
                // bindings on isTempSave. A row shows either the temporary tag or a plain filler.
                temporaryLabel.SetBinding(VisualElement.IsVisibleProperty, "isTempSave");
                layout.Children.Add(temporaryLabel, 3, 0);

                BoxView emptyMarker = new BoxView
                {
                    InputTransparent = true,
                    BackgroundColor = Color.FromHex("#F4F4F4"),
                    VerticalOptions = LayoutOptions.Fill,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = 0
                };
                emptyMarker.SetBinding(VisualElement.IsVisibleProperty, new Binding("isTempSave", converter: (IValueConverter)FindResource("InverseBoolConventer")));
                layout.Children.Add(emptyMarker, 3, 0);

                BoxView separator = new BoxView
                {
                    InputTransparent = true,
                    HeightRequest = 1d,
                    BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor"),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = 0
                };
                // The separator spans columns 0 to 3, because the right index of 4 is exclusive,
                // and it lies at the bottom of row 0.
                layout.Children.Add(separator, 0, 4, 0, 1);

                return new RViewCell
                {
                    View = layout
                };
            });
        }
    }
}
