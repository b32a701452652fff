/*
 * Part of the report input page that moves values into its input layouts and reacts to their
 * events. SetDataByPatternLayout takes one view, a field id and a value, and checks the view's
 * concrete layout type. If the view's field id matches, it stores the value. For warranty,
 * campaign and combobox fields it first looks the value up in reportChoiceList and reportDetail.
 * The event handlers keep related fields consistent: clearing a work date can reset the parts
 * information after a confirmation dialog, the calendar limits the broken and replacement work
 * dates against each other, and a completed part number entry starts a name lookup that fills the
 * matching name field.
 */
using DeviceOrientation = Zenvilix.Libs.Controllers.RContentPage.DeviceOrientation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyvoBex.Pages.UC;
using CyvoBex.Models;
using CyvoBex.Resources;
using System.Xml.Serialization;
using Xamarin.Forms;
using Newtonsoft.Json;
using CyvoBex.Pages.UC.Sw2Report;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using Plugin.Media.Abstractions;
using Xamarin.Essentials;

namespace CyvoBex.Pages
{
    public partial class Sw2ReportInputPage : Zenvilix.Libs.Controllers.PageBase
    {
        /// <summary>
        /// Handles the paint button by saving the page's current orientation in a page field,
        /// orientationAfterOpenSignView.
        /// </summary>
        private void BtnPaintClicked(object sender, EventArgs e)
        {
            orientationAfterOpenSignView = CurrentOrientation;
        }

