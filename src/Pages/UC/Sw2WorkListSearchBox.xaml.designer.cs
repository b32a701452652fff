using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CyvoBex.Pages.UC {
    
    
    /// <summary>
    /// Sw2WorkListSearchBox
    /// </summary>
    public partial class Sw2WorkListSearchBox : global::CyvoBex.Pages.UC.UCBase {

        // The named elements that InitializeComponent builds.
        private ScrollView ScrollViewAvd;
        private Grid grdAdvSearch;
        private RFrame frameSearchMachine;
        private REntry txtSearchRangeMachineInput;
        private RButton btnFavoritesSearchRange;
        private Grid grdReportType;
        private Grid grdReportStatus;
        private REntry entryDealer;
        private RButton btnClear;

        private void InitializeComponent() {
            var resources = new ResourceDictionary();
            Resources = resources;
            resources.Add("FormatDatetimeConvertor", new FormatDatetimeConvertor());
            resources.Add("BoolToColorConvertor", new BoolToColorConvertor());

            var searchEntryStyle2 = new Style(typeof(REntry));
            searchEntryStyle2.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new Color(1, 1, 1, 1) });
            searchEntryStyle2.Setters.Add(new Setter { Property = Entry.TextColorProperty, Value = Color.Black });
            searchEntryStyle2.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 300d });
            searchEntryStyle2.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 30d });
            searchEntryStyle2.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            searchEntryStyle2.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
            searchEntryStyle2.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            searchEntryStyle2.Setters.Add(new Setter { Property = Entry.FontSizeProperty, Value = new DynamicResource("FontSize11") });
            resources.Add("SearchEntryStyle2", searchEntryStyle2);

            var radioLabelStyle = new Style(typeof(RLabel));
            radioLabelStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.Transparent });
            radioLabelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Color(0, 0, 0, 1) });
            radioLabelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            radioLabelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            radioLabelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = new DynamicResource("FontSize14") });
            radioLabelStyle.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0) });
            resources.Add("RadioLabelStyle", radioLabelStyle);

            var radioButtonStyle = new Style(typeof(RadioButton));
            radioButtonStyle.Setters.Add(new Setter { Property = RadioButton.TextColorProperty, Value = new Color(0, 0, 0, 1) });
            radioButtonStyle.Setters.Add(new Setter { Property = RadioButton.FontSizeProperty, Value = new DynamicResource("FontSize14") });
            resources.Add("RadioButtonStyle", radioButtonStyle);

            BackgroundColor = new Color(0.843137264251709, 0.843137264251709, 0.843137264251709, 1);

            ScrollViewAvd = new ScrollView();
            ScrollViewAvd.Orientation = ScrollOrientation.Vertical;

            grdAdvSearch = new Grid();
            grdAdvSearch.Style = (Style)LookupStaticResource("CommonGridLayoutStyle");
            grdAdvSearch.HorizontalOptions = LayoutOptions.Fill;
            grdAdvSearch.IsVisible = true;
            grdAdvSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
            grdAdvSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(0) });
            grdAdvSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(38) });
            grdAdvSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(38) });
            grdAdvSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(38) });
            grdAdvSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(38) });
            grdAdvSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(10) });
            grdAdvSearch.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
            grdAdvSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });
            grdAdvSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grdAdvSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grdAdvSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            grdAdvSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            grdAdvSearch.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            // Machine kind selection
            var machineKindLayout = new RStackLayout();
            Grid.SetRow(machineKindLayout, 2);
            Grid.SetColumn(machineKindLayout, 1);
            machineKindLayout.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
            Grid.SetColumnSpan(machineKindLayout, 5);

            var machineLabel = new RLabel();
            machineLabel.Style = (Style)LookupStaticResource("CheckboxLabelStyle");
            machineLabel.VerticalTextAlignment = TextAlignment.Center;
            machineLabel.HorizontalOptions = LayoutOptions.Start;
            machineLabel.VerticalOptions = LayoutOptions.Center;
            machineLabel.Text = Translate("UC_Search_Machine");
            machineKindLayout.Children.Add(machineLabel);

            var excavatorCheckbox = new RCheckbox();
            excavatorCheckbox.LabelStyle = (Style)LookupStaticResource("CheckboxLabelStyle");
            excavatorCheckbox.Text = Translate("UC_Search_Excavator");
            excavatorCheckbox.Margin = new Thickness(5, 0);
            excavatorCheckbox.Style = (Style)LookupStaticResource("CheckboxStyle");
            excavatorCheckbox.SetBinding(RCheckbox.IsCheckedProperty, new Binding("excavatorChecked"));
            excavatorCheckbox.SetValue(RCheckbox.OffImageSourceProperty, ImageSource.FromFile("rec_checkbox_off.png"));
            excavatorCheckbox.SetValue(RCheckbox.OnImageSourceProperty, ImageSource.FromFile("rec_checkbox_on.png"));
            machineKindLayout.Children.Add(excavatorCheckbox);

            var roadMachineCheckbox = new RCheckbox();
            roadMachineCheckbox.LabelStyle = (Style)LookupStaticResource("CheckboxLabelStyle");
            roadMachineCheckbox.Text = Translate("UC_Search_RoadMachine");
            roadMachineCheckbox.Style = (Style)LookupStaticResource("CheckboxStyle");
            roadMachineCheckbox.SetBinding(RCheckbox.IsCheckedProperty, new Binding("roadMachineChecked"));
            roadMachineCheckbox.SetValue(RCheckbox.OffImageSourceProperty, ImageSource.FromFile("rec_checkbox_off.png"));
            roadMachineCheckbox.SetValue(RCheckbox.OnImageSourceProperty, ImageSource.FromFile("rec_checkbox_on.png"));
            machineKindLayout.Children.Add(roadMachineCheckbox);
            grdAdvSearch.Children.Add(machineKindLayout);

            // Machine keyword search
            var machineSearchGrid = new Grid();
            Grid.SetRow(machineSearchGrid, 3);
            Grid.SetColumn(machineSearchGrid, 1);
            Grid.SetColumnSpan(machineSearchGrid, 4);
            machineSearchGrid.HorizontalOptions = LayoutOptions.Fill;
            machineSearchGrid.VerticalOptions = LayoutOptions.Fill;
            machineSearchGrid.ColumnSpacing = 0d;
            machineSearchGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            machineSearchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            machineSearchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            machineSearchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            frameSearchMachine = new RFrame();
            Grid.SetRow(frameSearchMachine, 0);
            Grid.SetColumn(frameSearchMachine, 0);
            frameSearchMachine.SetValue(RFrame.HasCornerTopLeftProperty, true);
            frameSearchMachine.SetValue(RFrame.HasCornerBottomLeftProperty, true);
            frameSearchMachine.SetValue(RFrame.HasCornerTopRightProperty, false);
            frameSearchMachine.SetValue(RFrame.HasCornerBottomRightProperty, false);
            frameSearchMachine.HorizontalOptions = LayoutOptions.FillAndExpand;
            frameSearchMachine.BackgroundColor = new Color(1, 1, 1, 1);
            frameSearchMachine.SetValue(RFrame.HasShadowProperty, false);
            frameSearchMachine.SetValue(RFrame.CornerRadiusProperty, "4");
            frameSearchMachine.Margin = new Thickness(0);

            txtSearchRangeMachineInput = new REntry();
            txtSearchRangeMachineInput.SetBinding(InputView.MaxLengthProperty, new Binding("MaxlenghtInput", BindingMode.OneWay));
            txtSearchRangeMachineInput.Style = (Style)LookupStaticResource("CommonEntryStyle");
            txtSearchRangeMachineInput.SetValue(REntry.BorderWidthProperty, 0);
            txtSearchRangeMachineInput.SetValue(REntry.PaddingProperty, new Thickness(6, 0, 6, 0));
            txtSearchRangeMachineInput.SetBinding(Entry.TextProperty, new Binding("SearchRangeKibanInput", BindingMode.TwoWay));
            txtSearchRangeMachineInput.SetBinding(Entry.PlaceholderProperty, new Binding("KeywordSearchSetting"));
            txtSearchRangeMachineInput.BackgroundColor = Color.Transparent;
            txtSearchRangeMachineInput.TextColor = Color.Black;
            txtSearchRangeMachineInput.Keyboard = Keyboard.Text;
            txtSearchRangeMachineInput.SetValue(REntry.ReturnKeyTypeProperty, ReturnType.Go);
            frameSearchMachine.Content = txtSearchRangeMachineInput;
            machineSearchGrid.Children.Add(frameSearchMachine);

            var favoritesFrame = new RFrame();
            Grid.SetRow(favoritesFrame, 0);
            Grid.SetColumn(favoritesFrame, 1);
            favoritesFrame.SetValue(RFrame.HasCornerTopRightProperty, true);
            favoritesFrame.SetValue(RFrame.HasCornerBottomRightProperty, true);
            favoritesFrame.SetValue(RFrame.HasCornerTopLeftProperty, false);
            favoritesFrame.SetValue(RFrame.HasCornerBottomLeftProperty, false);
            favoritesFrame.SetValue(RFrame.CornerRadiusProperty, "4");
            favoritesFrame.Margin = new Thickness(0);
            favoritesFrame.HorizontalOptions = LayoutOptions.Fill;
            favoritesFrame.BackgroundColor = new Color(1, 1, 1, 1);

            btnFavoritesSearchRange = new RButton();
            btnFavoritesSearchRange.Clicked += btnFavoritesSearchByMachineClicked;
            btnFavoritesSearchRange.SetValue(RButton.ImagePaddingProperty, new Thickness(1));
            btnFavoritesSearchRange.Margin = new Thickness(0, 4);
            btnFavoritesSearchRange.BackgroundColor = Color.Transparent;
            btnFavoritesSearchRange.HorizontalOptions = LayoutOptions.Fill;
            btnFavoritesSearchRange.ImageSource = ImageSource.FromFile("favorites_on.png");
            favoritesFrame.Content = btnFavoritesSearchRange;
            machineSearchGrid.Children.Add(favoritesFrame);

            var clearMachineButton = new RButton();
            clearMachineButton.Clicked += btnClearSearchMachineSelectedClicked;
            Grid.SetRow(clearMachineButton, 0);
            Grid.SetColumn(clearMachineButton, 2);
            ApplyClearButtonLayout(clearMachineButton);
            machineSearchGrid.Children.Add(clearMachineButton);
            grdAdvSearch.Children.Add(machineSearchGrid);

            // Report type selection
            var reportTypeLayout = new StackLayout();
            Grid.SetRow(reportTypeLayout, 4);
            Grid.SetColumn(reportTypeLayout, 1);
            Grid.SetColumnSpan(reportTypeLayout, 3);
            reportTypeLayout.VerticalOptions = LayoutOptions.Center;
            var reportTypeTap = new TapGestureRecognizer();
            reportTypeTap.Tapped += OpenReportTypeSelector;
            reportTypeTap.NumberOfTapsRequired = 1;
            reportTypeLayout.GestureRecognizers.Add(reportTypeTap);

            grdReportType = new Grid();
            grdReportType.Style = (Style)LookupStaticResource("CommonGridLayoutStyle");
            grdReportType.HeightRequest = 30d;
            grdReportType.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grdReportType.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            var reportTypeFrame = CreateLeftFrame();
            var reportTypeEntry = new REntry();
            reportTypeEntry.Style = (Style)LookupStaticResource("SearchEntryStyle2");
            reportTypeEntry.SetValue(REntry.BorderWidthProperty, 0);
            reportTypeEntry.SetValue(REntry.PaddingProperty, new Thickness(6, 0, 6, 0));
            reportTypeEntry.SetBinding(Entry.TextProperty, new Binding("reportTypeSelectedItem.name"));
            reportTypeEntry.InputTransparent = true;
            reportTypeEntry.Placeholder = Translate("Sw2_Report_Type");
            reportTypeEntry.TextColor = Color.Black;
            reportTypeFrame.Content = reportTypeEntry;
            grdReportType.Children.Add(reportTypeFrame);

            var reportTypeArrowFrame = CreateRightFrame();
            reportTypeArrowFrame.Content = CreateDropDownCheckbox("cbxReportTypeSelectorChecked");
            grdReportType.Children.Add(reportTypeArrowFrame);
            reportTypeLayout.Children.Add(grdReportType);
            grdAdvSearch.Children.Add(reportTypeLayout);

            var clearReportTypeButton = new RButton();
            clearReportTypeButton.Clicked += btnClearReportTypeClicked;
            Grid.SetRow(clearReportTypeButton, 4);
            Grid.SetColumn(clearReportTypeButton, 4);
            ApplyClearButtonLayout(clearReportTypeButton);
            grdAdvSearch.Children.Add(clearReportTypeButton);

            // Report status selection
            var reportStatusLayout = new StackLayout();
            Grid.SetRow(reportStatusLayout, 5);
            Grid.SetColumn(reportStatusLayout, 1);
            Grid.SetColumnSpan(reportStatusLayout, 3);
            reportStatusLayout.VerticalOptions = LayoutOptions.Center;
            var reportStatusTap = new TapGestureRecognizer();
            reportStatusTap.Tapped += OpenReportStatusCombobox;
            reportStatusTap.NumberOfTapsRequired = 1;
            reportStatusLayout.GestureRecognizers.Add(reportStatusTap);

            grdReportStatus = new Grid();
            grdReportStatus.Style = (Style)LookupStaticResource("CommonGridLayoutStyle");
            grdReportStatus.HeightRequest = 30d;
            grdReportStatus.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grdReportStatus.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });

            var reportStatusFrame = CreateLeftFrame();
            entryDealer = new REntry();
            entryDealer.InputTransparent = true;
            entryDealer.Style = (Style)LookupStaticResource("SearchEntryStyle2");
            entryDealer.SetValue(REntry.BorderWidthProperty, 0);
            entryDealer.SetValue(REntry.PaddingProperty, new Thickness(6, 0, 6, 0));
            entryDealer.SetBinding(Entry.TextProperty, new Binding("reportStatusSelectedItem.name", BindingMode.TwoWay));
            entryDealer.Placeholder = Translate("sw2_report_status");
            entryDealer.MaxLength = 541;
            entryDealer.TextColor = Color.Black;
            entryDealer.Keyboard = Keyboard.Text;
            reportStatusFrame.Content = entryDealer;
            grdReportStatus.Children.Add(reportStatusFrame);

            var reportStatusArrowFrame = CreateRightFrame();
            reportStatusArrowFrame.Content = CreateDropDownCheckbox("cbxReportStatusChecked");
            grdReportStatus.Children.Add(reportStatusArrowFrame);
            reportStatusLayout.Children.Add(grdReportStatus);
            grdAdvSearch.Children.Add(reportStatusLayout);

            var clearReportStatusButton = new RButton();
            clearReportStatusButton.Clicked += btnClearReportStatusClicked;
            Grid.SetRow(clearReportStatusButton, 5);
            Grid.SetColumn(clearReportStatusButton, 4);
            ApplyClearButtonLayout(clearReportStatusButton);
            grdAdvSearch.Children.Add(clearReportStatusButton);

            // Clear and search buttons
            var actionGrid = new Grid();
            Grid.SetRow(actionGrid, 7);
            actionGrid.Style = (Style)LookupStaticResource("CommonGridLayoutStyle");
            Grid.SetColumnSpan(actionGrid, 6);
            actionGrid.HorizontalOptions = LayoutOptions.Fill;
            actionGrid.VerticalOptions = LayoutOptions.Fill;
            actionGrid.BackgroundColor = (Color)LookupStaticResource("CommonSeparatorColor");
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
            actionGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });

            btnClear = new RButton();
            Grid.SetColumn(btnClear, 0);
            ApplyActionButtonLayout(btnClear, "UC_Search_Clear");
            btnClear.Clicked += btnClearClicked;
            actionGrid.Children.Add(btnClear);

            var searchButton = new RButton();
            Grid.SetColumn(searchButton, 1);
            ApplyActionButtonLayout(searchButton, "UC_Search_Search");
            searchButton.Clicked += btnSearchClicked;
            actionGrid.Children.Add(searchButton);
            grdAdvSearch.Children.Add(actionGrid);

            ScrollViewAvd.Content = grdAdvSearch;
            SetValue(ContentView.ContentProperty, ScrollViewAvd);
        }

        private void ApplyClearButtonLayout(RButton button) {
            button.Style = (Style)LookupStaticResource("CommonButtonStyle");
            button.HorizontalOptions = LayoutOptions.Center;
            button.VerticalOptions = LayoutOptions.Center;
            button.HeightRequest = 30d;
            button.WidthRequest = 30d;
            button.SetValue(Button.BorderRadiusProperty, 0);
            button.BorderWidth = 0d;
            button.BackgroundColor = Color.Transparent;
            button.ImageSource = ImageSource.FromFile("clear_button.png");
        }

        private void ApplyActionButtonLayout(RButton button, string textKey) {
            button.Style = (Style)LookupStaticResource("CommonButtonStyle");
            button.Margin = new Thickness(1);
            button.SetValue(Button.BorderRadiusProperty, 0);
            button.BorderWidth = 0d;
            button.Text = Translate(textKey);
            button.TextColor = Color.White;
            button.BackgroundColor = (Color)LookupStaticResource("SearchCommonBackgroundColor");
        }

        private static RFrame CreateLeftFrame() {
            var frame = new RFrame();
            Grid.SetColumn(frame, 0);
            frame.SetValue(RFrame.HasCornerTopLeftProperty, true);
            frame.SetValue(RFrame.HasCornerBottomLeftProperty, true);
            frame.SetValue(RFrame.HasCornerTopRightProperty, false);
            frame.SetValue(RFrame.HasCornerBottomRightProperty, false);
            frame.BackgroundColor = new Color(1, 1, 1, 1);
            frame.SetValue(RFrame.HasShadowProperty, false);
            frame.SetValue(RFrame.CornerRadiusProperty, "4");
            return frame;
        }

        private static RFrame CreateRightFrame() {
            var frame = new RFrame();
            Grid.SetColumn(frame, 1);
            frame.SetValue(RFrame.HasCornerTopLeftProperty, false);
            frame.SetValue(RFrame.HasCornerBottomLeftProperty, false);
            frame.SetValue(RFrame.HasCornerTopRightProperty, true);
            frame.SetValue(RFrame.HasCornerBottomRightProperty, true);
            frame.BackgroundColor = new Color(1, 1, 1, 1);
            frame.SetValue(RFrame.CornerRadiusProperty, "4");
            frame.SetValue(RFrame.HasShadowProperty, false);
            return frame;
        }

        private static RCheckbox CreateDropDownCheckbox(string checkedPath) {
            var checkbox = new RCheckbox();
            checkbox.HorizontalOptions = LayoutOptions.Center;
            checkbox.VerticalOptions = LayoutOptions.Center;
            checkbox.WidthRequest = 22d;
            checkbox.BackgroundColor = Color.Transparent;
            checkbox.SetValue(RCheckbox.OffImageSourceProperty, ImageSource.FromFile("CheckboxDown.png"));
            checkbox.SetValue(RCheckbox.OnImageSourceProperty, ImageSource.FromFile("CheckboxUp.png"));
            checkbox.SetBinding(RCheckbox.IsCheckedProperty, new Binding(checkedPath));
            checkbox.IsEnabled = false;
            return checkbox;
        }

        private static string Translate(string key) {
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        private object LookupStaticResource(string key) {
            if (Resources != null && Resources.TryGetValue(key, out var value)) {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
