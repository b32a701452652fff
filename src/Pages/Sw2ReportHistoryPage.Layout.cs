/*
 * Builds the report history page's layout in code: a five-row root grid holding the top bar, a
 * machine header with a detail button, sortable column headers, the report list and the bottom
 * bar. Named elements are registered in the page's name scope. Each header button sends its field
 * name to DataSorting.ChangeSortCommand, and the icon in the same column converts DataSorting with
 * that same name. Resources must be set before the first LookupStaticResource call, because
 * SortToIconNameConverter is read from the page dictionary.
 */
namespace CyvoBex.Pages
{
    using System.Collections.Generic;
    using CyvoBex.Commons;
    using CyvoBex.Pages.UC;
    using Zenvilix.Libs.Controllers;
    using Zenvilix.Libs.Converters;
    using Xamarin.Forms;
    using Xamarin.Forms.Internals;
    using Xamarin.Forms.Xaml;

    public partial class Sw2ReportHistoryPage : PageBase
    {
        // The named elements, as XamlG declares them for x:Name.
        private Sw2ReportHistoryPage reportHistoryPage;
        private Grid contentHeaderGrd;
        private RListViewX lvData;
        private BottomBar bottomBar;
        private TopBar topBar;

        /// <summary>
        /// The list's DataTemplate as XamlC compiles it: each row is built by the row template
        /// (InitLoadDataTemplate, Sw2ReportHistoryPage.RowTemplate.cs), made once.
        /// </summary>
        private sealed class ItemTemplateLoader
        {
            public object[] parentValues;
            public Sw2ReportHistoryPage root;
            private DataTemplate rowTemplate;

            public object LoadDataTemplate()
            {
                // The row template is built on first use and then reused, so InitLoadDataTemplate
                // runs once per loader; root must be set before the list asks for a row.
                rowTemplate = rowTemplate ?? root.InitLoadDataTemplate();
                return rowTemplate.CreateContent();
            }
        }

        private void InitializeComponent()
        {
            var rootGrid = new Grid();
            var machineGrid = new Grid();

            reportHistoryPage = this;
            contentHeaderGrd = new Grid();
            lvData = new RListViewX();
            bottomBar = new BottomBar();
            topBar = new TopBar();

            var nameScope = NameScope.GetNameScope(this) as NameScope ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterElementName(nameScope, "reportHistoryPage", this);
            RegisterElementName(nameScope, "contentHeaderGrd", contentHeaderGrd);
            RegisterElementName(nameScope, "lvData", lvData);
            RegisterElementName(nameScope, "bottomBar", bottomBar);
            RegisterElementName(nameScope, "topBar", topBar);

            Resources = new ResourceDictionary
            {
                { "FormatNumberConverter", new FormatNumberConverter() },
                { "FormatDatetimeConvertor", new FormatDatetimeConvertor() },
                { "SortToIconNameConverter", new SortToIconNameConverter() },
            };

            rootGrid.Style = (Style)LookupStaticResource("CommonGridLayoutStyle");
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Machine header row
            Grid.SetRow(machineGrid, 1);
            machineGrid.Style = (Style)LookupStaticResource("ListViewCellLayoutStyle");
            machineGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            machineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            machineGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });

            var machineNumberLabel = new RLabel();
            Grid.SetColumn(machineNumberLabel, 0);
            machineNumberLabel.SetValue(RLabel.IsMultiLineProperty, false);
            machineNumberLabel.SetValue(Label.LineBreakModeProperty, LineBreakMode.TailTruncation);
            machineNumberLabel.Style = (Style)LookupStaticResource("ListLabelCellStyle");
            machineNumberLabel.SetBinding(Label.TextProperty, new Binding("machine.scmMachineNumber"));
            machineNumberLabel.SetValue(Label.PaddingProperty, new Thickness(10d, 0d, 0d, 0d));
            machineGrid.Children.Add(machineNumberLabel);

            var detailButton = new RButton();
            Grid.SetColumn(detailButton, 1);
            detailButton.Style = (Style)LookupStaticResource("HeaderDetailButtonStyle");
            detailButton.SetValue(Button.ImageSourceProperty, ImageSource.FromFile("detail_button_32.png"));
            detailButton.SetValue(RButton.ImagePaddingProperty, new Thickness(4d));
            detailButton.Clicked += btnDetailClicked;
            machineGrid.Children.Add(detailButton);

            machineGrid.Children.Add(CreateSeparator(2));
            rootGrid.Children.Add(machineGrid);

