namespace CyvoBex.Resources
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources_ja
    {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppResources_ja"/> class.
        /// </summary>
        internal AppResources_ja()
        {
        }
       
        /// <summary>
        /// Gets the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.Equals(null, resourceMan))
                {
                    resourceMan = new global::System.Resources.ResourceManager(
                        "CyvoBex.Resources.AppResources.ja",
                        typeof(global::CyvoBex.Resources.AppResources_ja).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        internal static string FIREBASE_LOGIN_TIME_FORMAT {
            get {
                return ResourceManager.GetString("FIREBASE_LOGIN_TIME_FORMAT", resourceCulture);
            }
        }

        internal static string Common_Ok {
            get {
                return ResourceManager.GetString("Common_Ok", resourceCulture);
            }
        }

        internal static string Common_Yes {
            get {
                return ResourceManager.GetString("Common_Yes", resourceCulture);
            }
        }

        internal static string Common_No {
            get {
                return ResourceManager.GetString("Common_No", resourceCulture);
            }
        }

        internal static string Common_Cancel {
            get {
                return ResourceManager.GetString("Common_Cancel", resourceCulture);
            }
        }

        internal static string Common_update {
            get {
                return ResourceManager.GetString("Common_update", resourceCulture);
            }
        }

        internal static string Common_Delete {
            get {
                return ResourceManager.GetString("Common_Delete", resourceCulture);
            }
        }

        internal static string Common_Close {
            get {
                return ResourceManager.GetString("Common_Close", resourceCulture);
            }
        }

        internal static string Common_Save {
            get {
                return ResourceManager.GetString("Common_Save", resourceCulture);
            }
        }

        internal static string Common_GPS_Disabled {
            get {
                return ResourceManager.GetString("Common_GPS_Disabled", resourceCulture);
            }
        }

        internal static string Common_Error_ConnectingFailed {
            get {
                return ResourceManager.GetString("Common_Error_ConnectingFailed", resourceCulture);
            }
        }

        internal static string Common_Error_HTTPError {
            get {
                return ResourceManager.GetString("Common_Error_HTTPError", resourceCulture);
            }
        }

        internal static string Common_Error_JSONInvalid {
            get {
                return ResourceManager.GetString("Common_Error_JSONInvalid", resourceCulture);
            }
        }

        internal static string Common_Error_ExceptionMessage {
            get {
                return ResourceManager.GetString("Common_Error_ExceptionMessage", resourceCulture);
            }
        }

        internal static string Common_Error_SelectedServer {
            get {
                return ResourceManager.GetString("Common_Error_SelectedServer", resourceCulture);
            }
        }

        internal static string Common_Error1401_Data_Big_Error {
            get {
                return ResourceManager.GetString("Common_Error1401_Data_Big_Error", resourceCulture);
            }
        }

        internal static string ClipBoard_Copy_Msg {
            get {
                return ResourceManager.GetString("ClipBoard_Copy_Msg", resourceCulture);
            }
        }

        internal static string MatchType_Options_Contrain {
            get {
                return ResourceManager.GetString("MatchType_Options_Contrain", resourceCulture);
            }
        }

        internal static string MatchType_Options_Start {
            get {
                return ResourceManager.GetString("MatchType_Options_Start", resourceCulture);
            }
        }

        internal static string MatchType_Options_End {
            get {
                return ResourceManager.GetString("MatchType_Options_End", resourceCulture);
            }
        }

        internal static string MatchType_Options_Exact {
            get {
                return ResourceManager.GetString("MatchType_Options_Exact", resourceCulture);
            }
        }

        internal static string Calendar_ThisMonth {
            get {
                return ResourceManager.GetString("Calendar_ThisMonth", resourceCulture);
            }
        }

        internal static string Calendar_ThisWeek {
            get {
                return ResourceManager.GetString("Calendar_ThisWeek", resourceCulture);
            }
        }

        internal static string Calendar_Today {
            get {
                return ResourceManager.GetString("Calendar_Today", resourceCulture);
            }
        }

        internal static string Login_AppVersion {
            get {
                return ResourceManager.GetString("Login_AppVersion", resourceCulture);
            }
        }

        internal static string Login_LoginID {
            get {
                return ResourceManager.GetString("Login_LoginID", resourceCulture);
            }
        }

        internal static string Login_Password {
            get {
                return ResourceManager.GetString("Login_Password", resourceCulture);
            }
        }

        internal static string Login_Button {
            get {
                return ResourceManager.GetString("Login_Button", resourceCulture);
            }
        }

        internal static string Login_RememberPassword {
            get {
                return ResourceManager.GetString("Login_RememberPassword", resourceCulture);
            }
        }

        internal static string Login_Srceen_ForgotPassword_Button {
            get {
                return ResourceManager.GetString("Login_Srceen_ForgotPassword_Button", resourceCulture);
            }
        }

        internal static string Login_Srceen_ChangePassword_Button {
            get {
                return ResourceManager.GetString("Login_Srceen_ChangePassword_Button", resourceCulture);
            }
        }

        internal static string Login_TermsContition1 {
            get {
                return ResourceManager.GetString("Login_TermsContition1", resourceCulture);
            }
        }

        internal static string Login_TermsContition2 {
            get {
                return ResourceManager.GetString("Login_TermsContition2", resourceCulture);
            }
        }

        internal static string Login_TermsContition3 {
            get {
                return ResourceManager.GetString("Login_TermsContition3", resourceCulture);
            }
        }

        internal static string TermCondition_Screen_Title {
            get {
                return ResourceManager.GetString("TermCondition_Screen_Title", resourceCulture);
            }
        }

        internal static string Login_ChangePassword_Title {
            get {
                return ResourceManager.GetString("Login_ChangePassword_Title", resourceCulture);
            }
        }

        internal static string Login_ChangePassword_Button {
            get {
                return ResourceManager.GetString("Login_ChangePassword_Button", resourceCulture);
            }
        }

        internal static string Login_Password_Expire_Notice {
            get {
                return ResourceManager.GetString("Login_Password_Expire_Notice", resourceCulture);
            }
        }

        internal static string Login_Change_Password_3Days_Message {
            get {
                return ResourceManager.GetString("Login_Change_Password_3Days_Message", resourceCulture);
            }
        }

        internal static string Login_Change_Password_7Days_Message {
            get {
                return ResourceManager.GetString("Login_Change_Password_7Days_Message", resourceCulture);
            }
        }

        internal static string Login_Password_Expire_NoticeMessage {
            get {
                return ResourceManager.GetString("Login_Password_Expire_NoticeMessage", resourceCulture);
            }
        }

        internal static string Login_ID_Password_WrongMessage {
            get {
                return ResourceManager.GetString("Login_ID_Password_WrongMessage", resourceCulture);
            }
        }

        internal static string Login_New_Version_AvailableMessage {
            get {
                return ResourceManager.GetString("Login_New_Version_AvailableMessage", resourceCulture);
            }
        }

        internal static string Login_UserId_Password_NullMessage {
            get {
                return ResourceManager.GetString("Login_UserId_Password_NullMessage", resourceCulture);
            }
        }

        internal static string ChangePassword_Screen_Title {
            get {
                return ResourceManager.GetString("ChangePassword_Screen_Title", resourceCulture);
            }
        }

        internal static string ChangePassword_ConfirmMsg {
            get {
                return ResourceManager.GetString("ChangePassword_ConfirmMsg", resourceCulture);
            }
        }

        internal static string ChangePassword_LoginId {
            get {
                return ResourceManager.GetString("ChangePassword_LoginId", resourceCulture);
            }
        }

        internal static string ChangePassword_OldPassword {
            get {
                return ResourceManager.GetString("ChangePassword_OldPassword", resourceCulture);
            }
        }

        internal static string ChangePassword_NewPassword {
            get {
                return ResourceManager.GetString("ChangePassword_NewPassword", resourceCulture);
            }
        }

        internal static string ChangePassword_ConfirmPassword {
            get {
                return ResourceManager.GetString("ChangePassword_ConfirmPassword", resourceCulture);
            }
        }

        internal static string ChangePassword_Introduce {
            get {
                return ResourceManager.GetString("ChangePassword_Introduce", resourceCulture);
            }
        }

        internal static string ChangePassword_Resetting_Button {
            get {
                return ResourceManager.GetString("ChangePassword_Resetting_Button", resourceCulture);
            }
        }

        internal static string ChangePassword_InputRequire {
            get {
                return ResourceManager.GetString("ChangePassword_InputRequire", resourceCulture);
            }
        }

        internal static string ChangePassword_InputRequirePassword1 {
            get {
                return ResourceManager.GetString("ChangePassword_InputRequirePassword1", resourceCulture);
            }
        }

        internal static string ChangePassword_InputRequirePassword2 {
            get {
                return ResourceManager.GetString("ChangePassword_InputRequirePassword2", resourceCulture);
            }
        }

        internal static string ChangePassword_InputPasswordPolicy {
            get {
                return ResourceManager.GetString("ChangePassword_InputPasswordPolicy", resourceCulture);
            }
        }

        internal static string ChangePassword_Error1000 {
            get {
                return ResourceManager.GetString("ChangePassword_Error1000", resourceCulture);
            }
        }

        internal static string ChangePassword_Error1201 {
            get {
                return ResourceManager.GetString("ChangePassword_Error1201", resourceCulture);
            }
        }

        internal static string ForgotPassword_Screen_Title {
            get {
                return ResourceManager.GetString("ForgotPassword_Screen_Title", resourceCulture);
            }
        }

        internal static string ForgotPassword_OneTimePassword_Title {
            get {
                return ResourceManager.GetString("ForgotPassword_OneTimePassword_Title", resourceCulture);
            }
        }

        internal static string OneTimePassword {
            get {
                return ResourceManager.GetString("OneTimePassword", resourceCulture);
            }
        }

        internal static string OneTimePassword_Valid_Msg {
            get {
                return ResourceManager.GetString("OneTimePassword_Valid_Msg", resourceCulture);
            }
        }

        internal static string OneTimePassword_Incorrect_Msg {
            get {
                return ResourceManager.GetString("OneTimePassword_Incorrect_Msg", resourceCulture);
            }
        }

        internal static string Password_Setting_Confirm_Msg {
            get {
                return ResourceManager.GetString("Password_Setting_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Password_Reset_Msg {
            get {
                return ResourceManager.GetString("Password_Reset_Msg", resourceCulture);
            }
        }

        internal static string Resetting {
            get {
                return ResourceManager.GetString("Resetting", resourceCulture);
            }
        }

        internal static string Password_setting_title {
            get {
                return ResourceManager.GetString("Password_setting_title", resourceCulture);
            }
        }

        internal static string ForgotPassword_Introduce {
            get {
                return ResourceManager.GetString("ForgotPassword_Introduce", resourceCulture);
            }
        }

        internal static string OneTime_Password_Introduce {
            get {
                return ResourceManager.GetString("OneTime_Password_Introduce", resourceCulture);
            }
        }

        internal static string ForgotPassword_LoginIDRequired {
            get {
                return ResourceManager.GetString("ForgotPassword_LoginIDRequired", resourceCulture);
            }
        }

        internal static string ForgotPassword_Required {
            get {
                return ResourceManager.GetString("ForgotPassword_Required", resourceCulture);
            }
        }

        internal static string ForgotPassword_ConfirmMsg {
            get {
                return ResourceManager.GetString("ForgotPassword_ConfirmMsg", resourceCulture);
            }
        }

        internal static string ForgotPassword_Msg1000 {
            get {
                return ResourceManager.GetString("ForgotPassword_Msg1000", resourceCulture);
            }
        }

        internal static string ForgotPassword_ConfirmMailMsg {
            get {
                return ResourceManager.GetString("ForgotPassword_ConfirmMailMsg", resourceCulture);
            }
        }

        internal static string ForgotPassword_Sw2_User {
            get {
                return ResourceManager.GetString("ForgotPassword_Sw2_User", resourceCulture);
            }
        }

        internal static string Max_Video_Lenght_Error_Msg {
            get {
                return ResourceManager.GetString("Max_Video_Lenght_Error_Msg", resourceCulture);
            }
        }

        internal static string SW2_Report_Back_Confirm_Msg {
            get {
                return ResourceManager.GetString("SW2_Report_Back_Confirm_Msg", resourceCulture);
            }
        }

        internal static string sw2_push_open_report_input_msg {
            get {
                return ResourceManager.GetString("sw2_push_open_report_input_msg", resourceCulture);
            }
        }

        internal static string SW2_Save_Not_Match {
            get {
                return ResourceManager.GetString("SW2_Save_Not_Match", resourceCulture);
            }
        }

        internal static string ForgotPassword_Mail_Incorrect {
            get {
                return ResourceManager.GetString("ForgotPassword_Mail_Incorrect", resourceCulture);
            }
        }

        internal static string ForgotPassword_Msg1201 {
            get {
                return ResourceManager.GetString("ForgotPassword_Msg1201", resourceCulture);
            }
        }

        internal static string ForgotPassword_Screen_Send_Button {
            get {
                return ResourceManager.GetString("ForgotPassword_Screen_Send_Button", resourceCulture);
            }
        }

        internal static string Top_Favorites_NoData {
            get {
                return ResourceManager.GetString("Top_Favorites_NoData", resourceCulture);
            }
        }

        internal static string Top_Screen_Logoff {
            get {
                return ResourceManager.GetString("Top_Screen_Logoff", resourceCulture);
            }
        }

        internal static string Top_Screen_Machine_Search {
            get {
                return ResourceManager.GetString("Top_Screen_Machine_Search", resourceCulture);
            }
        }

        internal static string Top_Screen_Machine_Notifications {
            get {
                return ResourceManager.GetString("Top_Screen_Machine_Notifications", resourceCulture);
            }
        }

        internal static string Top_Screen_Machine_Favorites_Recent_Dtc {
            get {
                return ResourceManager.GetString("Top_Screen_Machine_Favorites_Recent_Dtc", resourceCulture);
            }
        }

        internal static string Top_Screen_Machine_News {
            get {
                return ResourceManager.GetString("Top_Screen_Machine_News", resourceCulture);
            }
        }

        internal static string Top_Screen_Machine_Documents {
            get {
                return ResourceManager.GetString("Top_Screen_Machine_Documents", resourceCulture);
            }
        }

        internal static string ReturnMachine_Screen_Title {
            get {
                return ResourceManager.GetString("ReturnMachine_Screen_Title", resourceCulture);
            }
        }

        internal static string ReturnMachine_Register_Success_Msg {
            get {
                return ResourceManager.GetString("ReturnMachine_Register_Success_Msg", resourceCulture);
            }
        }

        internal static string ReturnMachine_Remove_Success_Msg {
            get {
                return ResourceManager.GetString("ReturnMachine_Remove_Success_Msg", resourceCulture);
            }
        }

        internal static string Top_Notification_ReturnMachine {
            get {
                return ResourceManager.GetString("Top_Notification_ReturnMachine", resourceCulture);
            }
        }

        internal static string Top_Occured_DateTime {
            get {
                return ResourceManager.GetString("Top_Occured_DateTime", resourceCulture);
            }
        }

        internal static string Top_Description {
            get {
                return ResourceManager.GetString("Top_Description", resourceCulture);
            }
        }

        internal static string Top_Notice_DateFormat {
            get {
                return ResourceManager.GetString("Top_Notice_DateFormat", resourceCulture);
            }
        }

        internal static string Top_News_DateFormat {
            get {
                return ResourceManager.GetString("Top_News_DateFormat", resourceCulture);
            }
        }

        internal static string Top_Notification_Date {
            get {
                return ResourceManager.GetString("Top_Notification_Date", resourceCulture);
            }
        }

        internal static string Top_Notification_Document_Name {
            get {
                return ResourceManager.GetString("Top_Notification_Document_Name", resourceCulture);
            }
        }

        internal static string MachineSearch_ScreenTitle {
            get {
                return ResourceManager.GetString("MachineSearch_ScreenTitle", resourceCulture);
            }
        }

        internal static string MachineSearch_ManufacturerSN {
            get {
                return ResourceManager.GetString("MachineSearch_ManufacturerSN", resourceCulture);
            }
        }

        internal static string MachineSearch_CustomerManagementNo {
            get {
                return ResourceManager.GetString("MachineSearch_CustomerManagementNo", resourceCulture);
            }
        }

        internal static string MachineSearch_LastLocation {
            get {
                return ResourceManager.GetString("MachineSearch_LastLocation", resourceCulture);
            }
        }

        internal static string MachineSearch_HourMeter {
            get {
                return ResourceManager.GetString("MachineSearch_HourMeter", resourceCulture);
            }
        }

        internal static string MachineSearch_No_Machine {
            get {
                return ResourceManager.GetString("MachineSearch_No_Machine", resourceCulture);
            }
        }

        internal static string MachineSearch_SaveFavorite_Message {
            get {
                return ResourceManager.GetString("MachineSearch_SaveFavorite_Message", resourceCulture);
            }
        }

        internal static string MachineSearch_dtc_all_level {
            get {
                return ResourceManager.GetString("MachineSearch_dtc_all_level", resourceCulture);
            }
        }

        internal static string MachineSearch_dtc_warning_level {
            get {
                return ResourceManager.GetString("MachineSearch_dtc_warning_level", resourceCulture);
            }
        }

        internal static string DTCSearch_ScreenTitle {
            get {
                return ResourceManager.GetString("DTCSearch_ScreenTitle", resourceCulture);
            }
        }

        internal static string DTC_OccuredDate {
            get {
                return ResourceManager.GetString("DTC_OccuredDate", resourceCulture);
            }
        }

        internal static string DTC_Occur_Header {
            get {
                return ResourceManager.GetString("DTC_Occur_Header", resourceCulture);
            }
        }

        internal static string DTC_Res_Header {
            get {
                return ResourceManager.GetString("DTC_Res_Header", resourceCulture);
            }
        }

        internal static string DTC_Warn_Header {
            get {
                return ResourceManager.GetString("DTC_Warn_Header", resourceCulture);
            }
        }

        internal static string DTC_Date_format {
            get {
                return ResourceManager.GetString("DTC_Date_format", resourceCulture);
            }
        }

        internal static string DTC_DateTime_format {
            get {
                return ResourceManager.GetString("DTC_DateTime_format", resourceCulture);
            }
        }

        internal static string DTC_Date_Server {
            get {
                return ResourceManager.GetString("DTC_Date_Server", resourceCulture);
            }
        }

        internal static string DTC_DateTime_Server {
            get {
                return ResourceManager.GetString("DTC_DateTime_Server", resourceCulture);
            }
        }

        internal static string DTCPdf_UrlNotFound {
            get {
                return ResourceManager.GetString("DTCPdf_UrlNotFound", resourceCulture);
            }
        }

        internal static string DTC_LastComm {
            get {
                return ResourceManager.GetString("DTC_LastComm", resourceCulture);
            }
        }

        internal static string DTC_NoPDFReader {
            get {
                return ResourceManager.GetString("DTC_NoPDFReader", resourceCulture);
            }
        }

        internal static string Favorites_ScreenTitle {
            get {
                return ResourceManager.GetString("Favorites_ScreenTitle", resourceCulture);
            }
        }

        internal static string Favorites_ManufacturerSN {
            get {
                return ResourceManager.GetString("Favorites_ManufacturerSN", resourceCulture);
            }
        }

        internal static string Favorites_Customer {
            get {
                return ResourceManager.GetString("Favorites_Customer", resourceCulture);
            }
        }

        internal static string Favorites_Reg {
            get {
                return ResourceManager.GetString("Favorites_Reg", resourceCulture);
            }
        }

        internal static string Report_ScreenTitle {
            get {
                return ResourceManager.GetString("Report_ScreenTitle", resourceCulture);
            }
        }

        internal static string WorkList_ScreenTitle {
            get {
                return ResourceManager.GetString("WorkList_ScreenTitle", resourceCulture);
            }
        }

        internal static string Settings_ScreenTitle {
            get {
                return ResourceManager.GetString("Settings_ScreenTitle", resourceCulture);
            }
        }

        internal static string Save_SettingsMessage {
            get {
                return ResourceManager.GetString("Save_SettingsMessage", resourceCulture);
            }
        }

        internal static string Settings_Display {
            get {
                return ResourceManager.GetString("Settings_Display", resourceCulture);
            }
        }

        internal static string Settings_Logs {
            get {
                return ResourceManager.GetString("Settings_Logs", resourceCulture);
            }
        }

        internal static string UpdateComplete {
            get {
                return ResourceManager.GetString("UpdateComplete", resourceCulture);
            }
        }

        internal static string RemoveComplete {
            get {
                return ResourceManager.GetString("RemoveComplete", resourceCulture);
            }
        }

        internal static string MachineDetail_ScreeenTitle {
            get {
                return ResourceManager.GetString("MachineDetail_ScreeenTitle", resourceCulture);
            }
        }

        internal static string MachineDetail_FavReg {
            get {
                return ResourceManager.GetString("MachineDetail_FavReg", resourceCulture);
            }
        }

        internal static string MachineDetail_FavSuccess {
            get {
                return ResourceManager.GetString("MachineDetail_FavSuccess", resourceCulture);
            }
        }

        internal static string MachineDetail_FavDel {
            get {
                return ResourceManager.GetString("MachineDetail_FavDel", resourceCulture);
            }
        }

        internal static string MachineDetail_LR1 {
            get {
                return ResourceManager.GetString("MachineDetail_LR1", resourceCulture);
            }
        }

        internal static string MachineDetail_LR2 {
            get {
                return ResourceManager.GetString("MachineDetail_LR2", resourceCulture);
            }
        }

        internal static string MachineDetail_LR3 {
            get {
                return ResourceManager.GetString("MachineDetail_LR3", resourceCulture);
            }
        }

        internal static string MachineDetail_LR4 {
            get {
                return ResourceManager.GetString("MachineDetail_LR4", resourceCulture);
            }
        }

        internal static string MachineDetail_LR5 {
            get {
                return ResourceManager.GetString("MachineDetail_LR5", resourceCulture);
            }
        }

        internal static string MachineDetail_LR6 {
            get {
                return ResourceManager.GetString("MachineDetail_LR6", resourceCulture);
            }
        }

        internal static string MachineDetail_LR7 {
            get {
                return ResourceManager.GetString("MachineDetail_LR7", resourceCulture);
            }
        }

        internal static string MachineDetail_LR8 {
            get {
                return ResourceManager.GetString("MachineDetail_LR8", resourceCulture);
            }
        }

        internal static string MachineDetail_LR9 {
            get {
                return ResourceManager.GetString("MachineDetail_LR9", resourceCulture);
            }
        }

        internal static string MachineDetail_LR10 {
            get {
                return ResourceManager.GetString("MachineDetail_LR10", resourceCulture);
            }
        }

        internal static string MachineDetail_LR11 {
            get {
                return ResourceManager.GetString("MachineDetail_LR11", resourceCulture);
            }
        }

        internal static string MachineDetail_LR12 {
            get {
                return ResourceManager.GetString("MachineDetail_LR12", resourceCulture);
            }
        }

        internal static string MachineDetail_LR13 {
            get {
                return ResourceManager.GetString("MachineDetail_LR13", resourceCulture);
            }
        }

        internal static string MachineDetail_LR14 {
            get {
                return ResourceManager.GetString("MachineDetail_LR14", resourceCulture);
            }
        }

        internal static string MachineDetail_LR15 {
            get {
                return ResourceManager.GetString("MachineDetail_LR15", resourceCulture);
            }
        }

        internal static string MachineDetail_LR16 {
            get {
                return ResourceManager.GetString("MachineDetail_LR16", resourceCulture);
            }
        }

        internal static string MachineDetail_LR17 {
            get {
                return ResourceManager.GetString("MachineDetail_LR17", resourceCulture);
            }
        }

        internal static string MachineDetail_LR18 {
            get {
                return ResourceManager.GetString("MachineDetail_LR18", resourceCulture);
            }
        }

        internal static string MachineDetail_LR19 {
            get {
                return ResourceManager.GetString("MachineDetail_LR19", resourceCulture);
            }
        }

        internal static string MachineDetail_LR20 {
            get {
                return ResourceManager.GetString("MachineDetail_LR20", resourceCulture);
            }
        }

        internal static string MachineDetail_LR21 {
            get {
                return ResourceManager.GetString("MachineDetail_LR21", resourceCulture);
            }
        }

        internal static string MachineDetail_LR22 {
            get {
                return ResourceManager.GetString("MachineDetail_LR22", resourceCulture);
            }
        }

        internal static string MachineDetail_LR23 {
            get {
                return ResourceManager.GetString("MachineDetail_LR23", resourceCulture);
            }
        }

        internal static string MachineDetail_LR24 {
            get {
                return ResourceManager.GetString("MachineDetail_LR24", resourceCulture);
            }
        }

        internal static string MachineDetail_LR25 {
            get {
                return ResourceManager.GetString("MachineDetail_LR25", resourceCulture);
            }
        }

        internal static string MachineDetail_LR26 {
            get {
                return ResourceManager.GetString("MachineDetail_LR26", resourceCulture);
            }
        }

        internal static string MachineDetail_LR27 {
            get {
                return ResourceManager.GetString("MachineDetail_LR27", resourceCulture);
            }
        }

        internal static string MachineDetail_LR28 {
            get {
                return ResourceManager.GetString("MachineDetail_LR28", resourceCulture);
            }
        }

        internal static string MachineDetail_LR29 {
            get {
                return ResourceManager.GetString("MachineDetail_LR29", resourceCulture);
            }
        }

        internal static string MachineDetail_LR30 {
            get {
                return ResourceManager.GetString("MachineDetail_LR30", resourceCulture);
            }
        }

        internal static string MachineDetail_LR31 {
            get {
                return ResourceManager.GetString("MachineDetail_LR31", resourceCulture);
            }
        }

        internal static string MachineDetail_LR32 {
            get {
                return ResourceManager.GetString("MachineDetail_LR32", resourceCulture);
            }
        }

        internal static string MachineDetail_LR33 {
            get {
                return ResourceManager.GetString("MachineDetail_LR33", resourceCulture);
            }
        }

        internal static string MachineDetail_LR34 {
            get {
                return ResourceManager.GetString("MachineDetail_LR34", resourceCulture);
            }
        }

        internal static string MachineDetail_LR35 {
            get {
                return ResourceManager.GetString("MachineDetail_LR35", resourceCulture);
            }
        }

        internal static string MachineDetail_LR36 {
            get {
                return ResourceManager.GetString("MachineDetail_LR36", resourceCulture);
            }
        }

        internal static string MachineDetail_LR37 {
            get {
                return ResourceManager.GetString("MachineDetail_LR37", resourceCulture);
            }
        }

        internal static string MachineDetail_LR38 {
            get {
                return ResourceManager.GetString("MachineDetail_LR38", resourceCulture);
            }
        }

        internal static string MachineDetail_LR39 {
            get {
                return ResourceManager.GetString("MachineDetail_LR39", resourceCulture);
            }
        }

        internal static string MachineDetail_LR40 {
            get {
                return ResourceManager.GetString("MachineDetail_LR40", resourceCulture);
            }
        }

        internal static string MachineDetail_LR41 {
            get {
                return ResourceManager.GetString("MachineDetail_LR41", resourceCulture);
            }
        }

        internal static string MachineDetail_LR42 {
            get {
                return ResourceManager.GetString("MachineDetail_LR42", resourceCulture);
            }
        }

        internal static string MachineDetail_LR43 {
            get {
                return ResourceManager.GetString("MachineDetail_LR43", resourceCulture);
            }
        }

        internal static string MachineDetail_LR44 {
            get {
                return ResourceManager.GetString("MachineDetail_LR44", resourceCulture);
            }
        }

        internal static string MachineDetail_LR45 {
            get {
                return ResourceManager.GetString("MachineDetail_LR45", resourceCulture);
            }
        }

        internal static string MachineDetail_LR46 {
            get {
                return ResourceManager.GetString("MachineDetail_LR46", resourceCulture);
            }
        }

        internal static string MachineDetail_DateTime_Format {
            get {
                return ResourceManager.GetString("MachineDetail_DateTime_Format", resourceCulture);
            }
        }

        internal static string MachineDetail_Date_Format {
            get {
                return ResourceManager.GetString("MachineDetail_Date_Format", resourceCulture);
            }
        }

        internal static string MachineDetail_Date_Service {
            get {
                return ResourceManager.GetString("MachineDetail_Date_Service", resourceCulture);
            }
        }

        internal static string MachineDetail_DateTime_Service {
            get {
                return ResourceManager.GetString("MachineDetail_DateTime_Service", resourceCulture);
            }
        }

        internal static string UC_MapView_DistanceAndDuration_Popup_Title {
            get {
                return ResourceManager.GetString("UC_MapView_DistanceAndDuration_Popup_Title", resourceCulture);
            }
        }

        internal static string UC_MapView_ManufacturerSN {
            get {
                return ResourceManager.GetString("UC_MapView_ManufacturerSN", resourceCulture);
            }
        }

        internal static string UC_MapView_CustomerManagementNo {
            get {
                return ResourceManager.GetString("UC_MapView_CustomerManagementNo", resourceCulture);
            }
        }

        internal static string UC_MapView_CustomerNameBranch_Name {
            get {
                return ResourceManager.GetString("UC_MapView_CustomerNameBranch_Name", resourceCulture);
            }
        }

        internal static string UC_MapView_Model {
            get {
                return ResourceManager.GetString("UC_MapView_Model", resourceCulture);
            }
        }

        internal static string UC_MapView_HourMeter {
            get {
                return ResourceManager.GetString("UC_MapView_HourMeter", resourceCulture);
            }
        }

        internal static string UC_MapView_FuelLevel {
            get {
                return ResourceManager.GetString("UC_MapView_FuelLevel", resourceCulture);
            }
        }

        internal static string UC_MapView_DEFLevel {
            get {
                return ResourceManager.GetString("UC_MapView_DEFLevel", resourceCulture);
            }
        }

        internal static string UC_MapView_LatestCommu {
            get {
                return ResourceManager.GetString("UC_MapView_LatestCommu", resourceCulture);
            }
        }

        internal static string UC_MapView_No_Route {
            get {
                return ResourceManager.GetString("UC_MapView_No_Route", resourceCulture);
            }
        }

        internal static string UC_MapView_Route_authentication_failed {
            get {
                return ResourceManager.GetString("UC_MapView_Route_authentication_failed", resourceCulture);
            }
        }

        internal static string UC_MapView_Route_lenght_over {
            get {
                return ResourceManager.GetString("UC_MapView_Route_lenght_over", resourceCulture);
            }
        }

        internal static string UC_MapView_Date_Format {
            get {
                return ResourceManager.GetString("UC_MapView_Date_Format", resourceCulture);
            }
        }

        internal static string UC_MapView_Machine_No_Location {
            get {
                return ResourceManager.GetString("UC_MapView_Machine_No_Location", resourceCulture);
            }
        }

        internal static string UC_MapView_Address {
            get {
                return ResourceManager.GetString("UC_MapView_Address", resourceCulture);
            }
        }

        internal static string UC_MapView_LatLong {
            get {
                return ResourceManager.GetString("UC_MapView_LatLong", resourceCulture);
            }
        }

        internal static string UC_Search_CuctomerManagementNo {
            get {
                return ResourceManager.GetString("UC_Search_CuctomerManagementNo", resourceCulture);
            }
        }

        internal static string UC_Search_ManufacturerSN {
            get {
                return ResourceManager.GetString("UC_Search_ManufacturerSN", resourceCulture);
            }
        }

        internal static string UC_Search_Machine {
            get {
                return ResourceManager.GetString("UC_Search_Machine", resourceCulture);
            }
        }

        internal static string UC_Search_Excavator {
            get {
                return ResourceManager.GetString("UC_Search_Excavator", resourceCulture);
            }
        }

        internal static string UC_Search_RoadMachine {
            get {
                return ResourceManager.GetString("UC_Search_RoadMachine", resourceCulture);
            }
        }

        internal static string UC_Search_Model {
            get {
                return ResourceManager.GetString("UC_Search_Model", resourceCulture);
            }
        }

        internal static string UC_Search_HourMeter {
            get {
                return ResourceManager.GetString("UC_Search_HourMeter", resourceCulture);
            }
        }

        internal static string UC_Search_CustomerInformation {
            get {
                return ResourceManager.GetString("UC_Search_CustomerInformation", resourceCulture);
            }
        }

        internal static string UC_Search_CustomerName {
            get {
                return ResourceManager.GetString("UC_Search_CustomerName", resourceCulture);
            }
        }

        internal static string UC_Search_Toukatsubu {
            get {
                return ResourceManager.GetString("UC_Search_Toukatsubu", resourceCulture);
            }
        }

        internal static string UC_Search_Kyoten {
            get {
                return ResourceManager.GetString("UC_Search_Kyoten", resourceCulture);
            }
        }

        internal static string UC_Search_Dealer {
            get {
                return ResourceManager.GetString("UC_Search_Dealer", resourceCulture);
            }
        }

        internal static string UC_Search_ServiceKoujyou {
            get {
                return ResourceManager.GetString("UC_Search_ServiceKoujyou", resourceCulture);
            }
        }

        internal static string UC_Search_FuelLevel {
            get {
                return ResourceManager.GetString("UC_Search_FuelLevel", resourceCulture);
            }
        }

        internal static string UC_Search_DefLevel {
            get {
                return ResourceManager.GetString("UC_Search_DefLevel", resourceCulture);
            }
        }

        internal static string UC_Search_WarningCurrently {
            get {
                return ResourceManager.GetString("UC_Search_WarningCurrently", resourceCulture);
            }
        }

        internal static string UC_Search_WarningDate {
            get {
                return ResourceManager.GetString("UC_Search_WarningDate", resourceCulture);
            }
        }

        internal static string UC_Search_DTC {
            get {
                return ResourceManager.GetString("UC_Search_DTC", resourceCulture);
            }
        }

        internal static string UC_Search_Favorite {
            get {
                return ResourceManager.GetString("UC_Search_Favorite", resourceCulture);
            }
        }

        internal static string UC_Search_Survey {
            get {
                return ResourceManager.GetString("UC_Search_Survey", resourceCulture);
            }
        }

        internal static string UC_Search_Clear {
            get {
                return ResourceManager.GetString("UC_Search_Clear", resourceCulture);
            }
        }

        internal static string UC_Search_Search {
            get {
                return ResourceManager.GetString("UC_Search_Search", resourceCulture);
            }
        }

        internal static string UC_Search_Date_Format {
            get {
                return ResourceManager.GetString("UC_Search_Date_Format", resourceCulture);
            }
        }

        internal static string UC_Search_Range {
            get {
                return ResourceManager.GetString("UC_Search_Range", resourceCulture);
            }
        }

        internal static string UC_Search_Range_FromMyLocation {
            get {
                return ResourceManager.GetString("UC_Search_Range_FromMyLocation", resourceCulture);
            }
        }

        internal static string UC_Search_Range_FromSelectPlace {
            get {
                return ResourceManager.GetString("UC_Search_Range_FromSelectPlace", resourceCulture);
            }
        }

        internal static string UC_Search_Range_FromSelectMachine {
            get {
                return ResourceManager.GetString("UC_Search_Range_FromSelectMachine", resourceCulture);
            }
        }

        internal static string UC_Search_Range_Longitude {
            get {
                return ResourceManager.GetString("UC_Search_Range_Longitude", resourceCulture);
            }
        }

        internal static string UC_Search_Range_Latitude {
            get {
                return ResourceManager.GetString("UC_Search_Range_Latitude", resourceCulture);
            }
        }

        internal static string Center_Location_Not_Found {
            get {
                return ResourceManager.GetString("Center_Location_Not_Found", resourceCulture);
            }
        }

        internal static string Msg_Item_Is_InComplete {
            get {
                return ResourceManager.GetString("Msg_Item_Is_InComplete", resourceCulture);
            }
        }

        internal static string Save_Favorites {
            get {
                return ResourceManager.GetString("Save_Favorites", resourceCulture);
            }
        }

        internal static string Report_Monthly {
            get {
                return ResourceManager.GetString("Report_Monthly", resourceCulture);
            }
        }

        internal static string Report_Weekly {
            get {
                return ResourceManager.GetString("Report_Weekly", resourceCulture);
            }
        }

        internal static string Report_Daily {
            get {
                return ResourceManager.GetString("Report_Daily", resourceCulture);
            }
        }

        internal static string Report_FormatDateCalendar {
            get {
                return ResourceManager.GetString("Report_FormatDateCalendar", resourceCulture);
            }
        }

        internal static string Report_Daily_No_Data {
            get {
                return ResourceManager.GetString("Report_Daily_No_Data", resourceCulture);
            }
        }

        internal static string Report_Day {
            get {
                return ResourceManager.GetString("Report_Day", resourceCulture);
            }
        }

        internal static string Report_Week {
            get {
                return ResourceManager.GetString("Report_Week", resourceCulture);
            }
        }

        internal static string Report_FromTo {
            get {
                return ResourceManager.GetString("Report_FromTo", resourceCulture);
            }
        }

        internal static string Report_Date {
            get {
                return ResourceManager.GetString("Report_Date", resourceCulture);
            }
        }

        internal static string Report_DateFormat {
            get {
                return ResourceManager.GetString("Report_DateFormat", resourceCulture);
            }
        }

        internal static string Report_MonthFormat {
            get {
                return ResourceManager.GetString("Report_MonthFormat", resourceCulture);
            }
        }

        internal static string Report_Daily_tonsMaterialHandling_Help {
            get {
                return ResourceManager.GetString("Report_Daily_tonsMaterialHandling_Help", resourceCulture);
            }
        }

        internal static string Report_WI_FuelConsumption {
            get {
                return ResourceManager.GetString("Report_WI_FuelConsumption", resourceCulture);
            }
        }

        internal static string Report_WI_EngineOperationTime {
            get {
                return ResourceManager.GetString("Report_WI_EngineOperationTime", resourceCulture);
            }
        }

        internal static string Report_WI_FuelEffeciency {
            get {
                return ResourceManager.GetString("Report_WI_FuelEffeciency", resourceCulture);
            }
        }

        internal static string Report_WI_MachineOperationTime {
            get {
                return ResourceManager.GetString("Report_WI_MachineOperationTime", resourceCulture);
            }
        }

        internal static string Report_WI_DEFConsumption {
            get {
                return ResourceManager.GetString("Report_WI_DEFConsumption", resourceCulture);
            }
        }

        internal static string Report_WI_IdleRate {
            get {
                return ResourceManager.GetString("Report_WI_IdleRate", resourceCulture);
            }
        }

        internal static string Report_WI_ConstructionTime {
            get {
                return ResourceManager.GetString("Report_WI_ConstructionTime", resourceCulture);
            }
        }

        internal static string Report_WI_ConstructionPercentage {
            get {
                return ResourceManager.GetString("Report_WI_ConstructionPercentage", resourceCulture);
            }
        }

        internal static string Report_FuelConsumption {
            get {
                return ResourceManager.GetString("Report_FuelConsumption", resourceCulture);
            }
        }

        internal static string Report_FuelEffeciency {
            get {
                return ResourceManager.GetString("Report_FuelEffeciency", resourceCulture);
            }
        }

        internal static string Report_Time {
            get {
                return ResourceManager.GetString("Report_Time", resourceCulture);
            }
        }

        internal static string Report_IdleRate {
            get {
                return ResourceManager.GetString("Report_IdleRate", resourceCulture);
            }
        }

        internal static string Report_ConstructionPercentage {
            get {
                return ResourceManager.GetString("Report_ConstructionPercentage", resourceCulture);
            }
        }

        internal static string Report_EngineOperationTime {
            get {
                return ResourceManager.GetString("Report_EngineOperationTime", resourceCulture);
            }
        }

        internal static string Report_MachineOperationTime {
            get {
                return ResourceManager.GetString("Report_MachineOperationTime", resourceCulture);
            }
        }

        internal static string Report_DEFConsumption {
            get {
                return ResourceManager.GetString("Report_DEFConsumption", resourceCulture);
            }
        }

        internal static string Report_Construction {
            get {
                return ResourceManager.GetString("Report_Construction", resourceCulture);
            }
        }

        internal static string Report_FuelLevel {
            get {
                return ResourceManager.GetString("Report_FuelLevel", resourceCulture);
            }
        }

        internal static string Report_DEFLevel {
            get {
                return ResourceManager.GetString("Report_DEFLevel", resourceCulture);
            }
        }

        internal static string Report_OperationConditions {
            get {
                return ResourceManager.GetString("Report_OperationConditions", resourceCulture);
            }
        }

        internal static string Report_OperationMode {
            get {
                return ResourceManager.GetString("Report_OperationMode", resourceCulture);
            }
        }

        internal static string Report_Value {
            get {
                return ResourceManager.GetString("Report_Value", resourceCulture);
            }
        }

        internal static string Report_unit {
            get {
                return ResourceManager.GetString("Report_unit", resourceCulture);
            }
        }

        internal static string Report_Coolant_Max {
            get {
                return ResourceManager.GetString("Report_Coolant_Max", resourceCulture);
            }
        }

        internal static string Report_Oil_Temperature_Max {
            get {
                return ResourceManager.GetString("Report_Oil_Temperature_Max", resourceCulture);
            }
        }

        internal static string Report_TonsMaterialHanding {
            get {
                return ResourceManager.GetString("Report_TonsMaterialHanding", resourceCulture);
            }
        }

        internal static string Report_ConstructionDistance {
            get {
                return ResourceManager.GetString("Report_ConstructionDistance", resourceCulture);
            }
        }

        internal static string Report_BatteryVoltage {
            get {
                return ResourceManager.GetString("Report_BatteryVoltage", resourceCulture);
            }
        }

        internal static string Report_AlternatorVoltage {
            get {
                return ResourceManager.GetString("Report_AlternatorVoltage", resourceCulture);
            }
        }

        internal static string Report_optionalManualStartCount {
            get {
                return ResourceManager.GetString("Report_optionalManualStartCount", resourceCulture);
            }
        }

        internal static string Report_requestManualStartCount {
            get {
                return ResourceManager.GetString("Report_requestManualStartCount", resourceCulture);
            }
        }

        internal static string Report_autoPlayStart {
            get {
                return ResourceManager.GetString("Report_autoPlayStart", resourceCulture);
            }
        }

        internal static string Report_autoPlayCompleted {
            get {
                return ResourceManager.GetString("Report_autoPlayCompleted", resourceCulture);
            }
        }

        internal static string Report_manualPlayStart {
            get {
                return ResourceManager.GetString("Report_manualPlayStart", resourceCulture);
            }
        }

        internal static string Report_manualPlayCompleted {
            get {
                return ResourceManager.GetString("Report_manualPlayCompleted", resourceCulture);
            }
        }

        internal static string Report_lifMagSuction {
            get {
                return ResourceManager.GetString("Report_lifMagSuction", resourceCulture);
            }
        }

        internal static string Report_lifMagTime {
            get {
                return ResourceManager.GetString("Report_lifMagTime", resourceCulture);
            }
        }

        internal static string Report_hotShutdown {
            get {
                return ResourceManager.GetString("Report_hotShutdown", resourceCulture);
            }
        }

        internal static string Report_breakerTime {
            get {
                return ResourceManager.GetString("Report_breakerTime", resourceCulture);
            }
        }

        internal static string Report_Total {
            get {
                return ResourceManager.GetString("Report_Total", resourceCulture);
            }
        }

        internal static string Report_NoData {
            get {
                return ResourceManager.GetString("Report_NoData", resourceCulture);
            }
        }

        internal static string Log_SendLogs {
            get {
                return ResourceManager.GetString("Log_SendLogs", resourceCulture);
            }
        }

        internal static string Log_send {
            get {
                return ResourceManager.GetString("Log_send", resourceCulture);
            }
        }

        internal static string Log_complete {
            get {
                return ResourceManager.GetString("Log_complete", resourceCulture);
            }
        }

        internal static string Log_Fail {
            get {
                return ResourceManager.GetString("Log_Fail", resourceCulture);
            }
        }

        internal static string Log_ScreenTitle {
            get {
                return ResourceManager.GetString("Log_ScreenTitle", resourceCulture);
            }
        }

        internal static string Log_Oper {
            get {
                return ResourceManager.GetString("Log_Oper", resourceCulture);
            }
        }

        internal static string Log_Err {
            get {
                return ResourceManager.GetString("Log_Err", resourceCulture);
            }
        }

        internal static string Display_manufacture {
            get {
                return ResourceManager.GetString("Display_manufacture", resourceCulture);
            }
        }

        internal static string Display_serialNo {
            get {
                return ResourceManager.GetString("Display_serialNo", resourceCulture);
            }
        }

        internal static string Display_cusNo {
            get {
                return ResourceManager.GetString("Display_cusNo", resourceCulture);
            }
        }

        internal static string Display_CustomerManagementName {
            get {
                return ResourceManager.GetString("Display_CustomerManagementName", resourceCulture);
            }
        }

        internal static string Display_auto_search {
            get {
                return ResourceManager.GetString("Display_auto_search", resourceCulture);
            }
        }

        internal static string Display_ScreenTitle {
            get {
                return ResourceManager.GetString("Display_ScreenTitle", resourceCulture);
            }
        }

        internal static string Display_RangeSearchDistance {
            get {
                return ResourceManager.GetString("Display_RangeSearchDistance", resourceCulture);
            }
        }

        internal static string GooglePlayServicesMsg_Body {
            get {
                return ResourceManager.GetString("GooglePlayServicesMsg_Body", resourceCulture);
            }
        }

        internal static string Area_ScreenTitle {
            get {
                return ResourceManager.GetString("Area_ScreenTitle", resourceCulture);
            }
        }

        internal static string Area_Register_ScreenTitle {
            get {
                return ResourceManager.GetString("Area_Register_ScreenTitle", resourceCulture);
            }
        }

        internal static string Radius {
            get {
                return ResourceManager.GetString("Radius", resourceCulture);
            }
        }

        internal static string Area_Name {
            get {
                return ResourceManager.GetString("Area_Name", resourceCulture);
            }
        }

        internal static string Return_Machine_Alert_Setting {
            get {
                return ResourceManager.GetString("Return_Machine_Alert_Setting", resourceCulture);
            }
        }

        internal static string Notice_Occurrence {
            get {
                return ResourceManager.GetString("Notice_Occurrence", resourceCulture);
            }
        }

        internal static string Now_Due_Occurrence {
            get {
                return ResourceManager.GetString("Now_Due_Occurrence", resourceCulture);
            }
        }

        internal static string Less_Than {
            get {
                return ResourceManager.GetString("Less_Than", resourceCulture);
            }
        }

        internal static string Return_Machine_Area_Map_Screen_Title {
            get {
                return ResourceManager.GetString("Return_Machine_Area_Map_Screen_Title", resourceCulture);
            }
        }

        internal static string Area_Register_Button {
            get {
                return ResourceManager.GetString("Area_Register_Button", resourceCulture);
            }
        }

        internal static string Area_Determine_Button {
            get {
                return ResourceManager.GetString("Area_Determine_Button", resourceCulture);
            }
        }

        internal static string ReturnMachine_AreaMachinesList_Title {
            get {
                return ResourceManager.GetString("ReturnMachine_AreaMachinesList_Title", resourceCulture);
            }
        }

        internal static string ReturnMachine_AreaTab_Title {
            get {
                return ResourceManager.GetString("ReturnMachine_AreaTab_Title", resourceCulture);
            }
        }

        internal static string ReturnMachine_MachinesTab_Title {
            get {
                return ResourceManager.GetString("ReturnMachine_MachinesTab_Title", resourceCulture);
            }
        }

        internal static string Save_Delete {
            get {
                return ResourceManager.GetString("Save_Delete", resourceCulture);
            }
        }

        internal static string Register_ReturnMachine {
            get {
                return ResourceManager.GetString("Register_ReturnMachine", resourceCulture);
            }
        }

        internal static string ReturnMachine_Save_Message {
            get {
                return ResourceManager.GetString("ReturnMachine_Save_Message", resourceCulture);
            }
        }

        internal static string ReturnMachine_Save_Success_Message {
            get {
                return ResourceManager.GetString("ReturnMachine_Save_Success_Message", resourceCulture);
            }
        }

        internal static string ReturnMachineSearch_ScreenTitle {
            get {
                return ResourceManager.GetString("ReturnMachineSearch_ScreenTitle", resourceCulture);
            }
        }

        internal static string ReturnMachine_Remove_Message {
            get {
                return ResourceManager.GetString("ReturnMachine_Remove_Message", resourceCulture);
            }
        }

        internal static string ReturnMachine_Remove_Complete {
            get {
                return ResourceManager.GetString("ReturnMachine_Remove_Complete", resourceCulture);
            }
        }

        internal static string ReturnMachine_Area_Regist {
            get {
                return ResourceManager.GetString("ReturnMachine_Area_Regist", resourceCulture);
            }
        }

        internal static string ReturnMachine_Area_Remove {
            get {
                return ResourceManager.GetString("ReturnMachine_Area_Remove", resourceCulture);
            }
        }

        internal static string ReturnMachine_customerName {
            get {
                return ResourceManager.GetString("ReturnMachine_customerName", resourceCulture);
            }
        }

        internal static string ReturnMachine_Valid_Incorrect_Message {
            get {
                return ResourceManager.GetString("ReturnMachine_Valid_Incorrect_Message", resourceCulture);
            }
        }

        internal static string Top_ReturnMachine_NoData {
            get {
                return ResourceManager.GetString("Top_ReturnMachine_NoData", resourceCulture);
            }
        }

        internal static string Anketo_input_screentitle {
            get {
                return ResourceManager.GetString("Anketo_input_screentitle", resourceCulture);
            }
        }

        internal static string Anketo_input_answerUser_placeholder {
            get {
                return ResourceManager.GetString("Anketo_input_answerUser_placeholder", resourceCulture);
            }
        }

        internal static string Anketo_input_position_placeholder {
            get {
                return ResourceManager.GetString("Anketo_input_position_placeholder", resourceCulture);
            }
        }

        internal static string Anketo_input_companyName {
            get {
                return ResourceManager.GetString("Anketo_input_companyName", resourceCulture);
            }
        }

        internal static string Anketo_input_answerUser {
            get {
                return ResourceManager.GetString("Anketo_input_answerUser", resourceCulture);
            }
        }

        internal static string Anketo_input_position {
            get {
                return ResourceManager.GetString("Anketo_input_position", resourceCulture);
            }
        }

        internal static string Anketo_input_date {
            get {
                return ResourceManager.GetString("Anketo_input_date", resourceCulture);
            }
        }

        internal static string Anketo_NumberView_Clear {
            get {
                return ResourceManager.GetString("Anketo_NumberView_Clear", resourceCulture);
            }
        }

        internal static string Anketo_hour {
            get {
                return ResourceManager.GetString("Anketo_hour", resourceCulture);
            }
        }

        internal static string Router_hour {
            get {
                return ResourceManager.GetString("Router_hour", resourceCulture);
            }
        }

        internal static string Anketo_minute {
            get {
                return ResourceManager.GetString("Anketo_minute", resourceCulture);
            }
        }

        internal static string Anketo_validate_question {
            get {
                return ResourceManager.GetString("Anketo_validate_question", resourceCulture);
            }
        }

        internal static string Anketo_save_confirm {
            get {
                return ResourceManager.GetString("Anketo_save_confirm", resourceCulture);
            }
        }

        internal static string Anketo_save_success {
            get {
                return ResourceManager.GetString("Anketo_save_success", resourceCulture);
            }
        }

        internal static string Anketo_save_btn {
            get {
                return ResourceManager.GetString("Anketo_save_btn", resourceCulture);
            }
        }

        internal static string Survey_ScreenTitle {
            get {
                return ResourceManager.GetString("Survey_ScreenTitle", resourceCulture);
            }
        }

        internal static string Survey_History_ScreenTitle {
            get {
                return ResourceManager.GetString("Survey_History_ScreenTitle", resourceCulture);
            }
        }

        internal static string Survey_History_Header {
            get {
                return ResourceManager.GetString("Survey_History_Header", resourceCulture);
            }
        }

        internal static string Survey_Register_Header {
            get {
                return ResourceManager.GetString("Survey_Register_Header", resourceCulture);
            }
        }

        internal static string Survey_Limit_Header {
            get {
                return ResourceManager.GetString("Survey_Limit_Header", resourceCulture);
            }
        }

        internal static string Survey_Name_Header {
            get {
                return ResourceManager.GetString("Survey_Name_Header", resourceCulture);
            }
        }

        internal static string Survey_Input_Date_Header {
            get {
                return ResourceManager.GetString("Survey_Input_Date_Header", resourceCulture);
            }
        }

        internal static string Survey_Input_Status_Header {
            get {
                return ResourceManager.GetString("Survey_Input_Status_Header", resourceCulture);
            }
        }

        internal static string Survey_Input_Temporary {
            get {
                return ResourceManager.GetString("Survey_Input_Temporary", resourceCulture);
            }
        }

        internal static string Survey_Position_Header {
            get {
                return ResourceManager.GetString("Survey_Position_Header", resourceCulture);
            }
        }

        internal static string Survey_Statistics_ScreenTitle {
            get {
                return ResourceManager.GetString("Survey_Statistics_ScreenTitle", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Target_Header {
            get {
                return ResourceManager.GetString("Survey_Statistics_Target_Header", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Achievement_Header {
            get {
                return ResourceManager.GetString("Survey_Statistics_Achievement_Header", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Achievement_Rate_Header {
            get {
                return ResourceManager.GetString("Survey_Statistics_Achievement_Rate_Header", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Percent {
            get {
                return ResourceManager.GetString("Survey_Statistics_Percent", resourceCulture);
            }
        }

        internal static string Survey_Statistics_People {
            get {
                return ResourceManager.GetString("Survey_Statistics_People", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Evaluation {
            get {
                return ResourceManager.GetString("Survey_Statistics_Evaluation", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Compae {
            get {
                return ResourceManager.GetString("Survey_Statistics_Compae", resourceCulture);
            }
        }

        internal static string Survey_Statistics_HourMeter {
            get {
                return ResourceManager.GetString("Survey_Statistics_HourMeter", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Number {
            get {
                return ResourceManager.GetString("Survey_Statistics_Number", resourceCulture);
            }
        }

        internal static string Survey_Statistics_PeopleNumber {
            get {
                return ResourceManager.GetString("Survey_Statistics_PeopleNumber", resourceCulture);
            }
        }

        internal static string Survey_Statistics_ServicesBlandChartTitle {
            get {
                return ResourceManager.GetString("Survey_Statistics_ServicesBlandChartTitle", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Bland {
            get {
                return ResourceManager.GetString("Survey_Statistics_Bland", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Confirmation {
            get {
                return ResourceManager.GetString("Survey_Statistics_Confirmation", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Priority {
            get {
                return ResourceManager.GetString("Survey_Statistics_Priority", resourceCulture);
            }
        }

        internal static string Survey_Statistics_CSPoint {
            get {
                return ResourceManager.GetString("Survey_Statistics_CSPoint", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Item {
            get {
                return ResourceManager.GetString("Survey_Statistics_Item", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Free_Input_ScreenTitle {
            get {
                return ResourceManager.GetString("Survey_Statistics_Free_Input_ScreenTitle", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Answer {
            get {
                return ResourceManager.GetString("Survey_Statistics_Answer", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Applivable_Uses {
            get {
                return ResourceManager.GetString("Survey_Statistics_Applivable_Uses", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Year {
            get {
                return ResourceManager.GetString("Survey_Statistics_Year", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Search_ModelType {
            get {
                return ResourceManager.GetString("Survey_Statistics_Search_ModelType", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Search_Model {
            get {
                return ResourceManager.GetString("Survey_Statistics_Search_Model", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Graph_ServiceCoverHrChart {
            get {
                return ResourceManager.GetString("Survey_Statistics_Graph_ServiceCoverHrChart", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Graph_EvaluationItem {
            get {
                return ResourceManager.GetString("Survey_Statistics_Graph_EvaluationItem", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Graph_ServiceBestBland {
            get {
                return ResourceManager.GetString("Survey_Statistics_Graph_ServiceBestBland", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Graph_ServiceEvaluationPriority {
            get {
                return ResourceManager.GetString("Survey_Statistics_Graph_ServiceEvaluationPriority", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Graph_PeriodicInspection {
            get {
                return ResourceManager.GetString("Survey_Statistics_Graph_PeriodicInspection", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Graph_MaintenanceReason {
            get {
                return ResourceManager.GetString("Survey_Statistics_Graph_MaintenanceReason", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Graph_ImportanceInPurchasing {
            get {
                return ResourceManager.GetString("Survey_Statistics_Graph_ImportanceInPurchasing", resourceCulture);
            }
        }

        internal static string Survey_Statistics_Graph_ExpectedService {
            get {
                return ResourceManager.GetString("Survey_Statistics_Graph_ExpectedService", resourceCulture);
            }
        }

        internal static string Construction_ScreenTitle {
            get {
                return ResourceManager.GetString("Construction_ScreenTitle", resourceCulture);
            }
        }

        internal static string UC_Search_Construction {
            get {
                return ResourceManager.GetString("UC_Search_Construction", resourceCulture);
            }
        }

        internal static string Construction_History_ScreenTitle {
            get {
                return ResourceManager.GetString("Construction_History_ScreenTitle", resourceCulture);
            }
        }

        internal static string Construction_Report_Date_Header {
            get {
                return ResourceManager.GetString("Construction_Report_Date_Header", resourceCulture);
            }
        }

        internal static string Construction_Report_User_Header {
            get {
                return ResourceManager.GetString("Construction_Report_User_Header", resourceCulture);
            }
        }

        internal static string Construction_Research_Location_Header {
            get {
                return ResourceManager.GetString("Construction_Research_Location_Header", resourceCulture);
            }
        }

        internal static string Construction_Input_ScreenTitle {
            get {
                return ResourceManager.GetString("Construction_Input_ScreenTitle", resourceCulture);
            }
        }

        internal static string Construction_WorkVolume {
            get {
                return ResourceManager.GetString("Construction_WorkVolume", resourceCulture);
            }
        }

        internal static string Construction_ReportCountry {
            get {
                return ResourceManager.GetString("Construction_ReportCountry", resourceCulture);
            }
        }

        internal static string Construction_MaterialType {
            get {
                return ResourceManager.GetString("Construction_MaterialType", resourceCulture);
            }
        }

        internal static string Construction_Unknown {
            get {
                return ResourceManager.GetString("Construction_Unknown", resourceCulture);
            }
        }

        internal static string Construction_MaterialTemperature {
            get {
                return ResourceManager.GetString("Construction_MaterialTemperature", resourceCulture);
            }
        }

        internal static string Construction_OutsideAirTemperature {
            get {
                return ResourceManager.GetString("Construction_OutsideAirTemperature", resourceCulture);
            }
        }

        internal static string Construction_PlateTemperature {
            get {
                return ResourceManager.GetString("Construction_PlateTemperature", resourceCulture);
            }
        }

        internal static string Construction_WorkType {
            get {
                return ResourceManager.GetString("Construction_WorkType", resourceCulture);
            }
        }

        internal static string Construction_SpotSituation {
            get {
                return ResourceManager.GetString("Construction_SpotSituation", resourceCulture);
            }
        }

        internal static string Construction_PavementDistance {
            get {
                return ResourceManager.GetString("Construction_PavementDistance", resourceCulture);
            }
        }

        internal static string Construction_PavementWidth {
            get {
                return ResourceManager.GetString("Construction_PavementWidth", resourceCulture);
            }
        }

        internal static string Construction_PavementWidthTo_Flg {
            get {
                return ResourceManager.GetString("Construction_PavementWidthTo_Flg", resourceCulture);
            }
        }

        internal static string Construction_PavementThicknessLeveling {
            get {
                return ResourceManager.GetString("Construction_PavementThicknessLeveling", resourceCulture);
            }
        }

        internal static string Construction_Left {
            get {
                return ResourceManager.GetString("Construction_Left", resourceCulture);
            }
        }

        internal static string Construction_Center {
            get {
                return ResourceManager.GetString("Construction_Center", resourceCulture);
            }
        }

        internal static string Construction_Right {
            get {
                return ResourceManager.GetString("Construction_Right", resourceCulture);
            }
        }

        internal static string Construction_ConstructionSpeed {
            get {
                return ResourceManager.GetString("Construction_ConstructionSpeed", resourceCulture);
            }
        }

        internal static string Construction_LevelingCylinderScale {
            get {
                return ResourceManager.GetString("Construction_LevelingCylinderScale", resourceCulture);
            }
        }

        internal static string Construction_ManualThicknessScale {
            get {
                return ResourceManager.GetString("Construction_ManualThicknessScale", resourceCulture);
            }
        }

        internal static string Construction_StepAdjustmentScale {
            get {
                return ResourceManager.GetString("Construction_StepAdjustmentScale", resourceCulture);
            }
        }

        internal static string Construction_Crown {
            get {
                return ResourceManager.GetString("Construction_Crown", resourceCulture);
            }
        }

        internal static string Construction_SlopeCrown {
            get {
                return ResourceManager.GetString("Construction_SlopeCrown", resourceCulture);
            }
        }

        internal static string Construction_StretchMoldBoardHeight {
            get {
                return ResourceManager.GetString("Construction_StretchMoldBoardHeight", resourceCulture);
            }
        }

        internal static string Construction_TampaRotations {
            get {
                return ResourceManager.GetString("Construction_TampaRotations", resourceCulture);
            }
        }

        internal static string Construction_WithoutTampa {
            get {
                return ResourceManager.GetString("Construction_WithoutTampa", resourceCulture);
            }
        }

        internal static string Construction_TampaAutoFunction {
            get {
                return ResourceManager.GetString("Construction_TampaAutoFunction", resourceCulture);
            }
        }

        internal static string Construction_Using {
            get {
                return ResourceManager.GetString("Construction_Using", resourceCulture);
            }
        }

        internal static string Construction_NotUsing {
            get {
                return ResourceManager.GetString("Construction_NotUsing", resourceCulture);
            }
        }

        internal static string Construction_Use {
            get {
                return ResourceManager.GetString("Construction_Use", resourceCulture);
            }
        }

        internal static string Construction_Nonuse {
            get {
                return ResourceManager.GetString("Construction_Nonuse", resourceCulture);
            }
        }

        internal static string Construction_VibratorRotations {
            get {
                return ResourceManager.GetString("Construction_VibratorRotations", resourceCulture);
            }
        }

        internal static string Construction_ScrewHeight {
            get {
                return ResourceManager.GetString("Construction_ScrewHeight", resourceCulture);
            }
        }

        internal static string Construction_ScrewHeight_Top {
            get {
                return ResourceManager.GetString("Construction_ScrewHeight_Top", resourceCulture);
            }
        }

        internal static string Construction_ScrewHeight_Middle {
            get {
                return ResourceManager.GetString("Construction_ScrewHeight_Middle", resourceCulture);
            }
        }

        internal static string Construction_ScrewHeight_Bottom {
            get {
                return ResourceManager.GetString("Construction_ScrewHeight_Bottom", resourceCulture);
            }
        }

        internal static string Construction_ScrewSpeedScale {
            get {
                return ResourceManager.GetString("Construction_ScrewSpeedScale", resourceCulture);
            }
        }

        internal static string Construction_ConveyorSpeedScale {
            get {
                return ResourceManager.GetString("Construction_ConveyorSpeedScale", resourceCulture);
            }
        }

        internal static string Construction_ScrewFlowControlUse {
            get {
                return ResourceManager.GetString("Construction_ScrewFlowControlUse", resourceCulture);
            }
        }

        internal static string Construction_AgcUse {
            get {
                return ResourceManager.GetString("Construction_AgcUse", resourceCulture);
            }
        }

        internal static string Construction_AgcType {
            get {
                return ResourceManager.GetString("Construction_AgcType", resourceCulture);
            }
        }

        internal static string Construction_AgcType_Skiing {
            get {
                return ResourceManager.GetString("Construction_AgcType_Skiing", resourceCulture);
            }
        }

        internal static string Construction_AgcType_Ultrasound {
            get {
                return ResourceManager.GetString("Construction_AgcType_Ultrasound", resourceCulture);
            }
        }

        internal static string Construction_AgcType_Contact {
            get {
                return ResourceManager.GetString("Construction_AgcType_Contact", resourceCulture);
            }
        }

        internal static string Construction_ExtensionScrew {
            get {
                return ResourceManager.GetString("Construction_ExtensionScrew", resourceCulture);
            }
        }

        internal static string Construction_PavementTroubleOccured {
            get {
                return ResourceManager.GetString("Construction_PavementTroubleOccured", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble1 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble1", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble2 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble2", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble3 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble3", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble4 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble4", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble5 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble5", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble6 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble6", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble7 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble7", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble8 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble8", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble9 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble9", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble10 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble10", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble11 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble11", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble12 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble12", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble13 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble13", resourceCulture);
            }
        }

        internal static string Construction_PavementTrouble14 {
            get {
                return ResourceManager.GetString("Construction_PavementTrouble14", resourceCulture);
            }
        }

        internal static string Construction_A3TroubleShoot {
            get {
                return ResourceManager.GetString("Construction_A3TroubleShoot", resourceCulture);
            }
        }

        internal static string Construction_TonnageMixedMaterials {
            get {
                return ResourceManager.GetString("Construction_TonnageMixedMaterials", resourceCulture);
            }
        }

        internal static string Construction_CustomerEvaluation {
            get {
                return ResourceManager.GetString("Construction_CustomerEvaluation", resourceCulture);
            }
        }

        internal static string Construction_CustomerEvaluationExplanation {
            get {
                return ResourceManager.GetString("Construction_CustomerEvaluationExplanation", resourceCulture);
            }
        }

        internal static string Construction_Save_Message {
            get {
                return ResourceManager.GetString("Construction_Save_Message", resourceCulture);
            }
        }

        internal static string Construction_Save_Warning_Message {
            get {
                return ResourceManager.GetString("Construction_Save_Warning_Message", resourceCulture);
            }
        }

        internal static string Construction_Save_Success_Message {
            get {
                return ResourceManager.GetString("Construction_Save_Success_Message", resourceCulture);
            }
        }

        internal static string Construction_Delete_Message {
            get {
                return ResourceManager.GetString("Construction_Delete_Message", resourceCulture);
            }
        }

        internal static string Construction_Delete_Success_Message {
            get {
                return ResourceManager.GetString("Construction_Delete_Success_Message", resourceCulture);
            }
        }

        internal static string Route_guidance_kilometer {
            get {
                return ResourceManager.GetString("Route_guidance_kilometer", resourceCulture);
            }
        }

        internal static string Route_guidance_meter {
            get {
                return ResourceManager.GetString("Route_guidance_meter", resourceCulture);
            }
        }

        internal static string Route_lock_screen_warning {
            get {
                return ResourceManager.GetString("Route_lock_screen_warning", resourceCulture);
            }
        }

        internal static string Route_start_button {
            get {
                return ResourceManager.GetString("Route_start_button", resourceCulture);
            }
        }

        internal static string Route_exit_button {
            get {
                return ResourceManager.GetString("Route_exit_button", resourceCulture);
            }
        }

        internal static string Route_end {
            get {
                return ResourceManager.GetString("Route_end", resourceCulture);
            }
        }

        internal static string paint_undo {
            get {
                return ResourceManager.GetString("paint_undo", resourceCulture);
            }
        }

        internal static string paint_clear {
            get {
                return ResourceManager.GetString("paint_clear", resourceCulture);
            }
        }

        internal static string paint_close_confirm {
            get {
                return ResourceManager.GetString("paint_close_confirm", resourceCulture);
            }
        }

        internal static string photo_take {
            get {
                return ResourceManager.GetString("photo_take", resourceCulture);
            }
        }

        internal static string Construction_RearSlope {
            get {
                return ResourceManager.GetString("Construction_RearSlope", resourceCulture);
            }
        }

        internal static string Construction_RearAttack {
            get {
                return ResourceManager.GetString("Construction_RearAttack", resourceCulture);
            }
        }

        internal static string Construction_Shrink {
            get {
                return ResourceManager.GetString("Construction_Shrink", resourceCulture);
            }
        }

        internal static string Construction_Middle {
            get {
                return ResourceManager.GetString("Construction_Middle", resourceCulture);
            }
        }

        internal static string Construction_Stretch {
            get {
                return ResourceManager.GetString("Construction_Stretch", resourceCulture);
            }
        }

        internal static string Sw2_Clear_Part_Info_Date_Msg {
            get {
                return ResourceManager.GetString("Sw2_Clear_Part_Info_Date_Msg", resourceCulture);
            }
        }

        internal static string sw2_report_status {
            get {
                return ResourceManager.GetString("sw2_report_status", resourceCulture);
            }
        }

        internal static string sw2_telephone {
            get {
                return ResourceManager.GetString("sw2_telephone", resourceCulture);
            }
        }

        internal static string sw2_dealer_customer_cd_1 {
            get {
                return ResourceManager.GetString("sw2_dealer_customer_cd_1", resourceCulture);
            }
        }

        internal static string sw2_dealer_customer_cd_2 {
            get {
                return ResourceManager.GetString("sw2_dealer_customer_cd_2", resourceCulture);
            }
        }

        internal static string sw2_customer_select {
            get {
                return ResourceManager.GetString("sw2_customer_select", resourceCulture);
            }
        }

        internal static string Sw2_Report_No_Improvement_Work {
            get {
                return ResourceManager.GetString("Sw2_Report_No_Improvement_Work", resourceCulture);
            }
        }

        internal static string sw2_report_input_cannot_exchange {
            get {
                return ResourceManager.GetString("sw2_report_input_cannot_exchange", resourceCulture);
            }
        }

        internal static string sw2_report_customer_info_msg2 {
            get {
                return ResourceManager.GetString("sw2_report_customer_info_msg2", resourceCulture);
            }
        }

        internal static string sw2_report_customer_info_dialog_title {
            get {
                return ResourceManager.GetString("sw2_report_customer_info_dialog_title", resourceCulture);
            }
        }

        internal static string Sw2_report_delete_confirm_msg {
            get {
                return ResourceManager.GetString("Sw2_report_delete_confirm_msg", resourceCulture);
            }
        }

        internal static string Sw2_All {
            get {
                return ResourceManager.GetString("Sw2_All", resourceCulture);
            }
        }

        internal static string Sw2_Have {
            get {
                return ResourceManager.GetString("Sw2_Have", resourceCulture);
            }
        }

        internal static string Sw2_None {
            get {
                return ResourceManager.GetString("Sw2_None", resourceCulture);
            }
        }

        internal static string Sw2_Atr_Unapproved {
            get {
                return ResourceManager.GetString("Sw2_Atr_Unapproved", resourceCulture);
            }
        }

        internal static string Sw2_Survey_Inputed {
            get {
                return ResourceManager.GetString("Sw2_Survey_Inputed", resourceCulture);
            }
        }

        internal static string Sw2_History {
            get {
                return ResourceManager.GetString("Sw2_History", resourceCulture);
            }
        }

        internal static string Sw2_Register {
            get {
                return ResourceManager.GetString("Sw2_Register", resourceCulture);
            }
        }

        internal static string Sw2_Periodic_Inspection {
            get {
                return ResourceManager.GetString("Sw2_Periodic_Inspection", resourceCulture);
            }
        }

        internal static string Sw2_Free_Patrol {
            get {
                return ResourceManager.GetString("Sw2_Free_Patrol", resourceCulture);
            }
        }

        internal static string Sw2_Delivery {
            get {
                return ResourceManager.GetString("Sw2_Delivery", resourceCulture);
            }
        }

        internal static string Sw2_Technical {
            get {
                return ResourceManager.GetString("Sw2_Technical", resourceCulture);
            }
        }

        internal static string Sw2_Claim {
            get {
                return ResourceManager.GetString("Sw2_Claim", resourceCulture);
            }
        }

        internal static string Sw2_Edit {
            get {
                return ResourceManager.GetString("Sw2_Edit", resourceCulture);
            }
        }

        internal static string Sw2_Register_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Register_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_CMP_SWC {
            get {
                return ResourceManager.GetString("Sw2_CMP_SWC", resourceCulture);
            }
        }

        internal static string Sw2_CMP_SWC_Grid {
            get {
                return ResourceManager.GetString("Sw2_CMP_SWC_Grid", resourceCulture);
            }
        }

        internal static string Sw2_Report_Campaign {
            get {
                return ResourceManager.GetString("Sw2_Report_Campaign", resourceCulture);
            }
        }

        internal static string Sw2_Report_080 {
            get {
                return ResourceManager.GetString("Sw2_Report_080", resourceCulture);
            }
        }

        internal static string Sw2_Report_090 {
            get {
                return ResourceManager.GetString("Sw2_Report_090", resourceCulture);
            }
        }

        internal static string Sw2_Survey {
            get {
                return ResourceManager.GetString("Sw2_Survey", resourceCulture);
            }
        }

        internal static string Sw2_Survey_Restarting {
            get {
                return ResourceManager.GetString("Sw2_Survey_Restarting", resourceCulture);
            }
        }

        internal static string Sw2_ApplyVoteDate {
            get {
                return ResourceManager.GetString("Sw2_ApplyVoteDate", resourceCulture);
            }
        }

        internal static string Sw2_Submitter {
            get {
                return ResourceManager.GetString("Sw2_Submitter", resourceCulture);
            }
        }

        internal static string Sw2_Document_No {
            get {
                return ResourceManager.GetString("Sw2_Document_No", resourceCulture);
            }
        }

        internal static string Sw2_Report_Type {
            get {
                return ResourceManager.GetString("Sw2_Report_Type", resourceCulture);
            }
        }

        internal static string Sw2_QR_Error_msg {
            get {
                return ResourceManager.GetString("Sw2_QR_Error_msg", resourceCulture);
            }
        }

        internal static string Sw2_Parts_No_Null_Msg {
            get {
                return ResourceManager.GetString("Sw2_Parts_No_Null_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Failure_Occur_Date_Null_Msg {
            get {
                return ResourceManager.GetString("Sw2_Failure_Occur_Date_Null_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Failure_Inspection_Date_Null_Msg {
            get {
                return ResourceManager.GetString("Sw2_Failure_Inspection_Date_Null_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Report_Input_Block_Error_Msg {
            get {
                return ResourceManager.GetString("Sw2_Report_Input_Block_Error_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Report_Copy_Report_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Report_Copy_Report_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Report_Get_DateTime_Now_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Report_Get_DateTime_Now_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Report_Input_Save_DraftTransfer_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Report_Input_Save_DraftTransfer_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Report_Input_Save_Temp_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Report_Input_Save_Temp_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Anketo_temp_save_success {
            get {
                return ResourceManager.GetString("Anketo_temp_save_success", resourceCulture);
            }
        }

        internal static string Sw2_Survey_Input_Save_Temp_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Survey_Input_Save_Temp_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Report_Input_Save_Draft_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Report_Input_Save_Draft_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Report_Input_Save_Transfer_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Report_Input_Save_Transfer_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Report_Input_Save_Remand_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Report_Input_Save_Remand_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Report_Input_Save_Approval_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Report_Input_Save_Approval_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Temporarily_Save {
            get {
                return ResourceManager.GetString("Sw2_Temporarily_Save", resourceCulture);
            }
        }

        internal static string Sw2_Temporarily_Save_button {
            get {
                return ResourceManager.GetString("Sw2_Temporarily_Save_button", resourceCulture);
            }
        }

        internal static string Survey_Temporarily_Save_button {
            get {
                return ResourceManager.GetString("Survey_Temporarily_Save_button", resourceCulture);
            }
        }

        internal static string Sw2_Draft_Transfer {
            get {
                return ResourceManager.GetString("Sw2_Draft_Transfer", resourceCulture);
            }
        }

        internal static string Sw2_Draft {
            get {
                return ResourceManager.GetString("Sw2_Draft", resourceCulture);
            }
        }

        internal static string Sw2_Transfer {
            get {
                return ResourceManager.GetString("Sw2_Transfer", resourceCulture);
            }
        }

        internal static string Sw2_Remand {
            get {
                return ResourceManager.GetString("Sw2_Remand", resourceCulture);
            }
        }

        internal static string Sw2_approval {
            get {
                return ResourceManager.GetString("Sw2_approval", resourceCulture);
            }
        }

        internal static string Sw2_Duplicate {
            get {
                return ResourceManager.GetString("Sw2_Duplicate", resourceCulture);
            }
        }

        internal static string Sw2_Report {
            get {
                return ResourceManager.GetString("Sw2_Report", resourceCulture);
            }
        }

        internal static string Sw2_Serial_No {
            get {
                return ResourceManager.GetString("Sw2_Serial_No", resourceCulture);
            }
        }

        internal static string Sw2_Pin_Machine_Number {
            get {
                return ResourceManager.GetString("Sw2_Pin_Machine_Number", resourceCulture);
            }
        }

        internal static string Sw2_Incomplete_Improvement_Work {
            get {
                return ResourceManager.GetString("Sw2_Incomplete_Improvement_Work", resourceCulture);
            }
        }

        internal static string Sw2_Yes {
            get {
                return ResourceManager.GetString("Sw2_Yes", resourceCulture);
            }
        }

        internal static string Sw2_Service_Org_Name {
            get {
                return ResourceManager.GetString("Sw2_Service_Org_Name", resourceCulture);
            }
        }

        internal static string Sw2_Management_Status {
            get {
                return ResourceManager.GetString("Sw2_Management_Status", resourceCulture);
            }
        }

        internal static string Sw2_Draft_Date {
            get {
                return ResourceManager.GetString("Sw2_Draft_Date", resourceCulture);
            }
        }

        internal static string Sw2_Report_Type_2 {
            get {
                return ResourceManager.GetString("Sw2_Report_Type_2", resourceCulture);
            }
        }

        internal static string Sw2_Delete_Part_Info_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Delete_Part_Info_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Clear_Part_Info_Confirm_Msg {
            get {
                return ResourceManager.GetString("Sw2_Clear_Part_Info_Confirm_Msg", resourceCulture);
            }
        }

        internal static string Sw2_Machine_Info {
            get {
                return ResourceManager.GetString("Sw2_Machine_Info", resourceCulture);
            }
        }

        internal static string Sw2_Hours {
            get {
                return ResourceManager.GetString("Sw2_Hours", resourceCulture);
            }
        }

        internal static string Sw2_machine_working_days {
            get {
                return ResourceManager.GetString("Sw2_machine_working_days", resourceCulture);
            }
        }

        internal static string Sw2_Additional_Application {
            get {
                return ResourceManager.GetString("Sw2_Additional_Application", resourceCulture);
            }
        }

        internal static string Sw2_Inspection_Date {
            get {
                return ResourceManager.GetString("Sw2_Inspection_Date", resourceCulture);
            }
        }

        internal static string Sw2_Reported_Date {
            get {
                return ResourceManager.GetString("Sw2_Reported_Date", resourceCulture);
            }
        }

        internal static string Sw2_Claim_Submitted_Date {
            get {
                return ResourceManager.GetString("Sw2_Claim_Submitted_Date", resourceCulture);
            }
        }

        internal static string Sw2_ATR_Issued_Date {
            get {
                return ResourceManager.GetString("Sw2_ATR_Issued_Date", resourceCulture);
            }
        }

        internal static string Sw2_Machine_Arrival_Date {
            get {
                return ResourceManager.GetString("Sw2_Machine_Arrival_Date", resourceCulture);
            }
        }

        internal static string Sw2_Select {
            get {
                return ResourceManager.GetString("Sw2_Select", resourceCulture);
            }
        }

        internal static string Sw2_Details {
            get {
                return ResourceManager.GetString("Sw2_Details", resourceCulture);
            }
        }

        internal static string Sw2_Warranty {
            get {
                return ResourceManager.GetString("Sw2_Warranty", resourceCulture);
            }
        }

        internal static string Sw2_Warranty_Name {
            get {
                return ResourceManager.GetString("Sw2_Warranty_Name", resourceCulture);
            }
        }

        internal static string Sw2_Arrival_Inspection_Date {
            get {
                return ResourceManager.GetString("Sw2_Arrival_Inspection_Date", resourceCulture);
            }
        }

        internal static string Sw2_Operating_Location_Country {
            get {
                return ResourceManager.GetString("Sw2_Operating_Location_Country", resourceCulture);
            }
        }

        internal static string Sw2_Operating_Location_Prefecture {
            get {
                return ResourceManager.GetString("Sw2_Operating_Location_Prefecture", resourceCulture);
            }
        }

        internal static string Sw2_Operating_Location_City {
            get {
                return ResourceManager.GetString("Sw2_Operating_Location_City", resourceCulture);
            }
        }

        internal static string Sw2_Machine_Attachment {
            get {
                return ResourceManager.GetString("Sw2_Machine_Attachment", resourceCulture);
            }
        }

        internal static string Sw2_Attachment_Comment {
            get {
                return ResourceManager.GetString("Sw2_Attachment_Comment", resourceCulture);
            }
        }

        internal static string Sw2_Job_Application {
            get {
                return ResourceManager.GetString("Sw2_Job_Application", resourceCulture);
            }
        }

        internal static string Sw2_Job_Application_Comment {
            get {
                return ResourceManager.GetString("Sw2_Job_Application_Comment", resourceCulture);
            }
        }

        internal static string Sw2_Customer_Code_Search {
            get {
                return ResourceManager.GetString("Sw2_Customer_Code_Search", resourceCulture);
            }
        }

        internal static string Sw2_Report_History {
            get {
                return ResourceManager.GetString("Sw2_Report_History", resourceCulture);
            }
        }

        internal static string Sw2_Report_History_2 {
            get {
                return ResourceManager.GetString("Sw2_Report_History_2", resourceCulture);
            }
        }

        internal static string Sw2_Answer {
            get {
                return ResourceManager.GetString("Sw2_Answer", resourceCulture);
            }
        }

        internal static string Sw2_Date {
            get {
                return ResourceManager.GetString("Sw2_Date", resourceCulture);
            }
        }

        internal static string Sw2_Organization {
            get {
                return ResourceManager.GetString("Sw2_Organization", resourceCulture);
            }
        }

        internal static string Sw2_Processing_Person {
            get {
                return ResourceManager.GetString("Sw2_Processing_Person", resourceCulture);
            }
        }

        internal static string Sw2_Application_Type {
            get {
                return ResourceManager.GetString("Sw2_Application_Type", resourceCulture);
            }
        }

        internal static string Sw2_Comment {
            get {
                return ResourceManager.GetString("Sw2_Comment", resourceCulture);
            }
        }

        internal static string Sw2_Inspection_Result {
            get {
                return ResourceManager.GetString("Sw2_Inspection_Result", resourceCulture);
            }
        }

        internal static string Sw2_Inspection_Type {
            get {
                return ResourceManager.GetString("Sw2_Inspection_Type", resourceCulture);
            }
        }

        internal static string Sw2_delivery_Type {
            get {
                return ResourceManager.GetString("Sw2_delivery_Type", resourceCulture);
            }
        }

        internal static string Sw2_Result {
            get {
                return ResourceManager.GetString("Sw2_Result", resourceCulture);
            }
        }

        internal static string Sw2_Bug {
            get {
                return ResourceManager.GetString("Sw2_Bug", resourceCulture);
            }
        }

        internal static string Sw2_Details_Of_Defects_And_Issues {
            get {
                return ResourceManager.GetString("Sw2_Details_Of_Defects_And_Issues", resourceCulture);
            }
        }

        internal static string Sw2_Failure_Info {
            get {
                return ResourceManager.GetString("Sw2_Failure_Info", resourceCulture);
            }
        }

        internal static string Sw2_Overview_Reason_For_Implementation {
            get {
                return ResourceManager.GetString("Sw2_Overview_Reason_For_Implementation", resourceCulture);
            }
        }

        internal static string Sw2_Failure_Date {
            get {
                return ResourceManager.GetString("Sw2_Failure_Date", resourceCulture);
            }
        }

        internal static string Sw2_Repair_Completion_Date_And_Time {
            get {
                return ResourceManager.GetString("Sw2_Repair_Completion_Date_And_Time", resourceCulture);
            }
        }

        internal static string Sw2_Dealer_Claim_No {
            get {
                return ResourceManager.GetString("Sw2_Dealer_Claim_No", resourceCulture);
            }
        }

        internal static string Sw2_Primary_Causal_Part {
            get {
                return ResourceManager.GetString("Sw2_Primary_Causal_Part", resourceCulture);
            }
        }

        internal static string Sw2_Parts_Name {
            get {
                return ResourceManager.GetString("Sw2_Parts_Name", resourceCulture);
            }
        }

        internal static string Sw2_Subject {
            get {
                return ResourceManager.GetString("Sw2_Subject", resourceCulture);
            }
        }

        internal static string Sw2_Problem_as_Diagnosed {
            get {
                return ResourceManager.GetString("Sw2_Problem_as_Diagnosed", resourceCulture);
            }
        }

        internal static string Sw2_Corrective_Action {
            get {
                return ResourceManager.GetString("Sw2_Corrective_Action", resourceCulture);
            }
        }

        internal static string Sw2_Additional_Comments {
            get {
                return ResourceManager.GetString("Sw2_Additional_Comments", resourceCulture);
            }
        }

        internal static string Sw2_Other {
            get {
                return ResourceManager.GetString("Sw2_Other", resourceCulture);
            }
        }

        internal static string Sw2_Answer_Required {
            get {
                return ResourceManager.GetString("Sw2_Answer_Required", resourceCulture);
            }
        }

        internal static string Sw2_MTTR {
            get {
                return ResourceManager.GetString("Sw2_MTTR", resourceCulture);
            }
        }

        internal static string Sw2_Contact_DateTime {
            get {
                return ResourceManager.GetString("Sw2_Contact_DateTime", resourceCulture);
            }
        }

        internal static string Sw2_Site_Arrival_Time {
            get {
                return ResourceManager.GetString("Sw2_Site_Arrival_Time", resourceCulture);
            }
        }

        internal static string Sw2_Time_Now {
            get {
                return ResourceManager.GetString("Sw2_Time_Now", resourceCulture);
            }
        }

        internal static string Sw2_Second {
            get {
                return ResourceManager.GetString("Sw2_Second", resourceCulture);
            }
        }

        internal static string sw2_repair_type {
            get {
                return ResourceManager.GetString("sw2_repair_type", resourceCulture);
            }
        }

        internal static string Sw2_Existence_Of_Parts_Arrangement {
            get {
                return ResourceManager.GetString("Sw2_Existence_Of_Parts_Arrangement", resourceCulture);
            }
        }

        internal static string Sw2_Part_Replacement {
            get {
                return ResourceManager.GetString("Sw2_Part_Replacement", resourceCulture);
            }
        }

        internal static string Sw2_Machine_Condition_At_The_Time_Of_Malfunction {
            get {
                return ResourceManager.GetString("Sw2_Machine_Condition_At_The_Time_Of_Malfunction", resourceCulture);
            }
        }

        internal static string Sw2_Classification {
            get {
                return ResourceManager.GetString("Sw2_Classification", resourceCulture);
            }
        }

        internal static string Sw2_Tpno1 {
            get {
                return ResourceManager.GetString("Sw2_Tpno1", resourceCulture);
            }
        }

        internal static string Sw2_Area_1 {
            get {
                return ResourceManager.GetString("Sw2_Area_1", resourceCulture);
            }
        }

        internal static string Sw2_Part_1 {
            get {
                return ResourceManager.GetString("Sw2_Part_1", resourceCulture);
            }
        }

        internal static string Sw2_Symptom_1 {
            get {
                return ResourceManager.GetString("Sw2_Symptom_1", resourceCulture);
            }
        }

        internal static string Sw2_Attachment_Crack_1 {
            get {
                return ResourceManager.GetString("Sw2_Attachment_Crack_1", resourceCulture);
            }
        }

        internal static string Sw2_Tpno2 {
            get {
                return ResourceManager.GetString("Sw2_Tpno2", resourceCulture);
            }
        }

        internal static string Sw2_Area_2 {
            get {
                return ResourceManager.GetString("Sw2_Area_2", resourceCulture);
            }
        }

        internal static string Sw2_Part_2 {
            get {
                return ResourceManager.GetString("Sw2_Part_2", resourceCulture);
            }
        }

        internal static string Sw2_Symptom_2 {
            get {
                return ResourceManager.GetString("Sw2_Symptom_2", resourceCulture);
            }
        }

        internal static string Sw2_Attachment_Crack_2 {
            get {
                return ResourceManager.GetString("Sw2_Attachment_Crack_2", resourceCulture);
            }
        }

        internal static string Sw2_Tpno3 {
            get {
                return ResourceManager.GetString("Sw2_Tpno3", resourceCulture);
            }
        }

        internal static string Sw2_Area_3 {
            get {
                return ResourceManager.GetString("Sw2_Area_3", resourceCulture);
            }
        }

        internal static string Sw2_Part_3 {
            get {
                return ResourceManager.GetString("Sw2_Part_3", resourceCulture);
            }
        }

        internal static string Sw2_Symptom_3 {
            get {
                return ResourceManager.GetString("Sw2_Symptom_3", resourceCulture);
            }
        }

        internal static string Sw2_Attachment_Crack_3 {
            get {
                return ResourceManager.GetString("Sw2_Attachment_Crack_3", resourceCulture);
            }
        }

        internal static string Sw2_Part {
            get {
                return ResourceManager.GetString("Sw2_Part", resourceCulture);
            }
        }

        internal static string Sw2_Return_Destination {
            get {
                return ResourceManager.GetString("Sw2_Return_Destination", resourceCulture);
            }
        }

        internal static string Sw2_Return_Deadline {
            get {
                return ResourceManager.GetString("Sw2_Return_Deadline", resourceCulture);
            }
        }

        internal static string Sw2_Return_Method {
            get {
                return ResourceManager.GetString("Sw2_Return_Method", resourceCulture);
            }
        }

        internal static string Sw2_Responsible_Factory {
            get {
                return ResourceManager.GetString("Sw2_Responsible_Factory", resourceCulture);
            }
        }

        internal static string Sw2_Sales_Company {
            get {
                return ResourceManager.GetString("Sw2_Sales_Company", resourceCulture);
            }
        }

        internal static string Sw2_Group {
            get {
                return ResourceManager.GetString("Sw2_Group", resourceCulture);
            }
        }

        internal static string Sw2_Agency_Report {
            get {
                return ResourceManager.GetString("Sw2_Agency_Report", resourceCulture);
            }
        }

        internal static string Sw2_Memo_1 {
            get {
                return ResourceManager.GetString("Sw2_Memo_1", resourceCulture);
            }
        }

        internal static string Sw2_Notes_Fenlaria {
            get {
                return ResourceManager.GetString("Sw2_Notes_Fenlaria", resourceCulture);
            }
        }

        internal static string Sw2_Part_Name {
            get {
                return ResourceManager.GetString("Sw2_Part_Name", resourceCulture);
            }
        }

        internal static string Sw2_Serial_Number {
            get {
                return ResourceManager.GetString("Sw2_Serial_Number", resourceCulture);
            }
        }

        internal static string Sw2_Number {
            get {
                return ResourceManager.GetString("Sw2_Number", resourceCulture);
            }
        }

        internal static string Sw2_Shipped {
            get {
                return ResourceManager.GetString("Sw2_Shipped", resourceCulture);
            }
        }

        internal static string Sw2_Sales_Company_Receipt {
            get {
                return ResourceManager.GetString("Sw2_Sales_Company_Receipt", resourceCulture);
            }
        }

        internal static string Sw2_Factory___Manufacturer_Receipt {
            get {
                return ResourceManager.GetString("Sw2_Factory___Manufacturer_Receipt", resourceCulture);
            }
        }

        internal static string Sw2_Storage_Bin {
            get {
                return ResourceManager.GetString("Sw2_Storage_Bin", resourceCulture);
            }
        }

        internal static string Sw2_Sent_Receive {
            get {
                return ResourceManager.GetString("Sw2_Sent_Receive", resourceCulture);
            }
        }

        internal static string Sw2_Parts_Shipped_Date {
            get {
                return ResourceManager.GetString("Sw2_Parts_Shipped_Date", resourceCulture);
            }
        }

        internal static string Sw2_Parts_Shipping_Information {
            get {
                return ResourceManager.GetString("Sw2_Parts_Shipping_Information", resourceCulture);
            }
        }

        internal static string Sw2_Parts_Received_Date_TELVILIN_TORVODOR {
            get {
                return ResourceManager.GetString("Sw2_Parts_Received_Date_TELVILIN_TORVODOR", resourceCulture);
            }
        }

        internal static string Sw2_Comment_at_Receipt_TELVILIN_TORVODOR {
            get {
                return ResourceManager.GetString("Sw2_Comment_at_Receipt_TELVILIN_TORVODOR", resourceCulture);
            }
        }

        internal static string Sw2_Failed_Parts_Shipping_Date_TELVILIN_TORVODOR {
            get {
                return ResourceManager.GetString("Sw2_Failed_Parts_Shipping_Date_TELVILIN_TORVODOR", resourceCulture);
            }
        }

        internal static string Sw2_Failed_Parts_Shipping_Info_TELVILIN_TORVODOR {
            get {
                return ResourceManager.GetString("Sw2_Failed_Parts_Shipping_Info_TELVILIN_TORVODOR", resourceCulture);
            }
        }

        internal static string Sw2_Parts_Received_Date_FENLARIA {
            get {
                return ResourceManager.GetString("Sw2_Parts_Received_Date_FENLARIA", resourceCulture);
            }
        }

        internal static string Sw2_Comment_at_Receipt_FENLARIA {
            get {
                return ResourceManager.GetString("Sw2_Comment_at_Receipt_FENLARIA", resourceCulture);
            }
        }

        internal static string Sw2_Distributor_Reporting_Date_FENLARIA {
            get {
                return ResourceManager.GetString("Sw2_Distributor_Reporting_Date_FENLARIA", resourceCulture);
            }
        }

        internal static string Sw2_Survey_Results_FENLARIA {
            get {
                return ResourceManager.GetString("Sw2_Survey_Results_FENLARIA", resourceCulture);
            }
        }

        internal static string Sw2_Add_Part {
            get {
                return ResourceManager.GetString("Sw2_Add_Part", resourceCulture);
            }
        }

        internal static string Sw2_Additional_Items {
            get {
                return ResourceManager.GetString("Sw2_Additional_Items", resourceCulture);
            }
        }

        internal static string Sw2_Description {
            get {
                return ResourceManager.GetString("Sw2_Description", resourceCulture);
            }
        }

        internal static string Sw2_Period_Months {
            get {
                return ResourceManager.GetString("Sw2_Period_Months", resourceCulture);
            }
        }

        internal static string Sw2_Number_Of_Inspections {
            get {
                return ResourceManager.GetString("Sw2_Number_Of_Inspections", resourceCulture);
            }
        }

        internal static string Sw2_Additional_Attachment {
            get {
                return ResourceManager.GetString("Sw2_Additional_Attachment", resourceCulture);
            }
        }

        internal static string Sw2_Part_No {
            get {
                return ResourceManager.GetString("Sw2_Part_No", resourceCulture);
            }
        }

        internal static string Sw2_Date_Added {
            get {
                return ResourceManager.GetString("Sw2_Date_Added", resourceCulture);
            }
        }

        internal static string Sw2_Parts_Info {
            get {
                return ResourceManager.GetString("Sw2_Parts_Info", resourceCulture);
            }
        }

        internal static string Sw2_QrNo {
            get {
                return ResourceManager.GetString("Sw2_QrNo", resourceCulture);
            }
        }

        internal static string Sw2_PNav_Order_Number {
            get {
                return ResourceManager.GetString("Sw2_PNav_Order_Number", resourceCulture);
            }
        }

        internal static string Sw2_List_Price {
            get {
                return ResourceManager.GetString("Sw2_List_Price", resourceCulture);
            }
        }

        internal static string Sw2_Delivery_Flag {
            get {
                return ResourceManager.GetString("Sw2_Delivery_Flag", resourceCulture);
            }
        }

        internal static string Sw2_Claim_Qty {
            get {
                return ResourceManager.GetString("Sw2_Claim_Qty", resourceCulture);
            }
        }

        internal static string Sw2_Defective_Product_Sn {
            get {
                return ResourceManager.GetString("Sw2_Defective_Product_Sn", resourceCulture);
            }
        }

        internal static string Sw2_Order_Date {
            get {
                return ResourceManager.GetString("Sw2_Order_Date", resourceCulture);
            }
        }

        internal static string Sw2_New_SN {
            get {
                return ResourceManager.GetString("Sw2_New_SN", resourceCulture);
            }
        }

        internal static string Sw2_Arrive_Date {
            get {
                return ResourceManager.GetString("Sw2_Arrive_Date", resourceCulture);
            }
        }

        internal static string Sw2_Part_Register {
            get {
                return ResourceManager.GetString("Sw2_Part_Register", resourceCulture);
            }
        }

        internal static string Sw2_Add_New {
            get {
                return ResourceManager.GetString("Sw2_Add_New", resourceCulture);
            }
        }

        internal static string Sw2_Title {
            get {
                return ResourceManager.GetString("Sw2_Title", resourceCulture);
            }
        }

        internal static string Sw2_File_Attachment {
            get {
                return ResourceManager.GetString("Sw2_File_Attachment", resourceCulture);
            }
        }

        internal static string Sw2_Signature {
            get {
                return ResourceManager.GetString("Sw2_Signature", resourceCulture);
            }
        }

        internal static string Sw2_Undo {
            get {
                return ResourceManager.GetString("Sw2_Undo", resourceCulture);
            }
        }

        internal static string Sw2_Clear {
            get {
                return ResourceManager.GetString("Sw2_Clear", resourceCulture);
            }
        }

        internal static string Sw2_Save {
            get {
                return ResourceManager.GetString("Sw2_Save", resourceCulture);
            }
        }

        internal static string Sw2_Machine_Image_Group_Title {
            get {
                return ResourceManager.GetString("Sw2_Machine_Image_Group_Title", resourceCulture);
            }
        }

        internal static string Sw2_Other_Image_Group_Title {
            get {
                return ResourceManager.GetString("Sw2_Other_Image_Group_Title", resourceCulture);
            }
        }

        internal static string Sw2_Video_Image_Group_Title {
            get {
                return ResourceManager.GetString("Sw2_Video_Image_Group_Title", resourceCulture);
            }
        }

        internal static string Sw2_Image_Group_Title {
            get {
                return ResourceManager.GetString("Sw2_Image_Group_Title", resourceCulture);
            }
        }

        internal static string Sw2_Error_Data_Changed {
            get {
                return ResourceManager.GetString("Sw2_Error_Data_Changed", resourceCulture);
            }
        }

        internal static string Knav_user_not_found {
            get {
                return ResourceManager.GetString("Knav_user_not_found", resourceCulture);
            }
        }

        internal static string Knav_init_error {
            get {
                return ResourceManager.GetString("Knav_init_error", resourceCulture);
            }
        }

        internal static string Cyvobex_app_disabled_msg {
            get {
                return ResourceManager.GetString("Cyvobex_app_disabled_msg", resourceCulture);
            }
        }

        internal static string Sw2_app_disabled_msg {
            get {
                return ResourceManager.GetString("Sw2_app_disabled_msg", resourceCulture);
            }
        }

        internal static string take_video {
            get {
                return ResourceManager.GetString("take_video", resourceCulture);
            }
        }

        internal static string take_photo {
            get {
                return ResourceManager.GetString("take_photo", resourceCulture);
            }
        }

        internal static string img_sw2_machine_detail_survey {
            get {
                return ResourceManager.GetString("img_sw2_machine_detail_survey", resourceCulture);
            }
        }

        internal static string img_sw2_machine_detail_report {
            get {
                return ResourceManager.GetString("img_sw2_machine_detail_report", resourceCulture);
            }
        }

        internal static string img_sw2_machine_detail_survey_disable {
            get {
                return ResourceManager.GetString("img_sw2_machine_detail_survey_disable", resourceCulture);
            }
        }

        internal static string img_sw2_machine_detail_report_disable {
            get {
                return ResourceManager.GetString("img_sw2_machine_detail_report_disable", resourceCulture);
            }
        }

        internal static string img_sw2_report_register {
            get {
                return ResourceManager.GetString("img_sw2_report_register", resourceCulture);
            }
        }

        internal static string img_sw2_report_register_disable {
            get {
                return ResourceManager.GetString("img_sw2_report_register_disable", resourceCulture);
            }
        }

        internal static string img_bottomBar_Home_Active_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_Home_Active_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_Machine_Active_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_Machine_Active_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_Dtc_Active_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_Dtc_Active_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_Report_Active_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_Report_Active_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_periodic_Active_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_periodic_Active_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_report_input_active_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_report_input_active_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_survey_input_active_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_survey_input_active_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_survey_summary_Active_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_survey_summary_Active_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_worklist_active_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_worklist_active_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_Home_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_Home_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_Machine_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_Machine_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_Dtc_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_Dtc_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_Report_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_Report_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_Periodic_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_Periodic_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_report_input_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_report_input_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_survey_input_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_survey_input_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_worklist_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_worklist_Button", resourceCulture);
            }
        }

        internal static string img_bottomBar_survey_summary_Button {
            get {
                return ResourceManager.GetString("img_bottomBar_survey_summary_Button", resourceCulture);
            }
        }

        internal static string img_top_dtc_button {
            get {
                return ResourceManager.GetString("img_top_dtc_button", resourceCulture);
            }
        }

        internal static string img_top_report_button {
            get {
                return ResourceManager.GetString("img_top_report_button", resourceCulture);
            }
        }

        internal static string img_top_report_input_button {
            get {
                return ResourceManager.GetString("img_top_report_input_button", resourceCulture);
            }
        }

        internal static string img_top_machine_select_button {
            get {
                return ResourceManager.GetString("img_top_machine_select_button", resourceCulture);
            }
        }

        internal static string img_top_work_list_button {
            get {
                return ResourceManager.GetString("img_top_work_list_button", resourceCulture);
            }
        }

        internal static string img_top_machine_button {
            get {
                return ResourceManager.GetString("img_top_machine_button", resourceCulture);
            }
        }

        internal static string img_top_return_machine_button {
            get {
                return ResourceManager.GetString("img_top_return_machine_button", resourceCulture);
            }
        }

        internal static string img_top_question_input_button {
            get {
                return ResourceManager.GetString("img_top_question_input_button", resourceCulture);
            }
        }

        internal static string img_top_survey_statistics_button {
            get {
                return ResourceManager.GetString("img_top_survey_statistics_button", resourceCulture);
            }
        }

        internal static string img_top_periodic_button {
            get {
                return ResourceManager.GetString("img_top_periodic_button", resourceCulture);
            }
        }

        internal static string img_turn_on_gps {
            get {
                return ResourceManager.GetString("img_turn_on_gps", resourceCulture);
            }
        }

        internal static string img_prev_month {
            get {
                return ResourceManager.GetString("img_prev_month", resourceCulture);
            }
        }

        internal static string img_next_month {
            get {
                return ResourceManager.GetString("img_next_month", resourceCulture);
            }
        }

        internal static string img_prev_week {
            get {
                return ResourceManager.GetString("img_prev_week", resourceCulture);
            }
        }

        internal static string img_next_week {
            get {
                return ResourceManager.GetString("img_next_week", resourceCulture);
            }
        }

        internal static string img_prev_day {
            get {
                return ResourceManager.GetString("img_prev_day", resourceCulture);
            }
        }

        internal static string img_next_day {
            get {
                return ResourceManager.GetString("img_next_day", resourceCulture);
            }
        }

        internal static string img_survey_ServiceCoverHrChart_button {
            get {
                return ResourceManager.GetString("img_survey_ServiceCoverHrChart_button", resourceCulture);
            }
        }

        internal static string img_survey_EvaluationItem_button {
            get {
                return ResourceManager.GetString("img_survey_EvaluationItem_button", resourceCulture);
            }
        }

        internal static string img_survey_ServiceBestBland_button {
            get {
                return ResourceManager.GetString("img_survey_ServiceBestBland_button", resourceCulture);
            }
        }

        internal static string img_survey_ServiceEvaluationPriority_button {
            get {
                return ResourceManager.GetString("img_survey_ServiceEvaluationPriority_button", resourceCulture);
            }
        }

        internal static string img_survey_PeriodicInspection_button {
            get {
                return ResourceManager.GetString("img_survey_PeriodicInspection_button", resourceCulture);
            }
        }

        internal static string img_survey_MaintenanceReason_button {
            get {
                return ResourceManager.GetString("img_survey_MaintenanceReason_button", resourceCulture);
            }
        }

        internal static string img_survey_ImportanceInPurchasing_button {
            get {
                return ResourceManager.GetString("img_survey_ImportanceInPurchasing_button", resourceCulture);
            }
        }

        internal static string img_survey_ExpectedService_button {
            get {
                return ResourceManager.GetString("img_survey_ExpectedService_button", resourceCulture);
            }
        }

        internal static string PeriodicServiceSearch_ScreenTitle {
            get {
                return ResourceManager.GetString("PeriodicServiceSearch_ScreenTitle", resourceCulture);
            }
        }

        internal static string UC_Search_Notice {
            get {
                return ResourceManager.GetString("UC_Search_Notice", resourceCulture);
            }
        }

        internal static string UC_Search_NowDue {
            get {
                return ResourceManager.GetString("UC_Search_NowDue", resourceCulture);
            }
        }

        internal static string UC_Search_Parts {
            get {
                return ResourceManager.GetString("UC_Search_Parts", resourceCulture);
            }
        }

        internal static string MachineSearch_Notice_NouDue {
            get {
                return ResourceManager.GetString("MachineSearch_Notice_NouDue", resourceCulture);
            }
        }

        internal static string PeriodicService_TimeUntilNextReplacement {
            get {
                return ResourceManager.GetString("PeriodicService_TimeUntilNextReplacement", resourceCulture);
            }
        }

        internal static string PeriodicService_DaysUntilNextReplacement {
            get {
                return ResourceManager.GetString("PeriodicService_DaysUntilNextReplacement", resourceCulture);
            }
        }

        internal static string PeriodicService_ReplacementDay {
            get {
                return ResourceManager.GetString("PeriodicService_ReplacementDay", resourceCulture);
            }
        }

        internal static string PeriodicService_About1day {
            get {
                return ResourceManager.GetString("PeriodicService_About1day", resourceCulture);
            }
        }

        internal static string PeriodicService_AboutNday {
            get {
                return ResourceManager.GetString("PeriodicService_AboutNday", resourceCulture);
            }
        }

        internal static string PeriodicService_Day {
            get {
                return ResourceManager.GetString("PeriodicService_Day", resourceCulture);
            }
        }

        internal static string PeriodicService_Days {
            get {
                return ResourceManager.GetString("PeriodicService_Days", resourceCulture);
            }
        }

        internal static string PeriodicService_ReplacementTime {
            get {
                return ResourceManager.GetString("PeriodicService_ReplacementTime", resourceCulture);
            }
        }

        internal static string PeriodicService_FormartMonthDate {
            get {
                return ResourceManager.GetString("PeriodicService_FormartMonthDate", resourceCulture);
            }
        }

        internal static string MachineSearch_Model {
            get {
                return ResourceManager.GetString("MachineSearch_Model", resourceCulture);
            }
        }

        internal static string img_TopBar_location {
            get {
                return ResourceManager.GetString("img_TopBar_location", resourceCulture);
            }
        }

        internal static string img_TopBar_model {
            get {
                return ResourceManager.GetString("img_TopBar_model", resourceCulture);
            }
        }

        internal static string img_top_Construction_button {
            get {
                return ResourceManager.GetString("img_top_Construction_button", resourceCulture);
            }
        }
    }
}
