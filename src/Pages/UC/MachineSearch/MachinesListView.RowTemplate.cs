/*
 * Builds the row layout for the machine list as a `DataTemplate` whose factory creates a fresh
 * six-column grid for each cell. Three star-sized text columns hold labels bound to the row item,
 * and three fixed 40-unit columns hold image buttons and a favourite toggle. Each control reads
 * its data through bindings against the cell's `BindingContext`. Taps go to handlers declared
 * elsewhere in this partial class, and most tappable controls carry the row's `SerialNumber` in
 * `Tag`. Styles, colours and the number converter are looked up with `FindResource` each time a
 * cell is built, not when the template is made.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.MachineSearch
{
    /// <summary>
    /// 機械リストビュー
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MachinesListView : UCBase
    {
        /// <summary>
        /// ListView セル生成
        /// </summary>
        public DataTemplate LoadDataTemplate()
        {
            #region DataTemplate/ViewCell

            // The lambda runs once per cell the `ListView` creates, not once per call. Every row
            // therefore gets its own controls and its own event subscriptions.
            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                // Star widths split only what is left after the three 40-unit columns. On a
                // 420-wide row, 300 remain, giving 90, 150 and 60 for the 0.3, 0.5 and 0.20
                // columns.
                Xamarin.Forms.Grid listGrid = new Xamarin.Forms.Grid()
                {
                    Style = (Style)FindResource("ListViewCellLayoutStyle"),
                    ColumnDefinitions =
                {
                    //「モデル」幅
                    new ColumnDefinition() { Width = new Xamarin.Forms.GridLength(0.3, Xamarin.Forms.GridUnitType.Star) },
                    //「シリアル番号」幅
                    new ColumnDefinition() { Width = new Xamarin.Forms.GridLength(0.5, Xamarin.Forms.GridUnitType.Star) },
                    //「稼働時間」幅
                    new ColumnDefinition() { Width = new Xamarin.Forms.GridLength(0.20, Xamarin.Forms.GridUnitType.Star) },
                    //DTCボタン
                    new ColumnDefinition() { Width = 40 },
                    //異常ボタン
                    new ColumnDefinition() { Width = 40 },
                    //お気に入りラジオボタン
                    new ColumnDefinition() { Width = 40 }
                }
                };

                //モデル
                Zenvilix.Libs.Controllers.RLabel rLabelModel = new Zenvilix.Libs.Controllers.RLabel()
                {
                    Style = (Style)FindResource("ListLabelCellStyle")
                    ,EnableTap = true
                };
                // As a dynamic resource, the minimum height follows later changes to `Size30`
                // instead of copying its value once.
                rLabelModel.SetDynamicResource(Xamarin.Forms.VisualElement.MinimumHeightRequestProperty, "Size30");
                // The visible text comes from `DisplaySerialNumber`, while `Tag` below gets
                // `SerialNumber`. What is shown can differ from the value the handler receives.
                rLabelModel.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding() { Path = "DisplaySerialNumber" });
                rLabelModel.SetBinding(Zenvilix.Libs.Controllers.RLabel.TagProperty, new Xamarin.Forms.Binding() { Path = "SerialNumber" });
                rLabelModel.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                // `EnableTap` is set on this label, and tapping the first column raises
                // `btnDetailClicked`.
                rLabelModel.Clicked += btnDetailClicked;

                listGrid.Children.Add(rLabelModel, 0, 0);

                //位置情報
                Zenvilix.Libs.Controllers.RLabel rLabelGPS = new Zenvilix.Libs.Controllers.RLabel()
                {
                    Style = (Style)FindResource("ListLabelCellStyle")
                    ,EnableTap = true
                };
                // The text in the second column comes from `LatestLocation`.
                rLabelGPS.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding() { Path = "LatestLocation" });
                rLabelGPS.SetBinding(Zenvilix.Libs.Controllers.RLabel.TagProperty, new Xamarin.Forms.Binding() { Path = "SerialNumber" });
                rLabelGPS.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.Start;
                // A tap on the location text goes to `btnMapClicked`, with `SerialNumber`
                // available through the sender's `Tag`.
                rLabelGPS.Clicked += btnMapClicked;

                listGrid.Children.Add(rLabelGPS, 1, 0);

                //稼働時間
                Zenvilix.Libs.Controllers.RLabel rLabelHourMeter = new Zenvilix.Libs.Controllers.RLabel()
                {
                    Style = (Style)FindResource("ListLabelCellStyle")
                };
                // `HourMeter` passes through the shared `FormatNumberConverter` before display.
                // This is right-aligned below so numbers line up across rows.
                rLabelHourMeter.SetBinding(Xamarin.Forms.Label.TextProperty, new Xamarin.Forms.Binding() { Path = "HourMeter", Converter = (Xamarin.Forms.IValueConverter)FindResource("FormatNumberConverter") });
                rLabelHourMeter.HorizontalTextAlignment = Xamarin.Forms.TextAlignment.End;
                rLabelHourMeter.FontSizeToFix = true;
                rLabelHourMeter.IsListViewHourMeter = true;

                // This label is the only text cell without `EnableTap` or a click handler.
                listGrid.Children.Add(rLabelHourMeter, 2, 0);

                //DTCボタン
                Zenvilix.Libs.Controllers.RImageButton imageButtonDTC = new Zenvilix.Libs.Controllers.RImageButton()
                {
                    BackgroundColor = (Color)FindResource("ListViewBackgroundColor"),
                    Source = "dtc_button_32.png",
                    Padding = new Thickness(3, 3, 3, 3),
                    CornerRadius = 0,
                    Margin = 0
                };
                // `Tag` is bound just like the labels, so all click handlers in the row can
                // identify the machine from the sender alone.
                imageButtonDTC.Clicked += btnDTCClicked;
                imageButtonDTC.SetBinding(Zenvilix.Libs.Controllers.RImageButton.TagProperty, new Xamarin.Forms.Binding() { Path = "SerialNumber" });

                listGrid.Children.Add(imageButtonDTC, 3, 0);

                //異常ボタン
                Zenvilix.Libs.Controllers.RButton rButton = new Zenvilix.Libs.Controllers.RButton()
                {
                    Style = (Style)FindResource("CommonButtonStyle")
                    ,BackgroundColor = (Color)FindResource("ListViewBackgroundColor")
                    ,Margin = new Thickness(0, 0, 0, 0)
                    ,BorderRadius = 0
                    ,BorderWidth = 0
                    ,ImageSource = "report_button_32.png"
                    ,ImagePadding = 8
                    ,Text = ""
                };
                // The empty `Text` leaves the button showing only its image.
                rButton.Clicked += btnReportClicked;
                rButton.SetBinding(Zenvilix.Libs.Controllers.RButton.TagProperty, new Xamarin.Forms.Binding() { Path = "SerialNumber" });

                listGrid.Children.Add(rButton, 4, 0);

                //お気に入りラジオボタン
                Zenvilix.Libs.Controllers.RCheckbox rRadioButton = new Zenvilix.Libs.Controllers.RCheckbox()
                {
                    BackgroundColor = (Color)FindResource("ListViewBackgroundColor"),
                    Padding = 5,
                    HeightRequest = 30
                };
                // A tap raises Handle_FavoritesTapped; applying FavoriteFlg through the binding does not.
                rRadioButton.CheckChanged += Handle_FavoritesTapped;
                // The favourite state is shown with `OnImageSource` and `OffImageSource` instead
                // of a standard checkbox glyph.
                rRadioButton.SetBinding(Zenvilix.Libs.Controllers.RCheckbox.IsCheckedProperty, new Xamarin.Forms.Binding() { Path = "FavoriteFlg" });
                rRadioButton.OffImageSource = "favorites_off.png";
                rRadioButton.OnImageSource = "favorites_on.png";

                listGrid.Children.Add(rRadioButton, 5, 0);

                //地味な仕切り線
                BoxView boxView = new BoxView()
                {
                    BackgroundColor = (Color)FindResource("ListViewCellSeparatorColor"),
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.Fill,
                    Margin = 0

                };
                // Column 0 with a span of 6 stretches the line across the whole row, including the
                // fixed button columns.
                Xamarin.Forms.Grid.SetColumn(boxView, 0);
                Xamarin.Forms.Grid.SetColumnSpan(boxView, 6);
                // The line is added after the buttons, so it is drawn above them. Making it
                // input-transparent lets taps near the bottom edge still reach the controls
                // underneath.
                boxView.InputTransparent = true;
                boxView.HeightRequest = 1;

                // Without a row or column given, the span and column set just above decide where
                // the line is placed.
                listGrid.Children.Add(boxView);

                //詳細アイコン
                Zenvilix.Libs.Controllers.RImage imageDetailL = new Zenvilix.Libs.Controllers.RImage()
                {
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Source = "detail_icon.png",
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 1, 2)
                };

                // Without a position, this icon lands in column 0, row 0, and its End/End options
                // pin it to that cell's bottom-right corner.
                listGrid.Children.Add(imageDetailL);

                //詳細アイコン（位置情報）
                Zenvilix.Libs.Controllers.RImage imageDetailA = new Zenvilix.Libs.Controllers.RImage()
                {
                    WidthRequest = 10,
                    HeightRequest = 10,
                    Source = "detail_icon.png",
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.End,
                    Margin = new Thickness(0, 0, 1, 2)
                };

                // This is the same icon placed at the bottom-right of column 1, marking the
                // location text as tappable too.
                listGrid.Children.Add(imageDetailA, 1, 0);

                // The `ViewCell` receives the row item as its `BindingContext` from the
                // `ListView`. This flows down to the grid and every bound child above.
                return new ViewCell()
                {
                    View = listGrid
                };
            });

            #endregion

            // The caller assigns this to the list's item template. Calling the method again yields
            // a separate template with the same layout.
            return dataTemplate;
        }
    }
}
