/*
 * Fetches a user's survey result history from the sw2SurveyHistoryList endpoint and turns the JSON
 * reply into a Sw2MachineModel holding SurveyDetail rows. A caller first builds the request
 * dictionary with BuildParameter. It then passes that dictionary and a callback to
 * getSurveyListDetail, which points the inherited Path at the endpoint and calls Execuse. OnParse
 * turns reply text into the model. SurveyCount is instance state written only during a successful
 * parse, so after an error reply it still holds the figure from the last good one.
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
	///  アンケート作業履歴リスト取得
	/// </summary>
	public class SurveyHistoryListService : ServiceBase
	{
		private const string CON_PATH_MACHINELIST = "sw2SurveyHistoryList";

		/// <summary>
		/// アンケート件数格納
		/// </summary>
		public int SurveyCount;

		/// <summary>
		/// Json文字列を解析します。
		/// </summary>
		public override object OnParse(string jsonString)
		{
			// Every exception in here ends in the catch: malformed JSON, a missing statusCode,
			// surveyResultCount or surveyResultId, or a surveyResultList that is not an array. The
			// caller sees one outcome for all of them, a null result with LastErrorCode set to
			// JSONInvalid.
			try
			{
				Sw2MachineModel mModel = new Sw2MachineModel();

				JObject josnObj = JObject.Parse(jsonString);

				int statuscode = josnObj["statusCode"].Value<int>();

				// A non-Normal status is cast straight to ErrorCode and passed on, and no model is
				// returned.
				if (statuscode != (int)ErrorCode.Normal)
				{
					//エラー発生
					LastErrorCode = (ErrorCode)statuscode;
					return null;
				}
				else
				{
					if (statuscode == (int)ErrorCode.NotFound)
					{
						//No Data

					}
					else
					{
						//Total Survey
						SurveyCount = josnObj["surveyResultCount"].Value<int>();

						// With a count of zero or less the list is set to empty without reading
						// rows, even if the reply carries some.
						if (SurveyCount > 0)
						{
							JArray surveyObj = (JArray)josnObj["surveyResultList"];
							List<SurveyDetail> SurveyList = new List<SurveyDetail>();
	
							// If the count is positive but the list field is absent, the stored
							// list is empty rather than null.
							if (surveyObj != null)
							{	
								//各アンケート結果
								foreach (JToken row in surveyObj)
								{
									SurveyDetail sModel = new SurveyDetail();
									sModel.SurveyResultId = row["surveyResultId"].Value<double>();
									sModel.SurveyId = row["surveyId"].Value<double>();
									// A missing saveFlg counts as a temporary save; when present,
									// only 0 means temporary, so saveFlg 1 gives false.
									sModel.isTempSave = (row["saveFlg"] != null) ? row["saveFlg"].Value<int>() == 0 : true;

									if (row["surveyName"] != null)
									{
										sModel.SurveyName = (string)row["surveyName"];
									}

									if ((row["inputDate"] != null) && (!String.IsNullOrEmpty((string)row["inputDate"])))
									{
										// A Thai device language parses with en-US and every other
										// language with the invariant culture. A value not in
										// DATE_FORMAT throws and discards the whole reply.
										sModel.InputDate = DateTime.ParseExact((string)row["inputDate"], DATE_FORMAT, GlobalData.DeviceLanguage == GlobalData.DeviceLanguages.th ? new CultureInfo("en-US") : CultureInfo.InvariantCulture);
									}
									if (row["position"] != null)
									{
										sModel.Position = (string)row["position"];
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
		public Dictionary<string, string> BuildParameter(string sw2UserId, int sortFlg = 0, int startRecord = 0, double? serialNumber = null,
										DateTime? inputDateFrom = null, DateTime? inputDateTo = null, int deviceLanguage = 0)
		{
			var buf = new Dictionary<string, string>
			{
				{ "sw2UserId", sw2UserId },
				{ "sortFlg", sortFlg.ToString() },

				{ "startRecord", startRecord.ToString() },

			};

			if (serialNumber != null)
			{
				buf.Add("serialNumber", serialNumber.Value.ToString());
			}

			if (inputDateFrom != null)
			{
				buf.Add("InputDateFrom", inputDateFrom.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
			}

			if (inputDateTo != null)
			{
				buf.Add("InputDateTo", inputDateTo.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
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
