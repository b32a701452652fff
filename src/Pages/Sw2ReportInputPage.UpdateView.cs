/*
 * Fills the report input page from a loaded reportDetail in a fixed order: header flags and the
 * header button first, then every content layout, then the inspection, parts information, parts
 * list and file attachment sections. Each section reads reportDetail and reportChoiceList and
 * builds Sw2ReportInputModel items. Their isEnable comes from a row of a PATTERN_* table chosen by
 * reportIndex and from mode. The items are stored in the matching ContentData entry and their
 * layouts are added to the section's view. Every item built in the inspection, parts information
 * and parts list sections switches on change tracking and then clears hasChanged, so only edits
 * made after the load count. mode decides both which values load, since Copy skips or swaps many
 * fields, and whether the items built here can be edited, since View locks them all.
 */
using CyvoBex.Pages.UC.Sw2Report;
using CyvoBex.Resources;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoBex.Models;

namespace CyvoBex.Pages
{
    public partial class Sw2ReportInputPage : PageBase
    {
        #region UpdateView
        /// <summary>
        /// Needs reportDetail, reportChoiceList, ContentData, HeaderView, stackContentView and the
        /// section views to be set up before it runs, because it writes into all of them and
        /// appends children to the inspection, parts list and file list views. It assigns the three
        /// workflow flags, initInspectionResult, initInspectionItemId and several ContentData items
        /// as side effects.
        /// </summary>
        private void UpdateViewFromData()
        {
            // With no report loaded it returns at once, so flags, fields and sections keep
            // whatever they held before the call.
            if (reportDetail == null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                });
                return;
            }
            //Header
            if (inputData.systemTargetFlg == 1)
            {
                // The workflow flags are copied from the report only when the system target flag
                // is 1, the page is updating or viewing an existing report, and the user holds SW2
                // authority. In Copy mode, or without that authority, all three become false.
                if ((mode == EditMode.Update || mode == EditMode.View) && GlobalData.sw2UserAuthority)
                {
                    transferFlg = reportDetail.transferFlg;
                    remandFlg = reportDetail.sendingBackFlg;
                    approvalFlg = reportDetail.approvalFlg;
                }
                else
                {
                    transferFlg = remandFlg = approvalFlg = false;
                }
            }
            else
            {
                // Any other system target value also clears all three flags, so flags from an
                // earlier load never carry over into this one.
                transferFlg = remandFlg = approvalFlg = false;
            }

            // The first InputGroupView in HeaderView is treated as the header group, and it is
            // dereferenced straight away, so HeaderView must hold at least one such view.
            InputGroupView inputGroupView = HeaderView.FirstOrDefault(x => x is InputGroupView) as InputGroupView;

            // The header button shows only for reports linked by cyvobexLinkFlg, and its click
            // handler follows that visibility.
            inputGroupView.inputData.isShowButton = reportDetail.cyvobexLinkFlg;
            if (inputGroupView.inputData.isShowButton)
            {
                inputGroupView.btnClickedEvent += HeaderButtonClicked;
            }
            else
            {
                // Removing a handler that is not attached leaves a C# event unchanged, so this
                // branch has no effect when nothing was subscribed.
                inputGroupView.btnClickedEvent -= HeaderButtonClicked;

            }


