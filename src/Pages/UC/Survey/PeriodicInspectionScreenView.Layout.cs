/*
 * Builds this view's layout in code: a bound header, then a no-data label sharing row 1 with a
 * scroll that holds a chart, six rows and a list.
 */
using CyvoBex.Commons;

using Zenvilix.Libs.Controllers;

using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Survey {
	public partial class PeriodicInspectionScreenView : UCBase {
		RLabel lblNoData;
		CircleChartView chartView;
		Grid grdDescrip;
		/// <summary>
		/// Each starts hidden and holds an image plus a label bound to title1 through title6, in
		/// rows 0 to 5.
		/// </summary>
		StackLayout stack1, stack2, stack3, stack4, stack5, stack6;
		RListView lvdata;

		private void InitializeComponent() {
			lblNoData = new RLabel();
			chartView = new CircleChartView();
			grdDescrip = new Grid();
			stack1 = new StackLayout();
			stack2 = new StackLayout();
			stack3 = new StackLayout();
			stack4 = new StackLayout();
			stack5 = new StackLayout();
			stack6 = new StackLayout();
			lvdata = new RListView();

			var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("lblNoData", lblNoData);
			if (lblNoData.StyleId == null) {
				lblNoData.StyleId = "lblNoData";
			}
			nameScope.RegisterName("chartView", chartView);
			if (chartView.StyleId == null) {
				chartView.StyleId = "chartView";
			}
			nameScope.RegisterName("grdDescrip", grdDescrip);
			if (grdDescrip.StyleId == null) {
				grdDescrip.StyleId = "grdDescrip";
			}
			nameScope.RegisterName("stack1", stack1);
			if (stack1.StyleId == null) {
				stack1.StyleId = "stack1";
			}
			nameScope.RegisterName("stack2", stack2);
			if (stack2.StyleId == null) {
				stack2.StyleId = "stack2";
			}
			nameScope.RegisterName("stack3", stack3);
			if (stack3.StyleId == null) {
				stack3.StyleId = "stack3";
			}
			nameScope.RegisterName("stack4", stack4);
			if (stack4.StyleId == null) {
				stack4.StyleId = "stack4";
			}
			nameScope.RegisterName("stack5", stack5);
			if (stack5.StyleId == null) {
				stack5.StyleId = "stack5";
			}
			nameScope.RegisterName("stack6", stack6);
			if (stack6.StyleId == null) {
				stack6.StyleId = "stack6";
			}
			nameScope.RegisterName("lvdata", lvdata);
			if (lvdata.StyleId == null) {
				lvdata.StyleId = "lvdata";
			}

			var labelStyle = new Style(typeof(RLabel)) {
				Setters = {
					new Setter {
						Property = Label.TextColorProperty,
						Value = Color.Black
					},
					new Setter {
						Property = Label.FontSizeProperty,
						Value = new DynamicResource("FontSize11")
					},
					new Setter {
						Property = View.VerticalOptionsProperty,
						Value = LayoutOptions.Center
					},
					new Setter {
						Property = View.HorizontalOptionsProperty,
						Value = LayoutOptions.Start
					},
					new Setter {
						Property = Label.VerticalTextAlignmentProperty,
						Value = TextAlignment.Center
					},
					new Setter {
						Property = Label.PaddingProperty,
						Value = new Thickness(0)
					},
					new Setter {
						Property = View.MarginProperty,
						Value = new Thickness(0)
					}
				}
			};
			Resources = new ResourceDictionary {
				{ "LabelStyle", labelStyle }
			};
			BackgroundColor = Color.Transparent;

			var root = new Grid();
			root.SetDynamicResource(VisualElement.StyleProperty, "CommonGridLayoutStyle");
			root.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});
			root.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});

			var stackLayout1 = new Grid();
			stackLayout1.SetValue(Grid.RowProperty, 0);
			stackLayout1.SetDynamicResource(VisualElement.StyleProperty, "ListViewCellLayoutStyle");
			stackLayout1.RowDefinitions.Add(new RowDefinition {
				Height = new GridLength(32)
			});
			stackLayout1.RowDefinitions.Add(new RowDefinition {
				Height = new GridLength(32)
			});
			stackLayout1.ColumnDefinitions.Add(new ColumnDefinition {
				Width = GridLength.Star
			});
			stackLayout1.ColumnDefinitions.Add(new ColumnDefinition {
				Width = new GridLength(60)
			});

			var lbl = new RLabel {
				LineBreakMode = LineBreakMode.TailTruncation
			};
			lbl.SetValue(Grid.ColumnProperty, 0);
			lbl.SetValue(RLabel.IsMultiLineProperty, false);
			lbl.SetDynamicResource(VisualElement.StyleProperty, "ListLabelCellStyle");
			lbl.SetBinding(Label.TextProperty, "surveyName");
			lbl.SetValue(Label.PaddingProperty, new Thickness(10, 0, 0, 0));
			stackLayout1.Children.Add(lbl);

			var lbl3 = new RLabel {
				LineBreakMode = LineBreakMode.TailTruncation
			};
			lbl3.SetValue(Grid.ColumnProperty, 1);
			lbl3.SetValue(RLabel.IsMultiLineProperty, false);
			lbl3.SetDynamicResource(VisualElement.StyleProperty, "ListLabelCellStyle");
			lbl3.SetBinding(Label.TextProperty, "achievementFigures");
			lbl3.SetValue(Label.PaddingProperty, new Thickness(0));
			lbl3.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
			stackLayout1.Children.Add(lbl3);

			var lbl2 = new RLabel {
				LineBreakMode = LineBreakMode.TailTruncation
			};
			lbl2.SetValue(Grid.RowProperty, 1);
			lbl2.SetValue(Grid.ColumnSpanProperty, 2);
			lbl2.SetValue(RLabel.IsMultiLineProperty, false);
			lbl2.SetDynamicResource(VisualElement.StyleProperty, "ListLabelCellStyle");
			lbl2.SetBinding(Label.TextProperty, "graphName");
			lbl2.SetValue(Label.PaddingProperty, new Thickness(10, 0, 0, 0));
			stackLayout1.Children.Add(lbl2);

			var box = new BoxView();
			box.SetValue(Grid.ColumnSpanProperty, 2);
			box.SetValue(VisualElement.InputTransparentProperty, true);
			box.SetValue(VisualElement.HeightRequestProperty, 1.0);
			box.SetDynamicResource(VisualElement.BackgroundColorProperty, "ListViewCellSeparatorColor");
			box.SetValue(View.VerticalOptionsProperty, LayoutOptions.End);
			box.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
			box.SetValue(View.MarginProperty, new Thickness(0));
			stackLayout1.Children.Add(box);
			root.Children.Add(stackLayout1);

			lblNoData.SetValue(Grid.RowProperty, 1);
			lblNoData.SetValue(View.MarginProperty, new Thickness(0, 20, 0, 0));
			lblNoData.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
			lblNoData.SetValue(Label.HorizontalTextAlignmentProperty, TextAlignment.Center);
			lblNoData.SetValue(Label.TextColorProperty, Color.Black);
			lblNoData.SetDynamicResource(Label.FontSizeProperty, "FontSize15");
			lblNoData.SetDynamicResource(VisualElement.StyleProperty, "CommonLabelStyle");
			var noDataText = ((IMarkupExtension)new TranslateExtension {
				Text = "Report_Daily_No_Data"
			}).ProvideValue(null);
			lblNoData.SetBinding(Label.TextProperty, new Binding(".", source: noDataText));
			root.Children.Add(lblNoData);

			var scroll = new RScrollView();
			scroll.SetValue(Grid.RowProperty, 1);

			var grdData = new Grid();
			grdData.SetDynamicResource(VisualElement.StyleProperty, "CommonGridLayoutStyle");
			grdData.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});
			grdData.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});
			grdData.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});

			chartView.SetValue(Grid.RowProperty, 0);
			chartView.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
			chartView.SetValue(View.HorizontalOptionsProperty, LayoutOptions.FillAndExpand);
			chartView.SetValue(VisualElement.BackgroundColorProperty, Color.White);
			grdData.Children.Add(chartView);

			grdDescrip.SetValue(Grid.RowProperty, 1);
			grdDescrip.SetValue(VisualElement.BackgroundColorProperty, Color.White);
			grdDescrip.SetValue(View.VerticalOptionsProperty, LayoutOptions.Fill);
			grdDescrip.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
			grdDescrip.SetValue(Grid.ColumnSpacingProperty, 0.0);
			grdDescrip.SetValue(Grid.RowSpacingProperty, 0.0);
			grdDescrip.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(10, 0, 0, 10));
			grdDescrip.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});
			grdDescrip.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});
			grdDescrip.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});
			grdDescrip.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});
			grdDescrip.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});
			grdDescrip.RowDefinitions.Add(new RowDefinition {
				Height = GridLength.Auto
			});

			stack1.SetValue(VisualElement.IsVisibleProperty, false);
			stack1.SetValue(Grid.RowProperty, 0);
			stack1.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			var image = new RImage();
			image.SetValue(Image.SourceProperty, ImageSource.FromFile("c1.png"));
			image.SetValue(VisualElement.WidthRequestProperty, 10.0);
			image.SetValue(VisualElement.HeightRequestProperty, 10.0);
			stack1.Children.Add(image);
			var lbl9 = new RLabel();
			lbl9.SetBinding(Label.TextProperty, "title1");
			lbl9.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
			stack1.Children.Add(lbl9);
			grdDescrip.Children.Add(stack1);

			stack2.SetValue(VisualElement.IsVisibleProperty, false);
			stack2.SetValue(Grid.RowProperty, 1);
			stack2.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			var image2 = new RImage();
			image2.SetValue(Image.SourceProperty, ImageSource.FromFile("c2.png"));
			image2.SetValue(VisualElement.WidthRequestProperty, 10.0);
			image2.SetValue(VisualElement.HeightRequestProperty, 10.0);
			stack2.Children.Add(image2);
			var lbl10 = new RLabel();
			lbl10.SetBinding(Label.TextProperty, "title2");
			lbl10.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
			stack2.Children.Add(lbl10);
			grdDescrip.Children.Add(stack2);

			stack3.SetValue(VisualElement.IsVisibleProperty, false);
			stack3.SetValue(Grid.RowProperty, 2);
			stack3.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			var image3 = new RImage();
			image3.SetValue(Image.SourceProperty, ImageSource.FromFile("c3.png"));
			image3.SetValue(VisualElement.WidthRequestProperty, 10.0);
			image3.SetValue(VisualElement.HeightRequestProperty, 10.0);
			stack3.Children.Add(image3);
			var lbl11 = new RLabel();
			lbl11.SetBinding(Label.TextProperty, "title3");
			lbl11.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
			stack3.Children.Add(lbl11);
			grdDescrip.Children.Add(stack3);

			stack4.SetValue(VisualElement.IsVisibleProperty, false);
			stack4.SetValue(Grid.RowProperty, 3);
			stack4.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			var image5 = new RImage();
			image5.SetValue(Image.SourceProperty, ImageSource.FromFile("c4.png"));
			image5.SetValue(VisualElement.WidthRequestProperty, 10.0);
			image5.SetValue(VisualElement.HeightRequestProperty, 10.0);
			stack4.Children.Add(image5);
			var lbl13 = new RLabel();
			lbl13.SetBinding(Label.TextProperty, "title4");
			lbl13.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
			stack4.Children.Add(lbl13);
			grdDescrip.Children.Add(stack4);

			stack5.SetValue(VisualElement.IsVisibleProperty, false);
			stack5.SetValue(Grid.RowProperty, 4);
			stack5.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			var image6 = new RImage();
			image6.SetValue(Image.SourceProperty, ImageSource.FromFile("c5.png"));
			image6.SetValue(VisualElement.WidthRequestProperty, 10.0);
			image6.SetValue(VisualElement.HeightRequestProperty, 10.0);
			stack5.Children.Add(image6);
			var lbl15 = new RLabel();
			lbl15.SetBinding(Label.TextProperty, "title5");
			lbl15.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
			stack5.Children.Add(lbl15);
			grdDescrip.Children.Add(stack5);

			stack6.SetValue(VisualElement.IsVisibleProperty, false);
			stack6.SetValue(Grid.RowProperty, 5);
			stack6.SetValue(StackLayout.OrientationProperty, StackOrientation.Horizontal);
			var image7 = new RImage();
			image7.SetValue(Image.SourceProperty, ImageSource.FromFile("c6.png"));
			image7.SetValue(VisualElement.WidthRequestProperty, 10.0);
			image7.SetValue(VisualElement.HeightRequestProperty, 10.0);
			stack6.Children.Add(image7);
			var lbl17 = new RLabel();
			lbl17.SetBinding(Label.TextProperty, "title6");
			lbl17.SetDynamicResource(VisualElement.StyleProperty, "LabelStyle");
			stack6.Children.Add(lbl17);
			grdDescrip.Children.Add(stack6);

			grdData.Children.Add(grdDescrip);

			lvdata.SetValue(Grid.RowProperty, 2);
			lvdata.SetDynamicResource(VisualElement.StyleProperty, "CommonListViewStyle");
			lvdata.SetValue(RListView.AllowsSelectionProperty, false);
			lvdata.SetValue(ListView.HasUnevenRowsProperty, false);
			lvdata.SetValue(RListView.EnableScrollingProperty, false);
			lvdata.SetValue(View.VerticalOptionsProperty, LayoutOptions.Start);
			lvdata.SetBinding(ListView.ItemsSourceProperty, "DataList");
			lvdata.SetValue(View.HorizontalOptionsProperty, LayoutOptions.Fill);
			lvdata.SetValue(ListView.RowHeightProperty, 30);
			var cell = new DataTemplate(CreateStatisticsItemCell);
			lvdata.SetValue(ListView.ItemTemplateProperty, cell);
			grdData.Children.Add(lvdata);

			scroll.Content = grdData;
			root.Children.Add(scroll);

			SetValue(ContentView.ContentProperty, root);
		}
	}
}
