/*
 * Searches the machines that can be reported on and converts the reply into Sw2MachineModel
 * objects. BuildParameters assembles the search query, taking the user id from GlobalData.UserID
 * and adding optional filters only when they are set. Search puts the endpoint constant into the
 * inherited Path and calls Execuse. The OnParse override returns the machine list and stores the
 * total in machineCount. Each machine's reportFlg also depends on
 * GlobalData.Sw2ReportHistorySearchFlg as it stands when the reply is parsed.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using CyvoBex.Commons;
using static CyvoBex.Commons.Request;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    ///  照会し報告機械検索service
    /// </summary>
    public class Sw2ReportMachineListServices : ServiceBase
    {
        // 照会し報告機械一覧のパス
        private const string CON_PATH = "sw2ReportMachineList";

        /// <summary>
        /// 機械の総数
        /// </summary>
        public int machineCount;

        /// <summary>
        /// 受け取ったデータを分析
        /// </summary>
        public override object OnParse(string jsonString)
        {
            // A missing machineId, surveyFlg or reportFlg, or any unconvertible value, throws into
            // the catch, which records JSONInvalid and returns null instead of a partial list.
            try
            {
                JObject jsonObj = JObject.Parse(jsonString);
                int statusCode = jsonObj["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.Success)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    // The failing status code is kept as the ErrorCode value for the caller.
                    return null;
                }

                if (jsonObj["machineCount"] != null)
                {
                    // machineCount is assigned only when present, so otherwise it keeps the value
                    // from an earlier parse on this instance. It is the reported total, not the
                    // size of this page.
                    machineCount = jsonObj["machineCount"].Value<int>();
                }

                // The list starts empty, so a reply without machineList yields an empty list.
                var reportMachineModelList = new List<Sw2MachineModel>();
                if (jsonObj["machineList"] != null)
                {
                    //レコード件数分ループ
                    foreach (JToken root in (JArray)jsonObj["machineList"])
                    {
                        // String fields fall back to null and notExeNumber falls back to 0 when
                        // their key is absent. surveyFlg is true only when the value equals
                        // Common.SERVEY_FLAG.ON. reportFlg needs both a value equal to
                        // Common.REPORT_FLAG.ON and a true GlobalData.Sw2ReportHistorySearchFlg,
                        // so ON with the global false gives false.
                        reportMachineModelList.Add(
                            new Sw2MachineModel()
                            {
                                //機械ID
                                machineId = root["machineId"].Value<Int64>(),
                                //機械番号
                                machineNumber = root["machineNumber"] != null ? root["machineNumber"].Value<string>() : null,
                                //共通機械番号
                                scmMachineNumber = root["scmMachineNumber"] != null ? root["scmMachineNumber"].Value<string>() : null,
                                //納入先先名
                                customerName = root["customerName"] != null ? root["customerName"].Value<string>() : null,
                                //稼動状態
                                scmManagementState = root["scmManagementState"] != null ? root["scmManagementState"].Value<string>() : null,
                                //未実施件数
                                notExeNumber = root["notExeNumber"] != null ? root["notExeNumber"].Value<long>() : 0,
                                //調査フラグ
                                surveyFlg = root["surveyFlg"].Value<int>() == (int)Common.SERVEY_FLAG.ON ? true : false,
                                //報告対象機械かつ報告フラグの指定がOFFの合わせて報告にできません
                                reportFlg = root["reportFlg"].Value<int>() == (int)Common.REPORT_FLAG.ON
                                && GlobalData.Sw2ReportHistorySearchFlg ? true : false
                            });
                    }
                }

                return reportMachineModelList;
            }
            catch (Exception ex)
            {
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメーターを編集
        /// </summary>
        public Dictionary<string, string> BuildParameters(int sortFlg,
            int startRecord,
            int deviceLanguage,
            string kairyouKoujiFlg,
            string favoriteSearchFlg,
            string provisionalSaveFlg,
            string atrUnapprovedFlg,
            string surveyInput,
            string serialNumber = null,
            string serialNumberType = null,
            string machineType = null,
            string model = null,
            string customerName = null,
            DateTime? deliveryDateFrom = null,
            DateTime? deliveryDateTo = null,
            string dealerId = null,
            string scmManagementState = null)
        {
            // The user id always comes from GlobalData.UserID rather than from an argument, and
            // the five flag strings are added unconditionally, even when null.
            var parameters = new Dictionary<string, string>();

            parameters.Add("sw2UserId", GlobalData.UserID);
            parameters.Add("sortFlg", sortFlg.ToString());
            parameters.Add("startRecord", startRecord.ToString());
            parameters.Add("deviceLanguage", deviceLanguage.ToString());
            parameters.Add("kairyouKoujiFlg", kairyouKoujiFlg);
            parameters.Add("favoriteSearchFlg", favoriteSearchFlg);
            parameters.Add("provisionalSaveFlg", provisionalSaveFlg);
            parameters.Add("atrUnapprovedFlg", atrUnapprovedFlg);
            parameters.Add("surveyInput", surveyInput);
            // Each remaining filter is added only when it is non-empty or non-null, so a call with
            // just the required arguments sends nine keys.
            if (!string.IsNullOrEmpty(serialNumber))
            {
                parameters.Add("serialNumber", serialNumber);
            }

            if (!string.IsNullOrEmpty(serialNumberType))
            {
                parameters.Add("serialNumberType", serialNumberType);
            }

            if (!string.IsNullOrEmpty(machineType))
            {
                parameters.Add("machineType", machineType);
            }

            if (!string.IsNullOrEmpty(model))
            {
                parameters.Add("model", model);
            }

            if (!string.IsNullOrEmpty(customerName))
            {
                parameters.Add("customerName", customerName);
            }

            if (deliveryDateFrom != null)
            {
                // Dates are formatted with SW2_DATE_FORMAT under the invariant culture, so the
                // text does not change with the device's regional settings.
                parameters.Add("deliveryDateFrom", deliveryDateFrom.Value.ToString(SW2_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture));
            }

            if (deliveryDateTo != null)
            {
                parameters.Add("deliveryDateTo", deliveryDateTo.Value.ToString(SW2_DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture));
            }

            if (!string.IsNullOrEmpty(dealerId))
            {
                parameters.Add("dealerId", dealerId);
            }

            if (!string.IsNullOrEmpty(scmManagementState))
            {
                parameters.Add("scmManagementState", scmManagementState);
            }

            return parameters;
        }

        /// <summary>
        /// 照会し報告機械検索の呼び出し
        /// </summary>
        public void Search(
           ServiceCallback callback,
           Dictionary<string, string> parameters)
        {
            // The endpoint constant goes into the inherited Path before Execuse runs with the
            // parameters and the callback.
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
