/*
 * Turns the periodic service detail response into one Machine and, as a side effect, a list of
 * PeriodicService entries held in the public replacements field, each with its own replacement
 * history. BuildParameter builds the request dictionary for one machine.
 * SearchPeriodicServiceDetailService sets the endpoint path and sends the request through Execuse
 * with the callback. OnParse returns only the machine, so callers read the service rows from
 * replacements on the same instance after a parse. A non-success status or any parse exception
 * yields null with LastErrorCode set.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using CyvoBex.Commons;
using CyvoBex.Models;

namespace CyvoBex.Services
{
    /// <summary>
    /// 定期サービス詳細画面のAPIを制御するクラス。
    /// </summary>
    public class PeriodicDetailServices : ServiceBase
    {
        /// <summary>
        /// Endpoint name assigned to Path before each detail request.
        /// </summary>
        private const string CON_PATH_PERIODIC_SERVICES_DETAIL = "periodicServiceDetailList";
        /// <summary>
        /// Service rows from the last parse that contained serviceRequestList. The field is
        /// replaced only when that array is present, so a response without it leaves the rows of an
        /// earlier parse in place. A non-success status also leaves it untouched.
        /// </summary>
        public List<PeriodicService> replacements;

        /// <summary>
        /// JSONオブジェクトを解析し、定期サービス詳細画面のオブジェクトに格納する
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>定期サービス詳細情報</returns>
        public override object OnParse(string jsonString)
        {
            // Any exception below is caught and reported as JSONInvalid. That includes a missing
            // required key (statusCode, serialNumber, replacementPartNo, replacementPartName) or a
            // date that does not match DATE_FORMAT exactly.
            try
            {
                Machine machine = new Machine();
                JObject result = JObject.Parse(jsonString);
                int statusCode = result["statusCode"].Value<int>();
                // A non-success status is copied into LastErrorCode unchanged, and the caller gets
                // null instead of a machine.
                if (statusCode != (int)ErrorCode.Success)
                {
                    this.LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                // serialNumber is read without a null check, so the response must contain it. The
                // optional keys below overwrite the Machine defaults only when present.
                machine.SerialNumber = result["serialNumber"].Value<Double>();

                if (result["machineModelCategory"] != null)
                {
                    machine.MachineModelCategory = result["machineModelCategory"].Value<int>();
                }

                if (result["manufacturerSerialNumber"] != null)
                {
                    machine.ManufacturerSerialNumber = result["manufacturerSerialNumber"].Value<string>();
                }

                if (result["customerManagementNo"] != null)
                {
                    machine.CustomerManegementNo = result["customerManagementNo"].Value<string>();
                }

                if (result["iconType"] != null)
                {
                    machine.IconType = result["iconType"].Value<int>();
                }

                if (result["alertLevelM"] != null)
                {
                    machine.AlertLevelM = result["alertLevelM"].Value<int>();
                }

                if (result["customerManagementName"] != null)
                {
                    machine.CustomerManagementName = result["customerManagementName"].Value<string>();
                }

                if (result["scmModel"] != null)
                {
                    machine.ScmModel = result["scmModel"].Value<string>();
                }

                if (result["latestLocation"] != null)
                {
                    machine.LatestLocation = result["latestLocation"].Value<string>();
                }

                if (result["ido"] != null)
                {
                    machine.IDO = result["ido"].Value<Double>();
                }

                if (result["keido"] != null)
                {
                    machine.Keido = result["keido"].Value<Double>();
                }

                if (result["hourMeter"] != null)
                {
                    machine.HourMeter = result["hourMeter"].Value<Double>();
                }

                if (result["latestUtcCommonDateTime"] != null)
                {
                    // ParseExact with the invariant culture needs the string to match DATE_FORMAT
                    // exactly. An empty string here throws, and the whole parse ends in the catch.
                    machine.LastestUtcCommonDate = DateTime.ParseExact(result["latestUtcCommonDateTime"].Value<string>(), DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                }

                if (result["fuelLevel"] != null)
                {
                    machine.FuelLevel = result["fuelLevel"].Value<int>();
                }

                if (result["defLevelAdblueLevel"] != null)
                {
                    // The response key here is defLevelAdblueLevel, while the list endpoint sends
                    // the same value as defLevel.
                    machine.DefLevel = result["defLevelAdblueLevel"].Value<int>();
                }

                if (result["latestLocationLatLng"] != null)
                {
                    machine.LatestLocationLatLng = result["latestLocationLatLng"].Value<string>();
                }

                JArray replacements = (JArray)result["serviceRequestList"];
                if (replacements != null)
                {
                    // The new list is assigned before the loop. If an entry fails to parse, the
                    // field keeps the services added before it while OnParse returns null.
                    this.replacements = new List<PeriodicService>();

                    foreach (JObject replacement in replacements)
                    {
                        PeriodicService service = new PeriodicService();

                        // Part number and part name are required for each entry; the remaining
                        // entry fields are optional.
                        service.ReplacementPartNo = replacement["replacementPartNo"].Value<int>();

                        service.ReplacementPartName = replacement["replacementPartName"].Value<string>();

                        if (replacement["replacementInterval"] != null)
                        {
                            service.ReplacementInterval = replacement["replacementInterval"].Value<int>();
                        }

                        if (replacement["timeUntilNextReplacementTime"] != null)
                        {
                            service.TimeUtilNextReplacementTime = replacement["timeUntilNextReplacementTime"].Value<int>();
                        }

                        if (replacement["timeUntilNextReplacementDay"] != null)
                        {
                            service.TimeUtilNextReplacementDay = replacement["timeUntilNextReplacementDay"].Value<int>();
                        }

                        if (replacement["replacementScheduleTime"] != null)
                        {
                            service.ReplacementScheduleTime = replacement["replacementScheduleTime"].Value<Double>();
                        }

                        if (replacement["replacementScheduleDay"] != null)
                        {
                            service.ReplacementScheduleDay = DateTime.ParseExact(replacement["replacementScheduleDay"].Value<string>(), DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }

                        if (replacement["periodicServiceNotice"] != null)
                        {
                            service.PeriodicServiceNotice = replacement["periodicServiceNotice"].Value<int>();
                        }
                        // Each service takes the machine's hour meter, read above, as its current
                        // time. This line must stay after the hourMeter block, or it would copy
                        // the Machine default instead.
                        service.CurrentTime = machine.HourMeter;

                        JArray histories = (JArray)replacement["replacementHistoryList"];
                        if (histories != null)
                        {
                            foreach (JObject history in histories)
                            {
                                ReplacementHistory replacementHistory = new ReplacementHistory();
                                if (history["replacementNo"] != null)
                                {
                                    replacementHistory.ReplacementNo = history["replacementNo"].Value<int>();
                                }
                                if (history["replacementHour"] != null)
                                {
                                    replacementHistory.ReplacementHour = history["replacementHour"].Value<Double>();
                                }
                                if (history["replacementDate"] != null)
                                {
                                    replacementHistory.ReplacementDate = DateTime.ParseExact(history["replacementDate"].Value<string>(), DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                                }
                                // Histories are appended in the order of replacementHistoryList. A
                                // history with none of its keys still adds an entry holding
                                // default values.
                                service.ReplacementHistoryList.Add(replacementHistory);
                            }
                        }

                        this.replacements.Add(service);
                    }
                }
                return machine;
            }
            catch (Exception e)
            {
                // Whatever the exception, the code is JSONInvalid, and the message and exception
                // are written to the log.
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// サービスクラス名を呼び出すときに必要となるパラメータを作成する。
        /// </summary>
        /// <returns>キーと値のディクショナリ</returns>
        public Dictionary<string, string> BuildParameter(Double? serialNumber = null)
        {
            // userId and deviceLanguage are always sent; deviceLanguage is the enum's integer
            // value as text.
            Dictionary<string, string> parameters = new Dictionary<string, string>()
            {
                { "userId", GlobalData.UserID },
                { "deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString() },
            };
            if (serialNumber != null)
            {
                // serialNumber is added only when given, formatted by Double.ToString with the
                // current culture, so 12345 becomes "12345".
                parameters.Add("serialNumber", serialNumber.Value.ToString());
            }
            return parameters;
        }

        /// <summary>
        /// 定期サービス詳細画面のデータ一覧を取得
        /// </summary>
        /// <param name="callback">通信後のコールバック</param>
        /// <param name="paramenters">HTTPリクエストパラメータ</param> 
        public void SearchPeriodicServiceDetailService(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is an instance member, so it is set on every call before Execuse runs with this
            // request's parameters and callback.
            Path = CON_PATH_PERIODIC_SERVICES_DETAIL;
            Execuse(paramenters, callback, true);
        }

    }
}
