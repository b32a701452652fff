/*
 * Sends analytics through the IFirebase platform service, which DependencyService resolves. String
 * constants give callers shared names for events, event parameters and user properties. Each
 * static method looks up the service on every call and passes its arguments on. LogException first
 * combines the stack trace and the inner-exception details into one description. Log.WriteView and
 * Log.WriteError call into this class.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using static CyvoBex.GlobalData;

namespace CyvoBex.Commons
{
    public class Firebase
    {
        /// <summary>
        /// Event names passed to LogEvent as eventName; renaming one records the event under a new
        /// key, separate from its earlier entries.
        /// </summary>
        public const string FIREBASE_EVENT_NAME_LOGIN = "login";
        public const string FIREBASE_EVENT_NAME_LOGOUT = "logout";
        public const string FIREBASE_EVENT_NAME_ENTER_SCREEN = "enter_screen";
        public const string FIREBASE_EVENT_NAME_SEARCH_SCREEN = "search_machine";
        public const string FIREBASE_EVENT_NAME_ADD_FAVORITE = "add_favorite";
        public const string FIREBASE_EVENT_NAME_CHANGE_SETTINGS = "change_settings";
        public const string FIREBASE_EVENT_NAME_SEARCH_ROUTE = "search_route";
        public const string FIREBASE_EVENT_NAME_START_ROUTE_DIRECTION = "start_route_direction";
        public const string FIREBASE_EVENT_NAME_EXCEPTION = "exception";
        public const string FIREBASE_EVENT_NAME_API_ERROR = "api_error";
        public const string FIREBASE_EVENT_NAME_PDF_DOWNLOAD = "pdf_download";

        /// <summary>
        /// Keys for the dictionary passed to LogEvent; several of them have the same string value
        /// as the user-property keys further down.
        /// </summary>
        public const string FIREBASE_PARAMETER_USER_ID = "user_id";
        public const string FIREBASE_PARAMETER_LANGUAGE = "language";
        public const string FIREBASE_PARAMETER_OS_NAME = "os_name";
        public const string FIREBASE_PARAMETER_OS_VERSION = "os_version";
        public const string FIREBASE_PARAMETER_SCREEN_NAME = "screen_name";

        public const string FIREBASE_PARAMETER_SERIAL_NUMBER = "serial_number";
        public const string FIREBASE_PARAMETER_KEYWORD = "keywork";
        public const string FIREBASE_PARAMETER_CUSTOMER_MANAGEMENT_NO = "customer_management_no";
        public const string FIREBASE_PARAMETER_LBX_SERIAL_NUMBER = "lbx_serrial_number";
        public const string FIREBASE_PARAMETER_MANUFATURER_SN = "manufacturer_sn";
        public const string FIREBASE_PARAMETER_MODEL = "model";
        public const string FIREBASE_PARAMETER_WARNING_CURRENTLY_IN_PROGRESS = "warning_currently_in_progress";
        public const string FIREBASE_PARAMETER_WARNING_DATE = "warning_date";

        public const string FIREBASE_PARAMETER_FAVORITES = "favorites";

        public const string FIREBASE_PARAMETER_DISPLAY_SERIAL_NUMBER = "display_serial_number";
        public const string FIREBASE_PARAMETER_UNIT = "Unit";

        public const string FIREBASE_PARAMETER_EXCEPTION_MESSAGE = "exception_message";
        public const string FIREBASE_PARAMETER_EXCEPTION_STACK_TRACE = "exception_stack_trace";
        public const string FIREBASE_PARAMETER_INTERNAL_EXCEPTION_MESSAGE = "internal_exception_message";
        public const string FIREBASE_PARAMETER_INTERNAL_EXCEPTION_TRACE = "internal_exception_trace";

        public const string FIREBASE_PARAMETER_API_NAME = "api_name";
        public const string FIREBASE_PARAMETER_API_PARAMENTERS = "api_parameters";
        public const string FIREBASE_PARAMETER_ERROR_CODE = "error_code";
        public const string FIREBASE_PARAMETER_JSON_RESPONSE = "json_response";

        /// <summary>
        /// Keys for the dictionary passed to LogUserProperty.
        /// </summary>
        public const string FIREBASE_USER_PROPERTY_LANGUAGE = "language";
        public const string FIREBASE_USER_PROPERTY_OS_NAME = "os_name";
        public const string FIREBASE_USER_PROPERTY_OS_VERSION = "os_version";
        public const string FIREBASE_USER_PROPERTY_LOGIN_DATETIME = "login_time";
        public const string FIREBASE_USER_PROPERTY_MODEL_DTC_CODE = "model_dtc_code";

        /// <summary>
        /// Logs the event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="paramenters">Paramenters.</param>
        public static void LogEvent(string eventName, Dictionary<string, string> paramenters)
        {
            // DependencyService.Get returns null when no platform implementation is registered,
            // and the next line then throws NullReferenceException.
            IFirebase ifirebase = DependencyService.Get<IFirebase>();
            ifirebase.LogEvent(eventName, paramenters);
        }

        /// <summary>
        /// Logs the user property.
        /// </summary>
        /// <param name="properties">Properties.</param>
        public static void LogUserProperty(string userID, Dictionary<string, string> properties)
        {
            // userID and the dictionary are passed on unchanged; the platform implementation
            // decides how each pair is applied.
            IFirebase ifirebase = DependencyService.Get<IFirebase>();
            ifirebase.LogUserProperty(userID, properties);
        }

        public static void LogException(string message, string stackTrace, string innerExceptionMessage, string innerExceptionStackTrace)
        {
            // Example: stack "at A", inner message "oops" and inner stack "at B" give "**** Stack
            // Trace ***** \n at A ***** Inner Exception ******** oops \n at B". string.Format
            // prints a null argument as empty text.
            string description = string.Format("**** Stack Trace ***** \n {0} ***** Inner Exception ******** {1} \n {2}", stackTrace, innerExceptionMessage, innerExceptionStackTrace);
            IFirebase ifirebase = DependencyService.Get<IFirebase>();
            ifirebase.LogException(message, description);
        }
    }
}
