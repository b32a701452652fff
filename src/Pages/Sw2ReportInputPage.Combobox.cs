/*
 * Handles several parts of the report input page: it uploads files in batches, sends the finish
 * request for a report, keeps chained comboboxes consistent when they are selected or cleared,
 * detects unsaved edits and rebuilds the parts-added subform. The select and clear handlers walk
 * every InputGroupView in stackContentView. They reset or refill the comboboxes whose ids come
 * later in the same id list (CountryItemIdList, Tp01Id, Tp02Id or Tp03Id). On selection, the
 * refill runs inside the callback passed to GetCountryDetailList or GetAreaDetailList. The
 * Sw2ReportInputModel objects in ContentData are shared with the layouts, so CheckDataHasChanged
 * reads the flags and nested lists that the layouts and UpdatePartsAddViewPattern write.
 * UpdatePartsAddViewPattern reads PATTERN_9[reportIndex] and reportChoiceList, and it also reads
 * reportDetail when it loads stored values.
 */
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using CyvoBex.Pages.UC.Sw2Report;
using Newtonsoft.Json;
using CyvoBex.Resources;
using Plugin.Permissions.Abstractions;
using Plugin.Media.Abstractions;
using Plugin.Media;
using Plugin.Geolocator;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using FFImageLoading.Forms;
using Xamarin.Essentials;

