/*
 * Downloads an inspection PDF, saves it in a PDF folder under the user's documents and returns the
 * saved file path. BuildParameters prepares the request values and getPDFUrl sends them as a file
 * request. OnFileDownloaded reads the result code from a statusCode header. On OK it clears the
 * folder, checks the file name from Content-Disposition and writes the response body to disk.
 */
using CyvoBex.Commons;
using CyvoBex.Consts;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace CyvoBex.Services
{
	public class InspectionPDFService : ServiceBase
	{
		private const string CON_PATH = "inspectionPDF";

		public override object OnFileDownloaded(HttpResponseMessage response)
		{
			try
			{
				// When the statusCode header is absent, this fallback string is parsed as the
				// ErrorCode instead.
				String errorCode = "1000";
				IEnumerable<string> errorCodes;
				if (response.Headers.TryGetValues("statusCode", out errorCodes))
				{
					errorCode = errorCodes.First();
				}
				LastErrorCode = (ErrorCode)Enum.Parse(typeof(ErrorCode), errorCode.ToString());
				if (LastErrorCode == ErrorCode.OK)
				{
					//PDFの保存フォルダ指定
					string path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "PDF");

					//今回のみの対策
					if (Directory.Exists(path))
					{
						// The whole folder is deleted and recreated on every successful download,
						// so only the latest PDF is kept there.
						Directory.Delete(path, true);
					}
					Directory.CreateDirectory(path);
					System.Net.Http.Headers.ContentDispositionHeaderValue contentDispostion = response.Content.Headers.ContentDisposition;
					if (contentDispostion == null || String.IsNullOrEmpty(contentDispostion.FileName))
					{
						LastErrorCode = ErrorCode.ServerError;
						return null;
					}
					// GetFileName drops any directory part, and the full-path check below rejects
					// any name that would still land outside the PDF folder.
					var fileName = System.IO.Path.GetFileName(contentDispostion.FileName);
					string pdfPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(path, fileName ?? String.Empty));
					if (String.IsNullOrEmpty(fileName) || System.IO.Path.GetDirectoryName(pdfPath) != System.IO.Path.GetFullPath(path))
					{
						LastErrorCode = ErrorCode.ServerError;
						return null;
					}
					// The method waits on the continuation, so it returns only after the file has
					// been written.
					response.Content.ReadAsStreamAsync().ContinueWith((t) =>
					{
						using (Stream fs = t.Result)
						{
							using (FileStream file = File.Create(pdfPath, (int)fs.Length))
							{
								byte[] bytes = new byte[fs.Length];
								fs.Read(bytes, 0, bytes.Length);
								file.Write(bytes, 0, bytes.Length);
							}
						}
					}).Wait();
					// PDF作成完了、そのパスを戻る
					if (File.Exists(pdfPath))
						return pdfPath;
					else
						return null;
				}
				else
				{
					return null;
				}
			}
			catch (Exception e)
			{
				// Any exception is reported as JSONInvalid and logged, including a header value
				// that is not an ErrorCode name or number and a failed file write.
				LastErrorCode = ErrorCode.JSONInvalid;
				Log.WriteError(e.Message, e);
				return null;
			}
		}
		public Dictionary<string, string> BuildParameters(string scmModel, string dtcEventNo, int deviceLanguge, string cyvobexToken)
		{
			var parameter = new Dictionary<string, string>() {
				{ "scmModel", scmModel },
				{ "dtcEventNo", dtcEventNo },
				{ "deviceLanguage", deviceLanguge.ToString() },
				{ "cyvobexToken", cyvobexToken }			};
			return parameter;
		}

		public void getPDFUrl(ServiceCallback callback, Dictionary<string, string> parameters)
		{
			//Make API real path
			Path = CON_PATH;

			// The request is marked as a file result before Execuse is called.
			DataType = DataTypes.FileResult;
			Execuse(parameters, callback, true);
		}
	}
}