            // Only report index 6 with repairDateRequiredFlg set marks the repair date as
            // required. Every ContentData item with id 39, the same number that is passed with
            // repairDate further down, gets isRequired.
            if (reportIndex == 6 && reportDetail.repairDateRequiredFlg)
            {
                //修理日ラベルは赤の「*」を表示しますSW2ー４９８
                var itemRepairDate = ContentData.Where(x => x.id == 39);
                if (itemRepairDate != null)
                {
                    foreach (var item in itemRepairDate)
                    {
                        item.isRequired = true;
                    }
                }
            }
            //Content
            foreach (View child in stackContentView.Children)
            {
                // Only InputGroupView children of the content stack are walked. Each child layout
                // of a group is offered to SetDataByPatternLayout with one pattern number and
                // value after another.
                if (child is InputGroupView viewGroup)
                {
                    foreach (View layout in viewGroup.groupViewChild)
                    {
                        // InputSignLayout and InputFileAttachmentLayout children and null slots
                        // never receive a value here. The file attachment data is set by the
                        // attachment section near the end of this method.
                        if (layout is InputSignLayout || layout is InputFileAttachmentLayout || layout == null)
                        {
                            continue;
                        }
                        // Each call returns a bool, and true jumps to the next layout, so at most
                        // one pattern number's value lands in a given layout. The optional fourth
                        // argument is the list the stored value is picked from.
                        if (SetDataByPatternLayout(layout, 1, reportDetail.hours))
                            continue;


                        // Pattern 2 gets a bool computed here rather than a stored value: true
                        // whenever the page copies a report or the report has addEntry set.
                        if (SetDataByPatternLayout(layout, 2, mode == EditMode.Copy || reportDetail.addEntry))
                            continue;

                        // A copied report does not load patterns 3, 6 and 7, so this method leaves
                        // those layouts unset in Copy mode.
                        if (mode != EditMode.Copy)
                        {
                            // For report index 3, pattern 3 receives null and execDate goes to
                            // pattern 13 in place of deliveryDate. For every other index, pattern
                            // 3 gets execDate and pattern 13 gets deliveryDate.
                            if (SetDataByPatternLayout(layout, 3, reportIndex == 3 ? null : reportDetail.execDate))
                                continue;
                            if (SetDataByPatternLayout(layout, 6, reportDetail.claimsDate))
                                continue;
                            if (SetDataByPatternLayout(layout, 7, reportDetail.atrIssueDate))
                                continue;
                        }
                        // Patterns 8, 9 and 12 load in every mode, Copy included.
                        if (SetDataByPatternLayout(layout, 8, reportDetail.machineArrivalDate))
                            continue;
                        if (SetDataByPatternLayout(layout, 9, reportDetail.warrantyType))
                            continue;
                        if (SetDataByPatternLayout(layout, 12, reportDetail.acceptInspectionDate))
                            continue;

                        //SW2-1154 ADD Start
                        if (SetDataByPatternLayout(layout, 13, reportIndex == 3 ? reportDetail.execDate : reportDetail.deliveryDate))
                            continue;
                        //SW2-1154 Add End


                        if (mode != EditMode.Copy && SetDataByPatternLayout(layout, 888, reportDetail.deliveryType, reportChoiceList.deliveryTypeList))
                            continue;

                        // Delivery type (888) and location fields 14 to 16 carry the mode != Copy
                        // test inside their own condition, so in Copy mode the call is not made at
                        // all.
                        if (mode != EditMode.Copy && SetDataByPatternLayout(layout, 14, reportDetail.locCountryCode, reportChoiceList.countryList))
                            continue;
                        if (mode != EditMode.Copy && SetDataByPatternLayout(layout, 15, reportDetail.locStateCode))
                            continue;
                        if (mode != EditMode.Copy && SetDataByPatternLayout(layout, 16, reportDetail.locCity))
                            continue;

                        // In Copy mode the machine attachment, attachment comment, work site and
                        // labour place comment come from the report's *Copy properties instead of
                        // the plain ones. A copied report with machineAttachmentCopy set therefore
                        // shows that value even when machineAttachment differs.
                        if (SetDataByPatternLayout(layout, 18, mode == EditMode.Copy ? reportDetail.machineAttachmentCopy : reportDetail.machineAttachment, reportChoiceList.machineAttachmentList))
                            continue;
                        if (SetDataByPatternLayout(layout, 19, mode == EditMode.Copy ? reportDetail.attachmentCommentCopy : reportDetail.attachmentComment))
                            continue;


                        if (SetDataByPatternLayout(layout, 20, mode == EditMode.Copy ? reportDetail.laborSiteIndustryCopy : reportDetail.laborSiteIndustry, reportChoiceList.workSiteList))
                            continue;
                        if (SetDataByPatternLayout(layout, 21, mode == EditMode.Copy ? reportDetail.laborPlaceCommentCopy : reportDetail.laborPlaceComment))
                            continue;

                        // Customer, action, answer, inspection type, result, defect, comment,
                        // technical type and campaign fields (patterns 22 to 36) stay unset for a
                        // copied report.
                        if (mode != EditMode.Copy)
                        {
                            if (SetDataByPatternLayout(layout, 22, reportDetail.customerCode))
                                continue;
                            if (SetDataByPatternLayout(layout, 23, reportDetail.customerName))
                                continue;

                            if (SetDataByPatternLayout(layout, 25, reportDetail.actionList))
                                continue;


                            if (SetDataByPatternLayout(layout, 27, reportDetail.answer))
                                continue;


                            if (SetDataByPatternLayout(layout, 29, reportDetail.inspectionTypeId, reportChoiceList.checkTypeList))
                                continue;

                            if (SetDataByPatternLayout(layout, 30, reportDetail.result, reportChoiceList.resultList))
                                continue;
                            if (SetDataByPatternLayout(layout, 32, reportDetail.defectsProblemsDetails))
                                continue;
                            if (SetDataByPatternLayout(layout, 33, reportDetail.inspectionComment))
                                continue;

                            // Pattern 35 picks its list by report index: 9 or 10 use paidTypeList
                            // and every other index uses reportTypeList. Because ?: binds after
                            // ||, both comparisons together form the condition.
                            if (SetDataByPatternLayout(layout, 35, reportDetail.technicalType, (reportIndex == 10)|| (reportIndex == 9) ?  reportChoiceList.paidTypeList : reportChoiceList.reportTypeList))
                                continue;
                            if (SetDataByPatternLayout(layout, 36, reportDetail.campaignNo))
                                continue;
                        }
                        // Failure date, repair date and the part, matter, failure and repair
                        // fields 41 to 45 load in every mode, while dealerClaimNo (40) is skipped
                        // when copying.
                        if (SetDataByPatternLayout(layout, 38, reportDetail.failureOccurDate))
                            continue;
                        if (SetDataByPatternLayout(layout, 39, reportDetail.repairDate))
                            continue;

                        if (mode != EditMode.Copy && SetDataByPatternLayout(layout, 40, reportDetail.dealerClaimNo))
                            continue;

                        if (SetDataByPatternLayout(layout, 41, reportDetail.primePartsNumber))
                            continue;
                        if (SetDataByPatternLayout(layout, 42, reportDetail.primePartsName))
                            continue;

                        if (SetDataByPatternLayout(layout, 43, reportDetail.matterName))
                            continue;

                        if (SetDataByPatternLayout(layout, 44, reportDetail.failureContents))
                            continue;

                        if (SetDataByPatternLayout(layout, 45, reportDetail.repairContests))
                            continue;

                        if (mode != EditMode.Copy)
                        {
                            if (SetDataByPatternLayout(layout, 46, reportDetail.addComment))
                                continue;
                            if (SetDataByPatternLayout(layout, 47, reportDetail.other))
                                continue;

                            if (SetDataByPatternLayout(layout, 49, reportDetail.mustAnswer))
                                continue;
                            // Inside this block mode is never Copy, so the ?: always yields
                            // contactDate.
                            if (SetDataByPatternLayout(layout, 599999, mode != EditMode.Copy ? reportDetail.contactDate : DateTime.Now))
                                continue;

                        }
                        // Site arrival time sits outside the Copy guard: a copied report gets
                        // DateTime.Now, while other modes load siteArrivalTime.
                        if (SetDataByPatternLayout(layout, 51, mode != EditMode.Copy ? reportDetail.siteArrivalTime : DateTime.Now))
                            continue;
                        // Repair type, parts arrangement, parts exchange and machine state each
                        // pass their own list from reportChoiceList along with the stored value.
                        if (SetDataByPatternLayout(layout, 510, reportDetail.repairType, reportChoiceList.repairTypeList))
                            continue;
                        if (SetDataByPatternLayout(layout, 52, reportDetail.partsArrangeWithOrWithout, reportChoiceList.partsArrangeWithOrWithoutSource))
                            continue;
                        if (SetDataByPatternLayout(layout, 53, reportDetail.partsExchange, reportChoiceList.partsExchangeSource))
                            continue;
                        if (SetDataByPatternLayout(layout, 54, reportDetail.machineState, reportChoiceList.machineStatusList))
                            continue;

                        // Three crack-detail groups follow the same shape: TP number, area picked
                        // from areaList, parts code, condition code and crack place. Group 1 uses
                        // patterns 59, 56, 57, 58 and 60, group 2 uses 64, 61, 62, 63 and 65, and
                        // group 3 uses 69, 66, 67, 68 and 70.
                        if (SetDataByPatternLayout(layout, 59, reportDetail.tpnoId1))
                            continue;
                        if (SetDataByPatternLayout(layout, 56, reportDetail.areacode1, reportChoiceList.areaList))
                            continue;
                        if (SetDataByPatternLayout(layout, 57, reportDetail.partsCode1))
                            continue;
                        if (SetDataByPatternLayout(layout, 58, reportDetail.conditionCode1))
                            continue;

                        if (SetDataByPatternLayout(layout, 60, reportDetail.attachmentCrackPlace1))
                            continue;

                        if (SetDataByPatternLayout(layout, 64, reportDetail.tpnoId2))
                            continue;
                        if (SetDataByPatternLayout(layout, 61, reportDetail.areacode2, reportChoiceList.areaList))
                            continue;
                        if (SetDataByPatternLayout(layout, 62, reportDetail.partsCode2))
                            continue;
                        if (SetDataByPatternLayout(layout, 63, reportDetail.conditionCode2))
                            continue;
                        if (SetDataByPatternLayout(layout, 65, reportDetail.attachmentCrackPlace2))
                            continue;

                        if (SetDataByPatternLayout(layout, 69, reportDetail.tpnoId3))
                            continue;
                        if (SetDataByPatternLayout(layout, 66, reportDetail.areacode3, reportChoiceList.areaList))
                            continue;
                        if (SetDataByPatternLayout(layout, 67, reportDetail.partsCode3))
                            continue;
                        if (SetDataByPatternLayout(layout, 68, reportDetail.conditionCode3))
                            continue;
                        if (SetDataByPatternLayout(layout, 70, reportDetail.attachmentCrackPlace3))
                            continue;

                        // Return, sales, dealer, notes, the send and receive dates and memos,
                        // research result, add item type and parts add comment (72 to 80 and 152
                        // to 170) load only when not copying.
                        if (mode != EditMode.Copy)
                        {
                            if (SetDataByPatternLayout(layout, 72, reportDetail.returnDestinationCode))
                                continue;
                            if (SetDataByPatternLayout(layout, 73, reportDetail.returnDueDate))
                                continue;
                            if (SetDataByPatternLayout(layout, 74, reportDetail.returnMethod))
                                continue;
                            if (SetDataByPatternLayout(layout, 75, reportDetail.salesFactoryCode))
                                continue;
                            if (SetDataByPatternLayout(layout, 76, reportDetail.salesName))
                                continue;
                            if (SetDataByPatternLayout(layout, 77, reportDetail.dealerName))
                                continue;
                            if (SetDataByPatternLayout(layout, 78, reportDetail.dealerReportMust))
                                continue;
                            if (SetDataByPatternLayout(layout, 79, reportDetail.notes))
                                continue;
                            if (SetDataByPatternLayout(layout, 80, reportDetail.notesScm))
                                continue;

                            if (SetDataByPatternLayout(layout, 152, reportDetail.sendDate))
                                continue;
                            if (SetDataByPatternLayout(layout, 153, reportDetail.sendMemo))
                                continue;
                            if (SetDataByPatternLayout(layout, 154, reportDetail.recvDateSales))
                                continue;
                            if (SetDataByPatternLayout(layout, 155, reportDetail.recvMemoSales))
                                continue;
                            if (SetDataByPatternLayout(layout, 156, reportDetail.sendDateSales))
                                continue;
                            if (SetDataByPatternLayout(layout, 157, reportDetail.sendMemoSales))
                                continue;

                            if (SetDataByPatternLayout(layout, 158, reportDetail.sendDateScm))
                                continue;
                            if (SetDataByPatternLayout(layout, 159, reportDetail.recvMemoScm))
                                continue;

                            if (SetDataByPatternLayout(layout, 160, reportDetail.dealerReportDate))
                                continue;
                            if (SetDataByPatternLayout(layout, 161, reportDetail.researchResult))
                                continue;
                            if (SetDataByPatternLayout(layout, 162, reportDetail.addItemType, reportChoiceList.addItemTypeList))
                                continue;
                            if (SetDataByPatternLayout(layout, 170, reportDetail.partsAddComment))
                                continue;
                        }
                    }
                }
            }

