/*
 * Writes dated operation and error log files in a "Logs" folder under the documents folder, and
 * forwards screen views and exceptions to the Firebase wrapper. Init deletes files whose date is
 * more than 30 days old, then opens one stream per log kind for today. The two streams and their
 * file names are static state shared by every writer. All writes go through appendLine, which
 * silently drops text when its stream is null, so nothing is written before Init or OpenStream.
 * The two Load methods close the streams, join every file of one kind in name order, and then call
 * Init to reopen them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using static CyvoBex.GlobalData;

namespace CyvoBex.Commons
{
    public class Log
    {
        public enum LogType
        {
            ServiceCall = 0,
            View = 1,
            Error = 2,
            Action = 3,
        }

        /// <summary>
        /// Phase of a service call passed to WriteServiceCall; of the three, only Begin changes
        /// what that method does.
        /// </summary>
        public enum ServiceCallType
        {
            Begin = 0,
            Success = 1,
            Failed = 2
        }

        /// <summary>
        /// Each View line prints the member name, for example "[ShowModal]".
        /// </summary>
        public enum ScreenShowingType
        {
            ShowAsRoot = 0,
            ShowInSubFlow = 1,
            ShowPopup = 2,
            ShowModal = 3,
            BackTo = 4
        }

        /// <summary>
        /// Each Action line prints the member name through ToString.
        /// </summary>
        public enum ActionName
        {
            FindRoute = 0,
            Method = 1
        }

        private static string FolderName = "Logs";
        /// <summary>
        /// Opened by InitStream and kept open between writes. It is null before Init and after
        /// CloseStream, and appendLine ignores writes in that state.
        /// </summary>
        private static Stream OperationStream;
        private static Stream ErrorStream;
        private static string OperationFilename;
        private static string ErrorFilename;

        public static void Init()
        {
            // clear old log files
            ClearOldFile();

            // init stream
            OperationFilename = string.Format("Operation_{0}.log", DateTime.Today.ToString("yyyyMMdd"));
            // Files are named Operation_yyyyMMdd.log and Error_yyyyMMdd.log, so each calendar day
            // gets its own file and names sort in date order. InitStream returns null on any I/O
            // error, and logging then does nothing instead of throwing.
            OperationStream = InitStream(OperationFilename);
            ErrorFilename = string.Format("Error_{0}.log", DateTime.Today.ToString("yyyyMMdd"));
            ErrorStream = InitStream(ErrorFilename);
        }

        /// <summary>
        /// Deletes the folder and every file in it recursively; the static stream and file-name
        /// fields are left unchanged.
        /// </summary>
        public static void DeleteLogFolder()
        {
            // path folder
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FolderName);

            // check exits
            if (Directory.Exists(path))
            {
                // delete log folder
                Directory.Delete(path, true);
                System.Console.WriteLine("******************** Delete " + path);
            }
        }

        /// <summary>
        /// Calls Init only when at least one of the four fields is null, which is the state
        /// CloseStream leaves. If both streams are already open, the call does nothing.
        /// </summary>
        public static void OpenStream()
        {
            if (OperationStream == null || OperationFilename == null || ErrorStream == null || ErrorFilename == null)
            {
                Init();
            }
        }

        /// <summary>
        /// Sets all four fields to null, so the next OpenStream calls Init again.
        /// </summary>
        public static void CloseStream()
        {
            // close operation log
            if (OperationStream != null)
            {
                OperationStream.FlushAsync();
                OperationStream.Dispose();
                OperationStream = null;
            }
            if (OperationFilename != null)
            {
                OperationFilename = null;
            }

            // close error log
            if (ErrorStream != null)
            {
                ErrorStream.FlushAsync();
                ErrorStream.Dispose();
                ErrorStream = null;
            }
            if (ErrorFilename != null)
            {
                ErrorFilename = null;
            }
        }

        private static void ClearOldFile()
        {
            try
            {
                // get files
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FolderName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }

                // 30日以前のログを削除
                var files = Directory.GetFiles(path);
                // The cutoff is today minus 30 days written as a yyyyMMdd integer, so comparing
                // the numbers gives the same order as comparing the dates.
                int FilterDate = int.Parse(DateTime.Today.AddDays(-30).ToString("yyyyMMdd"));
                foreach (string file in files)
                {
                    try
                    {
                        // Splitting on '_' and '.' turns "Error_yyyyMMdd.log" into three parts,
                        // and part 1 is the date. A file name without that shape throws inside the
                        // inner try and the file is kept.
                        if (int.Parse(Path.GetFileName(file).Split("_.".ToCharArray())[1]) < FilterDate)
                        {
                            File.Delete(file);
                        }
                    }
                    catch (Exception e)
                    {
                        //対象外ファイル
                    }
                }
            }
            catch (Exception e)
            {
                // ignore error
            }
        }

        /// <summary>
        /// Creates the folder and an empty file when they are missing, then opens the file for
        /// writing at position 0. appendLine moves to the end before each write, so existing lines
        /// are kept.
        /// </summary>
        private static Stream InitStream(string filename)
        {
            try
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FolderName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string filepath = Path.Combine(path, filename);
                if (!File.Exists(filepath))
                {
                    File.Create(filepath).Dispose();
                }
                return File.OpenWrite(filepath);
            }
            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// Each entry is a newline, then GlobalData.SystemFlg, then ": ", then the text. Null or
        /// empty text is skipped. The method is async void, so callers continue without waiting for
        /// the write, and any write error is swallowed.
        /// </summary>
        public async static void appendLine(Stream stream, string text)
        {
            if (stream == null || string.IsNullOrEmpty(text))
            {
                return;
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes("\n" + GlobalData.SystemFlg.ToString() + ": " + text);
                // OpenWrite starts at the beginning of the file; without this seek, the first
                // write of a session would overwrite earlier lines.
                stream.Seek(0, SeekOrigin.End);
                await stream.WriteAsync(bytes, 0, bytes.Length)
                     .ConfigureAwait(continueOnCapturedContext: false);
                await stream.FlushAsync()
                    .ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception e)
            {
                // ignore error
            }
        }

        public static void WriteAction(ActionName action, string data)
        {
            // Writes "[time] [FindRoute] [data]"; null data prints as empty brackets.
            appendLine(OperationStream, string.Format("[{0}] [{1}] [{2}]", DateTime.Now.ToString(), action.ToString(), data != null ? data : ""));
        }

        /// <summary>
        /// Writes the error.
        /// </summary>
        /// <param name="message">Message.</param>
        /// <param name="exception">Exception.</param>
        public static void WriteError(string message, Exception exception = null)
        {
            // The exception goes to analytics first. A null or empty stack trace or
            // inner-exception value is sent as "".
            if (exception != null)
            {
                Firebase.LogException(exception.Message,
                                        string.IsNullOrEmpty(exception.StackTrace) ? "" : exception.StackTrace,
                                        exception.InnerException == null || string.IsNullOrEmpty(exception.InnerException.Message) ? "" : exception.InnerException.Message,
                                        exception.InnerException == null || string.IsNullOrEmpty(exception.InnerException.StackTrace) ? "" : exception.InnerException.StackTrace);
            }

            // The message line is always written. A second line, "Error: " plus the stack trace,
            // follows only when the exception has a stack trace.
            appendLine(ErrorStream, string.Format("[{0}] [Error] [{1}]", DateTime.Now.ToString(), message));
            if (exception != null && !string.IsNullOrEmpty(exception.StackTrace))
            {
                appendLine(ErrorStream, "Error: " + exception.StackTrace);
            }
        }

        public static void WriteView(string screenName, ScreenShowingType type, string parameter = "")
        {
            // Every view is also sent as an enter_screen event. parameter is stored under the
            // manufacturer_sn key, and a null or empty UserID is sent as "".
            Firebase.LogEvent(Firebase.FIREBASE_EVENT_NAME_ENTER_SCREEN, new Dictionary<string, string>{
                {Firebase.FIREBASE_PARAMETER_USER_ID, string.IsNullOrEmpty(GlobalData.UserID) ? "" : GlobalData.UserID},
                {Firebase.FIREBASE_PARAMETER_SCREEN_NAME, screenName},
                {Firebase.FIREBASE_PARAMETER_MANUFATURER_SN, parameter}
            });
            appendLine(OperationStream, string.Format("[{0}] [View] [{1}] [{2}]", DateTime.Now.ToString(), type.ToString(), screenName));
        }

        /// <summary>
        /// Writes the service call.
        /// </summary>
        /// <param name="url">URL.</param>
        /// <param name="type">Type.</param>
        /// <param name="parameters">Parameters.</param>
        /// <param name="code">Code.</param>
        public static void WriteServiceCall(string url, ServiceCallType type, Dictionary<string, string> parameters, Services.ErrorCode code)
        {
            // For Begin calls with parameters, the pairs are joined as "&key=value"; for example
            // {a:1, b:2} gives "&a=1&b=2".
            string urlPath = "";
            if (type == ServiceCallType.Begin && parameters != null && parameters.Count > 0)
            {
                foreach (var param in parameters)
                {
                    urlPath += string.Format("&{0}={1}", param.Key, param.Value);
                }
            }
        }

        /// <summary>
        /// Loads the operation log.
        /// </summary>
        /// <returns>The operation log.</returns>
        public static string LoadOperationLog()
        {
            try
            {
                CloseStream();

                string logTxt = "";
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FolderName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string[] files = Directory.GetFiles(path);
                List<string> logList = new List<string>();
                foreach (string file in files)
                {
                    string fileName = Path.GetFileName(file);
                    if (fileName.StartsWith("Operation", StringComparison.OrdinalIgnoreCase))
                    {
                        logList.Add(fileName);
                    }
                }
                // Sorting by name puts the files in date order because of the yyyyMMdd part. Files
                // are joined with no separator; each entry's leading newline keeps entries apart.
                logList.Sort();
                foreach (string log in logList)
                {
                    logTxt += File.ReadAllText(Path.Combine(path, log));
                }

                Init();

                return logTxt;
            }
            catch (Exception e)
            {
                // ignore errors
            }
            // After any error, null is returned and Init is skipped, so the streams stay closed
            // until OpenStream runs.
            return null;
        }

        /// <summary>
        /// Loads the error log.
        /// </summary>
        /// <returns>The error log.</returns>
        public static string LoadErrorLog()
        {
            try
            {
                CloseStream();

                string logTxt = "";
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), FolderName);
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                string[] files = Directory.GetFiles(path);
                List<string> logList = new List<string>();
                foreach (string file in files)
                {
                    string fileName = Path.GetFileName(file);
                    // Same steps as LoadOperationLog, but only for files whose names start with
                    // "Error", ignoring case.
                    if (fileName.StartsWith("Error", StringComparison.OrdinalIgnoreCase))
                    {
                        logList.Add(fileName);
                    }
                }
                logList.Sort();
                foreach (string log in logList)
                {
                    logTxt += File.ReadAllText(Path.Combine(path, log));
                }

                Init();

                return logTxt;
            }
            catch (Exception e)
            {
                // ignore errors
            }
            return null;
        }
    }
}
