/*
 * Requests a machine's construction history list and turns the JSON reply into ConstructionDetail
 * objects. A caller builds the query with BuildParameter and passes it to
 * getConstructionHistoryList, which sets Path to the history endpoint and calls Execuse. OnParse
 * reads statusCode, then the record count, then the result array. A non-OK status or any exception
 * gives null with LastErrorCode set, so callers must check for null.
 */
using System;
using	System.Collections.Generic;
using System.Globalization;
using CyvoBex.Commons;
using	CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
	public class ConstructionHistoryListService : ServiceBase
	{
		private const	string CON_PATH_MACHINELIST = "constructionHistoryList";
		public int ConstructionHistoryCount;
		/// <summary>
		/// OnParse appends to this list without clearing it, so parsing twice on one instance
		/// returns both sets of entries in one list.
		/// </summary>
		public List<ConstructionDetail> listConstruction = new List<ConstructionDetail>();

		public override object OnParse(string jsonString)
		{
			try
			{
				JObject jsonResult = JObject.Parse(jsonString);
				int statusCode = jsonResult["statusCode"].Value<int>();

				if(statusCode != (int)ErrorCode.OK)
				{
					this.LastErrorCode = (ErrorCode)statusCode;
					return null;
				}

				// A missing or non-numeric count throws and ends as JSONInvalid. A count of 0
				// skips the array and returns the list as it already stands.
				this.ConstructionHistoryCount = jsonResult["constructionHistoryCount"].Value<int>();
				if (this.ConstructionHistoryCount > 0)
				{
					JArray constructionResultList = (JArray)jsonResult["constructionResultList"];       //配列データ
					if (constructionResultList != null)
					{
						foreach (JToken constructionresult in constructionResultList)
						{
							ConstructionDetail detail = new ConstructionDetail();

							if (constructionresult["reportDate"] != null &&
								!string.IsNullOrEmpty(constructionresult["reportDate"].Value<string>()))
							{
								// ParseExact throws when the text does not match DATE_FORMAT, and
								// that fails the whole response, not just this one entry.
								detail.ResearchDate = DateTime.ParseExact(constructionresult["reportDate"].Value<string>(), DATE_FORMAT, CultureInfo.InvariantCulture);
							}
							if (constructionresult["researcher"] != null)
							{
								detail.ResearchUser = constructionresult["researcher"].Value<string>();
							}
							if (constructionresult["researchLocation"] != null)
							{
								detail.ResearchLocation = constructionresult["researchLocation"].Value<string>();
							}
							if (constructionresult["reportNo"] != null)
							{
								detail.ConstructionResultId = constructionresult["reportNo"].Value<double>();
							}
							this.listConstruction.Add(detail);
						}
					}
				}

				return this.listConstruction;
			}
			catch (Exception ex)
			{
				this.LastErrorCode = ErrorCode.JSONInvalid;
				Log.WriteError(ex.Message, ex);
				return null;
			}
		}

		public Dictionary<string, string> BuildParameter(int sortFlg = 0, int startRecord = 1, double? serialNumber = null, int deviceLanguage = 0)
		{
			var param = new Dictionary<string, string>();

			param.Add("userId", GlobalData.UserID);
			param.Add("sortFlg", sortFlg.ToString());
			// The defaults send sortFlg 0 and startRecord 1. serialNumber is left out entirely
			// when it is null.
			param.Add("startRecord", startRecord.ToString());

			if (serialNumber != null)
			{
				param.Add("serialNumber", serialNumber.Value.ToString());
			}
			param.Add("deviceLanguage", deviceLanguage.ToString());

			return param;
		}

		public void getConstructionHistoryList(ServiceCallback callback, Dictionary<string, string> paramenters)
		{
			this.Path = CON_PATH_MACHINELIST;
			this.Execuse(paramenters, callback, true);
		}
	}
}