namespace CyvoBex.Pages
{
    public partial class Sw2ReportInputPage : PageBase
    {
        #region UploadFile
        /// <summary>
        /// Upload add file
        /// </summary>
        private void UploadFile(string documentNo, List<FileUploadModel> files, Action<bool> uploadFinishCallback)
        {
            // Each batch's result is combined, so the callback receives true only when every
            // batch succeeded. When the list is null or empty, nothing is uploaded and the
            // callback receives true.
            bool retVal = true;
            // Forces a blocking collection of all generations before any batching starts. The same
            // call repeats after each batch sent inside the loop and once more after the last
            // batch.
            System.GC.Collect(2, System.GCCollectionMode.Forced);
            if (files != null && files.Count > 0)
            {
                // This is the batch size. For example, with 12 files the sends happen when the 6th
                // and 11th files arrive (5 files each), and the 2 files left over are sent after
                // the loop.
                int fileCount = 5;
                List<FileUploadModel> tempFiles = new List<FileUploadModel>();
                FileUploaderService fileUploaderService = new FileUploaderService();
                for (int index = 0; index < files.Count; index++)
                {
                    FileUploadModel fileUploadModel = files[index];
                    // Every file is stamped with the document number before it is placed in a
                    // batch, including the files that end up in the final batch.
                    fileUploadModel.code1 = documentNo;
                    // A file that does not fit goes to the else branch. There the full batch is
                    // sent first, and this file then starts the next batch.
                    if (tempFiles.Count < fileCount)
                    {
                        tempFiles.Add(fileUploadModel);
                    }
                    else
                    {
                        // The service is always non-null here because it is created before the
                        // loop. So the branch always runs: it cancels the current service and
                        // creates a new one, which means each batch goes through its own instance.
                        if (fileUploaderService != null)
                        {
                            fileUploaderService.Cancel();
                            fileUploaderService = null;
                            fileUploaderService = new FileUploaderService();
                        }
                        // UploadFileService returns a bool here, and &= keeps retVal false once
                        // any batch fails. Later batches are still sent after a failure.
                        retVal &= fileUploaderService.UploadFileService(GlobalData.UserID, (int)GlobalData.DeviceLanguage, tempFiles);
                        // The new batch starts with the file that triggered the send, because that
                        // file was not added to the batch just uploaded.
                        tempFiles = new List<FileUploadModel> { fileUploadModel };
                        System.GC.Collect(2, System.GCCollectionMode.Forced);
                    }
                }

                // After the loop this list always holds 1 to 5 files, because every send inside
                // the loop restarts it with one file. This check therefore only guards the general
                // case.
                if (tempFiles.Count > 0)
                {
                    if (fileUploaderService != null)
                    {
                        fileUploaderService.Cancel();
                        fileUploaderService = null;
                        fileUploaderService = new FileUploaderService();
                    }
                    retVal &= fileUploaderService.UploadFileService(GlobalData.UserID, (int)GlobalData.DeviceLanguage, tempFiles);
                }
                System.GC.Collect(2, System.GCCollectionMode.Forced);
            }

            // The callback runs after every batch call has returned. When no callback is given,
            // the combined result is discarded.
            if (uploadFinishCallback != null)
            {
                uploadFinishCallback(retVal);
            }
        }
        #endregion
        /// <summary>
        /// Cancels any request still held in registorFinishService and then replaces it, so only
        /// the newest finish request reports back. The parameters are the user id, the report id as
        /// a string and saveFlg. The rs argument only decides which dialog appears once the server
        /// answers OK.
        /// </summary>
        private void doFinishReportRegistor(bool rs, long reportId, string sw2UserID, string saveFlg)
        {
            if (registorFinishService != null)
            {
                registorFinishService.Cancel();
            }
            registorFinishService = new ReportFinishRegistorService();
            Dictionary<string, string> parameters = registorFinishService.BuildParameters(sw2UserID, reportId.ToString(), saveFlg);

            registorFinishService.GetResult((sender, status, data) =>
            {
                // Any status other than OK ends here with no dialog and no navigation.
                if (status == ErrorCode.OK)
                {
                    if (rs)
                    {
                        // The dialog callback closes the modal whatever button was pressed. It
                        // clears enableCheckDataHasChange and goes back only when the result is
                        // OK.
                        MessageBox.Show("", AppResources.MachineDetail_FavSuccess, MessageBox.ButtonType.OK, (instance, result) =>
                        {
                            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                            if (result == MessageBox.MessageResult.OK)
                            {
                                // The flag is cleared before navigating, so whatever checks
                                // enableCheckDataHasChange sees it as off while the page is left.
                                enableCheckDataHasChange = false;
                                // GoBack is queued on the UI thread, not called directly from
                                // inside the message box callback.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    MainPage.Shared.GoBack();
                                });
                            }
                        }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                    else
                    {
                        // The error dialog is shown without a result callback, so the page stays
                        // open.
                        MessageBox.Show("", AppResources.Common_Error_ExceptionMessage, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                }
            }, parameters);
        }
        /// <summary>
        /// Clearing a combobox empties the choices of the comboboxes that depend on it. Both the
        /// selection and the item source are set to null, so those comboboxes stay empty until an
        /// earlier level is selected again.
        /// </summary>
        private void InputComboboxLayout_clearEvent(object sender, EventArgs e)
        {
            InputComboboxLayout obj = sender as InputComboboxLayout;
            if (obj != null)
            {
                // A combobox without inputData has no id to compare, so nothing is reset.
                if (obj.inputData == null) return;
                int selectedID = obj.inputData.id;
                // In the country chain, clearing resets every combobox from CountryItemIdList
                // whose id is larger than the cleared one, except id 16. For example, clearing 14
                // resets 15 but leaves 16 as it is.
                if (CountryItemIdList.Contains(selectedID))
                {
                    foreach (var item in stackContentView.Children)
                    {
                        InputGroupView groupView = item as InputGroupView;
                        if (groupView != null)
                        {
                            foreach (var view in groupView.groupViewChild)
                            {
                                if (view is InputComboboxLayout)
                                {
                                    InputComboboxLayout cbx = view as InputComboboxLayout;
                                    // This reads cbx.inputData.id directly, so every combobox
                                    // found in the groups is expected to carry inputData.
                                    if (CountryItemIdList.Contains(cbx.inputData.id))
                                    {
                                        if (cbx.inputData.id > selectedID && cbx.inputData.id != 16)
                                        {
                                            cbx.selectedItem = null;
                                            cbx.inputData.itemSource = null;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (AreaListItemIdList.Contains(selectedID))
                {
                    // Chooses the area id list that contains the cleared id. When neither Tp01Id
                    // nor Tp02Id contains it, Tp03Id is used without checking.
                    int [] tpIdList = Tp01Id.Contains(selectedID) ? Tp01Id : Tp02Id.Contains(selectedID) ? Tp02Id : Tp03Id;
                    switch (selectedID)
                    {
                        // These are the first two levels of each area chain. Clearing one of them
                        // resets every combobox in the same list with a larger id. For example,
                        // clearing 56 resets 57, 58 and any later ids in that list.
                        case 56:
                        case 61:
                        case 66:
                        case 57:
                        case 62:
                        case 67:
                            foreach (var item in stackContentView.Children)
                            {
                                InputGroupView groupView = item as InputGroupView;
                                if (groupView != null)
                                {
                                    foreach (var view in groupView.groupViewChild)
                                    {
                                        InputComboboxLayout cbx = view as InputComboboxLayout;
                                        if (cbx != null)
                                        {
                                            if (tpIdList.Contains(cbx.inputData.id))
                                            {
                                                if (cbx.inputData.id > selectedID)
                                                {
                                                    cbx.selectedItem = null;
                                                    cbx.inputData.itemSource = null;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                        // For any other area id, only the combobox at the fourth position of the
                        // group is reset. The break leaves the inner loop only, so later group
                        // views are still scanned.
                        default:
                            foreach (var item in stackContentView.Children)
                            {
                                InputGroupView groupView = item as InputGroupView;
                                if (groupView != null)
                                {
                                    foreach (var view in groupView.groupViewChild)
                                    {
                                        InputComboboxLayout cbx = view as InputComboboxLayout;
                                        if (cbx != null)
                                        {
                                            // This compares with the fourth entry of the chosen
                                            // list, so the reset applies to the combobox at that
                                            // position of the chain only.
                                            if (cbx.inputData.id == tpIdList[3])
                                            {
                                                cbx.selectedItem = null;
                                                cbx.inputData.itemSource = null;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Returns true as soon as any change is found. A null ContentData returns false at once,
        /// without consulting PartsInfoView. Each item's own hasChanged flag is checked first. Only
        /// when that flag is false are the nested contents of items 163, 31, 81, 104 and 180
        /// inspected.
        /// </summary>
        public bool CheckDataHasChanged()
        {
            if (ContentData != null)
            {
                foreach (var item in ContentData)
                {
                    if (item.hasChanged)
                    {
                        return true;
                    }
                    else if (item.id == 163 || item.id == 31)
                    {
                        // Items 163 and 31 hold lists of sub-inputs in data. Item 163 is the list
                        // built by UpdatePartsAddViewPattern, and any sub-input with hasChanged
                        // set counts as a change.
                        if (item.data != null)
                        {
                            // When data holds some other type, the cast gives null and the item
                            // adds no change.
                            List<Sw2ReportInputModel> dataList = item.data as List<Sw2ReportInputModel>;
                            if (dataList != null)
                            {
                                foreach (Sw2ReportInputModel input  in dataList)
                                {
                                    if (input.hasChanged) return true;
                                }
                            }
                        }
                    }
                    else if (item.id == 81)
                    {
                        // Item 81 keeps its parts rows in itemSource rather than in data. Each row
                        // reports its own HasChanged.
                        if (item.itemSource != null)
                        {
                            List<PartsListItemModel> dataList = item.itemSource as List<PartsListItemModel>;
                            if (dataList != null)
                            {
                                foreach (PartsListItemModel input in dataList)
                                {
                                    if (input.HasChanged)
                                    {                                        
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    else if (item.id == 104)
                    {
                        if (item != null)
                        {
                            // For item 104, each attachment in the list counts as changed when its
                            // fileEditStatus is anything other than FileEditAction.NONE.
                            var inputAttachFileData = item.data as List<FileAttachmentModel>;
                            if (inputAttachFileData != null)
                            {
                                foreach (FileAttachmentModel modelFileAttachmentModel in inputAttachFileData)
                                {
                                    if (modelFileAttachmentModel.fileEditStatus != FileEditAction.NONE)
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                    else if (item.id == 180)
                    {
                        if (item != null)
                        {
                            // Item 180 holds a single attachment, and it is judged by the same
                            // NONE rule as the list in item 104.
                            var inputAttachFileData = item.data as FileAttachmentModel;
                            if (inputAttachFileData != null && inputAttachFileData.fileEditStatus != FileEditAction.NONE)
                            {
                                return true;
                            }                            
                        }
                    }
                }
            }
            else
            {
                return false;
            }
            
            // The parts info view is consulted only after no ContentData item has reported a
            // change.
            if (PartsInfoView != null)
            {
                if (((InputPartsInfoLayout)PartsInfoView).checkInputPartsInfoHasChanged())
                {
                    return true;
                }
            }

            return false;
        }
        /// <summary>
        /// Rebuilds the rows under PartsAddView for the chosen added code and stores their models
        /// as the data of item 163. Each pattern value sets a row: 0 or less hides it, and 2 makes
        /// it editable. Index 1 is the warranty row for code "10", and indexes 4 to 9 are the rows
        /// for code "20". Only when isLoadDataFromReportDetail is true are the rows filled from
        /// reportDetail.
        /// </summary>
        private void UpdatePartsAddViewPattern(string selectedAddedCode, bool isLoadDataFromReportDetail = false)
        {
            int[] pattern = PATTERN_9[reportIndex];
            Sw2ReportInputModel addedItem = ContentData.FirstOrDefault(o => o.id == 163);
            // This return happens before any view is removed. So a missing item 163 or an empty
            // code leaves the current rows and data untouched.
            if (addedItem == null || string.IsNullOrEmpty(selectedAddedCode))
            {
                return;
            }

            // The data is cleared first. If the code is neither "10" nor "20", the view ends up
            // empty and the data stays null.
            addedItem.data = null;
            List<Sw2ReportInputModel> partAddInputList = new List<Sw2ReportInputModel>();

            if (((StackLayout)PartsAddView).Children.Count > 0)
            {
                foreach(var item in ((StackLayout)PartsAddView).Children)
                {
                    InputTextButtonLayout inputTextButtonLayout = item as InputTextButtonLayout;
                    if (inputTextButtonLayout != null)
                    {
                        // The page's handlers are detached from the old text-button rows before
                        // the rows are removed. Those are the only rows here that receive the
                        // btnClicked and btnClearClicked handlers.
                        inputTextButtonLayout.btnClickedEvent -= InputSelect_btnClickedEvent;
                        inputTextButtonLayout.btnClearClickedEvent -= InputSelect_btnClearClickedEvent;
                    }
                }
                ((StackLayout)PartsAddView).Children.Clear();
            }

            if (selectedAddedCode == "10") // warranty
            {
                if (pattern[1] > 0)
                {
                    // Row 164 offers reportChoiceList.warrantyList. The flag pattern[1] == 2 is
                    // passed in two argument positions, and the last argument is false in
                    // EditMode.View.
                    Sw2ReportInputModel newItem = CreateInputData(PartsAddViewGroupId, 164, AppResources.Sw2_Warranty_Name, ReportTypes.TEXT_BUTTON, pattern[1] == 2, null, reportChoiceList.warrantyList, pattern[1] == 2, false, AppResources.Sw2_Select, mode != EditMode.View);
                    if (isLoadDataFromReportDetail && reportChoiceList.warrantyList != null && reportChoiceList.warrantyList.Count > 0 && !string.IsNullOrEmpty(reportDetail.addWarrantyTypeId))
                    {
                        // This throws if the stored id is not numeric. When the warranty list
                        // does not contain that id, no value is loaded.
                        int elapsedId = int.Parse(reportDetail.addWarrantyTypeId);
                        var selectedItem = reportChoiceList.warrantyList.FirstOrDefault(o => o.warrantyId == elapsedId);
                        if (selectedItem != null)
                        {
                            newItem.data = selectedItem.warrantyName;
                            newItem.code = selectedItem.warrantyId;
                        }
                    }
                    partAddInputList.Add(newItem);
                    InputTextButtonLayout addElapsedLayout = new InputTextButtonLayout(newItem);
                    addElapsedLayout.btnClickedEvent += InputSelect_btnClickedEvent;
                    addElapsedLayout.btnClearClickedEvent += InputSelect_btnClearClickedEvent;
                    // As in every row built here, change tracking is switched on only after any
                    // stored value has been assigned to the model.
                    newItem.enableTrackChange = true;

                    ((StackLayout)PartsAddView).Children.Add(addElapsedLayout);
                }
            }
            else if (selectedAddedCode == "20")
            {
                if (pattern[4] > 0)
                {
                    // Row 165 is a combobox without free text input. Its data holds the matching
                    // RComboboxModel itself, found by code. When no entry matches, the data is
                    // null.
                    Sw2ReportInputModel newItem = CreateInputData(PartsAddViewGroupId, 165, AppResources.Sw2_Additional_Attachment, ReportTypes.COMBOBOX, isEnable: pattern[4] == 2, isRequired: false, buttonText: null, itemSource: reportChoiceList.attachmentList, isShowButton: false);
                    if (isLoadDataFromReportDetail && reportChoiceList.attachmentList != null && reportChoiceList.attachmentList.Count > 0 && !string.IsNullOrEmpty(reportDetail.addAttachment))
                    {
                        newItem.data = reportChoiceList.attachmentList.FirstOrDefault(o => o.code == reportDetail.addAttachment);
                    }
                    partAddInputList.Add(newItem);
                    InputComboboxLayout addAttLayout = new InputComboboxLayout(newItem, screenHeight, scrollPos, _enableTextInput: false);
                    newItem.enableTrackChange = true;
                    ((StackLayout)PartsAddView).Children.Add(addAttLayout);
                }
                if (pattern[5] > 0)
                {
                    // Rows 166 and 167 accept up to 25 characters and row 168 up to 100. Each one
                    // loads its stored string only when that string is non-empty.
                    Sw2ReportInputModel newItem = CreateInputData(PartsAddViewGroupId, 166, AppResources.Sw2_Serial_No, ReportTypes.TEXT, isEnable: pattern[5] == 2, maxLength: 25);
                    if (isLoadDataFromReportDetail && !string.IsNullOrEmpty(reportDetail.serialNo))
                    {
                        newItem.data = reportDetail.serialNo;
                    }
                    partAddInputList.Add(newItem);
                    InputTextLayout serielNo = new InputTextLayout(newItem);
                    newItem.enableTrackChange = true;
                    ((StackLayout)PartsAddView).Children.Add(serielNo);
                }
                if (pattern[6] > 0)
                {
                    Sw2ReportInputModel newItem = CreateInputData(PartsAddViewGroupId, 167, AppResources.Sw2_Part_No, ReportTypes.TEXT, isEnable: pattern[6] == 2, maxLength: 25);
                    if (isLoadDataFromReportDetail && !string.IsNullOrEmpty(reportDetail.addPartsNumber))
                    {
                        newItem.data = reportDetail.addPartsNumber;
                    }
                    partAddInputList.Add(newItem);
                    InputTextLayout partNo = new InputTextLayout(newItem);
                    // Of the rows built here, only the part number row reports EntryCompleted to
                    // the page.
                    partNo.EntryCompletedEvent += InputTextLayout_EntryCompletedEvent;
                    newItem.enableTrackChange = true;
                    ((StackLayout)PartsAddView).Children.Add(partNo);
                }
                if (pattern[7] > 0)
                {
                    Sw2ReportInputModel newItem = CreateInputData(PartsAddViewGroupId, 168, AppResources.Sw2_Parts_Name, ReportTypes.TEXT, isEnable: pattern[7] == 2, maxLength: 100);
                    if (isLoadDataFromReportDetail && !string.IsNullOrEmpty(reportDetail.addPartsName))
                    {
                        newItem.data = reportDetail.addPartsName;
                    }
                    partAddInputList.Add(newItem);
                    InputTextLayout partNa = new InputTextLayout(newItem);
                    newItem.enableTrackChange = true;
                    ((StackLayout)PartsAddView).Children.Add(partNa);
                }
                if (pattern[8] > 0)
                {
                    Sw2ReportInputModel newItem = CreateInputData(PartsAddViewGroupId, 169, AppResources.Sw2_Date_Added, ReportTypes.DATE, isEnable: pattern[8] == 2);
                    // The date row loads reportDetail.addDate whenever it is not null.
                    if (isLoadDataFromReportDetail && reportDetail.addDate != null)
                    {
                        newItem.data = reportDetail.addDate;
                    }
                    partAddInputList.Add(newItem);
                    // Today's date is passed to the date layout together with the model.
                    InputDateLayout datePercha = new InputDateLayout(newItem, (DateTime?) DateTime.Today);
                    newItem.enableTrackChange = true;
                    ((StackLayout)PartsAddView).Children.Add(datePercha);
                }
                if (pattern[9] > 0)
                {
                    // The comment row is a multi-line editor limited to 2000 characters.
                    Sw2ReportInputModel newItem = CreateInputData(PartsAddViewGroupId, 170, AppResources.Sw2_Comment, ReportTypes.EDITOR, isEnable: pattern[9] == 2, maxLength: 2000);
                    if (isLoadDataFromReportDetail && !string.IsNullOrEmpty(reportDetail.partsAddComment))
                    {
                        newItem.data = reportDetail.partsAddComment;
                    }
                    partAddInputList.Add(newItem);
                    InputTextEditorLayout addComment = new InputTextEditorLayout(newItem);
                    newItem.enableTrackChange = true;

                    ((StackLayout)PartsAddView).Children.Add(addComment);
                }
            }

            // When no row was created because every pattern value for the code is 0, data stays
            // null from the earlier reset.
            if (partAddInputList.Count > 0)
            {
                addedItem.data = partAddInputList;
            }
            // Item 163's own tracking is turned on after the first rebuild and then stays on for
            // later rebuilds.
            if (!addedItem.enableTrackChange)
            {
                addedItem.enableTrackChange = true;
            }
        }

        /// <summary>
        /// Selecting a combobox updates the comboboxes that depend on it. Country and area
        /// selections first call the matching detail service, and the dependent comboboxes are
        /// refilled in its callback. Selecting 162 rebuilds the parts-added rows instead.
        /// </summary>
        private void InputComboboxLayout_selectedEvent(object sender, EventArgs e)
        {
            InputComboboxLayout obj = sender as InputComboboxLayout;
            if (obj != null)
            {
                if (obj.inputData == null) return;
                int selectedID = obj.inputData.id;
                if (CountryItemIdList.Contains(selectedID))
                {
                    // Selecting the country (14) loads details for its code. The callback then
                    // gives combobox 15 the childList of that country from
                    // reportChoiceList.countryList and clears the selection of 15.
                    if (selectedID == 14)
                    {
                        RComboboxModel selectedCountryItem = obj.inputData.data as RComboboxModel;
                        GetCountryDetailList(() =>
                        {
                            foreach (var item in stackContentView.Children)
                            {
                                InputGroupView groupView = item as InputGroupView;
                                if (groupView != null)
                                {
                                    foreach (var view in groupView.groupViewChild)
                                    {
                                        InputComboboxLayout cbx = view as InputComboboxLayout;
                                        if (cbx != null && cbx.inputData.id == 15)
                                        {
                                            cbx.inputData.itemSource = reportChoiceList.countryList.FirstOrDefault(o => o.code.Equals(selectedCountryItem.code)).childList;
                                            cbx.selectedItem = null;
                                        }
                                    }
                                }
                            }
                        }, selectedCountryItem.code);
                    }
                    else if (selectedID == 15)
                    {
                        List<Sw2ReportInputModel> countryList = findDataByID(14);
                        // The country code is null when item 14 is missing or its data is not an
                        // RComboboxModel. The call is then made with a null country code and the
                        // selected code of 15.
                        string selectedCountryCode = countryList == null || countryList.Count <= 0  ? null : (countryList.First().data as RComboboxModel)?.code;
                        RComboboxModel selectedCode = obj.inputData.data as RComboboxModel;
                        // The callback for combobox 15 is empty, so selecting it changes no other
                        // combobox here.
                        GetCountryDetailList(() =>
                        {
                        }, selectedCountryCode, selectedCode.code);
                    }
                }
                else if (AreaListItemIdList.Contains(selectedID))
                {
                    // This is the same list choice as in the clear handler: Tp01Id, then Tp02Id,
                    // with Tp03Id as the fallback.
                    int [] tpIdList = Tp01Id.Contains(selectedID) ? Tp01Id : Tp02Id.Contains(selectedID) ? Tp02Id : Tp03Id;

                    RComboboxModel selectedData = obj.inputData.data as RComboboxModel;
                    // Looks up the selected entry in the combobox's own item source by id. Its
                    // childList and childList2 become the choices for the next levels.
                    RComboboxModel selectedDataSource = (obj.inputData.itemSource as List<RComboboxModel>).FirstOrDefault(o => o.id == selectedData.id);
                    // At the first area level, every combobox in the same list with a larger id is
                    // cleared. Only the next one receives childList, and text rows in the list
                    // lose their data and code. For example, selecting 56 gives 57 the children of
                    // the chosen entry and sets the item source of 58 and later ids to null.
                    if (selectedID == 56 || selectedID == 61 || selectedID == 66)
                    {
                        GetAreaDetailList(() =>
                        {
                            foreach (var item in stackContentView.Children)
                            {
                                InputGroupView groupView = item as InputGroupView;
                                if (groupView != null)
                                {
                                    foreach (var view in groupView.groupViewChild)
                                    {
                                        InputComboboxLayout cbx = view as InputComboboxLayout;
                                        if (cbx != null)
                                        {
                                            if (tpIdList.Contains(cbx.inputData.id))
                                            {
                                                if (cbx.inputData.id >= selectedID + 1)
                                                {
                                                    cbx.selectedItem = null;
                                                    if (cbx.inputData.id == selectedID + 1)
                                                    {
                                                        cbx.inputData.itemSource = selectedDataSource.childList;
                                                    }
                                                    else
                                                    {
                                                        cbx.inputData.itemSource = null;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            InputTextLayout txt = view as InputTextLayout;
                                            if (txt != null && tpIdList.Contains(txt.inputData.id))
                                            {
                                                txt.inputData.data = null;
                                                txt.inputData.code = null;
                                            }
                                        }
                                    }
                                }
                            }
                        }, selectedData.id);
                    }
                    else if (selectedID == 57 || selectedID == 62 || selectedID == 67)
                    {
                        // The first-level choice is read from ContentData at the id just before
                        // this one, and it is passed to the service along with the current choice.
                        RComboboxModel selected1 = ContentData.FirstOrDefault(o => o.id == selectedID - 1).data as RComboboxModel;
                        GetAreaDetailList(() =>
                        {
                            foreach (var item in stackContentView.Children)
                            {
                                InputGroupView groupView = item as InputGroupView;
                                if (groupView != null)
                                {
                                    foreach (var view in groupView.groupViewChild)
                                    {
                                        InputComboboxLayout cbx = view as InputComboboxLayout;
                                        if (cbx != null)
                                        {
                                            if (tpIdList.Contains(cbx.inputData.id))
                                            {
                                                if (cbx.inputData.id >= selectedID + 1)
                                                {
                                                    cbx.selectedItem = null;
                                                    // For example, selecting 57 gives 58 the childList
                                                    // and 60 the childList2, and leaves 59 with no item
                                                    // source.
                                                    if (cbx.inputData.id == selectedID + 1 || cbx.inputData.id == selectedID + 3)
                                                    {
                                                        cbx.inputData.itemSource = cbx.inputData.id == selectedID + 1 ? selectedDataSource.childList : selectedDataSource.childList2;
                                                    }
                                                    else
                                                    {
                                                        cbx.inputData.itemSource = null;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            InputTextLayout txt = view as InputTextLayout;
                                            if (txt != null && tpIdList.Contains(txt.inputData.id))
                                            {
                                                txt.inputData.data = null;
                                                txt.inputData.code = null;
                                            }
                                        }
                                    }
                                }
                            }
                        }, selected1.id, selectedData.id);
                    }
                    else if (selectedID == 58 || selectedID == 63 || selectedID == 68)
                    {
                        RComboboxModel selected1 = ContentData.FirstOrDefault(o => o.id == selectedID - 2).data as RComboboxModel;
                        RComboboxModel selected2 = ContentData.FirstOrDefault(o => o.id == selectedID - 1).data as RComboboxModel;
                        GetAreaDetailList(() =>
                        {
                            // The three ids are joined as strings. For example, the ids "01", "02"
                            // and "03" give "010203", which is matched against the name of each
                            // child entry.
                            string tpNo = selected1.id + selected2.id + selectedData.id;
                            RComboboxModel tpFirstData = selectedDataSource.childList != null ? (selectedDataSource.childList as List<RComboboxModel>).FirstOrDefault(o => o.name == tpNo) : null;
                            foreach (var item in stackContentView.Children)
                            {
                                InputGroupView groupView = item as InputGroupView;
                                if (groupView != null)
                                {
                                    foreach (var view in groupView.groupViewChild)
                                    {
                                        InputComboboxLayout cbx = view as InputComboboxLayout;
                                        if (cbx != null && cbx.inputData.id == tpIdList[3])
                                        {
                                            // The matched entry is set as the selection of the
                                            // combobox at tpIdList[3]. When no child matches, its
                                            // selection becomes null. The break stops the scan
                                            // within the current group only.
                                            cbx.selectedItem = tpFirstData;
                                            break;
                                        }
                                    }
                                }
                            }
                        }, selected1.id, selected2.id, selectedData.id);
                    }
                }
                else if (selectedID == 162)
                {
                    // Code 162 chooses the added code. The parts-added rows are rebuilt empty,
                    // without loading stored values from reportDetail.
                    if (PartsAddView != null)
                    {
                        UpdatePartsAddViewPattern((obj.inputData.data as RComboboxModel).code, false);
                    }
                }
            }
        }
    }
}
