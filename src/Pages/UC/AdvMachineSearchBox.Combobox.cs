/*
 * Drives the machine search panel's conditions, dropdowns and range pickers. Clear buttons reset
 * single filters, ResetConditionSearch resets them all, and the search button raises SearchClicked
 * only after ValidateSearchCondition passes. Dropdowns open through OpenCombobox, which places a
 * modal popup above or below its anchor grid and sizes it at 36 units per item, up to 360. The
 * typed dropdowns first rebuild their bound list with FilterDataCombobox. Opening a dropdown
 * toggles a cbx flag that its close action toggles back, and OnSizeAllocated reads those flags to
 * reposition whichever popups are open. The favorites popup pages machines from
 * MachineFavoriteListService, and the map button opens a full-screen map centred on the device
 * position or on the stored coordinates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Media;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Services;
using CyvoBex.Resources;
using System.Net.Http.Headers;
using System.Net.Http;
using Plugin.Geolocator.Abstractions;
using Plugin.Geolocator;

namespace CyvoBex.Pages.UC
{
    public partial class AdvMachineSearchBox : UCBase
    {
        /// <summary>
        /// Clearing goes through the shared reset, so the selection becomes an empty ComboboxModel
        /// and every item in the popup list is unticked.
        /// </summary>
        private void btnClearWarningLevelClicked(object sender, EventArgs e)
        {
            ResetWarningLevelCombobox();
        }
        private void btnClearDefLevelClicked(object sender, EventArgs e)
        {
            ResetDefLevelCombobox();
        }
        /// <summary>
        /// Only the range is cleared. While IsSearchByRange is set, ValidateSearchCondition then
        /// rejects the search until a range is entered again.
        /// </summary>
        private void btnClearSearchRangdeClicked(object se, EventArgs e)
        {
            MachineSearchRange = null;
        }
        /// <summary>
        /// Both coordinates are cleared together. The next btnOpenMapClicked then takes the
        /// no-location branch and centres the map on the device position.
        /// </summary>
        private void btnClearSearchLocationClicked(object e, EventArgs args)
        {
            LongSelected = null;
            LatSelected = null;
        }
        /// <summary>
        /// With SearchRangeKibanInput empty, a range search in FromSelectMachine mode fails
        /// validation.
        /// </summary>
        private void btnClearSearchMachineSelectedClicked(object e, EventArgs args)
        {
            SearchRangeKibanInput = null;
        }

        private void btnClearPartsClicked(object sender, EventArgs e)
        {
            ResetPartsCombobox();
        }

        /// <summary>
        /// Shared reset pattern: clear the value, then untick every item in the bound list so a
        /// reopened popup shows no selection. The null and count guard lets the reset run before
        /// the list has been loaded.
        /// </summary>
        private void ResetScmModelCombobox()
        {
            ScmModel = null;
            if (DataScmModel != null && DataScmModel.Count > 0)
            {
                foreach (var item in DataScmModel)
                {
                    (item as ComboboxModel).IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Both the typed text and the selected item are cleared. ValidateSearchCondition rejects
        /// non-empty text whose selected item has no InfoId, so clearing only the selection would
        /// block the next search.
        /// </summary>
        private void ResetToukatsubuCombobox()
        {
            Toukatsubu = null;
            ToukatsubuSelected = null;
            if (DataToukatsubuFilter != null && DataToukatsubuFilter.Count > 0)
            {
                foreach (var item in DataToukatsubuFilter)
                {
                    (item as ComboboxModel).IsSelected = false;
                }
            }
        }

        private void ResetKyotenCombobox()
        {
            Kyoten = null;
            KyotenSelected = null;
            if (DataKyotenFilter != null && DataKyotenFilter.Count > 0)
            {
                foreach (var item in DataKyotenFilter)
                {
                    (item as ComboboxModel).IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Clears selection and text for the dealer filter, then unticks the filtered list that the
        /// popup is bound to.
        /// </summary>
        private void ResetDealerlCombobox()
        {
            DealerSelected = null;
            Dealer = null;
            if (DataDealerFilter != null && DataDealerFilter.Count > 0)
            {
                foreach (var item in DataDealerFilter)
                {
                    (item as ComboboxModel).IsSelected = false;
                }
            }
        }

        private void ResetServiceKoujyouCombobox()
        {
            ServiceKoujyou = null;
            ServiceKoujyouSelected = null;
            if (DataServiceKoujyouFilter != null && DataServiceKoujyouFilter.Count > 0)
            {
                foreach (var item in DataServiceKoujyouFilter)
                {
                    (item as ComboboxModel).IsSelected = false;
                }
            }
        }

        /// <summary>
        /// The level comboboxes receive a new empty ComboboxModel instead of null, so the selected
        /// value is always an object after a reset.
        /// </summary>
        private void ResetFuelLevelCombobox()
        {
            FuelLevelSelected = new ComboboxModel();
            if (DataFuelLevel != null && DataFuelLevel.Count > 0)
            {
                foreach (var item in DataFuelLevel)
                {
                    (item as ComboboxModel).IsSelected = false;
                }
            }
        }

        private void ResetDefLevelCombobox()
        {
            DefLevelSelected = new ComboboxModel();
            if (DataDefLevel != null && DataDefLevel.Count > 0)
            {
                foreach (var item in DataDefLevel)
                {
                    (item as ComboboxModel).IsSelected = false;
                }
            }
        }

        /// <summary>
        /// This reset loops over WarningDataLevel without a guard, so it needs that list to be set
        /// whenever it runs, including from ResetConditionSearch.
        /// </summary>
        private void ResetWarningLevelCombobox()
        {
            WarningLevelSelected = new ComboboxModel();
            foreach (var item in WarningDataLevel)
            {
                (item as ComboboxModel).IsSelected = false;
            }
        }

        /// <summary>
        /// The parts name and number are cleared as a pair before the parts list is unticked.
        /// </summary>
        private void ResetPartsCombobox()
        {
            PartsName = null;
            PartsNo = null;
            if (DataPartsCombobox != null && DataPartsCombobox.Count > 0)
            {
                foreach (var item in DataPartsCombobox)
                {
                    (item as ComboboxModel).IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Returns every search condition to its starting state. Text, dates and numbers become
        /// null, flags become false, and each combobox runs its own reset.
        /// </summary>
        private void ResetConditionSearch()
        {
            CustomerManagerNoTo = null;
            CustomerManagerNoFrom = null;
            ManufacturerSNTo = null;
            ManufacturerSNFrom = null;
            WarningDateFrom = null;
            WarningDateTo = null;
            WarningCode = null;
            HourMeterFrom = null;
            HourMeterTo = null;
            IsFavorite = false;
            IsCompletedSurvey = false;
            SurveyInputDateFrom = null;
            SurveyInputDateTo = null;
            ConstructionInput = false;
            ResetScmModelCombobox();
            ResetToukatsubuCombobox();
            ResetKyotenCombobox();
            ResetDealerlCombobox();
            ResetServiceKoujyouCombobox();
            ResetFuelLevelCombobox();
            ResetWarningLevelCombobox();
            ResetDefLevelCombobox();
            customerName = null;
            // The range is restored to the global default rather than nulled, so a later range
            // search still has a distance to validate.
            MachineSearchRange = GlobalData.DefaultRangeSearchingDistance;
            LongSelected = null;
            LatSelected = null;
            SearchRangeKibanInput = null;
            IsSearchByRange = false;
            ExcavatorChecked = false;
            RoadMachineChecked = false;
            IsNotice = false;
            IsNowDue = false;
            ResetPartsCombobox();
        }
        /// <summary>
        /// Shows a dialog and returns false on the first rule that fails, otherwise returns true.
        /// Because &amp;&amp; binds tighter than ||, the range rule reads: range empty, or place
        /// mode with either coordinate missing, or machine mode with no machine input. For example,
        /// with IsSearchByRange set, FromSelectPlace, LatSelected "35.6" and LongSelected empty,
        /// the incomplete-item message appears.
        /// </summary>
        public bool ValidateSearchCondition()
        {
            if (IsSearchByRange)
            {
                //RangeSearching
                if (string.IsNullOrEmpty(MachineSearchRange) || SelectedSearchCondition == SearchRangeOption.FromSelectPlace.ToString() && (string.IsNullOrEmpty(LatSelected) || string.IsNullOrEmpty(LongSelected)) || SelectedSearchCondition == SearchRangeOption.FromSelectMachine.ToString() && string.IsNullOrEmpty(SearchRangeKibanInput))
                {
                    MessageBox.Show("", AppResources.Msg_Item_Is_InComplete, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    return false;
                }
            }

            // Each pair checks for text typed into a filter entry whose selection has no InfoId,
            // meaning FilterDataCombobox found no exact name match. Example: Dealer "abc" with
            // DealerSelected null fails with the no-machine message.
            if(!string.IsNullOrEmpty(Dealer) && string.IsNullOrEmpty(DealerSelected?.InfoId) || !string.IsNullOrEmpty(Kyoten) && string.IsNullOrEmpty(KyotenSelected?.InfoId) || !string.IsNullOrEmpty(ServiceKoujyou) && string.IsNullOrEmpty(ServiceKoujyouSelected?.InfoId)||!string.IsNullOrEmpty(Toukatsubu) && string.IsNullOrEmpty(ToukatsubuSelected?.InfoId))
            {
                MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Listeners get this control as sender, and the event is raised only when validation
        /// passes.
        /// </summary>
        private void btnSearchClicked(object sender, EventArgs e)
        {
            if (!ValidateSearchCondition())
                return;
            if (SearchClicked != null)
                SearchClicked(this, e);
        }

        /// <summary>
        /// Conditions are reset before ResetSearchClicked is raised, so listeners read the cleared
        /// values. The event args are passed as null.
        /// </summary>
        private void btnClearClicked(object sender, EventArgs e)
        {
            ResetConditionSearch();
            if (ResetSearchClicked != null)
            {
                ResetSearchClicked(this, null);
            }
        }

        /// <summary>
        /// The pressed button's Tag picks the bound date. A Tag of "From" edits WarningDateFrom,
        /// and any other Tag edits WarningDateTo. The calendar opens on the current value, and the
        /// callback stores the chosen date.
        /// </summary>
        private void btnCalendarClicked(object sender, EventArgs e)
        {
            if ((string)((RButton)sender).Tag == "From")
                CalendarView.Show(CalendarView.CalendarType.DATE, WarningDateFrom, delegate (CalendarView instance, DateTime result)
                {
                    WarningDateFrom = result;
                }, null, null);
            else
                CalendarView.Show(CalendarView.CalendarType.DATE, WarningDateTo, delegate (CalendarView instance, DateTime result)
                {
                    WarningDateTo = result;
                }, null, null);
        }

        /// <summary>
        /// Opens the calendar on the current survey end date and writes the chosen date back to
        /// SurveyInputDateTo.
        /// </summary>
        private void btnSurveyToCalendarClicked(object sender, EventArgs e)
        {
            CalendarView.Show(CalendarView.CalendarType.DATE, SurveyInputDateTo, delegate (CalendarView instance, DateTime result)
            {
                SurveyInputDateTo = result;
            }, null, null);
        }

        /// <summary>
        /// The model dropdown opens downward and only when it has items. cbxChecked flips before
        /// opening and flips back in the close action, so OnSizeAllocated can tell the popup is
        /// showing.
        /// </summary>
        private void OpenComboboxModel(object sender, EventArgs args)
        {
            ScmModelComboboxView.IsClippedToBounds = false;
            ScmModelComboboxView.IsClippedToBounds = true;
            if (ScmModelComboboxView != null && DataScmModel.Count > 0)
            {
                cbxChecked = !cbxChecked;
                OpenCombobox(grdScmModel, ScmModelComboboxView, DataScmModel.Count, false, new Action(() => { cbxChecked = !cbxChecked; }));
            }
        }

        /// <summary>
        /// Properties cannot be passed by ref, so the lists and selection are copied into locals,
        /// filtered against the typed Toukatsubu text, and written back. The popup then opens
        /// upward, sized by the filtered count, and focuses entryToukatsubu.
        /// </summary>
        private void OpenToukatsubuCombobox(object sender, EventArgs e)
        {
            cbxToukatsubuChecked = !cbxToukatsubuChecked;
            var dataRoot = DataToukatsubu;
            var dataBinding = DataToukatsubuFilter;
            var selectedItem = ToukatsubuSelected;
            FilterDataCombobox(true, Toukatsubu, ref dataRoot, ref dataBinding, ref selectedItem, grdToukatsubu, ToukatsubuComboboxView);
            DataToukatsubu = dataRoot;
            DataToukatsubuFilter = dataBinding;
            ToukatsubuSelected = selectedItem;
            OpenCombobox(grdToukatsubu, ToukatsubuComboboxView, DataToukatsubuFilter.Count, true, new Action(() => { cbxToukatsubuChecked = !cbxToukatsubuChecked; }), entryToukatsubu);
        }
        /// <summary>
        /// Same filter, write-back and open-upward sequence as the Toukatsubu dropdown, applied to
        /// the Kyoten data and entryKyoten.
        /// </summary>
        private void OpenKyotenCombobox(object sender, EventArgs e)
        {
            cbxKyotenChecked = !cbxKyotenChecked;
            var dataRoot = DataKyoten;
            var dataBinding = DataKyotenFilter;
            var selectedItem = KyotenSelected;
            FilterDataCombobox(true, Kyoten, ref dataRoot, ref dataBinding, ref selectedItem, grdKyoten, KyotenComboboxView);
            DataKyoten = dataRoot;
            DataKyotenFilter = dataBinding;
            KyotenSelected = selectedItem;
            OpenCombobox(grdKyoten, KyotenComboboxView, DataKyotenFilter.Count, true, new Action(() => { cbxKyotenChecked = !cbxKyotenChecked; }), entryKyoten);
        }

        /// <summary>
        /// Same filter, write-back and open-upward sequence, applied to the ServiceKoujyou data and
        /// its entry.
        /// </summary>
        private void OpenServiceKoujyouCombobox(object sender, EventArgs e)
        {
            cbxServiceKoujyouChecked = !cbxServiceKoujyouChecked;
            var dataRoot = DataServiceKoujyou;
            var dataBinding = DataServiceKoujyouFilter;
            var selectedItem = ServiceKoujyouSelected;
            FilterDataCombobox(true, ServiceKoujyou, ref dataRoot, ref dataBinding, ref selectedItem, grdServiceKoujyou, ServiceKoujyouComboboxView);
            DataServiceKoujyou = dataRoot;
            DataServiceKoujyouFilter = dataBinding;
            ServiceKoujyouSelected = selectedItem;
            OpenCombobox(grdServiceKoujyou, ServiceKoujyouComboboxView, DataServiceKoujyouFilter.Count, true, new Action(() => { cbxServiceKoujyouChecked = !cbxServiceKoujyouChecked; }), entryServiceKoujyou);
        }
        /// <summary>
        /// The fuel level list opens downward only when it has items. The level lists are not
        /// text-filtered.
        /// </summary>
        private void OpenFuelLevelCombobox(object sender, EventArgs e)
        {
            if (DataFuelLevel.Count > 0)
            {
                cbxFuelLevelChecked = !cbxFuelLevelChecked;
                OpenCombobox(grdFuellevel, FuelLevelComboboxView, DataFuelLevel.Count, false, new Action(() => { cbxFuelLevelChecked = !cbxFuelLevelChecked; }));
            }
        }
        /// <summary>
        /// Unlike the fuel and DEF levels, the warning level popup opens without checking that its
        /// list has items.
        /// </summary>
        private void OpenWarningLevelCombobox(object sender, EventArgs e)
        {
            cbxWarningLevelChecked = !cbxWarningLevelChecked;
            OpenCombobox(grdWarningLevel, WarningLevelComboboxView, WarningDataLevel.Count, false, new Action(() => { cbxWarningLevelChecked = !cbxWarningLevelChecked; }));
        }
        private void OpenDefLevelCombobox(object sender, EventArgs e)
        {
            if (DataDefLevel.Count > 0)
            {
                cbxDefLevelChecked = !cbxDefLevelChecked;
                OpenCombobox(grdDefLevel, DefLevelComboboxView, DataDefLevel.Count, false, new Action(() => { cbxDefLevelChecked = !cbxDefLevelChecked; }));
            }
        }
        /// <summary>
        /// Same filter, write-back and open-upward sequence, applied to the dealer data. The
        /// filtered count drives the popup height.
        /// </summary>
        private void OpenDealerCombobox(object sender, EventArgs args)
        {
            cbxDealerChecked = !cbxDealerChecked;
            var dataRoot = DataDealer;
            var dataBinding = DataDealerFilter;
            var selectedItem = DealerSelected;
            FilterDataCombobox(true, Dealer, ref dataRoot, ref dataBinding, ref selectedItem, grdDealerCbx, DealerComboboxView);
            DataDealer = dataRoot;
            DataDealerFilter = dataBinding;
            DealerSelected = selectedItem;
            OpenCombobox(grdDealerCbx, DealerComboboxView, DataDealerFilter.Count, true, new Action(() => { cbxDealerChecked = !cbxDealerChecked; }), entryDealer);
        }
        /// <summary>
        /// The parts dropdown opens upward only when it has items and either IsNotice or IsNowDue
        /// is set. Otherwise the tap does nothing and cbxPartsChecked keeps its value.
        /// </summary>
        private void OpenComboboxParts(object sender, EventArgs args)
        {
            PartsComboboxView.IsClippedToBounds = false;
            PartsComboboxView.IsClippedToBounds = true;
            if (PartsComboboxView != null && DataPartsCombobox.Count > 0)
            {
                if (IsNotice || IsNowDue)
                {
                    cbxPartsChecked = !cbxPartsChecked;
                    OpenCombobox(grdPartsCbx, PartsComboboxView, DataPartsCombobox.Count, true, new Action(() => { cbxPartsChecked = !cbxPartsChecked; }));
                }
            }
        }

        /// <summary>
        /// Rebuilds the bound list from the root list and re-resolves the selection. It does
        /// nothing if either list is null. A non-null keyword keeps root items whose InfoName
        /// contains it, ignoring case, while a null keyword copies the whole root. The old
        /// selection survives only if its InfoName equals the keyword exactly. Example: root
        /// "Tokyo" and "Tokyo East" with keyword "tokyo" lists both, but neither name equals
        /// "tokyo" with matching case, so the selection is cleared and nothing is ticked.
        /// </summary>
        private void FilterDataCombobox(bool isInit, string keyWord, ref List<ComboboxModel> dataRoot, ref ObservableCollection<object> dataBinding, ref ComboboxModel selectedItem, VisualElement elementRoot = null, VisualElement elementDisplay = null)
        {
            if (dataRoot == null || dataBinding == null)
            {
                return;
            }
            if (keyWord != null)
            {
                dataBinding = new ObservableCollection<object>((dataRoot.Where(o => o != null && o.InfoName != null && (o.InfoName.ToLower().Contains(keyWord.ToLower())))).ToList());
            }
            else
            {
                dataBinding = new ObservableCollection<object>(dataRoot);
            }
            if (selectedItem != null)
            {
                if (selectedItem.InfoName == null || !selectedItem.InfoName.Equals(keyWord))
                {
                    selectedItem = null;
                }
            }
            if (dataBinding.Count > 0)
            {
                foreach (ComboboxModel item in dataBinding)
                {
                    // An item is ticked when its name equals the keyword and no selection with an
                    // id exists yet, or when its InfoId matches the current selection. With
                    // keyword "Tokyo", the first "Tokyo" entry becomes selected, and later items
                    // are matched by its InfoId.
                    if ((item.InfoName.Equals(keyWord) && (selectedItem == null || selectedItem.InfoId == null)) || (selectedItem != null && selectedItem.InfoId == item.InfoId))
                    {
                        item.IsSelected = true;
                        selectedItem = item;
                    }
                    else
                    {
                        if (item.IsSelected)
                        {
                            item.IsSelected = false;
                        }
                    }
                }
            }
            // Every caller here passes isInit true, so resizing is skipped and OpenCombobox
            // positions the popup afterwards.
            if (!isInit)
            {
                UpdateHeightUpCombobox(elementRoot, elementDisplay, dataBinding.Count);
            }
        }

        /// <summary>
        /// Anchor coordinates minus the scroll offsets give the popup origin. The height is items
        /// times 36, capped at 360: 5 items give 180 and 12 give 360. Upward popups are limited by
        /// the space above the anchor, and y is moved up by height minus 2. Downward popups start 2
        /// below the anchor and are limited by the device height. Example: device 800, anchor Y
        /// 600, anchor height 40, no scroll: posY 642, room 156, so 5 items get 156.
        /// </summary>
        private void OpenCombobox(VisualElement elementRoot, UCBase elementDisplay, int totalItem, bool isUpWard, Action closeAction, REntry entryFocus = null)
        {
            elementDisplay.IsClippedToBounds = false;
            elementDisplay.IsClippedToBounds = true;
            var toaDo = CyvoBex.Commons.UIUtils.GetScreenCoordinates(elementRoot);
            double x = toaDo.X - ScrollPositionX;
            double y = toaDo.Y - ScrollPositionY;
            double height;
            var totalHeight = Math.Min(360, (totalItem * 36));
            if (isUpWard)
            {
                height = Math.Min(toaDo.Y - elementRoot.Bounds.Height - 2 - ScrollPositionY, totalHeight);
                y -= (height - 2);
            }
            else
            {
                #region - tinh khoang cach position -
                var heightPhoneScreen = CyvoBex.Commons.UIUtils.DeviceHeight();
                var posY = toaDo.Y + elementRoot.Bounds.Height + 2;
                height = Math.Min(heightPhoneScreen - posY - 2 + ScrollPositionY, totalHeight);
                y = posY - ScrollPositionY;
                #endregion
            }
            // The width adds ScrollPositionX to the anchor width. The close action runs when the
            // modal is dismissed, which is how each cbx flag is toggled back.
            MainPage.Shared.ShowModal(elementDisplay, new Rectangle(x, y, elementRoot.Bounds.Width + ScrollPositionX, height), MainPage.AnimationType.FaceInFaceOut, true, new Action(() =>
            {
                if (closeAction != null)
                {
                    closeAction();
                }
            }));
            if (entryFocus != null)
            {
                // Focus is requested on the main thread after a 250 ms wait rather than
                // immediately after ShowModal.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Task.Delay(250);
                    entryFocus.Focus();
                });
            }
        }
        /// <summary>
        /// Repositions an already shown downward popup by setting its AbsoluteLayout bounds
        /// directly, with no new modal. Coordinates are relative to MainPage's main grid, so the
        /// grid's X and Y are subtracted. It does nothing when TotalItem is 0.
        /// </summary>
        public void UpdateHeightDownCombobox(VisualElement elementRoot, VisualElement elementDisplay, int TotalItem)
        {
            if (TotalItem > 0)
            {
                var toaDo = CyvoBex.Commons.UIUtils.GetScreenCoordinates(elementRoot);
                var heightPara = MainPage.Shared.Bounds.Height;
                var grdMainX = MainPage.Shared.getGridMain.X;
                var grdMainY = MainPage.Shared.getGridMain.Y;
                var posY = toaDo.Y + elementRoot.Bounds.Height + 2 - grdMainY;
                var spaceHeight = heightPara - posY - 2 - grdMainY + ScrollPositionY;
                var totalHeight = Math.Min(360, (TotalItem * 36));
                var height = Math.Min(spaceHeight, totalHeight);
                var rect = new Rectangle(toaDo.X - grdMainX - ScrollPositionX, posY - ScrollPositionY, elementRoot.Width + ScrollPositionX, height);
                AbsoluteLayout.SetLayoutBounds(elementDisplay, rect);
            }
        }

        /// <summary>
        /// Repositions an upward popup relative to the main grid. If the space above the anchor
        /// exceeds the grid height, the popup is pinned 2 below the grid top with height grid minus
        /// 4. Otherwise it ends 2 above the anchor. Example: grid at Y 0 with height 700, anchor Y
        /// 300, anchor height 40, no scroll: space 260, limit 258, so 10 items get 258 at y 40.
        /// </summary>
        public void UpdateHeightUpCombobox(VisualElement elementRoot, VisualElement elementDisplay, int TotalItem, int? AddWidth = null)
        {
            var gridParent = MainPage.Shared.getGridMain;
            var toaDo = CyvoBex.Commons.UIUtils.GetScreenCoordinates(elementRoot);
            var x = toaDo.X - gridParent.X - ScrollPositionX;
            var heightGridParent = gridParent.Bounds.Height;
            var spaceHeightUp = toaDo.Y - elementRoot.Bounds.Height - ScrollPositionY;
            double height;
            double y;
            var totalHeight = Math.Min(360, (TotalItem * 36));
            if (spaceHeightUp > heightGridParent)
            {
                var heightFix = heightGridParent - 2 - 2;
                height = Math.Min(heightFix, totalHeight);
                y = 2 + gridParent.Y;
            }
            else
            {
                var heightFix = spaceHeightUp - gridParent.Y - 2;
                height = Math.Min(heightFix, totalHeight);
                y = toaDo.Y - height - ScrollPositionY - 2 - gridParent.Y;
            }
            // A non-positive height means there is no room above the anchor, so the popup is
            // hidden instead of given empty bounds. Any positive height makes it visible again.
            if (height > 0)
            {
                if (!elementDisplay.IsVisible)
                {
                    elementDisplay.IsVisible = true;
                }
                // AddWidth widens the popup beyond the anchor. The favorites popup passes 40 to
                // match the width it was shown with.
                var rect = new Rectangle(x, y, elementRoot.Bounds.Width + (AddWidth.HasValue ? AddWidth.Value : 0), height);
                AbsoluteLayout.SetLayoutBounds(elementDisplay, rect);
            }
            else
            {
                if (elementDisplay.IsVisible)
                {
                    elementDisplay.IsVisible = false;
                }
                return;
            }
        }

        /// <summary>
        /// Every layout pass repositions each popup whose cbx flag marks it open. Model, fuel,
        /// warning and DEF popups recompute downward, while dealer, Toukatsubu, Kyoten,
        /// ServiceKoujyou and parts recompute upward using their filtered counts.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (_ScmModelComboboxView != null && cbxChecked && DataScmModel.Count > 0)
            {
                UpdateHeightDownCombobox(grdScmModel, ScmModelComboboxView, DataScmModel.Count);
            }
            if (_FuelLevelComboboxView != null && cbxFuelLevelChecked && DataFuelLevel.Count > 0)
            {
                UpdateHeightDownCombobox(grdFuellevel, FuelLevelComboboxView, DataFuelLevel.Count);
            }
            if (_WarningLevelComboboxView != null && cbxWarningLevelChecked)
            {
                UpdateHeightDownCombobox(grdWarningLevel, WarningLevelComboboxView, WarningDataLevel.Count);
            }
            if (_DefLevelComboboxView != null && cbxDefLevelChecked && DataDefLevel.Count > 0)
            {
                UpdateHeightDownCombobox(grdDefLevel, DefLevelComboboxView, DataDefLevel.Count);
            }
            if (_DealerComboboxView != null && cbxDealerChecked && DataDealerFilter.Count > 0)
            {
                UpdateHeightUpCombobox(grdDealerCbx, DealerComboboxView, DataDealerFilter.Count);
            }
            if (_ToukatsubuComboboxView != null && cbxToukatsubuChecked && DataToukatsubuFilter.Count > 0)
            {
                UpdateHeightUpCombobox(grdToukatsubu, ToukatsubuComboboxView, DataToukatsubuFilter.Count);
            }
            if (_KyotenComboboxView != null && cbxKyotenChecked && DataKyotenFilter.Count > 0)
            {
                UpdateHeightUpCombobox(grdKyoten, KyotenComboboxView, DataKyotenFilter.Count);
            }
            if (_ServiceKoujyouComboboxView != null && cbxServiceKoujyouChecked && DataServiceKoujyouFilter.Count > 0)
            {
                UpdateHeightUpCombobox(grdServiceKoujyou, ServiceKoujyouComboboxView, DataServiceKoujyouFilter.Count);
            }
            if (_PartsComboboxView != null && cbxPartsChecked && DataPartsCombobox.Count > 0)
            {
                // Before the parts popup is recomputed, the scroll view is asked on the main
                // thread to bring partsSearchBox to the top.
                if (ScrollViewAvd != null)
                {
                    Task.Delay(100);
                    Device.BeginInvokeOnMainThread(async () => { await ScrollViewAvd.ScrollToAsync(partsSearchBox, ScrollToPosition.Start, false); });
                }
                UpdateHeightUpCombobox(grdPartsCbx, PartsComboboxView, DataPartsCombobox.Count);
            }
            // The map view is stretched to MainPage's full size on every layout pass.
            if (_simpleMapView != null)
            {
                AbsoluteLayout.SetLayoutBounds(this.SimpleMapView, new Rectangle(0, 0, MainPage.Shared.Width, MainPage.Shared.Height));
            }
            UpdateSearchRangeFavoriteOption();
        }

        /// <summary>
        /// Only acts while the favorites popup is open. It scrolls btnClear to the top, then places
        /// the popup above frameSearchMachine with 40 extra width.
        /// </summary>
        private void UpdateSearchRangeFavoriteOption()
        {
            if (_searchRangeFavoritesView != null && _IsOpenSearchMachineFavoritesBox)
            {
                if (ScrollViewAvd != null)
                {
                    Task.Delay(100);
                    Device.BeginInvokeOnMainThread(async () => { await ScrollViewAvd.ScrollToAsync(btnClear, ScrollToPosition.Start, false); });
                }
                UpdateHeightUpCombobox(frameSearchMachine, SearchRangeFavoritesView, SearchRangeMachines.Count, 40);
            }
        }

        /// <summary>
        /// Switches the range mode to machine selection and drops the cached machine list and popup
        /// view, so the load starts a fresh first page.
        /// </summary>
        private void btnFavoritesSearchByMachineClicked(object e, EventArgs args)
        {
            SelectedSearchCondition = SearchRangeOption.FromSelectMachine.ToString();
            _SearchRangeMachines = null;
            _searchRangeFavoritesView = null;
            LoadDataFromServer();
        }

        /// <summary>
        /// Loads another page only while fewer machines are held than the total count recorded from
        /// the service on the first load.
        /// </summary>
        private void SearchRangeFavoritesView_LoadMoreEvent()
        {
            if (SearchRangeMachines.Count < ItemFavoritesCount)
            {
                LoadDataFromServer(buildParam: false, loadMore: true);
            }
        }

        /// <summary>
        /// Disables the favorites button until the callback runs, and cancels any earlier service
        /// before creating a new one. startRecord is 1-based: a first load sends "1", and with 20
        /// machines loaded a load-more sends "21".
        /// </summary>
        private void LoadDataFromServer(bool buildParam = true, bool loadMore = false)
        {
            this.btnFavoritesSearchRange.IsEnabled = false;

            if (svc != null) svc.Cancel();
            svc = new MachineFavoriteListService();
            svc.ShowLoadingIndicator = false;


            var db = svc.BuildParameters(0, 1);

            if (loadMore)
            {
                db["startRecord"] = (SearchRangeMachines.Count + 1).ToString();
            }
            else
            {
                db["startRecord"] = "1";
            }

            // The button is re-enabled whatever the error code. A load-more appends each machine
            // and reloads the list view once per added item. An empty or failed first load leaves
            // the popup closed.
            svc.getFavoriteList((ServiceBase sender, ErrorCode errorCode, object Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    var dataList = Data as List<Machine>;
                    if (loadMore)
                    {
                        if (dataList != null && dataList.Count > 0)
                        {
                            foreach (var dataItem in dataList)
                            {
                                this.SearchRangeMachines.Add(dataItem);
                                this.SearchRangeFavoritesView.ListViewController.ReloadData();
                            }
                        }
                    }
                    else
                    {
                        if (dataList != null && dataList.Count > 0)
                        {
                            // The open flag set here lets UpdateSearchRangeFavoriteOption
                            // reposition the popup, and the close action clears it.
                            this._IsOpenSearchMachineFavoritesBox = true;
                            this.ItemFavoritesCount = (int)svc.FavCount;
                            SearchRangeMachines = new ObservableCollection<object>(dataList);
                            double spacer = 20;
                            double height = 0;
                            var toaDo = CyvoBex.Commons.UIUtils.GetScreenCoordinates(frameSearchMachine);
                            var posY = toaDo.Y - frameSearchMachine.Bounds.Height - spacer - ScrollPositionY;
                            // The height uses the server's total count, not the page size.
                            // Example: FavCount 15 gives 540, capped at 360, and with only 250
                            // units above the frame the height becomes 250. The popup is drawn
                            // ending 2 above frameSearchMachine.
                            var totalHeight = Math.Min(360, (ItemFavoritesCount * 36));
                            height = posY > totalHeight ? totalHeight : posY;
                            MainPage.Shared.ShowModal(this.SearchRangeFavoritesView, new Rectangle(toaDo.X, toaDo.Y - height - ScrollPositionY - 2, frameSearchMachine.Width + 40, height), MainPage.AnimationType.FaceInFaceOut, true, new Action(() => { this._IsOpenSearchMachineFavoritesBox = false; }));
                        }
                    }
                }
                this.btnFavoritesSearchRange.IsEnabled = true;
            }, db);
        }

        /// <summary>
        /// Switches the range mode to place selection. The map button stays disabled during the
        /// awaited location lookup and is re-enabled after the map modal is shown.
        /// </summary>
        private async void btnOpenMapClicked(object e, EventArgs args)
        {
            SelectedSearchCondition = SearchRangeOption.FromSelectPlace.ToString();
            this.btnSimpleMap.IsEnabled = false;
            // With either coordinate missing, the code asks for location permission and tries for
            // a fix within 2 seconds at accuracy 100 to centre the map. Any exception is
            // swallowed, so the map still opens with pins and circle cleared.
            if (string.IsNullOrEmpty(LatSelected) || string.IsNullOrEmpty(LongSelected))
            {
                try
                {
                    if (await Utility.RequestPermissionsAsync<Permissions.LocationWhenInUse>())
                    {
                        var position = CrossGeolocator.Current;
                        position.DesiredAccuracy = 100d;
                        var geoPosition = await position.GetPositionAsync(TimeSpan.FromSeconds(2));

                        if (geoPosition != null)
                        {
                            SimpleMapView.MoveToPosition(geoPosition.Latitude, geoPosition.Longitude);
                        }
                    }
                }
                catch { }
                SimpleMapView.ClearPinAndCircle();
                MainPage.Shared.ShowModal(SimpleMapView, new Rectangle(0, 0, MainPage.Shared.Width, MainPage.Shared.Height), MainPage.AnimationType.FaceInFaceOut, true, null);
                this.btnSimpleMap.IsEnabled = true;
            }
            else
            {
                // With stored coordinates, longitude, latitude and range are parsed as doubles.
                // Any text that fails to parse becomes null before the camera and radius are set.
                double? longData = null, latData = null, rangeData = null;
                double longDataBuffer, latDataBuffer, rangeDataBuffer;
                if (!string.IsNullOrEmpty(LongSelected) && double.TryParse(LongSelected, out longDataBuffer))
                {
                    longData = longDataBuffer;
                }
                if (!string.IsNullOrEmpty(LatSelected) && double.TryParse(LatSelected, out latDataBuffer))
                {
                    latData = latDataBuffer;
                }
                if (!string.IsNullOrEmpty(MachineSearchRange) && double.TryParse(MachineSearchRange, out rangeDataBuffer))
                {
                    rangeData = rangeDataBuffer;
                }
                SimpleMapView.InitMapCameraAndRadius(longData, latData, rangeData);
                MainPage.Shared.ShowModal(SimpleMapView, new Rectangle(0, 0, MainPage.Shared.Width, MainPage.Shared.Height), MainPage.AnimationType.FaceInFaceOut, true, null);
                this.btnSimpleMap.IsEnabled = true;
            }
        }

        /// <summary>
        /// Toggles whether the customer info section is expanded.
        /// </summary>
        private void OpenCustomerInfoSearchClicked(object sender, EventArgs e)
        {
            CustomerInfoOpened = !CustomerInfoOpened;
        }
        private void OpenDTCSearchClicked(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Toggles whether the range area section is expanded.
        /// </summary>
        private void OpenRangeAreaSearchClicked(object sender, EventArgs e)
        {
            RangeAreaOpened = !RangeAreaOpened;
        }
        /// <summary>
        /// Opens the calendar on the current survey start date and stores the chosen date in
        /// SurveyInputDateFrom.
        /// </summary>
        private void Handle_SurveyFromCalendarTapped(object sender, EventArgs e)
        {
            CalendarView.Show(CalendarView.CalendarType.DATE, SurveyInputDateFrom,
                                delegate (CalendarView instance, DateTime result)
                                {
                                    SurveyInputDateFrom = result;
                                });
        }
    }

}
