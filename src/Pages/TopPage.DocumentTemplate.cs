/*
 * Builds the row template for the document list. Each row is a three-column grid holding a
 * formatted date, a document name and a PDF button, with a thin separator drawn under all three.
 * Values come from bindings on each list item. The button carries the item's DocumentUrl in its
 * Tag, so one shared click handler can tell which document was pressed.
 */
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    public partial class TopPage : PageBase
    {
        #region Constructors
        /// <summary>
        /// The factory lambda is called for each cell the list creates, so every control, binding
        /// and handler subscription below is made fresh per row.
        /// </summary>
        private void LoadDocumentTemplate()
        {
            this.lvDataDocument.ItemTemplate = new DataTemplate(() =>
            {
                var lblRowHeight = new RLabel
                {
                    Style = (Style)Application.Current.Resources["ListLabelCellStyle"]
                };
                // This label has no text binding and shares column 0 with the date label. Its only
                // job is to make each row at least as tall as the Size40 resource, and being
                // dynamic it follows changes to that resource.
                lblRowHeight.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size40");
                Grid.SetColumn(lblRowHeight, 0);

                var lblDocumentDate = new RLabel
                {
                    Style = (Style)Application.Current.Resources["ListLabelCellStyle"],
                    HorizontalTextAlignment = TextAlignment.Center
                };
                // The converter gets the translated Top_News_DateFormat string as its parameter,
                // so the date layout follows the current language. The binding is one-way, so
                // nothing is written back to the item.
                lblDocumentDate.SetBinding(Label.TextProperty, new Binding(
                    "DocumentDate",
                    BindingMode.OneWay,
                    (IValueConverter)Application.Current.Resources["FormatDatetimeConvertor"],
                    ((IMarkupExtension)new TranslateExtension { Text = "Top_News_DateFormat" }).ProvideValue(null)));
                Grid.SetColumn(lblDocumentDate, 0);

                var lblDocumentName = new RLabel
                {
                    Style = (Style)Application.Current.Resources["ListLabelCellStyle"],
                    HorizontalTextAlignment = TextAlignment.Center
                };
                lblDocumentName.SetBinding(Label.TextProperty, "DocumentName");
                Grid.SetColumn(lblDocumentName, 1);

                var btnPdfDocument = new RButton
                {
                    Style = (Style)Application.Current.Resources["CommonButtonStyle"],
                    Margin = new Thickness(0),
                    CornerRadius = 0,
                    BorderWidth = 0,
                    BackgroundColor = (Color)Application.Current.Resources["ListViewBackgroundColor"],
                    ImageSource = "red_pdf_button_32.png",
                    ImagePadding = 5
                };
                // All rows use the same handler. It can find the row's document through Tag, which
                // is bound two lines below.
                btnPdfDocument.Clicked += this.btnPdfDocumentClickedAsync;
                // When an item's PdfFlg is false the button is hidden, but column 2 keeps its
                // fixed width and stays empty.
                btnPdfDocument.SetBinding(VisualElement.IsVisibleProperty, "PdfFlg");
                btnPdfDocument.SetBinding(RButton.TagProperty, "DocumentUrl");
                Grid.SetColumn(btnPdfDocument, 2);

                // InputTransparent lets taps on the line pass through to the row beneath.
                var separator = new BoxView
                {
                    InputTransparent = true,
                    HeightRequest = 1.0,
                    BackgroundColor = (Color)Application.Current.Resources["ListViewCellSeparatorColor"],
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0)
                };
                Grid.SetColumn(separator, 0);
                // Spanning all three columns with VerticalOptions End draws the line along the
                // whole bottom edge of the row.
                Grid.SetColumnSpan(separator, 3);

                // Column 2 is fixed at 40 units and the rest is split 35:65. For example, a
                // 400-wide row, ignoring any padding or spacing from the style, leaves 360, giving
                // 126 for the date and 234 for the name.
                return new RViewCell
                {
                    View = new Grid
                    {
                         Style = (Style)Application.Current.Resources["ListViewCellLayoutStyle"],
                         ColumnDefinitions =
                         {
                            new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.35*") },
                            new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.65*") },
                            new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("40") },
                         },
                         Children =
                         {
                            lblRowHeight,
                            lblDocumentDate,
                            lblDocumentName,
                            btnPdfDocument,
                            separator
                         }
                    }
                };
            });
        }
		#endregion
	}
}
