/*
 * Fetches one machine's detail record and turns the JSON reply into a Sw2MachineModel.
 * BuildParameters makes the request fields, GetMachineDetailInfo sets Path and hands them to
 * Execuse with the callback, and OnParse converts the reply. OnParse returns the model on success.
 * On a non-OK status or any parsing exception it returns null and records the reason in
 * LastErrorCode. The lastUpdateDate parsed here uses the same format that
 * Sw2ManagementStateRegisterService writes when it sends that value back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// スワロー②　機械詳細取得API
    /// </summary>
    public class Sw2MachineDetailService : ServiceBase
    {
        const string CON_PATH = "sw2MachineDetail";

        /// <summary>
        /// Jsonチェックして、Modelに変換します
        /// </summary>
        /// <param name="jsonString"></param>
        /// <returns></returns>
        public override object OnParse(string jsonString)
        {
            try
            {
                JObject data = JObject.Parse(jsonString);
                // The status is checked before any other field is read. Any non-OK code is stored
                // as the ErrorCode with the same number, and no model is built.
                int statusCode = data["statusCode"].Value<int>();
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                else
                {
                    // favoriteDelFlg is read without a null check, so if it is missing, the
                    // exception goes to the catch below. The flag is inverted: 1 gives favoriteFlg
                    // false, and any other number (for example 0) gives true.
                    Sw2MachineModel model = new Sw2MachineModel
                    {
                        // お気に入り
                        favoriteFlg = (data["favoriteDelFlg"].Value<int>() == 1) ? false : true
                    };
                    // SCM管理状態
                    if (data["scmManagementState"] != null)
                    {
                        // The remaining scalar fields are optional. An absent key leaves the
                        // model's default value in place, while a present key is converted and
                        // must fit the target type.
                        model.scmManagementState = data["scmManagementState"].Value<string>();
                    }
                    // 機械番号
                    if (data["machineNumber"] != null)
                    {
                        model.machineNumber = data["machineNumber"].Value<string>();
                    }
                    // ■■機械番号
                    if (data["scmMachineNumber"] != null)
                    {
                        model.scmMachineNumber = data["scmMachineNumber"].Value<string>();
                    }
                    // 代理店機械番号
                    if (data["pinMachineNumber"] != null)
                    {
                        model.pinMachineNumber = data["pinMachineNumber"].Value<string>();
                    }
                    // 初回出荷Cnt
                    if (data["deliveryCnt"] != null)
                    {
                        model.deliveryCnt = data["deliveryCnt"].Value<long>();
                    }
                    // 技Cnt
                    if (data["technicalCnt"] != null)
                    {
                        model.technicalCnt = data["technicalCnt"].Value<long>();
                    }
                    // 整Cnt
                    if (data["warrantyCnt"] != null)
                    {
                        model.warrantyCnt = data["warrantyCnt"].Value<long>();
                    }
                    // 点検Cnt
                    if (data["inspectionCnt"] != null)
                    {
                        model.inspectionCnt = data["inspectionCnt"].Value<long>();
                    }
                    // パトロールCnt
                    if (data["freePatrolCnt"] != null)
                    {
                        model.freePatrolCnt = data["freePatrolCnt"].Value<long>();
                    }
                    // 未実施Cnt
                    if (data["notExeNumber"] != null)
                    {
                        model.notExeNumber = data["notExeNumber"].Value<long>();
                    }
                    // 初回出荷日
                    if (data["deliveryDate"] != null)
                    {
                        // ParseExact with the invariant culture accepts only text that matches
                        // SW2_DATE_FORMAT exactly. A mismatched string throws FormatException,
                        // which the catch turns into JSONInvalid for the whole reply.
                        model.deliveryDate = DateTime.ParseExact(data["deliveryDate"].Value<string>(), SW2_DATE_FORMAT, CultureInfo.InvariantCulture);
                    }
                    // 客先名
                    if (data["clientName"] != null)
                    {
                        model.clientName = data["clientName"].Value<string>();
                    }
                    // サービス拠点
                    if (data["serviceOrgName"] != null)
                    {
                        model.serviceOrgName = data["serviceOrgName"].Value<string>();
                    }
                    // 調査機能レベル
                    if (data["surveyFlg"] != null)
                    {
                        // Only the exact string "1" enables the survey function. "0", "true" or
                        // any other text gives false.
                        model.surveyFlg = data["surveyFlg"].Value<string>() == "1";
                    }
                    // 報告書作成機能レベル
                    if (data["reportFlg"] != null)
                    {
                        // The report function needs two things: the server must send "1", and the
                        // global Sw2ReportHistorySearchFlg must be set. If either is missing,
                        // reportFlg is false.
                        model.reportFlg = data["reportFlg"].Value<string>() == "1" && GlobalData.Sw2ReportHistorySearchFlg;
                    }
                    // 最終更新日時
                    if (data["lastUpdateDate"] != null)
                    {
                        // The value keeps its sub-second digits through
                        // SW2_DATETIME_SECOND_FORMAT_FFFFFF, so it can later be formatted back for
                        // the state-register request.
                        model.lastUpdateDate = DateTime.ParseExact(data["lastUpdateDate"].Value<string>(), SW2_DATETIME_SECOND_FORMAT_FFFFFF, CultureInfo.InvariantCulture);
                    }

                    // 「管理状態変更ボタン」サービス
                    if (data["managementStateList"] != null)
                    {
                        // The explicit cast throws if managementStateList is not a JSON array.
                        // Each element's code and name come out as null when that key is missing.
                        JArray statusList = (JArray)data["managementStateList"];
                        var managementList = new List<ManagementStateList>();
                        foreach (var status in statusList)
                        {
                            managementList.Add(new ManagementStateList
                            {
                                managementStateCode = status["managementStateCode"]?.Value<string>(),
                                managementStateName = status["managementStateName"]?.Value<string>()
                            });
                        }
                        // An empty array leaves model.managementStateList untouched, so the
                        // placeholder row is only added when there is at least one real state.
                        if (managementList.Count > 0)
                        {
                            // Slot 0 gets a fixed entry with code "-1" and an empty name. A reply
                            // with two states therefore yields three rows, and the real states
                            // start at index 1.
                            model.managementStateList = managementList;
                            // 「選択してください」固定で追加
                            model.managementStateList.Insert(0, new ManagementStateList
                            {
                                managementStateCode = "-1",
                                managementStateName = ""
                            });
                        }
                    }
                    return model;
                }
            }
            catch (Exception ex)
            {
                // Any exception from parsing, casting or date conversion is logged. It is reported
                // as JSONInvalid rather than rethrown.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメータ作成します
        /// </summary>
        /// <param name="machineId">機械ID</param>
        /// <param name="deviceLanguage">デバイス言語</param>
        /// <returns>パラメータ</returns>
        public Dictionary<string, string> BuildParameters(long machineId, int deviceLanguage)
        {
            // The user ID comes from GlobalData, while the machine ID and device language are
            // passed in. Both numbers are sent as their default ToString text.
            Dictionary<string, string> builder = new Dictionary<string, string>();
            // SWALLOWログインID
            builder.Add("sw2UserId", GlobalData.UserID);
            // 機械ID
            builder.Add("machineId", machineId.ToString());
            // デバイスの言語種別
            builder.Add("deviceLanguage", deviceLanguage.ToString());
            return builder;
        }

        /// <summary>
        /// 機械詳細情報取得サービス
        /// </summary>
        /// <param name="callback">サービス共通</param>
        /// <param name="parameters">パラメータ</param>
        public void GetMachineDetailInfo(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // The path is assigned right before Execuse runs, so it matches the request being
            // sent.
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