            // Runs after every content layout is filled, with the loaded addItemType (the value
            // also offered to pattern 162 above) and true as the second argument.
            UpdatePartsAddViewPattern(reportDetail.addItemType, true);

            //Inspection
            if (InspectionView != null && reportDetail.inspectionParentList != null && reportDetail.inspectionParentList.Count > 0)
            {

                // First throws InvalidOperationException when ContentData has no item with
                // INSPECTION_ITEM_ID, so that item must exist whenever the report carries
                // inspections. It ends up holding every model built below.
                var itemInspect = ContentData.First(x => x.id == INSPECTION_ITEM_ID);

                // items collects the models for all result rows in order. Only element 5 of the
                // PATTERN_3 row is read: 2 makes every row editable outside View mode, and any
                // other value leaves them read-only.
                List<Sw2ReportInputModel> items = new List<Sw2ReportInputModel>();
                var pattern = PATTERN_3[reportIndex];

                // The inspection group's view is refreshed after the inspection rows are
                // added, so it must exist when inspections are present.
                var inputGroupViewInspection = HeaderView.FirstOrDefault(x => ((InputGroupView)x).inputData.groupId == InspectionViewGroupId) as InputGroupView;
                    foreach (var item in reportDetail.inspectionParentList)
                    {
                        // A parent with a null or empty result list adds neither its title label
                        // nor rows, and contributes nothing to the initial id and result strings.
                        if (item.inspectionResultList != null && item.inspectionResultList.Count != 0)
                        {
                            ((InputCheckboxListLayout)InspectionView).Children.Add(new RLabel() { Style = Application.Current.Resources["SurveyQuestionTitle"] as Style, Text = item.inspectionParent });

                            // A result row becomes a combobox for a sales company report with
                            // index 4, or for a non-sales-company report with index 0 to 4. Every
                            // other case becomes a marked checkbox titled with Sw2_Bug, for
                            // example a sales company report with index 2, or any report with
                            // index 5.
                            foreach (var sItem in item.inspectionResultList)
                            {
                                //SW2-836 Start
                                if ((reportDetail.salesCompanyFlg && reportIndex == 4)
                                    || (!reportDetail.salesCompanyFlg && (reportIndex == 0 || reportIndex == 1 || reportIndex == 2 || reportIndex == 3 || reportIndex == 4)))
                                {
                                    Sw2ReportInputModel contentCombobox = new Sw2ReportInputModel()
                                    {
                                        id = sItem.inspectionItemId,
                                        inputType = ReportTypes.COMBOBOX,
                                        title = sItem.inspectionName,
                                        data = sItem.inspectionResult != null ? reportChoiceList.inspectionResultChoiceList.FirstOrDefault(x => x.code.Equals(sItem.inspectionResult)) : null,
                                        isEnable = pattern[5] == 2 && !(mode == EditMode.View),
                                        itemSource = reportChoiceList.inspectionResultChoiceList
                                    };
                                    items.Add(contentCombobox);
                                    // The layout is built on the same model and also receives the
                                    // matched entry through selectedItem, looked up a second time
                                    // on the next line.
                                    InputComboboxLayout inputComboboxLayout = new InputComboboxLayout(contentCombobox, screenHeight, scrollPos, false);
                                    var selectedItem = sItem.inspectionResult != null ? reportChoiceList.inspectionResultChoiceList.FirstOrDefault(x => x.code.Equals(sItem.inspectionResult)) : null;
                                    inputComboboxLayout.selectedItem = selectedItem;
                                    // Tracking is switched on before hasChanged is cleared, so the
                                    // loaded value becomes the baseline and only later edits mark
                                    // the row as changed.
                                    contentCombobox.enableTrackChange = true;
                                    contentCombobox.hasChanged = false;
                                    ((InputCheckboxListLayout)InspectionView).Children.Add(inputComboboxLayout);
                                    // initInspectionResult gathers combobox results only,
                                    // separated by commas, and a comma is added only once the
                                    // string is non-null. Starting from null, the results "1",
                                    // null and "2" give "1", then "1,", then "1,,2", keeping one
                                    // slot per combobox row.
                                    if (initInspectionResult != null)
                                    {
                                        initInspectionResult += ",";
                                    }
                                    initInspectionResult += sItem.inspectionResult?.ToString();
                                }
                                else
                                {
                                    // Checkbox rows store the raw inspectionResult as data rather
                                    // than an entry from a choice list, and they get no
                                    // itemSource.
                                    Sw2ReportInputModel contentCheckBox = new Sw2ReportInputModel()
                                    {
                                        id = sItem.inspectionItemId,
                                        inputType = ReportTypes.CHECKBOX,
                                        isEnableShowMark = true,
                                        title = sItem.inspectionName,
                                        buttonTitle = CyvoBex.Resources.AppResources.Sw2_Bug,
                                        data = sItem.inspectionResult,
                                        isEnable = pattern[5] == 2 && !(mode == EditMode.View)
                                    };

                                    items.Add(contentCheckBox);
                                    InputCheckboxTypeLayout inputCheckboxTypeLayout = new InputCheckboxTypeLayout(contentCheckBox);
                                    ((InputCheckboxListLayout)InspectionView).Children.Add(inputCheckboxTypeLayout);
                                    contentCheckBox.enableTrackChange = true;
                                    contentCheckBox.hasChanged = false;
                                }
                                //SW2-836 final
                                if (initInspectionItemId != null)
                                {
                                    initInspectionItemId += ",";
                                }
                                // initInspectionItemId gathers the id of every result row, whether
                                // combobox or checkbox, in the same comma form. Starting from
                                // null, ids 5 and 8 give "5,8".
                                initInspectionItemId += sItem.inspectionItemId.ToString();
                            }

                        }
                    }
                    // The model list is assigned only after every row is built, and tracking is
                    // switched on for the inspection item itself as well.
                    itemInspect.data = items;
                    itemInspect.enableTrackChange = true;

                    inputGroupViewInspection.UpdateView();
                }

