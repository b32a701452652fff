/*
 * Calls the returnMachineTargetList API and parses its reply into Machine objects, storing the
 * server's machineCount in returnMachineCount. The request carries only userId, sort order, start
 * record and the kibanSelect taken from GlobalData.SearchSetting. Unlike the return-machine list
 * parser, most numeric fields here are read as strings and converted, and fuel and DEF levels are
 * taken for every machine category. OnParse returns a List<Machine> on success, or null with
 * LastErrorCode set.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using static CyvoBex.SmrDefConstant;

namespace CyvoBex.Services
{
    public class ReturnMachineTargetListService : ServiceBase
    {
        #region メンバ変数

        /// <summary>
        /// 返却機械対象機械取得API用パス
        /// </summary>
        private const String CON_PATH = "returnMachineTargetList";

        /// <summary>
        /// 返却機械総数
        /// </summary>
        public Int32 returnMachineCount;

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
            try
            {
                // 戻り値用インスタンス
                var list = new List<Machine>();
                // Malformed JSON or a non-object root throws, and the catch turns it into
                // JSONInvalid.
                var json = JObject.Parse(jsonString);

                //ステータス取得
                int status = json["statusCode"].Value<int>();

                ///ステータスが1000（成功）でない場合はエラー
                if (status != (int)ErrorCode.Success)
                {
                    // An error status returns null before returnMachineCount is assigned, so the
                    // field keeps its earlier value.
                    this.LastErrorCode = (ErrorCode)status;
                    return null;
                }

                //返却機械総数
                returnMachineCount = json["machineCount"].Value<Int32>();

                // 機械情報一覧
                JArray machineList = (JArray)json["machineList"];
                // A reply without machineList returns an empty list, not null.
                if (machineList != null)
                {
                    foreach (JObject j in machineList)
                    {
                        var machine = new Machine();
                        // Here serialNumber is optional. It is read as a string and converted, so
                        // a value sent as a quoted string is also accepted.
                        if (j["serialNumber"] != null)
                        {
                            machine.SerialNumber = Convert.ToDouble(j["serialNumber"].Value<String>()); //シリアルNo
                        }
                        if (j["machineModelCategory"] != null)
                        {
                            // Convert.ToInt16 limits the value to -32768 through 32767. A category
                            // of 40000 throws OverflowException, and the whole reply becomes
                            // JSONInvalid.
                            machine.MachineModelCategory = Convert.ToInt16(j["machineModelCategory"].Value<String>()); //機械モデルカテゴリー
                        }
                        if (j["manufacturerSerialNumber"] != null)
                        {
                            machine.ManufacturerSerialNumber = j["manufacturerSerialNumber"].Value<String>(); //SMR機番
                        }
                        if (j["customerManagementNo"] != null)
                        {
                            // The key customerManagementNo is stored in the property spelled
                            // CustomerManegementNo.
                            machine.CustomerManegementNo = j["customerManagementNo"].Value<String>(); //顧客管理ＮＯ
                        }
                        if (j["customerManagementName"] != null)
                        {
                            machine.CustomerManagementName = j["customerManagementName"].Value<String>(); //顧客管理名称
                        }

                        if (j["scmModel"] != null)
                        {
                            machine.ScmModel = j["scmModel"].Value<String>(); //機種名（SCM)
                        }
                        if (j["iconType"] != null)
                        {
                            // iconType goes through the same Int16 conversion, so its range rule
                            // applies here too.
                            machine.IconType = Convert.ToInt16(j["iconType"].Value<String>()); //アイコンタイプ
                        }
                        if (j["alertLevelM"] != null)
                        {
                            // alertLevelM is read directly as Int32 rather than through a string
                            // conversion.
                            machine.AlertLevelM = j["alertLevelM"].Value<Int32>(); //警告レベルM
                        }

                        if (j["latestLocation"] != null)
                        {
                            machine.LatestLocation = j["latestLocation"].Value<string>(); //最新位置　住所
                        }
                        if (j["ido"] != null)
                        {
                            // Coordinates are converted with the invariant culture, so a decimal
                            // point in the string does not depend on the device's locale.
                            machine.IDO = Convert.ToDouble(j["ido"].Value<String>(), CultureInfo.InvariantCulture);    //緯度
                        }
                        if (j["keido"] != null)
                        {
                            machine.Keido = Convert.ToDouble(j["keido"].Value<String>(), CultureInfo.InvariantCulture); //経度
                        }
                        // The hour meter is parsed like the coordinates, so "1234.5" becomes
                        // 1234.5 whatever the device culture.
                        if (j["hourMeter"] != null)
                        {
                            machine.HourMeter = Convert.ToDouble(j["hourMeter"].Value<String>(), CultureInfo.InvariantCulture); //ＴＭ稼働
                        }

                        if (j["latestUtcCommonDateTime"] != null)
                        {
                            // A missing or empty date leaves LastestUtcCommonDate unset. A
                            // non-empty value must match DATE_FORMAT exactly, or the whole parse
                            // fails.
                            if (!String.IsNullOrEmpty(j["latestUtcCommonDateTime"].Value<string>()))
                            {
                                machine.LastestUtcCommonDate = DateTime.ParseExact(j["latestUtcCommonDateTime"].Value<string>(),
           DATE_FORMAT, CultureInfo.InvariantCulture);         //受信日（協定世界時)
                            }
                        }

                        //燃料残量
                        if (j["fuelLevel"] != null)
                        {
                            // Fuel and DEF levels are read whenever their key is present, whatever
                            // MachineModelCategory is. Both pass through Int16 conversion.
                            machine.FuelLevel = Convert.ToInt16(j["fuelLevel"].Value<String>());
                        }

                        //DEF残量
                        if (j["defLevel"] != null)
                        {
                            machine.DefLevel = Convert.ToInt16(j["defLevel"].Value<String>());
                        }
                        // returnMachineFlg is required. Only 1 gives true, and a missing key
                        // throws and fails the parse.
                        machine.ReturnFlg = (j["returnMachineFlg"].Value<Int32>() == 1) ? true : false;

                        // 戻り値用インスタンスに追加
                        list.Add(machine);
                    }
                }
                // A success reply with no machines still returns a non-null, empty list.
                return list;
            }
            catch (Exception e)
            {
                // Every exception, including Int16 overflow and date-format errors, is reported as
                // JSONInvalid and logged.
                this.LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// 返却機械対象機械取得API用パラメータ設定をDictionary化する
        /// </summary>
        /// <param name="sortFlg">ソート順</param>
        /// <param name="startRecord">読込レコード位置</param>
        /// <returns>Dictionaryインスタンス</returns>
        public Dictionary<string, string> BuildParameters(
            Int32 sortFlg = 0, Int32 startRecord = 0)
        {
            // kibanSelect comes from the global SearchSetting cast to Int32, not from an argument.
            // Sort order and start record both default to 0.
            return new Dictionary<string, string>
            {
                {"userId", GlobalData.UserID},
                {"sortFlg", sortFlg.ToString()},
                {"startRecord", startRecord.ToString()},
                {"kibanSelect", ((Int32)GlobalData.SearchSetting).ToString()}
             };
        }

        /// <summary>
        /// 機械情報の取得
        /// </summary>
        /// <param name="callback">コールバック</param>
        /// <param name="paramenters">機械情報一覧取得API用パラメータDictionaryインスタンス</param>
        public void GetReturnMachineTargetList(ServiceCallback callback, Dictionary<string, string> paramenters)
        {
            // The endpoint constant is written to Path just before Execuse, with the caller's
            // dictionary and callback passed through unchanged.
            this.Path = CON_PATH;
            this.Execuse(paramenters, callback, true);
        }
    }
}
