/*
 * Loads the top screen's news, machine notices, documents and return-machine notices from a
 * service, sizes the notification badges, and sends button taps to other pages. LoadDataFromServer
 * replaces any earlier service instance and asks for data starting at index 1, or one past the
 * notices already held when paging. Its callback either appends notices or replaces every list and
 * badge count. LvNotices_LoadMoreEvent keeps paging while fewer notices are held than DtcCount,
 * and ShowNotificationNumber reads the stored counts whenever the top tab changes. Most button
 * handlers set GlobalData.CurrentFuction before showing a page as root, and the PDF handler also
 * logs an event parsed from the file name.
 */
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace CyvoBex.Pages
{
    /// <summary>
    /// トップ画面クラス。
    /// </summary>
    public partial class TopPage : PageBase
    {
        #region メソッド

        /// <summary>
        /// サーバーからデータを取得する。
        /// </summary>
        private void LoadDataFromServer(bool loadMore = false)
        {
            // Without a user number no request is made; the method only opens a report still
            // waiting from a push notification and returns.
            if (String.IsNullOrEmpty(GlobalData.CyvobexUserNumber))
            {
                if (!String.IsNullOrEmpty(GlobalData.Sw2Token) && GlobalData.openSw2ReportInputByPushNoti)
                {
                    App.OpenSw2ReportInputByPushNoti(GlobalData.sw2DocumentNo, GlobalData.sw2ReportType);
                    // Clearing the flag stops the same push-notification report from opening again
                    // on the next load.
                    GlobalData.openSw2ReportInputByPushNoti = false;
                }
                return;
            }

            // サービスが初期化済みならキャンセルしておく。
            if (this.svc != null)
            {
                // Cancels the earlier instance before it is replaced, so svc only ever refers to
                // the latest request.
                this.svc.Cancel();
            }

            // サービスのインスタンスを作成。
            this.svc = new Services.TopInfoService();

            Dictionary<string, string> parameter;
            if (loadMore)
            {
                // Paging starts one past the notices already held: with 20 notices the request
                // starts at 21.
                parameter = this.svc.BuildParameter(GlobalData.CyvobexUserNumber, this.Notices.Count + 1, (int)GlobalData.DeviceLanguage);
            }
            else
            {
                // A fresh load always starts at index 1.
                parameter = this.svc.BuildParameter(GlobalData.CyvobexUserNumber, 1, (int)GlobalData.DeviceLanguage);
            }

            this.svc.GetTopInfo(
                (sender, errorCode, Data) =>
                {
                    // Sw2AppUseError is handled like OK, so data is still shown. Any other code
                    // skips all list updates and only raises the property change below.
                    if (errorCode == Services.ErrorCode.OK || errorCode == Services.ErrorCode.Sw2AppUseError)
                    {
                        List<Models.Machine> lstDtc = (List<Models.Machine>)Data;

                        // DtcCount is the total that LvNotices_LoadMoreEvent compares with
                        // Notices.Count to decide whether to page further.
                        DtcCount = svc.DtcCount;

                        if (loadMore)
                        {
                            // Appending runs on the main thread because the list view is reloaded
                            // from here. A null or empty page adds nothing.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                if (lstDtc != null && lstDtc.Count > 0)
                                {
                                    foreach (var machine in lstDtc)
                                    {
                                        this.Notices.Add(machine);

                                        // The list view is reloaded after each added machine, not
                                        // once after the loop.
                                        ListViewController.ReloadData();
                                    }
                                }
                            });
                        }
                        else
                        {

                            // News is ordered newest first by NewsDate.
                            this.News = svc.lstNewsList.OrderByDescending(o => o.NewsDate).ToList();

                            // A full load builds new collections instead of clearing the old ones,
                            // so earlier pages are dropped.
                            this.Notices = new ObservableCollection<Object>(lstDtc);

                            this.DocumentData = new ObservableCollection<object>(svc.lstDocument);

                            returnMachineCount = svc.returnMachineCount;

                            this.ReturnMachineNoties = new ObservableCollection<Object>(svc.lstReturnMachineNotices);

                            DTCBadgeCnt = this.svc.dtcBadgeCount;
                            ReturnBadgeCnt = this.svc.returnMachineBadgeCount;
                            // The total is the sum of the two service counts.
                            // ShowNotificationNumber uses it for the main badge, for example 3 + 2
                            // = 5.
                            TotalBadgeCnt = this.svc.dtcBadgeCount + this.svc.returnMachineBadgeCount;

                        }

                        //プッシュ通知につけられたDSR情報をアプリに取込して確認、入力画面へ飛ぶ
                        if (!String.IsNullOrEmpty(GlobalData.Sw2Token) && GlobalData.openSw2ReportInputByPushNoti)
                        {
                            // A report waiting from a push notification opens only after a
                            // successful load, then the flag is cleared.
                            App.OpenSw2ReportInputByPushNoti(GlobalData.sw2DocumentNo, GlobalData.sw2ReportType);
                            GlobalData.openSw2ReportInputByPushNoti = false;
                        }
                        
                    }

                    //データ取得ボタン操作によりシステムセレクターの表示が変化する場合があるので
                    //常に新しい値を再セット＆再描画
                    OnPropertyChanged(nameof(SystemSelectorShowFlg));
                }
                ,
                parameter);

        }

        /// <summary>
        /// 通知数をバッジで表示する。
        /// </summary>
        private void ShowNotificationNumber()
        {
            //SW2だけ通知知の表示がある
            if (CurrentSystemType == SystemTypes.CyvoBex)
            {
                // The CyvoBex system hides all three badges, so only SW2 shows them.
                this.rFrameBadge.IsVisible = false;
                this.rFrameDtcBadge.IsVisible = false;
                this.rFrameReturnBadge.IsVisible = false;
                return;
            }

            if (TotalBadgeCnt > 0)
            {
                // The main badge is two thirds of the frame height. For a height of 60 the
                // diameter is 40, the corner radius is 20 (a circle) and the font is about 22.2.
                // The margin of top -26.7 and right -13.3 pushes the badge up and outward over the
                // frame's corner.
                var diameter = frameSeeNotifications.Height / 3d * 2d;
                rFrameBadge.WidthRequest = diameter;
                rFrameBadge.HeightRequest = diameter;
                rFrameBadge.CornerRadius = (float)(diameter / 2d);
                lblBadge.FontSize = diameter / 1.8;
                rFrameBadge.Margin = new Thickness(0, -(diameter * 2 / 3), -(diameter * 1 / 3), 0);
                // A count of three digits or more gets a smaller font: 40 / 2.2 ≈ 18.2 instead of
                // 22.2.
                if (TotalBadgeCnt > 99)
                {
                    lblBadge.FontSize = diameter / 2.2;
                }

                rFrameBadge.IsVisible = true;
            }
            else
            {
                rFrameBadge.IsVisible = false;
            }

            //お知らせのみの時はDTCバッジ 返却機番バッジ非表示
            if (this.CurrentTopMenuType == TopMenuType.seeNotifications)
            {
                // On the notifications tab only the main badge can show.
                this.rFrameDtcBadge.IsVisible = false;
                this.rFrameReturnBadge.IsVisible = false;
                return;
            }

            if (DTCBadgeCnt > 0 && ShowReturnMachine)
            {
                // The DTC badge is half the frame height plus 6. A height of 60 gives 36. Its
                // right margin of +12 is positive, unlike the main badge's negative one.
                var diameter = frameSeeNotifications.Height / 2d * 1d + 6d;
                rFrameDtcBadge.WidthRequest = diameter;
                rFrameDtcBadge.HeightRequest = diameter;
                rFrameDtcBadge.CornerRadius = (float)(diameter / 2d);
                lblDtcBadge.FontSize = diameter / 1.8;
                rFrameDtcBadge.Margin = new Thickness(0, -(diameter * 2 / 3), diameter * 1 / 3, 0);
                if (DTCBadgeCnt > 99)
                {
                    lblDtcBadge.FontSize = diameter / 2.2;
                }

                rFrameDtcBadge.IsVisible = true;
            }
            else
            {
                rFrameDtcBadge.IsVisible = false;
            }

            // The return-machine badge uses the same sizing as the DTC badge, and it also needs
            // ShowReturnMachine to be true.
            if (ReturnBadgeCnt > 0 && ShowReturnMachine)
            {
                var diameter = frameSeeNotifications.Height / 2d * 1d + 6d;
                rFrameReturnBadge.WidthRequest = diameter;
                rFrameReturnBadge.HeightRequest = diameter;
                rFrameReturnBadge.CornerRadius = (float)(diameter / 2d);
                lblReturnBadge.FontSize = diameter / 1.8;
                rFrameReturnBadge.Margin = new Thickness(0, -(diameter * 2 / 3), diameter * 1 / 3, 0);
                if (ReturnBadgeCnt > 99)
                {
                    lblReturnBadge.FontSize = diameter / 2.2;
                }

                rFrameReturnBadge.IsVisible = true;
            }
            else
            {
                rFrameReturnBadge.IsVisible = false;
            }

        }
        #endregion メソッド

        #region 機番リストスクロール時の動作
        /// <summary>
        /// 追加読込のデータがある場合は取得イベント処理
        /// </summary>
        private void LvNotices_LoadMoreEvent()
        {
            // Paging stops once every notice counted by the server is held. With DtcCount 0 this
            // returns at once.
            if (this.Notices.Count >= this.DtcCount)
                return;
            if (this.DtcCount > 0)
            {
                this.LoadDataFromServer(true);
            }
        }
        #endregion 機番リストスクロール時の動作

        #region ボタンのイベント処理
        /// <summary>
        /// ログオフボタン押下時
        /// </summary>
        private void btnLogoffClicked(object sender, EventArgs e)
        {
            //ログアウトイベントを送信
            CyvoBex.Commons.Firebase.LogEvent("logout", new Dictionary<string, string> { { "user_id", GlobalData.UserID } });

            // Clears the selected system and any URL-launch state so the login page starts without
            // them.
            GlobalData.SystemFlg = null;

            GlobalData.IsOpenViaURL = false;
            GlobalData.OpenUrl = null;

            MainPage.Shared.ShowAsRoot("LoginPage");
        }

        /// <summary>
        /// 機番検索ボタン押下時
        /// </summary>
        private void btnMachineSearchClicked(object sender, EventArgs e)
        {
            // CurrentFuction records which function the shown page is serving.
            GlobalData.CurrentFuction = GlobalData.Functions.Search;
            MainPage.Shared.ShowAsRoot("MachineSearch");
        }

        /// <summary>
        /// DTCボタン押下時
        /// </summary>
        private void btnDTCPageClicked(object sender, EventArgs e)
        {
            GlobalData.CurrentFuction = GlobalData.Functions.DTC;
            MainPage.Shared.ShowAsRoot("DTCPage");
        }

        /// <summary>
        /// 設定機能ボタン押下時
        /// </summary>
        private void btnSettingClicked(object sender, EventArgs e)
        {
            // This handler leaves CurrentFuction unchanged.
            MainPage.Shared.ShowAsRoot("SettingPage");
        }

        //受注報告ボタン押下時
        private void btnReportPageClicked(object sender, EventArgs e)
        {
            GlobalData.CurrentFuction = GlobalData.Functions.Report;
            MainPage.Shared.ShowAsRoot("ReportPage");
        }

        /// <summary>
        /// 定期整備ボタン押下時
        /// </summary>
        private void btnPeriodicSearchClicked(object sender, EventArgs e)
        {
            GlobalData.CurrentFuction = GlobalData.Functions.Periodic;
            MainPage.Shared.ShowAsRoot("PeriodicServicePage");
        }

        /// <summary>
        /// 返却機番ボタン押下時
        /// </summary>
        private void btnReturnMachineClicked(object sender, EventArgs e)
        {
            // Like the settings button, this leaves CurrentFuction unchanged.
            MainPage.Shared.ShowAsRoot("ReturnMachinePage");
        }

        /// <summary>
        /// アンケート回答をするボタン押下時
        /// </summary>
        private void btnInputQuestionClicked(object sender, EventArgs e)
        {
            GlobalData.CurrentFuction = GlobalData.Functions.SurveyInput;
            MainPage.Shared.ShowAsRoot("SurveyMachineSearchPage");
        }

        /// <summary>
        /// アンケート集計ボタン押下時
        /// </summary>
        private void btnSurveyStatisticsClicked(object sender, EventArgs e)
        {
            GlobalData.CurrentFuction = GlobalData.Functions.SurveySummary;
            MainPage.Shared.ShowAsRoot("SurveyStatisticsPage");
        }

        /// <summary>
        /// (SW2)作業報告入力ボタン押下時
        /// </summary>
        private void btnSw2ReportSearchPageClicked(object sender, EventArgs e)
        {
            GlobalData.CurrentFuction = GlobalData.Functions.ReportInput;

            MainPage.Shared.ShowAsRoot("Sw2ReportSearchPage");
        }

        /// <summary>
        /// (SW2)作業一覧ボタン押下時
        /// </summary>
        private void btnSw2WorkListClicked(object sender, EventArgs e)
        {
            GlobalData.CurrentFuction = GlobalData.Functions.WorkList;
            MainPage.Shared.ShowAsRoot("Sw2WorkListPage");
        }
        /// <summary>
        /// 稼働実績入力ボタン押下時
        /// </summary>
        private void btnConstructionClicked(object sender, EventArgs e)
        {
            GlobalData.CurrentFuction = GlobalData.Functions.Construction;
            MainPage.Shared.ShowAsRoot("ConstructionPage");
        }

        //返却機番リストTap時
        private void Handle_ReturnMachineRowSelectedEvent(object sender, object item)
        {
            // Uses Show, not ShowAsRoot, so the machine detail page gets the tapped item as its
            // argument.
            MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, item);
            // The selection is cleared after navigating, so the row does not stay selected.
            this.ListViewControllerReturnMachine.SelectedItem = null;
        }

        /// <summary>
        /// よくある質問リンクボタン押下時
        /// </summary>
        /// 
        private void btnFavoritesClicked(object sender, EventArgs e)
        {
            // The tap is logged before the page changes.
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "btnFavoritesClicked");
            MainPage.Shared.ShowAsRoot("FavoritesPage");
        }

        /// <summary>
        /// 機番リストTap時
        /// </summary>
        private void Handle_RowSelectedEvent(object sender, object item)
        {
            MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, item);
            // The notice list's selection is cleared after navigating, like in the return-machine
            // handler.
            this.lvNotices.SelectedItem = null;
        }

        private void TopScreen_TabMenuClicked(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "TopScreen_TabMenuClicked");

            // The button's Tag string tells which tab was pressed.
            var sendButton = sender as RButton;

            //機番検索、お知らせボタンが押下されたとき
            if (!string.IsNullOrEmpty(sendButton.Tag as string))
            {
                string tagName = sendButton.Tag as string;
                // The menu type must be set before ShowNotificationNumber, because the DTC and
                // return badges depend on it.
                if (tagName == "SearchMachine")
                {
                    this.CurrentTopMenuType = TopMenuType.searchMachine;
                    this.ShowNotificationNumber();
                }
                else if (tagName == "SeeNotification")
                {
                    this.CurrentTopMenuType = TopMenuType.seeNotifications;
                    this.ShowNotificationNumber();
                }

            }

        }

        //PDFダウンロードボタン押下時
        private async void btnPdfDocumentClickedAsync(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "btnPdfDocumentClicked");

            var sendButton = sender as RButton;
            // The button's Tag holds the PDF URL. With no button or no URL nothing happens.
            if (sendButton == null) return;

            var url = sendButton.Tag as string;
            if (string.IsNullOrEmpty(url)) return;

            //ビジー状態
            if (busy)
            {
                // While busy, a second tap is ignored.
                return;
            }

            //ビジー状態にする
            busy = true;

            //ボタンを非活性にして2度押し防止
            sendButton.IsEnabled = false;

            //アンドロイドの場合は権限を要求。
            var denied = Device.RuntimePlatform == "Android";
            // Only Android asks for storage permission. On other platforms denied stays false and
            // the PDF opens straight away.
            if (denied) denied = !(await CyvoBex.Commons.Utility.RequestPermissionStorageAsync());

            //権限が不足する場合は画面遷移を行わない
            if (denied)
            {
                //ボタンを活性に戻す
                sendButton.IsEnabled = true;

                //ビジー解除
                busy = false;
                return;
            }

            //ボタンを活性に戻す
            sendButton.IsEnabled = true;

            //ビジー解除
            busy = false;

            // The PDF opens after the busy state and the button are reset, and the analytics event
            // is sent afterwards.
            CyvoBex.Commons.PDFUtils.OpenPDFUrl(url);

            // Any failure while parsing or logging is caught and ignored, so the analytics event
            // can never disturb the PDF opening.
            try
            {
                var modelDtcCode = "";

                //URLから機種_機番を抜き出す
                //ファイル名のみ抜き出す（.pdf＿までなので末尾も削除）
                foreach (Match match in Regex.Matches(url, @"([^/]+)\.pdf"))
                {
                    modelDtcCode = match.Value;
                }

                if (!string.IsNullOrEmpty(modelDtcCode))
                {
                    //pdfダウンロードイベントを送信
                    string[] strArray = modelDtcCode.Replace(".pdf", "").Split('_');

                    // At least two underscore-separated parts are needed. For the example the
                    // parts are AB12, P0100 and ja, and only the first two are logged:
                    // "AB12_P0100".
                    if (strArray.Length > 1)
                    {
                        CyvoBex.Commons.Firebase.LogEvent("pdf_download", new Dictionary<string, string>
                        {
                            { "user_id", string.IsNullOrEmpty(GlobalData.UserID) ? "" : GlobalData.UserID},
                            { "model_dtc_code", $"{strArray[0]}_{strArray[1]}"}
                        });
                    }

                }
            }
            catch
            {
                //処理なし
            }

        }

        //システムセレクターのボタン押下時
        private void SystemSelectorClicked(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "SystemSelectorClicked");

            var sendButton = sender as RButton;

            // The Tag tells which system was chosen. The CurrentSystemType assignment decides
            // which badges ShowNotificationNumber shows.
            if (!string.IsNullOrEmpty(sendButton.Tag as string))
            {
                string tagName = sendButton.Tag as string;
                // Tags other than "sw2" and "cyvobex" leave the current system unchanged.
                if (tagName == "sw2")
                {
                    CurrentSystemType = SystemTypes.SW2;
                }
                else if (tagName == "cyvobex")
                {
                    CurrentSystemType = SystemTypes.CyvoBex;
                }

            }
        }

        #endregion ボタンのイベント処理

    }
}
