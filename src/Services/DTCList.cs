/*
 * Searches for machines by many optional criteria and turns the JSON reply into a list of Machine
 * objects. A caller fills the query with BuildParameter and passes it to SearchMachines, which
 * sets the shared Path to the dtcList endpoint and hands off to Execuse with the callback. OnParse
 * records the total MachineCount and the optional search-origin coordinates on the instance, then
 * builds one Machine per entry of machineList. Any status other than OK, and any exception while
 * parsing, produce null with LastErrorCode set.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CyvoBex.Services
{
    public class DTCList : ServiceBase
    {
        private const string CON_PATH_MACHINELIST = "dtcList";
        /// <summary>
        /// Taken from the reply's machineCount field, not computed from the parsed list.
        /// </summary>
        public int MachineCount;
        /// <summary>
        /// These two are only assigned when present in the reply and are never cleared, so a reply
        /// without them keeps the values from an earlier parse on the same instance.
        /// </summary>
        public double? SearchRangeFromIdo;
        public double? SearchRangeFromKeido;

        /// <summary>
        /// Returns a List of Machine, empty when machineList is absent or empty, or null on a
        /// non-OK status or any exception; unlike the detail service, no status other than OK lets
        /// parsing continue.
        /// </summary>
        public override object OnParse(string jsonString)
        {
            try
            {
                List<Machine> list = new List< Machine>();
                JObject machineListObject = JObject.Parse(jsonString);
                var statusCode = (int)machineListObject["statusCode"];
                if (statusCode != (int)ErrorCode.OK) // 正常
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                // machineCount is required; if it is absent, the cast throws and the result is
                // JSONInvalid.
                MachineCount = (int)machineListObject["machineCount"];
                if (machineListObject["searchRangeFromIdo"] != null)
                {
                    SearchRangeFromIdo = (double)machineListObject["searchRangeFromIdo"];
                }
                if (machineListObject["searchRangeFromKeido"] != null)
                {
                    SearchRangeFromKeido = (double)machineListObject["searchRangeFromKeido"];
                }
                JArray machines = (JArray)machineListObject["machineList"];
                if (machines != null)
                {
                    // Each element is cast to JObject, so a non-object element throws and the
                    // whole list is lost rather than that entry being skipped.
                    foreach (JObject item in machines)
                    {
                        Machine machine = new Machine();
                        // serialNumber is the only per-machine field read without a presence
                        // check, so an entry lacking it fails the parse.
                        machine.SerialNumber = (double)item["serialNumber"];
                        if (item["machineModelCategory"] != null)
                        {
                            machine.MachineModelCategory = (int)item["machineModelCategory"];
                        }
                        if (item["manufacturerSerialNumber"] != null)
                        {
                            machine.ManufacturerSerialNumber = (string)item["manufacturerSerialNumber"];
                        }
                        if (item["customerManagementNo"] != null)
                        {
                            machine.CustomerManegementNo = (string)item["customerManagementNo"];
                        }
                        if (item["customerManagementName"] != null)
                        {
                            machine.CustomerManagementName = (string)item["customerManagementName"];
                        }
                        if (item["scmModel"] != null)
                        {
                            machine.ScmModel = (string)item["scmModel"];
                        }
                        if (item["iconType"] != null)
                        {
                            machine.IconType = (int)item["iconType"];
                        }
                        if (item["alertLevelM"] != null)
                        {
                            machine.AlertLevelM = (int)item["alertLevelM"];
                        }
                        if (item["latestLocation"] != null)
                        {
                            machine.LatestLocation = (string)item["latestLocation"];
                        }
                        if (item["ido"] != null)
                        {
                            machine.IDO = (double)item["ido"];
                        }
                        if (item["keido"] != null)
                        {
                            machine.Keido = (double)item["keido"];
                        }
                        if (item["hourMeter"] != null)
                        {
                            machine.HourMeter = (double)item["hourMeter"];
                        }
                        // Relies on machineModelCategory having been read earlier in this loop;
                        // categories other than 1 and 2 skip fuelLevel.
                        if (machine.MachineModelCategory == 1 || machine.MachineModelCategory == 2)
                        { // 油圧ショベル or ブルトーザ
                            if (item["fuelLevel"] != null)
                            {
                                machine.FuelLevel = (int)item["fuelLevel"];
                            }
                        }
                        if (machine.MachineModelCategory == 2 && item["defLevel"] != null)
                        { // ブルトーザ
                            machine.DefLevel = (int)item["defLevel"];
                        }
                        // Null or empty strings leave the date unset; a value not in DATE_FORMAT
                        // throws and fails the parse.
                        if (item["latestUtcCommonDateTime"] != null)
                        {
                            string latestUtcCommonDateTime = (string)item["latestUtcCommonDateTime"];
                            if (!string.IsNullOrEmpty(latestUtcCommonDateTime))
                            {
                                DateTime? dateTime = DateTime.ParseExact((string)item["latestUtcCommonDateTime"], DATE_FORMAT, CultureInfo.InvariantCulture);
                                machine.LastestUtcCommonDate = dateTime;
                            }
                        }
                        list.Add(machine);
                    }
                }
                return list;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the search query. Most filters are added whenever they are not null, so an empty
        /// string is still sent as an empty value; customerName alone is dropped when empty. For
        /// example, searchFlg 1, sortFlg 2, kibanSelect 0 and nothing else give nine keys: userId,
        /// kibanSelect "0", customerNamePriority "0", searchFlg "1", sortFlg "2", warningLevel "0",
        /// favoriteSearchFlg "0", startRecord "0" and deviceLanguage "0".
        /// </summary>
        public Dictionary<string, string> BuildParameter(int searchFlg, int sortFlg, int kibanSelect,
            bool customerNamePriority = false,
            string kibanInput = null, double? serialNumber = null,
            string manufacturerSerialNumberFrom = null, string manufacturerSerialNumberTo = null,
            string customerManegementNoFrom = null, string customerManegementNoTo = null,
            string scmModel = null, string dtcCode = null, string warningLevel = "0",
            DateTime? warningDateFrom = null, DateTime? warningDateTo = null, bool favoriteFlg = false,
            string machineType = null, string customerName = null,
            string hourMeterFrom = null, string hourMeterTo = null, string dealerCd = null, string fuelLevel = null,
            string defLevel = null, string toukatsubuCd = null, string kyotenCd = null, string serviceKoujyouCd = null,
            double? searchRangeFromIdo = null,
            double? searchRangeFromKeido = null,
            string searchKibanInput = null, double? searchRangeDistance = null, int? searchRangeUnit = null,
            int startRecord = 0, int deviceLanguage = 0
            )
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("userId", GlobalData.UserID);
            parameters.Add("kibanSelect", kibanSelect.ToString());

            // Sent as "1" or "0" in every request.
            if (customerNamePriority)
            {
                parameters.Add("customerNamePriority", "1");
            }
            else
            {
                parameters.Add("customerNamePriority", "0");
            }

            if (kibanInput != null)
            {
                parameters.Add("kibanInput", kibanInput);
            }
            if (serialNumber != null)
            {
                parameters.Add("serialNumber", serialNumber.ToString());
            }
            parameters.Add("searchFlg", searchFlg.ToString());
            parameters.Add("sortFlg", sortFlg.ToString());
            if (manufacturerSerialNumberFrom != null)
            {
                parameters.Add("manufacturerSerialNumberFrom", manufacturerSerialNumberFrom);
            }
            if (manufacturerSerialNumberTo != null)
            {
                parameters.Add("manufacturerSerialNumberTo", manufacturerSerialNumberTo);
            }
            // The parameters are spelled customerManegement, but the keys sent are
            // customerManagementNoFrom and customerManagementNoTo.
            if (customerManegementNoFrom != null)
            {
                parameters.Add("customerManagementNoFrom", customerManegementNoFrom);
            }
            if (customerManegementNoTo != null)
            {
                parameters.Add("customerManagementNoTo", customerManegementNoTo);
            }
            if (machineType != null)
            {
                parameters.Add("machineType", machineType);
            }
            if (scmModel != null)
            {
                parameters.Add("scmModel", scmModel);
            }
            if (!string.IsNullOrEmpty(customerName))
            {
                parameters.Add("customerName", customerName);
            }
            // Null and empty both fall back to "0", the same as the default, so warningLevel is
            // always present.
            if (string.IsNullOrEmpty(warningLevel))
            {
                parameters.Add("warningLevel", "0");
            }
            else
            {
                parameters.Add("warningLevel", warningLevel);
            }
            if (warningDateFrom != null)
            {
                parameters.Add("warningDateFrom", warningDateFrom.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            if (warningDateTo != null)
            {
                parameters.Add("warningDateTo", warningDateTo.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            if (dtcCode != null)
            {
                parameters.Add("dtcCode", dtcCode);
            }
            if (hourMeterFrom != null)
            {
                parameters.Add("hourMeterFrom", hourMeterFrom);
            }
            if (hourMeterTo != null)
            {
                parameters.Add("hourMeterTo", hourMeterTo);
            }
            if (dealerCd != null)
            {
                parameters.Add("dealerCd", dealerCd);
            }
            if (fuelLevel != null)
            {
                parameters.Add("fuelLevel", fuelLevel);
            }
            if (defLevel != null)
            {
                parameters.Add("defLevel", defLevel);
            }
            // Sent under the key favoriteSearchFlg, always as "1" or "0".
            if (favoriteFlg)
            {
                parameters.Add("favoriteSearchFlg", "1");
            }
            else
            {
                parameters.Add("favoriteSearchFlg", "0");
            }
            if (toukatsubuCd != null)
            {
                parameters.Add("toukatsubuCd", toukatsubuCd);
            }
            if (kyotenCd != null)
            {
                parameters.Add("kyotenCd", kyotenCd);
            }
            if (serviceKoujyouCd != null)
            {
                parameters.Add("serviceKoujyouCd", serviceKoujyouCd);
            }

            // A fixed en-US culture gives coordinates and distance a period as the decimal
            // separator whatever the device culture; for example, 35.5 is sent as "35.5" even
            // where the current culture would write "35,5".
            var cultureInfo = new CultureInfo("en-US");
            if (searchRangeFromIdo != null)
            {
                parameters.Add("searchRangeFromIdo", ((Double)searchRangeFromIdo).ToString(cultureInfo));
            }
            if (searchRangeFromKeido != null)
            {
                parameters.Add("searchRangeFromKeido", ((Double)searchRangeFromKeido).ToString(cultureInfo));
            }
            if (searchKibanInput != null)
            {
                parameters.Add("searchKibanInput", searchKibanInput);
            }
            if (searchRangeDistance != null)
            {
                // Distance uses the same en-US formatting as the coordinates.
                parameters.Add("searchRangeDistance", searchRangeDistance.Value.ToString(cultureInfo));
            }
            if (searchRangeUnit != null)
            {
                parameters.Add("searchRangeUnit", searchRangeUnit.ToString());
            }
            parameters.Add("startRecord", startRecord.ToString());
            // deviceLanguage comes from the argument and defaults to 0, whereas the detail service
            // reads it from GlobalData.
            parameters.Add("deviceLanguage", deviceLanguage.ToString());
            return parameters;
        }

        public void SearchMachines(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is instance state, so it is set before each Execuse call.
            Path = CON_PATH_MACHINELIST;
            Execuse(paramenters, callback, true);
        }
    }
}
