/*
 * Builds the detail report page and, in code rather than XAML, the row cell used by its list.
 * LoadDataTemplate creates one ViewCell per call, with a six-column grid holding five value
 * labels, a button and a bottom separator. Row values bind to each item's properties. Page-level
 * settings such as the DEF column width, DEF visibility and button caption bind through the page's
 * grdRoot grid. Every style, converter and color is resolved by FindResource, which looks through
 * the parent elements before the application resources.
 */
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ReportDetailPage : PageBase
	{
		public ReportDetailPage()
		{
			InitializeComponent();
		}

		private sealed partial class ItemTemplateLoader
		{
			/// <summary>
			/// Each call returns a fresh cell tree, so no view is shared between rows. The
			/// converters and styles fetched here are reused by every label in that one cell.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var cell = new ViewCell();
				// Bindings that use this grid as their source read "BindingContext.X" from the
				// page's context, not from the row item, so page-wide settings reach every row.
				var rootGrid = root.FindByName("grdRoot");
				var totalRowColorConverter = (IValueConverter)FindResource("BoolToColorConvertor");
				var numberConverter = (IValueConverter)FindResource("FormatNumberConverter");
				// Passed unchanged as the converter parameter for each background binding, so
				// every cell in a row gets the same total-row coloring.
				const string totalRowColors = "#DFEDF7_#F4F4F4";

				var grid = new RGridLayout
				{
					Style = (Style)FindResource("ListViewCellLayoutStyle"),
					HorizontalOptions = LayoutOptions.Fill,
					VerticalOptions = LayoutOptions.Fill,
					ColumnSpacing = 0d
				};
				// Columns 0 and 5 are fixed at 50 and 70 units. The remaining width is shared by
				// the star columns in proportion to their weights. For example, at 494 units with
				// the DEF column at zero width, 374 is left: about 126.4 each for columns 1 and 2,
				// and about 121.3 for column 3.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.24, GridUnitType.Star) });
				var defColumn = new ColumnDefinition();
				// The DEF column width comes from the page, so DEF data can be collapsed or
				// widened for every row at once.
				defColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("BindingContext.DEFConsumpitonColWidth", source: rootGrid));
				grid.ColumnDefinitions.Add(defColumn);
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70) });

				var periodLabel = new RLabel();
				Grid.SetColumn(periodLabel, 0);
				periodLabel.Style = (Style)FindResource("ListLabelCellStyle");
				periodLabel.Margin = new Thickness(0d, 0d, 1d, 0d);
				periodLabel.SetBinding(Label.TextProperty, new Binding("FromToDisplay"));
				periodLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
				periodLabel.HorizontalTextAlignment = TextAlignment.End;
				periodLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: totalRowColorConverter, converterParameter: totalRowColors));
				grid.Children.Add(periodLabel);

				var engineTimeLabel = new RLabel();
				Grid.SetColumn(engineTimeLabel, 1);
				engineTimeLabel.Style = (Style)FindResource("ListLabelCellStyle");
				engineTimeLabel.Margin = new Thickness(0d, 0d, 1d, 0d);
				engineTimeLabel.SetBinding(Label.TextProperty, new Binding("EngineOperatingTime"));
				engineTimeLabel.SetValue(RLabel.EnableMonoSpacedProperty, true);
				engineTimeLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
				engineTimeLabel.HorizontalTextAlignment = TextAlignment.End;
				engineTimeLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: totalRowColorConverter, converterParameter: totalRowColors));
				grid.Children.Add(engineTimeLabel);

				var fuelConsumptionLabel = new RLabel();
				Grid.SetColumn(fuelConsumptionLabel, 2);
				fuelConsumptionLabel.Style = (Style)FindResource("ListLabelCellStyle");
				fuelConsumptionLabel.Margin = new Thickness(0d, 0d, 1d, 0d);
				fuelConsumptionLabel.SetBinding(Label.TextProperty, new Binding("FuelConsumption", converter: numberConverter));
				fuelConsumptionLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
				fuelConsumptionLabel.HorizontalTextAlignment = TextAlignment.End;
				fuelConsumptionLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: totalRowColorConverter, converterParameter: totalRowColors));
				grid.Children.Add(fuelConsumptionLabel);

				var fuelEfficiencyLabel = new RLabel();
				Grid.SetColumn(fuelEfficiencyLabel, 3);
				fuelEfficiencyLabel.Style = (Style)FindResource("ListLabelCellStyle");
				fuelEfficiencyLabel.Margin = new Thickness(0d, 0d, 1d, 0d);
				fuelEfficiencyLabel.SetBinding(Label.TextProperty, new Binding("FuelEffciency", converter: numberConverter));
				fuelEfficiencyLabel.HorizontalTextAlignment = TextAlignment.End;
				fuelEfficiencyLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: totalRowColorConverter, converterParameter: totalRowColors));
				grid.Children.Add(fuelEfficiencyLabel);

				var defConsumptionLabel = new RLabel();
				Grid.SetColumn(defConsumptionLabel, 4);
				// Visibility is driven by the page's ShowDEF, not by the row, so all rows show or
				// hide this column together.
				defConsumptionLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.ShowDEF", source: rootGrid));
				defConsumptionLabel.Margin = new Thickness(0d, 0d, 1d, 0d);
				defConsumptionLabel.SetValue(RLabel.FontSizeToFixProperty, true);
				defConsumptionLabel.Style = (Style)FindResource("ListLabelCellStyle");
				defConsumptionLabel.SetBinding(Label.TextProperty, new Binding("DEFConsumpiton", converter: numberConverter));
				defConsumptionLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
				defConsumptionLabel.HorizontalTextAlignment = TextAlignment.End;
				defConsumptionLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: totalRowColorConverter, converterParameter: totalRowColors));
				grid.Children.Add(defConsumptionLabel);

				// This blank label sits under the button in column 5. It gives that column the
				// same total-row background as the rest of the row.
				var actionBackgroundLabel = new RLabel();
				Grid.SetColumn(actionBackgroundLabel, 5);
				actionBackgroundLabel.Style = (Style)FindResource("ListLabelCellStyle");
				actionBackgroundLabel.Margin = new Thickness(0d, 0d, 1d, 0d);
				actionBackgroundLabel.Text = "";
				actionBackgroundLabel.SetBinding(VisualElement.BackgroundColorProperty, new Binding("IsTotalRow", converter: totalRowColorConverter, converterParameter: totalRowColors));
				grid.Children.Add(actionBackgroundLabel);

				var actionButton = new RButton();
				Grid.SetColumn(actionButton, 5);
				actionButton.Style = (Style)FindResource("WhiteButtonStyle");
				actionButton.FontAttributes = FontAttributes.None;
				actionButton.SetValue(Button.BorderRadiusProperty, 2);
				actionButton.Margin = new Thickness(5d, 3d);
				actionButton.SetDynamicResource(Button.FontSizeProperty, "FontSize12");
				actionButton.SetBinding(Button.TextProperty, new Binding("BindingContext.ActionTitle", source: rootGrid));
				// Visibility depends on the row's IsTotalRow through AnyTypeToBoolConverter, with
				// "False" as the parameter.
				actionButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsTotalRow", converter: (IValueConverter)FindResource("AnyTypeToBoolConverter"), converterParameter: "False"));
				// The row's Date is stored on the button, so the shared click handler can tell
				// which row was tapped.
				actionButton.SetBinding(RButton.TagProperty, new Binding("Date"));
				actionButton.BackgroundColor = (Color)FindResource("SearchCommonBackgroundColor");
				actionButton.TextColor = Color.White;
				// One handler on the page instance serves the buttons of every generated cell.
				actionButton.Clicked += root.ReportTypeClicked;
				grid.Children.Add(actionButton);

				// Added last, so it is drawn over the other children. It spans all six columns,
				// and the End alignment with a height of 1 makes it a one-unit line at the bottom
				// of the row.
				var separator = new BoxView();
				Grid.SetColumn(separator, 0);
				Grid.SetColumnSpan(separator, 6);
				// Lets taps pass through the line to the button beneath.
				separator.InputTransparent = true;
				separator.HeightRequest = 1d;
				separator.BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor");
				separator.VerticalOptions = LayoutOptions.End;
				separator.HorizontalOptions = LayoutOptions.Fill;
				separator.Margin = new Thickness(0d);
				grid.Children.Add(separator);

				cell.View = grid;
				return cell;
			}

			/// <summary>
			/// Searches parentValues in order and returns the first match from a VisualElement's
			/// own Resources. This lets nearer parents override keys defined further out or at
			/// application level. Entries that are not VisualElements, or that have no resources,
			/// are skipped.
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
				// Used when parentValues is null or no parent defines the key, so application-wide
				// resources are the last place searched.
				return Application.Current.Resources[key];
			}
		}
	}
}
