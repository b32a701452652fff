/*
 * Searches machines with a large set of filter options and converts the JSON reply into a list of
 * Machine objects. BuildParameter turns the caller's filters into form fields, and SearchMachines
 * sets Path to the list endpoint and passes those fields to Execuse. OnParse reads statusCode,
 * then machineCount, then the machineList array. Unlike the history service, each parse builds a
 * new list, so results do not pile up across calls. Errors give null with LastErrorCode set.
 */
using System;
using System.Collections.Generic;
using	System.Globalization;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
	public class ConstructionListService : ServiceBase
	{
		private const	string CON_PATH_MACHINELIST = "constructionList";

		/// <summary>
		/// This is set from machineCount on each successful parse and is not checked against the
		/// length of the array.
		/// </summary>
		public int MachineCount;

		public override object OnParse(string jsonString)
		{
			try
			{
				List<Machine> machineList = new List<Machine>();
				JObject jsonResult = JObject.Parse(jsonString);
				int statusCode = jsonResult["statusCode"].Value<int>();

				if(statusCode != (int)ErrorCode.OK)
				{
					this.LastErrorCode = (ErrorCode)statusCode;
					return null;
				}

				this.MachineCount = jsonResult["machineCount"].Value<int>();

				// An absent machineList gives an empty list. A value that is not an array makes
				// the cast throw, and the parse ends as JSONInvalid.
				JArray machineListJArray = (JArray)jsonResult["machineList"];			//配列データ
				if (machineListJArray != null)
				{
					// Each element is cast to JObject, so a single non-object entry throws and the
					// whole list is lost.
					foreach (JObject machinelist in machineListJArray)
					{
						Machine machineTmp = new Machine();
						// serialNumber has no null check, and neither does constructionFlg below.
						// An entry missing either one throws, and the whole response is reported
						// as JSONInvalid.
						machineTmp.SerialNumber = machinelist["serialNumber"].Value<double>();
						if (machinelist["manufacturerSerialNumber"] != null)
						{
							machineTmp.ManufacturerSerialNumber = machinelist["manufacturerSerialNumber"].Value<string>();
						}
						if (machinelist["customerManagementNo"] != null)
						{
							machineTmp.CustomerManegementNo = machinelist["customerManagementNo"].Value<string>();
						}
						if (machinelist["machineModelCategory"] != null)
						{
							machineTmp.MachineModelCategory = machinelist["machineModelCategory"].Value<int>();
						}
						if (machinelist["customerManagementName"] != null)
						{
							machineTmp.CustomerManagementName = machinelist["customerManagementName"].Value<string>();
						}
						if(machinelist["scmModel"] != null)
						{
							machineTmp.ScmModel = machinelist["scmModel"].Value<string>();
						}
						if (machinelist["iconType"] != null)
						{
							machineTmp.IconType = machinelist["iconType"].Value<int>();
						}
						if (machinelist["alertLevelM"] != null)
						{
							machineTmp.AlertLevelM = machinelist["alertLevelM"].Value<int>();
						}
						if (machinelist["latestLocation"] != null)
						{
							machineTmp.LatestLocation = machinelist["latestLocation"].Value<string>();
						}
						if(machinelist["ido"] != null)
						{
							machineTmp.IDO = machinelist["ido"].Value<double>();
						}
						if(machinelist["keido"] != null)
						{
							machineTmp.Keido = machinelist["keido"].Value<double>();
						}
						if (machinelist["hourMeter"] != null)
						{
							machineTmp.HourMeter = machinelist["hourMeter"].Value<double>();
						}
						if (machinelist["latestUtcCommonDateTime"] != null &&
							!string.IsNullOrEmpty(machinelist["latestUtcCommonDateTime"].Value<string>()))
						{
							machineTmp.LastestUtcCommonDate = DateTime.ParseExact(machinelist["latestUtcCommonDateTime"].Value<string>(), DATE_FORMAT, CultureInfo.InvariantCulture);
						}
						// This test must come after the category is assigned above. Category 1
						// reads fuelLevel only, category 2 reads fuelLevel and defLevel, and any
						// other category reads neither, even if the JSON has them.
						if (machineTmp.MachineModelCategory == 1 || machineTmp.MachineModelCategory == 2)
						{
							if (machinelist["fuelLevel"] != null)
							{
								machineTmp.FuelLevel = machinelist["fuelLevel"].Value<int>();
							}
						}
						if (machineTmp.MachineModelCategory == 2)
						{
							if (machinelist["defLevel"] != null)
							{
								machineTmp.DefLevel = machinelist["defLevel"].Value<int>();
							}
						}

						// Only the value 1 sets ConstructionInput to true; 0, 2 or any other
						// number leaves it false.
						machineTmp.ConstructionInput = machinelist["constructionFlg"].Value<int>() == 1;
						machineList.Add(machineTmp);
					}
				}
				return machineList;
			}
			catch (Exception ex)
			{
				this.LastErrorCode = ErrorCode.JSONInvalid;
				Log.WriteError(ex.Message, ex);
				return null;
			}
		}

		/// <summary>
		/// Always sends userId, kibanSelect, searchFlg, sortFlg, customerNamePriority,
		/// warningLevel, favoriteSearchFlg, constructionInput, startRecord and deviceLanguage.
		/// Every other field is added only when given. Most strings are skipped only when null, so
		/// an empty string is still sent. scmModel and the hour meter bounds are skipped when empty
		/// as well.
		/// </summary>
		public Dictionary<string, string> BuildParameter(int kibanSelect, int searchFlg, int sortFlg, bool customerNamePriority = false,
			string kibanInput = null, double? serialNumber = null, string customerManegementNoFrom = null, string customerManegementNoTo = null, string manufacturerSerialNumberFrom = null, string manufacturerSerialNumberTo = null, string scmModel = null, string customerName = null,
			string warningLevel = "0", DateTime? warningDateFrom = null, DateTime? warningDateTo = null, string hourMeterFrom = null, string hourMeterTo = null, string dealerCd = null, string fuelLevel = null, string defLevel = null,
			bool favoriteFlg = false, string tokatsubuCd = null, string kyotenCd = null, string serviceKoujyouCd = null, double? searchRangeFromIdo = null, double? searchRangeFromKeido = null, string searchKibanInput = null, double? searchRangeDistance = null,
			bool constructionInput = false, int? searchRangeUnit = null, int startRecord = 0, int deviceLanguage = 0)
		{
			var param = new Dictionary<string, string>();

			param.Add("userId", GlobalData.UserID);
			param.Add("kibanSelect", kibanSelect.ToString());
			param.Add("searchFlg", searchFlg.ToString());
			param.Add("sortFlg", sortFlg.ToString());
			// Booleans are sent as "1" or "0", not as True or False.
			if (customerNamePriority)
			{
				param.Add("customerNamePriority", "1");
			}
			else
			{
				param.Add("customerNamePriority", "0");
			}
			if (kibanInput != null)
			{
				param.Add("kibanInput", kibanInput);
			}
			if (serialNumber != null)
			{
				param.Add("serialNumber", serialNumber.Value.ToString());
			}
			if (customerManegementNoFrom != null)
			{
				param.Add("customerManagementNoFrom", customerManegementNoFrom);
			}
			if (customerManegementNoTo != null)
			{
				param.Add("customerManagementNoTo", customerManegementNoTo);
			}
			if (manufacturerSerialNumberFrom != null)
			{
				param.Add("manufacturerSerialNumberFrom", manufacturerSerialNumberFrom);
			}
			if (manufacturerSerialNumberTo != null)
			{
				param.Add("manufacturerSerialNumberTo", manufacturerSerialNumberTo);
			}
			if(!string.IsNullOrEmpty(scmModel))
			{
				param.Add("scmModel", scmModel);
			}
			if (customerName != null)
			{
				param.Add("customerName", customerName);
			}
			// A null or empty warningLevel falls back to "0", so this key is always present.
			if (string.IsNullOrEmpty(warningLevel))
			{
				param.Add("warningLevel", "0");
			}
			else
			{
				param.Add("warningLevel", warningLevel);
			}
			if (warningDateFrom.HasValue)
			{
				// Dates are written with DATE_FORMAT and the invariant culture, the same pattern
				// OnParse uses to read latestUtcCommonDateTime.
				param.Add("warningDateFrom", warningDateFrom.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
			}
			if (warningDateTo.HasValue)
			{
				param.Add("warningDateTo", warningDateTo.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
			}
			if (!string.IsNullOrEmpty(hourMeterFrom))
			{
				param.Add("hourMeterFrom", hourMeterFrom);
			}
			if (!string.IsNullOrEmpty(hourMeterTo))
			{
				param.Add("hourMeterTo", hourMeterTo);
			}
			if (dealerCd != null)
			{
				param.Add("dealerCd", dealerCd);
			}
			if(fuelLevel != null)
			{
				param.Add("fuelLevel", fuelLevel);
			}
			if(defLevel != null)
			{
				param.Add("defLevel", defLevel);
			}
			if (favoriteFlg)
			{
				param.Add("favoriteSearchFlg", "1");
			}
			else
			{
				param.Add("favoriteSearchFlg", "0");
			}
			if (tokatsubuCd != null)
			{
				param.Add("toukatsubuCd", tokatsubuCd);
			}
			if (kyotenCd != null)
			{
				param.Add("kyotenCd", kyotenCd);
			}
			if (serviceKoujyouCd != null)
			{
				param.Add("serviceKoujyouCd", serviceKoujyouCd);
			}
			// Fixed en-US formatting keeps a period as the decimal mark whatever the device
			// culture, so 35.68 is sent as "35.68", not "35,68".
			var cultureinfo = new CultureInfo("en-US");
			if (searchRangeFromIdo.HasValue)
			{
				param.Add("searchRangeFromIdo", searchRangeFromIdo.GetValueOrDefault().ToString(cultureinfo));
			}
			if (searchRangeFromKeido.HasValue)
			{
				param.Add("searchRangeFromKeido", searchRangeFromKeido.GetValueOrDefault().ToString(cultureinfo));
			}
			if (searchKibanInput != null)
			{
				param.Add("searchKibanInput", searchKibanInput);
			}
			if (searchRangeDistance.HasValue)
			{
				// Distance uses en-US like the coordinates above.
				param.Add("searchRangeDistance", searchRangeDistance.GetValueOrDefault().ToString(cultureinfo));
			}
			if (constructionInput)
			{
				param.Add("constructionInput", "1");
			}
			else
			{
				param.Add("constructionInput", "0");
			}
			if (searchRangeUnit.HasValue)
			{
				// ToString on the nullable writes the number it holds, so 1 becomes "1".
				param.Add("searchRangeUnit", searchRangeUnit.ToString());
			}
			// The default here is 0, while the history request defaults to 1.
			param.Add("startRecord", startRecord.ToString());

			param.Add("deviceLanguage", deviceLanguage.ToString());

			return param;
		}

		/// <summary>
		/// Pass a dictionary built by BuildParameter. Path is set again on every call, before
		/// Execuse runs.
		/// </summary>
		public void SearchMachines(ServiceCallback callback, Dictionary<string, string> paramenters)
		{
			this.Path = CON_PATH_MACHINELIST;
			this.Execuse(paramenters, callback, true);
		}
	}
}
