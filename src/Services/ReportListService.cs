/*
 * Fetches the machine list. BuildParameter turns search, sort and paging choices into a string
 * dictionary. SearchMachines sets Path and passes that dictionary and a callback to the inherited
 * Execuse. OnParse turns a JSON response into a List<Machine> and also stores MachineCount and the
 * search range Ido and Keido on the instance, so those fields describe the last response this
 * object parsed. On a non-complete status or any exception while parsing, OnParse returns null and
 * records the reason in LastErrorCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using CyvoBex.Models;
using CyvoBex.Commons;
using System.Globalization;

namespace CyvoBex.Services
{
    public class ReportListService: ServiceBase
    {
        /// <summary>
        /// Endpoint name that SearchMachines assigns to Path.
        /// </summary>
        private const string CON_PATH_MACHINELIST = "reportList";

        /// <summary>
        /// Copied from machineCount on each successful parse. It is left unchanged when the status
        /// is not complete or when parsing throws before reaching it.
        /// </summary>
        public int MachineCount;

        /// <summary>
        /// Set only when the response contains searchRangeFromIdo and never cleared. If a later
        /// response omits the field, the value from an earlier parse on this instance remains.
        /// </summary>
        public double? SearchRangeFromIdo;

        /// <summary>
        /// Follows the same rule as SearchRangeFromIdo, using searchRangeFromKeido.
        /// </summary>
        public double? SearchRangeFromKeido;


        /// <summary>
        /// Returns a List&lt;Machine&gt; on success, an empty list when machineList is absent, and
        /// null on a non-complete status or any exception, so a null result is what marks failure.
        /// </summary>
        public override object OnParse(string jsonString)
        {
            // Every required read below (statusCode, machineCount, each serialNumber) and every
            // date parse sits inside this try. A single malformed machine therefore discards the
            // whole list and ends in JSONInvalid.
            try
            {
                List<Machine> machineList = new List<Machine>();

                JObject obj = JObject.Parse(jsonString);
                int cd = obj["statusCode"].Value<int>();
                // Any status other than TransactionComplete returns before any field is touched,
                // so MachineCount and the search range keep their earlier values.
                if ((ErrorCode)cd != ErrorCode.TransactionComplete)
                {
                    this.LastErrorCode = (ErrorCode)cd;
                    return null;
                }

                // Read without a presence check, unlike the optional fields below. A response
                // lacking machineCount throws and ends in JSONInvalid.
                this.MachineCount = obj["machineCount"].Value<int>();

                var searchDataFromIdo = obj["searchRangeFromIdo"];
                if (searchDataFromIdo != null)
                {
                    this.SearchRangeFromIdo = searchDataFromIdo.Value<double>();
                }

                var searchDataFromKeido = obj["searchRangeFromKeido"];
                if (searchDataFromKeido != null)
                {
                    this.SearchRangeFromKeido = searchDataFromKeido.Value<double>();
                }

                // A missing machineList gives null from the cast, so the loop is skipped and an
                // empty list is returned. A machineList that is not an array makes the cast throw.
                var objArrayMachines = (JArray)obj["machineList"]; ;
                if (objArrayMachines != null)
                {
                    // Each element must be an object, because the foreach cast throws on any other
                    // kind of token and fails the whole parse.
                    foreach (JObject objMachine in objArrayMachines)
                    {
                        Machine machine = new Machine();
                        // serialNumber is the one per-machine field read without a check, so a
                        // machine lacking it fails the entire response.
                        machine.SerialNumber = objMachine["serialNumber"].Value<Double>();

                        // Optional fields are copied only when present. An absent one keeps
                        // whatever value a new Machine starts with.
                        var dataMachineModelCategory = objMachine["machineModelCategory"];
                        if (dataMachineModelCategory != null)
                        {
                            machine.MachineModelCategory = dataMachineModelCategory.Value<int>();
                        }

                        var dataManufacturerSerialNumber = objMachine["manufacturerSerialNumber"];
                        if (dataManufacturerSerialNumber != null)
                        {
                            machine.ManufacturerSerialNumber = dataManufacturerSerialNumber.Value<string>();
                        }

                        var dataCustomerManegementNo = objMachine["customerManagementNo"];
                        if (dataCustomerManegementNo != null)
                        {
                            machine.CustomerManegementNo = dataCustomerManegementNo.Value<string>();
                        }

                        var dataCustomerManagementName = objMachine["customerManagementName"];
                        if (dataCustomerManagementName != null)
                        {
                            machine.CustomerManagementName = dataCustomerManagementName.Value<string>();
                        }

                        var dataScmModel = objMachine["scmModel"];
                        if (dataScmModel != null)
                        {
                            machine.ScmModel = dataScmModel.Value<string>();
                        }

                        var dataIconType = objMachine["iconType"];
                        if (dataIconType != null)
                        {
                            machine.IconType = dataIconType.Value<int>();
                        }

                        var dataAlertLevelM = objMachine["alertLevelM"];
                        if (dataAlertLevelM != null)
                        {
                            machine.AlertLevelM = dataAlertLevelM.Value<int>();
                        }

                        var dataLatestLocation = objMachine["latestLocation"];
                        if (dataLatestLocation != null)
                        {
                            machine.LatestLocation = dataLatestLocation.Value<string>();
                        }

                        var dataIDO = objMachine["ido"];
                        if (dataIDO != null)
                        {
                            machine.IDO = dataIDO.Value<double>();
                        }

                        var dataKeido = objMachine["keido"];
                        if (dataKeido != null)
                        {
                            machine.Keido = dataKeido.Value<double>();
                        }

                        var dataHourMeter = objMachine["hourMeter"];
                        if (dataHourMeter != null)
                        {
                            machine.HourMeter = dataHourMeter.Value<double>();
                        }

                        // FuelLevel is read only for the HM and CM categories, and DefLevel only
                        // for CM. A CM machine gets both, an HM machine gets FuelLevel only, and
                        // any other category gets neither even if the JSON carries them. The
                        // category comes from machineModelCategory above, or from the Machine
                        // default when that field is absent.
                        if ((Const.MachineType)machine.MachineModelCategory == Const.MachineType.HM || (Const.MachineType)machine.MachineModelCategory == Const.MachineType.CM)
                        {
                            var dataFuelLevel = objMachine["fuelLevel"];
                            if (dataFuelLevel != null)
                            {
                                machine.FuelLevel = dataFuelLevel.Value<int>();
                            }
                        }

                        if ((Const.MachineType)machine.MachineModelCategory == Const.MachineType.CM)
                        {
                            var dataDefLevel = objMachine["defLevel"];
                            if (dataDefLevel != null)
                            {
                                machine.DefLevel = dataDefLevel.Value<int>();
                            }
                        }

                        // A null or empty date string leaves LastestUtcCommonDate unset. A
                        // non-empty string must match DATE_FORMAT exactly under the invariant
                        // culture, or ParseExact throws.
                        var dataLastestUtcCommonDate = objMachine["latestUtcCommonDateTime"];
                        if (dataLastestUtcCommonDate != null)
                        {
                            var strDate = dataLastestUtcCommonDate.Value<string>();
                            if(!string.IsNullOrEmpty(strDate))
                                machine.LastestUtcCommonDate = DateTime.ParseExact(strDate, ReportListService.DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }

                        

                        machineList.Add(machine);
                    }
                }

                return machineList;
            }
            catch (Exception e)
            {
                // Every exception is reported as JSONInvalid after logging, including cast and
                // date-format errors that are not JSON syntax errors.
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }

        }

        /// <summary>
        /// Builds the parameter.
        /// </summary>
        /// <returns>The parameter.</returns>
        /// <param name="searchFlg">SearchFlg.</param>
        /// <param name="sortFlg">sortFlg.</param>
        /// <param name="kibanSelect">KibanSelect.</param>
        /// <param name="customerNamePriority">Customer name priority</param>
        /// <param name="kibanInput">Kiban input.</param>
        /// <param name="serialNumber">Serial number.</param>
        /// <param name="manufacturerSerialNumberFrom">Manufacturer serial number from.</param>
        /// <param name="manufacturerSerialNumberTo">Manufacturer serial number to.</param>
        /// <param name="customerManegementNoFrom">Customer manegement no from.</param>
        /// <param name="customerManegementNoTo">Customer manegement no to.</param>
        /// <param name="machineType">Machine type.</param>
        /// <param name="scmModel">Model name.</param>
        /// <param name="customerName">Customer name.</param>
        /// <param name="warningLevel">Warning level.</param>
        /// <param name="warningDateFrom">Warning date from.</param>
        /// <param name="warningDateTo">Warning date to.</param>
        /// <param name="favoriteFlg">Favorite flg.</param>
        /// <param name="hourMeterFrom">Hour Meter from.</param>
        /// <param name="hourMeterTo">Hour Meter to.</param>
        /// <param name="dealerCd">Dealer Code.</param>
        /// <param name="fuelLevel">Fuel level</param>
        /// <param name="defLevel">DEF level.</param>
        /// <param name="tokatsubuCd">Tokatsubu Code.</param>
        /// <param name="kyotenCd">Kyoten Code.</param>
        /// <param name="serviceKoujyouCd">Service Koujyou Code.</param>
        /// <param name="searchRangeFromIdo">Search range Ido.</param>
        /// <param name="searchRangeFromKeido">Search range Keido.</param>
        /// <param name="searchKibanInput">Search KibanInput.</param>
        /// <param name="searchRangeDistance">Search range distance.</param>
        /// <param name="searchRangeUnit">Search range unit.</param>
        /// <param name="startRecord">Start record.</param>
        public Dictionary<string, string> BuildParameter(int searchFlg, int sortFlg, int kibanSelect, bool customerNamePriority = false, string kibanInput = null, double? serialNumber = null, string 
            manufacturerSerialNumberFrom = null, string manufacturerSerialNumberTo = null, string customerManegementNoFrom = null, string 
            customerManegementNoTo = null, string machineType = null, string scmModel = null, string 
            customerName = null, string warningLevel = "0", DateTime? warningDateFrom = null, 
            DateTime? warningDateTo = null, bool favoriteFlg = false, string hourMeterFrom = null, string hourMeterTo = null,
            string dealerCd = null, string fuelLevel = null, string defLevel = null, string tokatsubuCd = null,
            string kyotenCd = null, string serviceKoujyouCd = null, 
            double? searchRangeFromIdo = null, double? searchRangeFromKeido = null, string searchKibanInput = null, double? searchRangeDistance = null,
            int? searchRangeUnit = null,int startRecord = 0, int deviceLanguage = 0
        )
        {
            // Each key is added at most once, so Add never meets a duplicate. userId, searchFlg,
            // sortFlg, kibanSelect, customerNamePriority, warningLevel, favoriteSearchFlg,
            // startRecord and deviceLanguage are always present; the other keys appear only when
            // supplied.
            var param = new Dictionary<string, string>();
            param.Add("userId", GlobalData.UserID);
            param.Add("searchFlg", searchFlg.ToString());
            param.Add("sortFlg", sortFlg.ToString());
            param.Add("kibanSelect", kibanSelect.ToString());
            // Booleans are always included as "1" or "0", so false is sent explicitly rather than
            // omitted.
            if (customerNamePriority)
                param.Add("customerNamePriority", "1");
            else
                param.Add("customerNamePriority", "0");

            // Most optional strings are checked only for null, so an empty string is still sent as
            // an empty value. scmModel, hourMeterFrom and hourMeterTo are instead skipped when
            // empty.
            if (kibanInput != null)
            {
                param.Add("kibanInput", kibanInput);
            }

            if (serialNumber != null)
            {
                param.Add("serialNumber", serialNumber.Value.ToString());
            }

            if (manufacturerSerialNumberFrom != null)
            {
                param.Add("manufacturerSerialNumberFrom", manufacturerSerialNumberFrom);
            }

            if (manufacturerSerialNumberTo != null)
            {
                param.Add("manufacturerSerialNumberTo", manufacturerSerialNumberTo);
            }

            // The key differs from the parameter name: customerManegementNoFrom is sent as
            // customerManagementNoFrom, and the To value is handled the same way.
            if (customerManegementNoFrom != null)
            {
                param.Add("customerManagementNoFrom", customerManegementNoFrom);
            }

            if (customerManegementNoTo != null)
            {
                param.Add("customerManagementNoTo", customerManegementNoTo);
            }

            if (machineType != null)
            {
                param.Add("machineType", machineType);
            }

            if(!string.IsNullOrEmpty(scmModel))
            {
                param.Add("scmModel", scmModel);
            }


            if (customerName != null)
            {
                param.Add("customerName", customerName);
            }

            // warningLevel is always sent, and null or empty becomes "0". For example, passing ""
            // sends warningLevel=0.
            if(string.IsNullOrEmpty(warningLevel))
            {
                param.Add("warningLevel", "0");
            }
            else
            {
                param.Add("warningLevel", warningLevel);
            }

            if (warningDateFrom != null)
            {
                // Both warning dates use DATE_FORMAT with the invariant culture, so the text does
                // not vary with the device's culture settings.
                param.Add("warningDateFrom", warningDateFrom.Value.ToString(ReportListService.DATE_FORMAT, CultureInfo.InvariantCulture));
            }

            if (warningDateTo != null)
            {
                param.Add("warningDateTo", warningDateTo.Value.ToString(ReportListService.DATE_FORMAT, CultureInfo.InvariantCulture));
            }

            if (favoriteFlg)
                param.Add("favoriteSearchFlg", "1");
            else
                param.Add("favoriteSearchFlg", "0");

           

            if(!string.IsNullOrEmpty(hourMeterFrom))
            {
                param.Add("hourMeterFrom", hourMeterFrom);
            }

            if (!string.IsNullOrEmpty(hourMeterTo))
            {
                param.Add("hourMeterTo", hourMeterTo);
            }

            if(dealerCd != null)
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

            // The key is toukatsubuCd although the parameter is tokatsubuCd. Renaming the key
            // changes what is sent.
            if(tokatsubuCd != null)
            {
                param.Add("toukatsubuCd", tokatsubuCd);
            }

            if(kyotenCd != null)
            {
                param.Add("kyotenCd", kyotenCd);
            }


            if(serviceKoujyouCd != null)
            {
                param.Add("serviceKoujyouCd", serviceKoujyouCd);
            }

            // en-US formatting fixes the decimal separator as a dot, so an Ido of 35.5 is sent as
            // "35.5" even where the device culture would write "35,5".
            var csEnUS = new CultureInfo("en-US");
            if (searchRangeFromIdo != null)
            {
                param.Add("searchRangeFromIdo", searchRangeFromIdo.Value.ToString(csEnUS));
            }

            if (searchRangeFromKeido != null)
            {
                param.Add("searchRangeFromKeido", searchRangeFromKeido.Value.ToString(csEnUS));
            }

            if(searchKibanInput != null)
            {
                param.Add("searchKibanInput", searchKibanInput);
            }

            if(searchRangeDistance != null)
            {
                // Distance is formatted with en-US, like the coordinates above.
                param.Add("searchRangeDistance", searchRangeDistance.Value.ToString(csEnUS));
            }

            if(searchRangeUnit!=null)
            {
                param.Add("searchRangeUnit", searchRangeUnit.ToString());
            }

            // startRecord and deviceLanguage are always sent and default to 0 when not given.
            param.Add("startRecord", startRecord.ToString());

            param.Add("deviceLanguage", deviceLanguage.ToString()); 
            return param;
        }

        /// <summary>
        /// Path is assigned on every call just before Execuse, so it holds this service's endpoint
        /// name whenever Execuse runs.
        /// </summary>
        public void SearchMachines(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            this.Path = CON_PATH_MACHINELIST;
            this.Execuse(paramenters, callback,true);
        }
    }
}
