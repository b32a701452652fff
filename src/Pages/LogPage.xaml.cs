/*
 * Loads the error and operation logs on a background task, trims each to its most recent part, and
 * exposes the results as bindable properties. The page can also send those texts to a log service
 * after the user confirms. OnLoadData reads and trims both logs, then assigns them on the main
 * thread. btnSendLogClicked sends whatever errLogMsg and operLogMsg hold when the user confirms,
 * so the sent text is the trimmed text and not the full log files. The log_svc field is shared
 * across clicks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Essentials;
using CyvoBex.Services;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Zenvilix.Libs;
using Zenvilix.Libs.Controllers;
using static CyvoBex.Pages.UC.TopBar;
using CyvoBex.Commons;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using System.Text.RegularExpressions;

namespace CyvoBex.Pages
{
    public partial class LogPage : PageBase
    {

        /// <summary>
        /// Holds the most recent send request. The next confirmed send cancels it before replacing
        /// it, so only that newest service instance is kept here.
        /// </summary>
        private AppLogListService log_svc = null;

        public bool showLog
        {
            get
            {
                // The CyvoBex system uses DisplayLog. Every other system uses Sw2AppLogFlg.
                return (GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex) ? GlobalData.DisplayLog : GlobalData.Sw2AppLogFlg;
            }
        }

        string _errLogmsg;
        public string errLogMsg
        {
            get => _errLogmsg;
            set
            {
                _errLogmsg = value;
                // The page is its own BindingContext, so raising the change here is what makes the
                // bound view refresh the displayed log text.
                OnPropertyChanged("errLogMsg");
            }
        }
        string _operLogMsg;
        public string operLogMsg
        {
            get => _operLogMsg;
            set
            {
                _operLogMsg = value;
                OnPropertyChanged("operLogMsg");
            }
        }
        public LogPage()
        {
            // Bindings declared in the XAML resolve against this page's own properties, such as
            // errLogMsg, operLogMsg and showLog.
            BindingContext = this;
            SupportDeviceOrientation = DeviceOrientation.All;
            InitializeComponent();
        }

        public override void OnLoadData()
        {
            base.OnLoadData();
            this.bottomBar.ResetButtons();
            Task.Factory.StartNew(() =>
            {
                // This runs on a background task. The logs are loaded and trimmed here, and the
                // properties are assigned on the UI thread so PropertyChanged is raised there.
                string errLog = Commons.Log.LoadErrorLog();
                // Only non-empty logs are trimmed. A null or empty result is assigned to the
                // property as it is.
                if (!string.IsNullOrEmpty(errLog))
                {
                    errLog = getLatestErrorLog(errLog);
                }

                string operLog = Commons.Log.LoadOperationLog();
                if (!string.IsNullOrEmpty(operLog))
                {
                    operLog = getLastestOperationLog(operLog);
                }
                Device.BeginInvokeOnMainThread(() =>
                {
                    errLogMsg = errLog;
                    operLogMsg = operLog;
                });
                return Task.CompletedTask;
            });
        }

        void btnSendLogClicked(object sender, EventArgs e)
        {
            Commons.Log.WriteAction(Commons.Log.ActionName.Method, "btnSendLogClicked");

            MessageBox.Show("", AppResources.Log_send,
                            MessageBox.ButtonType.OkCancel,
                            (instance, result) =>
                            {
                                if (result == MessageBox.MessageResult.Ok)
                                {
                                    if (log_svc != null)
                                    {
                                        // Cancels any earlier send before a new one starts.
                                        log_svc.Cancel();
                                    }

                                    log_svc = new AppLogListService { };
                                    log_svc.sendLog(
                                        (senderSrv, errorCode, returnObject) =>
                                        {
                                            // The completion message appears only when the call
                                            // returns OK with a non-null object. Any other outcome
                                            // shows nothing.
                                            if (errorCode == ErrorCode.OK && returnObject != null)
                                            {
                                                // メッセージ：オペレーターログとエラーログの送信が完了しました。
                                                MessageBox.Show("", AppResources.Log_complete,
                                                                MessageBox.ButtonType.OK,
                                                                null, null, null, null, null,
                                                                MessageBox.MessageTypes.QuestionDialog);
                                            }
                                        }, log_svc.BuildParameters(operLogMsg, errLogMsg));
                                }
                                // Runs for both Ok and Cancel. It runs right after the send
                                // starts, without waiting for the send callback.
                                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                            }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
        }

        public string getLastestOperationLog(string log)
        {
            //↑出力したログから一行ずつ取り出す
            List<string> list_log = new List<string>(log.Split(new string[] { Environment.NewLine }, StringSplitOptions.None));
            string lastestlog = "";
            //ログの末尾から100件までを繰り返す
            for (int i = (list_log.Count> 100) ? list_log.Count - 101 : 0; i < list_log.Count; i++)
            {
                // If the log has more than 100 lines, the loop starts at Count - 101, so it keeps
                // 101 lines. For example, 250 lines gives i from 149 to 249. A log ending in a
                // newline splits into a trailing empty element, and that element counts among the
                // lines kept.
                lastestlog += list_log[i] + Environment.NewLine;
            }
            return lastestlog;
        }

        public string getLatestErrorLog(string log)
        {
            //↑出力したログから一行ずつ取り出す
            List<string> list_log = new List<string>(log.Split(new string[] { Environment.NewLine }, StringSplitOptions.None));
            string lastestlog = "";
            //最新エラーログ表示開始行番号
            int startNo = 0;
            //検索した「エラー」カウント数
            int cntErr = 0;
            // Error文字列の正規表現文
            Regex r = new Regex(@"^\[\d{1,2}/\d{1,2}/\d{4,4}\s\d{1,2}:\d{1,2}:\d{1,2}\s*\w{0,2}\]\s*\[Error\].*", RegexOptions.IgnoreCase);
            //後ろから前に検索して、最終行からログの最初の行まで
            for (int i = list_log.Count - 1; i >= 0; i--)
            {
                // 「エラー」がある時、
                if (r.IsMatch(list_log[i]))
                {
                    // Counts only header lines in the form "[d/m/yyyy h:m:s AM] [Error]", matched
                    // case-insensitively. Lines that don't match, such as stack trace lines, are
                    // not counted but are still kept in the output.
                    cntErr++;
                }
                //エラーが１０件発生したら、その行を開始行
                if (cntErr >= 10)
                {
                    // The tenth matching header, found scanning back from the end, becomes the
                    // first output line. If there are fewer than ten matches, startNo stays 0 and
                    // the whole log is returned.
                    startNo = i;
                    break;
                }
            }
            //開始行から最終行までを表示する
            for (int i = startNo; i < list_log.Count; i++)
            {
                lastestlog += list_log[i] + Environment.NewLine;
            }
            return lastestlog;
        }
    }
}