            //Parts Information
            if (PartsInfoView != null && reportDetail.partsInfoList != null && reportDetail.partsInfoList.Count > 0)
            {

                // PATTERN_11 row for this report index. Element 1 governs part number, element 5
                // the inspection item, and elements 7 to 16 the other columns. Each column is
                // editable only when its element is exactly 2 and the page is not in View mode.
                var pattern = PATTERN_11[reportIndex];
                // The part information item must exist and its itemSource must be an
                // ObservableCollection<PartsInfomationModel>. Otherwise FirstOrDefault or the as
                // cast yields null and Clear throws.
                var observableCollectionItmePartsIf = ContentData.FirstOrDefault(x => x.id == PART_INFOMATION_ITEM_ID).itemSource as ObservableCollection<PartsInfomationModel>;
                // Clearing first means the collection holds exactly the report's rows afterwards,
                // not rows left over from an earlier fill.
                observableCollectionItmePartsIf.Clear();

                for (int i = 0; i < reportDetail.partsInfoList.Count; i++)
                {
                    var item = reportDetail.partsInfoList[i];
                    // Line numbers come from list position, so the third entry gets
                    // partsInfoLineNo 3 whatever order it arrived in. machineId comes from the
                    // page input, not from the row.
                    PartsInfomationModel partsInfomationModel = new PartsInfomationModel()
                    {
                        partsInfoLineNo = i + 1,
                        machineId = inputData.MachineID,
                        partsNumber = item.partsNumber,
                        partsName = item.partsName
                    };
                    // Part number is a barcode input capped at 25 characters. List price and claim
                    // quantity are capped at 10 and both serial numbers at 25, while the other
                    // text fields set no limit here.
                    Sw2ReportInputModel partNumberItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_Part_No,
                        inputType = ReportTypes.BAR_CODE,
                        isEnable = pattern[1] == 2 && !(mode == EditMode.View),
                        maxlength = 25,
                        data = item.partsNumber
                    };
                    partNumberItem.enableTrackChange = true;
                    partNumberItem.hasChanged = false;
                    partsInfomationModel.partsNumberItem = partNumberItem;

                    // The field titled with Sw2_QrNo carries acceptNo and is governed by pattern
                    // element 8.
                    Sw2ReportInputModel prodSerialItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_QrNo,
                        inputType = ReportTypes.TEXT,
                        isEnable = pattern[8] == 2 && !(mode == EditMode.View),
                        data = item.acceptNo
                    };
                    prodSerialItem.enableTrackChange = true;
                    prodSerialItem.hasChanged = false;
                    partsInfomationModel.acceptNoItem = prodSerialItem;

