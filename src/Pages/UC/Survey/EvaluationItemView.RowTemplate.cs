/*
 * Builds in code the list cell for one survey evaluation item. The cell stacks a question header
 * row over a choice row, and each row's visibility is bound to a flag on the item (IsRowHeader,
 * IsRowContent). Styles and colours come from FindResource, which searches this view's parent
 * chain and then the application resources. Fixed captions come from Translate. All other text and
 * the bar widths are bindings against the cell's BindingContext, so the item must expose those
 * property names exactly as spelled here.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages.UC.Survey
{
	public partial class EvaluationItemView : UCBase
	{
		private static readonly Color CellBackgroundColor = Color.FromHex("#E6E6E6");
		private static readonly Color SeparatorColor = Color.FromHex("#D9D9D9");
		private static readonly Color ProgressColor = Color.FromHex("#FF6633");

		private ViewCell CreateEvaluationItemCell()
		{
			// The cell is created disabled, so the row only displays data and does not take input
			// as a list row.
			var cell = new ViewCell { IsEnabled = false };

			var rootGrid = new Grid { RowSpacing = 0 };
			// Both rows size to content, so a row whose grid is hidden through its visibility
			// binding takes no height.
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

			// Question header row
			var headerGrid = new Grid
			{
				Style = FindResource("ListViewCellLayoutStyle") as Style,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = CellBackgroundColor
			};
			Grid.SetRow(headerGrid, 0);
			headerGrid.SetBinding(VisualElement.IsVisibleProperty, "IsRowHeader");
			// Star weights split the header width 65/35 between the question title and the
			// average.
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.65, GridUnitType.Star) });
			headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.35, GridUnitType.Star) });

			// Added before the labels with a two-column span, so it sits behind them and gives the
			// whole header the separator colour over the grid's cell colour.
			var headerBackground = new BoxView
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = SeparatorColor
			};
			Grid.SetColumnSpan(headerBackground, 2);
			headerGrid.Children.Add(headerBackground);

			var titleLabel = new RLabel
			{
				Padding = new Thickness(5, 0),
				MinimumHeightRequest = 30,
				BackgroundColor = Color.Transparent,
				Style = FindResource("ListHearderStyle") as Style,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetColumn(titleLabel, 0);
			titleLabel.SetBinding(Label.TextColorProperty, "titleColor");
			titleLabel.SetBinding(Label.TextProperty, "QuestionTitle");
			titleLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize15");
			headerGrid.Children.Add(titleLabel);

			var averageLabel = new RLabel
			{
				Style = FindResource("ListHearderStyle") as Style,
				BackgroundColor = Color.Transparent,
				HorizontalTextAlignment = TextAlignment.End,
				Padding = new Thickness(0, 0, 5, 0)
			};
			Grid.SetColumn(averageLabel, 1);
			averageLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize15");
			// The translated caption comes first and the bound averageEvaluation value follows it
			// in the same label.
			var averageText = new FormattedString();
			averageText.Spans.Add(new Span { Text = Translate("Survey_Statistics_Evaluation") });
			var averageSpan = new Span();
			averageSpan.SetBinding(Span.TextProperty, "averageEvaluation");
			averageText.Spans.Add(averageSpan);
			averageLabel.FormattedText = averageText;
			headerGrid.Children.Add(averageLabel);

			rootGrid.Children.Add(headerGrid);

			// Choice content row
			var contentGrid = new Grid
			{
				Style = FindResource("ListViewCellLayoutStyle") as Style,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill,
				BackgroundColor = CellBackgroundColor
			};
			Grid.SetRow(contentGrid, 1);
			contentGrid.SetBinding(VisualElement.IsVisibleProperty, "IsRowContent");
			// The choice row is split 45/20/35 between the choice name, the count and the
			// percentage bar.
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.45, GridUnitType.Star) });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.2, GridUnitType.Star) });
			contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.35, GridUnitType.Star) });

			var choiceNameLabel = new RLabel
			{
				Padding = new Thickness(10, 0),
				Style = FindResource("ListLabelCellStyle") as Style,
				HorizontalTextAlignment = TextAlignment.Start
			};
			Grid.SetColumn(choiceNameLabel, 0);
			choiceNameLabel.SetBinding(Label.TextProperty, "Choice.choiceName");
			choiceNameLabel.SetValue(RLabel.EnableMonoSpacedProperty, true);
			choiceNameLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
			contentGrid.Children.Add(choiceNameLabel);

			var countLabel = new RLabel
			{
				Style = FindResource("ListLabelCellStyle") as Style,
				HorizontalTextAlignment = TextAlignment.End
			};
			Grid.SetColumn(countLabel, 1);
			countLabel.SetDynamicResource(Label.FontSizeProperty, "FontSize13");
			var countText = new FormattedString();
			var countSpan = new Span();
			countSpan.SetBinding(Span.TextProperty, "Choice.summaryCount");
			countText.Spans.Add(countSpan);
			// The bound count comes first and the translated caption follows it as a suffix.
			countText.Spans.Add(new Span { Text = Translate("Survey_Statistics_People") });
			countLabel.FormattedText = countText;
			contentGrid.Children.Add(countLabel);

			var progressGrid = new Grid
			{
				Style = FindResource("ListViewCellLayoutStyle") as Style,
				HeightRequest = 30,
				ColumnSpacing = 0,
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			// The colour is applied only when the key resolves to a Color; otherwise the grid
			// keeps its default background.
			if (FindResource("ListViewBackgroundColor") is Color listBackgroundColor)
			{
				progressGrid.BackgroundColor = listBackgroundColor;
			}
			Grid.SetColumn(progressGrid, 2);
			// The four columns hold a fixed 50 for the percentage text, the bound filled width,
			// the bound remaining width and a fixed 10 end gap. Both bound properties must yield
			// GridLength values. For example, 3* and 7* give the orange bar 30% of the width left
			// after the 60 fixed units.
			progressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50) });
			var filledColumn = new ColumnDefinition();
			filledColumn.SetBinding(ColumnDefinition.WidthProperty, "progessValue1");
			progressGrid.ColumnDefinitions.Add(filledColumn);
			var remainingColumn = new ColumnDefinition();
			remainingColumn.SetBinding(ColumnDefinition.WidthProperty, "progessValue2");
			progressGrid.ColumnDefinitions.Add(remainingColumn);
			progressGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(10) });

			var percentageLabel = new RLabel
			{
				Style = FindResource("ListLabelCellStyle") as Style,
				TextColor = Color.Red,
				HorizontalTextAlignment = TextAlignment.End,
				Padding = new Thickness(0, 0, 5, 0),
				BackgroundColor = Color.Transparent
			};
			// No column is set, so the label stays in column 0, the 50-wide slot. The format
			// appends a percent sign, so a bound 42 shows as "42%".
			percentageLabel.SetBinding(Label.TextProperty, new Binding("Choice.choicePercentage", stringFormat: "{0}%"));
			progressGrid.Children.Add(percentageLabel);

			var filledBar = new BoxView
			{
				Color = ProgressColor,
				Margin = new Thickness(0, 5)
			};
			Grid.SetColumn(filledBar, 1);
			progressGrid.Children.Add(filledBar);

			var remainingBar = new BoxView
			{
				BackgroundColor = SeparatorColor,
				Margin = new Thickness(0, 5)
			};
			Grid.SetColumn(remainingBar, 2);
			progressGrid.Children.Add(remainingBar);

			contentGrid.Children.Add(progressGrid);

			// This line spans all three columns and is pinned to the bottom as a 1-unit divider in
			// the cell colour. InputTransparent lets touches pass through it.
			var bottomLine = new BoxView
			{
				InputTransparent = true,
				HeightRequest = 1,
				BackgroundColor = CellBackgroundColor,
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Fill,
				Margin = new Thickness(0)
			};
			Grid.SetColumnSpan(bottomLine, 3);
			contentGrid.Children.Add(bottomLine);

			rootGrid.Children.Add(contentGrid);

			cell.View = rootGrid;
			return cell;
		}

		/// <summary>
		/// Returns the value from the nearest ancestor dictionary that holds the key, starting with
		/// this view, so inner dictionaries override outer ones. The application resources are
		/// searched next, and null is returned if no dictionary holds the key. If this view has no
		/// parent yet, only its own dictionary and the application's are searched. Callers cast the
		/// result with "as", so a missing style stays null.
		/// </summary>
		private object FindResource(string key)
		{
			Element element = this;
			while (element != null)
			{
				if (element is VisualElement visualElement
					&& visualElement.Resources != null
					&& visualElement.Resources.TryGetValue(key, out var value))
				{
					return value;
				}
				element = element.Parent;
			}

			if (Application.Current?.Resources != null
				&& Application.Current.Resources.TryGetValue(key, out var appValue))
			{
				return appValue;
			}

			return null;
		}

		/// <summary>
		/// Wraps the key in a TranslateExtension and calls ProvideValue with no service provider.
		/// Any result that is not a string comes back as null.
		/// </summary>
		private static string Translate(string key)
		{
			return ((IMarkupExtension)new TranslateExtension { Text = key }).ProvideValue(null) as string;
		}
	}
}
