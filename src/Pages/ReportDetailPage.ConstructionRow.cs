/*
 * Builds the row cell for the page's construction report list in code rather than XAML.
 * GetStaticResource resolves styles, colors and converters, looking in the page's resources before
 * the application's. LoadDataTemplate returns a new ViewCell on each call: a five-column grid of
 * labels bound to the row item, an action button, and a bottom separator. Every cell binds its
 * background to IsTotalRow, so total rows stand out across the whole width.
 */
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    public partial class ReportDetailPage : PageBase
    {
        /// <summary>
        /// Looks in the page's own dictionary first, so a page-level entry wins over an
        /// application-level one with the same key. The application indexer is used without a
        /// check, so a key missing from both places fails there instead of returning null.
        /// </summary>
        object GetStaticResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        object LoadDataTemplate()
        {
            ViewCell viewCell = new ViewCell();
            RGridLayout grid = new RGridLayout
            {
                Style = (Style)GetStaticResource("ListViewCellLayoutStyle"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
            };
            // Columns are fixed 50, three star columns, then fixed 70. The star weights split
            // whatever width is left. For example, a 420-wide grid leaves 300, giving about 99, 99
            // and 102, ignoring padding and spacing from the style.
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 50 });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.33, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.33, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.34, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = 70 });

            RLabel lblTitle = new RLabel
            {
                Style = (Style)GetStaticResource("ListLabelCellStyle"),
                HorizontalTextAlignment = TextAlignment.End,
            };
            Grid.SetColumn(lblTitle, 0);
            lblTitle.SetBinding(Label.TextProperty, "FromToDisplay");
            lblTitle.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
            // This same IsTotalRow binding, converter and parameter is repeated on every cell, so
            // all five columns switch background together.
            lblTitle.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: (IValueConverter)GetStaticResource("BoolToColorConvertor"), converterParameter: "#DFEDF7_#F4F4F4"));
            grid.Children.Add(lblTitle);

            RLabel lblSpec = new RLabel
            {
                Style = (Style)GetStaticResource("ListLabelCellStyle"),
                EnableMonoSpaced = true,
                HorizontalTextAlignment = TextAlignment.End,
            };
            Grid.SetColumn(lblSpec, 1);
            lblSpec.SetBinding(Label.TextProperty, "EngineOperatingTime");
            lblSpec.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
            lblSpec.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: (IValueConverter)GetStaticResource("BoolToColorConvertor"), converterParameter: "#DFEDF7_#F4F4F4"));
            grid.Children.Add(lblSpec);

            RLabel lblCondition = new RLabel
            {
                Style = (Style)GetStaticResource("ListLabelCellStyle"),
                EnableMonoSpaced = true,
                HorizontalTextAlignment = TextAlignment.End,
            };
            Grid.SetColumn(lblCondition, 2);
            lblCondition.SetBinding(Label.TextProperty, "ConstructionTime");
            lblCondition.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: (IValueConverter)GetStaticResource("BoolToColorConvertor"), converterParameter: "#DFEDF7_#F4F4F4"));
            grid.Children.Add(lblCondition);

            RLabel lblCondition1 = new RLabel
            {
                Style = (Style)GetStaticResource("ListLabelCellStyle"),
                HorizontalTextAlignment = TextAlignment.End,
            };
            Grid.SetColumn(lblCondition1, 3);
            lblCondition1.SetBinding(Label.TextProperty, new Binding("ConstructionPercentage", converter: (IValueConverter)GetStaticResource("FormatNumberConverter")));
            lblCondition1.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
            lblCondition1.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: (IValueConverter)GetStaticResource("BoolToColorConvertor"), converterParameter: "#DFEDF7_#F4F4F4"));
            grid.Children.Add(lblCondition1);

            // Shares column 4 with the button below and shows no text. It still carries the
            // IsTotalRow background, so that column matches the row when the button is hidden.
            RLabel lblScale = new RLabel
            {
                Style = (Style)GetStaticResource("ListLabelCellStyle"),
                Text = "",
            };
            Grid.SetColumn(lblScale, 4);
            lblScale.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: (IValueConverter)GetStaticResource("BoolToColorConvertor"), converterParameter: "#DFEDF7_#F4F4F4"));
            grid.Children.Add(lblScale);

            RButton btnReportType = new RButton
            {
                Style = (Style)GetStaticResource("WhiteButtonStyle"),
                FontAttributes = FontAttributes.None,
                BorderRadius = 2,
                Margin = new Thickness(5, 3),
                BackgroundColor = (Color)GetStaticResource("SearchCommonBackgroundColor"),
                TextColor = Color.White,
            };
            // Added after lblScale in the same column, so it is drawn on top of it.
            Grid.SetColumn(btnReportType, 4);
            btnReportType.SetDynamicResource(Button.FontSizeProperty, "FontSize12");
            // Binds to grdRoot's BindingContext rather than the row item, so every row shows the
            // page-level ActionTitle.
            btnReportType.SetBinding(Button.TextProperty, new Binding("BindingContext.ActionTitle", source: grdRoot));
            // Visibility comes from IsTotalRow through the converter with parameter "False"; the
            // button's presence follows each row's IsTotalRow flag.
            btnReportType.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTotalRow", converter: (IValueConverter)GetStaticResource("AnyTypeToBoolConverter"), converterParameter: "False"));
            // Puts the row's Date on the button, so ReportTypeClicked can reach it from the
            // sender. That matters because one handler is attached to every row's button.
            btnReportType.SetBinding(RButton.TagProperty, "Date");
            btnReportType.Clicked += ReportTypeClicked;
            grid.Children.Add(btnReportType);

            // Is a one-unit separator pinned to the bottom of the cell. It is input-transparent so
            // taps reach the cells and button beneath it.
            BoxView line = new BoxView
            {
                InputTransparent = true,
                HeightRequest = 1,
                BackgroundColor = (Color)GetStaticResource("ListViewCellSeparatorColor"),
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };
            Grid.SetColumn(line, 0);
            // Spans all five columns so the separator runs the full row width.
            Grid.SetColumnSpan(line, 5);
            grid.Children.Add(line);

            viewCell.View = grid;
            return viewCell;
        }
    }
}
