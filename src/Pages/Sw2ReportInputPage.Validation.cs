/*
 * Checks the report input page's controls for missing required values and badly formed entries,
 * and reports the first problem found. ValidInputData walks the group views in stackContentView,
 * then the parts-add, parts-list and file-list sections, and passes each control to
 * CheckRequiredInput. CheckRequiredInput decides, by control type, whether a required field is
 * empty and returns the title to show. ValidInputData turns a failure into an error code, a
 * message built from group and field titles, and a position: the control's position inside the
 * scroller when its group is open, otherwise the group's own X and Y. findDataByID filters
 * ContentData by id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Plugin.Media.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Zenvilix.Libs.Controllers;
using CyvoBex.Commons;
using CyvoBex.Models;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Pages.UC.Sw2Report;
using static CyvoBex.Commons.UIUtils;
using Xamarin.Essentials;
using CyvoBex.Pages.UC;

namespace CyvoBex.Pages
{
	public partial class Sw2ReportInputPage : PageBase
	{
        /// <summary>
        /// Returns isOk false with the title of the first failing rule, or (true, null, null).
        /// Control types not listed below always pass. The setFocus element is null in every return
        /// here, so callers that forward it get no focus action from this method.
        /// </summary>
        private (bool isOk,string Title,Action setFocus) CheckRequiredInput(View v)
        {
            if(v is InputTextLayout ips1)
            {
                // A field counts as missing only when it is both required and enabled. For text
                // data, a null value and a value whose ToString() is empty are both treated as
                // missing.
                if(ips1.inputData.isRequired && ips1.inputData.isEnable
                    && (ips1.inputData.data == null || string.IsNullOrEmpty(ips1.inputData.data.ToString())))
                {
                    return (false,ips1.inputData.title,null);
                }
            }
            else if(v is InputTextEditorLayout ips2)
            {
                if (ips2.inputData.isRequired && ips2.inputData.isEnable
                    && (ips2.inputData.data == null || string.IsNullOrEmpty(ips2.inputData.data.ToString())))
                {
                    return (false, ips2.inputData.title, null);
                }
            }
            else if(v is InputComboboxLayout ips3)
            {
                // For a combobox, null data fails, and an RComboboxModel with an empty code also
                // fails. Any other non-null data type passes.
                if(ips3.inputData.isRequired && ips3.inputData.isEnable)
                {
                    if(ips3.inputData.data == null)
                    {
                        return (false, ips3.inputData.title, null);
                    }
                    else if(ips3.inputData.data is RComboboxModel Combo)
                    {
                        if (string.IsNullOrEmpty(Combo.code))
                        {
                            return (false, ips3.inputData.title, null);
                        }
                    }
                }
            }
            else if (v is InputTextButtonLayout ips4)
            {
                if(ips4.inputData.isRequired && ips4.inputData.isEnable
                    && (ips4.inputData.data == null ||string.IsNullOrEmpty(ips4.inputData.data.ToString())))
                {
                    // An empty campaign code field is treated differently. It fails only when
                    // reportChoiceList.campaignList has at least one entry, so with a null or
                    // empty list there is nothing to pick and the empty field passes.
                    if (ips4.inputData.id != (int)Sw2ReportAddInputType.AddInputCampaignCode)
                    {
                        return (false, ips4.inputData.title, null);
                    }
                    else
                    {                        
                        if (this.reportChoiceList.campaignList != null && this.reportChoiceList.campaignList.Count > 0)
                        {                            
                            return (false, ips4.inputData.title, null);
                        }
                    }
                }
            }
            else if (v is InputDateLayout ips5)
            {
                // A date control fails only on null data. Any non-null value passes.
                if (ips5.inputData.isRequired && ips5.inputData.isEnable && ips5.inputData.data == null)
                {
                    return (false, ips5.inputData.title, null);
                }
            }
            else if (v is InputTimeLayout ips6)
            {
                // Time failures report parentTitle instead of title. Data that is not a TimeModel,
                // or that lacks hour or minute, fails. For example, hour 9 with a null minute is
                // missing.
                if (ips6.inputData.isRequired && ips6.inputData.isEnable)
                {
                    if(ips6.inputData.data == null)
                    {
                        return (false, ips6.inputData.parentTitle, null);
                    }
                    if (!(ips6.inputData.data is TimeModel data)
                        || !data.hour.HasValue || !data.minute.HasValue)
                    {
                        return (false, ips6.inputData.parentTitle, null);
                    }
                    else
                    {
                        // Seconds are required only for the seconds variant of the time control.
                        // For the plain variant, second is ignored.
                        if (ips6.IsTimeSecondsType)
                        {
                            if (!data.second.HasValue)
                            {
                                return (false, ips6.inputData.parentTitle, null);
                            }
                        }
                    }
                }
            }
            else if(v is InputFileAttachmentLayout ips7)
            {
                // This check is gated on isEnableEditFile instead of isEnable. With no local
                // filePath, the field passes only when filePathServer is set and IsDownloading is
                // true; any other combination reports the field as missing.
                if(ips7.inputData.isRequired 
                    && ips7.inputData.isEnableEditFile
                    && string.IsNullOrEmpty(ips7.inputData.filePath))
                {
                    if(string.IsNullOrEmpty(ips7.inputData.filePathServer) || ips7.inputData.IsDownloading == false)
                    {
                        return (false, ips7.inputData.title, null);
                    }
                }
            }

            return (true, null, null);
        }

        /// <summary>
        /// Error codes are -1 when there is no ContentData or no child view, 1 for a missing
        /// required field, 2 for a malformed value, and 0 when everything passes. Passing false
        /// skips every required check and the parts and file sections, but the piano number and
        /// time format checks still run.
        /// </summary>
        private (int errorCode, string msg, double? x, double? y, Action act) ValidInputData(bool isCheckRequiredInput = true)
        {
            if (ContentData == null || ContentData.Count == 0 || stackContentView.Children == null || stackContentView.Children.Count == 0)
            {
                return (-1, null, null, null,null);
            }

            // Only InputGroupView children are examined. Other views in the stack are skipped.
            foreach (var itemTR in stackContentView.Children)
            {
                if (itemTR is InputGroupView groupContent)
                {
                    foreach (var item in groupContent.groupViewChild)
                    {
                        if (isCheckRequiredInput)
                        {
                            var isResult = CheckRequiredInput(item);
                            if (!isResult.isOk)
                            {
                                // An open group gives the control's screen coordinates minus the
                                // RootScroller origin and the main grid's Y offset, which places
                                // it inside the scroller. A closed group returns the group view's
                                // X and Y instead.
                                if (groupContent.isOpened)
                                {
                                    var p = GetScreenCoordinates(item);
                                    return (1, groupContent.groupTitle + " " + isResult.Title, p.X - RootScroller.X, p.Y - RootScroller.Y - MainPage.Shared.getGridMain.Y, isResult.setFocus);
                                }
                                else
                                {
                                    return (1, groupContent.groupTitle + " " + isResult.Title, groupContent.X, groupContent.Y, isResult.setFocus);
                                }
                            }
                        }

                        if (item is InputTextLayout ips1)
                        {
                            // The piano number must parse as a double. A null value is skipped
                            // here because emptiness is handled by the required check. For
                            // example, "12a" gives code 2.
                            if (ips1.inputData.id == (int)Sw2ReportInputType.PianoNo)
                            {
                                if (ips1.inputData.data != null)
                                {
                                    if (!double.TryParse(ips1.inputData.data.ToString(), out double var))
                                    {
                                        if (groupContent.isOpened)
                                        {
                                            var p = GetScreenCoordinates(item);
                                            return (2, groupContent.groupTitle + " " + ips1.inputData.title, p.X - RootScroller.X, p.Y - RootScroller.Y - MainPage.Shared.getGridMain.Y, null);
                                        }
                                        else
                                        {
                                            return (2, groupContent.groupTitle + " " + ips1.inputData.title, groupContent.X, groupContent.Y, null);
                                        }
                                    }
                                }
                            }
                        }
                        else if (item is InputTimeLayout ips5)
                        {
                            // A time must be either fully empty or fully filled. Both cases
                            // continue to the next item in the group, and only a partial time
                            // returns code 2. Data that is not a TimeModel is not checked here.
                            if (ips5.inputData.data is TimeModel time)
                            {
                                if (ips5.IsTimeSecondsType)
                                {
                                    // In the seconds variant, all three parts must be empty or all
                                    // three must be set. For example, 10:30 with no seconds gives
                                    // code 2.
                                    if (!time.hour.HasValue && !time.minute.HasValue && !time.second.HasValue)
                                    {
                                        continue;
                                    }

                                    if (time.hour.HasValue && time.minute.HasValue && time.second.HasValue)
                                    {
                                        continue;
                                    }

                                    if (groupContent.isOpened)
                                    {
                                        var p = GetScreenCoordinates(item);
                                        return (2, groupContent.groupTitle + " " + ips5.inputData.parentTitle, p.X - RootScroller.X, p.Y - RootScroller.Y - MainPage.Shared.getGridMain.Y, null);
                                    }
                                    else
                                    {
                                        return (2, groupContent.groupTitle + " " + ips5.inputData.parentTitle, groupContent.X, groupContent.Y, null);
                                    }
                                }

                                // For the plain variant, only hour and minute are compared. For
                                // example, hour 10 with a null minute gives code 2, and seconds
                                // are never looked at.
                                if (!time.hour.HasValue && !time.minute.HasValue)
                                {
                                    continue;
                                }

                                if (time.hour.HasValue && time.minute.HasValue)
                                {
                                    continue;
                                }

                                if (groupContent.isOpened)
                                {
                                    var p = GetScreenCoordinates(item);
                                    return (2, groupContent.groupTitle + " " + ips5.inputData.parentTitle, p.X - RootScroller.X, p.Y - RootScroller.Y - MainPage.Shared.getGridMain.Y, null);
                                }
                                else
                                {
                                    return (2, groupContent.groupTitle + " " + ips5.inputData.parentTitle, groupContent.X, groupContent.Y, null);
                                }
                            }
                        }
                    }
                }
            }

            if (isCheckRequiredInput)
            {
                if (PartsAddView != null)
                {
                    // The cast inside the lambda requires every HeaderView entry to be an
                    // InputGroupView. Unlike content groups, the message here is the field title
                    // alone, with no group title in front.
                    var group = HeaderView.FirstOrDefault(o => ((InputGroupView)o).inputData.groupId == PartsAddViewGroupId) as InputGroupView;
                    foreach (var item in ((StackLayout)PartsAddView).Children)
                    {
                        var isResult = CheckRequiredInput(item);
                        if (!isResult.isOk)
                        {
                            if (group.isOpened)
                            {
                                var p = GetScreenCoordinates(item);
                                return (1, isResult.Title, p.X - RootScroller.X, p.Y - RootScroller.Y - MainPage.Shared.getGridMain.Y, isResult.setFocus);
                            }
                            else
                            {
                                return (1, isResult.Title, group.X, group.Y, isResult.setFocus);
                            }
                        }
                    }
                }

                if (PartsListView != null)
                {
                    // The parts-list section follows the same rules as the parts-add section,
                    // using the header group whose id is PartsListViewGroupId.
                    var group = HeaderView.FirstOrDefault(o => ((InputGroupView)o).inputData.groupId == PartsListViewGroupId) as InputGroupView;
                    foreach (var item in ((StackLayout)PartsListView).Children)
                    {
                        var isResult = CheckRequiredInput(item);
                        if (!isResult.isOk)
                        {
                            if (group.isOpened)
                            {
                                var p = GetScreenCoordinates(item);
                                return (1, isResult.Title, p.X - RootScroller.X, p.Y - RootScroller.Y - MainPage.Shared.getGridMain.Y, isResult.setFocus);
                            }
                            else
                            {
                                return (1, isResult.Title, group.X, group.Y, isResult.setFocus);
                            }
                        }
                    }
                }

                if (FileListView != null)
                {
                    // Each InputFileGroupView nested in the file list is checked. An entry of any
                    // other type is ignored.
                    var group = HeaderView.FirstOrDefault(o => ((InputGroupView)o).inputData.groupId == FileListViewGroupId) as InputGroupView;
                    foreach (var itemTR in ((StackLayout)FileListView).Children)
                    {
                        if (itemTR is InputFileGroupView fileView)
                        {
                            var stackView = fileView.GetStackViewFile();
                            // When the file view has child controls, each one is checked. A closed
                            // outer group reports only its title, or an empty string if the title
                            // is null, at the group's position. An open outer group points at the
                            // failing control if the file view is expanded, and at the file view
                            // itself otherwise.
                            if (stackView.Children != null && stackView.Children.Count > 0)
                            {
                                foreach (var item in stackView.Children)
                                {
                                    var isResult = CheckRequiredInput(item);
                                    if (!isResult.isOk)
                                    {
                                        if (!group.isOpened)
                                        {
                                            return (1, group.groupTitle ?? "", group.X, group.Y, isResult.setFocus);
                                        }
                                        else
                                        {
                                            var p = GetScreenCoordinates(fileView.isOpened ? item : fileView);
                                            return (1, fileView.groupTitle + " " + isResult.Title, p.X - RootScroller.X, p.Y - RootScroller.Y - MainPage.Shared.getGridMain.Y, isResult.setFocus);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A file view with no child controls leaves the decision to its
                                // own CheckItemRequired.
                                if(!fileView.CheckItemRequired())
                                {
                                    if (!group.isOpened)
                                    {
                                        return (1, group.groupTitle ?? "", group.X, group.Y, null);
                                    }
                                    else
                                    {
                                        var p = GetScreenCoordinates(itemTR);
                                        return (1, group.groupTitle + " " + fileView.groupTitle, p.X - RootScroller.X, p.Y - RootScroller.Y - MainPage.Shared.getGridMain.Y, null);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Code 0 means that every checked control passed. Its message, position and action are
            // all null.
            return (0, null, null, null,null);
        }

        /// <summary>
        /// Returns null when ContentData is null, otherwise every entry whose id matches, in
        /// ContentData order. Duplicates are kept, and the list is empty when nothing matches.
        /// </summary>
        private List<Sw2ReportInputModel> findDataByID(int id)
        {
            if (ContentData == null)
            {
                return null;
            }

            return (from o in ContentData
                    where o.id == id
                    select o).ToList<Sw2ReportInputModel>();
        }
    }
}
