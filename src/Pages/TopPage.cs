/*
 * Builds the visual template for one row of a list: a four-column grid wrapped in a view cell,
 * with every child bound by property name to the row's data item. Column 0 stacks a styled
 * background label under a status image. Columns 1 to 3 show a serial number, a date and a warning
 * text. A thin separator spans the bottom of the row. Shared styles and colours come from the
 * application resources, while the date converter comes from the page's own resources.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using CyvoBex.Commons;

namespace CyvoBex.Pages
{
	public partial class TopPage : PageBase
    {

        /// <summary>
        /// Each call creates a new grid and cell, so no view is shared between rows; the bindings
        /// resolve once a row item becomes the cell's binding context.
        /// </summary>
        private object LoadDataTemplate()
        {
            // The first column is fixed at 30 units and the rest is split 0.3/0.3/0.4; for
            // example, 330 units of width leaves 300, giving 90, 90 and 120 before any spacing the
            // style adds.
            var grid = new Grid
            {
                Style = (Style)Application.Current.Resources["ListViewCellLayoutStyle"],
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(30, GridUnitType.Absolute) },
                    new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) },
                    new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) },
                }
            };

            // This label binds no text; it only supplies the bound background and font style
            // behind the image that shares its cell.
            var statusBackLabel = new RLabel();
            Grid.SetColumn(statusBackLabel, 0);
            statusBackLabel.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            statusBackLabel.Style = (Style)Application.Current.Resources["TopListLabelCellStyle"];
            statusBackLabel.SetBinding(Label.FontAttributesProperty, "attribute");
            grid.Children.Add(statusBackLabel);

            var statusImage = new RImage
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(4)
            };
            // Added after the background label in the same column, so the image is drawn on top of
            // it, and the 4-unit margin keeps it inside the 30-unit column.
            Grid.SetColumn(statusImage, 0);
            statusImage.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            statusImage.SetBinding(Image.SourceProperty, "StatusImagePath");
            grid.Children.Add(statusImage);

            var serialNumberLabel = new RLabel();
            Grid.SetColumn(serialNumberLabel, 1);
            serialNumberLabel.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            serialNumberLabel.Style = (Style)Application.Current.Resources["TopListLabelCellStyle"];
            serialNumberLabel.SetBinding(Label.FontAttributesProperty, "attribute");
            serialNumberLabel.SetBinding(Label.TextProperty, "DisplaySerialNumber");
            // The shown text and the stored tag come from different properties, so the raw serial
            // number stays on the view beside its display form.
            serialNumberLabel.SetBinding(RLabel.TagProperty, "SerialNumber");
            serialNumberLabel.HorizontalTextAlignment = TextAlignment.Start;
            grid.Children.Add(serialNumberLabel);

            var dateLabel = new RLabel();
            Grid.SetColumn(dateLabel, 2);
            dateLabel.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            dateLabel.Style = (Style)Application.Current.Resources["TopListLabelCellStyle"];
            dateLabel.SetBinding(Label.FontAttributesProperty, "attribute");
            // The date is formatted by a converter looked up in this page's resources, and the
            // format string is the translated value of a resource key.
            dateLabel.SetBinding(Label.TextProperty, new Binding(
                path: "HasseiDate",
                mode: BindingMode.OneWay,
                converter: (IValueConverter)Resources["FormatDatetimeConvertor"],
                converterParameter: ((IMarkupExtension)new TranslateExtension { Text = "Top_Notice_DateFormat" }).ProvideValue(null)));
            dateLabel.HorizontalTextAlignment = TextAlignment.Center;
            grid.Children.Add(dateLabel);

            var warnHistoryLabel = new RLabel();
            Grid.SetColumn(warnHistoryLabel, 3);
            warnHistoryLabel.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            warnHistoryLabel.Style = (Style)Application.Current.Resources["TopListLabelCellStyle"];
            warnHistoryLabel.SetBinding(Label.FontAttributesProperty, "attribute");
            warnHistoryLabel.SetBinding(Label.TextProperty, "WarnHistoryContent");
            warnHistoryLabel.HorizontalTextAlignment = TextAlignment.Start;
            grid.Children.Add(warnHistoryLabel);

            var separator = new BoxView
            {
                InputTransparent = true, // to through click
                HeightRequest = 1d,
                BackgroundColor = (Color)Application.Current.Resources["ListViewCellSeparatorColor"],
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0)
            };
            // Spanning all four columns with bottom alignment and height 1 draws one line under
            // the whole row.
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 4);
            grid.Children.Add(separator);

            ViewCell cell = new RViewCell
            {
                View = grid
            };
            return cell;
        }
    }
}