            // Sortable column headers
            Grid.SetRow(contentHeaderGrd, 2);
            contentHeaderGrd.Style = (Style)LookupStaticResource("ListViewCellLayoutStyle");
            contentHeaderGrd.Margin = new Thickness(0d);
            contentHeaderGrd.VerticalOptions = LayoutOptions.Fill;
            contentHeaderGrd.HorizontalOptions = LayoutOptions.Fill;
            contentHeaderGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            contentHeaderGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
            contentHeaderGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.225, GridUnitType.Star) });
            contentHeaderGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.15, GridUnitType.Star) });
            contentHeaderGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.225, GridUnitType.Star) });
            contentHeaderGrd.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });

            var headerLabel = new RLabel();
            Grid.SetColumn(headerLabel, 0);
            headerLabel.Style = (Style)LookupStaticResource("ListHearderStyle");
            contentHeaderGrd.Children.Add(headerLabel);

            contentHeaderGrd.Children.Add(CreateSortHeaderButton(1, "Sw2_Report_Type", "ReportType"));
            contentHeaderGrd.Children.Add(CreateSortHeaderButton(2, "Sw2_ApplyVoteDate", "ApplyVoteDate"));
            contentHeaderGrd.Children.Add(CreateSortHeaderButton(3, "MachineSearch_HourMeter", "HourMeter"));
            contentHeaderGrd.Children.Add(CreateSortHeaderButton(4, "Sw2_Subject", "Subject"));
            contentHeaderGrd.Children.Add(CreateSortHeaderButton(5, "Sw2_Submitter", "Submitter"));

            contentHeaderGrd.Children.Add(CreateSortIcon(1, "ReportType"));
            contentHeaderGrd.Children.Add(CreateSortIcon(2, "ApplyVoteDate"));
            contentHeaderGrd.Children.Add(CreateSortIcon(3, "HourMeter"));
            contentHeaderGrd.Children.Add(CreateSortIcon(4, "Subject"));
            contentHeaderGrd.Children.Add(CreateSortIcon(5, "Submitter"));

            var headerSeparator = CreateSeparator(6);
            Grid.SetColumn(headerSeparator, 0);
            contentHeaderGrd.Children.Add(headerSeparator);
            rootGrid.Children.Add(contentHeaderGrd);

            // Report list
            Grid.SetRow(lvData, 3);
            lvData.Style = (Style)LookupStaticResource("CommonListViewStyle");
            lvData.RowSelectedEvent += lvData_RowSelectedEvent;
            lvData.SetValue(RListViewX.AllowsSelectionProperty, true);
            var templateLoader = new ItemTemplateLoader();
            var itemTemplate = new DataTemplate(templateLoader.LoadDataTemplate);
            templateLoader.parentValues = new object[] { itemTemplate, lvData, rootGrid, this };
            templateLoader.root = this;
            lvData.SetValue(ItemsView<Cell>.ItemTemplateProperty, itemTemplate);
            rootGrid.Children.Add(lvData);

            Grid.SetRow(bottomBar, 4);
            rootGrid.Children.Add(bottomBar);

            Grid.SetRow(topBar, 0);
            topBar.ScreenTitle = Translate("Report_ScreenTitle");
            topBar.SetValue(TopBar.ShowBackButtonProperty, true);
            topBar.SetValue(TopBar.ShowHelpButtonProperty, false);
            topBar.SetValue(TopBar.ShowSearchButtonProperty, false);
            topBar.SetValue(TopBar.ShowViewTypeButtonProperty, false);
            rootGrid.Children.Add(topBar);

            SetValue(ContentView.ContentProperty, rootGrid);
        }

        private static void RegisterElementName(NameScope nameScope, string name, Element element)
        {
            ((INameScope)nameScope).RegisterName(name, element);
            // An existing StyleId is kept; only an unset one takes the registered name.
            if (element.StyleId == null)
                element.StyleId = name;
        }

        private RButton CreateSortHeaderButton(int column, string textKey, string sortField)
        {
            var button = new RButton();
            Grid.SetColumn(button, column);
            button.Style = (Style)LookupStaticResource("SortHeaderButtonStyle");
            button.Text = Translate(textKey);
            button.SetValue(RButton.TextAlignmentProperty, TextAlignment.Start);
            button.SetBinding(Button.CommandProperty, new Binding("DataSorting.ChangeSortCommand"));
            // The field name is the command parameter, e.g. "HourMeter" for column 3.
            button.SetValue(Button.CommandParameterProperty, sortField);
            return button;
        }

        private RImage CreateSortIcon(int column, string sortField)
        {
            var icon = new RImage();
            Grid.SetColumn(icon, column);
            icon.Style = (Style)LookupStaticResource("SortIconStyle");
            var converter = (IValueConverter)LookupStaticResource("SortToIconNameConverter");
            // The whole DataSorting object is bound, and the converter picks this column's icon
            // using the field name as parameter.
            icon.SetBinding(Image.SourceProperty, new Binding("DataSorting", converter: converter, converterParameter: sortField));
            return icon;
        }

        private BoxView CreateSeparator(int columnSpan)
        {
            var separator = new BoxView();
            Grid.SetColumnSpan(separator, columnSpan);
            // Taps pass through the line to the header buttons beneath it.
            separator.InputTransparent = true;
            separator.HeightRequest = 1d;
            separator.BackgroundColor = (Color)LookupStaticResource("ListViewCellSeparatorColor");
            separator.VerticalOptions = LayoutOptions.End;
            separator.HorizontalOptions = LayoutOptions.Fill;
            separator.Margin = new Thickness(0d);
            return separator;
        }

        private object LookupStaticResource(string key)
        {
            // Page resources win over application resources, and a missing key throws, so a
            // mistyped style key fails while the page is being built.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            var appResources = Application.Current?.Resources;
            if (appResources != null && appResources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }

        private static string Translate(string key)
        {
            IMarkupExtension extension = new TranslateExtension { Text = key };
            return (string)extension.ProvideValue(null);
        }
    }
}
