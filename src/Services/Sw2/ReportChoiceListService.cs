/*
 * Turns one JSON response into a ReportChoiceListModel of choice lists for report input screens,
 * and builds and sends the request for that response. BuildParameters flattens the request
 * arguments into a string dictionary. GetResult sets the endpoint path and passes that dictionary
 * and the callback to the inherited Execuse. OnParse, which overrides the base parse step, checks
 * the response status and copies each list found in the JSON into the model. Countries nest states
 * and cities, and areas nest parts, conditions and numbers. Any parse failure yields null with
 * LastErrorCode set instead of a partly filled result.
 */
using System;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;

namespace CyvoBex.Services.Sw2
{
    /// <summary>
    /// Service for the reportChoiceList endpoint; it has no fields of its own and works through the
    /// members it inherits from ServiceBase (Path, LastErrorCode, Execuse).
    /// </summary>
    public class ReportChoiceListService : ServiceBase
    {
        /// <summary>
        /// Relative endpoint path; GetResult writes it into the inherited Path before every call.
        /// </summary>
        private const string CON_PATH = "reportChoiceList";

        /// <summary>
        /// Returns a ReportChoiceListModel on success, or null with LastErrorCode set on failure.
        /// Every list is optional: a missing JSON key leaves the matching model property untouched.
        /// Most lists are assigned only when they end up with at least one entry. All exceptions
        /// thrown inside the parse, such as an invalid cast or a bad number, are caught below and
        /// reported as JSONInvalid.
        /// </summary>
        public override object OnParse(string jsonString)
        {
            // The whole parse sits in one try block, so one bad element anywhere discards every
            // list, including lists that were already built.
            try
            {
                // [INPUT] JSONデータの確認
                // JSONデータが空の場合はエラー
                Console.WriteLine(jsonString);

                // JSONデータの型を確認
                // 不正な場合はエラー
                JObject jsonObject = JObject.Parse(jsonString);
                // A missing statusCode key makes this read throw, so the response falls through to
                // the catch block and is reported as JSONInvalid rather than as a server status.
                int statusCode = jsonObject["statusCode"].Value<int>();

                // Any status other than OK stops parsing before any list is read, so the caller
                // never gets a partial model alongside an error code.
                if(statusCode != (int)ErrorCode.OK)
                {
                    // The raw integer is cast straight to ErrorCode; C# allows this even when no
                    // enum member has that value, so an unknown status such as 500 is kept as
                    // (ErrorCode)500.
                    LastErrorCode = (ErrorCode)statusCode;
                    // Null signals failure to the caller, who must read LastErrorCode to learn
                    // why.
                    return null;
                }

                // Model that collects every list below; properties whose key is absent keep
                // whatever the model's constructor gives them.
                var reportChoiceData = new ReportChoiceListModel();

                // 国リスト取得
                if(jsonObject["countryList"] != null)
                {
                    // The explicit cast throws if countryList is present but not an array, and
                    // that exception ends the whole parse through the catch block.
                    var countryList = (JArray)jsonObject["countryList"];
                    var buffCList = new List<RComboboxModel>();
                    foreach(JToken cToken in countryList)
                    {
                        // Every RComboboxModel built in this method stores the same code in both
                        // id and code, takes the display text from the matching name key, and
                        // starts with isShow set to true. A missing key gives null through the ?.
                        // operator instead of throwing.
                        var buffC = new RComboboxModel()
                        {
                            id = cToken["countryCode"]?.Value<string>(),
                            code = cToken["countryCode"]?.Value<string>(),
                            name = cToken["countryName"]?.Value<string>(),
                            isShow = true
                        };

                        // 州リスト取得
                        if(cToken["stateList"] != null)
                        {
                            // States are built with the same pattern as countries and hang under
                            // their country through childList.
                            var stateList = (JArray)cToken["stateList"];
                            var buffSList = new List<RComboboxModel>();
                            foreach (JToken sToken in stateList)
                            {
                                var buffS = new RComboboxModel()
                                {
                                    id = sToken["stateCode"]?.Value<string>(),
                                    code = sToken["stateCode"]?.Value<string>(),
                                    name = sToken["stateName"]?.Value<string>(),
                                    isShow = true
                                };

                                // 市町村リスト取得
                                if(sToken["cityList"] != null)
                                {
                                    // Cities form the third and deepest level of the country tree;
                                    // they have no children of their own.
                                    var cityList = (JArray)sToken["cityList"];
                                    var buffCiList = new List<RComboboxModel>();
                                    foreach (JToken ciToken in cityList)
                                    {
                                        var buffCi = new RComboboxModel()
                                        {
                                            id = ciToken["cityCode"]?.Value<string>(),
                                            code = ciToken["cityCode"]?.Value<string>(),
                                            name = ciToken["cityName"]?.Value<string>(),
                                            isShow = true
                                        };
                                        // Cities are added in JSON order, so the combobox order
                                        // follows the server's order.
                                        buffCiList.Add(buffCi);
                                    }
                                    // An empty cityList array leaves the state's childList
                                    // unassigned rather than setting it to an empty list, so
                                    // consumers have to handle a state with no cities in that
                                    // form.
                                    if (buffCiList.Count > 0)
                                    {
                                        buffS.childList = buffCiList;
                                    }
                                }
                                // The state is added even when it has no cities.
                                buffSList.Add(buffS);
                            }
                            // The same rule applies here: a country whose stateList is empty keeps
                            // childList unassigned.
                            if (buffSList.Count > 0)
                            {
                                buffC.childList = buffSList;
                            }
                        }
                        // Countries are always added, with or without states.
                        buffCList.Add(buffC);
                    }
                    // Unlike most lists below, countryList is assigned even when the JSON array is
                    // empty, giving an empty list rather than an untouched property.
                    reportChoiceData.countryList = buffCList;
                }

                // 機械付属装置リスト取得
                if (jsonObject["machineAttachmentList"] != null)
                {
                    // The flat lists from here on share one shape: a code key and a name key per
                    // element, mapped to id, code and name, with no children.
                    var machineAttachmentList = (JArray)jsonObject["machineAttachmentList"];
                    var buffAList = new List<RComboboxModel>();
                    foreach (JToken token in machineAttachmentList)
                    {
                        buffAList.Add(new RComboboxModel()
                        {
                            id = token["machineAttachmentCode"]?.Value<string>(),
                            code = token["machineAttachmentCode"]?.Value<string>(),
                            name = token["machineAttachmentName"]?.Value<string>(),
                            isShow = true
                        });
                    }
                    // An empty JSON array leaves the model property untouched, so an empty list
                    // and an absent list look the same to the caller.
                    if (buffAList.Count > 0)
                    {
                        reportChoiceData.machineAttachmentList = buffAList;
                    }
                }

                // 点検種別リスト取得
                if (jsonObject["checkTypeList"] != null)
                {
                    // Check types are keyed by a numeric inspectionId instead of a string code.
                    var checkTypeList = (JArray)jsonObject["checkTypeList"];
                    var buffCList = new List<RComboboxModel>();

                    foreach (JToken token in checkTypeList)
                    {
                        // inspectionId is read as an int and then turned into text, so 3 becomes
                        // "3". A value that cannot be converted to int throws and ends the whole
                        // parse as JSONInvalid.
                        var buff = new RComboboxModel()
                        {
                            id = token["inspectionId"] != null ? token["inspectionId"].Value<int>().ToString() : null,
                            code = token["inspectionId"] != null ? token["inspectionId"].Value<int>().ToString() : null,
                            name = token["inspectionName"] != null ? token["inspectionName"].Value<string>() : null,
                            isShow = true
                        };
                        buffCList.Add(buff);
                    }

                    // Assigned only when at least one check type was read.
                    if (buffCList.Count > 0)
                    {
                        reportChoiceData.checkTypeList = buffCList;
                    }
                }

                // 結果リスト取得
                if (jsonObject["resultList"] != null)
                {
                    // The resultList JSON key is read here, and the results go into resultList
                    // even though the local variable name says checkTypeList.
                    var checkTypeList = (JArray)jsonObject["resultList"];
                    var buffCList = new List<RComboboxModel>();

                    foreach (JToken token in checkTypeList)
                    {
                        // The != null ternaries here act like the ?. form used above: a missing
                        // key gives null instead of an exception.
                        var buff = new RComboboxModel()
                        {
                            id = token["resultCode"] != null ? token["resultCode"].Value<string>() : null,
                            code = token["resultCode"] != null ? token["resultCode"].Value<string>() : null,
                            name = token["resultName"] != null ? token["resultName"].Value<string>() : null,
                            isShow = true
                        };
                        buffCList.Add(buff);
                    }

                    if (buffCList.Count > 0)
                    {
                        reportChoiceData.resultList = buffCList;
                    }
                }

                // 点検結果リスト取得
                if (jsonObject["checkResultList"] != null)
                {
                    // This list comes from the checkResultList key. It is separate from the
                    // inspectionResultChoiceList read further down, which has the same heading
                    // comment but its own key and model property.
                    var checkResultList = (JArray)jsonObject["checkResultList"];
                    var buffCList = new List<RComboboxModel>();

                    foreach (JToken token in checkResultList)
                    {
                        var buff = new RComboboxModel()
                        {
                            id = token["checkResultCode"] != null ? token["checkResultCode"].Value<string>() : null,
                            code = token["checkResultCode"] != null ? token["checkResultCode"].Value<string>() : null,
                            name = token["checkResultName"] != null ? token["checkResultName"].Value<string>() : null,
                            isShow = true
                        };
                        buffCList.Add(buff);
                    }

                    if (buffCList.Count > 0)
                    {
                        // Only non-empty results replace the model property.
                        reportChoiceData.checkResultList = buffCList;
                    }
                }


                // 帳票タイプリスト取得
                if (jsonObject["reportTypeList"] != null)
                {
                    // Report types use the reportTypeCode and reportTypeName keys per element.
                    var reportTypeList = (JArray)jsonObject["reportTypeList"];
                    var buffRList = new List<RComboboxModel>();

                    foreach (JToken token in reportTypeList)    
                    {
                        var buff = new RComboboxModel()
                        {
                            id = token["reportTypeCode"] != null ? token["reportTypeCode"].Value<string>() : null,
                            code = token["reportTypeCode"] != null ? token["reportTypeCode"].Value<string>() : null,
                            name = token["reportTypeName"] != null ? token["reportTypeName"].Value<string>() : null,
                            isShow = true
                        };
                        buffRList.Add(buff);
                    }

                    if (buffRList.Count > 0)
                    {
                        // Set only when the server sent at least one report type.
                        reportChoiceData.reportTypeList = buffRList;
                    }
                }

                // 有償報告書タイプリスト取得
                if (jsonObject["paidTypeList"] != null)
                {
                    // The paid report type list reuses the reportTypeCode and reportTypeName
                    // element keys of reportTypeList, but it is read from paidTypeList and stored
                    // in paidTypeList.
                    var reportTypeList = (JArray)jsonObject["paidTypeList"];
                    var buffRList = new List<RComboboxModel>();

                    foreach (JToken token in reportTypeList)
                    {
                        var buff = new RComboboxModel()
                        {
                            id = token["reportTypeCode"] != null ? token["reportTypeCode"].Value<string>() : null,
                            code = token["reportTypeCode"] != null ? token["reportTypeCode"].Value<string>() : null,
                            name = token["reportTypeName"] != null ? token["reportTypeName"].Value<string>() : null,
                            isShow = true
                        };
                        buffRList.Add(buff);
                    }

                    if (buffRList.Count > 0)
                    {
                        // As with the other flat lists, an empty paidTypeList array leaves the
                        // model property unassigned.
                        reportChoiceData.paidTypeList = buffRList;
                    }
                }

                // 機械状態リスト取得
                if (jsonObject["machineStatusList"] != null)
                {
                    // Machine statuses follow the flat code and name pattern.
                    var machineStatusList = (JArray)jsonObject["machineStatusList"];
                    var buffMList = new List<RComboboxModel>();
                    foreach (JToken token in machineStatusList)
                    {
                        var buff = new RComboboxModel()
                        {
                            id = token["machineStatusCode"] != null ? token["machineStatusCode"].Value<string>() : null,
                            code = token["machineStatusCode"] != null ? token["machineStatusCode"].Value<string>() : null,
                            name = token["machineStatusName"] != null ? token["machineStatusName"].Value<string>() : null,
                            isShow = true
                        };
                        buffMList.Add(buff);
                    }

                    if (buffMList.Count > 0)
                    {
                        reportChoiceData.machineStatusList = buffMList;
                    }
                }


                // キャンペーンリスト取得
                if (jsonObject["campaignList"] != null)
                {
                    // Campaigns go into CampaignModel rather than RComboboxModel, keeping only
                    // campaignNo and exeReason. Neither field is duplicated into an id.
                    var campaignList = (JArray)jsonObject["campaignList"];
                    var buffCampaignList = new List<CampaignModel>();
                    foreach (JToken token in campaignList)
                    {
                        buffCampaignList.Add(new CampaignModel()
                        {
                            campaignNo = token["campaignNo"]?.Value<string>(),
                            exeReason = token["exeReason"]?.Value<string>(),
                        });
                    }
                    // An empty campaign array leaves campaignList unassigned.
                    if (buffCampaignList.Count > 0)
                    {
                        reportChoiceData.campaignList = buffCampaignList;
                    }
                }

                // 箇所部品状態リスト取得
                if (jsonObject["areaList"] != null)
                {
                    // areaList is the deepest tree in the response: area, then parts, then
                    // conditions, then numbers. Parts can also carry a separate crack list.
                    var areaList = (JArray)jsonObject["areaList"];
                    var buffAList = new List<RComboboxModel>();

                    foreach (JToken aToken in areaList)
                    {
                        // This block sets properties one by one instead of using an object
                        // initializer, but the values follow the same rules as the initializers
                        // elsewhere.
                        var buffA = new RComboboxModel();
                        buffA.id = aToken["areaCode"] != null ? aToken["areaCode"].Value<string>() : null;
                        buffA.code = aToken["areaCode"] != null ? aToken["areaCode"].Value<string>() : null;
                        buffA.name = aToken["areaName"] != null ? aToken["areaName"].Value<string>() : null;
                        buffA.isShow = true;

                        if (aToken["partsList"] != null)
                        {
                            // Parts go under their area through childList.
                            var pList = (JArray)aToken["partsList"];
                            var buffPList = new List<RComboboxModel>();

                            foreach (JToken pToken in pList)
                            {
                                var buffP = new RComboboxModel();
                                buffP.id = pToken["partsCode"] != null ? pToken["partsCode"].Value<string>() : null;
                                buffP.code = pToken["partsCode"] != null ? pToken["partsCode"].Value<string>() : null;
                                buffP.name = pToken["partsName"] != null ? pToken["partsName"].Value<string>() : null;
                                buffP.isShow = true;

                                // Conditions go under their part through childList.
                                if (pToken["conditionList"] != null)
                                {
                                    var cList = (JArray)pToken["conditionList"];
                                    var buffCList = new List<RComboboxModel>();

                                    foreach (JToken cToken in cList)
                                    {
                                        var buffC = new RComboboxModel();
                                        buffC.id = cToken["conditionCode"] != null ? cToken["conditionCode"].Value<string>() : null;
                                        buffC.code = cToken["conditionCode"] != null ? cToken["conditionCode"].Value<string>() : null;
                                        buffC.name = cToken["conditionName"] != null ? cToken["conditionName"].Value<string>() : null;
                                        buffC.isShow = true;

                                        // The numbers under a condition form the fourth level and
                                        // go into the condition's childList.
                                        if (cToken["tpNoList"] != null)
                                        {
                                            var tList = (JArray)cToken["tpNoList"];
                                            var buffTList = new List<RComboboxModel>();

                                            foreach (JToken tToken in tList)
                                            {
                                                // tpNoId is numeric like inspectionId: 12 becomes
                                                // "12", and a value that cannot be converted to int
                                                // aborts the whole parse.
                                                var buffT = new RComboboxModel() { 
                                                    id = tToken["tpNoId"] != null ? tToken["tpNoId"].Value<int>().ToString() : null,
                                                    code = tToken["tpNoId"] != null ? tToken["tpNoId"].Value<int>().ToString() : null,
                                                    name = tToken["tpNoName"] != null ? tToken["tpNoName"].Value<string>() : null,
                                                    isShow = true
                                                };
                                                buffTList.Add(buffT);
                                            }
                                            if (buffTList.Count > 0)
                                            {
                                                // A condition gets children only when tpNoList held
                                                // at least one entry.
                                                buffC.childList = buffTList;
                                            }
                                        }
                                        buffCList.Add(buffC);
                                    }
                                    if (buffCList.Count > 0)
                                    {
                                        // Same rule for parts: an empty conditionList leaves the
                                        // part's childList unassigned.
                                        buffP.childList = buffCList;
                                    }
                                }

                                // The crack list is a second, independent child collection of a
                                // part. It is stored in childList2 so it does not mix with the
                                // conditions in childList.
                                if (pToken["attachmentCrackList"] != null)
                                {
                                    var crackList = (JArray)pToken["attachmentCrackList"];
                                    var buffCrackList = new List<RComboboxModel>();
                                    // Each crack becomes a flat entry built from crackCode and
                                    // crackName.
                                    foreach (JToken token in crackList)
                                    {
                                        buffCrackList.Add(new RComboboxModel()
                                        {
                                            id = token["crackCode"] != null ? token["crackCode"].Value<string>() : null,
                                            code = token["crackCode"] != null ? token["crackCode"].Value<string>() : null,
                                            name = token["crackName"] != null ? token["crackName"].Value<string>() : null,
                                            isShow = true
                                        });
                                    }
                                    if (buffCrackList.Count > 0)
                                    {
                                        buffP.childList2 = buffCrackList;   // childList2をクラックに使用する
                                    }
                                }
                                // Parts are added whether or not they have conditions or cracks.
                                buffPList.Add(buffP);
                            }

                            if (buffPList.Count > 0)
                            {
                                // An area gets a parts list only when partsList held at least one
                                // part.
                                buffA.childList = buffPList;
                            }
                        }
                        // Areas are always added, even with no parts.
                        buffAList.Add(buffA);

                    }

                    // Like countryList, areaList is assigned even when the JSON array is empty.
                    reportChoiceData.areaList = buffAList;
                }

                // 対象保証リスト取得
                if (jsonObject["warrantyList"] != null)
                {
                    // Warranties go into WarrantyModel, which keeps typed numeric fields instead
                    // of combobox text.
                    var warrantyList = (JArray)jsonObject["warrantyList"];
                    var buffWList = new List<WarrantyModel>();
                    foreach (JToken token in warrantyList)
                    {
                        // warrantyId has no null check, so a warranty element without it throws
                        // and the whole response is rejected as JSONInvalid. The other fields are
                        // nullable: a missing hours key gives null, not 0, so callers can tell
                        // "not given" from zero.
                        buffWList.Add(new WarrantyModel()
                        {
                            warrantyId = token["warrantyId"].Value<int>(),
                            warrantyName = token["warrantyName"] != null ? token["warrantyName"].Value<string>() : null,
                            models = token["models"] != null ? token["models"].Value<string>() : null,
                            monthsElapsed = token["monthsElapsed"] != null ? token["monthsElapsed"].Value<int?>() : null,
                            hours = token["hours"] != null ? token["hours"].Value<double?>() : null,
                            regularlyInspectionTimes = token["regularlyInspectionTimes"] != null ? token["regularlyInspectionTimes"].Value<int?>() : null,
                        });
                    }
                    if (buffWList.Count > 0)
                    {
                        // An empty warranty array leaves warrantyList unassigned.
                        reportChoiceData.warrantyList = buffWList;
                    }
                }

                // アタッチメントリスト取得
                if (jsonObject["attachmentList"] != null)
                {
                    // Attachments follow the flat code and name pattern, built from attachmentCode
                    // and attachmentName.
                    var attachmentList = (JArray)jsonObject["attachmentList"];
                    var buffAList = new List<RComboboxModel>();
                    foreach (JToken token in attachmentList)
                    {
                        buffAList.Add(new RComboboxModel()
                        {
                            id = token["attachmentCode"] != null ? token["attachmentCode"].Value<string>() : null,
                            code = token["attachmentCode"] != null ? token["attachmentCode"].Value<string>() : null,
                            name = token["attachmentName"] != null ? token["attachmentName"].Value<string>() : null,
                            isShow = true
                        });
                    }
                    if (buffAList.Count > 0)
                    {
                        reportChoiceData.attachmentList = buffAList;
                    }
                }

                // 作業現場の状況リスト取得
                if (jsonObject["workSiteList"] != null)
                {
                    // Work-site conditions follow the same flat pattern, built from workSiteCode
                    // and workSiteName.
                    var workSiteList = (JArray)jsonObject["workSiteList"];
                    var buffWList = new List<RComboboxModel>();
                    foreach (JToken token in workSiteList)
                    {
                        buffWList.Add(new RComboboxModel()
                        {
                            id = token["workSiteCode"] != null ? token["workSiteCode"].Value<string>() : null,
                            code = token["workSiteCode"] != null ? token["workSiteCode"].Value<string>() : null,
                            name = token["workSiteName"] != null ? token["workSiteName"].Value<string>() : null,
                            isShow = true
                        });
                    }
                    if (buffWList.Count > 0)
                    {
                        reportChoiceData.workSiteList = buffWList;
                    }
                }

                // ATR受領方法リスト取得
                if (jsonObject["atrReceivedList"] != null)
                {
                    // Methods of receiving the ATR are built from atrReceivedCode and
                    // atrReceivedName.
                    var atrReceivedList = (JArray)jsonObject["atrReceivedList"];
                    var buffAList = new List<RComboboxModel>();
                    foreach (JToken token in atrReceivedList)
                    {
                        buffAList.Add(new RComboboxModel()
                        {
                            id = token["atrReceivedCode"] != null ? token["atrReceivedCode"].Value<string>() : null,
                            code = token["atrReceivedCode"] != null ? token["atrReceivedCode"].Value<string>() : null,
                            name = token["atrReceivedName"] != null ? token["atrReceivedName"].Value<string>() : null,
                            isShow = true
                        });
                    }
                    if (buffAList.Count > 0)
                    {
                        reportChoiceData.atrReceivedList = buffAList;
                    }
                }

                // 追加項目タイプリスト取得
                if (jsonObject["addItemTypeList"] != null)
                {
                    // Additional item types are built from addItemTypeCode and addItemTypeName.
                    var addItemTypeList = (JArray)jsonObject["addItemTypeList"];
                    var buffAList = new List<RComboboxModel>();
                    foreach (JToken token in addItemTypeList)
                    {
                        buffAList.Add(new RComboboxModel()
                        {
                            id = token["addItemTypeCode"] != null ? token["addItemTypeCode"].Value<string>() : null,
                            code = token["addItemTypeCode"] != null ? token["addItemTypeCode"].Value<string>() : null,
                            name = token["addItemTypeName"] != null ? token["addItemTypeName"].Value<string>() : null,
                            isShow = true
                        });
                    }
                    if (buffAList.Count > 0)
                    {
                        reportChoiceData.addItemTypeList = buffAList;
                    }
                }

                // 点検結果リスト取得
                if (jsonObject["inspectionResultChoiceList"] != null)
                {
                    // This list comes from the inspectionResultChoiceList key and is stored in
                    // inspectionResultChoiceList, separately from checkResultList.
                    var checkResultList = (JArray)jsonObject["inspectionResultChoiceList"];
                    var buffCList = new List<RComboboxModel>();

                    foreach (JToken token in checkResultList)
                    {
                        var buff = new RComboboxModel()
                        {
                            id = token["inspectionResultChoiceCode"] != null ? token["inspectionResultChoiceCode"].Value<string>() : null,
                            code = token["inspectionResultChoiceCode"] != null ? token["inspectionResultChoiceCode"].Value<string>() : null,
                            name = token["inspectionResultChoiceName"] != null ? token["inspectionResultChoiceName"].Value<string>() : null,
                            isShow = true
                        };
                        buffCList.Add(buff);
                    }

                    if (buffCList.Count > 0)
                    {
                        reportChoiceData.inspectionResultChoiceList = buffCList;
                    }
                }

                // 修理区分リスト取得
                if (jsonObject["repairTypeList"] != null)
                {
                    // The repair type list is the first of three lists that start with a blank
                    // placeholder entry whose id and code are "-1" and whose name is empty. That
                    // entry is always at index 0.
                    var repairTypeList = (JArray)jsonObject["repairTypeList"];
                    var buffRList = new List<RComboboxModel>();

                    // 未選択用の空データを一件追加
                    buffRList.Add(new RComboboxModel()
                    {
                        id = "-1",
                        code = "-1",
                        name = "",
                        isShow = true
                    });

                    // Server entries follow the placeholder, so a JSON array of two repair types
                    // yields three entries, with the blank one first.
                    foreach (JToken token in repairTypeList)
                    {
                        var buff = new RComboboxModel()
                        {
                            id = token["repairTypeCode"] != null ? token["repairTypeCode"].Value<string>() : null,
                            code = token["repairTypeCode"] != null ? token["repairTypeCode"].Value<string>() : null,
                            name = token["repairTypeName"] != null ? token["repairTypeName"].Value<string>() : null,
                            isShow = true
                        };
                        buffRList.Add(buff);
                    }

                    // Because of the placeholder, Count is at least 1 here. The list is therefore
                    // always assigned when the key is present, even for an empty JSON array, which
                    // yields just the blank entry.
                    if (buffRList.Count > 0)
                    {
                        reportChoiceData.repairTypeList = buffRList;
                    }
                }

                // 点検項目リスト取得
                if (jsonObject["inspectionItemList"] != null)
                {
                    // Inspection items also get the "-1" blank entry at index 0, followed by the
                    // server items built from inspectionItemCode and inspectionItemName.
                    var repairTypeList = (JArray)jsonObject["inspectionItemList"];
                    var buffRList = new List<RComboboxModel>();

                    // 未選択用の空データを一件追加
                    buffRList.Add(new RComboboxModel()
                    {
                        id = "-1",
                        code = "-1",
                        name = "",
                        isShow = true
                    });

                    foreach (JToken token in repairTypeList)
                    {
                        var buff = new RComboboxModel()
                        {
                            id = token["inspectionItemCode"] != null ? token["inspectionItemCode"].Value<string>() : null,
                            code = token["inspectionItemCode"] != null ? token["inspectionItemCode"].Value<string>() : null,
                            name = token["inspectionItemName"] != null ? token["inspectionItemName"].Value<string>() : null,
                            isShow = true
                        };
                        buffRList.Add(buff);
                    }

                    // This check is always true because of the placeholder, so inspectionItemList
                    // is set whenever the key exists.
                    if (buffRList.Count > 0)
                    {
                        reportChoiceData.inspectionItemList = buffRList;
                    }
                }

                // お渡し方法リスト取得
                if (jsonObject["deliveryTypeList"] != null)
                {
                    // Delivery types use the same placeholder rule: one blank "-1" entry first,
                    // then each deliveryTypeCode and deliveryTypeName pair.
                    var repairTypeList = (JArray)jsonObject["deliveryTypeList"];
                    var buffRList = new List<RComboboxModel>();

                    // 未選択用の空データを一件追加
                    buffRList.Add(new RComboboxModel()
                    {
                        id = "-1",
                        code = "-1",
                        name = "",
                        isShow = true
                    });

                    foreach (JToken token in repairTypeList)
                    {
                        var buff = new RComboboxModel()
                        {
                            id = token["deliveryTypeCode"] != null ? token["deliveryTypeCode"].Value<string>() : null,
                            code = token["deliveryTypeCode"] != null ? token["deliveryTypeCode"].Value<string>() : null,
                            name = token["deliveryTypeName"] != null ? token["deliveryTypeName"].Value<string>() : null,
                            isShow = true
                        };
                        buffRList.Add(buff);
                    }

                    if (buffRList.Count > 0)
                    {
                        // Like the two lists above, deliveryTypeList is set whenever the key
                        // exists, holding at least the blank entry.
                        reportChoiceData.deliveryTypeList = buffRList;
                    }
                }


                // Reached only when the status was OK and every list present in the JSON parsed
                // without an exception.
                return reportChoiceData;

            }
            catch(Exception e)
            {
                // Every exception is reported as JSONInvalid, whatever it really was: bad JSON
                // text, a missing statusCode, an element of the wrong type, or a number that
                // cannot be converted.
                LastErrorCode = ErrorCode.JSONInvalid;
                // The exception message and the exception itself are logged before null is
                // returned.
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Builds the request parameters as strings. Booleans become "1" or "0", and the numbers
        /// use their ToString text, so machineId 1024 becomes "1024".
        /// </summary>
        public Dictionary<string, string> BuildParameters(    // パラメータを作成する
            string sw2UserId,
            string reportType,
            bool campaignFlg,
            long machineId,
            bool reportEditFlg,
            int deviceLanguage,
            string sw2Token
        )
        {
            // These six keys are always present. A null sw2UserId, reportType or sw2Token is
            // stored as a null value under its key.
            Dictionary<string, string> ret = new Dictionary<string, string> {
                { "sw2UserId", sw2UserId },
                { "reportType", reportType },
                { "machineId", machineId.ToString() },
                { "reportEditFlg", reportEditFlg ? "1" : "0" },
                { "deviceLanguage", deviceLanguage.ToString() },
                { "sw2Token", sw2Token },

            };

            // キャンペーン報告書時のみ設定する項目
            if (campaignFlg)
            {
                // campaignFlg is only ever sent as "1". When the flag is false the key is left out
                // instead of being sent as "0".
                ret.Add("campaignFlg", "1");
            }

            // A new dictionary is returned on each call, ready to pass to GetResult.
            return ret;
        }

        /// <summary>
        /// Sends the request to the reportChoiceList endpoint. The callback and the parameters,
        /// usually the ones from BuildParameters, are handed straight to the inherited Execuse.
        /// </summary>
        public void GetResult( ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // Path has to be set before Execuse runs, because it is an inherited member that
            // Execuse is given no other way to learn.
            Path = CON_PATH;
            // The parameters, the callback and the flag true go unchanged to ServiceBase.Execuse.
            Execuse(parameters, callback, true);
        }
    }
}