                    Sw2ReportInputModel pnavOrderNoItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_PNav_Order_Number,
                        inputType = ReportTypes.TEXT,
                        isEnable = pattern[7] == 2 && !(mode == EditMode.View),
                        data = item.pnavOrderNo
                    };
                    pnavOrderNoItem.enableTrackChange = true;
                    pnavOrderNoItem.hasChanged = false;
                    partsInfomationModel.pnavOrderNoItem = pnavOrderNoItem;

                    Sw2ReportInputModel listPriceItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_List_Price,
                        inputType = ReportTypes.TEXT,
                        isEnable = pattern[9] == 2 && !(mode == EditMode.View),
                        maxlength = 10,
                        data = item.listPrice
                    };
                    listPriceItem.enableTrackChange = true;
                    listPriceItem.hasChanged = false;
                    partsInfomationModel.listPriceItem = listPriceItem;

                    // Shipment and later order and arrival dates use DATE inputs and take the
                    // row's values directly, with no conversion here.
                    Sw2ReportInputModel shipmentDateItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_Delivery_Flag,
                        inputType = ReportTypes.DATE,
                        isEnable = pattern[10] == 2 && !(mode == EditMode.View),
                        data = item.shipmentDate
                    };
                    shipmentDateItem.enableTrackChange = true;
                    shipmentDateItem.hasChanged = false;
                    partsInfomationModel.shipmentDateItem = shipmentDateItem;

                    Sw2ReportInputModel entryQtyItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_Claim_Qty,
                        inputType = ReportTypes.TEXT,
                        isEnable = pattern[11] == 2 && !(mode == EditMode.View),
                        maxlength = 10,
                        data = item.entryQty
                    };
                    entryQtyItem.enableTrackChange = true;
                    entryQtyItem.hasChanged = false;
                    partsInfomationModel.entryQtyItem = entryQtyItem;

                    Sw2ReportInputModel inspectionItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Survey_Statistics_Item,
                        inputType = ReportTypes.COMBOBOX,
                        isEnable = pattern[5] == 2 && !(mode == EditMode.View),
                        itemSource = reportChoiceList.inspectionItemList,

                    };
                    // The inspection item combobox gets no data when the row has no inspectionItem
                    // code or the list is missing. Otherwise it takes the first entry whose code
                    // equals that code, or null when none does.
                    if (!string.IsNullOrEmpty(item.inspectionItem) && reportChoiceList.inspectionItemList != null)
                        inspectionItem.data = reportChoiceList.inspectionItemList.FirstOrDefault(x => x.code == item.inspectionItem);
                    inspectionItem.enableTrackChange = true;
                    inspectionItem.hasChanged = false;
                    partsInfomationModel.inspectionItem = inspectionItem;

                    //SW2-836 Star


                    Sw2ReportInputModel failureProductSerialNo = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_Defective_Product_Sn,
                        inputType = ReportTypes.TEXT,
                        isEnable = pattern[12] == 2 && !(mode == EditMode.View),
                        maxlength = 25,
                        data = item.failureProductSerialNo
                    };
                    failureProductSerialNo.enableTrackChange = true;
                    failureProductSerialNo.hasChanged = false;
                    partsInfomationModel.failureProductSerialNoItem = failureProductSerialNo;

                    Sw2ReportInputModel partsNameItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_Description,
                        inputType = ReportTypes.TEXT,
                        isEnable = pattern[13] == 2 && !(mode == EditMode.View),
                        data = item.partsName
                    };
                    partsNameItem.enableTrackChange = true;
                    partsNameItem.hasChanged = false;
                    partsInfomationModel.partsNameItem = partsNameItem;

                    Sw2ReportInputModel orderDateItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_Order_Date,
                        inputType = ReportTypes.DATE,
                        isEnable = pattern[14] == 2 && !(mode == EditMode.View),
                        data = item.orderDate
                    };
                    orderDateItem.enableTrackChange = true;
                    orderDateItem.hasChanged = false;
                    partsInfomationModel.orderDateItem = orderDateItem;

                    Sw2ReportInputModel brandNewSerialNo = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_New_SN,
                        inputType = ReportTypes.TEXT,
                        maxlength = 25,
                        isEnable = pattern[15] == 2 && !(mode == EditMode.View),
                        data = item.brandNewSerialNo
                    };
                    brandNewSerialNo.enableTrackChange = true;
                    brandNewSerialNo.hasChanged = false;
                    partsInfomationModel.brandNewSerialNoItem = brandNewSerialNo;

                    Sw2ReportInputModel arrivalDateItem = new Sw2ReportInputModel
                    {
                        title = CyvoBex.Resources.AppResources.Sw2_Arrive_Date,
                        inputType = ReportTypes.DATE,
                        isEnable = pattern[16] == 2 && !(mode == EditMode.View),
                        data = item.arrivalDate
                    };
                    arrivalDateItem.enableTrackChange = true;
                    arrivalDateItem.hasChanged = false;
                    partsInfomationModel.arrivalDateItem = arrivalDateItem;
                    //SW2-836 Final


                    observableCollectionItmePartsIf.Add(partsInfomationModel);
                }

                ((InputPartsInfoLayout)PartsInfoView).UpdateViewItem();
                ((InputPartsInfoLayout)PartsInfoView).enableTrackChange = true;
            }


            //Parts List
            if (PartsListView != null)
            {

                // itemParts must exist because its itemSource is assigned on every pass of the
                // loop below.
                var itemParts = ContentData.FirstOrDefault(x => x.id == PART_LIST_ITEM_ID);

                List<PartsListItemModel> parts = new List<PartsListItemModel>();
                // PATTERN_7 row for this report index: elements 9 to 15 decide which columns exist
                // at all (above 0) and which are editable (exactly 2, outside View mode).
                var pattern = PATTERN_7[reportIndex];

                for (var i = 0; i < 10; i++)
                {
                    parts.Add(new PartsListItemModel { partsLineNumber = (i + 1) });

                    // A null partsList gives a null part for every row, so all ten rows are built
                    // empty.
                    var part = reportDetail.partsList?.FirstOrDefault(x => x.partsLineNumber == (i + 1));

                    if (pattern[9] > 0)
                    {
                        // Titles carry the row number, so row 3's label is Sw2_Part_No followed by
                        // 3. Element 9 controls both the part number field and the part name
                        // field.
                        var partsNumberItem = new Sw2ReportInputModel()
                        {
                            title = CyvoBex.Resources.AppResources.Sw2_Part_No + (i + 1),
                            inputType = ReportTypes.TEXT,
                            data = part?.partsNumber,
                            isEnable = pattern[9] == 2 && !(mode == EditMode.View),
                        };
                        partsNumberItem.enableTrackChange = true;
                        partsNumberItem.hasChanged = false;
                        parts[i].partsNumber = partsNumberItem;
                        ((InputPartsListLayout)PartsListView).Children.Add(new InputTextLayout(partsNumberItem));

                        var partsNameItem = new Sw2ReportInputModel()
                        {
                            title = CyvoBex.Resources.AppResources.Sw2_Part_Name + (i + 1),
                            inputType = ReportTypes.TEXT,
                            data = part != null ? part.partsName : null,
                            isEnable = pattern[9] == 2 && !(mode == EditMode.View),
                        };
                        partsNameItem.enableTrackChange = true;
                        partsNameItem.hasChanged = false;
                        parts[i].partsName = partsNameItem;

                        ((InputPartsListLayout)PartsListView).Children.Add(new InputTextLayout(partsNameItem));
                    }
                    if (pattern[10] > 0)
                    {
                        var serialItem = new Sw2ReportInputModel()
                        {
                            title = CyvoBex.Resources.AppResources.Sw2_Serial_Number + (i + 1),
                            inputType = ReportTypes.TEXT,
                            data = part != null ? part.serialNo : null,
                            isEnable = pattern[10] == 2 && !(mode == EditMode.View),
                        };
                        serialItem.enableTrackChange = true;
                        serialItem.hasChanged = false;
                        parts[i].serialNo = serialItem;
                        ((InputPartsListLayout)PartsListView).Children.Add(new InputTextLayout(serialItem));
                    }
                    if (pattern[11] > 0)
                    {
                        var quantityItem = new Sw2ReportInputModel()
                        {
                            title = CyvoBex.Resources.AppResources.Sw2_Number + (i + 1),
                            inputType = ReportTypes.TEXT,
                            data = part?.partsQuantity,
                            isEnable = pattern[11] == 2 && !(mode == EditMode.View),
                        };
                        quantityItem.enableTrackChange = true;
                        quantityItem.hasChanged = false;
                        parts[i].partsQuantity = quantityItem;
                        ((InputPartsListLayout)PartsListView).Children.Add(new InputTextLayout(quantityItem));
                    }
                    if (pattern[12] > 0)
                    {
                        // An empty row's shipped checkbox starts as false rather than null.
                        var shipmentAlreadyItem = new Sw2ReportInputModel()
                        {
                            title = CyvoBex.Resources.AppResources.Sw2_Shipped + (i + 1),
                            inputType = ReportTypes.CHECKBOX,
                            data = part != null ? part.shipmentAlready : false,
                            isEnable = pattern[12] == 2 && !(mode == EditMode.View),
                        };
                        shipmentAlreadyItem.enableTrackChange = true;
                        shipmentAlreadyItem.hasChanged = false;
                        parts[i].shipmentAlready = shipmentAlreadyItem;

                        ((InputPartsListLayout)PartsListView).Children.Add(new InputCheckboxTypeLayout(shipmentAlreadyItem));
                    }

                    // The sales company receipt combobox is built only in View mode, so its
                    // isEnable test always yields false. Its value is the atrReceivedList entry
                    // whose code equals dealerReceived.
                    if (pattern[13] > 0 && mode == EditMode.View)
                    {
                        var arrivalAlreadyItem = new Sw2ReportInputModel()
                        {
                            title = CyvoBex.Resources.AppResources.Sw2_Sales_Company_Receipt + (i + 1),
                            inputType = ReportTypes.COMBOBOX,
                            data = part != null ? reportChoiceList.atrReceivedList.FirstOrDefault(x => x.code == part.dealerReceived) : null,
                            isEnable = pattern[13] == 2 && !(mode == EditMode.View),
                            itemSource = reportChoiceList.atrReceivedList
                        };

                        parts[i].dealerReceived = arrivalAlreadyItem;
                        // The combobox layout receives the matched entry a second time through
                        // selectedItem, the same way the inspection comboboxes do.
                        InputComboboxLayout inputComboboxLayout = new InputComboboxLayout(arrivalAlreadyItem, screenHeight, scrollPos, false);
                        var selectedItem = part != null ? reportChoiceList.atrReceivedList.FirstOrDefault(x => x.code == part.dealerReceived) : null;
                        inputComboboxLayout.selectedItem = selectedItem;
                        arrivalAlreadyItem.enableTrackChange = true;
                        arrivalAlreadyItem.hasChanged = false;

                        ((InputPartsListLayout)PartsListView).Children.Add(inputComboboxLayout);
                    }

                    // The factory receipt combobox is built in any mode when element 14 is above
                    // 0. It uses the same atrReceivedList, matched on receivedAlready.
                    if (pattern[14] > 0)
                    {
                        var receivedAlreadyItem = new Sw2ReportInputModel()
                        {
                            title = CyvoBex.Resources.AppResources.Sw2_Factory___Manufacturer_Receipt + (i + 1),
                            inputType = ReportTypes.COMBOBOX,
                            data = part != null ? reportChoiceList.atrReceivedList.FirstOrDefault(x => x.code == part.receivedAlready) : null,
                            isEnable = pattern[14] == 2 && !(mode == EditMode.View),
                            itemSource = reportChoiceList.atrReceivedList
                        };

                        parts[i].receivedAlready = receivedAlreadyItem;
                        InputComboboxLayout inputComboboxLayout = new InputComboboxLayout(receivedAlreadyItem, screenHeight, scrollPos, false);
                        var selectedItem = part != null ? reportChoiceList.atrReceivedList.FirstOrDefault(x => x.code == part.receivedAlready) : null;
                        inputComboboxLayout.selectedItem = selectedItem;
                        receivedAlreadyItem.enableTrackChange = true;
                        receivedAlreadyItem.hasChanged = false;

                        ((InputPartsListLayout)PartsListView).Children.Add(inputComboboxLayout);
                    }



                    // Storage bin appears only in View mode and is always read-only.
                    if (pattern[15] > 0 && mode == EditMode.View)
                    {
                        var partsLocationItem = new Sw2ReportInputModel()
                        {
                            title = CyvoBex.Resources.AppResources.Sw2_Storage_Bin + (i + 1),
                            inputType = ReportTypes.TEXT,
                            data = part?.partsLocation,
                            isEnable = false,
                        };
                        partsLocationItem.enableTrackChange = true;
                        partsLocationItem.hasChanged = false;
                        parts[i].partsLocation = partsLocationItem;
                        ((InputPartsListLayout)PartsListView).Children.Add(new InputTextLayout(partsLocationItem));
                    }

                    // The same list object is assigned on each pass, so after the loop itemSource
                    // holds all ten rows.
                    itemParts.itemSource = parts;
                    // A grey separator follows every row except the last, giving nine separators
                    // for ten rows.
                    if (i < 9)
                    {
                        ((InputPartsListLayout)PartsListView).Children.Add(new BoxView()
                        {
                            HeightRequest = 1,
                            BackgroundColor = Color.Gray,
                            Margin = new Thickness(10.0, 20.0, 10.0, 10.0),
                        });
                    }
                }

            }

            //File Attachment Section
            Sw2ReportInputModel itemFileAttachment = ContentData.FirstOrDefault(x => x.id == FILE_ATTACHMENT_ITEM_ID);
            // Either item may be missing. The section below runs when there is a file list view or
            // a file attachment item.
            Sw2ReportInputModel itemVideoAttachment = ContentData.FirstOrDefault(x => x.id == VIDEO_ATTACHMENT_ITEM_ID);
            if (FileListView != null || itemFileAttachment != null)
            {
                // The container item receives the combined file list at the end of this block, so
                // it must exist whenever the block runs.
                Sw2ReportInputModel itemContainer = ContentData.FirstOrDefault(x => x.id == FILE_CONTAINER_ITEM_ID);
                // PATTERN_12 row: elements 0, 1 and 3 govern photo title, file and comment; 4, 5
                // and 7 govern the video's title, file and comment; 8 decides whether the report's
                // SW2 files are listed. Above 0 includes a group, and exactly 2 makes a field
                // editable outside View mode.
                var pattern = PATTERN_12[reportIndex];

                // lisFile becomes the container's data. Each group list stays null until a loaded
                // file or a placeholder fills it, and the null lists decide below which groups are
                // drawn.
                List<FileAttachmentModel> lisFile = new List<FileAttachmentModel>();
                List<FileAttachmentModel> lisMachinePhoto = null;
                List<FileAttachmentModel> lisOtherPhoto = null;
                List<FileAttachmentModel> lisOtherPhoto1 = null;
                List<FileAttachmentModel> lisVideo = null;
                List<FileAttachmentModel> lisFileAttachment = null;

                // inputGroupView is reused here for the file list group. Its haveRequiredItem is
                // only ever set to true in this block, once any app or SW2 file is flagged
                // required.
                inputGroupView = HeaderView.FirstOrDefault(x => ((InputGroupView)x).inputData.groupId == FileListViewGroupId) as InputGroupView;

                if (reportDetail.appFileList != null && reportDetail.appFileList.Count > 0)
                {
                    for (int i = 0; i < reportDetail.appFileList.Count; i++)
                    {
                        // fileNo is read with int.Parse, so it must be a numeric string. Below 11
                        // goes to machine photos ("03"), "11" to video, "12" to the comment item
                        // when that item exists, below 31 to the first other-photo group and below
                        // 41 to the second, while 41 and above are dropped. Without the comment
                        // item, "12" falls into the first other-photo group, and when element 0 is
                        // 0 every photo number is dropped.
                        var file = reportDetail.appFileList[i];
                        if(file.appRequiredFlg && inputGroupView.haveRequiredItem == false)
                        {
                            inputGroupView.haveRequiredItem = true;
                        }
                        //From 01 to 10 is Machine Photo Files
                        if (int.Parse(file.fileNo) < 11 && pattern[0] > 0)
                        {
                            // A photo list is created on its first matching file, so a group with
                            // no loaded files stays null and gets placeholders further down.
                            if (lisMachinePhoto == null)
                                lisMachinePhoto = new List<FileAttachmentModel>();
                            // Every attachment model built here caps comments at 512 characters,
                            // and the video model also caps its title at 100.
                            lisMachinePhoto.Add(new FileAttachmentModel
                            {
                                documentNO = inputData.DocumentNo,
                                fileIndex = file.fileNo,
                                isEnableEditComment = pattern[3] == 2 && !(mode == EditMode.View),
                                isEnableEditFile = pattern[1] == 2 && !(mode == EditMode.View),
                                isEnableEditTitle = pattern[0] == 2 && !(mode == EditMode.View),
                                fileType = FileAttachmentTypes.PHOTO,
                                attachnetId = file.attachnetId,
                                isRequired = file.appRequiredFlg,
                                filePathServer = file.appFilePath,
                                fileName = file.appFileName,
                                title = file.appFileTitle,
                                comment = file.appFileComment,
                                uuid = file.uuid,
                                maxLenghtComment = 512
                            });
                        }
                        //Video File
                        else if (file.fileNo == "11")
                        {
                            // Each "11" entry replaces the video list with a new single-item list,
                            // so when several are present the last one wins.
                            lisVideo = new List<FileAttachmentModel> {
                                new FileAttachmentModel {
                                    documentNO = inputData.DocumentNo,
                                    fileIndex = "11",
                                    isEnableEditComment = pattern[7] == 2 && !(mode == EditMode.View),
                                    isEnableEditFile = pattern[5] == 2 && !(mode == EditMode.View),
                                    isEnableEditTitle = pattern[4] == 2 && !(mode == EditMode.View),
                                    fileType = FileAttachmentTypes.VIDEO,
                                    attachnetId = file.attachnetId,
                                    isRequired = file.appRequiredFlg,
                                    filePathServer = file.appFilePath,
                                    fileName = file.appFileName,
                                    title = file.appFileTitle,
                                    comment = file.appFileComment,
                                    uuid = file.uuid,
                                    maxlenghtTitle = 100,
                                    maxLenghtComment = 512
                                }
                            };
                        }
                        //Comment
                        else if (file.fileNo == "12" && itemFileAttachment != null)
                        {
                            // The comment item's data must already be a FileAttachmentModel. Its
                            // required flag, server path, name, uuid and title are overwritten
                            // from the file, and the file's comment goes to the video attachment
                            // item's data when that item exists.
                            FileAttachmentModel itemContentFile = itemFileAttachment.data as FileAttachmentModel;
                            itemContentFile.isRequired = file.appRequiredFlg;
                            itemContentFile.filePathServer = file.appFilePath;
                            itemContentFile.fileName = file.appFileName;
                            itemContentFile.uuid = file.uuid;
                            itemContentFile.title = file.appFileTitle;
                            if (itemVideoAttachment != null)
                            {
                                itemVideoAttachment.data = file.appFileComment;
                            }

                        }
                        //Other Photo File
                        else if (int.Parse(file.fileNo) < 31 && pattern[0] > 0)
                        {
                            if (lisOtherPhoto == null)
                                lisOtherPhoto = new List<FileAttachmentModel>();
                            lisOtherPhoto.Add(new FileAttachmentModel
                            {
                                documentNO = inputData.DocumentNo,
                                fileIndex = file.fileNo,
                                isEnableEditComment = pattern[3] == 2 && !(mode == EditMode.View),
                                isEnableEditFile = pattern[1] == 2 && !(mode == EditMode.View),
                                isEnableEditTitle = pattern[0] == 2 && !(mode == EditMode.View),
                                fileType = FileAttachmentTypes.PHOTO,
                                attachnetId = file.attachnetId,
                                isRequired = file.appRequiredFlg,
                                filePathServer = file.appFilePath,
                                fileName = file.appFileName,
                                title = file.appFileTitle,
                                uuid = file.uuid,
                                comment = file.appFileComment,
                                maxLenghtComment = 512
                            });
                        }
                        //Other Photo File
                        else if (int.Parse(file.fileNo) < 41 && pattern[0] > 0)
                        {
                            if (lisOtherPhoto1 == null)
                                lisOtherPhoto1 = new List<FileAttachmentModel>();
                            lisOtherPhoto1.Add(new FileAttachmentModel
                            {
                                documentNO = inputData.DocumentNo,
                                fileIndex = file.fileNo,
                                isEnableEditComment = pattern[3] == 2 && !(mode == EditMode.View),
                                isEnableEditFile = pattern[1] == 2 && !(mode == EditMode.View),
                                isEnableEditTitle = pattern[0] == 2 && !(mode == EditMode.View),
                                fileType = FileAttachmentTypes.PHOTO,
                                attachnetId = file.attachnetId,
                                isRequired = file.appRequiredFlg,
                                filePathServer = file.appFilePath,
                                fileName = file.appFileName,
                                title = file.appFileTitle,
                                uuid = file.uuid,
                                comment = file.appFileComment,
                                maxLenghtComment = 512
                            });
                        }
                    }
                }


                if(reportDetail.sw2FileList != null && reportDetail.sw2FileList.Count > 0)
                {
                    // SW2 files are listed read-only: title and comment editing are off in every
                    // mode, and their path goes to filePath rather than filePathServer.
                    lisFileAttachment = new List<FileAttachmentModel>();
                    foreach (var file in reportDetail.sw2FileList)
                    {
                        if (file.sw2RequiredFlg && inputGroupView.haveRequiredItem == false)
                        {
                            inputGroupView.haveRequiredItem = true;
                        }
                        lisFileAttachment.Add(new FileAttachmentModel {
                            isSw2AttachmentFile = true,
                            documentNO = inputData.DocumentNo,
                            isRequired = file.sw2RequiredFlg,
                            fileType = FileAttachmentTypes.OTHER_FILE,
                            title = file.sw2ffileTitle,
                            comment = file.sw2FileComment,
                            maxLenghtComment = 512,
                            filePath = file.sw2FilePath,
                            fileName = file.sw2FileName,
                            isEnableEditComment = false,
                            isEnableEditTitle = false
                        });
                    }
                }

                //Machine
                if (pattern[0] > 0)
                {
                    // When the report has no machine photos, ten empty slots are made, with
                    // fileIndex formatted to two digits: 1 becomes "01" and 10 becomes "10".
                    if (lisMachinePhoto == null || lisMachinePhoto.Count == 0)
                    {
                        lisMachinePhoto = new List<FileAttachmentModel>();
                        for (int i = 1; i < 11; i++)
                        {
                            lisMachinePhoto.Add(new FileAttachmentModel
                            {
                                documentNO = inputData.DocumentNo,
                                fileIndex = i.ToString("00"),
                                isEnableEditComment = pattern[3] == 2 && !(mode == EditMode.View),
                                isEnableEditFile = pattern[1] == 2 && !(mode == EditMode.View),
                                isEnableEditTitle = pattern[0] == 2 && !(mode == EditMode.View),
                                fileType = FileAttachmentTypes.PHOTO,
                                maxLenghtComment = 512,
                            });
                        }

                    }
                    // A loaded list is used as it is, not padded, so a report with only photo "03"
                    // shows a single machine slot.
                    lisFile.AddRange(lisMachinePhoto);
                    //Other1
                    if (lisOtherPhoto == null || lisOtherPhoto.Count == 0)
                    {
                        // With no other photos loaded, ten empty slots numbered 21 to 30 are made;
                        // i.ToString("00") turns 21 into "21".
                        lisOtherPhoto = new List<FileAttachmentModel>();
                        for (int i = 21; i < 31; i++)
                        {
                            lisOtherPhoto.Add(new FileAttachmentModel
                            {
                                documentNO = inputData.DocumentNo,
                                fileIndex = i.ToString("00"),
                                isEnableEditComment = pattern[3] == 2 && !(mode == EditMode.View),
                                isEnableEditFile = pattern[1] == 2 && !(mode == EditMode.View),
                                isEnableEditTitle = pattern[0] == 2 && !(mode == EditMode.View),
                                fileType = FileAttachmentTypes.PHOTO,
                                maxLenghtComment = 512,
                            });
                        }

                    }
                    lisFile.AddRange(lisOtherPhoto);
                    //Other2
                    if (lisOtherPhoto1 == null || lisOtherPhoto1.Count == 0)
                    {
                        // The second other-photo group's placeholders are numbered 31 to 40.
                        lisOtherPhoto1 = new List<FileAttachmentModel>();
                        for (int i = 31; i < 41; i++)
                        {
                            lisOtherPhoto1.Add(new FileAttachmentModel
                            {
                                documentNO = inputData.DocumentNo,
                                fileIndex = i.ToString("00"),
                                isEnableEditComment = pattern[3] == 2 && !(mode == EditMode.View),
                                isEnableEditFile = pattern[1] == 2 && !(mode == EditMode.View),
                                isEnableEditTitle = pattern[0] == 2 && !(mode == EditMode.View),
                                fileType = FileAttachmentTypes.PHOTO,
                                maxLenghtComment = 512,
                            });
                        }
                    }
                    lisFile.AddRange(lisOtherPhoto1);
                } else
                {
                    // These lists are filled only when element 0 is above 0, so they are already
                    // null here, and lisOtherPhoto1 likewise stays null.
                    lisMachinePhoto = null;
                    lisOtherPhoto = null;
                }

                // A video placeholder numbered "11" is made only when the report has no video.
                // With element 4 at 0, any loaded video is left out.
                if (pattern[4] > 0)
                {
                    if (lisVideo == null)
                    {
                        lisVideo = new List<FileAttachmentModel> {
                                new FileAttachmentModel {
                                    documentNO = inputData.DocumentNo,
                                    fileIndex = "11",
                                    isEnableEditComment = pattern[7] == 2 && !(mode == EditMode.View),
                                    isEnableEditFile = pattern[5] == 2 && !(mode == EditMode.View),
                                    isEnableEditTitle = pattern[4] == 2 && !(mode == EditMode.View),
                                    fileType = FileAttachmentTypes.VIDEO,
                                    maxlenghtTitle = 100,
                                    maxLenghtComment = 512
                                }
                            };
                    }
                    lisFile.AddRange(lisVideo);
                }
                else
                {
                    lisVideo = null;
                }

                // SW2 files join the list only when element 8 is above 0. Otherwise they are
                // dropped and no group is drawn for them.
                if (pattern[8] > 0 && lisFileAttachment != null)
                {
                    lisFile.AddRange(lisFileAttachment);
                } else
                {
                    lisFileAttachment = null;
                }


                // lisFile runs machine photos, other photos 1, other photos 2, video, then SW2
                // files. The groups drawn below place the SW2 group before the video.
                itemContainer.data = lisFile;
                // Groups are drawn only when there is a file list view. Without one, the container
                // still receives the data.
                if (FileListView != null)
                {
                    if (lisMachinePhoto != null && lisMachinePhoto.Count > 0)
                    {
                        InputFileGroupView layoutFileGroup = new InputFileGroupView(CyvoBex.Resources.AppResources.Sw2_Machine_Image_Group_Title, lisMachinePhoto);
                        ((StackLayout)FileListView).Children.Add(layoutFileGroup);

                    }

                    if (lisOtherPhoto != null && lisOtherPhoto.Count > 0)
                    {
                        InputFileGroupView layoutFileGroup = new InputFileGroupView(CyvoBex.Resources.AppResources.Sw2_Other_Image_Group_Title + " 1", lisOtherPhoto);
                        ((StackLayout)FileListView).Children.Add(layoutFileGroup);

                    }

                    if (lisOtherPhoto1 != null && lisOtherPhoto1.Count > 0)
                    {
                        InputFileGroupView layoutFileGroup = new InputFileGroupView(CyvoBex.Resources.AppResources.Sw2_Other_Image_Group_Title + " 2", lisOtherPhoto1);
                        ((StackLayout)FileListView).Children.Add(layoutFileGroup);

                    }

                    if (lisFileAttachment != null && lisFileAttachment.Count > 0)
                    {
                        InputFileGroupView layoutFileGroup = new InputFileGroupView(CyvoBex.Resources.AppResources.Sw2_Image_Group_Title, lisFileAttachment);
                        ((StackLayout)FileListView).Children.Add(layoutFileGroup);

                    }

                    if (lisVideo != null && lisVideo.Count > 0)
                    {
                        InputFileGroupView layoutFileGroup = new InputFileGroupView(CyvoBex.Resources.AppResources.Sw2_Video_Image_Group_Title, lisVideo);
                        ((StackLayout)FileListView).Children.Add(layoutFileGroup);

                    }
                }

                //SW2-836 Start
                foreach (var child in ContentData)
                {
                    // Tracking is switched on for every ContentData item, but only in the pass
                    // where the attachment section ran.
                    child.enableTrackChange = true;
                }
                //SW2-836 Final
            }

            Device.BeginInvokeOnMainThread(() =>
            {
            });
            // Forces an immediate blocking collection of generations 0 to 2 after all the views
            // above have been built.
            GC.Collect(2, GCCollectionMode.Forced);
        }
        #endregion
    }
}