        #region --- Event: Clear Data Part Info Date ---
        /// <summary>
        /// Handles the InputDateLayout_BtnClearClickedEvent event.
        /// 部品情報の作業日をクリアしたらEvent、Dialog
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        void InputDateLayout_BtnClearClickedEvent(object sender, EventArgs e)
        {
            // The handler is only meaningful for date layouts; any other sender is ignored.
            InputDateLayout inputDate = sender as InputDateLayout;
            if (inputDate == null)
            {
                return;
            }
            // Only the parts work date and the replacement work date are handled here; clearing
            // any other date field through this event changes nothing.
            if (inputDate.inputData.id == (int)Sw2ReportInputModel.ReportData.PARTS_WORK_DATE ||
                inputDate.inputData.id == (int)Sw2ReportInputModel.ReportData.REPLACEMENT_WORK_DATE)
            {
                // Stays false when there is no parts information view, so the date is then cleared
                // without asking.
                var isDataExited = false;
                if (PartsInfoView != null)
                {
                    // The parts rows are the item source of the REPLACEMENT_INFO entry in
                    // ContentData, viewed as an ObservableCollection of PartsInfomationModel.
                    var itemSource = ContentData.FirstOrDefault(o => o.id == (int)Sw2ReportInputModel.ReportData.REPLACEMENT_INFO).itemSource as ObservableCollection<PartsInfomationModel>;
                    foreach (var partsInfo in itemSource)
                    {
                        // A row counts as entered when any one of these fields is filled: the part
                        // number must be a non-empty string, and every other field only has to be
                        // non-null.
                        var isInputDataExit = partsInfo.acceptNoItem != null ||
                                              !String.IsNullOrEmpty(partsInfo.partsNumber) ||
                                              partsInfo.partsNameItem != null ||
                                              partsInfo.listPriceItem != null ||
                                              partsInfo.shipmentDateItem != null ||
                                              partsInfo.entryQtyItem != null ||
                                              partsInfo.failureProductSerialNoItem != null ||
                                              partsInfo.orderDateItem != null ||
                                              partsInfo.brandNewSerialNoItem != null ||
                                              partsInfo.arrivalDateItem != null ||
                                              partsInfo.inspectionItem != null;
                        // Because the loop stops at the first row with data, the flag ends true
                        // exactly when some row has input; with no rows, or no filled rows, it
                        // stays false.
                        isDataExited = isInputDataExit;
                        if (isInputDataExit)
                        {
                            break;
                        }
                    }
                }
                if (isDataExited == true)
                {
                    // Asks whether the date should really be cleared, because doing so also
                    // discards the parts rows; the field title is lower-cased inside the resource
                    // message.
                    MessageBox.Show(String.Empty, String.Format(AppResources.Sw2_Clear_Part_Info_Date_Msg, inputDate.inputData.title.ToLower()), MessageBox.ButtonType.YesNo,
                                    delegate (CyvoBex.Pages.UC.MessageBox instance, CyvoBex.Pages.UC.MessageBox.MessageResult result)
                                    {
                                        // The modal dialog is closed first, whatever the answer,
                                        // and only then is the answer acted on.
                                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                                        if (result == CyvoBex.Pages.UC.MessageBox.MessageResult.Yes)
                                        {
                                            // On Yes both the date and the parts information
                                            // layout are reset; on No the date keeps its value and
                                            // no row is touched.
                                            inputDate.inputData.data = null;
                                            (this.PartsInfoView as InputPartsInfoLayout).ResetData();
                                        }
                                    }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
                else
                {
                    // No parts row holds data, so there is nothing to lose and the date is cleared
                    // at once.
                    inputDate.inputData.data = null;
                }
            }
        }
        #endregion

        #region --- Event: Calendar Popup ---
        /// <summary>
        /// Handles the InputDateLayout_BeforeOpenCalendarClicked event.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event args.</param>
        void InputDateLayout_BeforeOpenCalendarClicked(object sender, EventArgs e)
        {
            // Sets calendar limits just before the picker opens, so they reflect the other date's
            // current value.
            InputDateLayout inputDate = sender as InputDateLayout;
            if (inputDate == null)
            {
                return;
            }
            // The replacement work date may not be earlier than the broken work date; if the
            // broken date is unset or not a DateTime, the minimum becomes null.
            if (inputDate.inputData.id == (int)Sw2ReportInputModel.ReportData.REPLACEMENT_WORK_DATE)
            {
                var broken_work_date_layout_ls = findDataByID((int)Sw2ReportInputModel.ReportData.BROKEN_WORK_DATE);
                // findDataByID returns a list; only its first entry is used, and the "as
                // DateTime?" conversion gives null for any non-date value.
                var broken_work_date = broken_work_date_layout_ls != null && broken_work_date_layout_ls.Count > 0 ? broken_work_date_layout_ls.First().data as DateTime? : null;
                inputDate.minDateSelection = broken_work_date;
            }
            else if (inputDate.inputData.id == (int)Sw2ReportInputModel.ReportData.BROKEN_WORK_DATE)
            {
                // For the broken work date the upper bound depends on the replacement work date.
                var replacement_work_date_layout_ls = findDataByID((int)Sw2ReportInputModel.ReportData.REPLACEMENT_WORK_DATE);
                var replacement_work_date = replacement_work_date_layout_ls != null && replacement_work_date_layout_ls.Count > 0 ? replacement_work_date_layout_ls.First().data as DateTime? : null;
                // The maximum is the replacement date when it is set and not after today,
                // otherwise today. A replacement date in the future, or none at all, therefore
                // still caps the broken date at today.
                inputDate.maxDateSelection = replacement_work_date.HasValue && replacement_work_date.Value <= DateTime.Today ? replacement_work_date : DateTime.Today;
            }

        }
        #endregion

        /// <summary>
        /// When a part number entry is completed, looks up the part's name and writes it into the
        /// matching name field.
        /// </summary>
        void InputTextLayout_EntryCompletedEvent(object sender, EventArgs e)
        {
            var inputText = sender as InputTextLayout;
            if (inputText == null)
                return;

            // Only the first part number and the additional part number trigger a lookup; other
            // text fields are ignored.
            if (inputText.inputData.id == (int)Sw2ReportInputModel.ReportData.PARTS_NO1 ||
                inputText.inputData.id == (int)Sw2ReportInputModel.ReportData.ADDITIONAL_PARTS_NO)
            {
                // Only one lookup is kept in the field: any earlier service instance is cancelled
                // before a new one replaces it.
                if (partsNameGetterService != null)
                    partsNameGetterService.Cancel();

                partsNameGetterService = new PartsNameGetterService();
                // The request carries the user id, token, machine id, the typed part number (null
                // if empty), the current time and the device language as an int.
                partsNameGetterService.GetResult((senderSrv, errorCode, returnObject) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        // An empty result leaves the name field unchanged, so a failed or unknown
                        // lookup does not clear a name already entered.
                        if (!string.IsNullOrEmpty(returnObject.ToString()))
                        {
                            if (inputText.inputData.id == (int)Sw2ReportInputModel.ReportData.PARTS_NO1)
                            {
                                // The name field for the first part number is found by id
                                // PARTS_NO1 + 1, so the two ids must stay adjacent in ReportData.
                                var inputNameItem = findDataByID(inputText.inputData.id + 1).FirstOrDefault();
                                if (inputNameItem != null)
                                    inputNameItem.data = returnObject.ToString();
                            }
                            else if (inputText.inputData.id == (int)Sw2ReportInputModel.ReportData.ADDITIONAL_PARTS_NO)
                            {
                                // The additional part's name is not a top-level field; it sits
                                // inside the data of the ADDITION_INFO entry.
                                var inputPartsLayout = findDataByID((int)Sw2ReportInputModel.ReportData.ADDITION_INFO);
                                if (inputPartsLayout != null && inputPartsLayout.Count > 0)
                                {
                                    var data = inputPartsLayout.First().data;
                                    // That data is only searched when it is a List of
                                    // Sw2ReportInputModel; otherwise the result is dropped.
                                    if (data is List<Sw2ReportInputModel>)
                                    {
                                        var inputNameItem = ((List<Sw2ReportInputModel>)data).FirstOrDefault(o => o.id == (int)Sw2ReportInputModel.ReportData.ADDITIONAL_PARTS_NAME);
                                        if (inputNameItem != null)
                                            inputNameItem.data = returnObject.ToString();
                                    }
                                }
                            }
                        }
                    }
                }, partsNameGetterService.BuildParameters(GlobalData.Sw2UserId, GlobalData.Sw2Token, inputData.MachineID, inputText.inputData.data?.ToString(), DateTime.Now, (int)GlobalData.DeviceLanguage));
            }
        }

