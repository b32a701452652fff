/*
 * Builds the row template for a news list: each row is a two-column grid with a formatted date on
 * the left and wrapping news text on the right, underlined by a 1-unit-high separator across both
 * columns. The styles, the date converter and the separator color all come through
 * FindStaticResource, which checks the page's own resources first and then the application's.
 */
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
	public partial class TopPage : PageBase
	{
		private DataTemplate CreateNewsItemTemplate()
		{
			// The factory runs once for each cell the list creates, so every row gets its own grid
			// and labels rather than sharing views.
			return new DataTemplate(() =>
			{
				var grid = new Grid
				{
					BackgroundColor = Color.Transparent,
					RowSpacing = 0,
					ColumnSpacing = 1,
					MinimumWidthRequest = 30
				};
				// The star weights 0.25 and 0.75 split the width 1:3; for example, a 400-wide row
				// gives about 100 to the date and 300 to the text, less the 1-unit column spacing.
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.25, GridUnitType.Star) });
				grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.75, GridUnitType.Star) });

				var dateLabel = new RLabel
				{
					Style = (Style)FindStaticResource("ListHearderStyle"),
					BackgroundColor = Color.Transparent,
					TextColor = new Color(0, 0, 0, 1),
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					VerticalTextAlignment = TextAlignment.Center,
					HorizontalTextAlignment = TextAlignment.Center
				};
				Grid.SetColumn(dateLabel, 0);
				// The localized format string is resolved once per cell and passed as the
				// converter parameter, so the converter formats NewsDate with it.
				var dateFormat = new TranslateExtension { Text = "Top_News_DateFormat" }.ProvideValue(null);
				dateLabel.SetBinding(Label.TextProperty, new Binding(
					"NewsDate",
					BindingMode.OneWay,
					(IValueConverter)FindStaticResource("FormatDatetimeConvertor"),
					dateFormat));
				grid.Children.Add(dateLabel);

				var contentsLabel = new RLabel
				{
					MinimumHeightRequest = 30,
					Padding = new Thickness(0),
					Margin = new Thickness(1, 0),
					Style = (Style)FindStaticResource("ListHearderStyle"),
					BackgroundColor = Color.Transparent,
					TextColor = new Color(0, 0, 0, 1),
					VerticalOptions = LayoutOptions.Fill,
					HorizontalOptions = LayoutOptions.Fill,
					HorizontalTextAlignment = TextAlignment.Start,
					VerticalTextAlignment = TextAlignment.Center,
					LineBreakMode = LineBreakMode.WordWrap
				};
				Grid.SetColumn(contentsLabel, 1);
				contentsLabel.SetBinding(Label.TextProperty, new Binding("NewsContents"));
				grid.Children.Add(contentsLabel);

				var separator = new BoxView
				{
					InputTransparent = true,
					HeightRequest = 1,
					BackgroundColor = (Color)FindStaticResource("ListViewCellSeparatorColor"),
					VerticalOptions = LayoutOptions.End,
					HorizontalOptions = LayoutOptions.Fill,
					Margin = new Thickness(0)
				};
				// With one row and End alignment the separator draws along the bottom edge, and
				// InputTransparent lets taps fall through to the cell.
				Grid.SetColumn(separator, 0);
				Grid.SetColumnSpan(separator, 2);
				grid.Children.Add(separator);

				return new ViewCell { View = grid };
			});
		}

		private object FindStaticResource(string key)
		{
			// A page-level entry wins over an application-level one; if neither dictionary holds
			// the key, the application dictionary's indexer throws.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
