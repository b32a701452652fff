/*
 * Posts an image upload request as JSON and reports the outcome as a bool. UploadImageService
 * always sends the user, the device language and the image type, and adds the image and the three
 * codes only when they are given. It returns true only when both the HTTP status and the
 * statusCode in the response body are OK. Any exception is logged and gives false.
 */
using System;
using System.Net.Http;
using System.Text;
using CyvoBex.Commons;
using CyvoBex.Consts;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
	public class ImageUploaderService
	{
		/// <summary>
		/// The URL is built once per instance from GlobalData.ServiceBaseCyvoBexURL, so a later change
		/// to that value does not reach an existing instance.
		/// </summary>
		private String CON_PATH_SURVEY_IMAGE_UPLOADER = GlobalData.ServiceBaseCyvoBexURL + "imageUploador";

		/// <summary>
		/// Image uploader service
		/// </summary>
		/// <param name="imageType"></param>
		/// <param name="Image"></param>
		/// <param name="code_1"></param>
		/// <param name="code_2"></param>
		/// <param name="code_3"></param>
		/// <returns></returns>
		public async System.Threading.Tasks.Task<bool> UploadImageService(int imageType = (int)ConfigurationKeyConsts.ImageType.Image, String Image = "", Double? code_1 = null, int? code_2 = null, int? code_3 = null)
		{
			var url = CON_PATH_SURVEY_IMAGE_UPLOADER;

			var parameters = new System.Collections.Generic.Dictionary<String, String>()
			{
				{ "userId", GlobalData.UserID },
				{ "deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString() },
				{ "imageType", imageType.ToString() },
			};
			// A null or empty image string is left out of the request rather than sent empty.
			if (!String.IsNullOrEmpty(Image))
			{
				parameters.Add("image", Image);
			}
			if (code_1 != null)
			{
				parameters.Add("code1", code_1.ToString());
			}
			if (code_2 != null)
			{
				parameters.Add("code2", code_2.ToString());
			}
			if (code_3 != null)
			{
				parameters.Add("code3", code_3.ToString());
			}

			HttpRequestMessage request = null;
			try
			{
				// A new client is created for each call, with cookies turned off so no cookie
				// container is used.
				HttpClient httpclient = new HttpClient(new HttpClientHandler { UseCookies = false });

				request = new HttpRequestMessage(HttpMethod.Post, url);

				JObject jobject = Utility.DictionaryToJson(parameters);

				string json = jobject.ToString();
				request.Content = new StringContent(json, Encoding.UTF8, "application/json");
				var response = await httpclient.SendAsync(request).ConfigureAwait(false);
				// A body that is not JSON or has no statusCode throws here, and the catch then
				// returns false.
				return response.IsSuccessStatusCode && (int)JObject.Parse(await response.Content.ReadAsStringAsync().ConfigureAwait(false))["statusCode"] == (int)ErrorCode.OK;
			}
			catch (Exception e)
			{
				Log.WriteError(e.Message, e);
				return false;
			}
		}
	}
}
