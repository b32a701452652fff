/*
 * Keeps the app's state in static fields that any page or service reads and writes directly, with
 * no locking and no change notification, so a value set in one place is seen everywhere on the
 * next read. The enums fix the numbers exchanged with the server and the tags the pages use.
 * DeviceLanguage is worked out on each read from the current resource culture and
 * SupportedLanguages, so pointing that list at another set changes the reported language at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;

namespace CyvoBex
{
    /// <summary>
    /// The app's shared state: login, system flag, server URLs, device language, modes and the
    /// current function.
    /// </summary>
    public static class GlobalData
    {
        /// <summary>Request modes of userStatus; UserStatusService.GetInfoType shares the numbers.</summary>
        public enum Mode
        {
            Login = 0,
            Start = 1,
            Active = 2,
            SSO = 3
        }

        /// <summary>
        /// SystemFlg is nullable, so an unset flag (null) stays distinct from CyvoBex (0).
        /// </summary>
        public enum SystemFlgs
        {
            CyvoBex = 0,
            SW2 = 1,
            SSO_To_CyvoBex = 2,
            SSO_To_CyvoBex2 = 3
        }

        /// <summary>
        /// Three names share 0, so comparing values treats them as one setting, but ToString of 0
        /// may give any of the three names; compare by value, not by name.
        /// </summary>
        public enum SearchSettings
        {
            ManufacturerSN = 0,
            ManufacturerSerialNumber = 0,
            ManufactureSN = 0,
            MachineSerial = 1,
            CustomerManagementNo = 2
        }

        /// <summary>
        /// No explicit numbers: each member takes its position from 0, so inserting a member
        /// renumbers every member after it.
        /// </summary>
        public enum Functions
        {
            Home,
            Search,
            DTC,
            Periodic,
            Report,
            ReportInput,
            SurveyInput,
            SurveySummary,
            WorkList,
            Construction
        }

        /// <summary>
        /// The member names must equal the two-letter ISO language codes, because DeviceLanguage
        /// parses the culture's code into this enum by name.
        /// </summary>
        public enum DeviceLanguages
        {
            en = 0,
            ja = 1,
            th = 2,
            tr = 3,
            id = 4,
            zh = 5
        }

        public enum Unit
        {
            ISO = 0
        }

        /// <summary>Survey statistics graphs, in the order of the sub menu's tags.</summary>
        public enum GraphType
        {
            ServiceCoverHrChart = 0,
            EvaluationItem = 1,
            ServiceBestBland = 2,
            ServiceEvaluationPriority = 3,
            PeriodicInspection = 4,
            MaintenanceReason = 5,
            ImportanceInPurchasing = 6,
            ExpectedService = 7
        }

        public static readonly List<DeviceLanguages> App_Supported_Languages = new List<DeviceLanguages> { DeviceLanguages.en, DeviceLanguages.ja, DeviceLanguages.th, DeviceLanguages.tr, DeviceLanguages.id, DeviceLanguages.zh };
        public static readonly List<DeviceLanguages> Sw2_Supported_Languages = new List<DeviceLanguages> { DeviceLanguages.en, DeviceLanguages.ja };
        /// <summary>
        /// Shares the App list instance rather than a copy, so it holds the same languages as
        /// App_Supported_Languages.
        /// </summary>
        public static readonly List<DeviceLanguages> Survey_Supported_Languages = App_Supported_Languages;
        /// <summary>
        /// Not readonly: it starts as the App list and may be pointed at the Sw2 list, which limits
        /// DeviceLanguage to en and ja.
        /// </summary>
        public static List<DeviceLanguages> SupportedLanguages = App_Supported_Languages;

        // Server base URLs: set by the platform's start-up from its setting
        public static string ServiceBaseCyvoBexURL;
        public static string ServiceBaseSw2URL;
        public static string KNavURL;

        /// <summary>The language of the resources in use, English when it is not supported.</summary>
        public static DeviceLanguages DeviceLanguage
        {
            get
            {
                // Example: a culture of th-TH gives "th", which parses to th; with
                // SupportedLanguages set to the Sw2 list, th is not contained and en comes back. A
                // code that is no member, such as the invariant culture's "iv", also falls back to
                // en.
                var culture = AppResources.Culture ?? CultureInfo.CurrentUICulture;
                DeviceLanguages language;
                if (Enum.TryParse(culture.TwoLetterISOLanguageName, out language) && SupportedLanguages.Contains(language))
                    return language;
                return DeviceLanguages.en;
            }
        }

        // Login state
        public static bool IsLogined;
        public static string LoginID;
        public static string PassWord;
        /// <summary>
        /// UserID has no storage of its own; it reads LoginID.
        /// </summary>
        public static string UserID { get { return LoginID; } }
        public static string DeviceToken;
        public static string OneTimeToken;
        public static bool NotCheckAppVersion;
        public static bool IsOpenViaURL;
        public static OpenAppURL OpenUrl;
        public static SystemFlgs? SystemFlg;

        // User settings from userStatus
        public static SearchSettings SearchSetting;
        public static bool CustomerNamePrioritySetting;
        public static bool PDFFlag;
        public static bool DisplayLog;
        public static bool IsDebugMode;
        public static int routeGuidanceLockSpeed;
        public static string DefaultRangeSearchingDistance;
        public static bool AutoSearchFlg;
        public static bool returnMachineFlg;
        public static bool surveyFlg;
        public static bool constructionFlg;
        public static List<ImageModel> MachineTypeImage = new List<ImageModel>();
        public static List<ImageModel> AlertLevelMIconList = new List<ImageModel>();
        public static Xamarin.Forms.GoogleMaps.MapType MapType = Xamarin.Forms.GoogleMaps.MapType.Street;

        // Users of the two systems
        public static string CyvobexUserNumber;
        public static string CyvobexUserId;
        public static string CyvobexToken;
        public static string Sw2UserNumber;
        public static string Sw2UserId;
        public static string Sw2Token;
        public static bool sw2UserAuthority;
        public static bool Sw2AppLogFlg;
        public static bool Sw2ReportFlg;
        public static bool Sw2SurveyStatisticsFlg;
        public static bool Sw2ReportHistorySearchFlg;
        public static bool Sw2DisableFlg;

        // A report offered by a push notification
        public static bool openSw2ReportInputByPushNoti;
        public static string sw2DocumentNo;
        public static string sw2ReportType;

        public static Functions CurrentFuction = Functions.Home;
    }
}
