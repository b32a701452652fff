/*
 * Fetches the detail record for one machine and turns the server's JSON reply into a single
 * Machine object. Call BuildParameters first, then pass its dictionary and a callback to
 * getMachineDetail, which sets Path to CON_PATH and hands both to Execuse. OnParse reads the
 * reply. A non-OK statusCode, or any exception while reading fields, makes it return null and set
 * LastErrorCode. On success it returns the filled Machine and also leaves the reply's badge count
 * in the public dtcBadgeCount field, which callers read separately from the returned object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services
{
    /// <summary>
    /// 機械機種詳細情報一覧取得
    /// </summary>        
    public class MachineDetailService : ServiceBase
    {
        /// <summary>
        /// バッジ件数
        /// </summary>
        public int dtcBadgeCount;

        /// <summary>
        /// Path string that getMachineDetail assigns to Path right before calling Execuse.
        /// </summary>
        private const string CON_PATH = "machineDetail";

        /// <summary>
        /// レスポンスを解析する
        /// </summary>
        /// <param name="jsonString"></param>
        public override object OnParse(string jsonString)
        {
            // Every exception here goes to the catch below and yields null. That includes a
            // missing key under an unguarded numeric cast, a value that cannot be cast, and a date
            // string that does not match its format. So one bad field discards the whole Machine,
            // not just that field.
            try
            {
                Machine Machine = new Machine();

                // パラメータで取得したJSONを機種一覧モデルにパースする
                JObject jsonObject = JObject.Parse(jsonString);

                // statusCode is required. If the key is absent, the int cast throws, and the
                // caller sees JSONInvalid instead of a server code.
                int statusCode = (int)jsonObject["statusCode"];

                if (statusCode != (int)ErrorCode.OK)
                {
                    // The server's own code is copied into LastErrorCode, so callers can tell a
                    // rejected request from a malformed reply, which is marked JSONInvalid in the
                    // catch.
                    this.LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }

                // 連続番号[serialnumber]
                if (jsonObject["serialNumber"] != null)
                {
                    // Guarded reads like this one leave the property at whatever new Machine()
                    // gave it when the key is absent. The reads of totalBadgeCount, iconType and
                    // patternType below have no guard, so a reply without them throws into the
                    // catch.
                    Machine.SerialNumber = (double)jsonObject["serialNumber"];
                }

                // お気に入りフラグ[favoriteFlg]
                if (jsonObject["favoriteDelFlg"] != null)
                {
                    // The flag is inverted: a favoriteDelFlg of 0 makes FavoriteFlg true, and any
                    // other value, such as 1, makes it false.
                    Machine.FavoriteFlg = (((int)jsonObject["favoriteDelFlg"]) == 0);
                }

                // バッジ件数
                this.dtcBadgeCount = (int)jsonObject["totalBadgeCount"];

                // 機械モデルカテゴリ
                if (jsonObject["machineModelCategory"] != null)
                {
                    // The category also gates the fuel and DEF reads further down. dtcBadgeCount
                    // was already assigned above, so it keeps the new count even if a later field
                    // makes the parse fail and return null.
                    Machine.MachineModelCategory = (int)jsonObject["machineModelCategory"];
                }

                // アイコン種別
                Machine.IconType = (int)jsonObject["iconType"];

                // 請求案件発生している場合の機体警告表示
                if (jsonObject["alertLevelM"] != null)
                {
                    Machine.AlertLevelM = (int)jsonObject["alertLevelM"];
                }

                // 緯度
                if (jsonObject["ido"] != null)
                {
                    Machine.IDO = (double)jsonObject["ido"];
                }

                // 経度
                if (jsonObject["keido"] != null)
                {
                    Machine.Keido = (double)jsonObject["keido"];
                }

                // 表示文字選択フラグ
                Machine.PatternType = (((int)jsonObject["patternType"]));

                // 表示文字
                Machine.DisplayItemPattern = (string)jsonObject["displayItemPattern"];

                // お客様管理No
                if (jsonObject["managementNo"] != null)
                {
                    Machine.CustomerManegementNo = (string)jsonObject["managementNo"];
                }

                // 機体シリアル番号
                if (jsonObject["manufacturerSerialNumber"] != null)
                {
                    Machine.ManufacturerSerialNumber = (string)jsonObject["manufacturerSerialNumber"];
                }

                // 機種型式
                if (jsonObject["scmModel"] != null)
                {
                    Machine.ScmModel = (string)jsonObject["scmModel"];
                }

                // 進行中警告
                if (jsonObject["warningCurrentlyInProgress"] != null)
                {
                    Machine.WarningCur = (string)jsonObject["warningCurrentlyInProgress"];
                }

                // 稼働時間
                if (jsonObject["hourMeter"] != null)
                {
                    Machine.HourMeter = (double)jsonObject["hourMeter"];
                }

                // 最終情報受信日時
                if (jsonObject["constructionTime"] != null)
                {
                    // constructionTime is kept as raw text with no date parsing, unlike
                    // latestUtcCommonDateTime below, which shares the same heading comment.
                    Machine.ConstructionTime = (string)jsonObject["constructionTime"];
                }

                // 燃料残量及び燃料消費量
                if (Machine.MachineModelCategory == 1 || Machine.MachineModelCategory == 2)
                {
                    if (jsonObject["fuelLevel"] != null)
                    {
                        Machine.FuelLevel = (int)jsonObject["fuelLevel"];
                    }

                    if (jsonObject["fuelConsumption"] != null)
                    {
                        Machine.FuelConsumption = (double)jsonObject["fuelConsumption"];
                    }
                }

                // DEF残量及びDEF消費量
                if (Machine.MachineModelCategory == 2)
                {
                    // DEF level and consumption are read only for category 2. The JSON key is
                    // spelled "defConsumpiton" and must match the server's key exactly.
                    if (jsonObject["defLevel"] != null)
                    {
                        Machine.DefLevel = (int)jsonObject["defLevel"];
                    }

                    if (jsonObject["defConsumpiton"] != null)
                    {
                        Machine.DEFConsumpiton = (double)jsonObject["defConsumpiton"];
                    }
                }

                // 進行走行位置
                if (jsonObject["latestLocation"] != null)
                {
                    Machine.LatestLocation = (string)jsonObject["latestLocation"];
                }

                // 進行走行位置(緯度・経度)
                if (jsonObject["latestLocationLatLng"] != null)
                {
                    Machine.LatestLocationLatLng = (string)jsonObject["latestLocationLatLng"];
                }

                // 最終情報受信日時
                if (jsonObject["latestUtcCommonDateTime"] != null)
                {
                    // ParseExact with InvariantCulture makes the result independent of the device
                    // locale. Text that does not match DATETIME_FORMAT throws FormatException,
                    // which lands in the catch and nulls the whole result.
                    Machine.LastestUtcCommonDate = (DateTime.ParseExact((string)jsonObject["latestUtcCommonDateTime"], DATETIME_FORMAT, CultureInfo.InvariantCulture));
                }

                // ユーザー時刻とサーバ時刻との時差(分)
                if (jsonObject["timeDifference"] != null)
                {
                    // The offset in minutes is only stored here; LastestUtcCommonDate above is not
                    // shifted by it.
                    Machine.TimeDifference = (int)jsonObject["timeDifference"];
                }

                // 得意先
                if (jsonObject["customerManagementName"] != null)
                {
                    Machine.CustomerManagementName = (string)jsonObject["customerManagementName"];
                }

                // 業種
                if (jsonObject["gyoushuNm"] != null)
                {
                    Machine.GyoushuNm = (string)jsonObject["gyoushuNm"];
                }

                // ディーラ
                if (jsonObject["dealerName"] != null)
                {
                    Machine.DealerName = (string)jsonObject["dealerName"];
                }

                // 出荷年月日
                if (jsonObject["deliveryDate"] != null)
                {
                    // The delivery date uses DATE_FORMAT, not DATETIME_FORMAT, so its text carries
                    // a date without a time part. A mismatch fails the whole parse, just as at the
                    // UTC timestamp.
                    Machine.DeliveryDate = (DateTime.ParseExact((string)jsonObject["deliveryDate"], DATE_FORMAT, CultureInfo.InvariantCulture));
                }

                // HOT連続運転停止回数
                if (jsonObject["hotShutdown"] != null)
                {
                    Machine.HotShutdown = (double)jsonObject["hotShutdown"];
                }

                // ブレーカモード稼働時間
                if (jsonObject["breakerModeOpTime"] != null)
                {
                    // Operating times such as this one are kept as strings, while counters such as
                    // hotShutdown are cast to double.
                    Machine.BreakerModeOpTime = (string)jsonObject["breakerModeOpTime"];
                }

                // リフトマグネット吸着回数
                if (jsonObject["lifMagSuction"] != null)
                {
                    Machine.LifMagSuction = (double)jsonObject["lifMagSuction"];
                }

                // リフトマグネット稼働時間
                if (jsonObject["lifMagTime"] != null)
                {
                    Machine.LifMagTime = (string)jsonObject["lifMagTime"];
                }

                // マニュアルS.S押下回数
                if (jsonObject["manualOptionalStart"] != null)
                {
                    Machine.ManualOptionalStart = (double)jsonObject["manualOptionalStart"];
                }

                // マニュアルムーブ要求回数
                if (jsonObject["manualRequestStart"] != null)
                {
                    Machine.ManualRequestStart = (double)jsonObject["manualRequestStart"];
                }

                // オート再生開始回数
                if (jsonObject["autoPlayStart"] != null)
                {
                    Machine.AutoPlayStart = (double)jsonObject["autoPlayStart"];
                }

                // オート再生完了回数
                if (jsonObject["autoPlayOver"] != null)
                {
                    Machine.AutoPlayOver = (double)jsonObject["autoPlayOver"];
                }

                // マニュアル再生開始回数
                if (jsonObject["manualPlayStart"] != null)
                {
                    Machine.ManualPlayStart = (double)jsonObject["manualPlayStart"];
                }

                // マニュアル再生完了回数
                if (jsonObject["manualPlayOver"] != null)
                {
                    Machine.ManualPlayOver = (double)jsonObject["manualPlayOver"];
                }

                // エンジンSerialNo
                if (jsonObject["engineSerialNumber"] != null)
                {
                    Machine.EngineSerialNumber = (string)jsonObject["engineSerialNumber"];
                }

                // ｺﾝﾋﾟｭｰﾀA ﾊﾞｰｼﾞｮﾝ
                if (jsonObject["computerAVersion"] != null)
                {
                    Machine.ComputerAVersion = (string)jsonObject["computerAVersion"];
                }

                // ｺﾝﾋﾟｭｰﾀB ﾊﾞｰｼﾞｮﾝ
                if (jsonObject["computerBVersion"] != null)
                {
                    Machine.ComputerBVersion = (string)jsonObject["computerBVersion"];
                }

                // ｺﾝﾋﾟｭｰﾀC ﾊﾞｰｼﾞｮﾝ
                if (jsonObject["computerCVersion"] != null)
                {
                    Machine.ComputerCVersion = (string)jsonObject["computerCVersion"];
                }

                // ｺﾝﾋﾟｭｰﾀT ﾊﾞｰｼﾞｮﾝ
                if (jsonObject["computerTVersion"] != null)
                {
                    Machine.ComputerTVersion = (string)jsonObject["computerTVersion"];
                }

                // X4Controller Serial No
                if (jsonObject["x4ControllerSerialNo"] != null)
                {
                    Machine.X4ControllerSerialNo = (string)jsonObject["x4ControllerSerialNo"];
                }

                // X4Controller部品番号
                if (jsonObject["x4ControllerPartNo"] != null)
                {
                    Machine.X4ControllerPartNo = (string)jsonObject["x4ControllerPartNo"];
                }

                // HB-Controller部品番号
                if (jsonObject["hbControllerPartNo"] != null)
                {
                    Machine.HbControllerPartNo = (string)jsonObject["hbControllerPartNo"];
                }

                // inverter部品番号
                if (jsonObject["inverterPartNo"] != null)
                {
                    Machine.InverterPartNo = (string)jsonObject["inverterPartNo"];
                }

                // converter部品番号
                if (jsonObject["converterPartNo"] != null)
                {
                    Machine.ConverterPartNo = (string)jsonObject["converterPartNo"];
                }

                // BMU部品番号
                if (jsonObject["bmuPartNo"] != null)
                {
                    Machine.BmuPartNo = (string)jsonObject["bmuPartNo"];
                }

                // Q4000部品番号
                if (jsonObject["q4000PartNo"] != null)
                {
                    Machine.Q4000PartNo = (string)jsonObject["q4000PartNo"];
                }

                // Monitor Flash ROMバージョン
                if (jsonObject["monitorFlashVersion"] != null)
                {
                    Machine.MonitorFlashVersion = (string)jsonObject["monitorFlashVersion"];
                }

                // Monitorファームウェアversion
                if (jsonObject["monitorFirmwareVersion"] != null)
                {
                    Machine.MonitorFirmwareVersion = (string)jsonObject["monitorFirmwareVersion"];
                }

                // サービス工場
                if (jsonObject["serviceKoujyouName"] != null)
                {
                    Machine.ServiceKoujyouName = (string)jsonObject["serviceKoujyouName"];
                }

                // 統括部
                if (jsonObject["toukatsubuName"] != null)
                {
                    Machine.ToukatsubuName = (string)jsonObject["toukatsubuName"];
                }

                // 販社
                if (jsonObject["kyotenName"] != null)
                {
                    Machine.KyotenName = (string)jsonObject["kyotenName"];
                }

                // 2D1Mポンプ_3速切替回数
                if (jsonObject["twoDmgOpTime"] != null)
                {
                    Machine.TwoDmgOpTime = (string)jsonObject["twoDmgOpTime"];
                }

                // 2D1Mポンプ_容量切替回数
                if (jsonObject["twoDmgMajorModeOpTime"] != null)
                {
                    Machine.TwoDmgMajorModeOpTime = (string)jsonObject["twoDmgMajorModeOpTime"];
                }

                // 定期サービスフラグ
                if (jsonObject["periodicServiceFlg"] != null)
                {
                    // True only when the text is exactly "1". "0", "true" or any other text gives
                    // false.
                    Machine.PeriodicServiceFlg = (((string)jsonObject["periodicServiceFlg"]).Equals("1"));
                }

                // A non-null return always means statusCode was OK and every unguarded read
                // succeeded.
                return Machine;
            }
            catch (Exception ex)
            {
                // Parse failures are reported as JSONInvalid with the exception logged, and null
                // is returned, the same result callers get for a server error.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメーターを構築する
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <param name="topFlg"></param>
        public Dictionary<string, string> BuildParameters(double serialNumber, string topFlg = null)
        {
            // Keys are added once each, so Dictionary.Add cannot hit a duplicate. For a
            // serialNumber of 12345 the "serialNumber" value becomes "12345".
            Dictionary<string, string> parameters = new Dictionary<string, string>();

            // 機械機種シリアルNo
            parameters.Add("serialNumber", serialNumber.ToString());

            // ユーザーID
            parameters.Add("userId", GlobalData.UserID);

            // 取得項目フラグ
            if (!string.IsNullOrEmpty(topFlg))
            {
                // topFlg is sent only when it is non-empty. Null or "" leaves the key out of the
                // request entirely.
                parameters.Add("topFlg", topFlg);
            }

            // 端末言語
            parameters.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());

            // The dictionary holds serialNumber, userId, deviceLanguage and, when given, topFlg;
            // deviceLanguage is the enum's integer value as text.
            return parameters;
        }

        /// <summary>
        /// サービス処理
        /// </summary>
        /// <param name="callback">コールバック</param>
        /// <param name="parameters">パラメーター</param>
        public void getMachineDetail(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // Path must be set before Execuse runs, because this same instance carries both the
            // path and the parse logic.
            this.Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
