/*
 * Turns the page's edited report entries into one save request and sends it through a new
 * ReportRegistorService. Each field is read from its page entry via findDataByID, or from
 * ContentData for attachments. When no entry is found, the value loaded in reportDetail is carried
 * over, and a combobox code "-1" counts as no choice. When saveFlg is "5", each value is reduced
 * against reportDetail: unchanged values become null, and values cleared from a non-empty stored
 * one become "@NULL@". Attachment entries fill filesForUpload and a photo list, and the finished
 * values go to BuildParameters and then to GetResult with ResultCallback.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Services.Sw2;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    public partial class Sw2ReportInputPage : PageBase
    {
        /// <summary>
        /// Builds and submits the save request for the given saveFlg and returns true once
        /// GetResult has been called; a parse or cast failure on page data throws before any
        /// request is built. The flag shapes every value: "5" turns on the diff output, "3" to "6"
        /// carry stored comment ids and photo labels, and any other flag sends the full current
        /// values with no labels. The method overwrites registorService, registerSaveFlg and
        /// filesForUpload, so whatever reads those fields afterwards sees the state of the latest
        /// call.
        /// </summary>
        private bool SaveData(string saveFlg)
        {
            // ResultCallback moves the workflow with the flag registered here.
            registerSaveFlg = saveFlg;
            // The previous service, if one exists, is told to cancel before the field is
            // overwritten. On the first save the field is still null, and the null-conditional
            // call does nothing.
            registorService?.Cancel();
            registorService = new ReportRegistorService();

            // Only the hours text is written with this fixed culture. The date fields below are
            // formatted with whatever culture is current at this point, because PlatformCulture is
            // switched only just before BuildParameters.
            var ci = new CultureInfo("en-US");
            string hours = null;
            // Entry ID 1 holds the hours text. With no entry, the stored hours are formatted. With
            // an entry whose text is empty, hours stays null, and the diff below then turns that
            // into "@NULL@" if stored hours exist.
            var wkFindHoursData = this.findDataByID(1);
            if (wkFindHoursData == null || wkFindHoursData.Count == 0)
            {
                //1件もデータがない場合
                hours = this.reportDetail.hours?.ToString(ci);
            }
            else if (!string.IsNullOrEmpty(wkFindHoursData.FirstOrDefault().data as string))
            {
                // double.Parse reads the text with the current culture and throws FormatException
                // on text that is not a number. The en-US ToString then always writes a period;
                // under an en-US current culture, an entry of "2.50" becomes 2.5 and then "2.5".
                var newHours = double.Parse(wkFindHoursData.FirstOrDefault().data as string);
                hours = newHours.ToString(ci);
            }
            // Diff rule for hours: a cleared entry becomes "@NULL@" and an equal value becomes
            // null. When the stored hours were null, an entered value is sent as it is.
            if (saveFlg == "5")
            {
                if (reportDetail.hours != null)
                {
                    if (string.IsNullOrEmpty(hours))
                    {
                        hours = "@NULL@";
                    }
                    else
                    {
                        // hours now holds the normalized text, and it is parsed back so the
                        // comparison is numeric, not textual. Under an en-US current culture,
                        // stored 2.5 and an entry of "2.50" compare equal, so hours becomes null
                        // and nothing is sent.
                        var oldHours =  double.Parse(hours);
                        if (oldHours == reportDetail.hours)
                        {
                            hours = null;
                        }
                    }
                }
                else if (string.IsNullOrEmpty(hours))
                {
                    // With no stored hours there is nothing to clear, so an empty entry is sent as
                    // null rather than as "@NULL@".
                    hours = null;
                }
            }
            // Entry ID 2 must hold a bool, because the unboxing cast below throws for any other
            // data. The flag is sent as "1" or "0"; with no entry, the stored addEntry is
            // converted the same way.
            var addEntry = this.findDataByID(2);
            string addEntries = null;
            if (addEntry == null || addEntry.Count == 0)
            {
                addEntries = reportDetail.addEntry ? "1" : "0";
            }
            else
            {
                addEntries = (bool)addEntry.First().data ? "1" : "0";
            }
            // Under diff the flag is dropped when it equals the stored flag, so a change from
            // false to true sends "1" and an unchanged true sends null.
            if (saveFlg == "5")
            {
                if (addEntries.Equals(reportDetail.addEntry ? "1" : "0"))
                {
                    addEntries = null;
                }
            }
            // For reportIndex 3 the exec date is read from entry ID 13 and compared with the
            // stored deliveryDate. Every other index reads entry ID 3 and compares with the stored
            // execDate.
            var execDate = reportIndex == 3 ? this.findDataByID(13) : this.findDataByID(3);
            DateTime? dateCp = null;
            var beforExecDate = reportIndex == 3
                ? reportDetail.deliveryDate : reportDetail.execDate;
            if (execDate == null || execDate.Count == 0)
            {
                dateCp = beforExecDate;
            }
            else
            {
                // The as-cast yields null when the entry's data is not a DateTime, and that null
                // then counts as a cleared date in the diff below.
                dateCp = execDate.First().data as DateTime?;
            }
            // The "/" in the custom format is replaced by the current culture's date separator, so
            // the text depends on the culture active before the switch made near the end.
            string execDates = dateCp?.ToString("yyyy/MM/dd");
            if (saveFlg == "5")
            {
                // Date diff rule, repeated for each plain date below: a stored date with nothing
                // entered becomes "@NULL@", and the same calendar day as stored becomes null
                // whatever the time parts are. A date entered where none was stored is sent as it
                // is.
                if (beforExecDate != null && dateCp == null) 
                { 
                    execDates = "@NULL@";
                }
                else if (dateCp != null && beforExecDate != null)
                {
                    // Only year, month and day are compared, so a stored value with a non-midnight
                    // time still matches an entry on the same day.
                    if (dateCp.Value.Year == beforExecDate.Value.Year
                        && dateCp.Value.Month == beforExecDate.Value.Month
                        && dateCp.Value.Day == beforExecDate.Value.Day)
                    {
                        execDates = null;
                    }
                }
            }
            
            // With reportIndex 3, entry ID 13 has already been used as the exec date. Here both
            // the lookup and the stored value are therefore null, deliveryDateCp stays null, and
            // no delivery date is sent in any mode.
            var deliveryDate = reportIndex == 3 ? null : this.findDataByID(13);
            DateTime? deliveryDateCp = null;
            var beforDeliveryDate = reportIndex == 3
                ? null : reportDetail.deliveryDate;
            if (deliveryDate == null || deliveryDate.Count == 0)
            {
                deliveryDateCp = beforDeliveryDate;
            }
            else
            {
                deliveryDateCp = deliveryDate.First().data as DateTime?;
            }
            string deliveryDates = deliveryDateCp?.ToString("yyyy/MM/dd");
            // For other indexes the delivery date follows the same day-level diff as the exec
            // date, against the stored deliveryDate.
            if (saveFlg == "5")
            {
                if (beforDeliveryDate != null && deliveryDateCp == null)
                {
                    deliveryDates = "@NULL@";
                }
                else if (deliveryDateCp != null && beforDeliveryDate != null)
                {
                    if (deliveryDateCp.Value.Year == beforDeliveryDate.Value.Year
                        && deliveryDateCp.Value.Month == beforDeliveryDate.Value.Month
                        && deliveryDateCp.Value.Day == beforDeliveryDate.Value.Day)
                    {
                        deliveryDates = null;
                    }
                }
            }
            // The user number comes from GlobalData, not from the page. An empty value gives null,
            // and a non-numeric one makes int.Parse throw FormatException.
            int? userNo = string.IsNullOrEmpty(GlobalData.Sw2UserNumber) ? null : (int?)int.Parse(GlobalData.Sw2UserNumber);
            // The machine arrival date uses the same read, fallback and day-level diff as the exec
            // date, always against the stored machineArrivalDate.
            var machineArrivalDate = this.findDataByID(8);
            DateTime? machineArrivalDateCp = null;
            if (machineArrivalDate == null || machineArrivalDate.Count == 0)
            {
                machineArrivalDateCp = reportDetail.machineArrivalDate;
            }
            else
            {
                machineArrivalDateCp = machineArrivalDate.First().data as DateTime?;
            }
            string machineArrivalDates = machineArrivalDateCp?.ToString("yyyy/MM/dd");
            if (saveFlg == "5")
            {
                // The nesting differs from the exec date, but the outcome is the same: with no
                // stored date, any entered date falls through unchanged and is sent.
                if (reportDetail.machineArrivalDate != null && machineArrivalDateCp == null)
                {
                    machineArrivalDates = "@NULL@";
                }
                else if (machineArrivalDateCp != null)
                {
                    if (reportDetail.machineArrivalDate != null 
                        && machineArrivalDateCp.Value.Year == reportDetail.machineArrivalDate.Value.Year
                        && machineArrivalDateCp.Value.Month == reportDetail.machineArrivalDate.Value.Month
                        && machineArrivalDateCp.Value.Day == reportDetail.machineArrivalDate.Value.Day)
                    {
                        machineArrivalDates = null;
                    }
                }
            }

            var warrantyType = this.findDataByID(9);
            // The warranty type is taken from the entry's code, not its data, and converted with
            // ToString and int.Parse. An entry whose code is null yields null, which under diff
            // counts as clearing a stored type; a non-numeric code throws.
            int? warrantyTypeCp = warrantyType != null && warrantyType.Count > 0 && warrantyType.First().code != null ? int.Parse(warrantyType.First().code.ToString()) : (int?)(null);
            if (warrantyType == null || warrantyType.Count == 0)
            {
                warrantyTypeCp = reportDetail.warrantyType;
            }
            // The type is sent as decimal digits via int.ToString.
            string warrantyTypes = warrantyTypeCp?.ToString();
            if (saveFlg == "5")
            {
                if (reportDetail.warrantyType != null && warrantyTypeCp == null)
                {
                    warrantyTypes = "@NULL@";
                }
                else if (warrantyTypeCp == reportDetail.warrantyType)
                {
                    // The equality test also holds when both sides are null, so with no stored
                    // type and none chosen nothing is sent. A type chosen where none was stored is
                    // sent as it is.
                    warrantyTypes = null;
                }
            }

            // Combobox entries are read the same way throughout: the first entry's data must be an
            // RComboboxModel whose code is not "-1", otherwise the value is null. The stored value
            // replaces this only when the lookup itself is null or empty, not when the choice is
            // "-1".
            var locCountryCode = this.findDataByID(14);
            var locCountryCodeCp = locCountryCode!=null && locCountryCode.Count > 0 
                &&  locCountryCode.First().data is RComboboxModel && ((RComboboxModel)locCountryCode.First().data).code != "-1"
                ?  ((RComboboxModel)locCountryCode.First().data).code : null;
            if (locCountryCode == null || locCountryCode.Count == 0)
            {
                locCountryCodeCp = reportDetail.locCountryCode;
            }
            // String diff rule, used for most text and code fields below. It applies only when the
            // stored value is non-empty: an empty current value then becomes "@NULL@", and an
            // ordinal-equal one becomes null. With stored "A", the entry "A" gives null, "" gives
            // "@NULL@" and "B" gives "B". With an empty stored value, the current value is sent as
            // it is.
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.locCountryCode))
            {
                if (string.IsNullOrEmpty(locCountryCodeCp))
                {
                    locCountryCodeCp = "@NULL@";
                }
                else if (locCountryCodeCp.Equals(reportDetail.locCountryCode))
                {
                    locCountryCodeCp = null;
                }
            }

            // The state code is diffed on its own, separately from the country, so changing only
            // the country sends the country code and null for the state.
            var locStateCode = this.findDataByID(15);
            var locStateCodeCp = locStateCode != null && locStateCode.Count > 0
                && locStateCode.First().data is RComboboxModel && ((RComboboxModel)locStateCode.First().data).code != "-1"
                ? ((RComboboxModel)locStateCode.First().data).code : null;
            if (locStateCode == null || locStateCode.Count == 0)
            {
                locStateCodeCp = reportDetail.locStateCode;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.locStateCode))
            {
                if (string.IsNullOrEmpty(locStateCodeCp))
                {
                    locStateCodeCp = "@NULL@";
                }
                else if (locStateCodeCp.Equals(reportDetail.locStateCode))
                {
                    locStateCodeCp = null;
                }
            }

            // Free-text entries are taken only when the data is a string. Any other data gives
            // null, and under diff that reads as clearing a stored city.
            var locCity = this.findDataByID(16);
            var locCityCp = locCity != null && locCity.Count > 0 && locCity.First().data is string
                ? locCity.First().data.ToString() : null;
            if (locCity == null || locCity.Count == 0)
            {
                locCityCp = reportDetail.locCity;
            }
            if (saveFlg == "5"  && !string.IsNullOrEmpty(reportDetail.locCity))
            {
                if (string.IsNullOrEmpty(locCityCp))
                {
                    locCityCp = "@NULL@";
                }
                else if (locCityCp.Equals(reportDetail.locCity))
                {
                    locCityCp = null;
                }
            }

            // In Copy mode, machineAttachmentCopy is both the fallback and the diff baseline;
            // other modes use machineAttachment.
            var machineAttachment = this.findDataByID(18);
            var machineAttachmentCp = machineAttachment != null && machineAttachment.Count > 0
                && machineAttachment.First().data is RComboboxModel && ((RComboboxModel)machineAttachment.First().data).code != "-1"
                ? ((RComboboxModel)machineAttachment.First().data).code : null;
            if (machineAttachment == null || machineAttachment.Count == 0)
            {
                machineAttachmentCp = this.mode == EditMode.Copy ? this.reportDetail.machineAttachmentCopy : this.reportDetail.machineAttachment;
            }
            if (saveFlg == "5")
            {
                // The baseline is chosen again with the same mode test, so the fallback and the
                // comparison always refer to the same stored field. When that field is empty, the
                // current code is sent without a diff.
                var machineAttachmentBefo = this.mode == EditMode.Copy ? this.reportDetail.machineAttachmentCopy : this.reportDetail.machineAttachment;
                if (!string.IsNullOrEmpty(machineAttachmentBefo))
                {
                    if (string.IsNullOrEmpty(machineAttachmentCp))
                    {
                        machineAttachmentCp = "@NULL@";
                    }
                    else if (machineAttachmentCp.Equals(machineAttachmentBefo))
                    {
                        machineAttachmentCp = null;
                    }
                }
            }

            // The attachment comment follows the city's string read and the string diff rule
            // against the stored attachmentComment.
            var attachmentComment = this.findDataByID(19);
            var attachmentCommentCp = attachmentComment != null && attachmentComment.Count > 0 
                && attachmentComment.First().data is string
                ? attachmentComment.First().data.ToString() : null;
            if (attachmentComment == null || attachmentComment.Count == 0)
            {
                attachmentCommentCp = reportDetail.attachmentComment;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.attachmentComment))
            {
                if (string.IsNullOrEmpty(attachmentCommentCp))
                {
                    attachmentCommentCp = "@NULL@";
                }
                else if (attachmentCommentCp.Equals(reportDetail.attachmentComment))
                {
                    attachmentCommentCp = null;
                }
            }

            // The industry follows the machine attachment's Copy-mode rule: laborSiteIndustryCopy
            // replaces laborSiteIndustry as both fallback and baseline.
            var laborSiteIndustry = this.findDataByID(20);
            var laborSiteIndustryCp = laborSiteIndustry != null && laborSiteIndustry.Count > 0
                && laborSiteIndustry.First().data is RComboboxModel && ((RComboboxModel)laborSiteIndustry.First().data).code != "-1"
                ? ((RComboboxModel)laborSiteIndustry.First().data).code : null;
            if (laborSiteIndustry == null || laborSiteIndustry.Count == 0)
            {
                laborSiteIndustryCp = this.mode == EditMode.Copy ? this.reportDetail.laborSiteIndustryCopy : this.reportDetail.laborSiteIndustry;
            }
            if (saveFlg == "5")
            {
                var laborSiteIndustryBefo = this.mode == EditMode.Copy ? this.reportDetail.laborSiteIndustryCopy : this.reportDetail.laborSiteIndustry;
                if (!string.IsNullOrEmpty(laborSiteIndustryBefo))
                {
                    if (string.IsNullOrEmpty(laborSiteIndustryCp))
                    {
                        laborSiteIndustryCp = "@NULL@";
                    }
                    else if (laborSiteIndustryCp.Equals(laborSiteIndustryBefo))
                    {
                        laborSiteIndustryCp = null;
                    }
                }
            }

            // The place comment also switches to laborPlaceCommentCopy in Copy mode, for both the
            // fallback and the comparison.
            var laborPlaceComment = this.findDataByID(21);
            var laborPlaceCommentCp = laborPlaceComment != null && laborPlaceComment.Count > 0 
                && laborPlaceComment.First().data is string
                ? laborPlaceComment.First().data.ToString() : null;
            if (laborPlaceComment == null || laborPlaceComment.Count == 0)
            {
                laborPlaceCommentCp = this.mode == EditMode.Copy ? this.reportDetail.laborPlaceCommentCopy : this.reportDetail.laborPlaceComment;
            }
            if (saveFlg == "5")
            {
                var laborPlaceCommentBefo = this.mode == EditMode.Copy ? this.reportDetail.laborPlaceCommentCopy : this.reportDetail.laborPlaceComment;
                if (!string.IsNullOrEmpty(laborPlaceCommentBefo))
                {
                    if (string.IsNullOrEmpty(laborPlaceCommentCp))
                    {
                        laborPlaceCommentCp = "@NULL@";
                    }
                    else if (laborPlaceCommentCp.Equals(laborPlaceCommentBefo))
                    {
                        laborPlaceCommentCp = null;
                    }
                }
            }

            // After the type test the value is read with an as-cast, so it is either the entry's
            // string or null; a null then counts as clearing a stored customer code.
            var customerCode = this.findDataByID(22);
            var customerCodeCp = customerCode != null && customerCode.Count > 0 
                && customerCode.First().data is string
                ? customerCode.First().data as string : null;
            if (customerCode == null || customerCode.Count == 0)
            {
                customerCodeCp = reportDetail.customerCode;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.customerCode))
            {
                if (string.IsNullOrEmpty(customerCodeCp))
                {
                    customerCodeCp = "@NULL@";
                }
                else if (customerCodeCp.Equals(reportDetail.customerCode))
                {
                    customerCodeCp = null;
                }
            }

            // Unlike the combobox codes above, the inspection type is carried as an int. An empty
            // code or "-1" leaves it null, and any other code must parse as an int or int.Parse
            // throws.
            var inspectionTypeId = this.findDataByID(29);
            int? inspectionTypeIdCp = null;
            if (inspectionTypeId == null || inspectionTypeId.Count == 0)
            {
                inspectionTypeIdCp = reportDetail.inspectionTypeId;
            }
            else if (inspectionTypeId.First().data is RComboboxModel && !string.IsNullOrEmpty(((RComboboxModel)inspectionTypeId.First().data).code)
                && ((RComboboxModel)inspectionTypeId.First().data).code != "-1")
            {
                inspectionTypeIdCp = int.Parse(((RComboboxModel)inspectionTypeId.First().data).code);
            }
            string inspectionTypeIds = inspectionTypeIdCp?.ToString();
            if (saveFlg == "5")
            {
                // Under diff only a stored type triggers a change: no choice gives "@NULL@" and
                // the same id gives null. With no stored type, the chosen id is sent as it is.
                if (reportDetail.inspectionTypeId != null)
                {
                    if (inspectionTypeIdCp == null)
                    {
                        inspectionTypeIds = "@NULL@";
                    }
                    else
                    {
                        if (inspectionTypeIdCp == reportDetail.inspectionTypeId) 
                        { 
                            inspectionTypeIds = null;
                        }
                    }
                }
            }

            // The result code uses the combobox read and the string diff rule against the stored
            // result.
            var result = this.findDataByID(30);
            var resultCp = result != null && result.Count > 0 
                && result.First().data is RComboboxModel && ((RComboboxModel)result.First().data).code != "-1"
                ? ((RComboboxModel)result.First().data).code : null;
            if (result == null || result.Count == 0)
            {
                resultCp = reportDetail.result;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.result))
            {
                if (string.IsNullOrEmpty(resultCp))
                {
                    resultCp = "@NULL@";
                }
                else if (resultCp.Equals(reportDetail.result))
                {
                    resultCp = null;
                }
            }

            // Entry ID 31 produces a pair of comma-joined lists. With no entry, the values held in
            // initInspectionItemId and initInspectionResult are reused, so the diff below sees no
            // change. When an entry exists, both lists start from null.
            var inspectionItem = this.findDataByID(31);
            string inspectionItemId = null, inspectionResult = null;
            if (inspectionItem == null || inspectionItem.Count == 0)
            {
                inspectionItemId = initInspectionItemId;
                inspectionResult = initInspectionResult;
            }
            else if (inspectionItem != null && inspectionItem.Count > 0
                && inspectionItem.First().data is List<Sw2ReportInputModel>)
            {
                var wkSw2ReportInputModels = inspectionItem.First().data as List<Sw2ReportInputModel>;
                // The condition reduces to reportIndex 4 for a sales company and reportIndex 0 to
                // 4 otherwise. Those layouts send every row's id together with one result code per
                // row; all other layouts send only the ids of rows whose data is true and leave
                // inspectionResult null.
                if ((reportDetail.salesCompanyFlg && reportIndex == 4) 
                    || (!reportDetail.salesCompanyFlg && (reportIndex == 0 
                    || reportIndex == 1 || reportIndex == 2 || reportIndex == 3 || reportIndex == 4)))
                {
                    // With rows of ids 5 and 7 whose codes are "2" and "-1", and "0" as the first
                    // choice in inspectionResultChoiceList, the result is inspectionItemId "5,7"
                    // and inspectionResult "2,0". A comma is added only once a value exists, so
                    // the lists never start with one.
                    for (int i = 0; i < wkSw2ReportInputModels.Count; i++)
                    {
                        var wkRComboboxModels = wkSw2ReportInputModels[i].data as RComboboxModel;
                        if (inspectionItemId != null)
                        {
                            inspectionItemId += ",";
                        }
                        if (inspectionResult != null)
                        {
                            inspectionResult += ",";
                        }
                        inspectionItemId += wkSw2ReportInputModels[i].id.ToString();
                        if (wkRComboboxModels != null && !wkRComboboxModels.code.Equals("-1"))
                        {
                            inspectionResult += wkRComboboxModels.code;
                        }
                        else
                        {
                            // A row with no choice, or with "-1", takes the first code of
                            // inspectionResultChoiceList, and First() throws if that list is
                            // empty. A null list appends nothing, but the string has then become
                            // empty rather than null, so the next row still adds its comma and the
                            // positions stay aligned.
                            inspectionResult += this.reportChoiceList.inspectionResultChoiceList?.First().code;
                        }
                    }
                }
                else
                {
                    // In this layout rows with ids 5, 6 and 7 where 6 is unchecked give "5,7".
                    // Rows whose data is not a bool are skipped like unchecked ones.
                    for (int i = 0; i < wkSw2ReportInputModels.Count; i++)
                    {
                        if (wkSw2ReportInputModels[i].data is bool && (bool)wkSw2ReportInputModels[i].data)
                        {
                            if (inspectionItemId != null)
                            {
                                inspectionItemId += ",";
                            }
                            inspectionItemId += wkSw2ReportInputModels[i].id.ToString();
                        }
                    }
                }
            }
            // The two lists are diffed as a pair: both become null only when each equals its
            // non-null initial value, so a change in either one sends both. Otherwise each part
            // that is now empty against a non-empty initial value becomes "@NULL@" on its own.
            if (saveFlg == "5")
            {
                if (initInspectionItemId != null && initInspectionItemId.Equals(inspectionItemId)
                && initInspectionResult != null && initInspectionResult.Equals(inspectionResult))
                {
                    inspectionItemId = null;
                    inspectionResult = null;
                }
                else
                {                    
                    if (string.IsNullOrEmpty(inspectionItemId) && !string.IsNullOrEmpty(initInspectionItemId))
                    {
                        inspectionItemId = "@NULL@";
                    }
                    if (string.IsNullOrEmpty(inspectionResult) && !string.IsNullOrEmpty(initInspectionResult))
                    {
                        inspectionResult = "@NULL@";
                    }
                }
            }

            // The stored comment ids are sent only for flags "3" to "6"; other flags send null for
            // both.
            string defectsProblemsDetailsCmid = null, inspectionCommentCmid = null;
            if (saveFlg == "3" || saveFlg == "4"|| saveFlg == "5" || saveFlg == "6")
            {
                defectsProblemsDetailsCmid = this.reportDetail.defectsProblemsDetailsCmid?.ToString();
                inspectionCommentCmid = this.reportDetail.inspectionCommentCmid?.ToString();
            }

            // The defects text uses the string diff rule against the stored
            // defectsProblemsDetails.
            var defectsProblemsDetails = this.findDataByID(32);
            var defectsProblemsDetailsCp = defectsProblemsDetails != null && defectsProblemsDetails.Count > 0 && defectsProblemsDetails.First().data is string
                ? defectsProblemsDetails.First().data.ToString() : null;
            if (defectsProblemsDetails == null || defectsProblemsDetails.Count == 0)
            {
                defectsProblemsDetailsCp = reportDetail.defectsProblemsDetails;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.defectsProblemsDetails))
            {
                if (string.IsNullOrEmpty(defectsProblemsDetailsCp))
                {
                    defectsProblemsDetailsCp = "@NULL@";
                }
                else if (defectsProblemsDetailsCp.Equals(reportDetail.defectsProblemsDetails))
                {
                    defectsProblemsDetailsCp = null;
                    // An unchanged text also drops its comment id under diff. A changed or cleared
                    // text is sent with the stored id still attached.
                    defectsProblemsDetailsCmid = null;
                }
            }

            // The inspection comment follows the defects text, and its stored comment id is
            // dropped together with an unchanged text.
            var inspectionComment = this.findDataByID(33);
            var inspectionCommentCp = inspectionComment != null && inspectionComment.Count > 0 
                && inspectionComment.First().data is string
                ? inspectionComment.First().data.ToString() : null;
            if (inspectionComment == null || inspectionComment.Count == 0)
            {
                inspectionCommentCp = reportDetail.inspectionComment;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.inspectionComment))
            {
                if (string.IsNullOrEmpty(inspectionCommentCp))
                {
                    inspectionCommentCp = "@NULL@";
                }
                else if (inspectionCommentCp.Equals(reportDetail.inspectionComment))
                {
                    inspectionCommentCp = null;
                    inspectionCommentCmid = null;
                }
            }

            // The delivery type is read from entry ID 888 with the combobox rule and diffed
            // against the stored deliveryType.
            var deliveryType = this.findDataByID(888);
            var deliveryTypeCp = deliveryType != null && deliveryType.Count > 0 
                && deliveryType.First().data is RComboboxModel && ((RComboboxModel)deliveryType.First().data).code != "-1"
                ? ((RComboboxModel)deliveryType.First().data).code : null;
            if (deliveryType == null || deliveryType.Count == 0)
            {
                deliveryTypeCp = reportDetail.deliveryType;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.deliveryType))
            {
                if (string.IsNullOrEmpty(deliveryTypeCp))
                {
                    deliveryTypeCp = "@NULL@";
                }
                else if (deliveryTypeCp.Equals(reportDetail.deliveryType))
                {
                    deliveryTypeCp = null;
                }
            }

            // The technical type uses the same combobox read and string diff rule against the
            // stored technicalType.
            var technicalType = this.findDataByID(35);
            var technicalTypeCp = technicalType != null && technicalType.Count > 0 
                && technicalType.First().data is RComboboxModel && ((RComboboxModel)technicalType.First().data).code != "-1"
                ? ((RComboboxModel)technicalType.First().data).code : null;
            if (technicalType == null || technicalType.Count == 0)
            {
                technicalTypeCp = reportDetail.technicalType;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.technicalType))
            {
                if (string.IsNullOrEmpty(technicalTypeCp))
                {
                    technicalTypeCp = "@NULL@";
                }
                else if (technicalTypeCp.Equals(reportDetail.technicalType))
                {
                    technicalTypeCp = null;
                }
            }

            // The campaign number accepts any non-null data through ToString, not only strings, so
            // a numeric entry is sent as its text.
            var campaignNo = this.findDataByID(36);
            var campaignNoCp = campaignNo != null && campaignNo.Count > 0 
                && campaignNo.First().data != null ? campaignNo.First().data.ToString() : null;
            if (campaignNo == null || campaignNo.Count == 0)
            {
                campaignNoCp = reportDetail.campaignNo;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.campaignNo))
            {
                if (string.IsNullOrEmpty(campaignNoCp))
                {
                    campaignNoCp = "@NULL@";
                }
                else if (campaignNoCp.Equals(reportDetail.campaignNo))
                {
                    campaignNoCp = null;
                }
            }

            // Date-time fields keep their day and their time in separate entries under one ID.
            // With no entry at all, the stored value is formatted and sent without any diff, even
            // when saveFlg is "5".
            var failureOccurDate = this.findDataByID(38);
            string failureOccurDateTime = null;
            if (failureOccurDate == null || failureOccurDate.Count == 0)
            {
                failureOccurDateTime = reportDetail.failureOccurDate?.ToString("yyyy/MM/dd HH:mm");
            }
            if (failureOccurDate != null && failureOccurDate.Count > 0)
            {
                TimeModel timeModel = null;
                DateTime? failureOccurDateCp = null;
                // When several entries of one kind exist, the last DateTime and the last TimeModel
                // met in the loop win.
                foreach (var item in failureOccurDate)
                {
                    if (item.data != null && item.data is DateTime)
                    {
                        failureOccurDateCp = item.data as DateTime?;
                    }
                    else if (item.data != null && item.data is TimeModel)
                    {
                        var wkFailureOccurDateUpload = item.data as TimeModel;
                        if (wkFailureOccurDateUpload != null)
                        {
                            timeModel = wkFailureOccurDateUpload;
                        }
                    }
                }
                // The time is used only when both hour and minute are set, and seconds are always
                // 0. Hour 9 and minute 5 give text ending in " 09:05" in the "yyyy/MM/dd HH:mm"
                // form.
                if (failureOccurDateCp != null)
                {
                    if (timeModel != null && timeModel.hour != null && timeModel.minute != null)
                    {
                        if (saveFlg == "5")
                        {
                            // The diff compares the hour and minute from timeModel.
                            if (this.reportDetail.failureOccurDate != null
                                && this.reportDetail.failureOccurDate.Value.Year == failureOccurDateCp.Value.Year
                                && this.reportDetail.failureOccurDate.Value.Month == failureOccurDateCp.Value.Month
                                && this.reportDetail.failureOccurDate.Value.Day == failureOccurDateCp.Value.Day
                                && this.reportDetail.failureOccurDate.Value.Hour == timeModel.hour.Value
                                && this.reportDetail.failureOccurDate.Value.Minute == timeModel.minute.Value)
                            {
                                failureOccurDateTime = null;
                            }
                            else
                            {
                                failureOccurDateTime = new DateTime(failureOccurDateCp.Value.Year, failureOccurDateCp.Value.Month, failureOccurDateCp.Value.Day, timeModel.hour.Value, timeModel.minute.Value, 0).ToString("yyyy/MM/dd HH:mm");
                            }
                        }
                        else
                        {
                            failureOccurDateTime = new DateTime(failureOccurDateCp.Value.Year, failureOccurDateCp.Value.Month, failureOccurDateCp.Value.Day, timeModel.hour.Value, timeModel.minute.Value, 0).ToString("yyyy/MM/dd HH:mm");
                        }
                    }
                    else
                    {
                        // Without a complete time, only the day is compared, so an unchanged day
                        // sends null even when the stored time differs. A changed day is sent at
                        // 00:00.
                        if (saveFlg == "5")
                        {
                            if (this.reportDetail.failureOccurDate != null
                                    && this.reportDetail.failureOccurDate.Value.Year == failureOccurDateCp.Value.Year
                                    && this.reportDetail.failureOccurDate.Value.Month == failureOccurDateCp.Value.Month
                                    && this.reportDetail.failureOccurDate.Value.Day == failureOccurDateCp.Value.Day)
                            {
                                failureOccurDateTime = null;
                            }
                            else
                            {
                                failureOccurDateTime = new DateTime(failureOccurDateCp.Value.Year, failureOccurDateCp.Value.Month, failureOccurDateCp.Value.Day).ToString("yyyy/MM/dd HH:mm");
                            }
                        }
                        else
                        {
                            failureOccurDateTime = new DateTime(failureOccurDateCp.Value.Year, failureOccurDateCp.Value.Month, failureOccurDateCp.Value.Day).ToString("yyyy/MM/dd HH:mm");
                        }
                    }
                }
                else 
                {
                    // An entry without a date clears a stored value under diff. In every other
                    // such case failureOccurDateTime keeps the null it started with, so nothing is
                    // sent.
                    if (saveFlg == "5")
                    {
                        if (this.reportDetail.failureOccurDate != null)
                        {
                            failureOccurDateTime = "@NULL@";
                        }
                    }
                }
            }

            // The dealer claim number follows the string read and the string diff rule against the
            // stored dealerClaimNo.
            var dealerClaimNo = this.findDataByID(40);
            var dealerClaimNoCp = dealerClaimNo != null && dealerClaimNo.Count > 0 
                && dealerClaimNo.First().data is string ? dealerClaimNo.First().data.ToString() : null;
            if (dealerClaimNo == null || dealerClaimNo.Count == 0)
            {
                dealerClaimNoCp = reportDetail.dealerClaimNo;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.dealerClaimNo))
            {
                if (string.IsNullOrEmpty(dealerClaimNoCp))
                {
                    dealerClaimNoCp = "@NULL@";
                }
                else if (dealerClaimNoCp.Equals(reportDetail.dealerClaimNo))
                {
                    dealerClaimNoCp = null;
                }
            }

            // The repair date repeats the failure-date logic. The ternary yields the stored value
            // only when there is no entry, and null otherwise until the loop below decides.
            var repairDate = this.findDataByID(39);
            string repairDateTime = repairDate == null || repairDate.Count == 0 ? reportDetail.repairDate?.ToString("yyyy/MM/dd HH:mm") : null;
            if (repairDate != null && repairDate.Count > 0)
            {
                TimeModel timeModel = null;
                DateTime? repairDateCp = null;
                foreach (var item in repairDate)
                {
                    if (item.data != null && item.data is DateTime)
                    {
                        repairDateCp = item.data as DateTime?;
                    }
                    else if (item.data != null && item.data is TimeModel)
                    {
                        var wkRepairDateItemUpload = item.data as TimeModel;
                        if (wkRepairDateItemUpload != null)
                        {
                            timeModel = wkRepairDateItemUpload;
                        }
                    }
                }
                if (repairDateCp != null)
                {
                    if (timeModel != null && timeModel.hour != null && timeModel.minute != null)
                    {
                        if (saveFlg == "5")
                        {
                            if (this.reportDetail.repairDate != null
                                && this.reportDetail.repairDate.Value.Year == repairDateCp.Value.Year
                                && this.reportDetail.repairDate.Value.Month == repairDateCp.Value.Month
                                && this.reportDetail.repairDate.Value.Day == repairDateCp.Value.Day
                                && this.reportDetail.repairDate.Value.Hour == timeModel.hour.Value
                                && this.reportDetail.repairDate.Value.Minute == timeModel.minute.Value)
                            {
                                repairDateTime = null;
                            }
                            else
                            {
                                repairDateTime = new DateTime(repairDateCp.Value.Year, repairDateCp.Value.Month, repairDateCp.Value.Day, timeModel.hour.Value, timeModel.minute.Value, 0).ToString("yyyy/MM/dd HH:mm");
                            }
                        }
                        else
                        {
                            repairDateTime = new DateTime(repairDateCp.Value.Year, repairDateCp.Value.Month, repairDateCp.Value.Day, timeModel.hour.Value, timeModel.minute.Value, 0).ToString("yyyy/MM/dd HH:mm");
                        }
                    }
                    else
                    {
                        if (saveFlg == "5")
                        {
                            if (this.reportDetail.repairDate != null
                                    && this.reportDetail.repairDate.Value.Year == repairDateCp.Value.Year
                                    && this.reportDetail.repairDate.Value.Month == repairDateCp.Value.Month
                                    && this.reportDetail.repairDate.Value.Day == repairDateCp.Value.Day)
                            {
                                repairDateTime = null;
                            }
                            else
                            {
                                repairDateTime = new DateTime(repairDateCp.Value.Year, repairDateCp.Value.Month, repairDateCp.Value.Day).ToString("yyyy/MM/dd HH:mm");
                            }
                        }
                        else
                        {
                            repairDateTime = new DateTime(repairDateCp.Value.Year, repairDateCp.Value.Month, repairDateCp.Value.Day).ToString("yyyy/MM/dd HH:mm");
                        }
                    }
                }
                else
                {
                    if (saveFlg == "5")
                    {
                        if (this.reportDetail.repairDate != null)
                        {
                            repairDateTime = "@NULL@";
                        }
                    }
                }
            }

            // The prime parts number uses the string read and the string diff rule against
            // primePartsNumber.
            var primePartsNumber = this.findDataByID(41);
            var primePartsNumberCp = primePartsNumber != null && primePartsNumber.Count > 0 
                && primePartsNumber.First().data is string ? primePartsNumber.First().data.ToString() : null;
            if (primePartsNumber == null || primePartsNumber.Count == 0)
            {
                primePartsNumberCp = reportDetail.primePartsNumber;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.primePartsNumber))
            {
                if (string.IsNullOrEmpty(primePartsNumberCp))
                {
                    primePartsNumberCp = "@NULL@";
                }
                else if (primePartsNumberCp.Equals(reportDetail.primePartsNumber))
                {
                    primePartsNumberCp = null;
                }
            }

            // The prime parts name is handled the same way against primePartsName.
            var primePartsName = this.findDataByID(42);
            var primePartsNameCp = primePartsName != null && primePartsName.Count > 0
                && primePartsName.First().data is string ? primePartsName.First().data.ToString() : null;
            if (primePartsName == null || primePartsName.Count == 0)
            {
                primePartsNameCp = reportDetail.primePartsName;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.primePartsName))
            {
                if (string.IsNullOrEmpty(primePartsNameCp))
                {
                    primePartsNameCp = "@NULL@";
                }
                else if (primePartsNameCp.Equals(reportDetail.primePartsName))
                {
                    primePartsNameCp = null;
                }
            }

            // These comment ids follow the same rule as the inspection ones: they are filled only
            // for flags "3" to "6" and are dropped with their text when it is unchanged under
            // diff.
            string matterNameCmid = null, failureContentsCmid = null, repairContestsCmid = null;
            if (saveFlg == "3" || saveFlg == "4" || saveFlg == "5" || saveFlg == "6")
            {
                matterNameCmid = this.reportDetail.matterNameCmid?.ToString();
                failureContentsCmid = this.reportDetail.failureContentsCmid?.ToString();
                repairContestsCmid = this.reportDetail.repairContestsCmid?.ToString();
            }
            
            // The matter name clears matterNameCmid as well when it equals the stored text.
            var matterName = this.findDataByID(43);
            var matterNameCp = matterName != null && matterName.Count > 0 
                && matterName.First().data is string ? matterName.First().data.ToString() : null;
            if (matterName == null || matterName.Count == 0)
            {
                matterNameCp = reportDetail.matterName;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.matterName))
            {
                if (string.IsNullOrEmpty(matterNameCp))
                {
                    matterNameCp = "@NULL@";
                }
                else if (matterNameCp.Equals(reportDetail.matterName))
                {
                    matterNameCp = null;
                    matterNameCmid = null;
                }
            }

            // The failure text clears failureContentsCmid as well when it is unchanged.
            var failureContents = this.findDataByID(44);
            var failureContentsCp = failureContents != null && failureContents.Count > 0 
                && failureContents.First().data is string ? failureContents.First().data.ToString() : null;
            if (failureContents == null || failureContents.Count == 0)
            {
                failureContentsCp = reportDetail.failureContents;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.failureContents))
            {
                if (string.IsNullOrEmpty(failureContentsCp))
                {
                    failureContentsCp = "@NULL@";
                }
                else if (failureContentsCp.Equals(reportDetail.failureContents))
                {
                    failureContentsCp = null;
                    failureContentsCmid = null;
                }
            }

            // The repair text clears repairContestsCmid as well when it is unchanged.
            var repairContests = this.findDataByID(45);
            var repairContestsCp = repairContests != null && repairContests.Count > 0 
                && repairContests.First().data is string ? repairContests.First().data.ToString() : null;
            if (repairContests == null || repairContests.Count == 0)
            {
                repairContestsCp = reportDetail.repairContests;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.repairContests))
            {
                if (string.IsNullOrEmpty(repairContestsCp))
                {
                    repairContestsCp = "@NULL@";
                }
                else if (repairContestsCp.Equals(reportDetail.repairContests))
                {
                    repairContestsCp = null;
                    repairContestsCmid = null;
                }
            }

            // The must-answer flag needs bool data, because the unboxing cast throws otherwise. A
            // null or empty lookup short-circuits to "0", which the fallback then replaces with
            // the stored flag.
            var mustAnswer = this.findDataByID(49);
            var mustAnswerCp = mustAnswer != null && mustAnswer.Count > 0 
                && (bool)mustAnswer.First().data ? "1" : "0";
            if (mustAnswer == null || mustAnswer.Count == 0)
            {
                mustAnswerCp = reportDetail.mustAnswer ? "1" : "0";
            }
            if (saveFlg == "5")
            {
                if (mustAnswerCp.Equals(reportDetail.mustAnswer ? "1" : "0"))
                {
                    mustAnswerCp = null;
                }
            }

            // The contact time uses entry ID 599999 and the "yyyy-MM-dd HH:mm:ss" form. Unlike the
            // failure date, the time is used only when hour, minute and second are all set, and
            // the diff compares down to the second.
            var contactDate = this.findDataByID(599999);
            string contactDateResult = null;
            if (contactDate == null || contactDate.Count == 0)
            {
                contactDateResult = reportDetail.contactDate?.ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (contactDate != null && contactDate.Count > 0)
            {
                TimeModel timeModel = null;
                DateTime? contactDateCp = null;
                foreach (var item in contactDate)
                {
                    if (item.data != null && item.data is DateTime)
                    {
                        contactDateCp = item.data as DateTime?;
                    }
                    else if (item.data != null && item.data is TimeModel)
                    {
                        var wkContactDateUpload = item.data as TimeModel;
                        if (wkContactDateUpload != null)
                        {
                            timeModel = wkContactDateUpload;
                        }
                    }
                }
                if (contactDateCp != null)
                {
                    // A missing second makes the whole time ignored: the day alone is compared,
                    // and a changed day is sent at 00:00:00.
                    if (timeModel != null && timeModel.hour != null && timeModel.minute != null && timeModel.second != null)
                    {
                        if (saveFlg == "5")
                        {
                            if (this.reportDetail.contactDate != null
                                && this.reportDetail.contactDate.Value.Year == contactDateCp.Value.Year
                                && this.reportDetail.contactDate.Value.Month == contactDateCp.Value.Month
                                && this.reportDetail.contactDate.Value.Day == contactDateCp.Value.Day
                                && this.reportDetail.contactDate.Value.Hour == timeModel.hour.Value
                                && this.reportDetail.contactDate.Value.Minute == timeModel.minute.Value
                                && this.reportDetail.contactDate.Value.Second == timeModel.second.Value)
                            {
                                contactDateResult = null;
                            }
                            else
                            {
                                contactDateResult = new DateTime(contactDateCp.Value.Year, contactDateCp.Value.Month, contactDateCp.Value.Day, timeModel.hour.Value, timeModel.minute.Value, timeModel.second.Value).ToString("yyyy-MM-dd HH:mm:ss");
                            }
                        }
                        else
                        {
                            contactDateResult = new DateTime(contactDateCp.Value.Year, contactDateCp.Value.Month, contactDateCp.Value.Day, timeModel.hour.Value, timeModel.minute.Value, timeModel.second.Value).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }
                    else
                    {
                        if (saveFlg == "5")
                        {
                            if (this.reportDetail.contactDate != null
                                    && this.reportDetail.contactDate.Value.Year == contactDateCp.Value.Year
                                    && this.reportDetail.contactDate.Value.Month == contactDateCp.Value.Month
                                    && this.reportDetail.contactDate.Value.Day == contactDateCp.Value.Day)
                            {
                                contactDateResult = null;
                            }
                            else
                            {
                                contactDateResult = new DateTime(contactDateCp.Value.Year, contactDateCp.Value.Month, contactDateCp.Value.Day).ToString("yyyy-MM-dd HH:mm:ss");
                            }
                        }
                        else
                        {
                            contactDateResult = new DateTime(contactDateCp.Value.Year, contactDateCp.Value.Month, contactDateCp.Value.Day).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }
                }
                else
                {
                    if (saveFlg == "5")
                    {
                        if (this.reportDetail.contactDate != null)
                        {
                            contactDateResult = "@NULL@";
                        }
                    }
                }
            }

            // The site arrival time repeats the contact-time logic for entry ID 51 against the
            // stored siteArrivalTime, including the fallback without a diff when there is no
            // entry.
            var siteArrivalTime = this.findDataByID(51);
            string siteArrivalTimeResult = null;
            if (siteArrivalTime == null || siteArrivalTime.Count == 0)
            {
                siteArrivalTimeResult = reportDetail.siteArrivalTime?.ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (siteArrivalTime != null && siteArrivalTime.Count > 0)
            {
                TimeModel timeModel = null;
                DateTime? siteArrivalTimeCp = null;
                foreach (var item in siteArrivalTime)
                {
                    if (item.data != null && item.data is DateTime)
                    {
                        siteArrivalTimeCp = item.data as DateTime?;
                    }
                    else if (item.data != null && item.data is TimeModel)
                    {
                        var wkSiteArrivalTimeUpload = item.data as TimeModel;
                        if (wkSiteArrivalTimeUpload != null)
                        {
                            timeModel = wkSiteArrivalTimeUpload;
                        }
                    }
                }
                if (siteArrivalTimeCp != null)
                {
                    if (timeModel != null && timeModel.hour != null && timeModel.minute != null && timeModel.second != null)
                    {
                        if (saveFlg == "5")
                        {
                            if (this.reportDetail.siteArrivalTime != null
                                && this.reportDetail.siteArrivalTime.Value.Year == siteArrivalTimeCp.Value.Year
                                && this.reportDetail.siteArrivalTime.Value.Month == siteArrivalTimeCp.Value.Month
                                && this.reportDetail.siteArrivalTime.Value.Day == siteArrivalTimeCp.Value.Day
                                && this.reportDetail.siteArrivalTime.Value.Hour == timeModel.hour.Value
                                && this.reportDetail.siteArrivalTime.Value.Minute == timeModel.minute.Value
                                && this.reportDetail.siteArrivalTime.Value.Second == timeModel.second.Value)
                            {
                                siteArrivalTimeResult = null;
                            }
                            else
                            {
                                siteArrivalTimeResult = new DateTime(siteArrivalTimeCp.Value.Year, siteArrivalTimeCp.Value.Month, siteArrivalTimeCp.Value.Day, timeModel.hour.Value, timeModel.minute.Value, timeModel.second.Value).ToString("yyyy-MM-dd HH:mm:ss");
                            }
                        }
                        else
                        {
                            siteArrivalTimeResult = new DateTime(siteArrivalTimeCp.Value.Year, siteArrivalTimeCp.Value.Month, siteArrivalTimeCp.Value.Day, timeModel.hour.Value, timeModel.minute.Value, timeModel.second.Value).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }
                    else
                    {
                        if (saveFlg == "5")
                        {
                            if (this.reportDetail.siteArrivalTime != null
                                    && this.reportDetail.siteArrivalTime.Value.Year == siteArrivalTimeCp.Value.Year
                                    && this.reportDetail.siteArrivalTime.Value.Month == siteArrivalTimeCp.Value.Month
                                    && this.reportDetail.siteArrivalTime.Value.Day == siteArrivalTimeCp.Value.Day)
                            {
                                siteArrivalTimeResult = null;
                            }
                            else
                            {
                                siteArrivalTimeResult = new DateTime(siteArrivalTimeCp.Value.Year, siteArrivalTimeCp.Value.Month, siteArrivalTimeCp.Value.Day).ToString("yyyy-MM-dd HH:mm:ss");
                            }
                        }
                        else
                        {
                            siteArrivalTimeResult = new DateTime(siteArrivalTimeCp.Value.Year, siteArrivalTimeCp.Value.Month, siteArrivalTimeCp.Value.Day).ToString("yyyy-MM-dd HH:mm:ss");
                        }
                    }
                }
                else
                {
                    if (saveFlg == "5")
                    {
                        if (this.reportDetail.siteArrivalTime != null)
                        {
                            siteArrivalTimeResult = "@NULL@";
                        }
                    }
                }
            }

            // The repair type is read from entry ID 510 with the combobox rule and diffed against
            // the stored repairType.
            var repairType = this.findDataByID(510);
            var repairTypeCp = repairType != null && repairType.Count > 0 
                && repairType.First().data is RComboboxModel && ((RComboboxModel)repairType.First().data).code != "-1"
                ? ((RComboboxModel)repairType.First().data).code : null;
            if (repairType == null || repairType.Count == 0)
            {
                repairTypeCp = reportDetail.repairType;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.repairType))
            {
                if (string.IsNullOrEmpty(repairTypeCp))
                {
                    repairTypeCp = "@NULL@";
                }
                else if (repairTypeCp.Equals(reportDetail.repairType))
                {
                    repairTypeCp = null;
                }
            }

            // Parts arrangement, parts exchange and machine state below are three more combobox
            // fields, each diffed against the stored field of the same name.
            var partsArrangeWithOrWithout = this.findDataByID(52);
            var partsArrangeWithOrWithoutCp = partsArrangeWithOrWithout != null && partsArrangeWithOrWithout.Count > 0 
                && partsArrangeWithOrWithout.First().data is RComboboxModel && ((RComboboxModel)partsArrangeWithOrWithout.First().data).code != "-1"
                ? ((RComboboxModel)partsArrangeWithOrWithout.First().data).code : null;
            if (partsArrangeWithOrWithout == null || partsArrangeWithOrWithout.Count == 0)
            {
                partsArrangeWithOrWithoutCp = reportDetail.partsArrangeWithOrWithout;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.partsArrangeWithOrWithout))
            {
                if (string.IsNullOrEmpty(partsArrangeWithOrWithoutCp))
                {
                    partsArrangeWithOrWithoutCp = "@NULL@";
                }
                else if (partsArrangeWithOrWithoutCp.Equals(reportDetail.partsArrangeWithOrWithout))
                {
                    partsArrangeWithOrWithoutCp = null;
                }
            }

            // The parts exchange code is diffed against the stored partsExchange.
            var partsExchange = this.findDataByID(53);
            var partsExchangeCp = partsExchange != null && partsExchange.Count > 0 
                && partsExchange.First().data is RComboboxModel && ((RComboboxModel)partsExchange.First().data).code != "-1"
                ? ((RComboboxModel)partsExchange.First().data).code : null;
            if (partsExchange == null || partsExchange.Count == 0)
            {
                partsExchangeCp = reportDetail.partsExchange;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.partsExchange))
            {
                if (string.IsNullOrEmpty(partsExchangeCp))
                {
                    partsExchangeCp = "@NULL@";
                }
                else if (partsExchangeCp.Equals(reportDetail.partsExchange))
                {
                    partsExchangeCp = null;
                }
            }

            // The machine state code is diffed against the stored machineState.
            var machineState = this.findDataByID(54);
            var machineStateCp = machineState != null && machineState.Count > 0 
                && machineState.First().data is RComboboxModel && ((RComboboxModel)machineState.First().data).code != "-1"
                ? ((RComboboxModel)machineState.First().data).code : null;
            if (machineState == null || machineState.Count == 0)
            {
                machineStateCp = reportDetail.machineState;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.machineState))
            {
                if (string.IsNullOrEmpty(machineStateCp))
                {
                    machineStateCp = "@NULL@";
                }
                else if (machineStateCp.Equals(reportDetail.machineState))
                {
                    machineStateCp = null;
                }
            }

            // The parts grid for entry ID 102 is read from the entry's itemSource, not from its
            // data.
            var partsInfoList = this.findDataByID(102);
            List<PartsInfoModel> partsInfoListCp = null;
            string partsInfoListModify = "0";
            // With no grid entry the stored list itself is reused, so under diff it compares equal
            // to itself and is sent as null.
            if (partsInfoList == null || partsInfoList.Count == 0)
            {
                partsInfoListCp = reportDetail.partsInfoList;
            }
            if (partsInfoList != null && partsInfoList.Count > 0)
            {
                // The itemSource must be an ObservableCollection of PartsInfomationModel for the
                // as-cast to yield a collection.
                var wkPartsInfoGrid = partsInfoList.First().itemSource as ObservableCollection<PartsInfomationModel>;
                for (int i = 0; i < wkPartsInfoGrid.Count; i++)
                {
                    var m = wkPartsInfoGrid[i];
                    // A row counts only when it has a parts number or at least one of its items
                    // exists. The result list is created at the first such row, so a grid with no
                    // filled rows yields null.
                    if (m.acceptNoItem != null
                        || !string.IsNullOrEmpty(m.partsNumber)
                        || m.partsNameItem != null
                        || m.listPriceItem != null
                        || m.shipmentDateItem != null
                        || m.entryQtyItem != null
                        || m.failureProductSerialNoItem != null
                        || m.orderDateItem != null
                        || m.brandNewSerialNoItem != null
                        || m.arrivalDateItem != null
                        || m.inspectionItem != null
                        )
                    {
                        if (partsInfoListCp == null)
                        {
                            partsInfoListCp = new List<PartsInfoModel>();
                        }
                        // The list price and the quantity are parsed from the item text;
                        // double.Parse uses the current culture, and text that is not a number
                        // makes either parse throw.
                        double? listPrice = null;
                        if (m.listPriceItem != null && m.listPriceItem.data != null)
                        {
                            listPrice = double.Parse(m.listPriceItem.data.ToString());
                        }
                        int? entryQty = null;
                        if (m.entryQtyItem != null && m.entryQtyItem.data != null)
                        {
                            entryQty = int.Parse(m.entryQtyItem.data.ToString());
                        }
                        // partsInfoLineNo is the row's grid position plus one, so skipped blank
                        // rows still use up numbers: with row 0 blank and row 1 filled, the only
                        // entry gets line number 2. The date items are cast straight to DateTime?,
                        // which throws for other data.
                        partsInfoListCp.Add(new PartsInfoModel
                        {
                            partsInfoLineNo = i + 1,
                            acceptNo = m.acceptNoItem == null || m.acceptNoItem.data == null ? null : m.acceptNoItem.data.ToString(),
                            partsNumber = m.partsNumber,
                            partsName = m.partsNameItem == null || m.partsNameItem.data == null ? null : m.partsNameItem.data.ToString(),
                            listPrice = listPrice,
                            shipmentDate = m.shipmentDateItem == null ? (DateTime?)(null) : (DateTime?)m.shipmentDateItem.data,
                            entryQty = entryQty,
                            failureProductSerialNo = m.failureProductSerialNoItem == null || m.failureProductSerialNoItem.data == null ? null : m.failureProductSerialNoItem.data.ToString(),
                            orderDate = m.orderDateItem == null ? null : (DateTime?)m.orderDateItem.data,
                            brandNewSerialNo = m.brandNewSerialNoItem == null || m.brandNewSerialNoItem.data == null ? null : m.brandNewSerialNoItem.data.ToString(),
                            arrivalDate = m.arrivalDateItem == null ? null : (DateTime?)m.arrivalDateItem.data,
                            inspectionItem = m.inspectionItem == null || m.inspectionItem.data == null || !(m.inspectionItem.data is RComboboxModel) || ((RComboboxModel)m.inspectionItem.data).code == "-1" ? null : ((RComboboxModel)m.inspectionItem.data).code,
                        });
                    }
                }
            }
            // Under diff the list is compared row by row with the stored one, and an identical
            // list, with dates matched by day only, is sent as null. Lists of different length, or
            // a list where none was stored, are sent whole.
            if (saveFlg == "5")
            {
                if (partsInfoListCp != null && reportDetail.partsInfoList != null)
                {
                    if (partsInfoListCp.Count == reportDetail.partsInfoList.Count)
                    {
                        // sameFlg starts true, and any failed row test sets it false and leaves
                        // the loop. Only a full pass with every row equal nulls the list.
                        bool sameFlg = true;
                        for (int i = 0; i < partsInfoListCp.Count; i++)
                        {
                            if (!sameFlg)
                            {
                                break;
                            }
                            var m = partsInfoListCp[i];
                            var m2 = reportDetail.partsInfoList[i];

                            // Rows are paired by position, not by line number, and every non-date
                            // field must be equal.
                            if (m.partsInfoLineNo == m2.partsInfoLineNo
                            && m.acceptNo == m2.acceptNo
                            && m.partsNumber == m2.partsNumber
                            && m.partsName == m2.partsName
                            && m.listPrice == m2.listPrice
                            && m.entryQty == m2.entryQty
                            && m.failureProductSerialNo == m2.failureProductSerialNo
                            && m.brandNewSerialNo == m2.brandNewSerialNo
                            && m.inspectionItem == m2.inspectionItem
                            )
                            {
                                // Each date must be present on both sides or absent on both; when
                                // both are present, they must fall on the same day.
                                if (m.shipmentDate != null)
                                {
                                    if (m2.shipmentDate == null)
                                    {
                                        sameFlg = false;
                                        break;

                                    }
                                }
                                else
                                {
                                    if (m2.shipmentDate != null) 
                                    {
                                        sameFlg = false;
                                        break;
                                    }
                                }
                                if (m.shipmentDate != null && m2.shipmentDate != null)
                                {
                                    if (m.shipmentDate.Value.Year != m2.shipmentDate.Value.Year
                                    || m.shipmentDate.Value.Month != m2.shipmentDate.Value.Month
                                    || m.shipmentDate.Value.Day != m2.shipmentDate.Value.Day)
                                    {
                                        sameFlg = false;
                                        break;
                                    }
                                }

                                if (m.orderDate != null)
                                {
                                    if (m2.orderDate == null)
                                    {
                                        sameFlg = false;
                                        break;

                                    }
                                }
                                else
                                {
                                    if (m2.orderDate != null)
                                    {
                                        sameFlg = false;
                                        break;
                                    }
                                }
                                if (m.orderDate != null && m2.orderDate != null)
                                {
                                    if (m.orderDate.Value.Year != m2.orderDate.Value.Year
                                    || m.orderDate.Value.Month != m2.orderDate.Value.Month
                                    || m.orderDate.Value.Day != m2.orderDate.Value.Day)
                                    {
                                        sameFlg = false;
                                        break;
                                    }
                                }

                                if (m.arrivalDate != null)
                                {
                                    if (m2.arrivalDate == null)
                                    {
                                        sameFlg = false;
                                        break;

                                    }
                                }
                                else
                                {
                                    if (m2.arrivalDate != null)
                                    {
                                        sameFlg = false;
                                        break;
                                    }
                                }
                                if (m.arrivalDate != null && m2.arrivalDate != null)
                                {
                                    if (m.arrivalDate.Value.Year != m2.arrivalDate.Value.Year
                                    || m.arrivalDate.Value.Month != m2.arrivalDate.Value.Month
                                    || m.arrivalDate.Value.Day != m2.arrivalDate.Value.Day)
                                    {
                                        sameFlg = false;
                                        break;
                                    }
                                }
                                // continue skips the mismatch marking below, so reaching it means
                                // a non-date field differed.
                                continue;
                            }
                            sameFlg = false;
                            break;
                        }
                        if (sameFlg)
                        {
                            partsInfoListCp = null;
                        }
                    }
                }
                else if (partsInfoListCp == null && reportDetail.partsInfoList != null && reportDetail.partsInfoList.Count > 0)
                {
                    // When the grid yields no filled row but a stored list with rows exists, a
                    // null list goes out together with partsInfoListModify "1". In every other
                    // case, including every save without diff, it stays "0".
                    partsInfoListModify = "1";
                }
            }

            // Three groups of five combobox codes follow: IDs 59, 56, 57, 58 and 60, then 64, 61,
            // 62, 63 and 65, then 69, 66, 67, 68 and 70. Each uses the combobox read and the
            // string diff rule against its numbered stored field.
            var tpnoId1 = this.findDataByID(59);
            var tpnoId1Cp = tpnoId1 != null && tpnoId1.Count > 0 && tpnoId1.First().data is RComboboxModel && ((RComboboxModel)tpnoId1.First().data).code != "-1" ? ((RComboboxModel)tpnoId1.First().data).code : null;
            if (tpnoId1 == null || tpnoId1.Count == 0)
            {
                tpnoId1Cp = reportDetail.tpnoId1;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.tpnoId1))
            {
                if (string.IsNullOrEmpty(tpnoId1Cp))
                {
                    tpnoId1Cp = "@NULL@";
                }
                else if (tpnoId1Cp.Equals(reportDetail.tpnoId1))
                {
                    tpnoId1Cp = null;
                }
            }

            var areacode1 = this.findDataByID(56);
            var areacode1Cp = areacode1 != null && areacode1.Count > 0 && areacode1.First().data is RComboboxModel && ((RComboboxModel)areacode1.First().data).code != "-1" ? ((RComboboxModel)areacode1.First().data).code : null;
            if (areacode1 == null || areacode1.Count == 0)
            {
                areacode1Cp = reportDetail.areacode1;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.areacode1))
            {
                if (string.IsNullOrEmpty(areacode1Cp))
                {
                    areacode1Cp = "@NULL@";
                }
                else if (areacode1Cp.Equals(reportDetail.areacode1))
                {
                    areacode1Cp = null;
                }
            }

            var partsCode1 = this.findDataByID(57);
            var partsCode1Cp = partsCode1 != null && partsCode1.Count > 0 && partsCode1.First().data is RComboboxModel && ((RComboboxModel)partsCode1.First().data).code != "-1" ? ((RComboboxModel)partsCode1.First().data).code : null;
            if (partsCode1 == null || partsCode1.Count == 0)
            {
                partsCode1Cp = reportDetail.partsCode1;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.partsCode1))
            {
                if (string.IsNullOrEmpty(partsCode1Cp))
                {
                    partsCode1Cp = "@NULL@";
                }
                else if (partsCode1Cp.Equals(reportDetail.partsCode1))
                {
                    partsCode1Cp = null;
                }
            }

            var conditionCode1 = this.findDataByID(58);
            var conditionCode1Cp = conditionCode1 != null && conditionCode1.Count > 0 && conditionCode1.First().data is RComboboxModel && ((RComboboxModel)conditionCode1.First().data).code != "-1" ? ((RComboboxModel)conditionCode1.First().data).code : null;
            if (conditionCode1 == null || conditionCode1.Count == 0)
            {
                conditionCode1Cp = reportDetail.conditionCode1;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.conditionCode1))
            {
                if (string.IsNullOrEmpty(conditionCode1Cp))
                {
                    conditionCode1Cp = "@NULL@";
                }
                else if (conditionCode1Cp.Equals(reportDetail.conditionCode1))
                {
                    conditionCode1Cp = null;
                }
            }

            var attachmentCrackPlace1 = this.findDataByID(60);
            var attachmentCrackPlace1Cp = attachmentCrackPlace1 != null && attachmentCrackPlace1.Count > 0 && attachmentCrackPlace1.First().data is RComboboxModel && ((RComboboxModel)attachmentCrackPlace1.First().data).code != "-1" ? ((RComboboxModel)attachmentCrackPlace1.First().data).code : null;
            if (attachmentCrackPlace1 == null || attachmentCrackPlace1.Count == 0)
            {
                attachmentCrackPlace1Cp = reportDetail.attachmentCrackPlace1;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.attachmentCrackPlace1))
            {
                if (string.IsNullOrEmpty(attachmentCrackPlace1Cp))
                {
                    attachmentCrackPlace1Cp = "@NULL@";
                }
                else if (attachmentCrackPlace1Cp.Equals(reportDetail.attachmentCrackPlace1))
                {
                    attachmentCrackPlace1Cp = null;
                }
            }

            // Second group: the same five codes with the suffix 2.
            var tpnoId2 = this.findDataByID(64);
            var tpnoId2Cp = tpnoId2 != null && tpnoId2.Count > 0 && tpnoId2.First().data is RComboboxModel && ((RComboboxModel)tpnoId2.First().data).code != "-1" ? ((RComboboxModel)tpnoId2.First().data).code : null;
            if (tpnoId2 == null || tpnoId2.Count == 0)
            {
                tpnoId2Cp = reportDetail.tpnoId2;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.tpnoId2))
            {
                if (string.IsNullOrEmpty(tpnoId2Cp))
                {
                    tpnoId2Cp = "@NULL@";
                }
                else if (tpnoId2Cp.Equals(reportDetail.tpnoId2))
                {
                    tpnoId2Cp = null;
                }
            }

            var areacode2 = this.findDataByID(61);
            var areacode2Cp = areacode2 != null && areacode2.Count > 0 && areacode2.First().data is RComboboxModel && ((RComboboxModel)areacode2.First().data).code != "-1" ? ((RComboboxModel)areacode2.First().data).code : null;
            if (areacode2 == null || areacode2.Count == 0)
            {
                areacode2Cp = reportDetail.areacode2;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.areacode2))
            {
                if (string.IsNullOrEmpty(areacode2Cp))
                {
                    areacode2Cp = "@NULL@";
                }
                else if (areacode2Cp.Equals(reportDetail.areacode2))
                {
                    areacode2Cp = null;
                }
            }

            var partsCode2 = this.findDataByID(62);
            var partsCode2Cp = partsCode2 != null && partsCode2.Count > 0 && partsCode2.First().data is RComboboxModel && ((RComboboxModel)partsCode2.First().data).code != "-1" ? ((RComboboxModel)partsCode2.First().data).code : null;
            if (partsCode2 == null || partsCode2.Count == 0)
            {
                partsCode2Cp = reportDetail.partsCode2;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.partsCode2))
            {
                if (string.IsNullOrEmpty(partsCode2Cp))
                {
                    partsCode2Cp = "@NULL@";
                }
                else if (partsCode2Cp.Equals(reportDetail.partsCode2))
                {
                    partsCode2Cp = null;
                }
            }

            var conditionCode2 = this.findDataByID(63);
            var conditionCode2Cp = conditionCode2 != null && conditionCode2.Count > 0 && conditionCode2.First().data is RComboboxModel && ((RComboboxModel)conditionCode2.First().data).code != "-1" ? ((RComboboxModel)conditionCode2.First().data).code : null;
            if (conditionCode2 == null || conditionCode2.Count == 0)
            {
                conditionCode2Cp = reportDetail.conditionCode2;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.conditionCode2))
            {
                if (string.IsNullOrEmpty(conditionCode2Cp))
                {
                    conditionCode2Cp = "@NULL@";
                }
                else if (conditionCode2Cp.Equals(reportDetail.conditionCode2))
                {
                    conditionCode2Cp = null;
                }
            }

            var attachmentCrackPlace2 = this.findDataByID(65);
            var attachmentCrackPlace2Cp = attachmentCrackPlace2 != null && attachmentCrackPlace2.Count > 0 && attachmentCrackPlace2.First().data is RComboboxModel && ((RComboboxModel)attachmentCrackPlace2.First().data).code != "-1" ? ((RComboboxModel)attachmentCrackPlace2.First().data).code : null;
            if (attachmentCrackPlace2 == null || attachmentCrackPlace2.Count == 0)
            {
                attachmentCrackPlace2Cp = reportDetail.attachmentCrackPlace2;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.attachmentCrackPlace2))
            {
                if (string.IsNullOrEmpty(attachmentCrackPlace2Cp))
                {
                    attachmentCrackPlace2Cp = "@NULL@";
                }
                else if (attachmentCrackPlace2Cp.Equals(reportDetail.attachmentCrackPlace2))
                {
                    attachmentCrackPlace2Cp = null;
                }
            }

            // Third group: the same five codes with the suffix 3.
            var tpnoId3 = this.findDataByID(69);
            var tpnoId3Cp = tpnoId3 != null && tpnoId3.Count > 0 && tpnoId3.First().data is RComboboxModel && ((RComboboxModel)tpnoId3.First().data).code != "-1" ? ((RComboboxModel)tpnoId3.First().data).code : null;
            if (tpnoId3 == null || tpnoId3.Count == 0)
            {
                tpnoId3Cp = reportDetail.tpnoId3;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.tpnoId3))
            {
                if (string.IsNullOrEmpty(tpnoId3Cp))
                {
                    tpnoId3Cp = "@NULL@";
                }
                else if (tpnoId3Cp.Equals(reportDetail.tpnoId3))
                {
                    tpnoId3Cp = null;
                }
            }

            var areacode3 = this.findDataByID(66);
            var areacode3Cp = areacode3 != null && areacode3.Count > 0 && areacode3.First().data is RComboboxModel && ((RComboboxModel)areacode3.First().data).code != "-1" ? ((RComboboxModel)areacode3.First().data).code : null;
            if (areacode3 == null || areacode3.Count == 0)
            {
                areacode3Cp = reportDetail.areacode3;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.areacode3))
            {
                if (string.IsNullOrEmpty(areacode3Cp))
                {
                    areacode3Cp = "@NULL@";
                }
                else if (areacode3Cp.Equals(reportDetail.areacode3))
                {
                    areacode3Cp = null;
                }
            }

            var partsCode3 = this.findDataByID(67);
            var partsCode3Cp = partsCode3 != null && partsCode3.Count > 0 && partsCode3.First().data is RComboboxModel && ((RComboboxModel)partsCode3.First().data).code != "-1" ? ((RComboboxModel)partsCode3.First().data).code : null;
            if (partsCode3 == null || partsCode3.Count == 0)
            {
                partsCode3Cp = reportDetail.partsCode3;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.partsCode3))
            {
                if (string.IsNullOrEmpty(partsCode3Cp))
                {
                    partsCode3Cp = "@NULL@";
                }
                else if (partsCode3Cp.Equals(reportDetail.partsCode3))
                {
                    partsCode3Cp = null;
                }
            }

            var conditionCode3 = this.findDataByID(68);
            var conditionCode3Cp = conditionCode3 != null && conditionCode3.Count > 0 && conditionCode3.First().data is RComboboxModel && ((RComboboxModel)conditionCode3.First().data).code != "-1" ? ((RComboboxModel)conditionCode3.First().data).code : null;
            if (conditionCode3 == null || conditionCode3.Count == 0)
            {
                conditionCode3Cp = reportDetail.conditionCode3;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.conditionCode3))
            {
                if (string.IsNullOrEmpty(conditionCode3Cp))
                {
                    conditionCode3Cp = "@NULL@";
                }
                else if (conditionCode3Cp.Equals(reportDetail.conditionCode3))
                {
                    conditionCode3Cp = null;
                }
            }

            var attachmentCrackPlace3 = this.findDataByID(70);
            var attachmentCrackPlace3Cp = attachmentCrackPlace3 != null && attachmentCrackPlace3.Count > 0 && attachmentCrackPlace3.First().data is RComboboxModel && ((RComboboxModel)attachmentCrackPlace3.First().data).code != "-1" ? ((RComboboxModel)attachmentCrackPlace3.First().data).code : null;
            if (attachmentCrackPlace3 == null || attachmentCrackPlace3.Count == 0)
            {
                attachmentCrackPlace3Cp = reportDetail.attachmentCrackPlace3;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.attachmentCrackPlace3))
            {
                if (string.IsNullOrEmpty(attachmentCrackPlace3Cp))
                {
                    attachmentCrackPlace3Cp = "@NULL@";
                }
                else if (attachmentCrackPlace3Cp.Equals(reportDetail.attachmentCrackPlace3))
                {
                    attachmentCrackPlace3Cp = null;
                }
            }

            // The notes use the string read and the string diff rule against the stored notes.
            var notes = this.findDataByID(79);
            var notesCp = notes != null && notes.Count > 0 && notes.First().data is string ? notes.First().data.ToString() : null;
            if (notes == null || notes.Count == 0)
            {
                notesCp = reportDetail.notes;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.notes))
            {
                if (string.IsNullOrEmpty(notesCp))
                {
                    notesCp = "@NULL@";
                }
                else if (notesCp.Equals(reportDetail.notes))
                {
                    notesCp = null;
                }
            }

            // The parts list for entry ID 81 is also read from itemSource, as a List of
            // PartsListItemModel.
            var partsList = this.findDataByID(81);
            List<PartsModel> partsListCp = null;
            string partsListModify = "0";
            if (partsList == null || partsList.Count == 0)
            {
                partsListCp = reportDetail.partsList;
            }
            if (partsList != null && partsList.Count > 0)
            {
                var wkPartsList = partsList.First().itemSource as List<PartsListItemModel>;
                if (partsListCp == null)
                {
                    partsListCp = new List<PartsModel>();
                }
                // Once an entry exists, the list is created before this loop and is not null
                // afterwards, so a grid with no usable rows sends an empty list. A row is kept
                // when either its shipment item or its received item exists.
                foreach (var m in wkPartsList)
                {
                    if (m.shipmentAlready != null || m.receivedAlready != null)
                    {
                        // A missing shipment item counts as false. The received item's data is
                        // cast straight to RComboboxModel, so other data throws, and a "-1" code
                        // gives null.
                        partsListCp.Add(new PartsModel
                        {
                            partsLineNumber = m.partsLineNumber,
                            shipmentAlready = m.shipmentAlready != null ? (bool)m.shipmentAlready.data : false,
                            receivedAlready = m.receivedAlready != null && m.receivedAlready.data != null && !(((RComboboxModel)m.receivedAlready.data).code == "-1") ? ((RComboboxModel)m.receivedAlready.data).code : null,
                        });
                    }
                }
            }

            // Under diff the list is compared row by row on line number, shipment flag and
            // received code. An identical list is sent as null, and any difference or change of
            // length sends the whole list.
            if (saveFlg == "5")
            {
                if (partsListCp != null && reportDetail.partsList != null)
                {
                    if (partsListCp.Count == reportDetail.partsList.Count)
                    {
                        bool sameFlg = true;
                        for (int i = 0; i < partsListCp.Count; i++)
                        {
                            if (!sameFlg)
                            {
                                break;
                            }
                            var m = partsListCp[i];
                            var m2 = reportDetail.partsList[i];

                            if (m.partsLineNumber == m2.partsLineNumber
                            && m.shipmentAlready == m2.shipmentAlready
                            && m.receivedAlready == m2.receivedAlready
                            )
                            {
                                continue;
                            }
                            sameFlg = false;
                            break;
                        }
                        if (sameFlg)
                        {
                            partsListCp = null;
                        }
                    }
                }
                else if (partsListCp == null && reportDetail.partsList != null && reportDetail.partsList.Count > 0)
                {
                    partsListModify = "1";
                }
            }

            // The logistics send date's data is cast straight to DateTime?, so a null gives null
            // and non-date data throws; the day-level date diff is then applied against the stored
            // sendDate.
            var logisticsSendDateSetting = this.findDataByID(152);
            DateTime? logisticsSendDateSettingContext = null;
            if (logisticsSendDateSetting == null || logisticsSendDateSetting.Count == 0)
            {
                logisticsSendDateSettingContext = reportDetail.sendDate;
            }
            else
            {
                logisticsSendDateSettingContext = (DateTime?)logisticsSendDateSetting.First().data;
            }
            string sendDate = logisticsSendDateSettingContext?.ToString("yyyy/MM/dd");
            if (saveFlg == "5")
            {
                if (reportDetail.sendDate != null && logisticsSendDateSettingContext == null)
                {
                    sendDate = "@NULL@";
                }
                else if (logisticsSendDateSettingContext != null && reportDetail.sendDate != null)
                {
                    if (logisticsSendDateSettingContext.Value.Year == reportDetail.sendDate.Value.Year
                        && logisticsSendDateSettingContext.Value.Month == reportDetail.sendDate.Value.Month
                        && logisticsSendDateSettingContext.Value.Day == reportDetail.sendDate.Value.Day)
                    {
                        sendDate = null;
                    }
                }
            }

            // The send memo uses the string rule against the stored sendMemo.
            var logisticsSendMemo = this.findDataByID(153);
            var logisticsSendMemoCp = logisticsSendMemo != null && logisticsSendMemo.Count > 0 && logisticsSendMemo.First().data is string ? logisticsSendMemo.First().data.ToString() : null;
            if (logisticsSendMemo == null || logisticsSendMemo.Count == 0)
            {
                logisticsSendMemoCp = reportDetail.sendMemo;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.sendMemo))
            {
                if (string.IsNullOrEmpty(logisticsSendMemoCp))
                {
                    logisticsSendMemoCp = "@NULL@";
                }
                else if (logisticsSendMemoCp.Equals(reportDetail.sendMemo))
                {
                    logisticsSendMemoCp = null;
                }
            }

            // The sales receive date follows the send date's cast and day-level diff against
            // recvDateSales.
            var logisticsRecvDateSales = this.findDataByID(154);
            DateTime? logisticsRecvDateSalesContext = null;
            if (logisticsRecvDateSales == null || logisticsRecvDateSales.Count == 0)
            {
                logisticsRecvDateSalesContext = reportDetail.recvDateSales;
            }
            else
            {
                logisticsRecvDateSalesContext = (DateTime?)logisticsRecvDateSales.First().data;
            }
            string recvDateSales = logisticsRecvDateSalesContext?.ToString("yyyy/MM/dd");
            if (saveFlg == "5")
            {
                if (reportDetail.recvDateSales != null && logisticsRecvDateSalesContext == null)
                {
                    recvDateSales = "@NULL@";
                }
                else if (logisticsRecvDateSalesContext != null && reportDetail.recvDateSales != null)
                {
                    if (logisticsRecvDateSalesContext.Value.Year == reportDetail.recvDateSales.Value.Year
                        && logisticsRecvDateSalesContext.Value.Month == reportDetail.recvDateSales.Value.Month
                        && logisticsRecvDateSalesContext.Value.Day == reportDetail.recvDateSales.Value.Day)
                    {
                        recvDateSales = null;
                    }
                }
            }

            // The sales receive memo uses the string rule against recvMemoSales.
            var logisticsRecvMemoSales = this.findDataByID(155);
            var logisticsRecvMemoSalesCp = logisticsRecvMemoSales != null && logisticsRecvMemoSales.Count > 0 && logisticsRecvMemoSales.First().data is string ? logisticsRecvMemoSales.First().data.ToString() : null;
            if (logisticsRecvMemoSales == null || logisticsRecvMemoSales.Count == 0)
            {
                logisticsRecvMemoSalesCp = reportDetail.recvMemoSales;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.recvMemoSales))
            {
                if (string.IsNullOrEmpty(logisticsRecvMemoSalesCp))
                {
                    logisticsRecvMemoSalesCp = "@NULL@";
                }
                else if (logisticsRecvMemoSalesCp.Equals(reportDetail.recvMemoSales))
                {
                    logisticsRecvMemoSalesCp = null;
                }
            }

            // The sales send date follows the same cast and day-level diff against sendDateSales.
            var logisticsSendDateSales = this.findDataByID(156);
            DateTime? logisticsSendDateSalesContext = null;
            if (logisticsSendDateSales == null || logisticsSendDateSales.Count == 0)
            {
                logisticsSendDateSalesContext = reportDetail.sendDateSales;
            }
            else
            {
                logisticsSendDateSalesContext = (DateTime?)logisticsSendDateSales.First().data;
            }
            string sendDateSales = logisticsSendDateSalesContext?.ToString("yyyy/MM/dd");
            if (saveFlg == "5")
            {
                if (reportDetail.sendDateSales != null && logisticsSendDateSalesContext == null)
                {
                    sendDateSales = "@NULL@";
                }
                else if (logisticsSendDateSalesContext != null && reportDetail.sendDateSales != null)
                {
                    if (logisticsSendDateSalesContext.Value.Year == reportDetail.sendDateSales.Value.Year
                        && logisticsSendDateSalesContext.Value.Month == reportDetail.sendDateSales.Value.Month
                        && logisticsSendDateSalesContext.Value.Day == reportDetail.sendDateSales.Value.Day)
                    {
                        sendDateSales = null;
                    }
                }
            }

            // The sales send memo uses the string rule against sendMemoSales.
            var logisticsSendMemoSales = this.findDataByID(157);
            var logisticsSendMemoSalesCp = logisticsSendMemoSales != null && logisticsSendMemoSales.Count > 0 && logisticsSendMemoSales.First().data is string ? logisticsSendMemoSales.First().data.ToString() : null;
            if (logisticsSendMemoSales == null || logisticsSendMemoSales.Count == 0)
            {
                logisticsSendMemoSalesCp = reportDetail.sendMemoSales;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.sendMemoSales))
            {
                if (string.IsNullOrEmpty(logisticsSendMemoSalesCp))
                {
                    logisticsSendMemoSalesCp = "@NULL@";
                }
                else if (logisticsSendMemoSalesCp.Equals(reportDetail.sendMemoSales))
                {
                    logisticsSendMemoSalesCp = null;
                }
            }

            // The add item type uses the combobox read and the string rule against the stored
            // addItemType.
            var logisticsAddItemType = this.findDataByID(162);
            var logisticsAddItemTypeCp = logisticsAddItemType != null && logisticsAddItemType.Count > 0 
                && logisticsAddItemType.First().data is RComboboxModel && ((RComboboxModel)logisticsAddItemType.First().data).code != "-1"
                ? ((RComboboxModel)logisticsAddItemType.First().data).code : null;
            if (logisticsAddItemType == null || logisticsAddItemType.Count == 0)
            {
                logisticsAddItemTypeCp = reportDetail.addItemType;
            }
            if (saveFlg == "5" && !string.IsNullOrEmpty(reportDetail.addItemType))
            {
                if (string.IsNullOrEmpty(logisticsAddItemTypeCp))
                {
                    logisticsAddItemTypeCp = "@NULL@";
                }
                else if (logisticsAddItemTypeCp.Equals(reportDetail.addItemType))
                {
                    logisticsAddItemTypeCp = null;
                }
            }

            // The seven add-warranty values come from sub-entries with ids 164 to 170 in the list
            // held by entry 163. Without that entry, or when its data is not such a list, all
            // seven stay null in every mode, with no fallback to reportDetail and no "@NULL@".
            string PartsWarrantyTypeId = null, PartsWarrantyTypeAttachment = null, PartsWarrantyTypeSerial = null
                , PartsWarrantyTypePartsnumber = null, PartsWarrantyTypeNote = null, PartsWarrantyTypePartsname = null, PartsWarrantyTypeDate = null;
            var partsWarrantyType = this.findDataByID(163);
            if (partsWarrantyType != null && partsWarrantyType.Count > 0
                && partsWarrantyType.First().data is List<Sw2ReportInputModel>)
            {
                var wkPartsWarrantyType = partsWarrantyType.First().data as List<Sw2ReportInputModel>;
                // FirstOrDefault takes the first sub-entry with the id, so a later duplicate is
                // ignored and a missing one gives null.
                var wkPartsWarrantyType1 = wkPartsWarrantyType.FirstOrDefault(o => o.id == 164);
                // The warranty type id uses the sub-entry's code rather than its data, and it is
                // compared as text with the stored addWarrantyTypeId.
                PartsWarrantyTypeId = wkPartsWarrantyType1 != null && wkPartsWarrantyType1.code != null ? wkPartsWarrantyType1.code.ToString() : null;
                if (saveFlg == "5")
                {
                    if (!string.IsNullOrEmpty(reportDetail.addWarrantyTypeId))
                    {
                        if (string.IsNullOrEmpty(PartsWarrantyTypeId))
                        {
                            PartsWarrantyTypeId = "@NULL@";
                        }
                        else if (PartsWarrantyTypeId.Equals(reportDetail.addWarrantyTypeId))
                        {
                            PartsWarrantyTypeId = null;
                        }
                    }
                }

                // The attachment sub-entry uses the combobox rule and is compared with the stored
                // addAttachment.
                var wkPartsWarrantyType2 = wkPartsWarrantyType.FirstOrDefault(o => o.id == 165);
                PartsWarrantyTypeAttachment = wkPartsWarrantyType2 != null
                    && wkPartsWarrantyType2.data != null
                    && wkPartsWarrantyType2.data is RComboboxModel
                    && ((RComboboxModel)wkPartsWarrantyType2.data).code != "-1"
                    ? ((RComboboxModel)wkPartsWarrantyType2.data).code : null;
                if (saveFlg == "5")
                {
                    if (!string.IsNullOrEmpty(reportDetail.addAttachment))
                    {
                        if (string.IsNullOrEmpty(PartsWarrantyTypeAttachment))
                        {
                            PartsWarrantyTypeAttachment = "@NULL@";
                        }
                        else if (PartsWarrantyTypeAttachment.Equals(reportDetail.addAttachment))
                        {
                            PartsWarrantyTypeAttachment = null;
                        }
                    }
                }

                // The serial, parts number, parts name and note sub-entries take any non-null data
                // through ToString. The serial is compared with the stored serialNo.
                var wkPartsWarrantyType3 = wkPartsWarrantyType.FirstOrDefault(o => o.id == 166);
                PartsWarrantyTypeSerial = wkPartsWarrantyType3 != null && wkPartsWarrantyType3.data != null ? wkPartsWarrantyType3.data.ToString() : null;
                if (saveFlg == "5")
                {
                    if (!string.IsNullOrEmpty(reportDetail.serialNo))
                    {
                        if (string.IsNullOrEmpty(PartsWarrantyTypeSerial))
                        {
                            PartsWarrantyTypeSerial = "@NULL@";
                        }
                        else if (PartsWarrantyTypeSerial.Equals(reportDetail.serialNo))
                        {
                            PartsWarrantyTypeSerial = null;
                        }
                    }
                }

                // The parts number is compared with the stored addPartsNumber.
                var wkPartsWarrantyType4 = wkPartsWarrantyType.FirstOrDefault(o => o.id == 167);
                PartsWarrantyTypePartsnumber = wkPartsWarrantyType4 != null && wkPartsWarrantyType4.data != null ? wkPartsWarrantyType4.data.ToString() : null;
                if (saveFlg == "5")
                {
                    if (!string.IsNullOrEmpty(reportDetail.addPartsNumber))
                    {
                        if (string.IsNullOrEmpty(PartsWarrantyTypePartsnumber))
                        {
                            PartsWarrantyTypePartsnumber = "@NULL@";
                        }
                        else if (PartsWarrantyTypePartsnumber.Equals(reportDetail.addPartsNumber))
                        {
                            PartsWarrantyTypePartsnumber = null;
                        }
                    }
                }

                // The parts name is compared with the stored addPartsName.
                var wkPartsWarrantyType5 = wkPartsWarrantyType.FirstOrDefault(o => o.id == 168);
                PartsWarrantyTypePartsname = wkPartsWarrantyType5 != null && wkPartsWarrantyType5.data != null ? wkPartsWarrantyType5.data.ToString() : null;
                if (saveFlg == "5")
                {
                    if (!string.IsNullOrEmpty(reportDetail.addPartsName))
                    {
                        if (string.IsNullOrEmpty(PartsWarrantyTypePartsname))
                        {
                            PartsWarrantyTypePartsname = "@NULL@";
                        }
                        else if (PartsWarrantyTypePartsname.Equals(reportDetail.addPartsName))
                        {
                            PartsWarrantyTypePartsname = null;
                        }
                    }
                }

                var wkPartsWarrantyType6 = wkPartsWarrantyType.FirstOrDefault(o => o.id == 169);
                // The date sub-entry is cast straight to DateTime?, so a missing sub-entry gives
                // null but non-date data throws. The diff is by day against the stored addDate.
                DateTime? wkPartsWarrantyTypeDate = wkPartsWarrantyType6 == null ? null : (DateTime?)wkPartsWarrantyType6.data;
                PartsWarrantyTypeDate = wkPartsWarrantyTypeDate?.ToString("yyyy/MM/dd");
                if (saveFlg == "5")
                {
                    if (reportDetail.addDate != null && wkPartsWarrantyTypeDate == null)
                    {
                        PartsWarrantyTypeDate = "@NULL@";
                    }
                    else if (wkPartsWarrantyTypeDate != null)
                    {
                        if (reportDetail.addDate != null
                                && reportDetail.addDate.Value.Year == wkPartsWarrantyTypeDate.Value.Year
                                && reportDetail.addDate.Value.Month == wkPartsWarrantyTypeDate.Value.Month
                                && reportDetail.addDate.Value.Day == wkPartsWarrantyTypeDate.Value.Day)
                        {
                            PartsWarrantyTypeDate = null;
                        }
                    }
                }

                // The note is compared with the stored partsAddComment.
                var wkPartsWarrantyType7 = wkPartsWarrantyType.FirstOrDefault(o => o.id == 170);
                PartsWarrantyTypeNote = wkPartsWarrantyType7 != null && wkPartsWarrantyType7.data != null ? wkPartsWarrantyType7.data.ToString() : null;
                if (saveFlg == "5")
                {
                    if (!string.IsNullOrEmpty(reportDetail.partsAddComment))
                    {
                        if (string.IsNullOrEmpty(PartsWarrantyTypeNote))
                        {
                            PartsWarrantyTypeNote = "@NULL@";
                        }
                        else if (PartsWarrantyTypeNote.Equals(reportDetail.partsAddComment))
                        {
                            PartsWarrantyTypeNote = null;
                        }
                    }
                }
            }

            // filesForUpload is reset on every save. It and photoList are created only when the ID
            // 104 attachment entry exists, and otherwise both stay null.
            this.filesForUpload = null;
            List<PhotoList> photoList = null;
            var pictureData = ContentData.FirstOrDefault(o => o.id == 104);
            if (pictureData != null)
            {
                this.filesForUpload = new List<FileUploadModel>();
                photoList = new List<PhotoList>();
                // The entry's data is read as a List of FileAttachmentModel.
                foreach (FileAttachmentModel item in (pictureData.data as List<FileAttachmentModel>))
                {
                    // Entries of type OTHER_FILE are skipped entirely, both for upload and for the
                    // photo list.
                    if (item.fileType != FileAttachmentTypes.OTHER_FILE)
                    {
                        if (item.fileEditStatus == FileEditAction.EDITED
                                    && item.isEnableEditFile && !string.IsNullOrEmpty(item.filePath))
                        {
                            var wkFilesForUpload = this.filesForUpload;
                            wkFilesForUpload.Add(new FileUploadModel()
                            {

                                imageType = 2,
                                code2 = item.fileIndex,
                                code3 = inputData.systemTargetFlg.ToString(),
                                file = item.fileType == FileAttachmentTypes.VIDEO
                                    ? item.filePath.Replace("file:///private", null)
                                    : item.filePath,
                            });
                        }

                        // The entry is matched to the stored file by file number; a slot the page
                        // made empty has no stored match.
                        var wkReportDetailA = reportDetail.appFileList.FirstOrDefault(o => o.fileNo.Equals(item.fileIndex));
                        // In diff mode an entry is considered when its file was edited, when it
                        // was deleted while a stored path exists, or when its comment differs from
                        // the stored one; a slot with no stored match compares against null. In
                        // other modes, any entry with a path, a pending download or a comment is
                        // considered.
                        if (saveFlg == "5" &&
                            ((item.fileEditStatus == FileEditAction.EDITED
                            || (item.fileEditStatus == FileEditAction.DELETE && !string.IsNullOrEmpty(wkReportDetailA?.appFilePath)))
                            || item.comment != wkReportDetailA?.appFileComment)
                            || saveFlg != "5" && (!string.IsNullOrEmpty(item.filePath) || item.IsDownloading || !string.IsNullOrEmpty(item.comment)))
                        {
                            // For flags "3" to "6" the entry gets a label in imageKbn: "3" for
                            // DELETE, "1" for an edit with no stored path, and "2" for an edit
                            // over a stored path or for any other status. The page's uuid is
                            // passed along; other flags send both as null.
                            string logisticsSynchronizationInformationFlg = null, uuid = null;
                            if (saveFlg == "3" || saveFlg == "4" || saveFlg == "5" || saveFlg == "6")
                            {
                                if (item.fileEditStatus == FileEditAction.DELETE)
                                {
                                    logisticsSynchronizationInformationFlg = "3";
                                }
                                else if (item.fileEditStatus == FileEditAction.EDITED)
                                {
                                    if (!string.IsNullOrEmpty(wkReportDetailA?.appFilePath))
                                    {
                                        logisticsSynchronizationInformationFlg = "2";
                                    }
                                    else
                                    {
                                        logisticsSynchronizationInformationFlg = "1";
                                    }
                                }
                                else
                                {
                                    logisticsSynchronizationInformationFlg = "2";
                                }
                                uuid = item.uuid;
                            }
                            // Even after passing the test above, an entry with no path, no pending
                            // download and no comment is left out. fileFlg "0" marks a
                            // comment-only entry, and "1" marks a file that is present or
                            // downloading.
                            if (!string.IsNullOrEmpty(item.filePath) || item.IsDownloading || !string.IsNullOrEmpty(item.comment))
                            {
                                photoList.Add(new PhotoList
                                {
                                    fileFlg = string.IsNullOrEmpty(item.filePath) && !item.IsDownloading ? "0" : "1",
                                    fileNo = item.fileIndex,
                                    appFileComment = item.comment,
                                    title = item.title,
                                    imageKbn = logisticsSynchronizationInformationFlg,
                                    uuid = uuid,
                                });
                            }
                        }
                    }
                }
            }
            // The single attachment under ID 180 is handled apart from the list. Its comment comes
            // from ContentData entry 1200, and its stored counterpart is always file number "12".
            var pictureData2 = ContentData.FirstOrDefault(o => o.id == 180);
            if (pictureData2 != null)
            {
                // The data must be a single FileAttachmentModel; any other type gives null, and
                // the whole block is skipped.
                var wkFileAttachmentModel = pictureData2.data as FileAttachmentModel;
                if (wkFileAttachmentModel != null)
                {
                    // Upload is queued on the same conditions as the list files, without the video
                    // path change, into the filesForUpload list created for ID 104.
                    if (wkFileAttachmentModel.fileEditStatus == FileEditAction.EDITED
                                && wkFileAttachmentModel.isEnableEditFile && !string.IsNullOrEmpty(wkFileAttachmentModel.filePath))
                    {
                        var wkFilesForUpload = this.filesForUpload;
                        wkFilesForUpload.Add(new FileUploadModel()
                        {

                            imageType = 2,
                            code2 = wkFileAttachmentModel.fileIndex,
                            code3 = inputData.systemTargetFlg.ToString(),
                            file = wkFileAttachmentModel.filePath,
                        });
                    }

                    var wkTakeAPictureAndAttachaComment = ContentData.FirstOrDefault(o => o.id == 1200);
                    var wkReportDetailB = reportDetail.appFileList.FirstOrDefault(o => o.fileNo.Equals("12"));
                    // With no stored file "12", or outside diff mode, the entry is sent whenever
                    // it has content, without a uuid. In diff mode with a stored file, it is sent
                    // only when changed, with the stored uuid.
                    if (wkReportDetailB == null || saveFlg != "5")
                    {
                        string logisticsSynchronizationInformationFlg = null;
                        if (saveFlg == "3" || saveFlg == "4" || saveFlg == "5" || saveFlg == "6")
                        {
                            if (wkFileAttachmentModel.fileEditStatus == FileEditAction.DELETE)
                            {
                                logisticsSynchronizationInformationFlg = "3";
                            }
                            else if (wkFileAttachmentModel.fileEditStatus == FileEditAction.EDITED)
                            {
                                // An edited file is labelled as a replace ("2") when a stored
                                // file exists, and as new ("1") otherwise.
                                logisticsSynchronizationInformationFlg = wkReportDetailB != null && !string.IsNullOrEmpty(wkReportDetailB.appFilePath) ? "2" : "1";
                            }
                            else
                            {
                                logisticsSynchronizationInformationFlg = "2";
                            }
                        }
                        // fileFlg follows the list rule: "0" when only the comment from entry 1200
                        // is present.
                        if (!string.IsNullOrEmpty(wkFileAttachmentModel.filePath) || wkFileAttachmentModel.IsDownloading || wkTakeAPictureAndAttachaComment.data != null)
                        {
                            photoList.Add(new PhotoList
                            {
                                fileFlg = string.IsNullOrEmpty(wkFileAttachmentModel.filePath) && !wkFileAttachmentModel.IsDownloading ? "0" : "1",
                                fileNo = wkFileAttachmentModel.fileIndex,
                                appFileComment = wkTakeAPictureAndAttachaComment.data?.ToString(),
                                title = wkFileAttachmentModel.title,
                                imageKbn = logisticsSynchronizationInformationFlg,
                            });
                        }
                    }
                    else if (wkReportDetailB != null)
                    {
                        // The change test compares edit status, the stored path for a delete, and
                        // the ToString of the ID 1200 entry against the stored appFileComment.
                        if (wkFileAttachmentModel.fileEditStatus == FileEditAction.EDITED
                            || wkFileAttachmentModel.fileEditStatus == FileEditAction.DELETE && !string.IsNullOrEmpty(wkReportDetailB.appFilePath)
                            || wkTakeAPictureAndAttachaComment?.ToString() != wkReportDetailB.appFileComment)
                        {
                            string logisticsSynchronizationInformationFlg = null, uuid = null;
                            if (saveFlg == "3" || saveFlg == "4" || saveFlg == "5" || saveFlg == "6")
                            {
                                if (wkFileAttachmentModel.fileEditStatus == FileEditAction.DELETE)
                                {
                                    logisticsSynchronizationInformationFlg = "3";
                                }
                                else if (wkFileAttachmentModel.fileEditStatus == FileEditAction.EDITED)
                                {
                                    if (!string.IsNullOrEmpty(wkReportDetailB.appFilePath))
                                    {
                                        logisticsSynchronizationInformationFlg = "2";
                                    }
                                    else
                                    {
                                        logisticsSynchronizationInformationFlg = "1";
                                    }
                                }
                                else
                                {
                                    logisticsSynchronizationInformationFlg = "2";
                                }
                                // Here the uuid comes from the stored record rather than from the
                                // page model.
                                uuid = wkReportDetailB.uuid;
                            }

                            if (!string.IsNullOrEmpty(wkFileAttachmentModel.filePath) || wkFileAttachmentModel.IsDownloading || wkTakeAPictureAndAttachaComment.data != null)
                            {
                                photoList.Add(new PhotoList
                                {
                                    fileFlg = string.IsNullOrEmpty(wkFileAttachmentModel.filePath) && !wkFileAttachmentModel.IsDownloading ? "0" : "1",
                                    fileNo = wkFileAttachmentModel.fileIndex,
                                    appFileComment = wkTakeAPictureAndAttachaComment.data?.ToString(),
                                    title = wkFileAttachmentModel.title,
                                    imageKbn = logisticsSynchronizationInformationFlg,
                                    uuid = uuid,
                                });
                            }
                        }
                    }
                }
            }

            // BuildParameters runs between SetAppLocateByCyvoBex and SetAppLocateBySw2(false). All
            // the values above were already formatted before this switch.
            PlatformCulture.SetAppLocateByCyvoBex();
            // Mode 0 takes the definition code from inputData, and other modes take it from the
            // loaded report. lastUpdateDate is null for mode 0 and for Copy, so it is sent only
            // when an existing report is edited.
            var defCd = (int)mode == 0 ? inputData.DefCd : this.reportDetail.defCd;
            DateTime? lastUpdateDate = (int)mode == 0 ? null : (mode == EditMode.Copy ? null : reportDetail.lastUpdateDate);
            // Arguments are positional and must keep this exact order. Under diff, each value is
            // null when nothing changes or "@NULL@" to clear it. The document number fills one
            // slot for a normal edit and the copy-source slot for Copy, and the campaign slot is 1
            // or null.
            var parameters = registorService.BuildParameters(
                            GlobalData.Sw2UserNumber,
                            inputData.MachineID,
                            inputData.ReportType,
                            defCd,
                            isCampaign ? 1 : (int?)null,
                            (int)mode == 0 ||mode == EditMode.Copy ? null : this.inputData.DocumentNo,
                            saveFlg,
                            (int)GlobalData.DeviceLanguage,
                            mode == EditMode.Copy ? this.inputData.DocumentNo : null,
                            GlobalData.Sw2Token,
                            this.wfComment,
                            lastUpdateDate,
                            hours,//工数入力
                            addEntries,//エントリー追加
                            execDates,//リペア作業開始日
                            deliveryDates,//保証納品日
                            userNo,//受付担当者コード
                            machineArrivalDates,//マシン入荷日
                            warrantyTypes,//保証形態
                            null,
                            locCountryCodeCp,//国
                            locStateCodeCp,//地域
                            locCityCp,//市区町村
                            machineAttachmentCp,//マシンアタッチメント
                            attachmentCommentCp,//アタッチメントコメント
                            laborSiteIndustryCp,//現場作業の業種
                            laborPlaceCommentCp,//現場作業場所コメント
                            customerCodeCp,//納入先コード
                            inspectionTypeIds,//検査の種類ID
                            resultCp,//結果
                            inspectionItemId,//検査箇所名
                            inspectionResult,//検査箇所結果
                            defectsProblemsDetailsCp,
                            defectsProblemsDetailsCmid,
                            inspectionCommentCp,//検査コメント
                            inspectionCommentCmid,
                            deliveryTypeCp,//納車の種類
                            technicalTypeCp,//技術的報告の種別
                            campaignNoCp,
                            failureOccurDateTime,//故障発生日時
                            dealerClaimNoCp,//ディーラークレーム番号
                            repairDateTime,// 修理日時
                            primePartsNumberCp,//主要部品番号
                            primePartsNameCp,//主要部品名称
                            matterNameCp,
                            matterNameCmid,
                            failureContentsCp,//故障内容
                            failureContentsCmid,
                            repairContestsCp,//修理内容
                            repairContestsCmid,
                            mustAnswerCp,//回答必須にする
                            repairTypeCp,//修理種類
                            contactDateResult,//気付いた日時
                            siteArrivalTimeResult,//現場について時間
                            partsArrangeWithOrWithoutCp,//パーツ手配有無
                            partsExchangeCp,//交換部品有無
                            machineStateCp,//機体状態
                            partsInfoListCp,//部品情報
                            partsInfoListModify,
                            tpnoId1Cp,
                            areacode1Cp,
                            partsCode1Cp,
                            conditionCode1Cp,
                            attachmentCrackPlace1Cp,
                            tpnoId2Cp,
                            areacode2Cp,
                            partsCode2Cp,
                            conditionCode2Cp,
                            attachmentCrackPlace2Cp,
                            tpnoId3Cp,
                            areacode3Cp,
                            partsCode3Cp,
                            conditionCode3Cp,
                            attachmentCrackPlace3Cp,
                            notesCp,
                            partsListCp,
                            partsListModify,
                            sendDate,
                            logisticsSendMemoCp,
                            recvDateSales,
                            logisticsRecvMemoSalesCp,
                            sendDateSales,
                            logisticsSendMemoSalesCp,
                            logisticsAddItemTypeCp,
                            PartsWarrantyTypeId,
                            PartsWarrantyTypeAttachment,
                            PartsWarrantyTypeSerial,
                            PartsWarrantyTypePartsnumber,
                            PartsWarrantyTypePartsname,
                            PartsWarrantyTypeDate,
                            PartsWarrantyTypeNote,
                            photoList
                            );
            PlatformCulture.SetAppLocateBySw2(false);
            registorService.GetResult(ResultCallback, parameters);
            // Every path that reaches this point returns true. Failures earlier in the method
            // surface as exceptions, not as false.
            return true;
        }
    }

}
