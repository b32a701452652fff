/*
 * Searches machines and turns the JSON reply into a list of Machine objects. BuildParameter
 * converts the search criteria into a string dictionary, and SearchMachines sets Path and hands
 * that dictionary to Execuse. OnParse reads the reply: it stores the total machineCount and the
 * optional search range start values on the instance, then maps each element of the "machineList"
 * array to a Machine. It reads fuel and DEF levels only for certain machine categories. A non-zero
 * statusCode, or any exception while parsing, sets LastErrorCode and yields null rather than a
 * partial list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    public class MachinesService : ServiceBase
    {
        private const string CON_PATH_MACHINELIST = "machineList";
        /// <summary>
        /// Overwritten by every successful parse. It comes from the reply's machineCount key rather
        /// than from the number of elements returned.
        /// </summary>
        public int MachineCount = 0;

        //機械検索範囲入力距離開始位置
        public double? SearchRangeFromIdo;
        /// <summary>
        /// Like SearchRangeFromIdo, this is assigned only when the reply contains the key, so a
        /// reply without it leaves the value from an earlier parse in place.
        /// </summary>
        public double? SearchRangeFromKeido;
        public override object OnParse(string jsonString)
        {
            try
            {
                var machineListRes = new List<Machine>();
                var jsonResult = JObject.Parse(jsonString);
                var errorCode = (int)jsonResult["statusCode"];
                if (errorCode != (int)ErrorCode.NO_ERROR)
                {
                    LastErrorCode = (ErrorCode)errorCode;
                    return null;
                }
                // The machineCount key is cast without a null check. A reply missing it ends in
                // the catch and the whole result is discarded.
                MachineCount = (int)jsonResult["machineCount"];

                //機械情報検索範囲入力距離開始位置
                if (jsonResult["searchRangeFromIdo"] != null)
                {
                    // The explicit double cast accepts a JSON number. A value that cannot convert
                    // throws and is reported as JSONInvalid.
                    SearchRangeFromIdo = (double) jsonResult["searchRangeFromIdo"];
                }

                if (jsonResult["searchRangeFromKeido"] != null)
                {
                    SearchRangeFromKeido = (double)jsonResult["searchRangeFromKeido"];
                }

                var elements = (JArray)jsonResult[CON_PATH_MACHINELIST];
                if (elements != null)
                {
                    // Every element must be a JSON object, or the foreach cast throws. Results are
                    // built in a local list, so a failure partway leaves no half-built output.
                    foreach (JObject jMach in elements)
                    {
                        var machineRes = new Machine();
                        // serialNumber and, further down, favoriteDelFlg are cast without null
                        // checks, so an element lacking either one makes the entire parse fail.
                        // Every other field is set only when present.
                        machineRes.SerialNumber = (double) jMach["serialNumber"];
                        if (jMach["machineModelCategory"] != null)
                        {
                            machineRes.MachineModelCategory = (int)jMach["machineModelCategory"];
                        }

                        if (jMach["manufacturerSerialNumber"] != null)
                        {
                            machineRes.ManufacturerSerialNumber = (string)jMach["manufacturerSerialNumber"];
                        }

                        if (jMach["customerManagementNo"] != null)
                        {
                            machineRes.CustomerManegementNo = (string)jMach["customerManagementNo"];
                        }

                        if (jMach["customerManagementName"] != null)
                        {
                            machineRes.CustomerManagementName = (string)jMach["customerManagementName"];
                        }

                        if (jMach["scmModel"] != null)
                        {
                            machineRes.ScmModel = (string)jMach["scmModel"];
                        }

                        if (jMach["iconType"] != null)
                        {
                            machineRes.IconType = (int)jMach["iconType"];
                        }

                        if (jMach["alertLevelM"] != null)
                        {
                            machineRes.AlertLevelM = (int)jMach["alertLevelM"];
                        }
                        if (jMach["latestLocation"] != null)
                        {
                            machineRes.LatestLocation = (string)jMach["latestLocation"];
                        }
                        if (jMach["ido"] != null)
                        {
                            machineRes.IDO = (double)jMach["ido"];
                        }
                        if (jMach["keido"] != null)
                        {
                            machineRes.Keido = (double)jMach["keido"];
                        }

                        // 稼働時間
                        if (jMach["hourMeter"] != null)
                        {
                            machineRes.HourMeter = (double) jMach["hourMeter"];
                        }

                        // 燃料レベル（機種区分が1または2の場合、且つ、燃料レベル情報がある場合）
                        if (machineRes.MachineModelCategory == 1 || machineRes.MachineModelCategory == 2)
                        {
                            // Reached only when MachineModelCategory is 1 or 2. In any other
                            // category, including when the category key is absent, a fuelLevel in
                            // the reply is ignored.
                            if (jMach["fuelLevel"] != null)
                            {
                                machineRes.FuelLevel = (int)jMach["fuelLevel"];
                            }
                        }

                        // DEFレベル（機種区分が2の場合、且つ、DEFレベル情報がある場合）
                        if (machineRes.MachineModelCategory == 2)
                        {
                            // Applies only to category 2, so a category 1 machine gets a fuel
                            // level but never a DEF level. The nullable cast lets a JSON null pass
                            // through as null.
                            if (jMach["defLevel"] != null)
                            {
                                machineRes.DefLevel = (int?)jMach["defLevel"];
                            }
                        }

                        // 最終受信日時
                        if (jMach["latestUtcCommonDateTime"] != null &&
                            !string.IsNullOrEmpty((string)jMach["latestUtcCommonDateTime"]))
                        {
                            // Both a missing key and an empty string skip the date. A non-empty
                            // string must match DATE_FORMAT exactly under the invariant culture,
                            // otherwise ParseExact throws and the whole list comes back null.
                            machineRes.LastestUtcCommonDate = DateTime.ParseExact((string)jMach["latestUtcCommonDateTime"],
                                DATE_FORMAT, CultureInfo.InvariantCulture);
                        }

                        //お気に入りフラグ
                        machineRes.FavoriteFlg = (int)jMach["favoriteDelFlg"] == 0;

                        // By this point FavoriteFlg is true only when favoriteDelFlg is 0. Any
                        // other integer means not a favourite.
                        machineListRes.Add(machineRes);
                    }
                }
                // An empty or missing machineList yields an empty list, not null. Null signals an
                // error only.
                return machineListRes;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// Builds the request dictionary; every key is added at most once, so Dictionary.Add never
        /// meets a duplicate. userId, searchFlg, sortFlg, kibanSelect, customerNamePriority,
        /// warningLevel, favoriteSearchFlg, startRecord and deviceLanguage are always present.
        /// Everything else appears only when supplied. For example, BuildParameter(1, 0, 0) yields
        /// nine entries, with searchFlg "1" and the rest "0" apart from userId. Some argument names
        /// differ from their keys, such as tokatsubuCd becoming "toukatsubuCd".
        /// </summary>
        public Dictionary<string, string> BuildParameter(int searchFlg, int sortFlg, int kibanSelect,
            bool customerNamePriority = false,
            string kibanInput = null, double? serialNumber = null,
            string manufacturerSerialNumberFrom = null, string manufacturerSerialNumberTo = null,
            string customerManegementNoFrom = null, string customerManegementNoTo = null, string machineType = null,
            string scmModel = null, string customerName = null, string warningLevel = "0", DateTime? warningDateFrom = null,
            DateTime? warningDateTo = null, bool favoriteFlg = false, string hourMeterFrom = null,
            string hourMeterTo = null,
            string dealerCd = null, string fuelLevel = null, string defLevel = null, string tokatsubuCd = null,
            string kyotenCd = null, string serviceKoujyouCd = null, double? searchRangeFromIdo = null,
            double? searchRangeFromKeido = null, string searchKibanInput = null, double? searchRangeDistance = null,
            int? searchRangeUnit = null, int startRecord = 0, int deviceLanguage = 0)
        {
            var parameters = new Dictionary<string, string>();
            parameters.Add("userId", GlobalData.UserID);
            ////検索フラグ
            parameters.Add("searchFlg", searchFlg.ToString());
            ////ソートフラグ
            parameters.Add("sortFlg", sortFlg.ToString());
            ////機番種別フラグ
            parameters.Add("kibanSelect", kibanSelect.ToString());
            // 顧客登録名 or 車名.顧客登録名表示名優先設定フラグ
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
                ////機番入力
                parameters.Add("kibanInput", kibanInput);
            }
            if (serialNumber != null)
            {
                ////シリアル番号
                parameters.Add("serialNumber", serialNumber.Value.ToString());
            }
            if (manufacturerSerialNumberFrom != null)
            {
                ////製造番号From
                parameters.Add("manufacturerSerialNumberFrom", manufacturerSerialNumberFrom);
            }
            if (manufacturerSerialNumberTo != null)
            {
                ////製造番号To
                parameters.Add("manufacturerSerialNumberTo", manufacturerSerialNumberTo);
            }
            if (customerManegementNoFrom != null)
            {
                ////顧客管理番号From
                parameters.Add("customerManagementNoFrom", customerManegementNoFrom);
            }
            if (customerManegementNoTo != null)
            {
                ////顧客管理番号To
                parameters.Add("customerManagementNoTo", customerManegementNoTo);
            }
            if (machineType != null)
            {
                ////machineType
                parameters.Add("machineType", machineType);
            }
            // Unlike most optional criteria, scmModel and the two hourMeter bounds are skipped
            // when they are empty strings as well as when null.
            if (!string.IsNullOrEmpty(scmModel))
            {
                ////SCM機種
                parameters.Add("scmModel", scmModel);
            }

            if (customerName != null)
            {
                ////顧客呼び名
                parameters.Add("customerName", customerName);
            }
            // warningLevel is always sent. A null or empty argument falls back to "0", matching
            // the default.
            if (string.IsNullOrEmpty(warningLevel))
            {
                ////警報レベル
                parameters.Add("warningLevel", "0");
            }
            else
            {
                ////警報レベル
                parameters.Add("warningLevel", warningLevel);
            }

            // Dates are written with the same DATE_FORMAT and invariant culture that OnParse uses
            // to read them back.
            if (warningDateFrom != null)
            {
                ////警報期間FROM
                parameters.Add("warningDateFrom", warningDateFrom.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            if (warningDateTo != null)
            {
                ////警報期間TO
                parameters.Add("warningDateTo", warningDateTo.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            if (favoriteFlg)
            {
                //お気に入り検索フラグ
                parameters.Add("favoriteSearchFlg", "1");

            }
            else
            {
                //お気に入り検索フラグ
                parameters.Add("favoriteSearchFlg", "0");
            }
            if (!string.IsNullOrEmpty(hourMeterFrom))
            {
                ////稼働時間FROM単位は[H]
                parameters.Add("hourMeterFrom", hourMeterFrom);
            }
            if (!string.IsNullOrEmpty(hourMeterTo))
            {
                ////稼働時間TO 単位は[H]
                parameters.Add("hourMeterTo", hourMeterTo);
            }
            if (dealerCd != null)
            {
                //代理店コード
                parameters.Add("dealerCd", dealerCd);
            }
            if (fuelLevel != null)
            {
                //燃料レベル
                parameters.Add("fuelLevel", fuelLevel);
            }
            if (defLevel != null)
            {
                //DEFレベル
                parameters.Add("defLevel", defLevel);
            }
            if (tokatsubuCd != null)
            {
                //統括部
                parameters.Add("toukatsubuCd", tokatsubuCd);
            }
            if (kyotenCd != null)
            {
                //拠点
                parameters.Add("kyotenCd", kyotenCd);
            }
            if (serviceKoujyouCd != null)
            {
                //サービス工場
                parameters.Add("serviceKoujyouCd", serviceKoujyouCd);
            }

            // The range doubles are formatted with en-US so the decimal separator is always a dot,
            // whatever the device culture. For example, 35.5 becomes "35.5" instead of "35,5".
            // GetValueOrDefault is reached only after the null check, so the default never gets
            // sent.
            CultureInfo iaEnUs = new CultureInfo("en-US");
            if (searchRangeFromIdo != null)
            {
                //機械情報検索範囲入力距離：距離縮尺 緯度
                parameters.Add("searchRangeFromIdo", searchRangeFromIdo.GetValueOrDefault().ToString(iaEnUs));
            }
            if (searchRangeFromKeido != null)
            {
                //機械情報検索範囲入力距離：距離縮尺 経度
                parameters.Add("searchRangeFromKeido", searchRangeFromKeido.GetValueOrDefault().ToString(iaEnUs));
            }
            if (searchKibanInput != null)
            {
                //機械情報検索範囲入力距離：機番入力
                parameters.Add("searchKibanInput", searchKibanInput);
            }
            if (searchRangeDistance != null)
            {
                //機械情報検索範囲入力距離
                parameters.Add("searchRangeDistance", searchRangeDistance.GetValueOrDefault().ToString(iaEnUs));
            }
            // ToString on the nullable int gives the plain number, for example "2".
            if (searchRangeUnit != null)
            {
                //機械情報検索範囲入力距離単位
                parameters.Add("searchRangeUnit", searchRangeUnit.ToString());
            }

            // Paging and language are always sent. deviceLanguage comes from the argument, default
            // 0, not from GlobalData.
            parameters.Add("startRecord", startRecord.ToString());
            parameters.Add("deviceLanguage", deviceLanguage.ToString());
            return parameters;
        }

        public void SearchMachines(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // The path string is the same constant OnParse uses as the reply's array key.
            Path = CON_PATH_MACHINELIST;

            Execuse(paramenters, callback, true);
        }
    }
}