        /// <summary>
        /// Writes inputData into view v if v's field id equals id. Returns false when the id does
        /// not match, or when a generic combobox gets no item source. Otherwise it returns true,
        /// even when nothing was assigned, including for view types not handled here. itemSource is
        /// used only by that generic combobox path, and isHourToTime only by time layouts.
        /// </summary>
        bool SetDataByPatternLayout(View v, int id, object inputData, List<RComboboxModel> itemSource = null, bool isHourToTime = false)
        {
            // The view's concrete layout type is tested in a fixed order, and only the first
            // matching type is handled.
            InputTextLayout inputText = v as InputTextLayout;
            if (inputText != null)
            {
                if (inputText.inputData.id != id)
                    return false;

                // For the contract content text field the value is a warranty id, which must be a
                // boxed int for the cast below, not a display text.
                if (id == (int)Sw2ReportInputModel.ReportData.CONTRACT_CONTENT)
                {
                    if (inputData == null)
                        return true;
                    // With no warranty list loaded, or no matching id, the field keeps its current
                    // text.
                    if (reportChoiceList.warrantyList == null || reportChoiceList.warrantyList.Count == 0)
                        return true;

                    var warrantyItem = reportChoiceList.warrantyList.FirstOrDefault(o => o.warrantyId == (int)inputData);
                    if (warrantyItem == null)
                        return true;
                    else
                    {
                        // The warranty name is shown and the warranty id kept in code, so both
                        // text and id stay available.
                        inputText.inputData.data = warrantyItem.warrantyName;
                        inputText.inputData.code = warrantyItem.warrantyId;
                    }
                }
                else
                {
                    // Every other text field takes the value as-is, so a null value clears it.
                    inputText.inputData.data = inputData;
                }

                return true;
            }

            InputTextEditorLayout inputTextEditor = v as InputTextEditorLayout;

            if (inputTextEditor != null)
            {
                if (inputTextEditor.inputData.id != id)
                    return false;

                // Editors and date fields store the value unchanged, null included.
                inputTextEditor.inputData.data = inputData;
            }
            else
            {
                InputDateLayout inputDate = v as InputDateLayout;
                if (inputDate != null)
                {
                    if (inputDate.inputData.id != id)
                        return false;

                    inputDate.inputData.data = inputData;
                }
                else
                {
                    InputTimeLayout inputTime = v as InputTimeLayout;
                    if (inputTime != null)
                    {
                        if (inputTime.inputData.id != id)
                            return false;

                        // A null value leaves the time field as it was.
                        if (inputData == null)
                            return true;

                        // The value is a boxed double of hours, and the fraction becomes minutes,
                        // truncated. Example: 1.75 gives hour 1 and minute (int)(0.75 * 60) = 45.
                        // 2.999 gives minute (int)59.94 = 59.
                        if (isHourToTime)
                        {
                            var doubleValue = (double)inputData;
                            var hourTime = (int)doubleValue;
                            var munitTime = (int)((doubleValue - hourTime) * 60);
                            inputTime.inputData.data = new TimeModel
                            {
                                hour = hourTime,
                                minute = munitTime
                            };
                        }
                        else if (inputData is DateTime)
                        {
                            // From a DateTime only the time of day is taken, with seconds. A value
                            // that is neither hours nor a DateTime leaves the field unchanged.
                            var dateTime = (DateTime)inputData;
                            inputTime.inputData.data = new TimeModel
                            {
                                hour = dateTime.Hour,
                                minute = dateTime.Minute,
                                second = dateTime.Second
                            };
                        }
                    }
                    else
                    {
                        InputCheckboxTypeLayout inputBoxType = v as InputCheckboxTypeLayout;
                        if (inputBoxType != null)
                        {
                            if (inputBoxType.inputData.id != id)
                                return false;

                            if (inputData == null)
                                return true;

                            // Checkbox values must be boxed bools; null was already skipped above.
                            inputBoxType.inputData.data = (bool)inputData;

                        }
                        else
                        {
                            InputTextButtonLayout inputTextButton = v as InputTextButtonLayout;
                            if (inputTextButton != null)
                            {
                                if (inputTextButton.inputData.id != id)
                                    return false;

                                if (inputData == null)
                                    return true;
                                #region 保証金を修正する。
                                // Both contract content and additional warranty hold a warranty
                                // id. The button shows the warranty name, and the id goes into
                                // code as in the text field case.
                                if (id == (int)Sw2ReportInputModel.ReportData.CONTRACT_CONTENT || id == (int)Sw2ReportInputModel.ReportData.ADDITIONAL_WARRANTY)
                                {
                                    if (reportChoiceList.warrantyList == null || reportChoiceList.warrantyList.Count == 0)
                                        return true;
                                    var warrantyItem = reportChoiceList.warrantyList.FirstOrDefault(o => o.warrantyId == (int)inputData);
                                    if (warrantyItem == null)
                                        return true;
                                    else
                                    {
                                        inputTextButton.inputData.data = warrantyItem.warrantyName;
                                        inputTextButton.inputData.code = warrantyItem.warrantyId;
                                    }
                                }
                                #endregion
                                #region 会員番以下の項目を設定、かつ故障連絡内容を設定する。
                                else if (id == (int)Sw2ReportInputModel.ReportData.CAMPAIGN)
                                {
                                    if (inputData == null)
                                        return true;
                                    // The campaign number is stored first, and the failure contact
                                    // reason in ContentData is then derived from it.
                                    inputTextButton.inputData.data = inputData;
                                    //取得する故障連絡内容の修正を変更する。
                                    Sw2ReportInputModel exeReasonInput = ContentData.FirstOrDefault(o => o.id == (int)Sw2ReportInputModel.ReportData.FAIL_CONTACT_REASON);
                                    // Without a campaign list, the reason falls back to the one in
                                    // reportDetail.
                                    if (reportChoiceList.campaignList == null || reportChoiceList.campaignList.Count == 0)
                                    {
                                        //会員番がない場合、報告書の所に取得話した故障内容を設定する。
                                        if (exeReasonInput != null)
                                            exeReasonInput.data = reportDetail.exeReason;
                                        return true;
                                    }
                                    // Campaigns are matched by comparing campaignNo with the
                                    // value's string form. A match supplies its own reason;
                                    // otherwise the reason from reportDetail is used.
                                    var campaignItem = reportChoiceList.campaignList.FirstOrDefault(o => o.campaignNo.Equals(inputData.ToString()));
                                    if (exeReasonInput != null)
                                    {
                                        if (campaignItem != null)
                                            exeReasonInput.data = campaignItem.exeReason;
                                        else
                                            exeReasonInput.data = reportDetail.exeReason;
                                    }
                                }
                                #endregion
                                else
                                {
                                    // Any other text button field stores the value unchanged.
                                    inputTextButton.inputData.data = inputData;
                                }
                            }
                            else
                            {
                                InputComboboxLayout inputCombobox = v as InputComboboxLayout;
                                if (inputCombobox != null)
                                {
                                    if (inputCombobox.inputData.id != id)
                                        return false;

                                    // A null value is skipped for every combobox except COUNTRY,
                                    // whose choice list is still loaded from the location country
                                    // below.
                                    if (inputData == null && id != (int)Sw2ReportInputModel.ReportData.COUNTRY)
                                        return true;

                                    if (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_CODE1 ||
                                       id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_CODE2 ||
                                       id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_CODE3)
                                    {
                                        // Slot 1 uses areacode1, slot 2 uses areacode2 and slot 3
                                        // uses areacode3. The same choice by slot is used for
                                        // parts and condition codes in the branches below.
                                        var areaCode = id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_CODE2 ?
                                                       reportDetail.areacode2 : (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_CODE1 ? reportDetail.areacode1 : reportDetail.areacode3);
                                        if (string.IsNullOrEmpty(areaCode))
                                            return true;
                                        // The choices form a tree in reportChoiceList.areaList:
                                        // each area's childList holds parts entries. A parts
                                        // entry's childList holds components, and its childList2
                                        // holds details. A component's childList holds symptoms.
                                        var areaItem = reportChoiceList.areaList.FirstOrDefault(o => o.code == areaCode);
                                        // The selected item is the area child whose code equals
                                        // the value's string form; it is null when nothing
                                        // matches.
                                        var executionItem = (areaItem.childList as List<RComboboxModel>).FirstOrDefault(o => o.code == inputData.ToString());

                                        // The combobox is limited to the children of the chosen
                                        // area, so its list depends on the area code in
                                        // reportDetail.
                                        inputCombobox.inputData.itemSource = areaItem.childList;
                                        inputCombobox.selectedItem = executionItem;
                                        return true;
                                    }

                                    if (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_PARTS_CODE2 ||
                                        id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_PARTS_CODE3 ||
                                        id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_PARTS_CODE1)
                                    {
                                        // Walks area, then parts code, and offers that parts
                                        // entry's children; both codes must be present or the
                                        // combobox is left untouched.
                                        var areaCode = id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_PARTS_CODE2 ?
                                                       reportDetail.areacode2 : (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_PARTS_CODE1 ? reportDetail.areacode1 : reportDetail.areacode3);
                                        var partsCode = id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_PARTS_CODE2 ?
                                                       reportDetail.partsCode2 : (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_PARTS_CODE1 ? reportDetail.partsCode1 : reportDetail.partsCode3);
                                        if (string.IsNullOrEmpty(areaCode) || string.IsNullOrEmpty(partsCode))
                                            return true;

                                        var areaItem = reportChoiceList.areaList.FirstOrDefault(o => o.code == areaCode);
                                        var componentCode = (areaItem.childList as List<RComboboxModel>).FirstOrDefault(o => o.code == partsCode);
                                        // The selection is set even when no child matches, which
                                        // leaves nothing selected.
                                        var executionItem = (componentCode.childList as List<RComboboxModel>).FirstOrDefault(o => o.code == inputData.ToString());

                                        inputCombobox.selectedItem = executionItem;
                                        inputCombobox.inputData.itemSource = componentCode.childList;
                                        return true;


                                    }
                                    if (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_DETAIL_CODE2 ||
                                        id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_DETAIL_CODE3 ||
                                        id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_DETAIL_CODE1)
                                    {
                                        var areaCode = id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_DETAIL_CODE2 ?
                                                       reportDetail.areacode2 : (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_DETAIL_CODE1 ? reportDetail.areacode1 : reportDetail.areacode3);
                                        var partsCode = id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_DETAIL_CODE2 ?
                                                       reportDetail.partsCode2 : (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_DETAIL_CODE1 ? reportDetail.partsCode1 : reportDetail.partsCode3);
                                        if (string.IsNullOrEmpty(areaCode) || string.IsNullOrEmpty(partsCode))
                                            return true;

                                        var areaItem = reportChoiceList.areaList.FirstOrDefault(o => o.code == areaCode);
                                        var partsItem = (areaItem.childList as List<RComboboxModel>).FirstOrDefault(o => o.code == partsCode);
                                        // Details come from childList2 of the parts entry, not
                                        // from childList as in the branch above.
                                        var detailItem = (partsItem.childList2 as List<RComboboxModel>).FirstOrDefault(o => o.code == inputData.ToString());

                                        inputCombobox.selectedItem = detailItem;
                                        inputCombobox.inputData.itemSource = partsItem.childList2;
                                        return true;
                                    }
                                    if (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_COMPO_CODE2 ||
                                        id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_COMPO_CODE3 ||
                                        id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_COMPO_CODE1)
                                    {
                                        var areaCode = id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_COMPO_CODE2 ?
                                                       reportDetail.areacode2 : (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_COMPO_CODE1 ? reportDetail.areacode1 : reportDetail.areacode3);
                                        var partsCode = id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_COMPO_CODE2 ?
                                                       reportDetail.partsCode2 : (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_COMPO_CODE1 ? reportDetail.partsCode1 : reportDetail.partsCode3);
                                        // The symptom branch needs a third level, the condition
                                        // code for the same slot, and does nothing unless area,
                                        // parts and condition codes are all set.
                                        var componentCode = id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_COMPO_CODE2 ?
                                                       reportDetail.conditionCode2 : (id == (int)Sw2ReportInputModel.ReportData.EXECUTION_REASON_COMPO_CODE1 ? reportDetail.conditionCode1 : reportDetail.conditionCode3);

                                        if (string.IsNullOrEmpty(areaCode) || string.IsNullOrEmpty(partsCode) || string.IsNullOrEmpty(componentCode))
                                            return true;
                                        var areaItem = reportChoiceList.areaList.FirstOrDefault(o => o.code == areaCode);
                                        var componentItem = (areaItem.childList as List<RComboboxModel>).FirstOrDefault(o => o.code == partsCode);
                                        var sypotomComponentItem = (componentItem.childList as List<RComboboxModel>).FirstOrDefault(o => o.code == componentCode);

                                        var sypotomItem = (sypotomComponentItem.childList as List<RComboboxModel>).FirstOrDefault(o => o.code == inputData.ToString());
                                        // Unlike the branches above, an unmatched symptom code
                                        // leaves the current selection and list unchanged.
                                        if (sypotomItem == null)
                                            return true;

                                        inputCombobox.selectedItem = sypotomItem;
                                        inputCombobox.inputData.itemSource = sypotomComponentItem.childList;
                                        return true;

                                    }

                                    // Country choices come from the countryList entry whose code
                                    // equals locCountryCode; if locCountryCode is null, the
                                    // generic path below is taken instead.
                                    if (id == (int)Sw2ReportInputModel.ReportData.COUNTRY && reportDetail.locCountryCode != null)
                                    {
                                        var areaCode = reportDetail.locCountryCode;
                                        var areaItem = reportChoiceList.countryList.FirstOrDefault(o => o.code == areaCode);
                                        var areaItemChildList = (areaItem.childList as List<RComboboxModel>);
                                        // A country entry without children leaves the combobox as
                                        // it was.
                                        if (areaItemChildList == null)
                                            return true;

                                        inputCombobox.inputData.itemSource = areaItemChildList;
                                        // The list is loaded even without a value, but an item is
                                        // selected only when one is given.
                                        if (inputData != null)
                                            inputCombobox.selectedItem = areaItemChildList.FirstOrDefault(o => o.code == inputData.ToString());
                                        return true;

                                    }
                                    // The generic path needs a caller-supplied item list; without
                                    // one the value is reported as not taken.
                                    if (itemSource == null || itemSource.Count == 0)
                                        return false;

                                    // Items are matched by code against the value's string form,
                                    // and an unmatched value keeps the previous selection.
                                    var selectedItem = itemSource.FirstOrDefault(o => o.code == inputData.ToString());
                                    if (selectedItem == null)
                                        return true;

                                    inputCombobox.selectedItem = selectedItem;

                                }
                                else
                                {
                                    InputButtonLayout inputButton = v as InputButtonLayout;
                                    if (inputButton != null)
                                    {
                                        if (inputButton.inputData.id != id)
                                            return false;

                                        // A button layout receives the value as its item source,
                                        // not as its data.
                                        inputButton.inputData.itemSource = inputData;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached after a value was stored, and also for a view of none of the handled types,
            // which is treated as done.
            return true;
        }
    }
}
