/*
 * Sets up the report detail page and builds the row template for its idle list. The constructor
 * limits four report controls to a 7-day range unless the app configuration reports unlimited use.
 * LoadDataTemplate makes a five-column row showing the period, engine time, machine time, idle
 * percentage and an action button. Every label takes its background from the item's IsTotalRow
 * flag through BindTotalRowBackground. Converters are looked up by FindResource, which checks the
 * page's resources before the application's.
 */
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Zenvilix.Libs.Views;
using CyvoBex.Pages.UC.Report;

namespace CyvoBex.Pages
{
    public partial class ReportDetailPage : PageBase
    {
        public ReportDetailPage()
        {
            InitializeComponent();
            // When the configuration is limited, each tab's report control gets the same MaxDays
            // of 7; unlimited use leaves whatever MaxDays the controls already have.
            if (!BMLibrary.Services.AppConfigs.IsUnlimited)
            {
                tbItemLocationDetail.ctItemDetail.MaxDays = 7;
                tbItemLocationGroup.ctGroupReport.MaxDays = 7;
                tbItemMonthDetail.ctMonthReport.MaxDays = 7;
                tbItemWorkTime.ctWorkTime.MaxDays = 7;
            }
        }

        #region DataTemplate

        private DataTemplate LoadDataTemplate()
        {
            // The factory lambda runs once for each cell the list creates, so every row gets its
            // own controls, bindings and Clicked subscription.
            var valueTemplate = new DataTemplate(() =>
            {
                // The two outer columns are fixed at 50 and 70 units, and the three star columns
                // split what is left by weight; for a 420-wide row, the remaining 300 becomes 99,
                // 99 and 102.
                var grid = new RGridLayout
                {
                    Style = (Style)Application.Current.Resources["ListViewCellLayoutStyle"],
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                    ColumnDefinitions =
                {
                    new ColumnDefinition {Width = new GridLength(50, GridUnitType.Absolute)},
                    new ColumnDefinition {Width = new GridLength(0.33, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(0.33, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(0.34, GridUnitType.Star)},
                    new ColumnDefinition {Width = new GridLength(70, GridUnitType.Absolute)}
                },
                };

                var lblFromTo = new RLabel
                {
                    Style = (Style)Application.Current.Resources["ListLabelCellStyle"],
                    HorizontalTextAlignment = TextAlignment.End,
                };
                Grid.SetColumn(lblFromTo, 0);
                lblFromTo.SetBinding(Label.TextProperty, "FromToDisplay");
                lblFromTo.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
                BindTotalRowBackground(lblFromTo);
                grid.Children.Add(lblFromTo);

                var lblEngineTime = new RLabel
                {
                    Style = (Style)Application.Current.Resources["ListLabelCellStyle"],
                    EnableMonoSpaced = true,
                    HorizontalTextAlignment = TextAlignment.End,
                };
                Grid.SetColumn(lblEngineTime, 1);
                lblEngineTime.SetBinding(Label.TextProperty, "EngineOperatingTime");
                lblEngineTime.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
                BindTotalRowBackground(lblEngineTime);
                grid.Children.Add(lblEngineTime);

                var lblMachineTime = new RLabel
                {
                    Style = (Style)Application.Current.Resources["ListLabelCellStyle"],
                    EnableMonoSpaced = true,
                    HorizontalTextAlignment = TextAlignment.End,
                };
                Grid.SetColumn(lblMachineTime, 2);
                lblMachineTime.SetBinding(Label.TextProperty, "MachineOperatingTime");
                BindTotalRowBackground(lblMachineTime);
                grid.Children.Add(lblMachineTime);

                var lblIdle = new RLabel
                {
                    Style = (Style)Application.Current.Resources["ListLabelCellStyle"],
                    HorizontalTextAlignment = TextAlignment.End,
                };
                Grid.SetColumn(lblIdle, 3);
                // IdlePercentage goes through FormatNumberConverter before display, and the
                // converter is fetched through FindResource so a page-level definition wins over
                // the application one.
                lblIdle.SetBinding(Label.TextProperty, new Binding("IdlePercentage", converter: (IValueConverter)FindResource("FormatNumberConverter")));
                lblIdle.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
                BindTotalRowBackground(lblIdle);
                grid.Children.Add(lblIdle);

                // lblEmpty shares column 4 with the button and sits beneath it, so the total-row
                // background still fills that column on rows where the button is hidden.
                var lblEmpty = new RLabel
                {
                    Text = "",
                    Style = (Style) Application.Current.Resources["ListLabelCellStyle"],
                };
                Grid.SetColumn(lblEmpty, 4);
                BindTotalRowBackground(lblEmpty);
                grid.Children.Add(lblEmpty);

                var btnAction = new RButton
                {
                    Style = (Style) Application.Current.Resources["WhiteButtonStyle"],
                    FontAttributes = (FontAttributes)new FontAttributesConverter().ConvertFromInvariantString("None"),
                    BackgroundColor = (Color)Application.Current.Resources["SearchCommonBackgroundColor"],
                    TextColor = Color.White,
                    Margin = new Thickness(5,3),
                    BorderRadius = 2
                };
                Grid.SetColumn(btnAction, 4);
                btnAction.SetDynamicResource(Button.FontSizeProperty, "FontSize12");
                // The button text comes from grdRoot's BindingContext rather than the row item, so
                // every row shows the same page-level ActionTitle.
                btnAction.SetBinding(Button.TextProperty, new Binding("BindingContext.ActionTitle", source: grdRoot));
                // Visibility follows IsTotalRow through AnyTypeToBoolConverter with the parameter
                // "False"; the converter's mapping decides which rows show the button.
                btnAction.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTotalRow", converter: (IValueConverter)FindResource("AnyTypeToBoolConverter"), converterParameter: "False"));
                // The row's Date is stored in the button's Tag, which is how ReportTypeClicked can
                // tell which row was tapped.
                btnAction.SetBinding(RButton.TagProperty, "Date");
                btnAction.Clicked += ReportTypeClicked;
                grid.Children.Add(btnAction);

                // The separator is a 1-unit line at the bottom of the row, and InputTransparent
                // lets taps pass through it to the controls underneath.
                var separator = new BoxView
                {
                    BackgroundColor = (Color)Application.Current.Resources["ListViewCellSeparatorColor"] ,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness (0),
                    InputTransparent = true,
                    HeightRequest = 1
                };
                Grid.SetColumn(separator, 0);
                // The span of 5 covers every column, so the line runs the full width of the row.
                Grid.SetColumnSpan(separator, 5);
                grid.Children.Add(separator);

                var cell = new ViewCell
                {
                    View = grid
                };
                return cell;

            });

            return valueTemplate;
        }

        /// <summary>
        /// Both colours go to BoolToColorConvertor as one parameter, separated by an underscore;
        /// the converter picks one of them from the IsTotalRow value.
        /// </summary>
        private void BindTotalRowBackground(View view)
        {
            view.SetBinding(VisualElement.BackgroundColorProperty,
                new Binding("IsTotalRow", converter: (IValueConverter)FindResource("BoolToColorConvertor"), converterParameter: "#DFEDF7_#F4F4F4"));
        }

        /// <summary>
        /// Page-level resources take precedence, and any key not found there is read from the
        /// application's resource dictionary instead.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        #endregion
    }
}
