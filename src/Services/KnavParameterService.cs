/*
 * Fetches customization parameters for K-Nav. BuildParameter assembles the login, serial number,
 * DTC event number and device language, and CheckKnav sends them to the knavParameter path.
 * OnParse turns an OK response into a KnavParameterModel. A non-OK status is kept in LastErrorCode
 * and returns null.
 */
using CyvoBex.Commons;
using CyvoBex.Consts;
using CyvoBex.Models;
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
	public class KnavParameterService : ServiceBase
	{
		/// <summary>
		/// K-Nav's Customize Parameter URL
		/// </summary>
		private const string CON_PATH_MACHINELIST = "knavParameter";

		public override object OnParse(string jsonString)
		{
			try
			{
				JObject job = JObject.Parse(jsonString);
				int statusCode = (int)job["statusCode"];

				if (statusCode != (int)ErrorCode.OK)
				{
					LastErrorCode = (ErrorCode)statusCode;
					return null;
				}
				// Each value is copied as a string through a null-conditional, so a missing key
				// gives null instead of throwing.
				var knavParameterModel = new KnavParameterModel()
				{
				   locale = job["locale"]?.ToString(),
				   product =  job["product"]?.ToString(),
				   reserved_item_03 = job["reserved_item_03"]?.ToString(),
				   reserved_item_01 = job["reserved_item_01"]?.ToString(),
				   dtc = job["dtc"]?.ToString(),
				   licenseId = job["licenseId"]?.ToString(),
				   knavUserId = job["knavUserId"]?.ToString()
				};

				return knavParameterModel;
			}
			catch (Exception e)
			{
				// Invalid JSON or a missing statusCode ends up here as JSONInvalid, and the error
				// is logged.
				LastErrorCode = ErrorCode.JSONInvalid;
				Log.WriteError(e.Message, e);
				return null;
			}
		}

		/// <summary>
		/// Build Post data
		/// </summary>
		/// <param name="cyvobexUserID"></param>
		/// <param name="deviceLanguage"></param>
		/// <param name="serialNumber"></param>
		/// <param name="dtcEventNo"></param>
		/// <returns></returns>
		public Dictionary<string, string> BuildParameter(string cyvobexUserID, string serialNumber, string dtcEventNo, int deviceLanguage = 0)
		{

			// Because ToString is called on serialNumber, a null serial number throws
			// NullReferenceException while the dictionary is built; a null dtcEventNo is stored as
			// is.
			Dictionary<String, String> parameters = new Dictionary<string, String>()
			{
				{ "loginId", cyvobexUserID },
				{ "serialNumber", serialNumber.ToString() },
				{ "dtcEventNo", dtcEventNo },
				{ "deviceLanguage", deviceLanguage.ToString() },
			};

			return parameters;
		}

		/// <summary>
		/// Connect to API
		/// </summary>
		/// <param name="callback"></param>
		/// <param name="paramenters"></param>
		public void CheckKnav(ServiceCallback callback, Dictionary<string, string> paramenters)
		{
			//Make API real path
			Path = CON_PATH_MACHINELIST;

			//Execuse service
			Execuse(paramenters, callback, true);
		}
	}
}
