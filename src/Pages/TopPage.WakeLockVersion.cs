/*
 * Builds the top page: the constructor fills a two-row menu list, binds it to the ListView and
 * hooks a sync timer. Appearing fetches notices and keeps the screen awake, and disappearing
 * switches that setting off again, so the two act as a pair. LoadData clears and rebuilds the
 * shared m_MenuList on each call. LoadReturnMachineCell builds a four-column data-bound row whose
 * styles and converter come from FindStaticResource, which checks page resources first and
 * application resources second.
 */
using Lan = Zenvilix.Libs.Commons.Resources;
using Zenvilix.Libs.Controllers;
using ZXing;
using ZXing.Net.Mobile.Forms;
using System;
using System.Net.Http;
using Zenvilix.Libs.Commons;
using Plugin.PushNotification;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CyvoBex.Pages
{
    public partial class TopPage : PageBase
    {
        public TopPage()
        {
            this.Title = GetPageTitleForgovernance(Lan.AppResources.Top_PageTitle_Top);
            // The title is set first, and LoadData runs after InitializeComponent because LoadData
            // looks up the ListView1 element that the XAML creates.
            InitializeComponent();

            this.LoadData(false);
            // The handler is subscribed once per page instance; each tick then runs the file sync
            // pair in _SyncTimer_Tick.
            m_SyncFileTimer.Tick += _SyncTimer_Tick;
            RDebug.ConsoleWriteLine(RDebug.RDebuglog.methodAccess, this.GetType().FullName, "コンストラクタ", "2", "コンストラクタ終了");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            GetNoticeMessagesFromAPI();
            // Paired with KeepScreenOn(false) in OnDisappearing, so the screen is kept awake only
            // while this page is shown.
            WakeLock.Instance.KeepScreenOn(true); // スリープしないように
        }


        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            WakeLock.Instance.KeepScreenOn(false);  // スリープ設定を解除
        }

        private void LoadData(bool isRefresh)
        {
            LoadProg();
            // Clearing first keeps the list at exactly two rows however often LoadData is called.
            m_MenuList.Clear();
            ListView listView1 = this.FindByName<ListView>("ListView1");

            //１行目は日付と会社名
            Form1Line form1Line = new Form1Line();
            form1Line.BgrColor = Color.White;
            m_MenuList.Add(form1Line);

            //２行目はメニューリスト
            form1Line = new Form1Line();
            form1Line.BgrColor = Color.White;
            // Only the second row carries the refresh flag; the constructor passes false, so the
            // first load leaves it false.
            form1Line.IsTopPageViewSet = isRefresh;
            m_MenuList.Add(form1Line);
            // The source is assigned only after both rows are in the list.
            listView1.ItemsSource = m_MenuList;
            LoadFin();
            RDebug.ConsoleWriteLine(RDebug.RDebuglog.methodAccess, this.GetType().FullName, "LoadData", "1", "データ読込み後");
        }

        private void _SyncTimer_Tick(TimeSpan arg)
        {
            // Operator files are synced first and the data file check runs second, in that order
            // on every tick.
            m_Core.SyncOperatorFile(false);
            m_Core.RsyncDataFiledbCheck();
        }

        /// <summary>
        /// 返却機器一覧の行（アイコン・シリアル番号・返却日・会社名）を生成する
        /// </summary>
        private object LoadReturnMachineCell()
        {
            Grid grid = new Grid();
            grid.Style = (Style)FindStaticResource("ListViewCellLayoutStyle");
            // Column 0 is a fixed 30 units and the other three share the rest by star weights 0.3,
            // 0.3 and 0.4, so a 330-unit row leaves 300 units that split into 90, 90 and 120.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(30) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.3, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.4, GridUnitType.Star) });

            // The mark label and the icon share column 0; the label is added first, so the icon is
            // layered over it and the label supplies the bound background colour behind it.
            RLabel markLabel = new RLabel();
            Grid.SetColumn(markLabel, 0);
            markLabel.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            markLabel.Style = (Style)FindStaticResource("TopListLabelCellStyle");
            markLabel.SetBinding(Label.FontAttributesProperty, "attribute");
            grid.Children.Add(markLabel);

            RImage iconImage = new RImage();
            Grid.SetColumn(iconImage, 0);
            iconImage.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            iconImage.HorizontalOptions = LayoutOptions.Center;
            iconImage.VerticalOptions = LayoutOptions.Center;
            iconImage.Margin = new Thickness(4);
            iconImage.SetBinding(Image.SourceProperty, "ReturnMachineIconPath");
            grid.Children.Add(iconImage);

            RLabel serialLabel = new RLabel();
            Grid.SetColumn(serialLabel, 1);
            serialLabel.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            serialLabel.Style = (Style)FindStaticResource("TopListLabelCellStyle");
            serialLabel.SetBinding(Label.FontAttributesProperty, "attribute");
            serialLabel.SetBinding(Label.TextProperty, "DisplaySerialNumber");
            // The label shows DisplaySerialNumber but carries the raw SerialNumber in its Tag, so
            // code that reads the Tag gets the underlying value rather than the displayed text.
            serialLabel.SetBinding(RLabel.TagProperty, "SerialNumber");
            serialLabel.HorizontalTextAlignment = TextAlignment.Start;
            grid.Children.Add(serialLabel);

            RLabel returnDateLabel = new RLabel();
            Grid.SetColumn(returnDateLabel, 2);
            returnDateLabel.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            returnDateLabel.Style = (Style)FindStaticResource("TopListLabelCellStyle");
            returnDateLabel.SetBinding(Label.FontAttributesProperty, "attribute");
            // Dates pass through FormatDatetimeConvertor, which formats only DateTime values and
            // shows an empty string for anything else; it formats with its own resource string and
            // does not read the parameter passed here.
            returnDateLabel.SetBinding(Label.TextProperty, new Binding("ReturnDate", BindingMode.OneWay,
                (IValueConverter)FindStaticResource("FormatDatetimeConvertor"), Lan.AppResources.Top_Notice_DateFormat));
            returnDateLabel.HorizontalTextAlignment = TextAlignment.Center;
            grid.Children.Add(returnDateLabel);

            RLabel companyLabel = new RLabel();
            Grid.SetColumn(companyLabel, 3);
            companyLabel.SetBinding(VisualElement.BackgroundColorProperty, "BgrColor");
            companyLabel.Style = (Style)FindStaticResource("TopListLabelCellStyle");
            companyLabel.SetBinding(Label.FontAttributesProperty, "attribute");
            companyLabel.SetBinding(Label.TextProperty, "CompanyName");
            companyLabel.HorizontalTextAlignment = TextAlignment.Start;
            grid.Children.Add(companyLabel);

            //行の区切り線
            BoxView separator = new BoxView();
            // Spanning all four columns and aligned to the bottom, this 1-unit line draws a
            // full-width rule under each row, and InputTransparent lets taps fall through to the
            // row beneath it.
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 4);
            separator.InputTransparent = true;
            separator.HeightRequest = 1;
            separator.BackgroundColor = (Color)FindStaticResource("ListViewCellSeparatorColor");
            separator.VerticalOptions = LayoutOptions.End;
            separator.HorizontalOptions = LayoutOptions.Fill;
            separator.Margin = new Thickness(0);
            grid.Children.Add(separator);

            RViewCell cell = new RViewCell();
            cell.View = grid;
            return cell;
        }

        private object FindStaticResource(string key)
        {
            // Page resources take priority; a null Resources dictionary or a missing key falls
            // back to the application-wide dictionary.
            if (this.Resources != null && this.Resources.TryGetValue(key, out object value))
            {
                return value;
            }
            return Application.Current.Resources[key];
        }
    }
}
