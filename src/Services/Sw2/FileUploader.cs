using CyvoBex.Commons;
using CyvoBex.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// Extension that bounds how long a caller waits for a task.
    /// </summary>
    public static class AsyncExtensions
    {
        /// <summary>
        /// Adds a timeout to a task. Throws a <see cref="System.Net.WebException"/> if task timed out.
        /// When the timeout is hit, the existing task will continue to execute; it is up the the caller
        /// to properly dispose of the task.
        /// </summary>
        /// <typeparam name="T">The type returned by the task.</typeparam>
        /// <param name="task">The task to add the timeout to.</param>
        /// <param name="timeout">The time span to wait before timing out.</param>
        /// <returns>
        /// The <see cref="Task"/> with timeout.
        /// </returns>
        public static Task<T> WithTimeout<T>(this Task<T> task, TimeSpan timeout)
        {
            // A pool thread blocks on the task for up to the timeout. Timing out only stops the
            // wait; the inner task keeps running. The span is cast to int milliseconds, so 10
            // minutes becomes 600000.
            return Task.Factory.StartNew(() =>
            {
                // If the inner task faults, Wait rethrows its AggregateException, so the outer
                // task faults with that error rather than a timeout.
                if (task.Wait((int)timeout.TotalMilliseconds))
                {
                    return task.Result;
                }
                else
                {

                    throw new WebException("The operation has timed out", WebExceptionStatus.Timeout);
                }
            });

        }
    }

    /// <summary>
    /// Posts inspection photos with their codes and comments as one multipart/form-data request.
    /// </summary>
    public class FileUploaderService
    {

        /// <summary>
        /// Webサービス呼び出しパス
        /// </summary>
        private string CON_PATH_SURVEY_IMAGE_UPLOADER = GlobalData.ServiceBaseSw2URL + "fileUploador";
        private HttpWebRequest request;

        public bool UploadFileService(string sw2UserId, int deviceLanguage, List<FileUploadModel> filesUpload)
        {
            string postUrl = CON_PATH_SURVEY_IMAGE_UPLOADER;

            // 点検イメージ情報がない場合は終了
            if (filesUpload == null || filesUpload.Count == 0 || !filesUpload.Any(o => !string.IsNullOrEmpty(o.file)))
            {
                return true;
            }
            var postParameters = new List<KeyValuePair<string, object>>();
            postParameters.Add(new KeyValuePair<string, object>("sw2UserId", sw2UserId));
            postParameters.Add(new KeyValuePair<string, object>("deviceLanguage", deviceLanguage.ToString()));

            // データを送る
            foreach (var file in filesUpload)
            {
                if (!string.IsNullOrEmpty(file.file))
                {
                    // Entries whose file does not exist are skipped without notice. If all are
                    // missing, the form still goes out with only sw2UserId and deviceLanguage.
                    if (File.Exists(file.file))
                    {
                        // Each file's fields go just before its file part. With several files,
                        // imageType, code1 and the others repeat in list order.
                        postParameters.Add(new KeyValuePair<string, object>("imageType", file.imageType));
                        postParameters.Add(new KeyValuePair<string, object>("code1", file.code1));

                        if (!string.IsNullOrEmpty(file.code2))
                        {
                            postParameters.Add(new KeyValuePair<string, object>("code2", file.code2));
                        }

                        if (!string.IsNullOrEmpty(file.code3))
                        {
                            postParameters.Add(new KeyValuePair<string, object>("code3", file.code3));
                        }

                        if (!string.IsNullOrEmpty(file.comment))
                        {
                            postParameters.Add(new KeyValuePair<string, object>("comment", file.comment));
                        }

                        string fileName = Path.GetFileName(file.file);
                        FormUpload.FileParameter photo = new FormUpload.FileParameter(File.ReadAllBytes(file.file), fileName);
                        // The part is named after the file, so two files with the same name
                        // produce two parts with the same name.
                        postParameters.Add(new KeyValuePair<string, object>(fileName, photo));
                    }
                }
            }

            this.request = WebRequest.Create(postUrl) as HttpWebRequest;
            FormUpload formUpload = new FormUpload(this.request);
            string userAgent = "Mozilla/5.0 (Macintosh; U; Intel Mac OS X 10_6_3; en-US) AppleWebKit/533.4 (KHTML, like Gecko) Chrome/5.0.375.70 Safari/533.4";
            HttpWebResponse webResponse;
            try
            {
                webResponse = formUpload.MultipartFormDataPost(postUrl, userAgent, postParameters);
            }
            catch (Exception)
            {
                // An error status, a timeout or a lost connection throws here; the callers read
                // false as a failed upload.
                return false;
            }

            // Only 200 counts as success.
            bool result = (webResponse.StatusCode == HttpStatusCode.OK);
            webResponse.Close();

            return result;
        }

        /// <summary>
        /// キャンセル処理
        /// </summary>
        public void Cancel()
        {
            if (request != null)
            {
                request.Abort();
                request = null;
            }
        }

        public class FormUpload
        {
            private HttpWebRequest request;

            private readonly System.Text.Encoding encoding = System.Text.Encoding.UTF8;

            /// <summary>
            /// コンストラクタ
            /// </summary>
            /// <param name="request"></param>
            public FormUpload(HttpWebRequest _request)
            {
                request = _request;
            }

            public HttpWebResponse MultipartFormDataPost(string postUrl, string userAgent, List<KeyValuePair<string, object>> postParameters)
            {
                // The boundary is ten dashes plus the GUID in "N" form (32 hex digits), 42
                // characters in all, and is chosen anew for each post.
                string formDataBoundary = String.Format("----------{0:N}", Guid.NewGuid());
                string contentType = "multipart/form-data; boundary=" + formDataBoundary;

                byte[] formData = GetMultipartFormData(postParameters, formDataBoundary);

                return PostForm(postUrl, userAgent, contentType, formData, request);
            }

            /**
             * POST処理
             * @param postUrl
             * @param userAgent
             * @param contentType
             * @param formData
             * @param request
             */
            private HttpWebResponse PostForm(string postUrl, string userAgent, string contentType, byte[] formData, HttpWebRequest request)
            {
                request = request ?? WebRequest.Create(postUrl) as HttpWebRequest;
                request.AllowWriteStreamBuffering = false;

                if (request == null)
                {
                    throw new NullReferenceException("request is not a http request");
                }

                // Set up the request properties.
                request.Method = "POST";
                request.ContentType = contentType;
                request.UserAgent = userAgent;
                request.CookieContainer = new CookieContainer();
                // With write buffering off, ContentLength must be set before the body is written.
                // Here it is the exact size of the prebuilt form.
                request.ContentLength = formData.Length;

                // The 10-minute limit covers only obtaining the request stream; the write itself
                // is not bounded. The response gets 3 minutes.
                using (var requestStream = request.GetRequestStreamAsync().WithTimeout(TimeSpan.FromMinutes(10)).Result)
                {
                    // Push it out there
                    requestStream.Write(formData, 0, formData.Length);
                    requestStream.Close();
                }

                return request.GetResponseAsync().WithTimeout(TimeSpan.FromMinutes(3)).Result as HttpWebResponse;
            }

            /**
             * File用のDataをポストデータに追加する
             * @param postParameters
             * @param boundary
             */
            private byte[] GetMultipartFormData(List<KeyValuePair<string, object>> postParameters, string boundary)
            {
                Stream formDataStream = new System.IO.MemoryStream();
                // A CRLF is written before every part except the first, and the footer supplies
                // the CRLF after the last one. For two text fields:
                // "--B\r\n...\r\n\r\nv1\r\n--B\r\n...\r\n\r\nv2\r\n--B--\r\n".
                bool needsCLRF = false;

                foreach (var param in postParameters)
                {
                    // Add a CRLF to allow multiple parameters to be added.
                    // Skip it on the first parameter, add it to subsequent parameters.
                    if (needsCLRF)
                    {
                        formDataStream.Write(encoding.GetBytes("\r\n"), 0, encoding.GetByteCount("\r\n"));
                    }

                    needsCLRF = true;

                    // 写真
                    if (param.Value is FileParameter)
                    {
                        // A null FileName falls back to the parameter key, and a null ContentType
                        // falls back to application/octet-stream. UploadFileService never sets a
                        // content type.
                        FileParameter fileToUpload = (FileParameter)param.Value;

                        // Add just the first part of this param, since we will write the file data directly to the Stream
                        string header = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"; filename=\"{2}\";\r\nContent-Type: {3}\r\n\r\n",
                            boundary,
                            param.Key,
                            fileToUpload.FileName ?? param.Key,
                            fileToUpload.ContentType ?? "application/octet-stream");

                        formDataStream.Write(encoding.GetBytes(header), 0, encoding.GetByteCount(header));

                        // Write the file data directly to the Stream, rather than serializing it to a string.
                        formDataStream.Write(fileToUpload.File, 0, fileToUpload.File.Length);
                    }

                    // Param写真～
                    else
                    {
                        // Values are formatted with ToString, so any object that is not a
                        // FileParameter is sent as its string form.
                        string postData = string.Format("--{0}\r\nContent-Disposition: form-data; name=\"{1}\"\r\n\r\n{2}",
                            boundary,
                            param.Key,
                            param.Value);
                        formDataStream.Write(encoding.GetBytes(postData), 0, encoding.GetByteCount(postData));
                    }
                }

                // Add the end of the request.  Start with a newline
                string footer = "\r\n--" + boundary + "--\r\n";
                formDataStream.Write(encoding.GetBytes(footer), 0, encoding.GetByteCount(footer));

                // Dump the Stream into a byte[]
                formDataStream.Position = 0;
                byte[] formData = new byte[formDataStream.Length];
                formDataStream.Read(formData, 0, formData.Length);
                formDataStream.Close();

                return formData;
            }

            /// <summary>
            /// Holds the raw bytes of one file part. ContentType stays null unless the
            /// three-argument constructor is used.
            /// </summary>
            public class FileParameter
            {
                public byte[] File { get; set; }
                public string FileName { get; set; }
                public string ContentType { get; set; }
                public FileParameter(byte[] file) : this(file, null) { }
                public FileParameter(byte[] file, string filename) : this(file, filename, null) { }
                public FileParameter(byte[] file, string filename, string contenttype)
                {
                    File = file;
                    FileName = filename;
                    ContentType = contenttype;
                }
            }
        }
    }
}
