// The row template of the statistics list, moved here from src/PeriodicInspectionScreenView.xaml.cs
// (another version of this view, which stays out of the build).
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages.UC.Survey
{
    public partial class PeriodicInspectionScreenView : UCBase
    {
        /// <summary>
        /// Wraps the cell factory rather than one cell, so the list calls CreateStatisticsItemCell
        /// again for every row it realizes and each row gets its own controls; the bindings below
        /// resolve against that row's item, its BindingContext.
        /// </summary>
        private DataTemplate CreateStatisticsItemTemplate()
        {
            return new DataTemplate(CreateStatisticsItemCell);
        }

        private ViewCell CreateStatisticsItemCell()
        {
            var cellLayout = new RGridLayout
            {
                Style = (Style)FindResource("ListViewCellLayoutStyle"),
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = Color.FromHex("#E6E6E6")
            };
            // Three star columns of 0.45, 0.2 and 0.35 share the row width in those proportions:
            // on a 400-wide row they come to 180, 80 and 140.
            cellLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.45, GridUnitType.Star) });
            cellLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
            cellLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.35, GridUnitType.Star) });

            var itemLayout = new RStackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                BackgroundColor = (Color)FindResource("ListViewBackgroundColor")
            };
            // Column 0 holds the item text, with the confirmation button pushed to its right edge.
            Grid.SetColumn(itemLayout, 0);

            var itemLabel = new RLabel
            {
                Style = (Style)FindResource("ListLabelCellStyle")
            };
            itemLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
            itemLabel.HorizontalTextAlignment = TextAlignment.Start;
            itemLabel.HorizontalOptions = LayoutOptions.Start;
            itemLabel.Margin = new Thickness(5, 5, 0, 5);
            itemLabel.Padding = new Thickness(0);
            // The label text is itemNo, a literal dot and item with no space, so itemNo 3 and item
            // Door show as 3.Door.
            var itemText = new FormattedString();
            var itemNoSpan = new Span();
            itemNoSpan.SetBinding(Span.TextProperty, "itemNo");
            itemText.Spans.Add(itemNoSpan);
            itemText.Spans.Add(new Span { Text = "." });
            var itemSpan = new Span();
            itemSpan.SetBinding(Span.TextProperty, "item");
            itemText.Spans.Add(itemSpan);
            itemLabel.FormattedText = itemText;
            itemLayout.Children.Add(itemLabel);

            var confirmButton = new RButton();
            // The button appears only on rows whose freeInputFlg is true, and Tag takes that row's
            // itemId, so the single handler subscribed on every row's button can tell from its
            // sender which item was pressed.
            confirmButton.Clicked += btnFreeInputListClicked;
            confirmButton.SetBinding(VisualElement.IsVisibleProperty, "freeInputFlg");
            confirmButton.WidthRequest = 60;
            // Translated once when the cell is built, not bound, so a language change shows only
            // in cells created afterwards.
            confirmButton.Text = Translate("Survey_Statistics_Confirmation");
            confirmButton.SetBinding(RButton.TagProperty, "itemId");
            confirmButton.TextColor = Color.White;
            confirmButton.SetDynamicResource(Button.FontSizeProperty, "FontSize12");
            // EndAndExpand lets the button take the space left after the label and sit at the
            // column's right edge.
            confirmButton.HorizontalOptions = LayoutOptions.EndAndExpand;
            confirmButton.VerticalOptions = LayoutOptions.Center;
            // Sets the base Button's radius property, not RButton's own BorderRadius; with
            // BorderWidth 0 this gives square corners.
            confirmButton.SetValue(Button.BorderRadiusProperty, 0);
            confirmButton.BorderWidth = 0;
            confirmButton.BackgroundColor = Color.FromHex("#8E8E8E");
            confirmButton.Margin = new Thickness(0, 5, 5, 5);
            confirmButton.Padding = new Thickness(0);
            confirmButton.SetValue(RButton.FontSizeToFixProperty, true);
            itemLayout.Children.Add(confirmButton);
            cellLayout.Children.Add(itemLayout);

            var answerCountLabel = new RLabel();
            Grid.SetColumn(answerCountLabel, 1);
            answerCountLabel.Style = (Style)FindResource("ListLabelCellStyle");
            answerCountLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
            answerCountLabel.HorizontalTextAlignment = TextAlignment.End;
            var answerCountText = new FormattedString();
            var answerCountSpan = new Span();
            // A count plus a translated suffix: itemAnswerCount 12 shows as 12 followed by the
            // Survey_Statistics_People text.
            answerCountSpan.SetBinding(Span.TextProperty, "itemAnswerCount");
            answerCountText.Spans.Add(answerCountSpan);
            answerCountText.Spans.Add(new Span { Text = Translate("Survey_Statistics_People") });
            answerCountLabel.FormattedText = answerCountText;
            cellLayout.Children.Add(answerCountLabel);

            var progressGrid = new Grid
            {
                Style = (Style)FindResource("ListViewCellLayoutStyle")
            };
            Grid.SetColumn(progressGrid, 2);
            progressGrid.ColumnSpacing = 0;
            progressGrid.HorizontalOptions = LayoutOptions.Fill;
            progressGrid.VerticalOptions = LayoutOptions.Fill;
            progressGrid.BackgroundColor = (Color)FindResource("ListViewBackgroundColor");
            // Four columns: a fixed 50 for the percentage text, two bound widths for the answered
            // and remaining parts of the bar, and a fixed 10 gap at the right. With star widths of
            // 3 and 1 from progessValue1 and progessValue2, the answered bar gets three quarters
            // of the width left after the fixed 60.
            progressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
            var answeredColumn = new ColumnDefinition();
            answeredColumn.SetBinding(ColumnDefinition.WidthProperty, "progessValue1");
            progressGrid.ColumnDefinitions.Add(answeredColumn);
            var remainingColumn = new ColumnDefinition();
            remainingColumn.SetBinding(ColumnDefinition.WidthProperty, "progessValue2");
            progressGrid.ColumnDefinitions.Add(remainingColumn);
            progressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

            var percentageLabel = new RLabel
            {
                Style = (Style)FindResource("ListLabelCellStyle")
            };
            // With no column set, the label sits in the 50-wide column; right alignment and 5 of
            // right padding keep the percentage next to the bar.
            percentageLabel.SetBinding(Label.TextProperty, "displayAnswerPercentage");
            percentageLabel.TextColor = Color.Red;
            percentageLabel.HorizontalTextAlignment = TextAlignment.End;
            percentageLabel.Padding = new Thickness(0, 0, 5, 0);
            percentageLabel.BackgroundColor = Color.Transparent;
            progressGrid.Children.Add(percentageLabel);

            // A margin of 5 above and below keeps each bar thinner than the row.
            var answeredBar = new BoxView
            {
                Color = Color.FromHex("#FF6633"),
                Margin = new Thickness(0, 5)
            };
            Grid.SetColumn(answeredBar, 1);
            progressGrid.Children.Add(answeredBar);

            var remainingBar = new BoxView
            {
                BackgroundColor = Color.FromHex("#D9D9D9"),
                Margin = new Thickness(0, 5)
            };
            Grid.SetColumn(remainingBar, 2);
            progressGrid.Children.Add(remainingBar);
            cellLayout.Children.Add(progressGrid);

            // A 1-high line across all three columns at the bottom of the row; InputTransparent
            // lets taps pass through it to the controls beneath.
            var separator = new BoxView
            {
                InputTransparent = true,
                HeightRequest = 1,
                BackgroundColor = Color.FromHex("#E6E6E6"),
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };
            Grid.SetColumnSpan(separator, 3);
            cellLayout.Children.Add(separator);

            return new ViewCell { View = cellLayout };
        }

        /// <summary>
        /// Looks up a key first in this view's own Resources, then in the application's, and
        /// returns null when neither has it. For a Style key that is not found the result is just a
        /// null style, but for a Color key the (Color) casts above throw, since null cannot be
        /// unboxed to a struct.
        /// </summary>
        private object FindResource(string key)
        {
            object value;
            // Resources may be null when the view declares no dictionary, so it is checked before
            // the lookup.
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }

        private static string Translate(string key)
        {
            // Calls the markup extension's ProvideValue directly, with no service provider, and
            // casts its result to string.
            return (string)((IMarkupExtension)new CyvoBex.Commons.TranslateExtension { Text = key }).ProvideValue(null);
        }
    }
}
