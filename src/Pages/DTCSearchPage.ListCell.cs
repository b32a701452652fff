/*
 * Builds the row template for the DTC list: a five-column grid with a status image over a styled
 * background label, occurred, recovered and description texts bound to each row's item, and an
 * icon button in the last column. Styles and colours are looked up by key, first in the page's
 * resources and then in the application's. The last column's width binds to PdfColumnWidth on the
 * page itself, so the page decides how wide that column is for every row at once.
 */
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    public partial class DTCSearchPage : PageBase
    {
        #region リストセル

        /// <summary>
        /// DTCリストのセルを生成
        /// </summary>
        private RViewCell CreateDtcCell()
        {
            var layout = new Grid();
            layout.Style = (Style)GetStaticResource("ListViewCellLayoutStyle");
            // The first column is fixed at 30 units for the status icon, and the next three split
            // the width left after the first and last columns 3:3:4; with 300 units left they get
            // 90, 90 and 120.
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) });
            var pdfColumn = new ColumnDefinition();
            // The source is the page, not the row's BindingContext, so all rows share one width
            // value.
            pdfColumn.SetBinding(ColumnDefinition.WidthProperty, new Binding("PdfColumnWidth", source: this));
            layout.ColumnDefinitions.Add(pdfColumn);

            // ステータス背景
            var statusLabel = new RLabel();
            // A dynamic resource, so the minimum row height follows later changes to "Size40".
            statusLabel.SetDynamicResource(VisualElement.MinimumHeightRequestProperty, "Size40");
            Grid.SetColumn(statusLabel, 0);
            statusLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
            layout.Children.Add(statusLabel);

            // ステータス画像
            var statusImage = new RImage();
            // It is added after statusLabel in the same column, so the image is drawn on top of
            // the background label.
            Grid.SetColumn(statusImage, 0);
            statusImage.HorizontalOptions = LayoutOptions.Center;
            statusImage.VerticalOptions = LayoutOptions.Center;
            statusImage.Margin = new Thickness(2);
            statusImage.SetBinding(Image.SourceProperty, "StatusImagePath");
            layout.Children.Add(statusImage);

            // 発生
            var occurredLabel = new RLabel();
            Grid.SetColumn(occurredLabel, 1);
            occurredLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
            occurredLabel.SetBinding(Label.TextProperty, "HasseiDisplay");
            occurredLabel.HorizontalTextAlignment = TextAlignment.Center;
            layout.Children.Add(occurredLabel);

            // 復旧
            var recoveredLabel = new RLabel();
            Grid.SetColumn(recoveredLabel, 2);
            recoveredLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
            recoveredLabel.SetBinding(Label.TextProperty, "FukkyuDisplay");
            recoveredLabel.HorizontalTextAlignment = TextAlignment.Center;
            layout.Children.Add(recoveredLabel);

            // 内容
            var descriptionLabel = new RLabel();
            Grid.SetColumn(descriptionLabel, 3);
            descriptionLabel.Padding = new Thickness(1, 0);
            descriptionLabel.Style = (Style)GetStaticResource("ListLabelCellStyle");
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            descriptionLabel.HorizontalTextAlignment = TextAlignment.Start;
            layout.Children.Add(descriptionLabel);

            // ボタン背景
            var buttonBack = new Grid();
            // This grid fills column 4 behind the button, giving the column its background colour.
            Grid.SetColumn(buttonBack, 4);
            buttonBack.VerticalOptions = LayoutOptions.Fill;
            buttonBack.HorizontalOptions = LayoutOptions.Fill;
            buttonBack.BackgroundColor = (Color)GetStaticResource("ListViewBackgroundColor");
            layout.Children.Add(buttonBack);

            // ボタン
            var knavButton = new RButton();
            Grid.SetColumn(knavButton, 4);
            knavButton.Style = (Style)GetStaticResource("CommonButtonStyle");
            knavButton.Margin = new Thickness(0, 0, 0, 0);
            // Square corners and no border let the button show as a plain icon filling the column.
            knavButton.SetValue(Button.BorderRadiusProperty, 0);
            knavButton.BorderWidth = 0;
            knavButton.ImageSource = ImageSource.FromFile("knav_icon.png");
            knavButton.SetValue(RButton.ImagePaddingProperty, new Thickness(5));
            knavButton.Text = "";
            knavButton.BackgroundColor = (Color)GetStaticResource("ListViewBackgroundColor");
            knavButton.Clicked += btnKnavClicked;
            // The Tag takes the row's DtcEventNo, so the one shared handler btnKnavClicked can
            // tell which row was tapped.
            knavButton.SetBinding(RButton.TagProperty, "DtcEventNo");
            layout.Children.Add(knavButton);

            // 区切り線
            var separator = new BoxView();
            Grid.SetColumn(separator, 0);
            // It spans all five columns and is added last, so it is drawn over the other children;
            // InputTransparent lets taps reach the controls beneath.
            Grid.SetColumnSpan(separator, 5);
            separator.InputTransparent = true;
            separator.HeightRequest = 1;
            separator.BackgroundColor = (Color)GetStaticResource("ListViewCellSeparatorColor");
            // End alignment keeps the 1-unit line at the bottom edge of the row.
            separator.VerticalOptions = LayoutOptions.End;
            separator.HorizontalOptions = LayoutOptions.Fill;
            separator.Margin = new Thickness(0);
            layout.Children.Add(separator);

            var cell = new RViewCell();
            cell.View = layout;
            return cell;
        }

        /// <summary>
        /// リソースを画面、アプリの順で取得
        /// </summary>
        private object GetStaticResource(string key)
        {
            object value;
            // Page resources are checked first, so a page-level key overrides the same
            // application-level key.
            if (Resources != null && Resources.TryGetValue(key, out value))
            { return value; }
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
            { return value; }
            // An unknown key gives null: a cast of it to Style yields a null style, while a cast
            // to Color unboxes and throws NullReferenceException.
            return null;
        }

        #endregion // リストセル
    }
}
