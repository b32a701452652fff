/*
 * Runs one HTTP call per Execuse for subclass services. A subclass sets Path, and may change
 * HTTPMethod, HttpContent or DataType, then calls Execuse, which shows the loading indicator. On a
 * background task, ExecuseHttp builds a GET query or a POST form or JSON body, sends it with the
 * cancellation token, and returns the body text or the raw response. That result goes to the
 * OnParse or OnFileDownloaded override, and then on the main thread to the callback and
 * OnPostSendRequest, which closes the indicator, logs and may show an error dialog. LastErrorCode
 * is shared by every stage, and each stage stops once it is no longer OK.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using CyvoBex.Commons;
using Xamarin.Forms;
using CyvoBex.Resources;
using CyvoBex.Pages.UC;
using System.Net.Http.Headers;

namespace CyvoBex.Services
{
    public class ServiceBase
    {
        /// <summary>
        /// StringResult makes ExecuseHttp read the body as text for OnParse; FileResult passes the
        /// unread HttpResponseMessage to OnFileDownloaded.
        /// </summary>
        public enum DataTypes
        {
            StringResult,
            FileResult
        };
       
        /// <summary>
        /// Used only for POST: FormUrlEncodedContent sends the parameters as form fields, and
        /// Application serialises them into a UTF-8 JSON body.
        /// </summary>
        public enum HttpContentTypes
        {
            FormUrlEncodedContent = 1,
            Application = 2
        };

        public HttpContentTypes HttpContent = HttpContentTypes.FormUrlEncodedContent;

        /// <summary>
        /// Format strings shared with subclasses; SurveyDetailService parses surveyDate with
        /// DATE_FORMAT.
        /// </summary>
        public const string DATE_FORMAT = "yyyy-MM-dd";
        public const string DATETIME_FORMAT = "yyyy-MM-dd HH:mm";
        public const string DATETIME_SECOND_FORMAT = "yyyy-MM-dd HH:mm:ss";
		public const string SW2_DATE_FORMAT = "yyyy/MM/dd";
        public const string SW2_DATETIME_FORMAT = "yyyy/MM/dd HH:mm";
        public const string SW2_DATETIME_SECOND_FORMAT = "yyyy-MM-dd HH:mm:ss.f";
        public const string SW2_DATETIME_SECOND_FORMAT_FFFFFF = "yyyy-MM-dd HH:mm:ss.ffffff";

        bool _ShowLoadingIndicator = true;

        /// <summary>
        /// <para><b>Jp:</b> 呼び出し口ロードィング画面のデフォルトを true に、同じサービスを何回も呼び出すと alert のスタッキングになります  </para>
        /// <para><b>En:</b>  Default is true, If a service is called multiple times, recursive alert will appear.  </para>
        /// </summary>
        public bool ShowLoadingIndicator
        {
            get { return _ShowLoadingIndicator; }
            set { _ShowLoadingIndicator = value; }
        }
        /// <summary>
        /// Set by Cancel and cleared only when the main-thread completion sees Cancelled. While it
        /// is set, Execuse throws, so the instance cannot start a new call until the cancelled one
        /// has finished.
        /// </summary>
        private bool IsCancelling = false;
        /// <summary>
        /// Its token goes to SendAsync. Once cancelled it stays cancelled, so Execuse swaps in a
        /// new source before the next call.
        /// </summary>
        public CancellationTokenSource tokenSource = new CancellationTokenSource();
        protected ServiceCallback callback;
        protected Dictionary<string, string> parameters = new Dictionary<string, string>();
        /// <summary>
        /// Replaced with a new client, with cookies off, on every ExecuseHttp call.
        /// </summary>
        private HttpClient httpClient;
        /// <summary>
        /// Relative endpoint set by the subclass before Execuse; URL appends it to the chosen base.
        /// </summary>
        protected string Path;
        /// <summary>
        /// Only GET and POST build a request; any other method makes ExecuseHttp return null
        /// without setting an error code.
        /// </summary>
        protected HttpMethod HTTPMethod = HttpMethod.Post;
        public virtual string URL
        {
            get
            {
                // The SW2 base URL is used only when the system flag is SW2 and the current call
                // allows it. Otherwise the CyvoBex base is used. GET requests get ".php" appended:
                // with Path "abc", GET gives base + "abc.php" and POST gives base + "abc".
                return (GlobalData.SystemFlg == GlobalData.SystemFlgs.SW2 &&  isEnableSw2Api ? GlobalData.ServiceBaseSw2URL : GlobalData.ServiceBaseCyvoBexURL) + Path + (HTTPMethod == HttpMethod.Get ? ".php" : "");
            }
        }
        /// <summary>
        /// Overwritten from the enableSw2Api argument of every Execuse, so URL follows the most
        /// recent call.
        /// </summary>
        private bool isEnableSw2Api = true;
        /// <summary>
        /// Reset to OK at the start of each Execuse, then written by Cancel, ExecuseHttp, parse
        /// overrides and the parse exception handler. The callback gets its final value.
        /// </summary>
        public ErrorCode LastErrorCode = ErrorCode.OK;
        /// <summary>
        /// Assigned only while the code is still OK and never cleared by Execuse. After a failure
        /// the callback receives what an earlier call left, or null on a new instance.
        /// </summary>
        public object LastParsedObject;
        public string downloadedFilePath;
        /// <summary>
        /// Raw body of the last string result; null when the request produced no text.
        /// </summary>
        public string LastJsonString;
        public object Tag;
        public DataTypes DataType;
        /// <summary>
        /// Cancelled is set before the token fires, so the TaskCanceledException handler keeps it
        /// instead of writing ConnectingFailed. The completion then skips the callback and clears
        /// IsCancelling.
        /// </summary>
        public void Cancel()
        {
            IsCancelling = true;
            LastErrorCode = ErrorCode.Cancelled;
            tokenSource.Cancel();
        }

        /// <summary>
        /// Called by Execuse on the caller's thread before the background task starts.
        /// </summary>
        public virtual void OnPreSendRequest()
        {
            if (ShowLoadingIndicator)
            {
                MainPage.Shared.ShowLoadingIndcator();
            }
        }

        /// <summary>
        /// Runs on the main thread after the callback, or after a cancelled call. Four codes are
        /// logged with the Path. A dialog appears only when showIfError is true and the code is
        /// neither OK nor Cancelled.
        /// </summary>
        public virtual void OnPostSendRequest(bool showIfError = true)
        {
            if (ShowLoadingIndicator)
            {
                MainPage.Shared.CloseLoadingIndcator();
            }
            if (LastErrorCode == ErrorCode.ServerError)
            {
                Log.WriteError(Path + ": An unexpected error occurred. Please contact the system administrator.");
            }
            else if (LastErrorCode == ErrorCode.HTTPError)
            {
                Log.WriteError(Path + ": We are currently unable to process your request. Please try again later.");
            }
            else if (LastErrorCode == ErrorCode.CyvobexAppUseError)
                    {
                        Log.WriteError(Path + ": Cyvobex app disabled");
                    }
                    else if (LastErrorCode == ErrorCode.Sw2AppUseError)
                    {
                        Log.WriteError(Path + ": Sw2 app disabled");
                    }
            if (showIfError && LastErrorCode != ErrorCode.OK && LastErrorCode != ErrorCode.Cancelled)
            {
                // Closes the indicator before the dialog even when ShowLoadingIndicator is false.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.CloseLoadingIndcator();
                });
                // For the two app-disabled codes, pressing OK closes the modal and passes the code
                // to AppDisableProcess; other codes only show the message.
                if (LastErrorCode == ErrorCode.CyvobexAppUseError ||
                    LastErrorCode == ErrorCode.Sw2AppUseError)
                {
                    MessageBox.Show("", GetErrorMessage(LastErrorCode), MessageBox.ButtonType.OK, (instance, result) =>
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                        MainPage.Shared.AppDisableProcess(LastErrorCode);
                    }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
                else
                {
                    MessageBox.Show("", GetErrorMessage(LastErrorCode), MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
            }
        }
        /// <summary>
        /// Override to parse result object
        /// &lt;br&gt;When DataType = FileResult, param jsonString is NULL, you should override OnFileDowloaded
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public virtual object OnParse(string jsonString)
        {
            return null;
        }

        /// <summary>
        /// Called instead of OnParse when DataType is FileResult. It receives the response unread
        /// and must read it itself; the default returns null.
        /// </summary>
        public virtual object OnFileDownloaded(HttpResponseMessage httpResponse)
        {
            return null;
        }
        /// <summary>
        /// Maps an error code to its localised text; codes without a case, including OK and
        /// Cancelled, give an empty string.
        /// </summary>
        public string GetErrorMessage(ErrorCode code)
        {
            switch (code)
            {
                case ErrorCode.ConnectingFailed:
                    return AppResources.Common_Error_ConnectingFailed;
                case ErrorCode.HTTPError:
                    return AppResources.Common_Error_HTTPError;
                case ErrorCode.JSONInvalid:
                    return AppResources.Common_Error_JSONInvalid;
                case ErrorCode.ServerError:
                    return AppResources.Common_Error_ExceptionMessage;
                case ErrorCode.Data_Big_Error:
                    return  AppResources.Common_Error1401_Data_Big_Error;
                case ErrorCode.ROuteLengthExceeed:
                    return AppResources.UC_MapView_Route_lenght_over;
                case ErrorCode.AuthRouteFaile:
                    return AppResources.UC_MapView_Route_authentication_failed;
                case ErrorCode.Center_Location_Not_Found:
                    return AppResources.Center_Location_Not_Found;
                case ErrorCode.Password_Different_Server:
                    return AppResources.ForgotPassword_Sw2_User;
                case ErrorCode.SW2_Save_Not_Match:
                    return AppResources.SW2_Save_Not_Match;
                case ErrorCode.SW2_Data_Has_Been_Changed:
                    return AppResources.Sw2_Error_Data_Changed;
                case ErrorCode.SW2_Data_Not_Found:
                    return AppResources.MachineSearch_No_Machine;
                case ErrorCode.KNav_User_Not_Found:
                    return AppResources.Knav_user_not_found;
                case ErrorCode.KNav_Init_Error:
                    return AppResources.Knav_init_error;
                case ErrorCode.CyvobexAppUseError:
                    return AppResources.Cyvobex_app_disabled_msg;
                case ErrorCode.Sw2AppUseError:
                    return AppResources.Sw2_app_disabled_msg;
                default:
                    return "";
            }
        }
        /// <summary>
        /// Stores the callback, parameters and SW2 flag first, so URL and the Begin log reflect
        /// this call. It then refuses to start while a cancel is pending, resets LastErrorCode and
        /// renews a cancelled token source. It returns at once; the result comes later through the
        /// callback on the main thread.
        /// </summary>
        protected void Execuse(Dictionary<string,string> parameters, ServiceCallback callback, bool enableSw2Api = true)
        {
            this.callback = callback;
            this.parameters = parameters;
            this.isEnableSw2Api = enableSw2Api;
            Log.WriteServiceCall(URL, Log.ServiceCallType.Begin, parameters, ErrorCode.OK);
            if (IsCancelling == true)
            {
                throw new Exception("Service was reused while it is cancelling!");
            }

            LastErrorCode = ErrorCode.OK;
            if (tokenSource.IsCancellationRequested)
            {
                tokenSource = new CancellationTokenSource();
            }
            OnPreSendRequest();


            // StartNew with an async lambda starts the work on the thread pool and is not awaited
            // here.
            Task.Factory.StartNew(async () =>
            {
                object result = await ExecuseHttp().ConfigureAwait(false);

                // OnParse and OnFileDownloaded run on a background thread. They run only while the
                // code is still OK, and they may set LastErrorCode themselves; an exception from
                // either counts as JSONInvalid, so the callback still runs.
                try
                {
                    if (DataType == DataTypes.StringResult)
                    {
                        LastJsonString = result != null ? result as string : null;
                        if (LastErrorCode == ErrorCode.OK)
                        {
                            LastParsedObject = OnParse(LastJsonString);
                        }
                    }
                    else
                    {
                        HttpResponseMessage httpResponse = result != null ? result as HttpResponseMessage : null;
                        if (LastErrorCode == ErrorCode.OK)
                        {
                            LastParsedObject = OnFileDownloaded(httpResponse);
                        }
                    }
                }
                catch (Exception e)
                {
                    LastErrorCode = ErrorCode.JSONInvalid;
                    Log.WriteError(e.Message, e);
                }

                // A cancelled call gets no callback and only clears IsCancelling. Every path ends
                // in OnPostSendRequest, using a subclass's override if it has one.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (LastErrorCode != ErrorCode.Cancelled)
                    {
                        if (LastErrorCode == ErrorCode.OK)
                        {
                            Log.WriteServiceCall(URL, Log.ServiceCallType.Success, parameters, LastErrorCode);
                        }
                        else
                        {
                            Log.WriteServiceCall(URL, Log.ServiceCallType.Failed, parameters, LastErrorCode);
                        }

                        callback?.Invoke(this, LastErrorCode, LastParsedObject);
                    }
                    else
                    {
                        IsCancelling = false;
                    }
                    OnPostSendRequest();
                });
            });
        }

        /// <summary>
        /// Keys and values are URL encoded and joined, so {a:1, b:2} becomes "a=1&amp;b=2". An
        /// empty dictionary gives "", which leaves a trailing "?" on the URL.
        /// </summary>
        private static string QueryString(IDictionary<string, string> dict)
        {
            var items = new List<string>();
            foreach (var kvp in dict)
                items.Add(Uri.EscapeDataString(kvp.Key) + "=" + Uri.EscapeDataString(kvp.Value ?? ""));
            return String.Join("&", items);
        }

        /// <summary>
        /// Checks LastErrorCode before building, after sending and after reading, so a Cancel at
        /// any of these points gives null. Returns text for StringResult and the response for
        /// FileResult.
        /// </summary>
        private async Task<object> ExecuseHttp() //Task<object> is string or HttpResponseMessage
        {
            try
            {
                if (LastErrorCode != ErrorCode.OK)
                {
                    return null;
                }
                // With UseCookies false the handler neither keeps cookies from responses nor adds
                // them to requests.
                HttpClientHandler handler = new HttpClientHandler()
                {
					UseCookies = false
                };
				
                HttpRequestMessage request;
                httpClient = new HttpClient(handler);
                
                if (HTTPMethod == HttpMethod.Get)
                {
                    // With URL base + "abc.php" and parameters {id: 5}, the request goes to base +
                    // "abc.php?id=5".
                    request = new HttpRequestMessage(HTTPMethod, string.Format("{0}?{1}", URL, QueryString(parameters)));
                }
                else if(HTTPMethod == HttpMethod.Post)
                {
                    request = new HttpRequestMessage(HTTPMethod, URL);
                    if (HttpContent == HttpContentTypes.Application)
                    {
                        var jsonString = Utility.DictionaryToJson(parameters).ToString();
                        request.Content = new StringContent(jsonString,
                                                            System.Text.Encoding.UTF8,
                                                            "application/json");//CONTENT-TYPE header
                    }
                    else
                        request.Content = new FormUrlEncodedContent(parameters);
                }
                else
                {
                    return null;
                }
                try
                {
                    HttpResponseMessage httpResponse = await httpClient.SendAsync(request, tokenSource.Token).ConfigureAwait(false);
                    if (LastErrorCode != ErrorCode.OK)
                    {
                        return null;
                    }
                    // Any non-2xx status becomes HTTPError, and the body is not read.
                    if (httpResponse.IsSuccessStatusCode)
                    {
                        if (DataType == DataTypes.StringResult)
                        {
                            string jsonString = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                            if (LastErrorCode != ErrorCode.OK)
                            {
                                return null;
                            }
                            
                            return jsonString;
                        }
                        else
                        {
                            return httpResponse;
                        }
                    }
                    else
                    {
                        LastErrorCode = ErrorCode.HTTPError;
                        return null;
                    }
                }
                catch (TaskCanceledException) //Task is cancelled, no result returned
                {
                    // This exception comes from Cancel through the token and also from an
                    // HttpClient timeout. A code that is still OK here means Cancel was not
                    // called, so it counts as ConnectingFailed.
                    if (LastErrorCode == ErrorCode.OK)
                    {
                        LastErrorCode = ErrorCode.ConnectingFailed;
                    }
                    return null;
                }
            }
            catch (Exception e)
            {
                // Any other failure, such as a network error, becomes ConnectingFailed and
                // overwrites any earlier code.
                LastErrorCode = ErrorCode.ConnectingFailed;
                Log.WriteError(e.Message, e);
                return null;
            }
        }
    }
}
