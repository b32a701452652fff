namespace CyvoBex.Services
{
    /// <summary>
    /// Values at 1000 and above are server result codes, while 100 to 103 are client-side results.
    /// </summary>
    public enum ErrorCode
    {
        OK = 1000,          // OK: Web・App接続OK(通常や)
        // Other names of OK that the services compare with
        NO_ERROR = OK,
        Success = OK,
        TransactionComplete = OK,
        Normal = OK,
        ServerError = 1002, // Server Error: サーバーエラー発生(システムエラー)
        CyvobexAppUseError = 9001,
        Sw2AppUseError = 9011,
        /// <summary>
        /// Values 100 to 103 are set on the client when a call is cancelled, fails to connect, hits
        /// an HTTP error or returns an unusable JSON body.
        /// </summary>
        Cancelled = 100,    // Cancelled: 処理キャンセル
        ConnectingFailed = 101,//Connecting Failed: 接続NG
        HTTPError = 102,    // HTTP Error: インターネット、サーバーエラー
        JSONInvalid = 103,  //JSON Invalid: 通信結果無効・不正あるいはタイムアウトなど
        /// <summary>
        /// Login still succeeds here, but the password expires within three days.
        /// </summary>
        Succeed_Expire_3 = 1001, // パスワード有効期限切れ間近(3日間を切れる)
        Password_Expire = 1101, // パスワード有効期限切れ
        UserID_Password_Wrong = 1201, // ユーザーIDは不正あるいは存在しない
        Application_Version_Error = 1301, // バージョン不一致
        Data_Big_Error = 1401, // 通信データ容量がオーバー
        /// <summary>
        /// Login still succeeds here, but the password expires within seven days.
        /// </summary>
        Succeed_Expire_7 = 1501, // パスワード有効期限切れ間近(7日間を切れる)
        Selected_Server_Error = 1701, // 選択したサーバと異なったサーバからメール情報を返す
        Password_Different_Server = 1702, // 選択したサーバと異なったサーバからメール情報を返す
        SW2_Key_Expire = 1703, // Key Expire
        SW2_Save_Not_Match = 1704, // Save not match
        SW2_Data_Has_Been_Changed = 1705, // Data Has Been Changed
        SW2_Data_Not_Found = 1706, // Data not found
        /// <summary>
        /// Values 501 to 503 are routing failures, not login failures.
        /// </summary>
        NoRoute = 501, // no route
        ROuteLengthExceeed = 502, // over %s km length
        AuthRouteFaile=503, // カーナビ経路認証失敗
        Center_Location_Not_Found =1601, // Center location not found
        Password_Valid_Error = 1901,
        KNav_User_Not_Found = 2001, //KNav user not found
        KNav_Init_Error = 2011,
        NotFound = SW2_Data_Not_Found // no data (SurveyListService, SurveyHistoryListService); not OK
    }
}
