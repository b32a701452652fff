/*
 * Turns the JSON body of the SW2 report-detail API into a Sw2ReportDetailModel and builds the
 * request parameters for that call. A caller builds the dictionary with BuildParameters and passes
 * it to GetResult, which points the shared Path at the report-detail endpoint and hands the
 * request and callback to the base Execuse. OnParse is the base-class hook that converts the
 * response text. It stops at any non-OK statusCode. Otherwise it copies each optional key into the
 * model, building a model list for each nested array. The reportType request parameter decides
 * whether each inspection result is kept as text or turned into a bool. Any failure yields null,
 * with LastErrorCode telling why.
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
    /// Service get SW2 report detail
    /// </summary>
    public class ReportDetailService : ServiceBase
    {
        /// <summary>
        /// Endpoint name that GetResult writes into the inherited Path before every request, so
        /// each call made through this service goes to this same path.
        /// </summary>
        private const string CON_PATH = "reportDetail";

        /// <summary>
        /// Convert json string to model object
        /// </summary>
        /// <param name="jsonString">json string</param>
        /// <returns>model object</returns>
        public override object OnParse(string jsonString)
        {
            // The try covers the whole parse, so any exception ends in the catch below. That
            // includes malformed JSON, a cast that cannot convert, a date in the wrong format or a
            // missing lookup. The caller then gets null rather than a half-filled model.
            try
            {
                // JObject.Parse throws for text that is not a JSON object, such as a bare array or
                // an empty string. That path reports JSONInvalid rather than a server status.
                var obj = JObject.Parse(jsonString);

                // statusCode has to be present and convertible to int. If the key is missing, the
                // Value<int>() call throws, so the result is JSONInvalid, not a server error code.
                var statusCode = obj["statusCode"].Value<int>();
                // Any status other than OK stops here, before a single field is read. The raw
                // number is cast straight to ErrorCode, and C# allows that cast even for numbers
                // the enum does not name, so an unknown status still reaches LastErrorCode
                // unchanged.
                if (statusCode != (int)ErrorCode.OK)
                {
                    //エラーがあれば、ここで処理を終了
                    LastErrorCode = (ErrorCode)statusCode;
                    // Null plus a non-OK LastErrorCode is how the caller tells a server-side
                    // refusal from a parse failure, which also returns null but with JSONInvalid.
                    return null;
                }

                // Reads reportType from the inherited parameters member, the key that
                // BuildParameters adds. It is read before any field, so if this lookup throws, the
                // catch reports JSONInvalid even for a well-formed body. The value is only used
                // later, when an inspection result is found.
                var reportTypeParam = parameters["reportType"];

                // The model starts from its own defaults. Every key absent from the JSON leaves
                // its field as constructed, so callers cannot tell "not sent" from a default
                // value.
                var detailModel = new Sw2ReportDetailModel();
                // Each `!= null` check below only tests that the key exists. A key present with
                // JSON null still passes, and the (string) cast then yields null, so the field is
                // set to null rather than skipped.
                if (obj["scmMachineNumber"] != null)
                {
                    detailModel.scmMachineNumber = (string) obj["scmMachineNumber"];
                }

                if (obj["pinMachineNumber"] != null)
                {
                    detailModel.pinMachineNumber = (string) obj["pinMachineNumber"];
                }

                if (obj["defCd"] != null)
                {
                    detailModel.defCd = (string)obj["defCd"];
                }

                //get Hours
                if (obj["hours"] != null)
                {
                    // The (double) cast takes both integer and fractional JSON numbers. For
                    // example, 8 becomes 8.0 and 7.5 stays 7.5; a non-numeric value throws and
                    // aborts the whole parse.
                    var data = (double) obj["hours"];
                    detailModel.hours = data;
                }

                //get Add Entry
                if (obj["addEntry"] != null)
                {
                    // Only the exact text "1" gives true. "0", "", "true" or " 1" all give false,
                    // and JSON null also gives false because a null string does not equal "1".
                    detailModel.addEntry = ((string)obj["addEntry"]) == "1";
                }

                //get Sales Company Flag
                if (obj["salesCompanyFlg"] != null)
                {
                    // Convert.ToInt32 must succeed, and the flag is true only for exactly 1. For
                    // example, 1 gives true, while 0 or 2 give false; a value that cannot convert
                    // throws into the catch.
                    var salesCompanyFlg =
                        Convert.ToInt32(obj["salesCompanyFlg"]);
                    // This flag has to be set before inspectionParentList is read further down,
                    // because the inspection-result branch tests it. If the key is absent, that
                    // branch sees the model's starting value.
                    detailModel.salesCompanyFlg = salesCompanyFlg == 1;
                }

                //get Cyvobex Link Flag
                if (obj["cyvobexLinkFlg"] != null)
                {
                    var cyvobexLinkFlg = Convert.ToInt32(obj["cyvobexLinkFlg"]);
                    detailModel.cyvobexLinkFlg = cyvobexLinkFlg == 1;
                }

                if (obj["execDate"] != null)
                {
                    // ParseExact with the invariant culture needs the text to match
                    // SW2_DATETIME_SECOND_FORMAT exactly. Any mismatch, or a JSON null that
                    // becomes a null string, throws and makes the whole response null. Every date
                    // below follows the same rule.
                    var date = DateTime.ParseExact((string) obj["execDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.execDate = date;
                }

                if (obj["deliveryDate"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["deliveryDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.deliveryDate = date;
                }

                if (obj["claimsDate"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["claimsDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.claimsDate = date;
                }

                if (obj["atrIssueDate"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["atrIssueDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.atrIssueDate = date;
                }

                if (obj["machineArrivalDate"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["machineArrivalDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.machineArrivalDate = date;
                }

                if (obj["warrantyType"] != null)
                {
                    // A direct (int) cast, unlike the Convert.ToInt32 used for flags. A JSON null
                    // or text that is not a number throws and aborts the parse.
                    detailModel.warrantyType = (int) obj["warrantyType"];
                }

                if (obj["acceptInspectionDate"] != null)
                {
                    // Same exact-format rule as the other dates: a partial date or a different
                    // separator makes the whole parse fail, not just this field.
                    var date = DateTime.ParseExact((string) obj["acceptInspectionDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.acceptInspectionDate = date;
                }

                if (obj["locCountryCode"] != null)
                {
                    // Text codes are copied as given, with no check against any list of valid
                    // codes. An empty string stays empty rather than becoming null.
                    var data = (string) obj["locCountryCode"];
                    detailModel.locCountryCode = data;
                }

                if (obj["locStateCode"] != null)
                {
                    var data = (string) obj["locStateCode"];
                    detailModel.locStateCode = data;
                }

                if (obj["locCity"] != null)
                {
                    var data = (string) obj["locCity"];
                    detailModel.locCity = data;
                }

                if (obj["machineAttachment"] != null)
                {
                    // Each "Copy" key below is read independently of its partner. Either one may
                    // be set without the other.
                    detailModel.machineAttachment = (string) obj["machineAttachment"];
                }

                if (obj["machineAttachmentCopy"] != null)
                {
                    detailModel.machineAttachmentCopy = (string) obj["machineAttachmentCopy"];
                }

                if (obj["attachmentComment"] != null)
                {
                    detailModel.attachmentComment = (string) obj["attachmentComment"];
                }

                if (obj["attachmentCommentCopy"] != null)
                {
                    detailModel.attachmentCommentCopy = (string) obj["attachmentCommentCopy"];
                }

                if (obj["laborSiteIndustry"] != null)
                {
                    detailModel.laborSiteIndustry = (string) obj["laborSiteIndustry"];
                }

                if (obj["laborSiteIndustryCopy"] != null)
                {
                    detailModel.laborSiteIndustryCopy = (string) obj["laborSiteIndustryCopy"];
                }

                if (obj["laborPlaceComment"] != null)
                {
                    detailModel.laborPlaceComment = (string) obj["laborPlaceComment"];
                }

                if (obj["laborPlaceCommentCopy"] != null)
                {
                    detailModel.laborPlaceCommentCopy = (string) obj["laborPlaceCommentCopy"];
                }

                if (obj["customerCode"] != null)
                {
                    var data = (string) obj["customerCode"];
                    detailModel.customerCode = data;
                }

                if (obj["customerName"] != null)
                {
                    detailModel.customerName = (string) obj["customerName"];
                }

                if (obj["lastUpdateDate"] != null)
                {
                    // This date alone uses SW2_DATETIME_SECOND_FORMAT_FFFFFF, not the format used
                    // for every other date. A lastUpdateDate sent in the common format, or the
                    // reverse, throws and voids the result.
                    var date = DateTime.ParseExact((string) obj["lastUpdateDate"], SW2_DATETIME_SECOND_FORMAT_FFFFFF,
                        CultureInfo.InvariantCulture);
                    detailModel.lastUpdateDate = date;
                }


                // The (JArray) cast throws if actionList is anything but an array. Each element
                // becomes exactly one ActionModel, in the same order, and an empty array produces
                // an empty list rather than leaving the field unset.
                if (obj["actionList"] != null)
                {
                    var arrActionModels = (JArray) obj["actionList"];

                    var actionModels = new List<ActionModel>();
                    foreach (var item in arrActionModels)
                    {
                        var actionModel = new ActionModel();

                        // Per-entry keys follow the same presence-only rule as the top level. An
                        // element missing actionExecDate keeps the ActionModel default, while a
                        // badly formatted one aborts the whole parse.
                        if (item["actionExecDate"] != null)
                        {
                            var date = DateTime.ParseExact((string) item["actionExecDate"], SW2_DATETIME_SECOND_FORMAT,
                                CultureInfo.InvariantCulture);
                            actionModel.actionExecDate = date;
                        }

                        if (item["actionOrgName"] != null)
                        {
                            actionModel.actionOrgName = (string) item["actionOrgName"];
                        }

                        if (item["actionUserName"] != null)
                        {
                            actionModel.actionUserName = (string) item["actionUserName"];
                        }

                        if (item["actionStatus"] != null)
                        {
                            actionModel.actionStatus = (string) item["actionStatus"];
                        }

                        if (item["note"] != null)
                        {
                            actionModel.note = (string) item["note"];
                        }

                        // The entry is added even when it has none of the known keys, so the list
                        // count always equals the JSON array length.
                        actionModels.Add(actionModel);
                    }

                    detailModel.actionList = actionModels;
                }

                if (obj["answer"] != null)
                {
                    detailModel.answer = (string) obj["answer"];
                }


                if (obj["inspectionTypeId"] != null)
                {
                    // Convert.ToInt32 here, so a numeric string such as "3" becomes 3 instead of
                    // throwing as a direct cast might.
                    var data = Convert.ToInt32(obj["inspectionTypeId"]);
                    detailModel.inspectionTypeId = data;
                }


                if (obj["result"] != null)
                {
                    detailModel.result = (string) obj["result"];
                }

                // Builds a two-level structure: each parent element gives one
                // InspectionParentModel, and its inspectionResultList array gives that parent's
                // InspectionResultModel list.
                if (obj["inspectionParentList"] != null)
                {
                    var arrInspectionParentModels = (JArray) obj["inspectionParentList"];

                    var inspectionParentModels = new List<InspectionParentModel>();
                    foreach (var inspectionParentModelItem in arrInspectionParentModels)
                    {
                        var inspectionParentModel = new InspectionParentModel();

                        if (inspectionParentModelItem["inspectionParent"] != null)
                        {
                            inspectionParentModel.inspectionParent = (string) inspectionParentModelItem["inspectionParent"];
                        }

                        if (inspectionParentModelItem["inspectionResultList"] != null)
                        {
                            // This (JArray) cast throws if a parent's inspectionResultList is not
                            // an array, which discards the whole response, not just this parent.
                            var arrInspectionItems = (JArray) inspectionParentModelItem["inspectionResultList"];
                            var inspectionResultModels = new List<InspectionResultModel>();

                            foreach (var inspectionResultItem in arrInspectionItems)
                            {
                                var inspectionResultModel = new InspectionResultModel();

                                if (inspectionResultItem["inspectionItemId"] != null)
                                {
                                    // The direct (int) cast means a JSON null or non-numeric text
                                    // in any single result aborts the whole parse.
                                    inspectionResultModel.inspectionItemId = (int) inspectionResultItem["inspectionItemId"];
                                }

                                if (inspectionResultItem["inspectionName"] != null)
                                {
                                    inspectionResultModel.inspectionName = (string) inspectionResultItem["inspectionName"];
                                }

                                // The type of inspectionResult depends on the request's reportType
                                // and the parsed salesCompanyFlg. With salesCompanyFlg true and
                                // reportType "050", the text is kept. With salesCompanyFlg true
                                // and "010", it becomes a bool. With salesCompanyFlg false, "010"
                                // through "050" keep text, and any other type, such as "060",
                                // becomes a bool. The match is exact, so "50" counts as none of
                                // these.
                                if (inspectionResultItem["inspectionResult"] != null)
                                {
                                    //get result from string when
                                    // sales company:yes and report type = 050 or
                                    // sales company:no and report type is in (010,020,030,040,050)
                                    if ((detailModel.salesCompanyFlg && reportTypeParam.Equals("050"))
                                        || (!detailModel.salesCompanyFlg && (reportTypeParam.Equals("010")
                                                                             || reportTypeParam.Equals("020")
                                                                             || reportTypeParam.Equals("030")
                                                                             || reportTypeParam.Equals("040")
                                                                             || reportTypeParam.Equals("050"))))
                                    {
                                        // Kept as the raw string, so the field holds a string in
                                        // these report types and a bool in all others. Code
                                        // reading it has to check which type it got.
                                        inspectionResultModel.inspectionResult =
                                            (string) inspectionResultItem["inspectionResult"];
                                    }
                                    else
                                    {
                                        // Integer form: 1 gives true, and 0 or any other integer
                                        // gives false. A non-numeric value throws here, which is
                                        // why text results must go through the branch above.
                                        inspectionResultModel.inspectionResult =
                                            (int) inspectionResultItem["inspectionResult"] == 1;
                                    }
                                }

                                inspectionResultModels.Add(inspectionResultModel);
                            }

                            // Only a non-empty result list is stored. An empty
                            // inspectionResultList array leaves the parent's field at its starting
                            // value, unlike every other list in this method, which is assigned
                            // even when empty.
                            if (inspectionResultModels.Count > 0)
                            {
                                inspectionParentModel.inspectionResultList = inspectionResultModels;
                            }
                        }

                        // The parent is added whether or not it had results, so parents with no
                        // inspection items still appear in order.
                        inspectionParentModels.Add(inspectionParentModel);
                    }

                    detailModel.inspectionParentList = inspectionParentModels;
                }


                if (obj["defectsProblemsDetails"] != null)
                {
                    detailModel.defectsProblemsDetails = (string) obj["defectsProblemsDetails"];
                }

                if (obj["defectsProblemsDetailsCmid"] != null)
                {
                    // The (int?) cast turns a JSON null into null instead of throwing, so these
                    // Cmid fields can hold "no value". The plain (int) casts used elsewhere cannot
                    // do that. The same applies to every Cmid key below.
                    detailModel.defectsProblemsDetailsCmid = (int?) obj["defectsProblemsDetailsCmid"];
                }

                if (obj["inspectionComment"] != null)
                {
                    detailModel.inspectionComment = (string) obj["inspectionComment"];
                }

                if (obj["inspectionCommentCmid"] != null)
                {
                    detailModel.inspectionCommentCmid = (int?) obj["inspectionCommentCmid"];
                }

                if (obj["technicalType"] != null)
                {
                    detailModel.technicalType = (string) obj["technicalType"];
                }

                if (obj["deliveryType"] != null)
                {
                    detailModel.deliveryType = (string) obj["deliveryType"];
                }

                if (obj["campaignNo"] != null)
                {
                    var data = (string) obj["campaignNo"];
                    detailModel.campaignNo = data;
                }

                if (obj["exeReason"] != null)
                {
                    var data = (string) obj["exeReason"];
                    detailModel.exeReason = data;
                }

                // Same exact-format date rule. A failure date in another layout voids the entire
                // model, including fields already filled.
                if (obj["failureOccurDate"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["failureOccurDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.failureOccurDate = date;
                }

                if (obj["dealerClaimNo"] != null)
                {
                    var data = (string) obj["dealerClaimNo"];
                    detailModel.dealerClaimNo = data;
                }

                if (obj["repairDate"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["repairDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.repairDate = date;
                }

                if (obj["repairDateRequiredFlg"] != null)
                {
                    // The required flag is true only when the value converts to exactly 1. It is
                    // stored separately from repairDate and is not checked against whether
                    // repairDate was sent.
                    var repairDateRequiredFlg = Convert.ToInt32(obj["repairDateRequiredFlg"]);
                    detailModel.repairDateRequiredFlg = repairDateRequiredFlg == 1;
                }

                if (obj["primePartsNumber"] != null)
                {
                    var data = (string) obj["primePartsNumber"];
                    detailModel.primePartsNumber = data;
                }

                if (obj["primePartsName"] != null)
                {
                    var data = (string) obj["primePartsName"];
                    detailModel.primePartsName = data;
                }

                if (obj["matterName"] != null)
                {
                    var data = (string) obj["matterName"];
                    detailModel.matterName = data;
                }

                if (obj["matterNameCmid"] != null)
                {
                    detailModel.matterNameCmid = (int?) obj["matterNameCmid"];
                }

                if (obj["failureContents"] != null)
                {
                    var data = (string) obj["failureContents"];
                    detailModel.failureContents = data;
                }

                if (obj["failureContentsCmid"] != null)
                {
                    detailModel.failureContentsCmid = (int?) obj["failureContentsCmid"];
                }

                if (obj["repairContests"] != null)
                {
                    var data = (string) obj["repairContests"];
                    detailModel.repairContests = data;
                }

                if (obj["repairContestsCmid"] != null)
                {
                    detailModel.repairContestsCmid = (int?) obj["repairContestsCmid"];
                }

                if (obj["addComment"] != null)
                {
                    var data = (string) obj["addComment"];
                    detailModel.addComment = data;
                }

                if (obj["other"] != null)
                {
                    var data = (string) obj["other"];
                    detailModel.other = data;
                }

                if (obj["mustAnswer"] != null)
                {
                    // String compare like addEntry: only "1" gives true, and anything else,
                    // including null, gives false.
                    detailModel.mustAnswer = ((string)obj["mustAnswer"]) == "1";
                }

                if (obj["repairType"] != null)
                {
                    var data = (string) obj["repairType"];
                    detailModel.repairType = data;
                }

                if (obj["contactDate"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["contactDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.contactDate = date;
                }

                if (obj["siteArrivalTime"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["siteArrivalTime"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.siteArrivalTime = date;
                }

                if (obj["partsArrangeWithOrWithout"] != null)
                {
                    var data = (string) obj["partsArrangeWithOrWithout"];
                    detailModel.partsArrangeWithOrWithout = data;
                }

                if (obj["partsExchange"] != null)
                {
                    detailModel.partsExchange = (string) obj["partsExchange"];
                }

                if (obj["machineState"] != null)
                {
                    var data = (string) obj["machineState"];
                    detailModel.machineState = data;
                }

                // Each partsInfoList element becomes one PartsInfoModel, in array order, even if
                // it carries none of the keys. A non-array value throws.
                if (obj["partsInfoList"] != null)
                {
                    var arrPartsInfoModels = (JArray)obj["partsInfoList"];

                    var partsInfoModels = new List<PartsInfoModel>();
                    foreach (var itemPartsInfoModel in arrPartsInfoModels)
                    {
                        var partsInfoModel = new PartsInfoModel();

                        if (itemPartsInfoModel["partsInfoLineNo"] != null)
                        {
                            partsInfoModel.partsInfoLineNo = (int)itemPartsInfoModel["partsInfoLineNo"];
                        }

                        if (itemPartsInfoModel["partsNumber"] != null)
                        {
                            partsInfoModel.partsNumber = (string)itemPartsInfoModel["partsNumber"];
                        }

                        if (itemPartsInfoModel["acceptNo"] != null)
                        {
                            partsInfoModel.acceptNo = (string)itemPartsInfoModel["acceptNo"];
                        }

                        if (itemPartsInfoModel["pnavOrderNo"] != null)
                        {
                            partsInfoModel.pnavOrderNo = (string)itemPartsInfoModel["pnavOrderNo"];
                        }

                        if (itemPartsInfoModel["listPrice"] != null)
                        {
                            // listPrice is cast straight to int, so a fractional JSON number is
                            // converted rather than rejected, while text that is not a number
                            // throws.
                            partsInfoModel.listPrice = (int)itemPartsInfoModel["listPrice"];
                        }

                        if (itemPartsInfoModel["shipmentDate"] != null)
                        {
                            var date = DateTime.ParseExact((string)itemPartsInfoModel["shipmentDate"], SW2_DATETIME_SECOND_FORMAT, CultureInfo.InvariantCulture);
                            partsInfoModel.shipmentDate = date;
                        }

                        if (itemPartsInfoModel["majorPartsFlg"] != null)
                        {
                            // This flag uses a string compare, so only the text "1" gives true.
                            // That differs from the Convert.ToInt32 flags elsewhere in this
                            // method.
                            partsInfoModel.majorPartsFlg = (string)itemPartsInfoModel["majorPartsFlg"] == "1";
                        }

                        if (itemPartsInfoModel["entryQty"] != null)
                        {
                            // entryQty needs a value that converts to int; JSON null or a
                            // non-numeric string aborts the parse.
                            partsInfoModel.entryQty = (int)itemPartsInfoModel["entryQty"];
                        }

                        if (itemPartsInfoModel["failureProductSerialNo"] != null)
                        {
                            partsInfoModel.failureProductSerialNo = (string)itemPartsInfoModel["failureProductSerialNo"];
                        }

                        if (itemPartsInfoModel["partsName"] != null)
                        {
                            partsInfoModel.partsName = (string)itemPartsInfoModel["partsName"];
                        }

                        if (itemPartsInfoModel["orderDate"] != null)
                        {
                            var date = DateTime.ParseExact((string)itemPartsInfoModel["orderDate"], SW2_DATETIME_SECOND_FORMAT, CultureInfo.InvariantCulture);
                            partsInfoModel.orderDate = date;
                        }

                        if (itemPartsInfoModel["brandNewSerialNo"] != null)
                        {
                            partsInfoModel.brandNewSerialNo = (string)itemPartsInfoModel["brandNewSerialNo"];
                        }

                        if (itemPartsInfoModel["arrivalDate"] != null)
                        {
                            var date = DateTime.ParseExact((string)itemPartsInfoModel["arrivalDate"], SW2_DATETIME_SECOND_FORMAT, CultureInfo.InvariantCulture);
                            partsInfoModel.arrivalDate = date;
                        }

                        if (itemPartsInfoModel["inspectionItem"] != null)
                        {
                            partsInfoModel.inspectionItem = (string)itemPartsInfoModel["inspectionItem"];
                        }

                        partsInfoModels.Add(partsInfoModel);
                    }

                    detailModel.partsInfoList = partsInfoModels;
                }

                // Three numbered groups (1, 2, 3) of tpnoId, areacode, partsCode, conditionCode
                // and attachmentCrackPlace are each read on their own. A later group may be filled
                // while an earlier one is absent.
                if (obj["tpnoId1"] != null)
                {
                    var data = (string) obj["tpnoId1"];
                    detailModel.tpnoId1 = data;
                }

                if (obj["areacode1"] != null)
                {
                    var data = (string) obj["areacode1"];
                    detailModel.areacode1 = data;
                }

                if (obj["partsCode1"] != null)
                {
                    var data = (string) obj["partsCode1"];
                    detailModel.partsCode1 = data;
                }

                if (obj["conditionCode1"] != null)
                {
                    var data = (string) obj["conditionCode1"];
                    detailModel.conditionCode1 = data;
                }

                if (obj["attachmentCrackPlace1"] != null)
                {
                    var data = (string) obj["attachmentCrackPlace1"];
                    detailModel.attachmentCrackPlace1 = data;
                }

                if (obj["tpnoId2"] != null)
                {
                    var data = (string) obj["tpnoId2"];
                    detailModel.tpnoId2 = data;
                }

                if (obj["areacode2"] != null)
                {
                    var data = (string) obj["areacode2"];
                    detailModel.areacode2 = data;
                }

                if (obj["partsCode2"] != null)
                {
                    var data = (string) obj["partsCode2"];
                    detailModel.partsCode2 = data;
                }

                if (obj["conditionCode2"] != null)
                {
                    var data = (string) obj["conditionCode2"];
                    detailModel.conditionCode2 = data;
                }

                if (obj["attachmentCrackPlace2"] != null)
                {
                    var data = (string) obj["attachmentCrackPlace2"];
                    detailModel.attachmentCrackPlace2 = data;
                }

                if (obj["tpnoId3"] != null)
                {
                    var data = (string) obj["tpnoId3"];
                    detailModel.tpnoId3 = data;
                }

                if (obj["areacode3"] != null)
                {
                    var data = (string) obj["areacode3"];
                    detailModel.areacode3 = data;
                }

                if (obj["partsCode3"] != null)
                {
                    var data = (string) obj["partsCode3"];
                    detailModel.partsCode3 = data;
                }

                if (obj["conditionCode3"] != null)
                {
                    var data = (string) obj["conditionCode3"];
                    detailModel.conditionCode3 = data;
                }

                if (obj["attachmentCrackPlace3"] != null)
                {
                    var data = (string) obj["attachmentCrackPlace3"];
                    detailModel.attachmentCrackPlace3 = data;
                }

                if (obj["returnDestinationCode"] != null)
                {
                    var data = (string) obj["returnDestinationCode"];
                    detailModel.returnDestinationCode = data;
                }

                if (obj["returnDueDate"] != null)
                {
                    // The return due date uses the common seconds format, like every date except
                    // lastUpdateDate.
                    var date = DateTime.ParseExact((string) obj["returnDueDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.returnDueDate = date;
                }

                if (obj["returnMethod"] != null)
                {
                    detailModel.returnMethod = (string) obj["returnMethod"];
                }

                if (obj["salesFactoryCode"] != null)
                {
                    detailModel.salesFactoryCode = (string) obj["salesFactoryCode"];
                }

                if (obj["salesName"] != null)
                {
                    var data = (string) obj["salesName"];
                    detailModel.salesName = data;
                }

                if (obj["dealerName"] != null)
                {
                    var data = (string) obj["dealerName"];
                    detailModel.dealerName = data;
                }

                if (obj["dealerReportMust"] != null)
                {
                    // Same "exactly 1" conversion as the other integer flags.
                    var dealerReportMust = Convert.ToInt32(obj["dealerReportMust"]);
                    detailModel.dealerReportMust = dealerReportMust == 1;
                }

                if (obj["notes"] != null)
                {
                    detailModel.notes = (string) obj["notes"];
                }

                if (obj["notesScm"] != null)
                {
                    detailModel.notesScm = (string) obj["notesScm"];
                }

                if (obj["partsList"] != null)
                {
                    // Each partsList element becomes one PartsModel, in order. A non-array value
                    // throws, and an empty array stores an empty list.
                    var arrPartsModels = (JArray)obj["partsList"];

                    var partsModels = new List<PartsModel>();
                    foreach (var itemPartsModel in arrPartsModels)
                    {
                        var partsModel = new PartsModel();

                        if (itemPartsModel["partsLineNumber"] != null)
                        {
                            // A direct (int) cast, so a missing or null line number in one element
                            // behaves differently: missing keeps the default, while null throws.
                            partsModel.partsLineNumber = (int)itemPartsModel["partsLineNumber"];
                        }

                        if (itemPartsModel["partsNumber"] != null)
                        {
                            partsModel.partsNumber = (string)itemPartsModel["partsNumber"];
                        }

                        if (itemPartsModel["serialNo"] != null)
                        {
                            partsModel.serialNo = (string)itemPartsModel["serialNo"];
                        }

                        if (itemPartsModel["partsName"] != null)
                        {
                            partsModel.partsName = (string)itemPartsModel["partsName"];
                        }

                        if (itemPartsModel["partsQuantity"] != null)
                        {
                            partsModel.partsQuantity = (int)itemPartsModel["partsQuantity"];
                        }

                        if (itemPartsModel["shipmentAlready"] != null)
                        {
                            // Only shipmentAlready becomes a bool, by comparing with "1".
                            // dealerReceived and receivedAlready below keep the raw string the
                            // server sent.
                            partsModel.shipmentAlready = (string)itemPartsModel["shipmentAlready"] == "1";
                        }

                        if (itemPartsModel["dealerReceived"] != null)
                        {
                            partsModel.dealerReceived = (string)itemPartsModel["dealerReceived"];
                        }

                        if (itemPartsModel["receivedAlready"] != null)
                        {
                            partsModel.receivedAlready = (string)itemPartsModel["receivedAlready"];
                        }

                        if (itemPartsModel["partsLocation"] != null)
                        {
                            partsModel.partsLocation = (string)itemPartsModel["partsLocation"];
                        }

                        partsModels.Add(partsModel);
                    }

                    detailModel.partsList = partsModels;
                }

                if (obj["sendDate"] != null)
                {
                    // The send and receive dates below share the common format. Their memo strings
                    // are read independently, so a memo can arrive without its date.
                    var date = DateTime.ParseExact((string) obj["sendDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.sendDate = date;
                }

                if (obj["sendMemo"] != null)
                {
                    detailModel.sendMemo = (string) obj["sendMemo"];
                }

                if (obj["recvDateSales"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["recvDateSales"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.recvDateSales = date;
                }

                if (obj["recvMemoSales"] != null)
                {
                    detailModel.recvMemoSales = (string) obj["recvMemoSales"];
                }

                if (obj["sendDateSales"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["sendDateSales"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.sendDateSales = date;
                }

                if (obj["sendMemoSales"] != null)
                {
                    detailModel.sendMemoSales = (string) obj["sendMemoSales"];
                }

                if (obj["sendDateScm"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["sendDateScm"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.sendDateScm = date;
                }

                if (obj["recvMemoScm"] != null)
                {
                    detailModel.recvMemoScm = (string) obj["recvMemoScm"];
                }

                if (obj["dealerReportDate"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["dealerReportDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.dealerReportDate = date;
                }

                if (obj["researchResult"] != null)
                {
                    var data = (string) obj["researchResult"];
                    detailModel.researchResult = data;
                }

                if (obj["addItemType"] != null)
                {
                    var data = (string) obj["addItemType"];
                    detailModel.addItemType = data;
                }

                if (obj["addWarrantyTypeId"] != null)
                {
                    var data = (string) obj["addWarrantyTypeId"];
                    detailModel.addWarrantyTypeId = data;
                }

                if (obj["addAttachment"] != null)
                {
                    var data = (string) obj["addAttachment"];
                    detailModel.addAttachment = data;
                }

                if (obj["serialNo"] != null)
                {
                    var data = (string) obj["serialNo"];
                    detailModel.serialNo = data;
                }

                if (obj["addPartsNumber"] != null)
                {
                    var data = (string) obj["addPartsNumber"];
                    detailModel.addPartsNumber = data;
                }

                if (obj["addDate"] != null)
                {
                    var date = DateTime.ParseExact((string) obj["addDate"], SW2_DATETIME_SECOND_FORMAT,
                        CultureInfo.InvariantCulture);
                    detailModel.addDate = date;
                }

                if (obj["addPartsName"] != null)
                {
                    var data = (string) obj["addPartsName"];
                    detailModel.addPartsName = data;
                }


                if (obj["partsAddComment"] != null)
                {
                    var data = (string) obj["partsAddComment"];
                    detailModel.partsAddComment = data;
                }

                if (obj["sw2FileList"] != null)
                {
                    // Each sw2FileList element becomes one Sw2FileModel in array order. The lookup
                    // keys must match the JSON names exactly as written here.
                    var arrSw2FileModels = (JArray) obj["sw2FileList"];

                    var sw2FileModels = new List<Sw2FileModel>();
                    foreach (var sw2FileItem in arrSw2FileModels)
                    {
                        var sw2FileModel = new Sw2FileModel();

                        if (sw2FileItem["sw2RequiredFlg"] != null)
                        {
                            // The per-file required flag uses the same "exactly 1" conversion.
                            var sw2RequiredFlg = Convert.ToInt32(sw2FileItem["sw2RequiredFlg"]);
                            sw2FileModel.sw2RequiredFlg = sw2RequiredFlg == 1;
                        }

                        if (sw2FileItem["sw2ffileTitle"] != null)
                        {
                            var data = (string) sw2FileItem["sw2ffileTitle"];
                            sw2FileModel.sw2ffileTitle = data;
                        }

                        if (sw2FileItem["sw2FileComment"] != null)
                        {
                            var data = (string) sw2FileItem["sw2FileComment"];
                            sw2FileModel.sw2FileComment = data;
                        }

                        if (sw2FileItem["sw2FilePath"] != null)
                        {
                            var data = (string) sw2FileItem["sw2FilePath"];
                            sw2FileModel.sw2FilePath = data;
                        }

                        if (sw2FileItem["sw2FileName"] != null)
                        {
                            var data = (string) sw2FileItem["sw2FileName"];
                            sw2FileModel.sw2FileName = data;
                        }

                        sw2FileModels.Add(sw2FileModel);
                    }

                    detailModel.sw2FileList = sw2FileModels;
                }


                if (obj["appFileList"] != null)
                {
                    // Each appFileList element becomes one AppFileModel in array order, including
                    // elements with none of the keys.
                    var arrAppFileModel = (JArray) obj["appFileList"];

                    var appFileModels = new List<AppFileModel>();
                    foreach (var appFileItem in arrAppFileModel)
                    {
                        var appFileModel = new AppFileModel();

                        if (appFileItem["attachnetId"] != null)
                        {
                            // attachnetId goes through Convert.ToInt32, so a numeric string is
                            // accepted, while a non-numeric one throws for the whole response.
                            var data = Convert.ToInt32(appFileItem["attachnetId"]);
                            appFileModel.attachnetId = data;
                        }

                        if (appFileItem["fileNo"] != null)
                        {
                            var data = (string) appFileItem["fileNo"];
                            appFileModel.fileNo = data;
                        }

                        if (appFileItem["appRequiredFlg"] != null)
                        {
                            // The required flag is true only when the value converts to 1.
                            var appRequiredFlg =
                                Convert.ToInt32(appFileItem["appRequiredFlg"]);
                            appFileModel.appRequiredFlg = appRequiredFlg == 1;
                        }

                        if (appFileItem["appFileTitle"] != null)
                        {
                            var data = (string) appFileItem["appFileTitle"];
                            appFileModel.appFileTitle = data;
                        }

                        if (appFileItem["appFileComment"] != null)
                        {
                            var data = (string) appFileItem["appFileComment"];
                            appFileModel.appFileComment = data;
                        }

                        if (appFileItem["appFilePath"] != null)
                        {
                            var data = (string) appFileItem["appFilePath"];
                            appFileModel.appFilePath = data;
                        }

                        if (appFileItem["appFileName"] != null)
                        {
                            var data = (string) appFileItem["appFileName"];
                            appFileModel.appFileName = data;
                        }

                        if (appFileItem["uuid"] != null)
                        {
                            var data = (string) appFileItem["uuid"];
                            appFileModel.uuid = data;
                        }

                        appFileModels.Add(appFileModel);
                    }

                    detailModel.appFileList = appFileModels;
                }

                // The four trailing flags (voteEditFlg, transferFlg, sendingBackFlg, approvalFlg)
                // all use the same conversion, where only 1 gives true. An absent key leaves the
                // model's starting value.
                if (obj["voteEditFlg"] != null)
                {
                    var data = Convert.ToInt32(obj["voteEditFlg"]);
                    detailModel.voteEditFlg = data == 1;
                }

                if (obj["transferFlg"] != null)
                {
                    var data = Convert.ToInt32(obj["transferFlg"]);
                    detailModel.transferFlg = data == 1;
                }

                if (obj["sendingBackFlg"] != null)
                {
                    var data = Convert.ToInt32(obj["sendingBackFlg"]);
                    detailModel.sendingBackFlg = data == 1;
                }

                if (obj["approvalFlg"] != null)
                {
                    var data = Convert.ToInt32(obj["approvalFlg"]);
                    detailModel.approvalFlg = data == 1;
                }

                // Reaching this point means every present key converted. The model is returned
                // without changing LastErrorCode, so any earlier value in that member is not
                // cleared here.
                return detailModel;
            }
            catch (Exception e)
            {
                // Every exception, whatever its cause, is reported as JSONInvalid and logged with
                // its message. Any partly built model is dropped.
                LastErrorCode = ErrorCode.JSONInvalid;
                Log.WriteError(e.Message, e);
                return null;
            }
        }

        /// <summary>
        /// Build parameters for packet
        /// </summary>
        /// <param name="sw2UserId">SW2 user id</param>
        /// <param name="deviceLanguage">Device Language</param>
        /// <param name="serialNumber">Machine serial No</param>
        /// <param name="documentNo">Document No</param>
        /// <param name="reportType">Report Type</param>
        /// <param name="campaignFlg">Flag for campaign</param>
        /// <param name="campaignNo">Campaign No</param>
        /// <returns></returns>
        public Dictionary<string, string> BuildParameters(int sw2UserId, int deviceLanguage, long serialNumber,
            string documentNo, string reportType, bool campaignFlg, string campaignNo = null)
        {
            // A fresh dictionary on each call, so earlier calls leave nothing behind.
            var parameters = new Dictionary<string, string>();
            // Numbers become plain decimal text. For example, sw2UserId 12 becomes "12" and
            // serialNumber 345 becomes "345".
            parameters.Add("sw2UserId", sw2UserId.ToString());
            parameters.Add("deviceLanguage", deviceLanguage.ToString());
            parameters.Add("serialNumber", serialNumber.ToString());

            // documentNo is left out entirely when it is null or empty, rather than sent as an
            // empty value.
            if (!string.IsNullOrEmpty(documentNo))
            {
                parameters.Add("documentNo", documentNo);
            }

            // reportType is always added, even when null. OnParse later looks this value up, so
            // the key must be present for that lookup.
            parameters.Add("reportType", reportType);
            // The bool is sent as "1" or "0". For example, BuildParameters(12, 1, 345, "", "050",
            // true) produces sw2UserId "12", deviceLanguage "1", serialNumber "345", reportType
            // "050" and campaignFlg "1", with no documentNo or campaignNo.
            parameters.Add("campaignFlg", campaignFlg ? "1" : "0");

            // campaignNo defaults to null and, like documentNo, is only sent when it has text,
            // independently of campaignFlg.
            if (!string.IsNullOrEmpty(campaignNo))
            {
                parameters.Add("campaignNo", campaignNo);
            }

            // Each key is added once, so Add never meets a duplicate here.
            return parameters;
        }

        /// <summary>
        /// Call API Server to get SW2 report detail
        /// </summary>
        /// <param name="callback">Service callback</param>
        /// <param name="parameters">Dictionary parameter</param>
        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            // Path is state shared on this instance. It is set before Execuse so the request goes
            // to the report-detail endpoint even if the instance was used for another path
            // earlier.
            Path = CON_PATH;
            // Hands the parameters and callback to the base class. The parsed model or null from
            // OnParse is what the request produces, and the third argument is passed as true on
            // every call from here.
            Execuse(parameters, callback,true);
        }
    }
}
