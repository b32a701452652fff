/*
 * Requests the DTC detail for one machine and turns the JSON reply into a Machine object. A caller
 * builds the query with BuildParameters and passes it to getDtcListDetail, which points the shared
 * Path at the dtcDetailList endpoint and hands off to Execuse with the callback. OnParse reads the
 * machine's fields and, unless the status is 1401, its DTC entries, and it records DtcCount on the
 * instance. OnParse reports failures through LastErrorCode and a null result, and catches every
 * exception rather than letting it escape.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CyvoBex.Services
{
    public class DTCDetailListService : ServiceBase
    {
        /// <summary>
        /// Used both as the request path and as the key of the entry array in the reply.
        /// </summary>
        private const string CON_PATH = "dtcDetailList";
        /// <summary>
        /// Set from dtcCount on each parse whose status is not 1401; a 1401 reply leaves the value
        /// from the previous parse on this instance.
        /// </summary>
        public int DtcCount;

        /// <summary>
        /// Returns a Machine, or null when the status is neither OK nor 1401 or when any step of
        /// the parse throws. For example, a reply with statusCode 1401 still yields a Machine with
        /// its scalar fields filled, but DTCList is not assigned.
        /// </summary>
        public override object OnParse(string jsonString)
        {
            try
            {
                Machine machine = new Machine();
                JObject machineObject = JObject.Parse(jsonString);
                // A missing statusCode makes this cast throw, and the catch turns that into
                // JSONInvalid.
                var statusCode = (int)machineObject["statusCode"];
                if (statusCode != (int)ErrorCode.OK) // 正常
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    // 1401 is recorded in LastErrorCode, yet parsing goes on, so a returned
                    // Machine does not by itself mean LastErrorCode is clear.
                    if (statusCode != 1401)
                    {
                        return null;
                    }
                }
                if (machineObject["serialNumber"] != null)
                {
                    machine.SerialNumber = (double)machineObject["serialNumber"];
                }
                if (machineObject["manufacturerSerialNumber"] != null)
                {
                    machine.ManufacturerSerialNumber = (string)machineObject["manufacturerSerialNumber"];
                }
                if (machineObject["customerManagementNo"] != null)
                {
                    machine.CustomerManegementNo = (string)machineObject["customerManagementNo"];
                }
                if (machineObject["customerManagementName"] != null)
                {
                    machine.CustomerManagementName = (string)machineObject["customerManagementName"];
                }
                if (machineObject["machineModelCategory"] != null)
                {
                    machine.MachineModelCategory = (int)machineObject["machineModelCategory"];
                }
                if (machineObject["scmModel"] != null)
                {
                    machine.ScmModel = (string)machineObject["scmModel"];
                }
                if (machineObject["latestLocation"] != null)
                {
                    machine.LatestLocation = (string)machineObject["latestLocation"];
                }
                if (machineObject["ido"] != null)
                {
                    machine.IDO = (double)machineObject["ido"];
                }
                if (machineObject["keido"] != null)
                {
                    machine.Keido = (double)machineObject["keido"];
                }
                if (machineObject["hourMeter"] != null)
                {
                    machine.HourMeter = (double)machineObject["hourMeter"];
                }
                // This check relies on MachineModelCategory having been read above; categories
                // other than 1 and 2 ignore fuelLevel even when it is present.
                if (machine.MachineModelCategory == 1 || machine.MachineModelCategory == 2)
                { // 油圧ショベル or ブルトーザ
                    if (machineObject["fuelLevel"] != null)
                    {
                        machine.FuelLevel = (int)machineObject["fuelLevel"];
                    }
                }
                if (machine.MachineModelCategory == 2 && machineObject["defLevel"] != null)
                { // ブルトーザ
                    machine.DefLevel = (int)machineObject["defLevel"];
                }
                // A null or empty string leaves LastestUtcCommonDate unset; a string that does not
                // match DATE_FORMAT throws and fails the whole parse.
                if (machineObject["latestUtcCommonDateTime"] != null)
                {
                    string latestUtcCommonDateTime = (string)machineObject["latestUtcCommonDateTime"];
                    if (!string.IsNullOrEmpty(latestUtcCommonDateTime))
                    {
                        DateTime? dateTime = DateTime.ParseExact(latestUtcCommonDateTime, DATE_FORMAT, CultureInfo.InvariantCulture);
                        machine.LastestUtcCommonDate = dateTime;
                    }
                }
                // Unlike its neighbours, iconType is read without a presence check, so a reply
                // without it fails with JSONInvalid.
                machine.IconType = (int)machineObject["iconType"];
                if (machineObject["alertLevelM"] != null)
                {
                    machine.AlertLevelM = (int)machineObject["alertLevelM"];
                }
                if (machine.MachineModelCategory == 2 && machineObject["defLevel"] != null)
                { // ブルトーザ
                    machine.DefLevel = (int)machineObject["defLevel"];
                }

                if (statusCode != 1401)
                {
                    DtcCount = (int)machineObject["dtcCount"];
                    // A count of zero or less yields an empty list without looking at the array; a
                    // positive count with the array absent also yields an empty list.
                    if (DtcCount > 0)
                    {
                        // If the value is present but not an array, the cast throws and the parse
                        // fails.
                        JArray machines = (JArray)machineObject[CON_PATH];
                        List<DTCDetail> DTCList = new List<DTCDetail>();
                        if (machines != null)
                        {
                            foreach (JToken item in machines)
                            {
                                DTCDetail dtcDetail = new DTCDetail();
                                if (item["hasseiDate"] != null)
                                {
                                    // Entry dates use DATETIME_FORMAT, not the DATE_FORMAT used
                                    // for the machine date; a mismatching string throws and
                                    // discards the whole result.
                                    dtcDetail.HasseiDate = DateTime.ParseExact((string)item["hasseiDate"], DATETIME_FORMAT, CultureInfo.InvariantCulture);
                                }
                                if (item["fukkyuDate"] != null)
                                {
                                    dtcDetail.FukkyuDate = DateTime.ParseExact((string)item["fukkyuDate"], DATETIME_FORMAT, CultureInfo.InvariantCulture);
                                }
                                if (item["warnHistoryContent"] != null)
                                {
                                    dtcDetail.WarningHistoryContent = (string)item["warnHistoryContent"];
                                }
                                if (item["alertLv"] != null)
                                {
                                    dtcDetail.AlertLevel = (string)item["alertLv"];
                                }
                                if (item["dtcEventNo"] != null)
                                {
                                    dtcDetail.DtcEventNo = (string)item["dtcEventNo"];
                                }
                                if (item["pdfFlg"] != null)
                                {
                                    // Only the integer 1 gives true; any other number gives false.
                                    dtcDetail.PdfFlag = (int)item["pdfFlg"] == 1;
                                }
                                DTCList.Add(dtcDetail);
                            }
                        }
                        machine.DTCList = DTCList;
                    }
                    else
                    {
                        machine.DTCList = new List<DTCDetail>();
                    }
                }

                return machine;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the query for getDtcListDetail. Date bounds use the invariant culture so they
        /// follow DATE_FORMAT exactly. Null bounds and a null or empty warningCd are left out,
        /// while the user, paging, sort and language keys are always sent. With only a serial
        /// number, the result holds five keys, with sortFlg "2" and startRecord "0".
        /// </summary>
        public Dictionary<string, string> BuildParameters(double serialNumber,
            DateTime? warningDateFrom = null, DateTime? warningDateTo = null, string warningCd = "", int sortFlg = 2, int startRecord = 0)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("serialNumber", serialNumber.ToString());
            parameters.Add("userId", GlobalData.UserID);
            if (warningDateFrom != null)
            {
                parameters.Add("warningDateFrom", warningDateFrom.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            if (warningDateTo != null)
            {
                parameters.Add("warningDateTo", warningDateTo.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            if (!string.IsNullOrEmpty(warningCd))
            {
                parameters.Add("warningCd", warningCd);
            }
            parameters.Add("startRecord", startRecord.ToString());
            parameters.Add("sortFlg", sortFlg.ToString());
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());
            return parameters;
        }

        public void getDtcListDetail(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // Path is shared instance state, so it is set here just before Execuse to aim this
            // request at dtcDetailList.
            Path = CON_PATH;
            this.Execuse(parameters, callback, true);
        }
    }
}
