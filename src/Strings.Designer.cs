namespace CyvoBex {
    /// <summary>
    ///   指定された型付きのリソース クラス。文字列のルックアップなどを実行できます。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager のインスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("CyvoBex.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   既定の CurrentUICulture プロパティをオーバーライドし、このリソース クラスを使用して
        ///   すべてのリソース ルックアップを検索します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   &quot;いいえ&quot; を検索します。
        /// </summary>
        public static string AlertNo {
            get {
                return ResourceManager.GetString("AlertNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;はい&quot; を検索します。
        /// </summary>
        public static string AlertYes {
            get {
                return ResourceManager.GetString("AlertYes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;ファイルダウンロード&quot; を検索します。
        /// </summary>
        public static string AnalizeDownload {
            get {
                return ResourceManager.GetString("AnalizeDownload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;ファイルダウンロード中...&quot; を検索します。
        /// </summary>
        public static string AnalizeDownloadProgress {
            get {
                return ResourceManager.GetString("AnalizeDownloadProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アップロード&quot; を検索します。
        /// </summary>
        public static string AnalizeUpload {
            get {
                return ResourceManager.GetString("AnalizeUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アップロード中...&quot; を検索します。
        /// </summary>
        public static string AnalizeUploadProgress {
            get {
                return ResourceManager.GetString("AnalizeUploadProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;使用していないファイルを完全削除しました。&quot; を検索します。
        /// </summary>
        public static string CompleteDeleteNotUseFile {
            get {
                return ResourceManager.GetString("CompleteDeleteNotUseFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;PICOにクラウド保存されている動画や画像を完全削除しました。&quot; を検索します。
        /// </summary>
        public static string CompleteDeletePICOContent {
            get {
                return ResourceManager.GetString("CompleteDeletePICOContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;登録完了しました。&quot; を検索します。
        /// </summary>
        public static string CompleteRegisterMessage {
            get {
                return ResourceManager.GetString("CompleteRegisterMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;解析依頼が完了しました。
        ///解析完了後はRe:detクラウド上に保存されます。　
        ///解析結果のダウンロードは、Re:admeiからも可能です。&quot; を検索します。
        /// </summary>
        public static string CompleteRequestAnalyzeMessage {
            get {
                return ResourceManager.GetString("CompleteRequestAnalyzeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;QRコードの登録を完了しました。&quot; を検索します。
        /// </summary>
        public static string CompleteRequestQrCodePairingMessage {
            get {
                return ResourceManager.GetString("CompleteRequestQrCodePairingMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;工事名 &quot; を検索します。
        /// </summary>
        public static string ConstructionTitle {
            get {
                return ResourceManager.GetString("ConstructionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;登録失敗しました。ネットワークを確認してください。&quot; を検索します。
        /// </summary>
        public static string CouldnotSubmit {
            get {
                return ResourceManager.GetString("CouldnotSubmit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;接続出来ませんでした。再度、QRコードの読み取りを実施して下さい。&quot; を検索します。
        /// </summary>
        public static string CouldnotSubmitQrCode {
            get {
                return ResourceManager.GetString("CouldnotSubmitQrCode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;キャンセル&quot; を検索します。
        /// </summary>
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;削除&quot; を検索します。
        /// </summary>
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;PICO内にないファイルを完全削除します。よろしいですか?&quot; を検索します。
        /// </summary>
        public static string DeleteNotUseFile {
            get {
                return ResourceManager.GetString("DeleteNotUseFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;PICO内の動画および写真をすべて削除し、以下のフォルダにある動画と写真を移動します。よろしいですか?&quot; を検索します。
        /// </summary>
        public static string DeletePICOContent {
            get {
                return ResourceManager.GetString("DeletePICOContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;削除または上書きしようとしている転圧回数ファイルを使用している工事が存在しています。削除または上書きしてもよろしいですか? &quot; を検索します。
        /// </summary>
        public static string DeleteTamperingFileAlert {
            get {
                return ResourceManager.GetString("DeleteTamperingFileAlert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;&quot; を検索します。
        /// </summary>
        public static string DownloadAnalyzeSucmit {
            get {
                return ResourceManager.GetString("DownloadAnalyzeSucmit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;ダウンロード成功しました。
        ///ダウンロード完了後は、QR解析アプリのRe:admeiでCSVの取り込みが可能です。&quot; を検索します。
        /// </summary>
        public static string DownloadSucmit {
            get {
                return ResourceManager.GetString("DownloadSucmit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;ダウンロード中...&quot; を検索します。
        /// </summary>
        public static string DownloadWait {
            get {
                return ResourceManager.GetString("DownloadWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;完成検査依頼します。よろしいですか？&quot; を検索します。
        /// </summary>
        public static string FinalRequestMessage {
            get {
                return ResourceManager.GetString("FinalRequestMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;工事名&quot; を検索します。
        /// </summary>
        public static string FormTitle {
            get {
                return ResourceManager.GetString("FormTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセル＋オート固定&quot; を検索します。
        /// </summary>
        public static string GetAgcUseName0 {
            get {
                return ResourceManager.GetString("GetAgcUseName0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセル使用(前側)&quot; を検索します。
        /// </summary>
        public static string GetAgcUseName1 {
            get {
                return ResourceManager.GetString("GetAgcUseName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセル使用(左側)&quot; を検索します。
        /// </summary>
        public static string GetAgcUseName2 {
            get {
                return ResourceManager.GetString("GetAgcUseName2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセル使用(右側)&quot; を検索します。
        /// </summary>
        public static string GetAgcUseName3 {
            get {
                return ResourceManager.GetString("GetAgcUseName3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセル使用(前側) + アクセル使用(左側)&quot; を検索します。
        /// </summary>
        public static string GetAgcUseName4 {
            get {
                return ResourceManager.GetString("GetAgcUseName4", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセル使用(前側) + アクセル使用(右側)&quot; を検索します。
        /// </summary>
        public static string GetAgcUseName5 {
            get {
                return ResourceManager.GetString("GetAgcUseName5", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセル使用(左側) + アクセル使用(右側)&quot; を検索します。
        /// </summary>
        public static string GetAgcUseName6 {
            get {
                return ResourceManager.GetString("GetAgcUseName6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセル使用(前側) + アクセル使用(左側) + アクセル使用(右側)&quot; を検索します。
        /// </summary>
        public static string GetAgcUseName7 {
            get {
                return ResourceManager.GetString("GetAgcUseName7", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;使用&quot; を検索します。
        /// </summary>
        public static string GetUseName {
            get {
                return ResourceManager.GetString("GetUseName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセルUQ&quot; を検索します。
        /// </summary>
        public static string GetAgcTypeName0 {
            get {
                return ResourceManager.GetString("GetAgcTypeName0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;アクセルAC&quot; を検索します。
        /// </summary>
        public static string GetAgcTypeName1 {
            get {
                return ResourceManager.GetString("GetAgcTypeName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;GPSCOM&quot; を検索します。
        /// </summary>
        public static string GetGpsUseName0 {
            get {
                return ResourceManager.GetString("GetGpsUseName0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;MapCOM&quot; を検索します。
        /// </summary>
        public static string GetGpsUseName1 {
            get {
                return ResourceManager.GetString("GetGpsUseName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;MapCOM無線&quot; を検索します。
        /// </summary>
        public static string GetGpsUseName2 {
            get {
                return ResourceManager.GetString("GetGpsUseName2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;未使用&quot; を検索します。
        /// </summary>
        public static string GetGpsUseName3 {
            get {
                return ResourceManager.GetString("GetGpsUseName3", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;最大:30cm&quot; を検索します。
        /// </summary>
        public static string GetScrewHeightName0 {
            get {
                return ResourceManager.GetString("GetScrewHeightName0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;最大:20cm&quot; を検索します。
        /// </summary>
        public static string GetScrewHeightName1 {
            get {
                return ResourceManager.GetString("GetScrewHeightName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;最大:15cm&quot; を検索します。
        /// </summary>
        public static string GetScrewHeightName2 {
            get {
                return ResourceManager.GetString("GetScrewHeightName2", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;自動制御&quot; を検索します。
        /// </summary>
        public static string GetScrewFlowControlUseName0 {
            get {
                return ResourceManager.GetString("GetScrewFlowControlUseName0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;流量計手動制御&quot; を検索します。
        /// </summary>
        public static string GetScrewFlowControlUseName1 {
            get {
                return ResourceManager.GetString("GetScrewFlowControlUseName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;幅変更不可&quot; を検索します。
        /// </summary>
        public static string GetExtensionScrewName0 {
            get {
                return ResourceManager.GetString("GetExtensionScrewName0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;幅変更可&quot; を検索します。
        /// </summary>
        public static string GetExtensionScrewName1 {
            get {
                return ResourceManager.GetString("GetExtensionScrewName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;なし&quot; を検索します。
        /// </summary>
        public static string GetTampaAutoFunctionName0 {
            get {
                return ResourceManager.GetString("GetTampaAutoFunctionName0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;使用&quot; を検索します。
        /// </summary>
        public static string GetTampaAutoFunctionName1 {
            get {
                return ResourceManager.GetString("GetTampaAutoFunctionName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;工法を選択してください&quot; を検索します。
        /// </summary>
        public static string GetWorkTypeName0 {
            get {
                return ResourceManager.GetString("GetWorkTypeName0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;工法を選択してください&quot; を検索します。
        /// </summary>
        public static string GetWorkTypeName1 {
            get {
                return ResourceManager.GetString("GetWorkTypeName1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;登録内容をアップロードしますか？&quot; を検索します。
        /// </summary>
        public static string HasDataMessage {
            get {
                return ResourceManager.GetString("HasDataMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;初期設定&quot; を検索します。
        /// </summary>
        public static string InialSetting {
            get {
                return ResourceManager.GetString("InialSetting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;開く&quot; を検索します。
        /// </summary>
        public static string OpenText {
            get {
                return ResourceManager.GetString("OpenText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;身体・車両：足寄道路415号線道路建設工事現場&quot; を検索します。
        /// </summary>
        public static string PaintBgImage {
            get {
                return ResourceManager.GetString("PaintBgImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;QRコードの読み取り&quot; を検索します。
        /// </summary>
        public static string QrCodeScanningTitle {
            get {
                return ResourceManager.GetString("QrCodeScanningTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;設定画面&quot; を検索します。
        /// </summary>
        public static string SettingMessage {
            get {
                return ResourceManager.GetString("SettingMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;設定したファイルの保存場所を
        ///使用しています。&quot; を検索します。
        /// </summary>
        public static string SettingSaveFileMessage {
            get {
                return ResourceManager.GetString("SettingSaveFileMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;サービス事務局からダウンロードした
        ///Re:dettermineファイルを使用しています&quot; を検索します。
        /// </summary>
        public static string SettingSaveFileMessageDefault {
            get {
                return ResourceManager.GetString("SettingSaveFileMessageDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;Re:detシステムにて、解析依頼した工事一覧が表示されます。解析完了後、「解析結果CSV」ボタンからダウンロードしてください&quot; を検索します。
        /// </summary>
        public static string SettingSaveFileMessageDefault2 {
            get {
                return ResourceManager.GetString("SettingSaveFileMessageDefault2", resourceCulture);
            }
        }
        
        public static string Shop {
            get {
                return ResourceManager.GetString("Shop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;工事名を入力してください。&quot; を検索します。
        /// </summary>
        public static string WarningConstructionMsg {
            get {
                return ResourceManager.GetString("WarningConstructionMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;品質管理資料IDを入力してください。&quot; を検索します。
        /// </summary>
        public static string WarningControllPanelIdMsg {
            get {
                return ResourceManager.GetString("WarningControllPanelIdMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;登録に失敗しました&quot; を検索します。
        /// </summary>
        public static string WarningError {
            get {
                return ResourceManager.GetString("WarningError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;エクスポート失敗しました&quot; を検索します。
        /// </summary>
        public static string WarningExport {
            get {
                return ResourceManager.GetString("WarningExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;報告国を選択してください。&quot; を検索します。
        /// </summary>
        public static string WarningReportCountryMsg {
            get {
                return ResourceManager.GetString("WarningReportCountryMsg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &quot;設定されていません&quot; を検索します。
        /// </summary>
        public static string ZipOpenFail {
            get {
                return ResourceManager.GetString("ZipOpenFail", resourceCulture);
            }
        }
    }
}
