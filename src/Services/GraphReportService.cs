/*
 * Turns a graph report response for one machine into a machine summary, a totals row, one row per
 * day of the searched range and a list of weekly rows. LoadReportData sends the user, serial
 * number and date range to the report path. When OnParse reads searchDateFrom and searchDateTo
 * from parameters, it uses them to lay out empty day and week slots and then fills those slots
 * from the response. OnParse returns only MachineDetail, so callers read Total,
 * OperatingPartialList and OperatingWeekTotalList from the fields afterwards. Fuel values are kept
 * only for excavators and haul trucks, and DEF values only for excavators.
 */
using CyvoBex.Commons;
using CyvoBex.Consts;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CyvoBex.Services
{
	public class GraphReportService : ServiceBase
	{
		/// <summary>
		/// Report URL
		/// </summary>
		private const string CON_PATH_MACHINELIST = "graphReport";

		/// <summary>
		/// OnParse assigns these fields one after another while parsing, so a failure part way
		/// through can leave the earlier ones with new values while the later ones keep their
		/// previous values.
		/// </summary>
		public Machine MachineDetail;
		/// <summary>
		/// Holds one row per day from searchDateFrom to searchDateTo inclusive, in date order. Days
		/// the server does not return keep their zero placeholder values.
		/// </summary>
		public List<Operation> OperatingPartialList;
		/// <summary>
		/// Holds fixed Monday to Sunday buckets when the range spans more than 21 days; otherwise
		/// it holds the server's week rows in the order they arrive.
		/// </summary>
		public List<Operation> OperatingWeekTotalList;
		/// <summary>
		/// Totals row for the whole range, marked with IsTotalRow so it can be told apart from the
		/// day and week rows.
		/// </summary>
		public Operation Total;

		/// <summary>
		/// Parse JSON to Object
		/// </summary>
		/// <returns>The parse.</returns>
		/// <param name="jsonString">Json string.</param>
		public override Object OnParse(string jsonString)
		{
			try
			{
				#region Parse JSON
				List<Operation> tOperatingPartialList = new List<Operation>();
				JObject job = JObject.Parse(jsonString);
				// statusCode, serialNumber and iconType are cast without a null check, so a
				// missing one makes the cast throw and the catch reports JSONInvalid.
				int statusCode = (int)job["statusCode"];
				// A non-OK status is stored in LastErrorCode and ends parsing with null before any
				// field is assigned.
				if (statusCode != (int)ErrorCode.OK)
				{
					LastErrorCode = (ErrorCode)statusCode;
					return null;
				}

				MachineDetail = new Machine();

				MachineDetail.SerialNumber = (double)job["serialNumber"];

				if (job["machineModelCategory"] != null)
				{
					MachineDetail.MachineModelCategory = (int)job["machineModelCategory"];
				}

				// Both flags depend on MachineModelCategory, so it must be read first. They decide
				// which fuel and DEF values are read here and in every row below.
				var isExcavator = MachineDetail.MachineModelCategory == (int)ConfigurationKeyConsts.MachineModelCategory.Excavator;
				var isExcavatorOrHaulTruck = MachineDetail.MachineModelCategory == (int)ConfigurationKeyConsts.MachineModelCategory.HaulTruck || MachineDetail.MachineModelCategory == (int)ConfigurationKeyConsts.MachineModelCategory.Excavator;

				if (job["manufacturerSerialNumber"] != null)
				{
					MachineDetail.ManufacturerSerialNumber = (string)job["manufacturerSerialNumber"];
				}

				if (job["customerManagementNo"] != null)
				{
					MachineDetail.CustomerManegementNo = (string)job["customerManagementNo"];
				}

				if (job["customerManagementName"] != null)
				{
					MachineDetail.CustomerManagementName = (string)job["customerManagementName"];
				}

				if (job["scmModel"] != null)
				{
					MachineDetail.ScmModel = (string)job["scmModel"];
				}

				MachineDetail.IconType = (int)job["iconType"];

				if (job["alertLevelM"] != null)
				{
					MachineDetail.AlertLevelM = (int)job["alertLevelM"];
				}

				if (job["latestLocation"] != null)
				{
					MachineDetail.LatestLocation = (string)job["latestLocation"];
				}

				if (job["ido"] != null)
				{
					MachineDetail.IDO = (double)job["ido"];
				}

				if (job["keido"] != null)
				{
					MachineDetail.Keido = (double)job["keido"];
				}

				if (job["hourMeter"] != null)
				{
					MachineDetail.HourMeter = (double)job["hourMeter"];
				}

				// Fuel level is read only for excavators and haul trucks, and DEF level (line
				// below) only for excavators. For other categories these JSON values are ignored
				// even when present.
				if (isExcavatorOrHaulTruck && job["fuelLevel"] != null)
				{
					MachineDetail.FuelLevel = (int)job["fuelLevel"];
				}

				if (job["latestUtcCommonDateTime"] != null)
				{
					// ParseExact with DATE_FORMAT and the invariant culture means a value in any
					// other format throws and fails the whole parse.
					MachineDetail.LastestUtcCommonDate = DateTime.ParseExact((string)job["latestUtcCommonDateTime"], DATE_FORMAT, CultureInfo.InvariantCulture);
				}

				if (isExcavator && job["defLevel"] != null)
				{
					MachineDetail.DefLevel = (int)job["defLevel"];
				}

				if (job["constructionFlg"] != null)
				{
					MachineDetail.ConstructionFlg = (int)job["constructionFlg"];
				}

				Total = new Operation();
				// Missing time totals become "00:00", so the totals row always carries a time
				// string.
				if (job["engineOperatingTimeTotal"] != null)
				{
					Total.EngineOperatingTime = (string)job["engineOperatingTimeTotal"];
				}
				else
				{
					Total.EngineOperatingTime = "00:00";
				}
				if (job["machineOperatingTimeTotal"] != null)
				{
					Total.MachineOperatingTime = (string)job["machineOperatingTimeTotal"];
				}
				else
				{
					Total.MachineOperatingTime = "00:00";
				}
				if (job["idlePercentageTotal"] != null)
				{
					Total.IdlePercentage = (double)job["idlePercentageTotal"];
				}
				// For excavators and haul trucks the fuel totals start at 0, so a missing value
				// shows as zero; for other categories they are not assigned here.
				if (isExcavatorOrHaulTruck)
				{
					Total.FuelConsumption = 0;
					Total.FuelEffciency = 0;
					if (job["fuelConsumptionTotal"] != null)
					{
						Total.FuelConsumption = (double)job["fuelConsumptionTotal"];
					}
					if (job["fuelEffciencyTotal"] != null)
					{
						Total.FuelEffciency = (double)job["fuelEffciencyTotal"];
					}
				}
				Total.IsTotalRow = true;
				if (isExcavator)
				{
					Total.DEFConsumpiton = 0;
					if (job["defConsumpitonTotal"] != null)
					{
						Total.DEFConsumpiton = (double)job["defConsumpitonTotal"];
					}
				}
				if (job["constructionTimeTotal"] != null)
				{
					Total.ConstructionTime = (string)job["constructionTimeTotal"];
				}
				else
				{
					Total.ConstructionTime = "00:00";
				}
				if (job["constructionPercentageTotal"] != null)
				{
					Total.ConstructionPercentage = (double)job["constructionPercentageTotal"];
				}

				var jsonObj = (JArray)job["operatingPartialList"];
				Operation ope = null;

				tOperatingPartialList = new List<Operation>();

				// Without both search dates the range shrinks to today only: days stays 0 and
				// exactly one placeholder row is made.
				var searchDateFrom = DateTime.Today;
				var searchDateTo = DateTime.Today;
				var days = 0;
				if (parameters["searchDateFrom"] != null && parameters["searchDateTo"] != null)
				{
					searchDateFrom = DateTime.ParseExact(parameters["searchDateFrom"], DATE_FORMAT, CultureInfo.InvariantCulture);
					searchDateTo = DateTime.ParseExact(parameters["searchDateTo"], DATE_FORMAT, CultureInfo.InvariantCulture);
					// Counts the whole days between the two dates, and the loop below runs days +
					// 1 times so both ends are included. For example, a from date one week before
					// the to date gives days = 7 and eight rows.
					days = (int)(searchDateTo - searchDateFrom).TotalDays;
				}
				// Every day gets a placeholder first, so each day has a fixed slot whichever days
				// the server returns.
				for (int i = 0; i <= days; i++)
				{
					tOperatingPartialList.Add(new Operation()
					{
						Date = searchDateFrom.AddDays(i),
						Date2 = null,
						IsTotalRow = false,
						EngineOperatingTime = "00:00",
						MachineOperatingTime = "00:00",
						IdlePercentage = 0,
						FuelEffciency = isExcavatorOrHaulTruck ? 0 : new double?(),
						FuelConsumption = isExcavatorOrHaulTruck ? 0 : new double?(),
						DEFConsumpiton = isExcavator ? 0 : new double?(),
						ConstructionTime = "00:00",
						ConstructionPercentage = 0
					});
				}

				if (jsonObj != null)
				{
					foreach (JObject jsonData in jsonObj)
					{
						//Set value
						ope = new Operation();
						// Each row must carry a date in DATE_FORMAT. A missing or malformed date
						// throws and fails the whole parse.
						ope.Date = DateTime.ParseExact((string)jsonData["date"], DATE_FORMAT, CultureInfo.InvariantCulture);
						ope.Date2 = null;
						ope.IsTotalRow = false;
						if (jsonData["engineOperatingTime"] != null)
						{
							ope.EngineOperatingTime = (string)jsonData["engineOperatingTime"];
						}
						if (jsonData["machineOperatingTime"] != null)
						{
							ope.MachineOperatingTime = (string)jsonData["machineOperatingTime"];
						}
						if (jsonData["idlePercentage"] != null)
						{
							ope.IdlePercentage = (double)jsonData["idlePercentage"];
						}
						// Fuel consumption falls back to 0, but fuel efficiency is assigned only
						// when the row contains it.
						if (isExcavatorOrHaulTruck)
						{
							ope.FuelConsumption = 0;
							if (jsonData["fuelConsumption"] != null)
							{
								ope.FuelConsumption = (double)jsonData["fuelConsumption"];
							}
							if (jsonData["fuelEffciency"] != null)
							{
								ope.FuelEffciency = (double)jsonData["fuelEffciency"];
							}
						}
						if (isExcavator)
						{
							ope.DEFConsumpiton = 0;
							if (jsonData["defConsumpiton"] != null)
							{
								ope.DEFConsumpiton = (double)jsonData["defConsumpiton"];
							}
						}
						if (jsonData["constructionTime"] != null)
						{
							ope.ConstructionTime = (string)jsonData["constructionTime"];
						}
						if (jsonData["constructionPercentage"] != null)
						{
							ope.ConstructionPercentage = (double)jsonData["constructionPercentage"];
						}
						// The slot index is the day offset from searchDateFrom; a row dated three
						// days after the start replaces slot 3. Rows past the last slot are
						// dropped, and a row dated before the start gives a negative index, which
						// throws.
						var div = (int)(ope.Date - searchDateFrom).TotalDays;
						if (tOperatingPartialList.Count > div)
						{
							tOperatingPartialList[div] = ope;
						}
					}
				}
				this.OperatingPartialList = tOperatingPartialList;

				jsonObj = (JArray)job["operatingWeekTotalList"];
				List<Operation> tOperatingWeekTotalList = new List<Operation>();
				// Fixed weekly buckets are built only when the range covers more than 21 days;
				// shorter ranges take the server's week rows as they are.
				if (days > 20)
				{
					// Finds the first Sunday on or after searchDateFrom, counting Sunday as day 7.
					// A Wednesday start adds 7 - 3 = 4 days, and a Sunday start adds 0.
					DateTime searchDate = searchDateFrom.AddDays(7 - (searchDateFrom.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)searchDateFrom.DayOfWeek));
					// Finds the last Monday on or before searchDateTo. A Friday end adds 1 - 5 =
					// -4 days, and a Sunday end adds 1 - 7 = -6.
					DateTime searchDate2 = searchDateTo.AddDays(1 - (searchDateTo.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)searchDateTo.DayOfWeek));
					// Counts the days strictly between the first Sunday and the last Monday, which
					// is always a multiple of 7. Example: starting on a Wednesday and ending 30
					// days later on a Friday puts searchDate at day 4 and searchDate2 at day 26,
					// so div = 21 and there are three full weeks.
					var div = (int)(searchDate2 - searchDate).TotalDays - 1;
					// The first bucket runs from searchDateFrom to that first Sunday, so it covers
					// one to seven days.
					tOperatingWeekTotalList.Add(new Operation()
					{
						Date = searchDateFrom,
						Date2 = searchDate,
						EngineOperatingTime = "00:00",
						MachineOperatingTime = "00:00",
						IdlePercentage = 0,
						FuelEffciency = isExcavatorOrHaulTruck ? 0 : new double?(),
						FuelConsumption = isExcavatorOrHaulTruck ? 0 : new double?(),
						DEFConsumpiton = isExcavator ? 0 : new double?(),
						ConstructionTime = "00:00",
						ConstructionPercentage = 0
					});
					// The middle buckets start on the Monday after searchDate and span seven days
					// each; in the example they cover days 5-11, 12-18 and 19-25.
					DateTime date = searchDate.AddDays(1);
					for (var i = 0; i < div / 7 /*週次の分*/; i++)
					{
						tOperatingWeekTotalList.Add(new Operation()
						{
							Date = date,
							Date2 = date.AddDays(6),
							EngineOperatingTime = "00:00",
							MachineOperatingTime = "00:00",
							IdlePercentage = 0,
							FuelEffciency = isExcavatorOrHaulTruck ? 0 : new double?(),
							FuelConsumption = isExcavatorOrHaulTruck ? 0 : new double?(),
							DEFConsumpiton = isExcavator ? 0 : new double?(),
							ConstructionTime = "00:00",
							ConstructionPercentage = 0
						});
						date = date.AddDays(7);
					}
					// The last bucket runs from the final Monday to searchDateTo; in the example
					// that is days 26-30, giving five buckets in all.
					tOperatingWeekTotalList.Add(new Operation()
					{
						Date = searchDate2,
						Date2 = searchDateTo,
						EngineOperatingTime = "00:00",
						MachineOperatingTime = "00:00",
						IdlePercentage = 0,
						FuelEffciency = isExcavatorOrHaulTruck ? 0 : new double?(),
						FuelConsumption = isExcavatorOrHaulTruck ? 0 : new double?(),
						DEFConsumpiton = isExcavator ? 0 : new double?(),
						ConstructionTime = "00:00",
						ConstructionPercentage = 0
					});
				}
				if (jsonObj != null)
				{
					foreach (JObject jsonData in jsonObj)
					{
						//Set value
						ope = new Operation();
						ope.Date = DateTime.ParseExact((string)jsonData["dateFrom"], DATE_FORMAT, CultureInfo.InvariantCulture);
						ope.Date2 = DateTime.ParseExact((string)jsonData["dateTo"], DATE_FORMAT, CultureInfo.InvariantCulture);
						if (jsonData["engineOperatingTime"] != null)
						{
							ope.EngineOperatingTime = (string)jsonData["engineOperatingTime"];
						}
						if (jsonData["machineOperatingTime"] != null)
						{
							ope.MachineOperatingTime = (string)jsonData["machineOperatingTime"];
						}
						if (jsonData["idlePercentage"] != null)
						{
							ope.IdlePercentage = (double)jsonData["idlePercentage"];
						}
						if (isExcavatorOrHaulTruck)
						{
							ope.FuelConsumption = 0;
							if (jsonData["fuelConsumption"] != null)
							{
								ope.FuelConsumption = (double)jsonData["fuelConsumption"];
							}
							if (jsonData["fuelEffciency"] != null)
							{
								ope.FuelEffciency = (double)jsonData["fuelEffciency"];
							}
						}
						if (isExcavator)
						{
							ope.DEFConsumpiton = 0;
							if (jsonData["defConsumpiton"] != null)
							{
								ope.DEFConsumpiton = (double)jsonData["defConsumpiton"];
							}
						}
						if (jsonData["constructionTime"] != null)
						{
							ope.ConstructionTime = (string)jsonData["constructionTime"];
						}
						if (jsonData["constructionPercentage"] != null)
						{
							ope.ConstructionPercentage = (double)jsonData["constructionPercentage"];
						}
						// A server row replaces the bucket whose Date and Date2 both match
						// exactly. A row that matches no bucket is discarded.
						int index = -1;
						if (days > 20)
						{
							foreach (var checkope in tOperatingWeekTotalList)
							{
								if (checkope.Date == ope.Date && checkope.Date2 == ope.Date2)
								{
									index = tOperatingWeekTotalList.IndexOf(checkope);
								}
							}
							if (index >= 0)
							{
								tOperatingWeekTotalList[index] = ope;
							}
						}
						else
						{
							// Without fixed buckets the row is appended, so both order and
							// coverage follow the server response.
							tOperatingWeekTotalList.Add(ope);
						}
					}
				}
				this.OperatingWeekTotalList = tOperatingWeekTotalList;
				return MachineDetail;
				#endregion
			}
			catch (Exception e)
			{
				// Any exception is logged and reported as JSONInvalid, including a failed cast, a
				// date that cannot be parsed or an out-of-range slot index.
				LastErrorCode = ErrorCode.JSONInvalid;
				Log.WriteError(e.Message, e);
				return null;
			}
		}

		/// <summary>
		/// Build API parameters for load report data
		/// </summary>
		/// <param name="callback">Callback.</param>
		/// <param name="serialNumber">Serial number.</param>
		/// <param name="fromDate">From date.</param>
		/// <param name="toDate">To date.</param>
		public void LoadReportData(ServiceCallback callback, double serialNumber, DateTime fromDate, DateTime toDate)
		{
			//Build send data
			Dictionary<String, String> parameters = new Dictionary<String, String>();
			parameters.Add("userId", GlobalData.UserID);
			parameters.Add("serialNumber", serialNumber.ToString());
			// Formats the dates with DATE_FORMAT and the invariant culture, the same format and
			// culture OnParse uses when it reads searchDateFrom and searchDateTo.
			parameters.Add("searchDateFrom", fromDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
			parameters.Add("searchDateTo", toDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));

			//Make API real path
			Path = CON_PATH_MACHINELIST;

			//Execuse service
			Execuse(parameters, callback, true);
		}
	}
}
