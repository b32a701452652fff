/*
 * Handles the taps, clears and saves on the report input page. It works on the shared ContentData
 * items, looked up by numeric id, and on the views in stackContentView and HeaderView. Picker
 * buttons open dialogs whose callbacks write the chosen code and text back into items, and a
 * campaign pick also reloads photo titles and required flags from a report-detail request. The
 * header date button derives a date from the report type, asks a service about the machine on that
 * date, checks the date gap and location fields, and lets the user push hour meter and location
 * into the form. Save buttons validate, check an early-warning date order, confirm through a
 * message box and an optional comment dialog, then call SaveData with a tag; each service lives in
 * a field and any earlier request is cancelled before a new one is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Sw2Report;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;

using Zenvilix.Libs.Controllers;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    public partial class Sw2ReportInputPage : PageBase
    {
        #region Input Events
        /// <summary>
        /// Shared handler for the select-style input buttons. The item id decides which dialog
        /// opens, and each dialog writes its result into the button's own inputData and, for some
        /// ids, into companion items in ContentData.
        /// </summary>
        private void InputSelect_btnClickedEvent(object sender, EventArgs e)
        {
            // Senders that are not InputTextButtonLayout fall through with no effect.
            if (sender is InputTextButtonLayout inputSelect)
            {
                //代理店名・顧客名
                if (inputSelect.inputData.id == 22)
                {
                    // The current text of item 23 is passed to the customer dialog as its starting
                    // value; ToString is reached through ?. so a null data gives a null argument.
                    var txtData = ContentData.FirstOrDefault(o => o.id == 23).data;

                    // On pick, the customer code goes into item 22 and the customer name into item
                    // 23, so the two items change together.
                    CustomerInfoDialog.Show((obj) =>
                    {
                        //顧客コード・顧客名
                        inputSelect.inputData.data = (obj as CustomerInfoModel).customerCode;
                        ContentData.FirstOrDefault(o => o.id == 23).data = (obj as CustomerInfoModel).customerName;
                    }, txtData?.ToString());
                }
                else
                {
                    // Warranty and campaign pickers need a list to choose from; with no inputData
                    // or no itemSource the tap does nothing.
                    if (inputSelect.inputData == null || inputSelect.inputData.itemSource == null)
                    {
                        return;
                    }

                    // 保証書No
                    if (inputSelect.inputData.id == 9 || inputSelect.inputData.id == 164)
                    {
                        // Ids 9 and 164 share this path. The chosen warranty id is kept in code
                        // and its display name in data, and the current code is passed in as the
                        // dialog's starting choice.
                        WarrantyDialog.Show((obj) =>
                        {
                            inputSelect.inputData.code = (obj as WarrantyModel).warrantyId;
                            inputSelect.inputData.data = (obj as WarrantyModel).warrantyName;
                        }, AppResources.Sw2_Warranty, inputSelect.inputData.itemSource, inputSelect.inputData.code);
                    }
                    // CMP
                    else if (inputSelect.inputData.id == 36)
                    {
                        // The current campaign number, held in data, is passed as the dialog's
                        // starting choice.
                        CampaignDialog.Show((obj) =>
                        {
                            var campaignNo = (obj as CampaignModel).campaignNo;
                            inputSelect.inputData.data = campaignNo;

                            //(37) CMP内容
                            var itemSourceData = (obj as CampaignModel).exeReason;
                            // The campaign's exeReason text is copied into item 37; when item 37
                            // is missing, this step is skipped.
                            var contentItem = ContentData.FirstOrDefault(o => o.id == 37);
                            if (contentItem != null)
                            {
                                contentItem.data = itemSourceData;
                            }

                            var item43 = ContentData.FirstOrDefault(o => o.id == 43);
                            if (item43 != null)
                            {
                                // Items 43 and 44 get the same exeReason text, except when the
                                // campaign number equals the all-zero string, where both are set
                                // to null instead.
                                item43.data = campaignNo.Equals("0000000000") ? null : itemSourceData;
                            }

                            var item44 = ContentData.FirstOrDefault(o => o.id == 44);
                            if (item44 != null)
                            {
                                item44.data = campaignNo.Equals("0000000000") ? null : itemSourceData;
                            }

                            // With the campaign now known, attachment titles and required flags
                            // are reloaded for it.
                            updateSw2FileList(campaignNo);
                        }, AppResources.Sw2_CMP_SWC, inputSelect.inputData.itemSource, inputSelect.inputData.data);
                    }
                }

            }
        }

        /// <summary>
        /// Reloads photo titles and required flags for the attachment list in item 104 from the
        /// report-detail service, for the given campaign number. No request is made when item 104
        /// is missing, its data is not a List&lt;FileAttachmentModel&gt;, or the list is empty.
        /// </summary>
        private void updateSw2FileList(string campaignNo)
        {
            var att = ContentData.FirstOrDefault(o => o.id == 104);

            if (att == null)
            {
                return;
            }

            var fileList = att.data as List<FileAttachmentModel>;

            if (fileList == null || fileList.Count() == 0)
            {
                return;
            }

            // Any earlier detail request still held in the field is cancelled before the field is
            // replaced by a new service.
            if (reportDetailService != null)
            {
                reportDetailService.Cancel();
            }

            reportDetailService = new ReportDetailService();
            reportDetailService.GetResult((sender, errorCode, returnObject) =>
            {
                // A failed call or a null result leaves the attachment list unchanged.
                if (errorCode == ErrorCode.OK && returnObject != null)
                {
                    var detailData = returnObject as Sw2ReportDetailModel;

                    if (detailData.appFileList == null)
                    {
                        return;
                    }

                    // The group that holds the file list is found so its haveRequiredItem flag can
                    // be raised when a mapped photo becomes required.
                    var group = HeaderView.FirstOrDefault(o => ((InputGroupView)o).inputData.groupId == FileListViewGroupId) as InputGroupView;

                    // itemIndex walks appFileList in step with the eligible photos, so the n-th
                    // eligible photo takes the n-th usable appFileList entry.
                    int itemIndex = 0; //AppFile index
                    for (int i = 0; i < fileList.Count(); i++)
                    {
                        var fileModel = fileList[i];

                        // Only photos that are not SW2 attachment files and whose fileIndex is
                        // neither "11" nor "12" are matched. Example: appFileList fileNo values
                        // "11", "12", A, B with three eligible photos; the first photo skips to
                        // index 2 and takes A, the second takes B, the third finds index 4 past
                        // the end and stops.
                        if (!fileModel.isSw2AttachmentFile && fileModel.fileType == FileAttachmentTypes.PHOTO &&
                            fileModel.fileIndex != "11" && fileModel.fileIndex != "12" &&
                            itemIndex < detailData.appFileList.Count())
                        {

                            // The two checks run one after the other, so a leading "11" followed
                            // by "12" is passed over in a single pass. After each skip the index
                            // is checked against the list length again.
                            if (detailData.appFileList[itemIndex].fileNo == "11")
                            {
                                itemIndex++;
                            }
                            if (itemIndex < detailData.appFileList.Count() && detailData.appFileList[itemIndex].fileNo == "12")
                            {
                                itemIndex++;
                            }
                            // After the skips there may be no entry left; break ends the whole
                            // loop, not just this photo.
                            if (itemIndex >= detailData.appFileList.Count())
                            {
                                break;
                            }

                            var appFileModel = detailData.appFileList[itemIndex];

                            // Required flag and title come from the matched entry; the photo's
                            // other fields are kept.
                            fileModel.isRequired = appFileModel.appRequiredFlg;

                            fileModel.title = appFileModel.appFileTitle;

                            // Advance so the next eligible photo does not reuse this entry.
                            itemIndex++;                          

                            // The group flag is only ever set to true here, never reset, so a
                            // group already marked stays marked.
                            if (fileModel.isRequired && !group.haveRequiredItem)
                            {
                                group.haveRequiredItem = true;
                            }
                        }
                    }
                }
            }, reportDetailService.BuildParameters(int.Parse(GlobalData.Sw2UserNumber),
                (int)GlobalData.DeviceLanguage,
                inputData.MachineID,
                inputData.DocumentNo,
                inputData.ReportType,
                isCampaign,
                campaignNo));
        }

        /// <summary>
        /// Clears a value picked through a select button. Ids 36 and 22 also clear their companion
        /// text item; other ids are ignored.
        /// </summary>
        private void InputSelect_btnClearClickedEvent(object sender, EventArgs e)
        {
            if (sender is InputTextButtonLayout inputSelect)
            {
                // 保証書No
                if (inputSelect.inputData.id == 9 || inputSelect.inputData.id == 164)
                {
                    // Both code and data are cleared so the warranty id and its shown name stay
                    // consistent.
                    inputSelect.inputData.code = null;
                    inputSelect.inputData.data = null;
                }
                // CMP
                else if (inputSelect.inputData.id == 36)
                {
                    inputSelect.inputData.data = null;

                    // The campaign description in item 37 is cleared with the campaign number; a
                    // missing item 37 is skipped.
                    var txtData = ContentData.FirstOrDefault(o => o.id == 37);

                    if (txtData != null)
                    {
                        txtData.data = null;
                    }

                }
                //代理店名・顧客名
                else if (inputSelect.inputData.id == 22)
                {
                    // Clearing the customer code also blanks the customer name in item 23,
                    // mirroring how the customer dialog sets both.
                    var txtData = ContentData.FirstOrDefault(o => o.id == 23);

                    if (txtData != null)
                    {
                        txtData.data = null;
                    }
                }
            }
        }

        #endregion

        #region Button Event
        //Open Action list dialog
        private void OpenActionList_btnClickedEvent(object sender, EventArgs e)
        {
            // The button stays disabled while the apply-date request runs, which blocks repeat
            // taps from starting overlapping requests.
            var btn = sender as InputButtonLayout;
            btn.IsEnabled = false;
            //実施日情報
            if (applyDateInformationService != null)
            {
                applyDateInformationService.Cancel();
            }
            applyDateInformationService = new ApplyDateInformationService();
            // Parameters are the SW2 user number parsed as int, the device language as int, and
            // this report's machine and document.
            var paramDic = applyDateInformationService.BuildParameters(
                int.Parse(GlobalData.Sw2UserNumber),
                (int)GlobalData.DeviceLanguage,
                inputData.MachineID,
                inputData.DocumentNo);
            applyDateInformationService.GetResult((s, errorCode, returnObject) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    // On success the returned object becomes the button's itemSource and the
                    // history dialog is built from it.
                    btn.inputData.itemSource = returnObject;
                    ApplyHistoryDialog.Show(btn.inputData);

                    btn.IsEnabled = true;
                }
                else
                {
                    // On any error the button is re-enabled without a message, so the user can
                    // simply tap again.
                    btn.IsEnabled = true;
                }
            }, paramDic);
        }
        #endregion

        #region Action events
        /// <summary>
        /// Input date 
        /// </summary>
        private void HeaderButtonClicked(object s, EventArgs e)
        {
            // date stays null for report indexes not listed in the switch, which leads to the
            // validation message below.
            DateTime? date = null;
            string title = "";
            switch (reportIndex)
            {
                case 0://Input
                case 1://Confirm 
                case 2://Approval
                case 4://ApprovalTransfer
                case 5://ApprovalRemand
                    // Only the first returned item's data is used, and only when it is a DateTime;
                    // any other value leaves date null.
                    List<Sw2ReportInputModel> searchResults = findDataByID(3);
                    date = (searchResults == null || searchResults.Count <= 0) ? null : (searchResults.First().data as DateTime?);
                    title = AppResources.Sw2_Inspection_Date;
                    break;
                // Report index 3 takes its date from item 13 instead, with the operating-date
                // label as title.
                case 3:

                    searchResults = findDataByID(13);
                    date = (searchResults == null || searchResults.Count <= 0) ? null : (searchResults.First().data as DateTime?);
                    title = AppResources.MachineDetail_LR17;//稼働月日

                    break;
                // Campaign, campaign-reject and early-warning reports combine the date part and
                // time part stored under item 38.
                case 6://Campaign
                case 7://CampaignReject
                case 10://Early Warning
                    List<Sw2ReportInputModel> dateTimeResults = findDataByID(38);

                    if (dateTimeResults != null && dateTimeResults.Count > 0)
                    {
                        TimeModel timeModel = null;
                        DateTime? dateTime = null;
                        // Items with id 38 can hold either a DateTime or a TimeModel; when several
                        // of one kind exist, the last one in the list wins.
                        foreach (Sw2ReportInputModel inputModel in dateTimeResults)
                        {
                            if (inputModel.data != null && inputModel.data is DateTime)
                            {
                                dateTime = inputModel.data as DateTime?;
                            }
                            else if (inputModel.data != null)
                            {
                                if (inputModel.data is TimeModel tmpTimeModel)
                                {
                                    timeModel = tmpTimeModel;
                                }
                            }
                        }

                        if (dateTime.HasValue)
                        {
                            // Example: a day value with a TimeModel of hour 14 and minute 30 gives
                            // that day at 14:30:00; if hour or minute is missing, the result is
                            // that day at 00:00.
                            if (timeModel != null && timeModel.hour.HasValue && timeModel.minute.HasValue)
                            {
                                date = new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, timeModel.hour.Value, timeModel.minute.Value, 0);
                            }
                            else
                            {
                                date = new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day);
                            }
                        }
                    }

                    title = AppResources.Sw2_Failure_Date;
                    break;
                // Early-warning close uses the current time and leaves title empty; since date is
                // never null here, the empty title is not shown.
                case 12://Early Warning close                    
                    date = DateTime.Now;
                    break;



            }

            // Without a date no request is sent; the message names the missing field through
            // title.
            if (date == null)
            {
                MessageBox.Show("", $"{AppResources.Anketo_validate_question} ({title})");
                return;
            }

            // An earlier machine-info request, if any, is cancelled before a new service replaces
            // it.
            if (cyvoBexInfoGetterService != null)
            {
                cyvoBexInfoGetterService.Cancel();
            }

            cyvoBexInfoGetterService = new CyvoBexInfoGetterService();
            cyvoBexInfoGetterService.GetResult((sender, errorCode, returnObject) =>
            {
                // Nothing is shown when the call fails or returns null.
                if (errorCode == ErrorCode.OK && returnObject != null)
                {
                    var cyvobexInfo = returnObject as CyvobexInfoModel;

                    string timelineWarningMsg = "";
                    //hanlde 日付前後制限
                    if (!string.IsNullOrEmpty(cyvobexInfo.date))
                    {
                        var gDate = DateTime.Parse(cyvobexInfo.date);
                        // The gap is counted in days either way from the service date, so a chosen
                        // date before or after it is treated the same.
                        var selDay = Math.Abs((date.Value - gDate).TotalDays);

                        // With deviationDays2 empty, or the gap at or above it, the machine is
                        // treated as not found and no info dialog opens. Example with
                        // deviationDays1 = 30 and deviationDays2 = 60: a gap of 60 or more stops
                        // here, 30 up to under 60 sets the warning, under 30 passes silently.
                        if (string.IsNullOrEmpty(cyvobexInfo.deviationDays2) || selDay >= int.Parse(cyvobexInfo.deviationDays2)) //日付前後制限
                        {
                            MessageBox.Show("", AppResources.MachineSearch_No_Machine);
                            return;
                        }
                        else if (!string.IsNullOrEmpty(cyvobexInfo.deviationDays1) && !string.IsNullOrEmpty(cyvobexInfo.deviationDays2) &&
                            selDay >= int.Parse(cyvobexInfo.deviationDays1) && selDay < int.Parse(cyvobexInfo.deviationDays2)) //日付前後警告
                        {
                            // The warning text is formatted with the lower limit, deviationDays1.
                            timelineWarningMsg = string.Format(AppResources.sw2_report_customer_info_msg2, cyvobexInfo.deviationDays1);
                        }
                    }

                    //case cyvobexInfo.countryCodeE = empty Or cyvobexInfo.prefectureCode = empty
                    //handle Country / Prefecture / Country only 取得不一致
                    string countryPrefectureMsg = "";
                    // Labels of empty location fields are collected into a comma-separated list;
                    // city counts as missing only when both county and city are empty.
                    if (string.IsNullOrEmpty(cyvobexInfo.countryCd))
                    {
                        countryPrefectureMsg += AppResources.Sw2_Operating_Location_Country;
                    }
                    if (string.IsNullOrEmpty(cyvobexInfo.prefectureCd))
                    {
                        if (countryPrefectureMsg.Length > 0)
                        {
                            countryPrefectureMsg += ",";
                        }
                        countryPrefectureMsg += AppResources.Sw2_Operating_Location_Prefecture;
                    }
                    if (string.IsNullOrEmpty(cyvobexInfo.county) && string.IsNullOrEmpty(cyvobexInfo.city))
                    {
                        if (countryPrefectureMsg.Length > 0)
                        {
                            countryPrefectureMsg += ",";
                        }
                        countryPrefectureMsg += AppResources.Sw2_Operating_Location_City;
                    }

                    // Example: empty countryCd plus empty county and city give the country and
                    // city labels joined by a comma, which are then placed into the
                    // cannot-exchange message.
                    if (!string.IsNullOrEmpty(countryPrefectureMsg))
                    {
                        countryPrefectureMsg = string.Format(AppResources.sw2_report_input_cannot_exchange, countryPrefectureMsg);
                    }

                    //concatenate
                    if (!string.IsNullOrEmpty(timelineWarningMsg) && !string.IsNullOrEmpty(countryPrefectureMsg))
                    {
                        // A line break is added only when both parts are present; either part
                        // alone is passed as is, and an empty string means no warning.
                        timelineWarningMsg += Environment.NewLine;
                    }

                    timelineWarningMsg += countryPrefectureMsg;

                    // The info dialog opens at this point whenever the date gap passed, even with
                    // an empty message.
                    ShowCyvoBexInfoDialog(cyvobexInfo, timelineWarningMsg);
                }
            }, cyvoBexInfoGetterService.BuildParameters(
                inputData.MachineID,
                date.Value,
                (int)GlobalData.DeviceLanguage));
        }

        /// <summary>
        /// Show the info cyvobex listbox with Warning in msg
        /// </summary>
        /// <param name="cyvobexInfo"></param>
        /// <param name="msg"></param>
        private void ShowCyvoBexInfoDialog(CyvobexInfoModel cyvobexInfo, string msg)
        {
            // Shows the machine info with the warning. When the user confirms, the country detail
            // list is loaded for the returned country and prefecture, and then the matching form
            // fields are filled in.
            CyvoBexInfoDialog.Show((obj) =>
            {
                GetCountryDetailList(() =>
                {

                    // Every InputGroupView in stackContentView and every child of each group is
                    // visited, so one id present in several groups is filled in each.
                    foreach (View v in stackContentView.Children)
                    {
                        if (v is InputGroupView groupView)
                        {
                            foreach (View childView in groupView.groupViewChild)
                            {
                                if (childView is InputComboboxLayout comboboxLayout)
                                {
                                    if (comboboxLayout.inputData.id == 14) // 国
                                    {
                                        // The country combobox selects the entry whose code equals
                                        // countryCd; no match leaves it with no selection.
                                        comboboxLayout.selectedItem = reportChoiceList.countryList.FirstOrDefault(o => o.code.Equals(cyvobexInfo.countryCd));
                                    }
                                    else if (comboboxLayout.inputData.id == 15) // 都道府県
                                    {
                                        // Without a country code the prefecture selection is
                                        // cleared while its itemSource is left as it was.
                                        if (string.IsNullOrEmpty(cyvobexInfo.countryCd))
                                        {
                                            comboboxLayout.selectedItem = null;
                                        }
                                        else
                                        {
                                            // A countryCd that is not in countryList leaves the
                                            // prefecture list empty.
                                            object prefectureList = reportChoiceList.countryList.FirstOrDefault(o => o.code.Equals(cyvobexInfo.countryCd))?.childList;
                                            // The prefecture list is swapped to the chosen
                                            // country's childList before selecting, so the
                                            // combobox offers only that country's prefectures; an
                                            // unknown countryCd leaves it empty.
                                            comboboxLayout.inputData.itemSource = prefectureList;

                                            comboboxLayout.selectedItem = prefectureList == null ? null : (prefectureList as List<RComboboxModel>).FirstOrDefault(o => o.code.Equals(cyvobexInfo.prefectureCd));
                                        }
                                    }
                                }
                                else if (childView is InputTextLayout textLayout)
                                {
                                    // Item 1 takes the hour meter; item 16 takes city, falling
                                    // back to county when city is empty.
                                    if (textLayout.inputData.id == 1)
                                    {
                                        textLayout.inputData.data = cyvobexInfo.hourMeter;
                                    }
                                    else if (textLayout.inputData.id == 16)
                                    {
                                        textLayout.inputData.data = !string.IsNullOrEmpty(cyvobexInfo.city) ? cyvobexInfo.city : cyvobexInfo.county;
                                    }
                                }
                            }
                        }
                    }

                }, cyvobexInfo.countryCd, cyvobexInfo.prefectureCd);
            }, cyvobexInfo, msg);

        }
        #endregion

        #region Header combobox
        /// <summary>
        /// Opens the header jump list. cbxRootChecked is flipped on open and flipped back by the
        /// close callback, and HeaderSelectedEvent also flips it when an entry is chosen.
        /// </summary>
        private void OpenHeaderSelector(object sender, EventArgs e)
        {
            cbxRootChecked = !cbxRootChecked;

            headerCombobox.ShowModal(grdLayoutSelect, screenHeight, 0, 0,
                () =>
                {
                    cbxRootChecked = !cbxRootChecked;
                },
                RComboboxList.SelectOptions.SingleSelector,
                new RComboboxList.SelectorCallback(HeaderSelectedEvent),
                HeaderComboboxData, null);
        }

        /// <summary>
        /// rs is the chosen entry's value, read as an index into HeaderView; a null rs means
        /// nothing was chosen and no scroll happens.
        /// </summary>
        private async void HeaderSelectedEvent(object sender, object rs)
        {
            cbxRootChecked = !cbxRootChecked;

            if (rs == null) return;

            // Example: rs "2" scrolls to the third header view, using that view's X and Y as the
            // target.
            var selectView = HeaderView[int.Parse(rs.ToString())];

            await RootScroller.ScrollToAsync(selectView.X, selectView.Y, true);
        }
        #endregion

        #region Save Data
        /// <summary>
        /// After the user confirms, the page switches to copy mode and rebuilds its views from the
        /// data; Cancel only closes the message.
        /// </summary>
        private void BtnCopyReport_Clicked(object sender, EventArgs e)
        {
            MessageBox.Show("", AppResources.Sw2_Report_Copy_Report_Confirm_Msg, MessageBox.ButtonType.OkCancel, (instance, result) =>
            {
                // The modal is closed for either answer before the result is acted on.
                MainPage.Shared.CloseModal();

                if (result == MessageBox.MessageResult.OK)
                {
                    // The rebuild runs on the main thread: the loading indicator is shown, a 500
                    // ms await yields, then ResetView, InitializeContentView and
                    // UpdateViewFromData run in that order.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        MainPage.Shared.ShowLoadingIndcator();
                        await Task.Delay(500);

                        mode = EditMode.Copy;

                        ResetView();
                        InitializeContentView();
                        UpdateViewFromData();
                    });
                }
            });
        }

        //Save temp or confirm data
        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            // Nothing is saved while there is no data or no built view.
            if (ContentData == null || ContentData.Count == 0 ||
                stackContentView.Children == null || stackContentView.Children.Count == 0)
            {
                return;
            }

            if (sender is RButton inputSave)
            {
                // The button's Tag picks the action: "0" temp save, "1" draft transfer, "2" draft,
                // "3" transfer, "4" remand, "6" approval, going by the confirmation messages
                // below.
                string saveTag = inputSave.Tag.ToString();

                //Validate   
                var validRs = ValidInputData(!saveTag.Equals("0") && !saveTag.Equals("1") && !(mode == EditMode.View));

                // Validation is strict only for tags other than "0" and "1" and only outside view
                // mode; a non-zero errorCode means a field failed.
                if (validRs.errorCode != 0)
                {
                    // The failing field is named in brackets; when the user taps OK, the
                    // validator's own act callback runs.
                    MessageBox.Show("", AppResources.Anketo_validate_question + Environment.NewLine + "[ " + validRs.msg + " ]", MessageBox.ButtonType.OK, (instance, result) =>
                     {
                         MainPage.Shared.CloseModal();

                         if (result == MessageBox.MessageResult.OK)
                         {
                             validRs.act?.Invoke();
                         }
                     });

                    // The scroll to the failing field starts at once, without waiting for the
                    // message to close; a missing x or y scrolls to 0.
                    await RootScroller.ScrollToAsync(validRs.x.GetValueOrDefault(), validRs.y.GetValueOrDefault(), true);
                }
                else
                {
                    //早期警告警告の場合：   早期警告の開始日時＞故障日時  の場合
                    if (reportIndex == 6 || reportIndex == 7 || reportIndex == 10)
                    {
                        // For campaign, campaign-reject and early-warning reports, every save
                        // except the temp save "0" checks that the start time in item 38 is not
                        // later than the completion time in item 39.
                        if (!saveTag.Equals("0"))
                        {
                            //hanlde 日時
                            List<Sw2ReportInputModel> searchResults = findDataByID(38);
                            // Date and time parts are merged as in HeaderButtonClicked: the last
                            // DateTime and last TimeModel win, and a missing hour or minute means
                            // midnight.
                            DateTime? startDateTime = null;
                            if (searchResults != null && searchResults.Count > 0)
                            {
                                TimeModel timeModel = null;
                                DateTime? dateTime = null;
                                foreach (Sw2ReportInputModel inputModel in searchResults)
                                {
                                    if (inputModel.data != null && inputModel.data is DateTime)
                                    {
                                        dateTime = inputModel.data as DateTime?;
                                    }
                                    else if (inputModel.data != null)
                                    {
                                        if (inputModel.data is TimeModel tmpTimeModel)
                                        {
                                            timeModel = tmpTimeModel;
                                        }
                                    }
                                }

                                if (dateTime.HasValue)
                                {
                                    if (timeModel != null && timeModel.hour.HasValue && timeModel.minute.HasValue)
                                    {
                                        startDateTime = new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, timeModel.hour.Value, timeModel.minute.Value, 0);
                                    }
                                    else
                                    {
                                        startDateTime = new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day);
                                    }
                                }
                            }

                            List<Sw2ReportInputModel> searchResults2 = findDataByID(39);
                            DateTime? completionDateTime = null;
                            if (searchResults2 != null && searchResults2.Count > 0)
                            {
                                TimeModel timeModel = null;
                                DateTime? dateTime = null;
                                foreach (Sw2ReportInputModel inputModel in searchResults2)
                                {
                                    if (inputModel.data != null && inputModel.data is DateTime)
                                    {
                                        dateTime = inputModel.data as DateTime?;
                                    }
                                    else if (inputModel.data != null)
                                    {
                                        if (inputModel.data is TimeModel tmpTimeModel)
                                        {
                                            timeModel = tmpTimeModel;
                                        }
                                    }
                                }

                                if (dateTime.HasValue)
                                {
                                    if (timeModel != null && timeModel.hour.HasValue && timeModel.minute.HasValue)
                                    {
                                        completionDateTime = new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day, timeModel.hour.Value, timeModel.minute.Value, 0);
                                    }
                                    else
                                    {
                                        completionDateTime = new DateTime(dateTime.Value.Year, dateTime.Value.Month, dateTime.Value.Day);
                                    }
                                }
                            }

                            // The check is skipped when either value is missing; equal times pass.
                            if (startDateTime != null && completionDateTime != null && startDateTime > completionDateTime)
                            {
                                foreach (View v in stackContentView.Children)
                                {
                                    if (v is InputGroupView groupView)
                                    {
                                        foreach (View childView in groupView.groupViewChild)
                                        {
                                            if (childView is InputDateLayout inputDateTimeLayout && inputDateTimeLayout.inputData.id == 38)
                                            {
                                                double x = 0, y = 0;
                                                //handle close expand?, calculate the y screen real on expanding
                                                if (!groupView.isOpened)
                                                {
                                                    // A collapsed group gives its own position as the
                                                    // scroll target; an opened group uses the date
                                                    // field's screen coordinates from UIUtils.
                                                    x = groupView.X;
                                                    y = groupView.Y;
                                                }
                                                else
                                                {
                                                    var wPoint = Commons.UIUtils.GetScreenCoordinates(childView);
                                                    x = wPoint.X;
                                                    y = wPoint.Y;
                                                }

                                                // After scrolling, the error names the failure date
                                                // and the repair completion time.
                                                await RootScroller.ScrollToAsync(x, y, true);

                                                MessageBox.Show("", $"{AppResources.Anketo_validate_question}{Environment.NewLine}{AppResources.Sw2_Failure_Date} > {AppResources.Sw2_Repair_Completion_Date_And_Time}");

                                                // return leaves the handler, so no confirmation or
                                                // save happens for this tap.
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //CONFIRM write action
                    string writeData = "";
                    // Tags not listed here, such as "5", leave the confirmation text empty.
                    switch (saveTag)
                    {
                        case "0":
                            writeData = AppResources.Sw2_Report_Input_Save_Temp_Confirm_Msg;
                            break;
                        case "1":
                            writeData = AppResources.Sw2_Report_Input_Save_DraftTransfer_Confirm_Msg;
                            break;
                        case "2":
                            writeData = AppResources.Sw2_Report_Input_Save_Draft_Confirm_Msg;
                            break;
                        case "3":
                            writeData = AppResources.Sw2_Report_Input_Save_Transfer_Confirm_Msg;
                            break;
                        case "4":
                            writeData = AppResources.Sw2_Report_Input_Save_Remand_Confirm_Msg;

                            break;
                        case "6":
                            writeData = AppResources.Sw2_Report_Input_Save_Approval_Confirm_Msg;
                            break;
                    }

                    MessageBox.Show("", writeData, MessageBox.ButtonType.YesNo, (instance, result) =>
                     {
                         MainPage.Shared.CloseModal();

                         if (result == MessageBox.MessageResult.Yes)
                         {
                             // Tags "0" and "1" save at once; every other tag first asks for a
                             // workflow comment.
                             if (saveTag == "0" || saveTag == "1")
                             {
                                 SaveData(saveTag);
                             }
                             else
                             {
                                 CommentInputView.Show((s, data) =>
                                 {
                                     // The comment is kept in wfComment and passed back in as
                                     // starting text the next time the dialog opens.
                                     wfComment = data != null ? data.ToString() : null;

                                     // A transfer "3" on a report whose ReportEditFlg is true is
                                     // saved with tag "5" instead.
                                     if (inputData.ReportEditFlg == true && saveTag.Equals("3"))
                                     {
                                         SaveData("5");
                                     }
                                     else
                                     {
                                         SaveData(saveTag);
                                     }
                                 }, saveTag, wfComment);
                             }
                         }
                     });
                }
            }
        }

        /// <summary>
        /// Scrolls to the date field whose id matches PartInfoInputDate; does nothing when
        /// PartInfoInputDate is null.
        /// </summary>
        private async void PartInfoInvalidInputDateAction()
        {
            if (PartInfoInputDate == null) return;
            foreach (View v in stackContentView.Children)
            {
                if (v is InputGroupView groupView)
                {
                    foreach (View childView in groupView.groupViewChild)
                    {
                        if (childView is InputDateLayout iv1 && iv1.inputData != null && iv1.inputData.id == PartInfoInputDate.id)
                        {
                            // The target is the child's X and Y as laid out, not screen
                            // coordinates.
                            await RootScroller.ScrollToAsync(childView.X, childView.Y, true);
                            // break leaves only the inner loop, so the search goes on through
                            // later groups.
                            break;
                        }
                    }
                }
            }
        }



        #endregion
    }
}
