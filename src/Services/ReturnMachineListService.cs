/*
 * Calls the returnMachineList API and turns its JSON reply into Machine objects. BuildParameter
 * turns a large set of optional search, filter and paging arguments into a string dictionary of
 * request keys, and SearchMachines sends that dictionary with a callback through the inherited
 * Execuse. OnParse overrides the ServiceBase parse hook. It returns a List<Machine> on success, or
 * null after setting LastErrorCode, and it also stores the server's machineCount in MachineCount.
 * Dates go out and come back in the shared DATE_FORMAT with the invariant culture, so requests and
 * replies use one date layout.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Web;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    /// <summary>
    /// 返却機械情報一覧取得APIのサービスクラス
    /// </summary>
    public class ReturnMachineListService : ServiceBase
    {
        #region メンバ変数

        /// <summary>
        /// 返却機械一覧取得API用パス
        /// </summary>
        private const String CON_PATH_MACHINELIST = "returnMachineList";

        /// <summary>
        /// 返却機械数
        /// </summary>
        public Int32 MachineCount;

        /// <summary>
        /// 検索範囲の基準位置 緯度
        /// </summary>
        public double? SearchRangeFromIdo = null;

        /// <summary>
        /// 検索範囲の基準位置 経度
        /// </summary>
        public double? SearchRangeFromKeido = null;

        #endregion

        #region 実装メソッド
        #region OnParse

        /// <summary>
        /// json文字列パース処理（実装メソッド）
        /// </summary>
        /// <param name="jsonString">json文字列</param>
        /// <returns>オブジェクト</returns>
        public override object OnParse(String jsonString)
        {
            // Every failure inside the try, whether bad JSON, a missing required key, a failed
            // cast or a bad date, ends in the catch. One bad element therefore discards the whole
            // reply rather than just that machine.
            try
            {
                // 戻り値用インスタンス
                var list = new List<Machine>();
                // JObject.Parse throws on malformed text or on a top-level value that is not a
                // JSON object, and the catch then reports JSONInvalid.
                var json = JObject.Parse(jsonString);

                //ステータス取得
                int status = json["statusCode"].Value<int>();

                ///ステータスが1000（成功）でない場合はエラー
                if (status != (int)ErrorCode.Success)
                {
                    // The raw status is cast into ErrorCode as it stands, so a code the enum does
                    // not define is still kept as its number. Returning null is how the caller
                    // tells an error from a list. MachineCount is not touched on this path, so it
                    // keeps the value from the previous successful parse.
                    this.LastErrorCode = (ErrorCode)status;
                    return null;
                }

                //返却機械数
                MachineCount = json["machineCount"].Value<Int32>();


                // 機械情報一覧
                JArray machineList = (JArray)json["machineList"];
                // A reply with no machineList key skips the loop and returns an empty list, not
                // null. A machineList that is present but is not an array makes the cast above
                // throw.
                if (machineList != null)
                {
                    // Each element is cast to JObject. A non-object entry in the array throws and
                    // fails the entire parse.
                    foreach (JObject j in machineList)
                    {
                        // serialNumber is read with no presence check, unlike every other field
                        // except returnMachineFlg. An element without it throws, and the whole
                        // reply becomes JSONInvalid.
                        var machine = new Machine
                        {
                            SerialNumber = j["serialNumber"].Value<Double>(),        // シリアルNo
                        };
                        // From here on, each optional field is assigned only when its key exists
                        // in the element. An absent key leaves the Machine property at the value
                        // it starts with.
                        if (j["machineModelCategory"] != null)
                        {
                            // The category must be read before the fuel and DEF blocks below,
                            // because those blocks branch on it. If it is absent, neither block
                            // reads its field.
                            machine.MachineModelCategory = j["machineModelCategory"].Value<Int32>();
                        }

                        // Presence is tested by key, so a key that is present, even with an empty
                        // string, is copied.
                        if (j["manufacturerSerialNumber"] != null)
                        {
                            machine.ManufacturerSerialNumber = j["manufacturerSerialNumber"].Value<String>();   //SMR機番
                        }

                        if (j["customerManagementNo"] != null)
                        {
                            // The JSON key customerManagementNo is stored in the model property
                            // spelled CustomerManegementNo.
                            machine.CustomerManegementNo = j["customerManagementNo"].Value<String>();            //顧客管理ＮＯ
                        }

                        if (j["customerManagementName"] != null)
                        {
                            machine.CustomerManagementName = j["customerManagementName"].Value<String>();       //顧客管理名称
                        }

                        if (j["scmModel"] != null)
                        {
                            machine.ScmModel = j["scmModel"].Value<String>();                                    //機種名（SCM)
                        }

                        // iconType and alertLevelM are read straight as Int32. A non-numeric value
                        // throws and fails the parse.
                        if (j["iconType"] != null)
                        {
                            machine.IconType = j["iconType"].Value<Int32>();                                   //アイコンタイプ
                        }


                        if (j["alertLevelM"] != null)
                        {
                            machine.AlertLevelM = j["alertLevelM"].Value<Int32>();                                //警告レベルM
                        }

                        // The address string is copied unchanged. No formatting or trimming is
                        // applied.
                        if (j["latestLocation"] != null)
                        {
                            machine.LatestLocation = j["latestLocation"].Value<string>();                         //最新位置　住所

                        }

                        // Latitude and longitude are read with Value<Double>(), so a JSON number
                        // is taken directly.
                        if (j["ido"] != null)
                        {
                            machine.IDO = j["ido"].Value<Double>();                                               //緯度

                        }

                        if (j["keido"] != null)
                        {
                            machine.Keido = j["keido"].Value<Double>();                                              //経度

                        }

                        // The hour-meter reading is stored as a Double, so fractional hours are
                        // kept.
                        if (j["hourMeter"] != null)
                        {
                            machine.HourMeter = j["hourMeter"].Value<Double>();                                   //ＴＭ稼働
                        }

                        //燃料残量（建機 or 商機）
                        if (machine.MachineModelCategory == (int)SmrDefConstant.MachineModelCategory.Kenki ||
                          machine.MachineModelCategory == (int)SmrDefConstant.MachineModelCategory.Shouki)
                        {
                            // fuelLevel is read only for the Kenki and Shouki categories. For any
                            // other category a fuelLevel in the reply is ignored, and FuelLevel
                            // keeps its default.
                            if (j["fuelLevel"] != null)
                            {
                                machine.FuelLevel = j["fuelLevel"].Value<Int32>();                                    //燃料残量
                            }
                        }

                        //DEF残量（商機のみ）
                        if (machine.MachineModelCategory == (int)SmrDefConstant.MachineModelCategory.Shouki)
                        {
                            // defLevel is read only for Shouki. A Kenki machine gets FuelLevel but
                            // never DefLevel, even if the reply contains one.
                            if (j["defLevel"] != null)
                            {
                                machine.DefLevel = j["defLevel"].Value<Int32>();                                   //DEF残量
                            }
                        }


                        // Two checks are needed. A missing key and an empty string both leave
                        // LastestUtcCommonDate unset instead of reaching ParseExact.
                        if (j["latestUtcCommonDateTime"] != null)
                        {
                            if (!String.IsNullOrEmpty(j["latestUtcCommonDateTime"].Value<string>()))
                            {
                                // ParseExact requires the string to match DATE_FORMAT exactly. Any
                                // other layout throws FormatException and the whole reply is
                                // reported as JSONInvalid.
                                machine.LastestUtcCommonDate = DateTime.ParseExact(j["latestUtcCommonDateTime"].Value<string>(), DATE_FORMAT, CultureInfo.InvariantCulture);        //受信日（協定世界時)
                            }
                        }
                        // returnMachineFlg is required. Only the value 1 gives true, so 0, 2 or
                        // any other integer gives false, and a missing key throws.
                        machine.ReturnFlg = (j["returnMachineFlg"].Value<Int32>() == 1) ? true : false;             //返却機械の場合は1をセット

                        // 戻り値用インスタンスに追加
                        list.Add(machine);
                    }
                }
                // A success reply with an empty machineList yields an empty list, so callers
                // should test for null, not for Count == 0, to detect errors.
                return list;
            }
            catch (Exception e)
            {
                // Every exception is collapsed into JSONInvalid, replacing any earlier code. Only
                // the log keeps the real message.
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        #endregion
        #endregion

        #region メソッド

        /// <summary>
        /// 返却機械情報一覧取得API用パラメータ設定をDictionary化する
        /// </summary>
        /// <param name="searchFlg">検索条件</param>
        /// <param name="sortFlg">ソート順</param>
        /// <param name="kibanSelect">機番指定方法</param>
        /// <param name="customerNamePriority">顧客管理名称優先検索</param>
        /// <param name="kibanInput">機番</param>
        /// <param name="serialNumber">SMR機番</param>
        /// <param name="manufacturerSerialNumberFrom">機械番号のFrom</param>
        /// <param name="manufacturerSerialNumberTo">機械番号のTo</param>
        /// <param name="customerManegementNoFrom">管理番号のFrom</param>
        /// <param name="customerManegementNoTo">管理番号のTo</param>
        /// <param name="machineType">機種区分</param>
        /// <param name="scmModel">機種名（SCM)</param>
        /// <param name="customerName">顧客管理名称</param>
        /// <param name="warningLevel">警報レベル</param>
        /// <param name="warningDateFrom">警告受信日のFrom</param>
        /// <param name="warningDateTo">警告受信日のTo</param>
        /// <param name="favoriteFlg">お気に入り</param>
        /// <param name="hourMeterFrom">ＴＭ稼働のFrom</param>
        /// <param name="hourMeterTo">ＴＭ稼働のTo</param>
        /// <param name="dealerCd">代理店コード</param>
        /// <param name="fuelLevel">燃料残量</param>
        /// <param name="defLevel">DEF残量</param>
        /// <param name="tokatsubuCd">統轄部コード</param>
        /// <param name="kyotenCd">拠点コード</param>
        /// <param name="serviceKoujyouCd">サービス工場コード</param>
        /// <param name="searchRangeFromIdo">検索範囲の基準位置、緯度</param>
        /// <param name="searchRangeFromKeido">検索範囲の基準位置、経度</param>
        /// <param name="searchKibanInput">検索範囲の検索対象機番</param>
        /// <param name="searchRangeDistance">検索範囲</param>
        /// <param name="searchRangeUnit">検索範囲単位 1:km  2:mile</param>
        /// <param name="startRecord">読込レコード位置</param>
        /// <param name="deviceLanguage">端末の言語設定</param>
        /// <returns>Dictionaryインスタンス</returns>
        public Dictionary<string, string> BuildParameter(Int32 searchFlg, Int32 sortFlg, Int32 kibanSelect,
            Boolean customerNamePriority = false,
            String kibanInput = null, Double? serialNumber = null, String manufacturerSerialNumberFrom = null,
            String manufacturerSerialNumberTo = null, String customerManegementNoFrom = null,
            String customerManegementNoTo = null, String machineType = null, String scmModel = null,
            String customerName = null, String warningLevel = "0", DateTime? warningDateFrom = null,
            DateTime? warningDateTo = null, Boolean favoriteFlg = false, String hourMeterFrom = null,
            String hourMeterTo = null, String dealerCd = null, String fuelLevel = null, String defLevel = null,
            String tokatsubuCd = null, String kyotenCd = null, String serviceKoujyouCd = null,
            double? searchRangeFromIdo = null, double? searchRangeFromKeido = null, String searchKibanInput = null,
            double? searchRangeDistance = null, int? searchRangeUnit = null,
            Int32 startRecord = 0, Int32 deviceLanguage = 0)
        {
            // userId, searchFlg, sortFlg and kibanSelect are always sent. customerNamePriority,
            // warningLevel, favoriteSearchFlg, startRecord and deviceLanguage are also always
            // added below. Every key is added at most once, so Dictionary.Add never meets a
            // duplicate.
            var dic = new Dictionary<string, string>
            {
                {"userId", GlobalData.UserID},
                {"searchFlg", searchFlg.ToString()},
                {"sortFlg", sortFlg.ToString()},
                {"kibanSelect", kibanSelect.ToString()},
            };

            // 顧客管理名称優先検索
            if (customerNamePriority)
            {
                // Booleans are sent as "1" or "0" and are always present, never omitted.
                dic.Add("customerNamePriority", "1");
            }
            else
            {
                dic.Add("customerNamePriority", "0");
            }

            // 検索条件
            if (kibanInput != null)
            {
                // These fields are null-checked only, so an empty string is still sent as an empty
                // value. scmModel and the hour-meter bounds instead use IsNullOrEmpty and drop
                // empty strings.
                dic.Add("kibanInput", kibanInput);
            }
            if (serialNumber != null)
            {
                // The serial number uses the default Double.ToString(). The search-range values
                // further down use an explicit en-US culture instead.
                dic.Add("serialNumber", serialNumber.Value.ToString());
            }
            if (manufacturerSerialNumberFrom != null)
            {
                dic.Add("manufacturerSerialNumberFrom", manufacturerSerialNumberFrom);
            }
            if (manufacturerSerialNumberTo != null)
            {
                dic.Add("manufacturerSerialNumberTo", manufacturerSerialNumberTo);
            }
            if (customerManegementNoFrom != null)
            {
                // The argument spelled customerManegementNo is sent under the key
                // customerManagementNo.
                dic.Add("customerManagementNoFrom", customerManegementNoFrom);
            }
            if (customerManegementNoTo != null)
            {
                dic.Add("customerManagementNoTo", customerManegementNoTo);
            }
            if (machineType != null)
            {
                dic.Add("machineType", machineType);
            }
            // An empty scmModel is left out entirely rather than sent as "".
            if (!String.IsNullOrEmpty(scmModel))
            {
                dic.Add("scmModel", scmModel);
            }
            if (customerName != null)
            {
                dic.Add("customerName", customerName);
            }
            // warningLevel is always sent. Null or "" becomes "0", which is also the parameter's
            // default, so the server never gets an empty level.
            if (String.IsNullOrEmpty(warningLevel))
            {
                dic.Add("warningLevel", "0");
            }
            else
            {
                dic.Add("warningLevel", warningLevel);
            }
            if (warningDateFrom != null)
            {
                // Both dates use DATE_FORMAT with the invariant culture, the same format OnParse
                // expects for incoming dates.
                dic.Add("warningDateFrom", warningDateFrom.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }
            if (warningDateTo != null)
            {
                dic.Add("warningDateTo", warningDateTo.Value.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
            }

            // お気に入りフラグ
            if (favoriteFlg)
            {
                // The favoriteFlg argument is sent under the key favoriteSearchFlg.
                dic.Add("favoriteSearchFlg", "1");
            }
            else
            {
                dic.Add("favoriteSearchFlg", "0");
            }

            // ＴＭ稼働
            if (!String.IsNullOrEmpty(hourMeterFrom))
            {
                // The hour-meter bounds are passed through as strings without numeric checks.
                // Empty bounds are omitted.
                dic.Add("hourMeterFrom", hourMeterFrom);
            }
            if (!String.IsNullOrEmpty(hourMeterTo))
            {
                dic.Add("hourMeterTo", hourMeterTo);
            }
            // 表示限定
            if (dealerCd != null)
            {
                // The display-limit codes are sent as given whenever they are not null.
                dic.Add("dealerCd", dealerCd);
            }
            if (fuelLevel != null)
            {
                dic.Add("fuelLevel", fuelLevel);
            }
            if (defLevel != null)
            {
                dic.Add("defLevel", defLevel);
            }
            if (tokatsubuCd != null)
            {
                // The tokatsubuCd argument is sent under the key toukatsubuCd.
                dic.Add("toukatsubuCd", tokatsubuCd);
            }
            if (kyotenCd != null)
            {
                dic.Add("kyotenCd", kyotenCd);
            }
            if (serviceKoujyouCd != null)
            {
                dic.Add("serviceKoujyouCd", serviceKoujyouCd);
            }
            // 検索範囲
            var ci = new System.Globalization.CultureInfo("en-US");

            // Coordinates are formatted with the en-US culture, so the decimal separator is always
            // a point. For example, 35.68 becomes "35.68" even on a device whose culture would
            // print "35,68".
            if (searchRangeFromIdo != null)
            {
                dic.Add("searchRangeFromIdo", searchRangeFromIdo.Value.ToString(ci));
            }

            if (searchRangeFromKeido != null)
            {
                dic.Add("searchRangeFromKeido", searchRangeFromKeido.Value.ToString(ci));
            }

            // The target machine number for the range search is a separate key from kibanInput.
            if (searchKibanInput != null)
            {
                dic.Add("searchKibanInput", searchKibanInput);
            }

            if (searchRangeDistance != null)
            {
                // Distance uses the same en-US formatting as the coordinates.
                dic.Add("searchRangeDistance", searchRangeDistance.Value.ToString(ci));

            }

            // ToString on the int? that has a value gives the plain digits, for example 2 becomes
            // "2".
            if (searchRangeUnit != null)
            {
                dic.Add("searchRangeUnit", searchRangeUnit.ToString());
            }

            // startRecord and deviceLanguage are always sent. Both default to 0 when the caller
            // omits them.
            dic.Add("startRecord", startRecord.ToString());
            dic.Add("deviceLanguage", deviceLanguage.ToString());

            return dic;
        }

        /// <summary>
        /// 機械情報の取得
        /// </summary>
        /// <param name="callback">コールバック</param>
        /// <param name="paramenters">機械情報一覧取得API用パラメータDictionaryインスタンス</param>
        public void SearchMachines(ServiceCallback callback, Dictionary<string, string> paramenters)
        {

            // The endpoint constant is written to the inherited Path immediately before Execuse.
            // The same instance therefore targets returnMachineList on every call, even after Path
            // has been changed in between.
            this.Path = CON_PATH_MACHINELIST;
            this.Execuse(paramenters, callback, true);
        }
        #endregion
    }
}
