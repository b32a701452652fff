/*
 * Builds the request for registering a report and reads back the result. BuildParameters turns
 * about a hundred arguments into a flat string-to-string dictionary, leaving out empty optional
 * values. It routes the three list arguments through ConvertDataToStringJson, so each list travels
 * as a single JSON array string under one key. GetResult sets this instance's Path and HttpContent
 * and passes the dictionary and callback to Execuse. OnParse reads the response JSON: on an OK
 * status it returns the reportId and stores any returned document number in the public documentNo
 * field; otherwise it records LastErrorCode and returns null.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CyvoBex.Services.Sw2
{
    public class ReportRegistorService : ServiceBase
    {
        /// <summary>
        /// Relative path written into the base Path property by GetResult on every call, so this
        /// instance always targets the same endpoint regardless of what Path held before.
        /// </summary>
        private const string CON_PATH = "reportRegistor";

        /// <summary>
        /// 伝票番号
        /// </summary>
        public string documentNo;

        /// <summary>
        /// Parseメソッド
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>reportId</returns>
        public override object OnParse(string jsonString)
        {
            // Everything that can throw while reading the response sits inside this try, so
            // malformed text, a missing statusCode or an uncastable reportId all end in the catch
            // below rather than reaching the caller.
            try
            {
                // JObject.Parse requires a JSON object at the top level; a bare array or scalar
                // response throws here and is reported as JSONInvalid.
                JObject obj = JObject.Parse(jsonString);

                //ステータスコード
                int statusCode = (int)obj["statusCode"];
                // Any non-OK status is cast straight to ErrorCode and kept in LastErrorCode, even
                // numbers with no named member. Returning before the reportId and documentNo reads
                // leaves the documentNo field holding whatever an earlier successful parse stored.
                if (statusCode != (int)ErrorCode.OK)
                {
                    //エラー
                    LastErrorCode = (ErrorCode)statusCode;

                    return null;
                }

                //reportId
                long reportId = -1;
                // The null check only catches an absent key; if the key is present, its value is
                // cast directly. A response without reportId but with an OK status therefore
                // yields -1 rather than null, so callers can tell "success without id" (-1) from
                // "failure" (null).
                if (obj["reportId"] != null)
                {
                    // The cast result is a long, and it is returned boxed as object. A caller must
                    // unbox it as long; unboxing it straight to int throws InvalidCastException.
                    reportId = (long)obj["reportId"];
                }
                //伝票番号
                if (obj["documentNo"] != null)
                {
                    // The field is only overwritten when the key exists. Example: a first response
                    // with documentNo "A1" sets the field to "A1"; a later OK response on the same
                    // instance with no documentNo key leaves it at "A1".
                    documentNo = (string)obj["documentNo"];
                }

                // Result contract for callers: a boxed long on OK status (possibly -1), null on an
                // error status or on an exception.
                return reportId;

            }
            catch (Exception ex)
            {
                // Every exception, not only JSON syntax errors, is reported as JSONInvalid. For
                // example, a missing statusCode key makes the int cast throw, and that still ends
                // here as JSONInvalid.
                LastErrorCode = ErrorCode.JSONInvalid;
                // The exception is logged and swallowed; the null return and LastErrorCode are the
                // only signals the caller gets.
                Log.WriteError(ex.Message, ex);

                // Same null as an error status, so callers must consult LastErrorCode to tell a
                // bad response body from a server-reported error.
                return null;
            }
        }

        /// <summary>
        /// Serialises one of three supported list types into a JSON array string by testing the
        /// runtime type in turn. Null input, or any other type (an array, a different list type, a
        /// List&lt;object&gt;), returns null. An empty supported list returns an empty JSON array,
        /// not null.
        /// </summary>
        public string ConvertDataToStringJson(object data)
        {
            if (data == null)
                return null;

            // One array is created up front and filled by whichever branch matches; each branch
            // returns immediately, so entries from different list types are never mixed.
            JArray jArray = new JArray();

            // The is-test matches List<PartsInfoModel> itself (or a type derived from it); an
            // IEnumerable of the same elements that is not such a list falls through to the final
            // null.
            if (data is List<PartsInfoModel>)
            {
                foreach (var d1 in (List<PartsInfoModel>)data)
                {
                    JObject json = new JObject();
                    // Numeric nullable fields are sent as JSON strings, not JSON numbers, and are
                    // left out entirely when null, so the receiver sees a missing key rather than
                    // null.
                    if (d1.partsInfoLineNo != null)
                    {
                        // ToString() here takes no culture argument, so the text follows the
                        // current culture's number formatting, unlike the date fields below, which
                        // are pinned to the invariant culture.
                        json.Add("partsInfoLineNo", d1.partsInfoLineNo.Value.ToString());
                    }
                    // String fields are omitted when null or empty, so an empty string cannot be
                    // sent to clear a value on the receiving side; it looks the same as not
                    // setting it.
                    if (!string.IsNullOrEmpty(d1.acceptNo))
                    {
                        json.Add("acceptNo", d1.acceptNo);
                    }
                    if (!string.IsNullOrEmpty(d1.partsNumber))
                    {
                        json.Add("partsNumber", d1.partsNumber);
                    }
                    if (!string.IsNullOrEmpty(d1.partsName))
                    {
                        json.Add("partsName", d1.partsName);
                    }
                    if (d1.listPrice != null)
                    {
                        json.Add("listPrice", d1.listPrice.Value.ToString());
                    }
                    if (d1.shipmentDate != null)
                    {
                        // Dates use the shared SW2_DATE_FORMAT with InvariantCulture, so the
                        // device's calendar and regional settings do not change the digits or
                        // separators sent.
                        json.Add("shipmentDate", d1.shipmentDate.Value.ToString(SW2_DATE_FORMAT, CultureInfo.InvariantCulture));
                    }
                    if (d1.entryQty != null)
                    {
                        json.Add("entryQty", d1.entryQty.Value.ToString());
                    }
                    if (!string.IsNullOrEmpty(d1.failureProductSerialNo))
                    {
                        json.Add("failureProductSerialNo", d1.failureProductSerialNo);
                    }
                    if (d1.orderDate != null)
                    {
                        json.Add("orderDate", d1.orderDate.Value.ToString(SW2_DATE_FORMAT, CultureInfo.InvariantCulture));
                    }
                    if (!string.IsNullOrEmpty(d1.brandNewSerialNo))
                    {
                        json.Add("brandNewSerialNo", d1.brandNewSerialNo);
                    }
                    if (d1.arrivalDate != null)
                    {
                        json.Add("arrivalDate", d1.arrivalDate.Value.ToString(SW2_DATE_FORMAT, CultureInfo.InvariantCulture));
                    }
                    if (!string.IsNullOrEmpty(d1.inspectionItem))
                    {
                        json.Add("inspectionItem", d1.inspectionItem);
                    }

                    // Every list element produces one array entry even if all its fields were
                    // skipped, in which case the entry is an empty object.
                    jArray.Add(json);
                }
                // JToken.ToString() produces indented JSON text; the whole array is returned as
                // one string that becomes a single dictionary value.
                return jArray.ToString();
            }
            else if (data is List<PartsModel>)
            {
                foreach (var d1 in (List<PartsModel>)data)
                {
                    JObject json = new JObject();
                    // Unlike the string fields below it, the line number is checked for null only,
                    // so a value of zero is still sent.
                    if (d1.partsLineNumber != null)
                    {
                        json.Add("partsLineNumber", d1.partsLineNumber.Value.ToString());
                    }
                    // shipmentAlready is always written. Only true gives "1"; both false and null
                    // give "0", so an unset value is indistinguishable from false.
                    json.Add("shipmentAlready", d1.shipmentAlready == true ? "1" : "0");
                    // receivedAlready is already a string and is passed through unchanged when
                    // present, unlike shipmentAlready, which is converted.
                    if (!string.IsNullOrEmpty(d1.receivedAlready))
                    {
                        json.Add("receivedAlready", d1.receivedAlready);
                    }

                    jArray.Add(json);
                }
                return jArray.ToString();
            }
            else if (data is List<PhotoList>)
            {
                //Photo List
                foreach (var d1 in (List<PhotoList>)data)
                {
                    // fileFlg and fileNo are written for every photo whatever their values, while
                    // the remaining photo fields are added only when non-empty.
                    JObject json = new JObject
                    {
                        { "fileFlg", d1.fileFlg },
                        { "fileNo", d1.fileNo }
                    };
                    if (!string.IsNullOrEmpty(d1.appFileComment))
                    {
                        json.Add("appFileComment", d1.appFileComment);
                    }
                    if (!string.IsNullOrEmpty(d1.title))
                    {
                        json.Add("title", d1.title);
                    }
                    if (!string.IsNullOrEmpty(d1.imageKbn))
                    {
                        json.Add("imageKbn", d1.imageKbn);
                    }
                    if (!string.IsNullOrEmpty(d1.uuid))
                    {
                        json.Add("uuid", d1.uuid);
                    }

                    jArray.Add(json);
                }

                // Returned from inside the photo branch, like the two branches above, so the final
                // return below is reached only for unsupported input types.
                return jArray.ToString();
            }
            // Reached for any non-null object that is none of the three list types; callers in
            // this class only pass those three types, each after a null and count check.
            return null;
        }

        /// <summary>
        /// Maps each argument to one dictionary key, and the caller passes the result to GetResult.
        /// Six keys are always added: sw2UserId, scmMachineNumber, reportType, saveFlg,
        /// deviceLanguage and sw2Token, even when their string values are null or empty. Every
        /// other string is added only when non-empty, nullable values only when set, and lists only
        /// when non-null and non-empty.
        /// </summary>
        public Dictionary<string, string> BuildParameters(
            string sw2UserId,
            long scmMachineNumber,
            string reportType,
            string defCd,
            int? campaignFlg,
            string documentNo,
            string saveFlg,
            int deviceLanguage,
            string originalDocumentNo,
            string sw2Token,
            string wfComment,
            DateTime? lastUpdateDate,
            string hours,
            string addEntry,
            string execDate,
            string deliveryDate,
            int? inspectionUserId,
            string machineArrivalDate,
            string warrantyType,
            string dealerCode,

            string locCountryCode,
            string locStateCode,
            string locCity,
            string machineAttachmentCode,
            string attachmentComment,
            string laborSiteIndustryCode,
            string laborPlaceComment,
            string customerCode,

            string inspectionTypeId,
            string resultCode,
            string inspectionItemId,
            string inspectionResult,
            string defectsProblemsDetails,
            string defectsProblemsDetailsCmid,
            string inspectionComment,
            string inspectionCommentCmid,
            string deliveryType,
            string technicalType,

            string campaignNo,
            string failureOccurDate,
            string dealerClaimNo,
            string repairDate,
            string primePartsNumber,
            string primePartsName,

            string matterName,
            string matterNameCmid,
            string failureContents,
            string failureContentsCmid,
            string repairContests,
            string repairContestsCmid,
            string mustAnswer,
            string repairType,
            string contactDate,
            string siteArrivalTime,

            string partsArrangeWithOrWithout,
            string partsExchange,
            string machineState,
            List<PartsInfoModel> partsInfoList,
            string partsInfoListDeleteFlg,

            string tpnoId1,
            string areaCode1,
            string partsCode1,
            string conditionCode1,
            string attachmentCrackPlace1,
            string tpnoId2,
            string areaCode2,
            string partsCode2,
            string conditionCode2,
            string attachmentCrackPlace2,
            string tpnoId3,
            string areaCode3,
            string partsCode3,
            string conditionCode3,
            string attachmentCrackPlace3,
            string notes,

            List<PartsModel> partsList,
            string partsListDeleteFlg,
            string sendDate,
            string sendMemo,
            string recvDateSales,
            string recvMemoSales,
            string sendDateSales,
            string sendMemoSales,
            string addItemType,

            string changeWarrantyTypeId,
            string addAttachment,
            string serialNo,
            string addPartsNumber,
            string addPartsName,
            string addDate,
            string partsAddComment,
            List<PhotoList> photoList
            )
        {

            // Each key is added at most once below, so Dictionary.Add never meets a duplicate key;
            // adding a second entry with an existing name would throw ArgumentException.
            Dictionary<String, String> parameters = new Dictionary<string, string>();

            //PARAM0  :  SW2_USER_ID
            parameters.Add("sw2UserId", sw2UserId);
            //PARAM1  :  SCM_MACHINE_NUMBER
            parameters.Add("scmMachineNumber", scmMachineNumber.ToString());
            //PARAM2  :  REPORT_TYPE
            parameters.Add("reportType", reportType);
            //PARAM3  :  DEF_CD
            if (!string.IsNullOrEmpty(defCd))
            {
                parameters.Add("defCd", defCd);
            }
            //PARAM4  :  キャンペーンフラグ
            if (campaignFlg != null)
            {
                // campaignFlg is checked for null only, so 0 is sent as "0".
                parameters.Add("campaignFlg", campaignFlg.Value.ToString());
            }
            //PARAM5  :  DOCUMENT_NO
            if (!string.IsNullOrEmpty(documentNo))
            {
                // Inside this method, documentNo is the parameter, which hides the class field set
                // by OnParse. To resend a number returned by an earlier registration, the caller
                // must pass that field value in explicitly.
                parameters.Add("documentNo", documentNo);
            }
            //PARAM6  :  SAVE_FLG
            parameters.Add("saveFlg", saveFlg);
            //PARAM7  :  DEVICE_LANGUAGE
            parameters.Add("deviceLanguage", deviceLanguage.ToString());
            //PARAM8  :  ORG_DOCUMENT_NO
            if (!string.IsNullOrEmpty(originalDocumentNo))
            {
                parameters.Add("originalDocumentNo", originalDocumentNo);
            }
            //PARAM9  :  SW2_TOKEN
            parameters.Add("sw2Token", sw2Token);
            //PARAM10  :  WFコメント
            if (!string.IsNullOrEmpty(wfComment))
            {
                parameters.Add("wfComment", wfComment);
            }
            //PARAM11  :  LAST_UPDATE_DATE
            if (lastUpdateDate != null)
            {
                // lastUpdateDate is the only DateTime argument and is formatted here with
                // SW2_DATETIME_SECOND_FORMAT_FFFFFF in the invariant culture; every other date and
                // time argument arrives as text and is forwarded unchanged.
                parameters.Add("lastUpdateDate", lastUpdateDate.Value.ToString(SW2_DATETIME_SECOND_FORMAT_FFFFFF, CultureInfo.InvariantCulture));
            }
            //PARAM12  :  HOURS
            if (!string.IsNullOrEmpty(hours))
            {
                parameters.Add("hours", hours);
            }
            //PARAM13  :  ADD_ENTRY
            if (!string.IsNullOrEmpty(addEntry))
            {
                parameters.Add("addEntry", addEntry);
            }
            //PARAM14  :  EXEC_DATE
            if (!string.IsNullOrEmpty(execDate))
            {
                parameters.Add("execDate", execDate);
            }
            //PARAM15  :  DELIVERY_DATE
            if (!string.IsNullOrEmpty(deliveryDate))
            {
                parameters.Add("deliveryDate", deliveryDate);
            }
            //PARAM16  :  INSPECTION_USER_ID
            if (inspectionUserId != null)
            {
                // Like campaignFlg, only null suppresses this key; an id of 0 is still sent.
                parameters.Add("inspectionUserId", inspectionUserId.Value.ToString());
            }
            //PARAM17  :  MACHINE_ARRIVAL_DATE
            if (!string.IsNullOrEmpty(machineArrivalDate))
            {
                parameters.Add("machineArrivalDate", machineArrivalDate);
            }
            //PARAM18  :  WARRANTY_TYPE
            if (!string.IsNullOrEmpty(warrantyType))
            {
                parameters.Add("warrantyType", warrantyType);
            }
            //PARAM19  :  DEALER_CODE
            if (!string.IsNullOrEmpty(dealerCode))
            {
                parameters.Add("dealerCode", dealerCode);
            }
            //PARAM20  :  LOC_COUNTRY_CODE
            if (!string.IsNullOrEmpty(locCountryCode))
            {
                parameters.Add("locCountryCode", locCountryCode);
            }
            //PARAM21  :  LOC_STATE_CODE
            if (!string.IsNullOrEmpty(locStateCode))
            {
                parameters.Add("locStateCode", locStateCode);
            }
            //PARAM22  :  LOC_CITY
            if (!string.IsNullOrEmpty(locCity))
            {
                parameters.Add("locCity", locCity);
            }
            //PARAM23  :  MACHINE_ATTACHMENT_CODE
            if (!string.IsNullOrEmpty(machineAttachmentCode))
            {
                parameters.Add("machineAttachmentCode", machineAttachmentCode);
            }
            //PARAM24  :  ATTACHMENT_COMMENT
            if (!string.IsNullOrEmpty(attachmentComment))
            {
                parameters.Add("attachmentComment", attachmentComment);
            }
            //PARAM25  :  LABOR_SITE_INDUSTRY_CODE
            if (!string.IsNullOrEmpty(laborSiteIndustryCode))
            {
                parameters.Add("laborSiteIndustryCode", laborSiteIndustryCode);
            }
            //PARAM26  :  LABOR_PLACE_COMMENT
            if (!string.IsNullOrEmpty(laborPlaceComment))
            {
                parameters.Add("laborPlaceComment", laborPlaceComment);
            }
            //PARAM27  :  CUSTOMER_CODE
            if (!string.IsNullOrEmpty(customerCode))
            {
                parameters.Add("customerCode", customerCode);
            }
            //PARAM28  :  INSPECTION_TYPE_ID
            if (!string.IsNullOrEmpty(inspectionTypeId))
            {
                parameters.Add("inspectionTypeId", inspectionTypeId);
            }
            //PARAM29  :  RESULT_CODE
            if (!string.IsNullOrEmpty(resultCode))
            {
                parameters.Add("resultCode", resultCode);
            }
            //PARAM30  :  INSPECTION_ITEM_ID
            if (!string.IsNullOrEmpty(inspectionItemId))
            {
                parameters.Add("inspectionItemId", inspectionItemId);
            }
            //PARAM31  :  INSPECTION_RESULT
            if (!string.IsNullOrEmpty(inspectionResult))
            {
                parameters.Add("inspectionResult", inspectionResult);
            }
            //PARAM32  :  DEFECTS_PROBLEMS_DETAILS
            if (!string.IsNullOrEmpty(defectsProblemsDetails))
            {
                parameters.Add("defectsProblemsDetails", defectsProblemsDetails);
            }
            //PARAM33  :  DEFECTS_PROBLEMS_DETAILS_CMID
            if (!string.IsNullOrEmpty(defectsProblemsDetailsCmid))
            {
                parameters.Add("defectsProblemsDetailsCmid", defectsProblemsDetailsCmid);
            }
            //PARAM34  :  INSPECTION_COMMENT
            if (!string.IsNullOrEmpty(inspectionComment))
            {
                parameters.Add("inspectionComment", inspectionComment);
            }
            //PARAM35  :  INSPECTION_COMMENT_CMID
            if (!string.IsNullOrEmpty(inspectionCommentCmid))
            {
                parameters.Add("inspectionCommentCmid", inspectionCommentCmid);
            }
            //PARAM36  :  DELIVERY_TYPE
            if (!string.IsNullOrEmpty(deliveryType))
            {
                parameters.Add("deliveryType", deliveryType);
            }
            //PARAM37  :  TECHNICAL_TYPE
            if (!string.IsNullOrEmpty(technicalType))
            {
                parameters.Add("technicalType", technicalType);
            }
            //PARAM38  :  キャンペーンNo
            if (!string.IsNullOrEmpty(campaignNo))
            {
                parameters.Add("campaignNo", campaignNo);
            }
            //PARAM39  :  故障発生日
            if (!string.IsNullOrEmpty(failureOccurDate))
            {
                parameters.Add("failureOccurDate", failureOccurDate);
            }
            //PARAM40  :  Claim No.
            if (!string.IsNullOrEmpty(dealerClaimNo))
            {
                parameters.Add("dealerClaimNo", dealerClaimNo);
            }
            //PARAM41  :  修理日
            if (!string.IsNullOrEmpty(repairDate))
            {
                parameters.Add("repairDate", repairDate);
            }
            //PARAM42  :  主要部品品番
            if (!string.IsNullOrEmpty(primePartsNumber))
            {
                parameters.Add("primePartsNumber", primePartsNumber);
            }
            //PARAM43  :  主要部品名
            if (!string.IsNullOrEmpty(primePartsName))
            {
                parameters.Add("primePartsName", primePartsName);
            }
            //PARAM44  :  MATTER_NAME
            if (!string.IsNullOrEmpty(matterName))
            {
                parameters.Add("matterName", matterName);
            }
            //PARAM45  :  MATTER_NAME_CMID
            if (!string.IsNullOrEmpty(matterNameCmid))
            {
                parameters.Add("matterNameCmid", matterNameCmid);
            }
            //PARAM46  :  FAILURE_CONTENTS
            if (!string.IsNullOrEmpty(failureContents))
            {
                parameters.Add("failureContents", failureContents);
            }
            //PARAM47  :  FALURE_CONTENTS_CMID
            if (!string.IsNullOrEmpty(failureContentsCmid))
            {
                parameters.Add("failureContentsCmid", failureContentsCmid);
            }
            //PARAM48  :  REPAIR_CONTENTS
            if (!string.IsNullOrEmpty(repairContests))
            {
                parameters.Add("repairContests", repairContests);
            }
            //PARAM49  :  REPAIR_CONTENTS_CMID
            if (!string.IsNullOrEmpty(repairContestsCmid))
            {
                parameters.Add("repairContestsCmid", repairContestsCmid);
            }
            //PARAM50  :  MUST_ANSWER
            if (!string.IsNullOrEmpty(mustAnswer))
            {
                parameters.Add("mustAnswer", mustAnswer);
            }
            //PARAM51  :  REPAIR_TYPE
            if (!string.IsNullOrEmpty(repairType))
            {
                parameters.Add("repairType", repairType);
            }
            //PARAM52  :  CONTACT_DATE
            if (!string.IsNullOrEmpty(contactDate))
            {
                parameters.Add("contactDate", contactDate);
            }
            //PARAM53  :  SITE_ARRIVAL_TIME
            if (!string.IsNullOrEmpty(siteArrivalTime))
            {
                parameters.Add("siteArrivalTime", siteArrivalTime);
            }
            //PARAM54  :  PARTS_ARRANGE_WITH_OR_WITHOUT
            if (!string.IsNullOrEmpty(partsArrangeWithOrWithout))
            {
                parameters.Add("partsArrangeWithOrWithout", partsArrangeWithOrWithout);
            }
            //PARAM55  :  PARTS_EXCHANGE
            if (!string.IsNullOrEmpty(partsExchange))
            {
                parameters.Add("partsExchange", partsExchange);
            }
            //PARAM56  :  MACHINE_STATE
            if (!string.IsNullOrEmpty(machineState))
            {
                parameters.Add("machineState", machineState);
            }
            //PARAM57 : PARTS_INFO_LIST
            if (partsInfoList != null && partsInfoList.Count > 0)
            {
                // The list becomes a single JSON string value. Because the list is non-empty and
                // of a supported type, ConvertDataToStringJson returns text here rather than null.
                parameters.Add("partsInfoList", ConvertDataToStringJson(partsInfoList));
            }
            //パーツRMAリスト削除フラグ
            if (!string.IsNullOrEmpty(partsInfoListDeleteFlg))
            {
                // The delete flag is independent of the list: it can be sent with the list omitted
                // (null or empty), and the list can be sent without it.
                parameters.Add("partsInfoListDeleteFlg", partsInfoListDeleteFlg);
            }
            //PARAM58  :  TP_NO1
            if (!string.IsNullOrEmpty(tpnoId1))
            {
                // The three numbered groups (1, 2, 3) follow the same rule key by key, with no
                // check that a group is complete or that groups are filled in order; for example,
                // areaCode2 alone can be sent without any group-1 keys.
                parameters.Add("tpnoId1", tpnoId1);
            }
            //PARAM59  :  AREA_CODE1
            if (!string.IsNullOrEmpty(areaCode1))
            {
                parameters.Add("areaCode1", areaCode1);
            }
            //PARAM60  :  PARTS_CODE1
            if (!string.IsNullOrEmpty(partsCode1))
            {
                parameters.Add("partsCode1", partsCode1);
            }
            //PARAM61  :  CONDITION_CODE1
            if (!string.IsNullOrEmpty(conditionCode1))
            {
                parameters.Add("conditionCode1", conditionCode1);
            }
            //PARAM62  :  ATTACHMENT_CRACK_PLACE1
            if (!string.IsNullOrEmpty(attachmentCrackPlace1))
            {
                parameters.Add("attachmentCrackPlace1", attachmentCrackPlace1);
            }
            //PARAM63  :  TP_NO2
            if (!string.IsNullOrEmpty(tpnoId2))
            {
                parameters.Add("tpnoId2", tpnoId2);
            }
            //PARAM64  :  AREA_CODE2
            if (!string.IsNullOrEmpty(areaCode2))
            {
                parameters.Add("areaCode2", areaCode2);
            }
            //PARAM65  :  PARTS_CODE2
            if (!string.IsNullOrEmpty(partsCode2))
            {
                parameters.Add("partsCode2", partsCode2);
            }
            //PARAM66  :  CONDITION_CODE2
            if (!string.IsNullOrEmpty(conditionCode2))
            {
                parameters.Add("conditionCode2", conditionCode2);
            }
            //PARAM67  :  ATTACHMENT_CRACK_PLACE2
            if (!string.IsNullOrEmpty(attachmentCrackPlace2))
            {
                parameters.Add("attachmentCrackPlace2", attachmentCrackPlace2);
            }
            //PARAM68  :  TP_NO3
            if (!string.IsNullOrEmpty(tpnoId3))
            {
                parameters.Add("tpnoId3", tpnoId3);
            }
            //PARAM69  :  AREA_CODE3
            if (!string.IsNullOrEmpty(areaCode3))
            {
                parameters.Add("areaCode3", areaCode3);
            }
            //PARAM70  :  PARTS_CODE3
            if (!string.IsNullOrEmpty(partsCode3))
            {
                parameters.Add("partsCode3", partsCode3);
            }
            //PARAM71  :  CONDITION_CODE3
            if (!string.IsNullOrEmpty(conditionCode3))
            {
                parameters.Add("conditionCode3", conditionCode3);
            }
            //PARAM72  :  ATTACHMENT_CRACK_PLACE3
            if (!string.IsNullOrEmpty(attachmentCrackPlace3))
            {
                parameters.Add("attachmentCrackPlace3", attachmentCrackPlace3);
            }
            //PARAM73  :  NOTES
            if (!string.IsNullOrEmpty(notes))
            {
                parameters.Add("notes", notes);
            }
            //PARAM74：部品リスト
            if (partsList != null && partsList.Count > 0)
            {
                // Same pattern as partsInfoList: an empty parts list is dropped, so only the
                // separate partsListDeleteFlg key can signal removal to the receiver.
                parameters.Add("partsList", ConvertDataToStringJson(partsList));
            }
            //部品リスト削除フラグ
            if (!string.IsNullOrEmpty(partsListDeleteFlg))
            {
                parameters.Add("partsListDeleteFlg", partsListDeleteFlg);
            }
            //PARAM75  :  SEND_DATE
            if (!string.IsNullOrEmpty(sendDate))
            {
                parameters.Add("sendDate", sendDate);
            }
            //PARAM76  :  SEND_MEMO
            if (!string.IsNullOrEmpty(sendMemo))
            {
                parameters.Add("sendMemo", sendMemo);
            }
            //PARAM77  :  RECV_DATE_SALES
            if (!string.IsNullOrEmpty(recvDateSales))
            {
                parameters.Add("recvDateSales", recvDateSales);
            }
            //PARAM78  :  RECV_MEMO_SALES
            if (!string.IsNullOrEmpty(recvMemoSales))
            {
                parameters.Add("recvMemoSales", recvMemoSales);
            }
            //PARAM79  :  SEND_DATE_SALES
            if (!string.IsNullOrEmpty(sendDateSales))
            {
                parameters.Add("sendDateSales", sendDateSales);
            }
            //PARAM80  :  SEND_MEMO_SALES
            if (!string.IsNullOrEmpty(sendMemoSales))
            {
                parameters.Add("sendMemoSales", sendMemoSales);
            }
            //PARAM84  :  ADD_ITEM_TYPE
            if (!string.IsNullOrEmpty(addItemType))
            {
                parameters.Add("addItemType", addItemType);
            }
            //PARAM85  :  CHANGE_WARRANTY_TYPE_ID
            if (!string.IsNullOrEmpty(changeWarrantyTypeId))
            {
                parameters.Add("changeWarrantyTypeId", changeWarrantyTypeId);
            }
            //PARAM86  :  ADD_ATTACHMENT
            if (!string.IsNullOrEmpty(addAttachment))
            {
                parameters.Add("addAttachment", addAttachment);
            }
            //PARAM87  :  SERIAL_NO
            if (!string.IsNullOrEmpty(serialNo))
            {
                parameters.Add("serialNo", serialNo);
            }
            //PARAM88  :  ADD_PARTS_NUMBER
            if (!string.IsNullOrEmpty(addPartsNumber))
            {
                parameters.Add("addPartsNumber", addPartsNumber);
            }
            //PARAM89  :  ADD_PARTS_NAME
            if (!string.IsNullOrEmpty(addPartsName))
            {
                parameters.Add("addPartsName", addPartsName);
            }
            //PARAM90  :  ADD_DATE
            if (!string.IsNullOrEmpty(addDate))
            {
                parameters.Add("addDate", addDate);
            }
            //PARAM91  :  PARTS_ADD_COMMENT
            if (!string.IsNullOrEmpty(partsAddComment))
            {
                parameters.Add("partsAddComment", partsAddComment);
            }
            //PARAM92 : PHOTO_LIST
            if (photoList != null && photoList.Count > 0)
            {
                // Photo metadata is sent as a JSON array string; each entry always carries fileFlg
                // and fileNo, as built in ConvertDataToStringJson.
                parameters.Add("photoList", ConvertDataToStringJson(photoList));
            }

            // The returned dictionary is newly created on each call and not stored on the
            // instance, so building parameters has no side effects on the service's state.
            return parameters;
        }

        /// <summary>
        /// Sets two base properties on this instance, Path from CON_PATH and HttpContent to the
        /// Application content type, and then calls Execuse with the built parameters, the callback
        /// and a true flag. Because these are instance properties, the values left here stay on the
        /// object after the call.
        /// </summary>
        public void GetResult(ServiceCallback callback, Dictionary<string, string> parameters)
        {
            //パス追加
            Path = CON_PATH;

            //送信コンテンツ形式の指定
            HttpContent = HttpContentTypes.Application;

            //API実行
            Execuse(parameters, callback, true);
        }
    }
}
