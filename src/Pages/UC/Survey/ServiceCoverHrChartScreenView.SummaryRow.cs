/*
 * Builds the cells for a two-column summary list in code: a name and a count label sit side by
 * side over a thin separator line at the bottom. Styles and colours are looked up first in this
 * view's resources and then in the application's. ReadyChart readies the chart background and the
 * chart after a short delay.
 */
using System;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey
{
    public partial class ServiceCoverHrChartScreenView : UCBase
    {
        private async System.Threading.Tasks.Task ReadyChart()
        {
            await System.Threading.Tasks.Task.Delay(400);
            // Runs only after the 400 ms wait, readying the background with false before the chart
            // with true.
            ChartBackground.Ready(false);
            Chart_View.Ready(true);
        }

        private ViewCell CreateSummaryCell()
        {
            var layout = new RGridLayout
            {
                Style = (Style)FindSummaryResource("ListViewCellLayoutStyle"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill
            };
            // Two star columns split the row width equally between the name and the count.
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var nameLabel = CreateSummaryLabel(0, "summaryName");
            layout.Children.Add(nameLabel);

            var countLabel = CreateSummaryLabel(1, "summaryCount");
            layout.Children.Add(countLabel);

            var separator = new BoxView
            {
                InputTransparent = true,
                HeightRequest = 1d
            };
            Grid.SetColumn(separator, 0);
            // Spanning both columns and anchoring at End places the line across the full bottom
            // edge of the cell.
            Grid.SetColumnSpan(separator, 2);
            var separatorColor = FindSummaryResource("ListViewCellSeparatorColor");
            // Any other value, including a missing key, leaves the separator's default colour.
            if (separatorColor is Color color)
                separator.BackgroundColor = color;
            separator.VerticalOptions = LayoutOptions.End;
            separator.HorizontalOptions = LayoutOptions.Fill;
            separator.Margin = new Thickness(0d);
            layout.Children.Add(separator);

            return new ViewCell { View = layout };
        }

        private RLabel CreateSummaryLabel(int column, string bindingPath)
        {
            var label = new RLabel();
            Grid.SetColumn(label, column);
            // Casting null gives a null Style when neither resource dictionary has the key.
            label.Style = (Style)FindSummaryResource("ListLabelCellStyle");
            // The path is resolved against each cell's BindingContext, that is, the list item.
            label.SetBinding(Label.TextProperty, bindingPath);
            label.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
            label.HorizontalTextAlignment = TextAlignment.End;
            // Opaque light grey with equal RGB channels of about 0.957.
            label.BackgroundColor = new Color(0.95686274766922, 0.95686274766922, 0.95686274766922, 1d);
            return label;
        }

        private object FindSummaryResource(string key)
        {
            // Local resources take priority over application ones.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
