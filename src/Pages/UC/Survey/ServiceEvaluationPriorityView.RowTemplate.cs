/*
 * Builds the row layout for the service evaluation priority list. Each row is a ViewCell whose
 * grid holds three labels, bound to item, priority and csPoint, and a thin separator line along
 * the bottom. Styles and colours are looked up through FindResource, which checks the root view's
 * resources before the application's. root must be set before LoadDataTemplate is called.
 */
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages.UC.Survey
{
    public partial class ServiceEvaluationPriorityView : UCBase
    {
        private sealed partial class ItemTemplateLoader
        {
            /// <summary>
            /// FindResource searches this view's Resources first; if it is null, the lookup goes
            /// straight to the application resources.
            /// </summary>
            internal ServiceEvaluationPriorityView root;
            private object[] parentValues => new object[] { root };

            internal object LoadDataTemplate()
            {
                var cell = new ViewCell();

                var grid = new RGridLayout
                {
                    Style = (Style)FindResource("ListViewCellLayoutStyle"),
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill
                };
                // Star widths split the row 60/20/20, so a row 300 units wide gives columns of
                // 180, 60 and 60.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.6, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });

                var itemLabel = new RLabel();
                Grid.SetColumn(itemLabel, 0);
                // Binding paths resolve against each row's BindingContext, so list items need
                // members named item, priority and csPoint.
                itemLabel.SetBinding(Label.TextProperty, "item");
                itemLabel.Style = (Style)FindResource("ListLabelCellStyle");
                // As a dynamic resource, the font size follows FontSize13 if that resource changes
                // after the row is built.
                itemLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
                itemLabel.HorizontalTextAlignment = TextAlignment.Start;
                itemLabel.BackgroundColor = Color.FromRgb(244, 244, 244);
                grid.Children.Add(itemLabel);

                var priorityLabel = new RLabel();
                Grid.SetColumn(priorityLabel, 1);
                priorityLabel.Style = (Style)FindResource("ListLabelCellStyle");
                priorityLabel.SetBinding(Label.TextProperty, "priority");
                priorityLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
                priorityLabel.HorizontalTextAlignment = TextAlignment.End;
                priorityLabel.BackgroundColor = Color.FromRgb(244, 244, 244);
                grid.Children.Add(priorityLabel);

                var pointLabel = new RLabel();
                Grid.SetColumn(pointLabel, 2);
                pointLabel.Style = (Style)FindResource("ListLabelCellStyle");
                pointLabel.SetBinding(Label.TextProperty, "csPoint");
                pointLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
                pointLabel.HorizontalTextAlignment = TextAlignment.End;
                pointLabel.BackgroundColor = Color.FromRgb(244, 244, 244);
                grid.Children.Add(pointLabel);

                var separator = new BoxView();
                Grid.SetColumn(separator, 0);
                Grid.SetColumnSpan(separator, 3);
                // Lets taps pass through the line to the cell beneath it.
                separator.InputTransparent = true;
                separator.HeightRequest = 1.0;
                separator.BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor");
                // With a height of 1 and End alignment, the line is pinned to the bottom of the
                // row across all three columns.
                separator.VerticalOptions = LayoutOptions.End;
                separator.HorizontalOptions = LayoutOptions.Fill;
                separator.Margin = new Thickness(0.0);
                grid.Children.Add(separator);

                cell.View = grid;
                return cell;
            }

            /// <summary>
            /// Returns the first match, checking the root view's resources and then the
            /// application's. A key found in neither throws KeyNotFoundException, so a missing
            /// style key fails while the row is being built.
            /// </summary>
            private object FindResource(string key)
            {
                if (parentValues != null)
                {
                    foreach (var parent in parentValues)
                    {
                        if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                }

                if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                    return appValue;

                throw new KeyNotFoundException($"StaticResource not found for key {key}");
            }
        }
    }
}
