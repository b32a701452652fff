/*
 * Loads the option lists for the machine search screen from one JSON reply. A new auth token in
 * the reply replaces GlobalData.Sw2Token, which BuildParameters then sends on the next request.
 * Machine types, organisations, report types and report statuses are flattened into RComboboxModel
 * lists held in instance fields. In these lists, itemLevel gives the depth and isParent marks rows
 * that have children. Each row's id joins the codes or names of its ancestors with ";". The
 * management-state list is the one result that is returned instead of stored. OnParse only appends
 * to the field lists and never clears them, so parsing twice on one instance repeats every row.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// スワロー②　検索条件取得API
    /// </summary>
    public class Sw2MachineSearchInfoService : ServiceBase
    {
        const string CON_PATH = "sw2MachineSearchInfo";

        /// <summary>
        /// 機械タイプリスト
        /// </summary>
        public List<RComboboxModel> machineTypeList = new List<RComboboxModel>();
        /// <summary>
        /// 組織リスト
        /// </summary>
        public List<RComboboxModel> orgList = new List<RComboboxModel>();
        /// <summary>
        /// 報告書ステータスリスト
        /// </summary>
        public List<RComboboxModel> reportStatusList = new List<RComboboxModel>();
        /// <summary>
        /// 報告書種別リスト
        /// </summary>
        public List<RComboboxModel> reportTypeList = new List<RComboboxModel>();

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
                int statusCode = data["statusCode"].Value<int>();
                // A non-OK status returns before the token refresh below, so GlobalData.Sw2Token
                // keeps its old value and every field list stays as it was.
                if (statusCode != (int)ErrorCode.OK)
                {
                    LastErrorCode = (ErrorCode)statusCode;
                    return null;
                }
                // 新Set-Cookie
                if (data["newSw2Token"] != null)
                {
                    // スワロー②認証トークン更新
                    GlobalData.Sw2Token = data["newSw2Token"].Value<string>();
                }
                // 機械タイプリスト
                if (data["machineTypeList"] != null)
                {
                    // The three-level tree of machine type, model and summary model is written
                    // depth-first. Each parent row is immediately followed by its children.
                    foreach (JToken machineTypes in (JArray)data["machineTypeList"])
                    {
                        // A machine type without both machineType and modelList is skipped
                        // together with everything beneath it.
                        if (machineTypes["machineType"] != null && machineTypes["modelList"] != null)
                        {
                            // 機械タイプ
                            string mType = machineTypes["machineType"].Value<string>();
                            // Only top-level rows get isShow = true, so deeper rows start without
                            // that flag set.
                            machineTypeList.Add(new RComboboxModel
                            {
                                isParent = true,
                                isShow = true,
                                itemLevel = 1,
                                name = mType,
                                id = mType,
                                code = mType
                            });
                            foreach (JToken models in (JArray)machineTypes["modelList"])
                            {
                                if (models["model"] != null && models["summaryModelList"] != null)
                                {
                                    // 型式
                                    string model = models["model"].Value<string>();
                                    // The model id is prefixed with its machine type. For example,
                                    // type "A" and model "M1" give id "A;M1", while code stays
                                    // "M1".
                                    machineTypeList.Add(new RComboboxModel
                                    {
                                        isParent = true,
                                        itemLevel = 2,
                                        name = model,
                                        id = mType + ";" + model,
                                        code = model
                                    });
                                    // Summary models are plain JSON values read via ToString, and
                                    // they are always leaves. Continuing the example, "S9" gets id
                                    // "A;M1;S9" and code "S9".
                                    foreach (JToken summayModels in (JArray)models["summaryModelList"])
                                    {
                                        // サマリー型式
                                        machineTypeList.Add(new RComboboxModel
                                        {
                                            itemLevel = 3,
                                            name = summayModels.ToString(),
                                            id = mType + ";" + model + ";" + summayModels.ToString(),
                                            code = summayModels.ToString()
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
                // 組織リスト
                if (data["orgLv1List"] != null)
                {
                    // The organisation tree has up to four levels. A node becomes a leaf when it
                    // carries an id key, and a parent when it instead carries a child list.
                    foreach (JToken orgLv1Data in (JArray)data["orgLv1List"])
                    {
                        // A level-1 entry needs both lv1Name and orgLv2List. Its id is the bare
                        // name, and no code is set for it.
                        if (orgLv1Data["lv1Name"] != null && orgLv1Data["orgLv2List"] != null)
                        {
                            // 組織リストのLv1名称
                            string lv1Name = orgLv1Data["lv1Name"].Value<string>();
                            orgList.Add(new RComboboxModel
                            {
                                isParent = true,
                                isShow = true,
                                name = lv1Name,
                                id = lv1Name,
                                itemLevel = 1
                            });
                            // 組織リストのLV2単位が存在するか
                            foreach (JToken orgLv2Data in (JArray)orgLv1Data["orgLv2List"])
                            {
                                // 組織リストのLv2名称
                                string lv2Name = orgLv2Data["lv2Name"].Value<string>();
                                // A level-2 entry with lv2Id is a leaf: its id is "lv1;lv2Id" and
                                // its code is the lv2Id. If it has neither lv2Id nor orgLv3List,
                                // no row is added.
                                if (orgLv2Data["lv2Id"] != null)
                                {
                                    orgList.Add(new RComboboxModel
                                    {
                                        name = lv2Name,
                                        id = lv1Name + ";" + orgLv2Data["lv2Id"].Value<string>(),
                                        code = orgLv2Data["lv2Id"].Value<string>(),
                                        itemLevel = 2
                                    });
                                }
                                else if (orgLv2Data["orgLv3List"] != null)
                                {
                                    // For a parent node, both id and code are the joined name
                                    // path. For example, "East" and "Tokyo" give "East;Tokyo",
                                    // which becomes the prefix for that node's children.
                                    string lv21Name = lv1Name + ";" + lv2Name;
                                    orgList.Add(new RComboboxModel
                                    {
                                        isParent = true,
                                        name = lv2Name,
                                        id = lv21Name,
                                        code = lv21Name,
                                        itemLevel = 2
                                    });
                                    // orgLv3ListのLv2単位が存在するか
                                    foreach (JToken orgLv3Data in (JArray)orgLv2Data["orgLv3List"])
                                    {
                                        // 組織リストのLv3名称
                                        string lv3Name = orgLv3Data["lv3Name"].Value<string>();
                                        // This applies the same leaf-or-parent rule one level
                                        // down. A leaf's id is the level-2 path plus ";" and its
                                        // lv3Id.
                                        if (orgLv3Data["lv3Id"] != null)
                                        {
                                            orgList.Add(new RComboboxModel
                                            {
                                                name = lv3Name,
                                                id = lv21Name + ";" + orgLv3Data["lv3Id"].Value<string>(),
                                                code = orgLv3Data["lv3Id"].Value<string>(),
                                                itemLevel = 3
                                            });
                                        }
                                        else if (orgLv3Data["orgLv4List"] != null)
                                        {
                                            // The level-3 parent path adds its name. For example,
                                            // "East;Tokyo;North" is the prefix used for the
                                            // level-4 ids.
                                            string lv32Name = lv21Name + ";" + lv3Name;
                                            orgList.Add(new RComboboxModel
                                            {
                                                isParent = true,
                                                name = lv3Name,
                                                id = lv32Name,
                                                code = lv32Name,
                                                itemLevel = 3
                                            });
                                            foreach (JToken orgLv4Data in (JArray)orgLv3Data["orgLv4List"])
                                            {
                                                // Only entries with lv4Id are added; the id and code
                                                // are built from it, and lv4Name must be present.
                                                if (orgLv4Data["lv4Id"] != null)
                                                {
                                                    // This gives, for example, id "East;Tokyo;North;42"
                                                    // and code "42".
                                                    orgList.Add(new RComboboxModel
                                                    {
                                                        name = orgLv4Data["lv4Name"].Value<string>(),
                                                        id = lv32Name + ";" + orgLv4Data["lv4Id"].Value<string>(),
                                                        code = orgLv4Data["lv4Id"].Value<string>(),
                                                        itemLevel = 4
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // This list becomes the method's return value instead of a field. A caller gets
                // the management states directly, or null on failure.
                List<RComboboxModel> _ret = new List<RComboboxModel>();
                // 管理状態リスト
                if (data["managementStateList"] != null)
                {
                    foreach (JToken statusList in (JArray)data["managementStateList"])
                    {
                        // A missing name or code key yields null in the row instead of an
                        // exception. The code is used for both id and code.
                        _ret.Add(new RComboboxModel
                        {
                            name = statusList["managementStateName"] != null ? statusList["managementStateName"].Value<string>() : null,
                            id = statusList["managementStateCode"] != null ? statusList["managementStateCode"].Value<string>() : null,
                            code = statusList["managementStateCode"] != null ? statusList["managementStateCode"].Value<string>() : null,
                            isShow = true
                        });
                    }
                }
                // 報告書種別リスト
                if (data["reportClassificationList"] != null)
                {
                    // Report types are grouped by runs of consecutive items with the same
                    // groupName. Items without a group become plain top-level rows.
                    JArray items = (JArray)data["reportClassificationList"];
                    string preGroupName = null;

                    // 報告書種別リストの出力対象
                    foreach (JToken item in items)
                    {
                        string reportClassificationCode = item["reportClassificationCode"]?.Value<string>();
                        string reportClassificationName = item["reportClassificationName"]?.Value<string>();
                        string groupName = item["groupName"]?.Value<string>(); // null or ""が取得されることがある

                        // A header is considered whenever no group has been seen yet or the group
                        // differs from the last non-empty one. The else branch only handles an
                        // item whose group equals preGroupName.
                        if (preGroupName != null && !string.Equals(groupName, preGroupName) || preGroupName == null)
                        {
                            // An empty or null group gives a plain row that carries the code as
                            // its id. preGroupName is not changed, so if the next item has the
                            // earlier group again, it is added as a child without a new header.
                            if (groupName == null || groupName.Length == 0)
                            {
                                reportTypeList.Add(new RComboboxModel
                                {
                                    isShow = true,
                                    name = reportClassificationName,
                                    id = reportClassificationCode,
                                    code = reportClassificationCode
                                });
                            }
                            else
                            {
                                // A new group adds a header row, with id and code both set to the
                                // group name, followed by the item itself as its first child.
                                reportTypeList.Add(new RComboboxModel
                                {
                                    isParent = true,
                                    isShow = true,
                                    itemLevel = 1,
                                    name = groupName,
                                    id = groupName,
                                    code = groupName
                                });

                                // Child ids join the group and the item name, not the code. For
                                // example, "G;Repair" has code "R01", so two same-named items in a
                                // group share an id.
                                reportTypeList.Add(new RComboboxModel
                                {
                                    itemLevel = 2,
                                    name = reportClassificationName,
                                    id = groupName + ";" + reportClassificationName,
                                    code = reportClassificationCode
                                });
                                // Recording the group lets later items of the same run fall to the
                                // else branch, which adds children without a repeated header.
                                preGroupName = groupName;
                            }
                        }
                        else
                        {
                            // This is a follow-on item of the current run, using preGroupName for
                            // the id prefix.
                            reportTypeList.Add(new RComboboxModel
                            {
                                itemLevel = 2,
                                name = reportClassificationName,
                                id = preGroupName + ";" + reportClassificationName,
                                code = reportClassificationCode
                            });
                        }
                    }
                }
                // 報告書ステータスリスト
                if (data["reportStatusList"] != null)
                {
                    // Report statuses form a flat list, built the same way as management states.
                    // Missing keys become null values.
                    foreach (var reportStatusData in (JArray)data["reportStatusList"])
                    {
                        reportStatusList.Add(new RComboboxModel
                        {
                            name = reportStatusData["reportStatusName"] != null ? reportStatusData["reportStatusName"].Value<string>() : null,
                            id = reportStatusData["reportStatusCode"] != null ? reportStatusData["reportStatusCode"].Value<string>() : null,
                            code = reportStatusData["reportStatusCode"] != null ? reportStatusData["reportStatusCode"].Value<string>() : null,
                            isShow = true
                        });
                    }
                }
                // When managementStateList is absent, the list returned is empty rather than null.
                // Null here signals failure.
                return _ret;
            }
            catch (Exception ex)
            {
                // A missing statusCode, a wrong node type or a failed cast all land here. Rows
                // appended before the failure stay in the field lists.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(ex.Message, ex);
                return null;
            }
        }

        /// <summary>
        /// パラメータ作成します
        /// </summary>
        /// <returns>パラメータ</returns>
        public Dictionary<string, string> BuildParameters()
        {
            // All three values come from GlobalData. The token is the one that the newSw2Token
            // handling in OnParse may have replaced.
            Dictionary<string, string> builder = new Dictionary<string, string>();

            // SWALLOWログインID
            builder.Add("sw2UserId", GlobalData.UserID);

            // スワロー認証トークン
            builder.Add("sw2Token", GlobalData.Sw2Token);

            // デバイスの言語種別
            builder.Add("deviceLanguage", ((int)GlobalData.DeviceLanguage).ToString());
            return builder;
        }

        /// <summary>
        /// 機械検索情報取得サービス
        /// </summary>
        /// <param name="callback">サービス共通</param>
        /// <param name="parameters">パラメータ</param>
        public void getSearchInfo(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // The path is set before Execuse for this request.
            Path = CON_PATH;
            Execuse(parameters, callback, true);
        }
    }
}
