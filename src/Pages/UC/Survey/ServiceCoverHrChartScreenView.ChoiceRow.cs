/*
 * Builds the cell shown for each row of a list. Each cell is a grid with two equal columns. The
 * left column holds a horizontal stack with the numbered item text and a button, the right column
 * holds the summary count, and a one-pixel separator runs across both columns. Button clicks go to
 * the root view's btnFreeInputListClicked handler. Static resources are looked up in root's own
 * Resources first, then in the application's resources, so root should be assigned before
 * LoadDataTemplate runs.
 */
using Xamarin.Forms;
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages.UC.Survey
{
    public partial class ServiceCoverHrChartScreenView : UCBase
    {
        private sealed partial class ItemTemplateLoader
        {
            /// <summary>
            /// Used both for resource lookup and as the target of the button click handler. If root
            /// is null, lookup falls through to application resources, but subscribing the handler
            /// fails.
            /// </summary>
            internal ServiceCoverHrChartScreenView root;
            /// <summary>
            /// A new one-element array is built on every access. Its order sets lookup precedence
            /// in FindStaticResource.
            /// </summary>
            private object[] parentValues => new object[] { root };

            internal object LoadDataTemplate()
            {
                ViewCell viewCell = new ViewCell();

                RGridLayout gridLayout = new RGridLayout();
                gridLayout.Style = (Style)FindStaticResource("ListViewCellLayoutStyle");
                gridLayout.HorizontalOptions = LayoutOptions.Fill;
                gridLayout.VerticalOptions = LayoutOptions.Fill;
                // "*" parses to a star GridLength, so these two columns split the row width
                // evenly.
                gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                gridLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });

                RStackLayout stackLayout = new RStackLayout();
                stackLayout.SetValue(Grid.ColumnProperty, 0);
                stackLayout.Spacing = 0d;
                stackLayout.Orientation = StackOrientation.Horizontal;
                stackLayout.HorizontalOptions = LayoutOptions.Fill;
                stackLayout.VerticalOptions = LayoutOptions.Fill;
                stackLayout.BackgroundColor = (Color)FindStaticResource("ListViewBackgroundColor");

                RLabel itemLabel = new RLabel();
                itemLabel.Style = (Style)FindStaticResource("ListLabelCellStyle");
                // A dynamic resource keeps the font size in step if the "FontSize13" resource is
                // replaced later. Values from FindStaticResource are read only once, when the cell
                // is built.
                itemLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
                itemLabel.HorizontalTextAlignment = TextAlignment.Start;
                itemLabel.BackgroundColor = new Color(0.95686274766922, 0.95686274766922, 0.95686274766922, 1);
                itemLabel.HorizontalOptions = LayoutOptions.Start;
                itemLabel.Margin = new Thickness(5d, 5d, 0d, 5d);
                itemLabel.Padding = new Thickness(0d);

                // Three spans make one line of text; for example, itemNo 3 and item "Apple"
                // display as "3. Apple".
                FormattedString formattedString = new FormattedString();
                Span itemNoSpan = new Span();
                itemNoSpan.SetBinding(Span.TextProperty, "itemNo");
                formattedString.Spans.Add(itemNoSpan);
                Span separatorSpan = new Span();
                separatorSpan.SetValue(Span.TextProperty, ". ");
                formattedString.Spans.Add(separatorSpan);
                Span itemSpan = new Span();
                itemSpan.SetBinding(Span.TextProperty, "item");
                formattedString.Spans.Add(itemSpan);
                itemLabel.FormattedText = formattedString;
                stackLayout.Children.Add(itemLabel);

                RButton freeInputListButton = new RButton();
                // The sender passed to the handler is this button, and its Tag is bound to itemId
                // below, so one handler can tell which row was clicked.
                freeInputListButton.Clicked += new System.EventHandler(root.btnFreeInputListClicked);
                // The button is shown only for rows whose freeInputFlg is true.
                freeInputListButton.SetBinding(VisualElement.IsVisibleProperty, "freeInputFlg");
                freeInputListButton.WidthRequest = 60d;
                // The translated text is fetched once, when the template is built. ProvideValue
                // gets no service provider.
                freeInputListButton.Text = (string)new TranslateExtension { Text = "Survey_Statistics_Confirmation" }.ProvideValue(null);
                freeInputListButton.SetBinding(RButton.TagProperty, "itemId");
                freeInputListButton.TextColor = Color.White;
                freeInputListButton.SetDynamicResource(Button.FontSizeProperty, "FontSize12");
                // EndAndExpand takes the leftover width of the stack and pushes the button to its
                // right end, after the label.
                freeInputListButton.HorizontalOptions = LayoutOptions.EndAndExpand;
                freeInputListButton.VerticalOptions = LayoutOptions.Center;
                freeInputListButton.SetValue(Button.BorderRadiusProperty, 0);
                freeInputListButton.BorderWidth = 0d;
                freeInputListButton.BackgroundColor = new Color(0.5568627715110779, 0.5568627715110779, 0.5568627715110779, 1);
                freeInputListButton.Margin = new Thickness(0d, 5d, 5d, 5d);
                freeInputListButton.Padding = new Thickness(0d);
                freeInputListButton.SetValue(RButton.FontSizeToFixProperty, true);
                stackLayout.Children.Add(freeInputListButton);
                gridLayout.Children.Add(stackLayout);

                RLabel summaryCountLabel = new RLabel();
                summaryCountLabel.SetValue(Grid.ColumnProperty, 1);
                summaryCountLabel.Style = (Style)FindStaticResource("ListLabelCellStyle");
                summaryCountLabel.SetBinding(Label.TextProperty, "summaryCount");
                summaryCountLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
                summaryCountLabel.HorizontalTextAlignment = TextAlignment.End;
                summaryCountLabel.BackgroundColor = new Color(0.95686274766922, 0.95686274766922, 0.95686274766922, 1);
                gridLayout.Children.Add(summaryCountLabel);

                // Placing it in column 0 with a span of 2 and VerticalOptions End draws the line
                // along the bottom of the whole row. InputTransparent lets taps pass through to
                // the cell.
                BoxView separatorBoxView = new BoxView();
                separatorBoxView.SetValue(Grid.ColumnProperty, 0);
                separatorBoxView.SetValue(Grid.ColumnSpanProperty, 2);
                separatorBoxView.InputTransparent = true;
                separatorBoxView.HeightRequest = 1d;
                separatorBoxView.BackgroundColor = (Color)FindStaticResource("ListViewCellSeparatorColor");
                separatorBoxView.VerticalOptions = LayoutOptions.End;
                separatorBoxView.HorizontalOptions = LayoutOptions.Fill;
                separatorBoxView.Margin = new Thickness(0d);
                gridLayout.Children.Add(separatorBoxView);

                viewCell.View = gridLayout;
                return viewCell;
            }

            /// <summary>
            /// Returns the first match from the Resources of the elements in parentValues.
            /// Otherwise it reads Application.Current.Resources by indexer, which has no
            /// TryGetValue guard for a missing key. Callers cast the result, so a value of the
            /// wrong type fails at the cast.
            /// </summary>
            private object FindStaticResource(string key)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }
                return Application.Current.Resources[key];
            }
        }
    }
}
