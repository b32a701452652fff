/*
 * Builds in code the row template for a list of work reports. Each row is a grid of two rows and
 * six columns whose controls bind to properties of the item, such as reportName, applyVoteDate,
 * hour, customerName, drafter, machineNumber, matterName, editEnableColor and the two flags. The
 * template factory runs once for each cell it creates, so each row gets its own controls and its
 * own event subscriptions. Taps on the row reach TapGestureRecognizer_Tapped through empty stack
 * layouts laid over the labels, while the history button and the machine-number label go to their
 * own handlers; all of these carry documentNo as their tag.
 */
using CyvoBex.Commons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using FFImageLoading.Forms;
using Xamarin.Forms.Internals;
using Newtonsoft.Json;

namespace CyvoBex.Pages.UC.Sw2Report
{
    public partial class WorkListView : UCBase
    {
        /// <summary>
        /// Returns the template only. No controls exist until the list calls the factory lambda to
        /// create a cell.
        /// </summary>
        private DataTemplate CreateItemTemplate()
        {

            // Everything inside this lambda runs again for each new cell, including the handler
            // subscriptions, so every row has separate control instances.
            var cellTemplate = new DataTemplate(() =>
            {
                var headerCell = new RViewCell();
                var cellLayout = new RGridLayout() { Style = (Style)FindStaticResource("ListViewCellLayoutStyle"), HorizontalOptions = LayoutOptions.Fill };
                // Column 0 is a fixed 40-unit strip for the status controls. The five star widths
                // add up to 1.0 (0.2 + 0.225 + 0.15 + 0.225 + 0.2), so each of them is a direct
                // share of the width left after those 40 units; for example, column 3 gets 15% of
                // it.
                cellLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("40") });
                cellLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.2*") });
                cellLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.225*") });
                cellLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.15*") });
                cellLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.225*") });
                cellLayout.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("0.2*") });
                // The two rows size to their content. The top row holds the report, date, hour,
                // customer and drafter cells, and the bottom row holds the machine number and
                // matter name.
                cellLayout.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });
                cellLayout.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

                // Spans both rows of column 0 and is painted with the item's editEnableColor, so
                // the history button and edit image sit on the row's status color.
                var editEnableBox = new BoxView();
                Grid.SetColumn(editEnableBox, 0);
                Grid.SetRowSpan(editEnableBox, 2);
                editEnableBox.SetBinding(VisualElement.BackgroundColorProperty, "editEnableColor");
                cellLayout.Children.Add(editEnableBox);

                // The empty Text and the transparent background leave only the image visible on
                // the colored strip behind it.
                var btnHistory = new RButton()
                {
                    Style = (Style)FindStaticResource("CommonButtonStyle"),
                    Margin = new Thickness(0),
                    BorderRadius = 0,
                    BorderWidth = 0,
                    ImageSource = "wfstatus.png",
                    ImagePadding = 5,
                    Text = "",
                    BackgroundColor = Color.Transparent,
                };
                // No row is set, so the button sits in row 0 of column 0.
                Grid.SetColumn(btnHistory, 0);
                btnHistory.SetBinding(VisualElement.IsVisibleProperty, "historyFlg");
                // The tag carries the item's documentNo, so the shared click handler can tell
                // which document's button was pressed.
                btnHistory.SetBinding(RButton.TagProperty, "documentNo");
                btnHistory.Clicked += btnHistoryClicked;
                cellLayout.Children.Add(btnHistory);

                var reportEditImage = new RImage
                {
                    Margin = new Thickness(5),
                    Source = "survey_register.png",
                    BackgroundColor = Color.Transparent,
                };
                Grid.SetColumn(reportEditImage, 0);
                Grid.SetRow(reportEditImage, 1);
                // Sits in row 1 of column 0, below the history button, and is shown only when
                // reportEditFlg is true.
                reportEditImage.SetBinding(VisualElement.IsVisibleProperty, "reportEditFlg");
                cellLayout.Children.Add(reportEditImage);

                // Colors column 1 of the top row. The inner grid below has no bound background,
                // and the report name label is transparent, so this box supplies their color.
                var reportBox = new BoxView();
                Grid.SetColumn(reportBox, 1);
                reportBox.SetBinding(VisualElement.BackgroundColorProperty, "editEnableColor");
                cellLayout.Children.Add(reportBox);

                var skinStack = new Grid()
                {
                    Style = (Style)FindStaticResource("CommonGridLayoutStyle"),
                };
                Grid.SetColumn(skinStack, 1);
                // The star row gives the name all the height the icon's auto row does not use.
                skinStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
                skinStack.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("Auto") });

                var reportName = new RLabel
                {
                    Style = (Style)FindStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                    BackgroundColor = Color.Transparent,
                };
                reportName.SetBinding(Label.TextProperty, "reportName");

                skinStack.Children.Add(reportName);

                var reportIcon = new IconView
                {
                    Margin = new Thickness(3),
                };
                // The path "." binds the whole item, not one of its properties, to the icon's
                // image data.
                reportIcon.SetBinding(IconView.ImageDataProperty, ".");
                Grid.SetRow(reportIcon, 1);

                skinStack.Children.Add(reportIcon);

                cellLayout.Children.Add(skinStack);

                var hours = new RLabel
                {
                    Style = (Style)FindStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                };
                Grid.SetColumn(hours, 2);
                // A dynamic resource, so the minimum height follows later changes to Size30
                // instead of being fixed when the cell is built.
                hours.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size30");
                // applyVoteDate is formatted by the converter, with a format string taken from the
                // translation key. ProvideValue runs here, once per cell, so the parameter is
                // fixed when the cell is created.
                hours.SetBinding(Label.TextProperty, new Binding("applyVoteDate",
                    converter: (IValueConverter)FindStaticResource("FormatDatetimeConvertor"),
                    converterParameter: ((IMarkupExtension)new TranslateExtension { Text = "UC_Search_Date_Format" }).ProvideValue(null)));
                hours.SetBinding(VisualElement.BackgroundColorProperty, "editEnableColor");

                cellLayout.Children.Add(hours);

                var motoringPeriod = new RLabel
                {
                    Style = (Style)FindStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("End"),
                    FontSizeToFix = true,
                    IsListViewHourMeter = true,
                };
                Grid.SetColumn(motoringPeriod, 3);
                // hour is formatted by the number converter and aligned to the end of column 3.
                motoringPeriod.SetBinding(Label.TextProperty, new Binding("hour", converter: (IValueConverter)FindStaticResource("FormatNumberConverter")));
                motoringPeriod.SetBinding(VisualElement.BackgroundColorProperty, "editEnableColor");

                cellLayout.Children.Add(motoringPeriod);

                var customerName = new RLabel
                {
                    Style = (Style)FindStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                };
                Grid.SetColumn(customerName, 4);
                customerName.SetBinding(Label.TextProperty, "customerName");
                customerName.SetBinding(VisualElement.BackgroundColorProperty, "editEnableColor");

                cellLayout.Children.Add(customerName);

                var drafter = new RLabel
                {
                    Style = (Style)FindStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
                    VerticalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Center"),
                };
                Grid.SetColumn(drafter, 5);
                drafter.SetBinding(Label.TextProperty, "drafter");
                drafter.SetBinding(VisualElement.BackgroundColorProperty, "editEnableColor");

                cellLayout.Children.Add(drafter);

                var machineNo = new RLabel
                {
                    Style = (Style)FindStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
                    EnableTap = true,
                };
                // Bottom row, spanning columns 1–2. EnableTap lets this label raise Clicked, and
                // no tap layer is placed over these two cells, so its tap stays separate from the
                // row tap.
                Grid.SetRow(machineNo, 1);
                Grid.SetColumnSpan(machineNo, 2);
                Grid.SetColumn(machineNo, 1);
                machineNo.SetBinding(Label.TextProperty, "machineNumber");
                machineNo.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size30");
                machineNo.SetBinding(VisualElement.BackgroundColorProperty, "editEnableColor");
                machineNo.SetBinding(RLabel.TagProperty, "documentNo");
                machineNo.Clicked += seriNo_Clicked;
                cellLayout.Children.Add(machineNo);

                var matterName = new RLabel
                {
                    Style = (Style)FindStaticResource("ListLabelCellStyle"),
                    HorizontalTextAlignment = (TextAlignment)new TextAlignmentConverter().ConvertFromInvariantString("Start"),
                    IsListViewHourMeter = true
                };
                // Spans columns 3–5 of the bottom row, under the hour, customer and drafter cells.
                Grid.SetRow(matterName, 1);
                Grid.SetColumnSpan(matterName, 3);
                Grid.SetColumn(matterName, 3);
                matterName.SetBinding(Label.TextProperty, "matterName");
                matterName.SetBinding(VisualElement.BackgroundColorProperty, "editEnableColor");

                cellLayout.Children.Add(matterName);

                // Later grid children are drawn above earlier ones. This empty stack therefore
                // covers row 0, columns 1–5, and catches taps on those labels, while the history
                // button in column 0 stays reachable.
                var load = new RStackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                };
                Grid.SetRow(load, 0);
                Grid.SetColumn(load, 1);
                Grid.SetColumnSpan(load, 5);
                // Every tap layer is tagged with documentNo so that the shared handler knows which
                // row was tapped.
                load.SetBinding(RStackLayout.TagProperty, "documentNo");

                var loadGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                loadGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
                load.GestureRecognizers.Add(loadGestureRecognizer);
                cellLayout.Children.Add(load);

                // Covers row 1, column 0, over the edit image, so taps there open the item as
                // well.
                var work = new RStackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                };
                Grid.SetRow(work, 1);
                Grid.SetColumn(work, 0);
                work.SetBinding(RStackLayout.TagProperty, "documentNo");

                var workGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                workGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
                work.GestureRecognizers.Add(workGestureRecognizer);
                cellLayout.Children.Add(work);

                // Covers the matter name in row 1, columns 3–5. Together with the two stacks
                // above, every cell except the history button and the machine number routes to the
                // same tap handler.
                var machining = new RStackLayout()
                {
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.Fill,
                };
                Grid.SetRow(machining, 1);
                Grid.SetColumn(machining, 3);
                Grid.SetColumnSpan(machining, 3);
                machining.SetBinding(RStackLayout.TagProperty, "documentNo");

                var machiningGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                machiningGestureRecognizer.Tapped += TapGestureRecognizer_Tapped;
                machining.GestureRecognizers.Add(machiningGestureRecognizer);
                cellLayout.Children.Add(machining);

                // Has no row set, so it sits at the bottom of row 0. It spans columns 1–5 only,
                // leaving the status strip unbroken. It is added after the tap layers, so
                // InputTransparent is what lets taps on the line reach the stack beneath it.
                var separetorUp = new BoxView
                {
                    BackgroundColor = (Color)FindStaticResource("ListViewCellSeparatorColor"),
                    InputTransparent = true,
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0),
                };
                Grid.SetColumn(separetorUp, 1);
                Grid.SetColumnSpan(separetorUp, 5);

                cellLayout.Children.Add(separetorUp);

                // Lies at the bottom of row 1 across all six columns, closing off the whole item,
                // status strip included.
                var separetorDown = new BoxView
                {
                    BackgroundColor = (Color)FindStaticResource("ListViewCellSeparatorColor"),
                    InputTransparent = true,
                    HeightRequest = 1,
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = new Thickness(0),
                };
                Grid.SetColumn(separetorDown, 0);
                Grid.SetColumnSpan(separetorDown, 6);
                Grid.SetRow(separetorDown, 1);

                cellLayout.Children.Add(separetorDown);

                // The grid becomes the cell's content, and the item bindings set above resolve
                // against the cell's binding context.
                headerCell.View = cellLayout;

                return headerCell;
            });

            // Every row of the list (ItemTemplateLoader) is built from this layout.
            return cellTemplate;
        }
    }
}
