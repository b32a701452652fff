/*
 * Loads a device's report menu from the cloud and opens the matching input screen when a menu
 * entry is tapped. OnLoadData takes the Sw2MachineModel passed in as InputParameter, then
 * loadDataFromServer starts a ReportMenuListService request. On success, the same list is stored
 * in sw2ReportMenus for lookups and wrapped in DataList for display. btnReportClicked finds the
 * tapped entry in that list, stops at blocked entries, and otherwise navigates on the main thread.
 * The page is its own BindingContext, so property setters raise change notifications to refresh
 * the view.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;               // https://docs.microsoft.com/ja-jp/xamarin/xaml/xaml-basics/xaml-extensions
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    public partial class Sw2ReportInputMenuPage : PageBase
    {
        #region プロパティ.装置詳細

        // 画面表示コントロール.装置詳細
        private Sw2MachineModel _machine;
        public Sw2MachineModel machine
        {
            get{ return _machine; }
            set
            {
                _machine = value;
                // Because the page binds to itself, this notification is what makes controls bound
                // to machine redraw.
                OnPropertyChanged("machine");
            }
        }

        #endregion 装置詳細

        #region データロード

        /// <summary>
        /// Kept as a field so a later load can cancel the request still running.
        /// </summary>
        ReportMenuListService svc;

        public override void OnLoadData()
        {
            base.OnLoadData();
            // With no parameter, machine keeps its previous value, and the request below still
            // reads machineId and machineNumber from it.
            if (InputParameter != null)
            {
                // 入力(パラメータ)は、最新版保守一覧(Sw2MachineModel)
                machine = (Sw2MachineModel)InputParameter;
            }
            //
            // クラウドから最新版保守項目一覧の取得
            //
            loadDataFromServer();
        }

        // 画面表示コントロール.DataList
        ObservableCollection<object> _DataList;
        public ObservableCollection<object> DataList
        {
            get { return _DataList; }
            set
            {
                _DataList = value;
                OnPropertyChanged("DataList");
            }
        }

        // クラウドに最新版保守項目一覧を問い合わせ
        void loadDataFromServer()
        {
            // サービスをキャンセル
            if (svc != null)
            {
                // Cancelling first keeps a slower, older reply from replacing the list produced by
                // a newer load.
                svc.Cancel();
            }

            // サービス実行
            svc = new ReportMenuListService();
            svc.GetResult((sender, errorCode, returnObject) =>
            {
                // On an error code or a null result nothing is assigned, so the list already shown
                // stays in place.
                if (errorCode == ErrorCode.OK && returnObject != null)
                {
                    // The list used for tap lookups and the one displayed come from the same
                    // reply, so both describe the same entries.
                    sw2ReportMenus = returnObject as List<Sw2ReportMenuModel>;
                    DataList = new ObservableCollection<object>(sw2ReportMenus);
                }
            }, svc.BuildParameters(GlobalData.UserID, (int)GlobalData.DeviceLanguage,
                machine.machineId, machine.machineNumber, GlobalData.Sw2Token));
        }

        /// <summary>
        /// Stays null until the first successful reply, and is read by btnReportClicked.
        /// </summary>
        List<Sw2ReportMenuModel> sw2ReportMenus;
        #endregion データロード

        #region コンストラクタ

        /// <summary>
        /// 初期化（コンストラクタ）
        /// </summary>
        public Sw2ReportInputMenuPage()
        {
            PlatformCulture.SetAppLocateBySw2(false);
            // BindingContext is set before InitializeComponent, so bindings declared in XAML
            // resolve against this page's properties.
            this.BindingContext = this;
            InitializeComponent();
        }
        #endregion

        #region イベント処理

        /// <summary>
        /// 装置詳細画面オープン
        /// </summary>
        void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            if (machine != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("Sw2MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, machine);
                });
            }
        }

        /// <summary>
        /// 「報告書入力」ボタンクリック
        /// </summary>
        void btnReportClicked(object sender, EventArgs e)
        {
            // Taps from any other sender type are ignored.
            Zenvilix.Libs.Controllers.RLabel label = sender as Zenvilix.Libs.Controllers.RLabel;
            if (label != null)
            {
                string type = label.Tag.ToString();
                // Matching on both the displayed name and the Tag keeps two entries that share a
                // name but differ in type apart; the first match wins.
                Sw2ReportMenuModel rp = sw2ReportMenus.FirstOrDefault(o => o.reportName.Equals(label.Text) && o.reportType.Equals(type));
                if (rp == null)
                {
                    //対象がない
                    return;
                }
                // A blocked entry shows the message and opens no screen.
                if (rp.blockFlg)
                {
                    //対象が起動不可
                    MessageBox.Show(""
                        ,AppResources.Sw2_Report_Input_Block_Error_Msg
                        ,MessageBox.ButtonType.OK
                        ,null
                        ,null
                        ,null 
                        ,null 
                        ,null
                        ,MessageBox.MessageTypes.QuestionDialog);
                    return;
                }

                // This parameter is built for every tapped entry but is only passed on in the
                // final branch.
                Sw2RegisterReportInputParam inputParam = new Sw2RegisterReportInputParam()
                {
                    MachineID = machine.machineId,           // 機械id;
                    ScmMachineNumber = machine.scmMachineNumber, // SCM機番
                    MachineNumber = machine.machineNumber,       // 機番
                    ReportType = rp.reportType,                  // メッセージタイプ
                    ReportName = rp.reportName,                  // 画面名
                    CampaignFlg = rp.campaignFlg,                // キャンペーン対象フラグ
                    DefCd = rp.defCd,                            // 指定コード
                    systemTargetFlg = 0, // //システム対象外.
                };

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Type "100" goes to the survey screens and is passed machine, not inputParam.
                    if (type.Equals("100"))
                    {
                        // An existing result id means the survey was already answered, so the ids
                        // are copied onto the shared machine object before AnketoInputPage opens
                        // with it.
                        if (rp.surveyResultId.HasValue)
                        {
                            //報告書入力の場合回答状況画面が設計上ないため、対策として
                            //回答済みの場合は回答状況用のパラメータを空で作成し画面を起動する。
                            //回答がされていない場合はアンケート選択画面に遷移
                            machine.SurveyId = rp.surveyId;
                            machine.SurveyResultId = rp.surveyResultId;
                            machine.SurveyName = rp.SurveyName;
                            MainPage.Shared.Show("AnketoInputPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
                        }
                        else
                        {
                            // With no result yet, the survey selection page opens instead.
                            MainPage.Shared.Show("SurveyPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
                        }
                    }
                    else
                    {
                        // Every other report type opens the generic input page with the parameter
                        // built above.
                        MainPage.Shared.Show("Sw2ReportInputPage", MainPage.AnimationType.FaceInFaceOut, true, inputParam);
                    }
                });
            }
        }

        #endregion イベント処理
    }
}
