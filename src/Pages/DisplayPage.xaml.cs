/*
 * Lets the user edit the search mode, customer-name priority, range search distance and
 * input-assist flag, with the page bound to itself. The constructor seeds each property from
 * GlobalData before InitializeComponent, so bindings start from the stored settings. IsDataChange
 * compares the page values with GlobalData, and most setters raise its change notification so the
 * UI re-reads it. Saving asks for confirmation and then sends the values through
 * DisplayUpdateService. GlobalData is overwritten only when the service answers OK with data,
 * after which IsDataChange is re-raised.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using CyvoBex.Pages.UC;
using CyvoBex.Services;
using CyvoBex.Commons;
using CyvoBex.Resources;

namespace CyvoBex.Pages
{
    // [UB]画面:画面表示設定(ООО-SUB-ST-009)
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisplayPage : PageBase
    {

        /// <summary>
        /// Holds the latest update request. Each save replaces it and first cancels the previous
        /// one, so only one request is in flight from this page.
        /// </summary>
        DisplayUpdateService svc;

        private string _SelectedSearchSetting;
        private bool _CustomerNamePriorityChecked;
        private bool _AutoSearchFlgChecked;
        private string _rangeSearchDistance;

        /// <summary>
        /// 選択検索設定データ
        /// </summary>
        public string SelectedSearchSetting
        {
            get { return _SelectedSearchSetting; }
            set
            {
                _SelectedSearchSetting = value;
                OnPropertyChanged("SelectedSearchSetting");
                OnPropertyChanged("IsDataChange");
            }
        }

        /// <summary>
        /// 選択お客様名優先データ
        /// </summary>
        public bool CustomerNamePriorityChecked
        {
            get { return _CustomerNamePriorityChecked; }
            set
            {
                _CustomerNamePriorityChecked = value;
                OnPropertyChanged("CustomerNamePriorityChecked");
                OnPropertyChanged("IsDataChange");
            }
        }

        /// <summary>
        /// 入力補助フラグ
        /// </summary>
        public bool AutoSearchFlgChecked
        {
            get { return _AutoSearchFlgChecked; }
            set
            {
                _AutoSearchFlgChecked = value;
                // Unlike the other setters, this one does not raise IsDataChange, because
                // IsDataChange does not compare this flag. Toggling it alone therefore never marks
                // the page as changed.
                OnPropertyChanged("AutoSearchFlgChecked");
            }
        }
        /// <summary>
        /// 選択画面表示設定データ変更かどうか
        /// </summary>
        public bool IsDataChange
        {
            get
            {
                // True when any of the three compared values differs from GlobalData. For example,
                // if the search setting and priority match but the distance was edited, the second
                // test makes the result true.
                if (!this.SelectedSearchSetting.Equals(GlobalData.SearchSetting.ToString())
                    || !this.RangeSearchDistance.Equals(GlobalData.DefaultRangeSearchingDistance)
                    || this.CustomerNamePriorityChecked != GlobalData.CustomerNamePrioritySetting)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// 距離検索指定のデータ
        /// </summary>
        public string RangeSearchDistance
        {
            get { return _rangeSearchDistance; }
            set
            {
                _rangeSearchDistance = value;
                OnPropertyChanged("RangeSearchDistance");
                OnPropertyChanged("IsDataChange");
            }
        }

        /// <summary>
        /// 画面表示設定画面構造器
        /// </summary>
        public DisplayPage()
        {
            // バインド設定
            this.BindingContext = this;

            // デバイスの方向設定
            this.SupportDeviceOrientation = DeviceOrientation.All;

            // 選択データ初期化
            this.SelectedSearchSetting = GlobalData.SearchSetting.ToString();
            this.CustomerNamePriorityChecked = GlobalData.CustomerNamePrioritySetting;
            this.RangeSearchDistance = GlobalData.DefaultRangeSearchingDistance;
            this.AutoSearchFlgChecked = GlobalData.AutoSearchFlg;
            // The properties are assigned before the XAML controls are built, so the controls pick
            // up the stored settings when their bindings attach.
            InitializeComponent();
        }

        /// <summary>
        /// Load Data of UC
        /// </summary>        
        /// <returns>None</returns>
        public override void OnLoadData()
        {
            base.OnLoadData();

            // Reset Buttons
            bottomBar.ResetButtons();
        }

        /// <summary>
        /// 保存ボタンハンドル
        /// </summary>
        /// <param name="sender">送信者</param>
        /// <param name="e">受信者</param>
        public void onSaveClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Save Settings");

            MessageBox.Show(
                "",
                AppResources.Save_SettingsMessage,
                MessageBox.ButtonType.OkCancel,
                (MessageBox instance, MessageBox.MessageResult result) =>
                {
                    // The dialog is closed for both OK and Cancel. The save is started only after
                    // the dialog has closed, and only for OK.
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);

                    if (result == MessageBox.MessageResult.OK)
                    {
                        SaveDataToServer();
                    }
                },
                null, null, null, null,
                MessageBox.MessageTypes.QuestionDialog
            );
        }

        /// <summary>
        /// 変更データをサーバに保持
        /// </summary>
        private void SaveDataToServer()
        {
            string displayOrder;
            // The server order code is "0" for ManufacturerSN and "2" for any other search
            // setting.
            if (this.SelectedSearchSetting.Equals(GlobalData.SearchSettings.ManufacturerSN.ToString()))
            {
                displayOrder = "0";
            }
            else
            {
                displayOrder = "2";
            }

            // Cancel any running service request
            if (svc != null)
            {
                // Cancels the earlier request so its callback cannot apply stale settings after a
                // newer save.
                svc.Cancel();
            }

            svc = new DisplayUpdateService();
            // The request parameters are built from the page values at the moment of sending, with
            // the input-assist flag as "1" or "0". The callback reads the page properties again
            // when the response arrives.
            svc.updateDisplay(
                (ServiceBase sender, ErrorCode errorCode, object data) =>
                {
                    // select search setting when service ok
                    if (errorCode == ErrorCode.OK && data != null)
                    {
                        // The completion message is shown before GlobalData is updated. Nothing
                        // here runs on an error code or null data.
                        MessageBox.Show(
                            "",
                            AppResources.UpdateComplete,
                            MessageBox.ButtonType.OK,
                            null, null, null, null, null,
                            MessageBox.MessageTypes.QuestionDialog);
                        // Any setting other than ManufacturerSN is stored as CustomerManagementNo,
                        // matching the "0"/"2" mapping used when sending.
                        if (this.SelectedSearchSetting.Equals(GlobalData.SearchSettings.ManufacturerSN.ToString()))
                        {
                            GlobalData.SearchSetting = GlobalData.SearchSettings.ManufacturerSN;
                        }
                        else
                        {
                            GlobalData.SearchSetting = GlobalData.SearchSettings.CustomerManagementNo;
                        }

                        // お客様名優先
                        GlobalData.CustomerNamePrioritySetting = this.CustomerNamePriorityChecked;
                        // 距離
                        GlobalData.DefaultRangeSearchingDistance = this.RangeSearchDistance;
                        // 入力補助
                        GlobalData.AutoSearchFlg = this.AutoSearchFlgChecked;
                        // GlobalData now holds the page values, so IsDataChange normally evaluates
                        // to false until the user edits again.
                        OnPropertyChanged("IsDataChange");
                    }
                },
                this.svc.BuildParameters(displayOrder, this.CustomerNamePriorityChecked, this.RangeSearchDistance, (this.AutoSearchFlgChecked ? "1" : "0"))
            );
        }
    }
}
