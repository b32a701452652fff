/*
 * Fetches and parses the periodic service machine list. BuildParameter turns search form values
 * into the string dictionary for the request. SearchMachines points Path at the list endpoint and
 * sends the request through Execuse with the callback. OnParse converts the response into a list
 * of Machine objects, and also stores the total count and the search origin on the instance, so
 * those fields describe the last parsed response. A non-success status or any parse exception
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
    /// 定期サービスリスト画面のAPIを制御するクラス。
    /// </summary>
    public class PeriodicServiceList : ServiceBase
    {
        /// <summary>
        /// Endpoint name assigned to Path by SearchMachines.
        /// </summary>
        private const string CON_PATH_MACHINELIST = "periodicServiceList";

        /// <summary>
        /// 件数
        /// </summary>
        public int MachineCount;
        /// <summary>
        /// 位置情報が含まれない場合の検索範囲の緯度(度)
        /// </summary>
        public Double? SearchRangeFromIdo;
        /// <summary>
        /// 位置情報が含まれない場合の検索範囲の経度(度)
        /// </summary>
        public Double? SearchRangeFromKeido;

        /// <summary>
        /// JSONオブジェクトを解析し、定期サービスリスト情報のリストに格納する
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>定期サービスリスト情報のリスト</returns>
        public override object OnParse(string jsonString)
        {
            // Any of these throws and lands in the catch, which discards every machine read so
            // far: a missing statusCode or machineCount, a missing serialNumber in any entry, a
            // non-numeric value, or a date not matching DATE_FORMAT.
            try
            {
                List<Machine> machineList = new List<Machine>();
                JObject result = JObject.Parse(jsonString);
                int statusCode = result["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.Success)
                {
                    // The server status is stored unchanged and no list is returned. MachineCount
                    // and the search range keep their previous values.
                    this.LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                this.MachineCount = result["machineCount"].Value<int>();

                if (result["searchRangeFromIdo"] != null)
                {
                    this.SearchRangeFromIdo = result["searchRangeFromIdo"].Value<Double>();
                }

                if (result["searchRangeFromKeido"] != null)
                {
                    this.SearchRangeFromKeido = result["searchRangeFromKeido"].Value<Double>();
                }

                JArray resultList = (JArray)result["machineList"];
                // Without machineList the result is an empty list rather than null, so null always
                // means an error.
                if (resultList != null)
                {
                    foreach (JObject list in resultList)
                    {
                        Machine machine = new Machine();
                        // serialNumber is required for every entry. The other keys are optional
                        // and leave the Machine defaults when absent.
                        machine.SerialNumber = list["serialNumber"].Value<Double>();

                        if (list["machineModelCategory"] != null)
                        {
                            machine.MachineModelCategory = list["machineModelCategory"].Value<int>();
                        }

                        if (list["manufacturerSerialNumber"] != null)
                        {
                            machine.ManufacturerSerialNumber = list["manufacturerSerialNumber"].Value<string>();
                        }

                        if (list["customerManagementNo"] != null)
                        {
                            machine.CustomerManegementNo = list["customerManagementNo"].Value<string>();
                        }

                        if (list["customerManagementName"] != null)
                        {
                            machine.CustomerManagementName = list["customerManagementName"].Value<string>();
                            // The management name is also copied to CustomerName, so both fields
                            // hold the same text. When the key is missing, neither is set.
                            machine.CustomerName = machine.CustomerManagementName;
                        }

                        if (list["scmModel"] != null)
                        {
                            machine.ScmModel = list["scmModel"].Value<string>();
                        }

                        if (list["latestLocation"] != null)
                        {
                            machine.LatestLocation = list["latestLocation"].Value<string>();
                        }

                        if (list["ido"] != null)
                        {
                            machine.IDO = list["ido"].Value<Double>();
                        }

                        if (list["keido"] != null)
                        {
                            machine.Keido = list["keido"].Value<Double>();
                        }

                        if (list["hourMeter"] != null)
                        {
                            machine.HourMeter = list["hourMeter"].Value<Double>();
                        }

                        if (list["fuelLevel"] != null)
                        {
                            machine.FuelLevel = list["fuelLevel"].Value<int>();
                        }

                        if (list["defLevel"] != null)
                        {
                            // Here the key is defLevel, while the detail endpoint uses
                            // defLevelAdblueLevel for the same field.
                            machine.DefLevel = list["defLevel"].Value<int>();
                        }

                        // Unlike the other optional keys, an empty latestUtcCommonDateTime is
                        // skipped as well. ParseExact would throw on it and fail the whole list.
                        if (list["latestUtcCommonDateTime"] != null && !String.IsNullOrEmpty(list["latestUtcCommonDateTime"].Value<string>()))
                        {
                            machine.LastestUtcCommonDate = DateTime.ParseExact(list["latestUtcCommonDateTime"].Value<string>(), DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
                        }

                        if (list["periodicServiceIconType"] != null)
                        {
                            // periodicServiceIconType is read as text and stored in PartsStatus,
                            // not in IconType, which comes from iconType below.
                            machine.PartsStatus = list["periodicServiceIconType"].Value<string>();
                        }

                        if (list["iconType"] != null)
                        {
                            machine.IconType = list["iconType"].Value<int>();
                        }

                        if (list["alertLevelM"] != null)
                        {
                            machine.AlertLevelM = list["alertLevelM"].Value<int>();
                        }

                        // Machines keep the order of the response array.
                        machineList.Add(machine);
                    }
                }

                return machineList;
            }
            catch (Exception e)
            {
                // Every exception maps to JSONInvalid and is logged with its message.
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// サービスクラス名を呼び出すときに必要となるパラメータを作成する。
        /// </summary>
        /// <returns>キーと値のディクショナリ</returns>
        public Dictionary<string, string> BuildParameter(int searchFlg,
                                                         int sortFlg,
                                                         int kibanSelect,
                                                         bool customerNamePriority = false,
                                                         string kibanInput = null,
                                                         Double? serialNumber = null,
                                                         string manufacturerSerialNumberFrom = null,
                                                         string manufacturerSerialNumberTo = null,
                                                         string customerManegementNoFrom = null,
                                                         string customerManegementNoTo = null,
                                                         string machineType = null,
                                                         string scmModel = null,
                                                         string customerName = null,
                                                         string fuelLevel = null,
                                                         string defLevel = null,
                                                         string hourMeterFrom = null,
                                                         string hourMeterTo = null,
                                                         string dealerCd = null,
                                                         string tokatsubuCd = null,
                                                         string kyotenCd = null,
                                                         string serviceKoujyouCd = null,
                                                         string warningLevel = "0",
                                                         DateTime? warningDateFrom = null,
                                                         DateTime? warningDateTo = null,
                                                         bool noticeFlg = false,
                                                         bool nowDueFlg = false,
                                                         string replacementParts = null,
                                                         bool favoriteFlg = false,
                                                         Double? searchRangeFromIdo = null,
                                                         Double? searchRangeFromKeido = null,
                                                         string searchKibanInput = null,
                                                         Double? searchRangeDistance = null,
                                                         Double? searchRangeUnit = null,
                                                         int startRecord = 0)
        {
            // Eleven keys are always sent: userId, searchFlg, sortFlg, kibanSelect,
            // customerNamePriority, warningLevel, favoriteSearchFlg, periodicServiceNotice,
            // periodicServiceNowDue, startRecord and deviceLanguage. The others are added only
            // when their argument is set. Each key is added at most once per call, since
            // Dictionary.Add throws on a duplicate key.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("userId", GlobalData.UserID);
            parameters.Add("searchFlg", searchFlg.ToString());
            parameters.Add("sortFlg", sortFlg.ToString());
            parameters.Add("kibanSelect", kibanSelect.ToString());

            // Boolean flags are sent as "1" or "0" rather than true or false; favoriteFlg,
            // noticeFlg and nowDueFlg below follow the same rule.
            if (customerNamePriority)
            {
                parameters.Add("customerNamePriority", "1");
            }
            else
            {
                parameters.Add("customerNamePriority", "0");
            }

            // Parameters tested against null, like this one, are sent even when empty, so an empty
            // kibanInput goes out as an empty value. Those tested with IsNullOrEmpty, such as
            // scmModel, customerName and the hour meter bounds, are left out when empty.
            if (kibanInput != null)
            {
                parameters.Add("kibanInput", kibanInput);
            }

            if (serialNumber != null)
            {
                parameters.Add("serialNumber", serialNumber.Value.ToString());
            }
            if (manufacturerSerialNumberFrom != null)
            {
                parameters.Add("manufacturerSerialNumberFrom", manufacturerSerialNumberFrom);
            }
            if (manufacturerSerialNumberTo != null)
            {
                parameters.Add("manufacturerSerialNumberTo", manufacturerSerialNumberTo);
            }
            if (customerManegementNoFrom != null)
            {
                // The argument spelling differs from the key: customerManegementNoFrom is sent as
                // customerManagementNoFrom, and the To value follows the same pattern.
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
            if (!String.IsNullOrEmpty(scmModel))
            {
                parameters.Add("scmModel", scmModel);
            }
            // warningLevel is always sent. Null or empty becomes "0", which is also the default,
            // so only a non-empty value changes it.
            if (String.IsNullOrEmpty(warningLevel))
            {
                parameters.Add("warningLevel", "0");
            }
            else
            {
                parameters.Add("warningLevel", warningLevel);
            }
            if (warningDateFrom != null)
            {
                // Dates use DATE_FORMAT with the invariant culture, the same format OnParse
                // expects when reading dates back.
                parameters.Add("warningDateFrom", warningDateFrom.Value.ToString(DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture));
            }
            if (warningDateTo != null)
            {
                parameters.Add("warningDateTo", warningDateTo.Value.ToString(DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture));
            }

            if (favoriteFlg)
            {
                parameters.Add("favoriteSearchFlg", "1");
            }
            else
            {
                parameters.Add("favoriteSearchFlg", "0");
            }

            // Hour meter bounds arrive as text and are passed through unchanged when not empty.
            if (!String.IsNullOrEmpty(hourMeterFrom))
            {
                parameters.Add("hourMeterFrom", hourMeterFrom);
            }
            if (!String.IsNullOrEmpty(hourMeterTo))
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

            if (!String.IsNullOrEmpty(customerName))
            {
                parameters.Add("customerName", customerName);
            }

            if (!String.IsNullOrEmpty(tokatsubuCd))
            {
                // The key is toukatsubuCd, spelled differently from the tokatsubuCd argument.
                parameters.Add("toukatsubuCd", tokatsubuCd);
            }
            if (!String.IsNullOrEmpty(kyotenCd))
            {
                parameters.Add("kyotenCd", kyotenCd);
            }
            if (!String.IsNullOrEmpty(serviceKoujyouCd))
            {
                parameters.Add("serviceKoujyouCd", serviceKoujyouCd);
            }

            if (noticeFlg)
            {
                parameters.Add("periodicServiceNotice", "1");
            }
            else
            {
                parameters.Add("periodicServiceNotice", "0");
            }

            if (nowDueFlg)
            {
                parameters.Add("periodicServiceNowDue", "1");
            }
            else
            {
                parameters.Add("periodicServiceNowDue", "0");
            }

            if (replacementParts != null)
            {
                // The replacementParts string is passed through unchanged under the singular key
                // replacementPart.
                parameters.Add("replacementPart", replacementParts);
            }

            // en-US fixes the decimal separator for the coordinates and the distance. For example,
            // 35.681 is sent as "35.681" even on a device whose culture writes "35,681".
            System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");

            if (searchRangeFromIdo != null)
            {
                // GetValueOrDefault here just returns the value, since null was excluded by the
                // check above.
                parameters.Add("searchRangeFromIdo", searchRangeFromIdo.GetValueOrDefault().ToString(ci));
            }
            if (searchRangeFromKeido != null)
            {
                parameters.Add("searchRangeFromKeido", searchRangeFromKeido.GetValueOrDefault().ToString(ci));
            }
            if (searchKibanInput != null)
            {
                parameters.Add("searchKibanInput", searchKibanInput);
            }
            // Distance uses the same en-US formatting as the coordinates.
            if (searchRangeDistance != null)
            {
                parameters.Add("searchRangeDistance", searchRangeDistance.Value.ToString(ci));
            }
            if (searchRangeUnit != null)
            {
                // searchRangeUnit is formatted with the nullable Double's ToString, which uses the
                // current culture rather than the en-US instance above.
                parameters.Add("searchRangeUnit", searchRangeUnit.ToString());
            }
            // startRecord is always sent and defaults to 0.
            parameters.Add("startRecord", startRecord.ToString());
            // deviceLanguage is the enum's integer value as text, as in the detail request.
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());
            return parameters;
        }

        /// <summary>
        /// 定期サービスリスト画面のデータ一覧を取得
        /// </summary>
        /// <param name="callback">通信後のコールバック</param>
        /// <param name="paramenters">HTTPリクエストパラメータ</param> 
        public void SearchMachines(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // Path is an instance member set on each call, before Execuse is given this request's
            // parameters and callback.
            Path = CON_PATH_MACHINELIST;
            Execuse(paramenters, callback, true);
        }

    }
}
