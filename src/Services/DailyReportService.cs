/*
 * Loads one machine's daily report for a given date and splits the reply into machine details and
 * daily operation figures. LoadDailyReportData builds the request from the logged-in user in
 * GlobalData, the serial number, the date and the language, then sets Path and calls the inherited
 * Execuse. OnParse fills the public MachineDetail field and returns the Operation it also stores
 * in dailyData. It sets NoDataDaily when no nippoData comes back. Which fuel and DEF fields are
 * read depends on MachineModelCategory.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CyvoBex.Services
{
    public class DailyReportService : ServiceBase
    {
        private const string CON_PATH_MACHINELIST = "dailyReport";
        /// <summary>
        /// On each OK reply these fields are replaced with new objects. After an error status they
        /// keep the objects from the last OK parse.
        /// </summary>
        public Machine MachineDetail;
        public Operation dailyData;
        public bool NoDataDaily;

        public override object OnParse(string jsonString)
        {
            try
            {
                // Parse to Json object
                JObject jsonData = JObject.Parse(jsonString);
                int statusCode = jsonData["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                //Read data from Json 
                MachineDetail = new Machine();
                // Unlike the optional keys, statusCode, serialNumber, iconType, patternType and
                // displayItemPattern are read without a null check. A reply lacking any of them
                // throws, ends in the catch block, and is recorded as JSONInvalid.
                MachineDetail.SerialNumber = jsonData["serialNumber"].Value<double>();
                if (jsonData["machineModelCategory"] != null)
                    MachineDetail.MachineModelCategory = jsonData["machineModelCategory"].Value<int>();
                if (jsonData["manufacturerSerialNumber"] != null)
                    MachineDetail.ManufacturerSerialNumber = jsonData["manufacturerSerialNumber"].Value<string>();
                if (jsonData["customerManagementNo"] != null)
                    MachineDetail.CustomerManegementNo = jsonData["customerManagementNo"].Value<string>();
                if (jsonData["customerManagementName"] != null)
                    MachineDetail.CustomerManagementName = jsonData["customerManagementName"].Value<string>();
                if (jsonData["scmModel"] != null)
                    MachineDetail.ScmModel = jsonData["scmModel"].Value<string>();
                MachineDetail.IconType = jsonData["iconType"].Value<int>();
                if (jsonData["alertLevelM"] != null)
                    MachineDetail.AlertLevelM = jsonData["alertLevelM"].Value<int>();
                if (jsonData["latestLocation"] != null)
                    MachineDetail.LatestLocation = jsonData["latestLocation"].Value<string>();
                if (jsonData["ido"] != null)
                    MachineDetail.IDO = jsonData["ido"].Value<double>();
                if (jsonData["keido"] != null)
                    MachineDetail.Keido = jsonData["keido"].Value<double>();
                if (jsonData["hourMeter"] != null)
                    MachineDetail.HourMeter = jsonData["hourMeter"].Value<double>();
                // The timestamp string must match DATE_FORMAT exactly under the invariant culture.
                // Any other layout throws FormatException, and the whole parse fails as
                // JSONInvalid.
                if (jsonData["latestUtcCommonDateTime"] != null)
                    MachineDetail.LastestUtcCommonDate = DateTime.ParseExact(jsonData["latestUtcCommonDateTime"].Value<string>(), DATE_FORMAT, CultureInfo.InvariantCulture); 
                // The category decides which tank fields are read. Category 1 reads fuel only,
                // category 2 reads fuel and DEF, and any other category assigns neither. For
                // example, a category 1 reply with a defLevel key still leaves DefLevel
                // unassigned.
                if ((MachineDetail.MachineModelCategory == 1) || (MachineDetail.MachineModelCategory == 2))
                {
                    if (jsonData["fuelLevel"] != null)
                        MachineDetail.FuelLevel = jsonData["fuelLevel"].Value<int>();
                }
                if (MachineDetail.MachineModelCategory == 2)
                {
                    if (jsonData["defLevel"] != null)
                        MachineDetail.DefLevel = jsonData["defLevel"].Value<int>();
                }

                
                //Daily Data
                dailyData = new Operation();
                // When nippoData is absent, NippoData is left unset and NoDataDaily is raised. The
                // remaining fields are still parsed, and the Operation is still returned.
                if (jsonData["nippoData"] != null)
                    dailyData.NippoData = jsonData["nippoData"].Value<string>(); // null = no data
                else NoDataDaily = true; // check if no data
                dailyData.PatternType = (int?)jsonData["patternType"].Value<int>();
                dailyData.DisplayItemPattern = jsonData["displayItemPattern"].Value<string>();
                // The duration strings here and below (engine, machine, construction, lift magnet
                // and breaker) fall back to "00:00" when missing. Absent numeric fields stay
                // unassigned.
                if (jsonData["engineOperatingTime"] != null) dailyData.EngineOperatingTime = jsonData["engineOperatingTime"].Value<string>(); else dailyData.EngineOperatingTime = "00:00";
                if (jsonData["machineOperatingTime"] != null) dailyData.MachineOperatingTime = jsonData["machineOperatingTime"].Value<string>(); else dailyData.MachineOperatingTime = "00:00";
                if (jsonData["idlePercentage"] != null) dailyData.IdlePercentage = jsonData["idlePercentage"].Value<double>();
                // The same category rule as for the machine fields applies. Category 2 runs this
                // block and the DEF block below, while category 1 runs only this one.
                if ((MachineDetail.MachineModelCategory == 1) || (MachineDetail.MachineModelCategory == 2))
                {
                    if (jsonData["fuelConsumption"] != null) dailyData.FuelConsumption = (double?)jsonData["fuelConsumption"].Value<double>();
                    if (jsonData["fuelLevelDaily"] != null) dailyData.FuelLevelDaily = (int?)jsonData["fuelLevelDaily"].Value<int>();
                    if (jsonData["fuelEffciency"] != null) dailyData.FuelEffciency = (double?)jsonData["fuelEffciency"].Value<double>();
                }
                if (MachineDetail.MachineModelCategory == 2)
                {
                    if (jsonData["defLevelDaily"] != null) dailyData.DefLevelDaily = (int?)jsonData["defLevelDaily"].Value<int>();
                    if (jsonData["defConsumpiton"] != null) dailyData.DEFConsumpiton = (double?)jsonData["defConsumpiton"].Value<double>();
                }
                // Several counters, such as this one, are read as int and widened to double?, so
                // the values they store are whole numbers.
                if (jsonData["rageeterOndoMax"] != null) dailyData.RageeterOndoMax = (double?)jsonData["rageeterOndoMax"].Value<int>();
                if (jsonData["oilTempartureMax"] != null) dailyData.OilTempartureMax = (double?)jsonData["oilTempartureMax"].Value<int>();
                if (jsonData["constructionTime"] != null) dailyData.ConstructionTime = jsonData["constructionTime"].Value<string>(); else dailyData.ConstructionTime = "00:00";
                if (jsonData["tonsMaterialHandling"] != null) dailyData.TonsMaterialHandling = (double?)(jsonData["tonsMaterialHandling"].Value<double>());
                if (jsonData["constructionDistance"] != null) dailyData.ConstructionDistance = (double?)jsonData["constructionDistance"].Value<double>();
                if (jsonData["batteryVoltage"] != null) dailyData.BatteryVoltage = (double?)jsonData["batteryVoltage"].Value<double>();
                if (jsonData["alternatorVoltage"] != null) dailyData.AlternatorVoltage = (double?)jsonData["alternatorVoltage"].Value<double>();
                if (jsonData["optionalManualStartCount"] != null) dailyData.OptionalManualStartCount = (double?)jsonData["optionalManualStartCount"].Value<double>();
                if (jsonData["requestManualStartCount"] != null) dailyData.RequestManualStartCount = (double?)jsonData["requestManualStartCount"].Value<int>();
                if (jsonData["autoPlayStart"] != null) dailyData.AutoPlayStart = (double?)jsonData["autoPlayStart"].Value<int>();
                if (jsonData["autoPlayCompleted"] != null) dailyData.AutoPlayCompleted = (double?)jsonData["autoPlayCompleted"].Value<double>();
                if (jsonData["manualPlayStart"] != null) dailyData.ManualPlayStart = (double?)jsonData["manualPlayStart"].Value<double>();
                if (jsonData["manualPlayCompleted"] != null) dailyData.ManualPlayCompleted = (double?)jsonData["manualPlayCompleted"].Value<double>();
                if (jsonData["lifMagSuction"] != null) dailyData.LifMagSuction = (double?)jsonData["lifMagSuction"].Value<int>();
                if (jsonData["lifMagTime"] != null) dailyData.LifMagTime = jsonData["lifMagTime"].Value<string>(); else dailyData.LifMagTime = "00:00";
                if (jsonData["hotShutdown"] != null) dailyData.HotShutdown = (double?)jsonData["hotShutdown"].Value<int>();
                if (jsonData["breakerTime"] != null) dailyData.BreakerTime = jsonData["breakerTime"].Value<string>(); else dailyData.BreakerTime = "00:00";

                return dailyData;
            }
            catch (Exception ex)
            {
                // Reached on malformed JSON, a missing required key, a badly formatted timestamp
                // or a value of the wrong type. Null is returned, just as for an error status, so
                // only LastErrorCode tells the two cases apart.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        public void LoadDailyReportData(ServiceCallback callback, double serialNumber, DateTime searchDate, int deviceLanguge)
        {
            Dictionary<string, string> Paramenters = new Dictionary<string, string>();
            Paramenters.Add("userId", GlobalData.UserID);
            Paramenters.Add("serialNumber", serialNumber.ToString());
            // searchDate uses the same DATE_FORMAT as the timestamp parsed in OnParse. The
            // invariant culture keeps the text the same whatever the device settings are.
            Paramenters.Add("searchDate", searchDate.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            Paramenters.Add("deviceLanguage", deviceLanguge.ToString());

            Path = CON_PATH_MACHINELIST;
            Execuse(Paramenters, callback, true);
        }
    }
}
