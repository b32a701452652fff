/*
 * Fetches the list of surveys from the sw2SurveyList endpoint and parses it into a Sw2MachineModel
 * carrying the machine number and SurveyDetail rows. BuildParameter produces the request
 * dictionary. getSurveyListDetail sets the inherited Path to the endpoint and calls Execuse with
 * that dictionary and a callback. OnParse converts reply text into the model and writes
 * SurveyCount on each successful parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using CyvoBex.Models;
using Xamarin.Forms;
using CyvoBex.Commons;

namespace CyvoBex.Services
{
	/// <summary>
	/// アンケートリスト取得
	/// </summary>
	public class SurveyListService : ServiceBase
	{
		private const string CON_PATH_MACHINELIST = "sw2SurveyList";

		/// <summary>
		/// アンケート件数格納
		/// </summary>
		public int SurveyCount;

		/// <summary>
		/// Json文字列を解析します。
		/// </summary>
		public override object OnParse(string jsonString)
		{
			// Malformed JSON, an absent statusCode, surveyCount or surveyId, or a date in the
			// wrong format all end here. Each is logged and returned as null with JSONInvalid.
			try
			{
				Sw2MachineModel mModel = new Sw2MachineModel();

				JObject josnObj = JObject.Parse(jsonString);

				int statuscode = josnObj["statusCode"].Value<int>();

				if (statuscode != (int)ErrorCode.Normal)
				{
					//エラー発生
					LastErrorCode = (ErrorCode)statuscode;
					return null;
				}

				// The reply's serialNumber is stored as text in scmMachineNumber and left
				// untouched when absent.
				if (josnObj["serialNumber"] != null)
				{
					mModel.scmMachineNumber = (string)josnObj["serialNumber"];
				}

				if (statuscode != (int)ErrorCode.NotFound)
				{
					//Total Survey
					SurveyCount = josnObj["surveyCount"].Value<int>();

					// Rows are read only for a positive count; zero or less yields an empty list.
					if (SurveyCount > 0)
					{
						JArray surveyObj = (JArray)josnObj["surveyList"];
						List<SurveyDetail> SurveyList = new List<SurveyDetail>();

						if (surveyObj != null)
						{	
							//各アンケート
							foreach (JToken row in surveyObj)
							{
								SurveyDetail sModel = new SurveyDetail();
								sModel.SurveyId = row["surveyId"].Value<double>();

								if (row["surveyName"] != null)
								{
									sModel.SurveyName = (string)row["surveyName"];
								}

								// These bounds use DATETIME_FORMAT rather than DATE_FORMAT. Empty
								// or missing values are skipped and leave the fields at the
								// model's defaults.
								if ((row["inputFrom"] != null) && (!String.IsNullOrEmpty((string)row["inputFrom"])))
								{
									sModel.InputFrom = DateTime.ParseExact((string)row["inputFrom"], DATETIME_FORMAT, GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.th ? new CultureInfo("en-US") : CultureInfo.InvariantCulture);
								}

								if ((row["inputTo"] != null) && (!String.IsNullOrEmpty((string)row["inputTo"])))
								{
									sModel.InputTo = DateTime.ParseExact((string)row["inputTo"], DATETIME_FORMAT, GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.th ? new CultureInfo("en-US") : CultureInfo.InvariantCulture);
								}

								SurveyList.Add(sModel);
							}
						}

						mModel.SurveyList = SurveyList;
					}
					else
					{
						mModel.SurveyList = new List<SurveyDetail>();
					}
						
				}


				return mModel;

			}
			catch (Exception ex)
			{
				LastErrorCode = ErrorCode.JSONInvalid;
				Log.WriteError(ex.Message, ex);
				return null;
			}
		}

		/// <summary>
		/// API呼び出し用のパラメーター文字列を生成します
		/// </summary>
		/// <returns>パラメーター文字列</returns>
		public Dictionary<string, string> BuildParameter(string sw2UserId, int sortFlg = 0, int startRecord = 0, long? serialNumber = null, int deviceLanguage = 0)
		{
			// Each key is added once; Dictionary.Add would throw on a repeated key, so a new key
			// must not reuse an existing name.
			var buf = new Dictionary<string, string>();
			buf.Add("sw2UserId", sw2UserId);
			buf.Add("sortFlg", sortFlg.ToString());
			buf.Add("startRecord", startRecord.ToString());
			// serialNumber is sent only when given; the other four keys are always present.
			if (serialNumber != null)
			{
				buf.Add("serialNumber", serialNumber.Value.ToString());
			}
			buf.Add("deviceLanguage", deviceLanguage.ToString());
			return buf;
		}

		/// <summary>
		/// API呼び出しを行い、リストを返却します。
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="paramenters">Paramenters.</param>
		public void getSurveyListDetail(ServiceCallback callback, Dictionary<string, string> paramenters)
		{
			Path = CON_PATH_MACHINELIST;
			Execuse(paramenters, callback, true);
		}
	}
}
