/*
 * Holds the view-side state of the construction input page: scroll tracking, a hit test that turns
 * scrolling off while a touch is over the paint element, and the dropdown selectors that write
 * their choices into ConstructionDetail. Scroll events and size changes record and restore scroll
 * positions and call UpdateComboboxPosition, which re-anchors every dropdown whose checked flag is
 * set and whose options are non-empty. Each single-select dropdown view is built lazily by its
 * property, copies the chosen item's InfoId into ConstructionDetail through its Selected property,
 * then closes the modal and clears its checked flag. The paint rectangle is cached in four offsets
 * that OnSizeAllocated resets, and the page is its own binding context, so XAML binds straight to
 * these public properties.
 */
using CyvoBex.Commons;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static CyvoBex.Commons.UIUtils;
using Zenvilix.Libs.Controllers;
using CyvoBex.Models;
using System.Collections.ObjectModel;
using Zenvilix.Libs;

namespace CyvoBex.Pages
{
    public partial class ConstructionInputPage : PageBase
    {
        /// <summary>
        /// Exposed as properties rather than fields because the page is its own binding context and
        /// XAML bindings can only read properties; the crown variant is a fixed limit of 6.
        /// </summary>
        public int MAX_LENGTH_DECIMAL_ENTRY { get { return _MAX_LENGTH_DECIMAL_ENTRY; } }
        public int MAX_LENGTH_DECIMAL_ENTRY_CROWN { get { return 6; } }
        private Tabs _CurrentTabIndex = Tabs.tab1;

        private double PaintBgImageAspectRatio = 1.05;
        private double PaintAspectRatio = 1.2;    //  .pngの塗装外枠の縦サイズ / 塗装外枠の横サイズ
        private String _A3TroubleShootLabelHeight = "0";
        private bool _IsVisibleCustomerEvaluationExplanation = true;

        /// <summary>
        /// Sets BindingContext before InitializeComponent so bindings declared in XAML resolve
        /// against this page as the controls are built. Field initializers such as screenTitle have
        /// already run, so the title is ready for the top bar.
        /// </summary>
        public ConstructionInputPage()
        {
            BindingContext = this;
            InitializeComponent();

            topBar.ScreenTitle = screenTitle;

            //  Event手動設定
            ConstructionScroll.Scrolled += ConstructionScroll_Scrolled;
            // Scrolled and HitTestEvent are attached in code here rather than in XAML; both rely
            // on controls that InitializeComponent has just created.
            ConstructionScroll.HitTestEvent += OnHitTestEvent;

            //  Combobox Data 初期化
            if (DataReportCountry == null) DataReportCountry = new ObservableCollection<object>();
            // Only null collections are replaced, so any list already assigned before this point
            // is kept and later code can read Count on these without a null check.
            if (DataAllMaterialType == null) DataAllMaterialType = new List<ComboboxModel>();
            if (DataMaterialType == null) DataMaterialType = new ObservableCollection<object>();
            if (DataAllWorkType == null) DataAllWorkType = new List<ComboboxModel>();
            if (DataWorkType == null) DataWorkType = new ObservableCollection<object>();

            if (ConstructionDetail == null)ConstructionDetail = new ConstructionDetail();
            // On Android two padding resources in the page dictionary are overridden; other
            // platforms keep whatever values the XAML defines.
            if(Device.RuntimePlatform == "Android")
            {
                Resources["PavementTroubleImagePadding"] = new Thickness(0, 15, 0, 15);
                Resources["A3TroubleShootImagePadding"] = new Thickness(15, 7, 0, 7);
            }
            // bEdtCusEvaFocused is raised when the editor gains focus, or when text is entered
            // into an editor whose previous text was empty. The iOS branch of
            // ConstructionScroll_Scrolled reads this flag once to pull the editor back into view,
            // then clears it.
            editorCustomerEvaluation.Focused += (sender, e) => { bEdtCusEvaFocused = true; };
            editorCustomerEvaluation.TextChanged += (sender, e) => { if (string.IsNullOrEmpty(e.OldTextValue)) bEdtCusEvaFocused = true; };
            // Forces a blocking collection of generations 0 through 2 once the page has been
            // built.
            GC.Collect(2, GCCollectionMode.Forced);
        }

        /// <summary>
        /// Runs only while the second tab is shown, since that tab hosts the paint element. A touch
        /// inside the paint rectangle turns scrolling off, so dragging on it is not taken as a
        /// scroll; a touch outside turns scrolling back on. EnableScroll is written only when it
        /// differs from the wanted value. Example: EnableScroll is true and the point is inside, so
        /// isInsidePaint equals EnableScroll and EnableScroll becomes false; a second touch inside
        /// finds them different and writes nothing.
        /// </summary>
        private void OnHitTestEvent(object sender, Point point)
        {
            if (CurrentTabIndex != Tabs.tab2) return;

            GetPaintCoordinates();

            bool isInsidePaint = (point.X >= PaintOffsetX1 && point.X <= PaintOffsetX2 && point.Y >= PaintOffsetY1 && point.Y <= PaintOffsetY2);

            if (ConstructionScroll.EnableScroll == isInsidePaint)
            {
                ConstructionScroll.EnableScroll = !isInsidePaint;
            }
        }
        /// <summary>
        /// Bounds of the paint rectangle used by the hit test; -1 marks a bound that has not yet
        /// been computed. OnSizeAllocated sets the X bounds back to -1 so the next hit test
        /// measures again after layout changes.
        /// </summary>
        private double PaintOffsetX1 = -1;
        private double PaintOffsetX2 = -1;
        private double PaintOffsetY1 = -1;
        private double PaintOffsetY2 = -1;

        /// <summary>
        /// Fills the cached paint bounds lazily, top-left first and then bottom-right, because the
        /// second pair is derived from the first. Y is taken relative to the top of the scroll view
        /// while X stays in screen terms, and the bottom edge is pulled up by 100 units. Example:
        /// paint at screen (20, 400) sized 300 by 500 inside a scroll view at screen (0, 100) gives
        /// X1 = 20, Y1 = 300, X2 = 320 and Y2 = 300 + 500 - 100 = 700.
        /// </summary>
        private void GetPaintCoordinates()
        {
            // Y1 is recomputed together with X1, so resetting only X1 and X2 is enough to refresh
            // all four bounds.
            if (PaintOffsetX1 == -1)
            {
                var paintArea = GetScreenCoordinates(paint);
                var scroll = GetScreenCoordinates(ConstructionScroll);
                PaintOffsetY1 = paintArea.Y - scroll.Y;
                PaintOffsetX1 = paintArea.X;
            }
            if (PaintOffsetX2 == -1)
            {
                PaintOffsetX2 = PaintOffsetX1 + paint.Width;
                PaintOffsetY2 = PaintOffsetY1 + paint.Height - 100;
            }
        }

        /// <summary>
        /// Keeps ScrollPositionX and ScrollPositionY current and re-anchors open dropdowns on every
        /// scroll. The previous position is copied into the _last values first: on Android for
        /// every event, elsewhere only when the new position is (0, 0), so a jump back to the
        /// origin still leaves the position held before it. OnSizeAllocated relies on those saved
        /// values when it calls ScrollToLastScrollPosition.
        /// </summary>
        private void ConstructionScroll_Scrolled(object sender, ScrolledEventArgs e)
        {
            if(Device.RuntimePlatform == "Android"
                || (e.ScrollY == 0 && e.ScrollX == 0))
            {
                _lastScrollX = ScrollPositionX;
                _lastScrollY = ScrollPositionY;
            }
            ScrollPositionX = e.ScrollX;
            ScrollPositionY = e.ScrollY;
            UpdateComboboxPosition();

            // iOS only, while the customer evaluation editor has focus: the view is pulled back so
            // the scroll stays near the editor's grid, keeping the horizontal position saved in
            // _lastScrollX. Both checks may fire on the same event. Example: grid Y is 1200 and
            // ScrollY is 1300; the first check (1300 > 1255) queues a scroll to 1255, and if the
            // flag is set the second (1300 > 1200) queues a scroll to 1200 and clears the flag. At
            // ScrollY 1230 with the flag set, only the second scroll is queued.
            if (Device.RuntimePlatform == "iOS" && editorCustomerEvaluation.IsFocused)
            {
                var offset = 55;

                if (ScrollPositionY > grdCustomerEvaluation.Y + offset && editorCustomerEvaluation.IsFocused)
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    { await ConstructionScroll.ScrollToAsync(_lastScrollX, grdCustomerEvaluation.Y + offset, false); });
                }
                if (bEdtCusEvaFocused && ScrollPositionY > grdCustomerEvaluation.Y)
                {
                    // The flag is cleared inside the queued call, after the scroll completes, so
                    // only one correction per focus or first entry is made by this branch.
                    Device.BeginInvokeOnMainThread(async () =>
                    { await ConstructionScroll.ScrollToAsync(_lastScrollX, grdCustomerEvaluation.Y, false); bEdtCusEvaFocused = false; });
                }
            }

        }

        /// <summary>
        /// Runs on every layout pass. It stores the height that UpdateComboboxPosition hands to
        /// each dropdown and invalidates the cached paint bounds. On iOS the saved scroll position
        /// is restored first, and dropdowns are re-anchored only when the saved Y is 0. On Android
        /// dropdowns are re-anchored first and the saved position is restored only when none is
        /// open, because re-anchoring scrolls to the dropdown's own area. Other platforms do
        /// neither.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            screenHeight = height;
            PaintOffsetX1 = -1;
            PaintOffsetX2 = -1;

            if(Device.RuntimePlatform == "iOS")
            {
                ScrollToLastScrollPosition();
                if(_lastScrollY== 0)
                {
                    UpdateComboboxPosition();
                }
            }
            else if (Device.RuntimePlatform == "Android")
            {
                if (!UpdateComboboxPosition())
                {
                    ScrollToLastScrollPosition();
                }
            }
        }

        /// <summary>
        /// Walks every dropdown in turn; for each one whose options are non-empty and whose checked
        /// flag is set, it queues a main-thread call that scrolls its select area into view, bottom
        /// aligned and without animation, and then repositions the dropdown from the screen height
        /// and current scroll position. The result is true when at least one such call was queued;
        /// the calls themselves run later, so true does not mean the positioning has finished.
        /// Several dropdowns flagged at once each queue their own scroll, and the last queued
        /// scroll decides where the view ends up.
        /// </summary>
        bool UpdateComboboxPosition()
        {
            bool isOpend = false;

            if (DataReportCountry != null && DataReportCountry.Count > 0 && cbxReportCountryChecked)
            {
                isOpend = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await ConstructionScroll.ScrollToAsync(ReportCountrySelectArea, ScrollToPosition.End, false);
                    ReportCountryComboboxView.UpdatePosition(ReportCountrySelectArea, screenHeight, ScrollPositionX, ScrollPositionY);
                });
            }

            if (DataMaterialType != null && DataMaterialType.Count > 0 && cbxMaterialTypeChecked)
            {
                isOpend = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await ConstructionScroll.ScrollToAsync(MaterialTypeSelectArea, ScrollToPosition.End, false);
                    MaterialTypeComboboxView.UpdatePosition(MaterialTypeSelectArea, screenHeight, ScrollPositionX, ScrollPositionY);
                });
            }

            if (DataWorkType != null && DataWorkType.Count > 0 && cbxWorkTypeChecked)
            {
                isOpend = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await ConstructionScroll.ScrollToAsync(WorkTypeSelectArea, ScrollToPosition.End, false);
                    WorkTypeComboboxView.UpdatePosition(WorkTypeSelectArea, screenHeight, ScrollPositionX, ScrollPositionY);
                });
            }

            // Reading DataTampaAutoFunction and the other lazily built lists below creates them
            // with their fixed options, so these Count checks pass whenever the matching flag is
            // set.
            if (DataTampaAutoFunction != null && DataTampaAutoFunction.Count > 0 && cbxTampaAutoFunctionChecked)
            {
                isOpend = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await ConstructionScroll.ScrollToAsync(TampaAutoFunctionSelectArea, ScrollToPosition.End, false);
                    TampaAutoFunctionComboboxView.UpdatePosition(TampaAutoFunctionSelectArea, screenHeight, ScrollPositionX, ScrollPositionY);
                });
            }

            if (DataScrewHeight != null && DataScrewHeight.Count > 0 && cbxScrewHeightChecked)
            {
                isOpend = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await ConstructionScroll.ScrollToAsync(ScrewHeightSelectArea, ScrollToPosition.End, false);
                    ScrewHeightComboboxView.UpdatePosition(ScrewHeightSelectArea, screenHeight, ScrollPositionX, ScrollPositionY);
                });
            }

            if (DataScrewFlowControlUse != null && DataScrewFlowControlUse.Count > 0 && cbxScrewFlowControlUseChecked)
            {
                isOpend = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await ConstructionScroll.ScrollToAsync(ScrewFlowControlUseSelectArea, ScrollToPosition.End, false);
                    ScrewFlowControlUseComboboxView.UpdatePosition(ScrewFlowControlUseSelectArea, screenHeight, ScrollPositionX, ScrollPositionY);
                });
            }

            if (DataAgcUse != null && DataAgcUse.Count > 0 && cbxAgcUseChecked)
            {
                isOpend = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await ConstructionScroll.ScrollToAsync(AgcUseSelectArea, ScrollToPosition.End, false);
                    AgcUseComboboxView.UpdatePosition(AgcUseSelectArea, screenHeight, ScrollPositionX, ScrollPositionY);
                });
            }

            if (DataAgcType != null && DataAgcType.Count > 0 && cbxAgcTypeChecked)
            {
                isOpend = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await ConstructionScroll.ScrollToAsync(AgcTypeSelectArea, ScrollToPosition.End, false);
                    AgcTypeComboboxView.UpdatePosition(AgcTypeSelectArea, screenHeight, ScrollPositionX, ScrollPositionY);
                });
            }

            // This branch tests the dropdown view field instead of the option list, so it does
            // nothing until ExtensionScrewComboboxView has been read at least once.
            if (_ExtensionScrewComboboxView != null && DataExtensionScrew.Count > 0 && cbxExtensionScrewChecked)
            {
                isOpend = true;
                Device.BeginInvokeOnMainThread(async () => {
                    await ConstructionScroll.ScrollToAsync(ExtensionScrewSelectArea, ScrollToPosition.End, false);
                    ExtensionScrewComboboxView.UpdatePosition(ExtensionScrewSelectArea, screenHeight, ScrollPositionX, ScrollPositionY);
                });
            }

            return isOpend;
        }

        /// <summary>
        /// Queues the scroll on the main thread and returns at once, before the scroll happens; the
        /// element ends up bottom-aligned in the visible area without animation.
        /// </summary>
        public void ScrollToElement(Element root)
        {
            Device.BeginInvokeOnMainThread(async () => {
                await ConstructionScroll.ScrollToAsync(root, ScrollToPosition.End, false);
            });
        }

        /// <summary>
        /// Picks the container that holds the content of the current tab; any tab value other than
        /// the first three falls through to grdRear.
        /// </summary>
        private double GetCurrentTabviewContentHeight()
        {
            switch (CurrentTabIndex)
            {
                case Tabs.tab1: return grdContent.Height;
                case Tabs.tab2: return paintTabView.Height;
                case Tabs.tab3: return imageTabView.Height;
                default: return grdRear.Height;
            }
        }
        #region Refactoring

        /// <summary>
        /// Raises a change notification on every set, even when the value is unchanged.
        /// </summary>
        public bool IsManualThicknessScaleUnitOthersChecked
        {
            get { return _IsManualThicknessScaleUnitOthersChecked; }
            set { _IsManualThicknessScaleUnitOthersChecked = value; OnPropertyChanged(); }
        }

        #endregion

        /// <summary>
        /// Built on first read and reused afterwards. Single-select: FirstOrDefault picks the one
        /// chosen item, or null when the selection list is empty, and hands it to
        /// TampaAutoFunctionSelected, which writes the InfoId into ConstructionDetail. The modal is
        /// then closed with a fade, and the callback clears the checked flag so
        /// UpdateComboboxPosition stops re-anchoring this dropdown.
        /// </summary>
        public ModelComboboxSearchBox TampaAutoFunctionComboboxView
        {
            get
            {
                if (_TampaAutoFunctionComboboxView == null)
                {
                    _TampaAutoFunctionComboboxView = new ModelComboboxSearchBox();
                    _TampaAutoFunctionComboboxView.EnableMultipleSelect = false;

                    _TampaAutoFunctionComboboxView.ModelOptions = DataTampaAutoFunction;
                    _TampaAutoFunctionComboboxView.modelSelectedEvent += (sender, itemSelected) =>
                    {
                        TampaAutoFunctionSelected = (ComboboxModel)itemSelected.FirstOrDefault();

                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            cbxTampaAutoFunctionChecked = false;
                        });
                    };
                }

                return _TampaAutoFunctionComboboxView;
            }
        }

        /// <summary>
        /// ﾀﾝﾊﾟｵｰﾄ機能
        /// </summary>
        public ComboboxModel TampaAutoFunctionSelected
        {
            // The getter never returns null: an empty ComboboxModel is stored and returned
            // instead, so bindings can read its members safely. Setting null still writes null
            // into ConstructionDetail; a later get stores a fresh empty model while
            // ConstructionDetail stays null.
            get { if (_TampaAutoFunctionSelected == null) _TampaAutoFunctionSelected = new ComboboxModel(); return _TampaAutoFunctionSelected; }
            set
            {
                _TampaAutoFunctionSelected = value;
                ConstructionDetail.TampaAutoFunction = _TampaAutoFunctionSelected == null ? null : _TampaAutoFunctionSelected.InfoId;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Options are built once on first read. The first entry has an empty name and InfoId "-1"
        /// and acts as the blank choice; "0" and "1" are the not-using and using entries, and the
        /// chosen InfoId string is what ends up in ConstructionDetail.
        /// </summary>
        public ObservableCollection<object> DataTampaAutoFunction
        {
            get
            {
                if (_DataTampaAutoFunction == null)
                {
                    _DataTampaAutoFunction = new ObservableCollection<object>();
                    _DataTampaAutoFunction.Add(new ComboboxModel { InfoName = "" , InfoId="-1"});
                    _DataTampaAutoFunction.Add(new ComboboxModel { InfoName = AppResources.Construction_NotUsing, InfoId = "0" });
                    _DataTampaAutoFunction.Add(new ComboboxModel { InfoName = AppResources.Construction_Using, InfoId = "1" });
                }
                return _DataTampaAutoFunction;
            }
        }
        /// <summary>
        /// Set while this dropdown is open; UpdateComboboxPosition re-anchors it only while the
        /// flag is true, and the selection handler clears it once the modal closes.
        /// </summary>
        public bool cbxTampaAutoFunctionChecked
        {
            get { return _cbxTampaAutoFunctionChecked; }
            set { _cbxTampaAutoFunctionChecked = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Same lazy single-select pattern as the Tampa dropdown: the chosen item goes through
        /// ScrewHeightSelected into ConstructionDetail, then the modal closes and the checked flag
        /// is cleared.
        /// </summary>
        public ModelComboboxSearchBox ScrewHeightComboboxView
        {
            get
            {
                if (_ScrewHeightComboboxView == null)
                {
                    _ScrewHeightComboboxView = new ModelComboboxSearchBox();
                    _ScrewHeightComboboxView.EnableMultipleSelect = false;

                    _ScrewHeightComboboxView.ModelOptions = DataScrewHeight;
                    _ScrewHeightComboboxView.modelSelectedEvent += (sender, itemSelected) =>
                    {
                        ScrewHeightSelected = (ComboboxModel)itemSelected.FirstOrDefault();

                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            cbxScrewHeightChecked = false;
                        });
                    };
                }

                return _ScrewHeightComboboxView;
            }
        }
        /// <summary>
        /// スクリュー高さ
        /// </summary>
        public ComboboxModel ScrewHeightSelected
        {
            // Never returns null to bindings; a null value set here writes null into
            // ConstructionDetail.ScrewHeight.
            get { if (_ScrewHeightSelected == null) _ScrewHeightSelected = new ComboboxModel(); return _ScrewHeightSelected; }
            set
            {
                _ScrewHeightSelected = value;
                ConstructionDetail.ScrewHeight = _ScrewHeightSelected == null ? null : _ScrewHeightSelected.InfoId;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Blank entry "-1" first, then top, middle and bottom as "0", "1" and "2"; the InfoId, not
        /// the display text, is what gets stored.
        /// </summary>
        public ObservableCollection<object> DataScrewHeight
        {
            get
            {
                if (_DataScrewHeight == null)
                {
                    _DataScrewHeight = new ObservableCollection<object>();
                    _DataScrewHeight.Add(new ComboboxModel { InfoName = "", InfoId = "-1" });
                    _DataScrewHeight.Add(new ComboboxModel { InfoName = AppResources.Construction_ScrewHeight_Top, InfoId = "0" });
                    _DataScrewHeight.Add(new ComboboxModel { InfoName = AppResources.Construction_ScrewHeight_Middle, InfoId = "1" });
                    _DataScrewHeight.Add(new ComboboxModel { InfoName = AppResources.Construction_ScrewHeight_Bottom, InfoId = "2" });
                }
                return _DataScrewHeight;
            }
        }
        public bool cbxScrewHeightChecked
        {
            get { return _cbxScrewHeightChecked; }
            set { _cbxScrewHeightChecked = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Same lazy single-select pattern; the chosen item is copied into
        /// ConstructionDetail.ScrewFlowControlUse through ScrewFlowControlUseSelected.
        /// </summary>
        public ModelComboboxSearchBox ScrewFlowControlUseComboboxView
        {
            get
            {
                if (_ScrewFlowControlUseComboboxView == null)
                {
                    _ScrewFlowControlUseComboboxView = new ModelComboboxSearchBox();
                    _ScrewFlowControlUseComboboxView.EnableMultipleSelect = false;

                    _ScrewFlowControlUseComboboxView.ModelOptions = DataScrewFlowControlUse;
                    _ScrewFlowControlUseComboboxView.modelSelectedEvent += (sender, itemSelected) =>
                    {
                        ScrewFlowControlUseSelected = (ComboboxModel)itemSelected.FirstOrDefault();

                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            cbxScrewFlowControlUseChecked = false;
                        });
                    };
                }

                return _ScrewFlowControlUseComboboxView;
            }
        }

        /// <summary>
        /// ｽｸﾘｭｰ流量調整ﾓｰﾄﾞ
        /// </summary>
        public ComboboxModel ScrewFlowControlUseSelected
        {
            // Returns an empty ComboboxModel rather than null; setting null stores null in
            // ConstructionDetail.
            get { if (_ScrewFlowControlUseSelected == null) _ScrewFlowControlUseSelected = new ComboboxModel(); return _ScrewFlowControlUseSelected; }
            set
            {
                _ScrewFlowControlUseSelected = value;
                ConstructionDetail.ScrewFlowControlUse = _ScrewFlowControlUseSelected == null ? null : _ScrewFlowControlUseSelected.InfoId;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Unlike the lists with a blank entry, only two options exist here, non-use "0" and use
        /// "1", so no blank choice can be picked.
        /// </summary>
        public ObservableCollection<object> DataScrewFlowControlUse
        {
            get
            {
                if (_DataScrewFlowControlUse == null)
                {
                    _DataScrewFlowControlUse = new ObservableCollection<object>();
                    _DataScrewFlowControlUse.Add(new ComboboxModel { InfoName = AppResources.Construction_Nonuse, InfoId = "0" });
                    _DataScrewFlowControlUse.Add(new ComboboxModel { InfoName = AppResources.Construction_Use, InfoId = "1" });
                }
                return _DataScrewFlowControlUse;
            }
        }
        public bool cbxScrewFlowControlUseChecked
        {
            get { return _cbxScrewFlowControlUseChecked; }
            set { _cbxScrewFlowControlUseChecked = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Same lazy single-select pattern; the selection runs through AgcUseSelected, which also
        /// drives IsAgcNonused.
        /// </summary>
        public ModelComboboxSearchBox AgcUseComboboxView
        {
            get
            {
                if (_AgcUseComboboxView == null)
                {
                    _AgcUseComboboxView = new ModelComboboxSearchBox();
                    _AgcUseComboboxView.EnableMultipleSelect = false;

                    _AgcUseComboboxView.ModelOptions = DataAgcUse;
                    _AgcUseComboboxView.modelSelectedEvent += (sender, itemSelected) =>
                    {
                        AgcUseSelected = (ComboboxModel)itemSelected.FirstOrDefault();

                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            cbxAgcUseChecked = false;
                        });
                    };
                }

                return _AgcUseComboboxView;
            }
        }

        /// <summary>
        /// AGC 使用無
        /// </summary>
        public ComboboxModel AgcUseSelected
        {
            // Besides copying InfoId into ConstructionDetail.AgcUse, the setter derives
            // IsAgcNonused: true only for InfoId "0" (non-use), false for "1" and for null.
            // Example: choosing the non-use entry stores "0" and sets IsAgcNonused to true, so
            // anything bound to it sees the change.
            get { if (_AgcUseSelected == null) _AgcUseSelected = new ComboboxModel(); return _AgcUseSelected; }
            set
            {
                _AgcUseSelected = value;
                if (_AgcUseSelected == null)
                {
                    ConstructionDetail.AgcUse = null;
                    IsAgcNonused = false;
                }
                else
                {
                    ConstructionDetail.AgcUse = _AgcUseSelected.InfoId;
                    //  NonUse = 0, Use = 1
                    if (_AgcUseSelected.InfoId.Equals("0"))
                    {
                        IsAgcNonused = true;
                    }
                    else
                    {
                        IsAgcNonused = false;
                    }
                }
                OnPropertyChanged();
                OnPropertyChanged(nameof(IsAgcNonused));
            }
        }
        /// <summary>
        /// Two options with no blank entry, non-use "0" and use "1"; the "0" value is the one
        /// AgcUseSelected tests to set IsAgcNonused.
        /// </summary>
        public ObservableCollection<object> DataAgcUse
        {
            get
            {
                if (_DataAgcUse == null)
                {
                    _DataAgcUse = new ObservableCollection<object>();
                    _DataAgcUse.Add(new ComboboxModel { InfoName = AppResources.Construction_Nonuse, InfoId = "0" });
                    _DataAgcUse.Add(new ComboboxModel { InfoName = AppResources.Construction_Use, InfoId = "1" });
                }
                return _DataAgcUse;
            }
        }
        public bool cbxAgcUseChecked
        {
            get { return _cbxAgcUseChecked; }
            set { _cbxAgcUseChecked = value; OnPropertyChanged(); }
        }
        /// <summary>
        /// Same lazy single-select pattern; the chosen item is copied into
        /// ConstructionDetail.AgcType through AgcTypeSelected.
        /// </summary>
        public ModelComboboxSearchBox AgcTypeComboboxView
        {
            get
            {
                if (_AgcTypeComboboxView == null)
                {
                    _AgcTypeComboboxView = new ModelComboboxSearchBox();
                    _AgcTypeComboboxView.EnableMultipleSelect = false;

                    _AgcTypeComboboxView.ModelOptions = DataAgcType;
                    _AgcTypeComboboxView.modelSelectedEvent += (sender, itemSelected) =>
                    {
                        AgcTypeSelected = (ComboboxModel)itemSelected.FirstOrDefault();

                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            cbxAgcTypeChecked = false;
                        });
                    };
                }

                return _AgcTypeComboboxView;
            }
        }

        /// <summary>
        /// AGC 種別
        /// </summary>
        public ComboboxModel AgcTypeSelected
        {
            // Returns an empty ComboboxModel rather than null; setting null stores null in
            // ConstructionDetail.AgcType.
            get { if (_AgcTypeSelected == null) _AgcTypeSelected = new ComboboxModel(); return _AgcTypeSelected; }
            set
            {
                _AgcTypeSelected = value;
                ConstructionDetail.AgcType = _AgcTypeSelected == null ? null : _AgcTypeSelected.InfoId;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Blank entry "-1" first, then three type options with InfoId "0", "1" and "2".
        /// </summary>
        public ObservableCollection<object> DataAgcType
        {
            get
            {
                if (_DataAgcType == null)
                {
                    _DataAgcType = new ObservableCollection<object>();
                    _DataAgcType.Add(new ComboboxModel { InfoName = "", InfoId = "-1" });
                    _DataAgcType.Add(new ComboboxModel { InfoName = AppResources.Construction_AgcType_Skiing, InfoId = "0" });
                    _DataAgcType.Add(new ComboboxModel { InfoName = AppResources.Construction_AgcType_Ultrasound, InfoId = "1" });
                    _DataAgcType.Add(new ComboboxModel { InfoName = AppResources.Construction_AgcType_Contact, InfoId = "2" });
                }
                return _DataAgcType;
            }
        }
        public bool cbxAgcTypeChecked
        {
            get { return _cbxAgcTypeChecked; }
            set { _cbxAgcTypeChecked = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Set only through AgcUseSelected in this code; raises its own notification on each set.
        /// </summary>
        public bool IsAgcNonused
        {
            get { return _IsAgcNonused; }
            set { _IsAgcNonused = value; OnPropertyChanged(); }
        }
        
        /// <summary>
        /// Unlike the other dropdowns this one allows multiple selection. Each selection event
        /// rebuilds ConstructionDetail.ExtensionScrew as the display names of all selected items
        /// joined by commas, in the order the event delivers them. Example: both entries chosen
        /// gives "500,185"; nothing chosen gives an empty string. The handler neither closes the
        /// modal nor clears cbxExtensionScrewChecked.
        /// </summary>
        public ModelComboboxSearchBox ExtensionScrewComboboxView
        {
            get
            {
                if (_ExtensionScrewComboboxView == null)
                {
                    _ExtensionScrewComboboxView = new ModelComboboxSearchBox();
                    _ExtensionScrewComboboxView.EnableMultipleSelect = true;
                    _ExtensionScrewComboboxView.MaxlenghtSelected = 500;
                    
                    _ExtensionScrewComboboxView.ModelOptions = DataExtensionScrew;
                    _ExtensionScrewComboboxView.modelSelectedEvent += (sender, itemSelected) =>
                    {
                        List<ComboboxModel> temp = new List<ComboboxModel>();
                        foreach (ComboboxModel model in itemSelected)
                        {
                            temp.Add(model);
                        }
                        
                        ConstructionDetail.ExtensionScrew = string.Join(",", temp.Select(o => o.InfoName).ToList());
                           
                    };
                  
                 }

                return _ExtensionScrewComboboxView;
            }
        }

        /// <summary>
        /// 延長ｽｸﾘｭｰ
        /// </summary>
        public ObservableCollection<object> DataExtensionScrew
        {
            // Two checkbox entries whose names are the values joined into ConstructionDetail, both
            // starting unselected.
            get
            {
                if (_DataExtensionScrew == null)
                {
                    _DataExtensionScrew = new ObservableCollection<object>();
                    _DataExtensionScrew.Add(new ComboboxModel { haveCheckBox = true, InfoName = "500" , InfoId = "0", IsSelected = false });
                    _DataExtensionScrew.Add(new ComboboxModel { haveCheckBox = true, InfoName = "185", InfoId = "1", IsSelected = false });
                    
                }
                return _DataExtensionScrew;
            }
            // Replacing the collection raises a change notification; the dropdown view, if already
            // created, keeps the ModelOptions value it was given when it was built.
            set
            {
                _DataExtensionScrew = value;
                OnPropertyChanged(nameof(DataExtensionScrew));
            }
        }
        /// <summary>
        /// Read by UpdateComboboxPosition; nothing in this code clears it after a selection.
        /// </summary>
        public bool cbxExtensionScrewChecked
        {
            get { return _cbxExtensionScrewChecked; }
            set { _cbxExtensionScrewChecked = value; OnPropertyChanged(); }
        }

        // トラブル判別ボタンが表示されるか
        public String A3TroubleShootLabelHeight
        {
            // Held as a string because it is handed to bindings as text; IsVisibleA3TroubleShoot
            // keeps it at "30" or "0".
            get { return _A3TroubleShootLabelHeight; }
            set { _A3TroubleShootLabelHeight = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Showing the troubleshooting entry also sets its label height to "30" and hiding it sets
        /// "0", so the label takes no space when hidden. Both properties are announced so bindings
        /// on either one update.
        /// </summary>
        public bool IsVisibleA3TroubleShoot {
            get { return _IsVisibleA3TroubleShoot; }
            set {
                _IsVisibleA3TroubleShoot = value;

                //  Set the display status of the troubleshooting button
                if (_IsVisibleA3TroubleShoot)
                {
                    A3TroubleShootLabelHeight = "30";
                }
                else
                {
                    A3TroubleShootLabelHeight = "0";
                }

                OnPropertyChanged();
                OnPropertyChanged(nameof(A3TroubleShootLabelHeight));
            }
        }    

        //  【{施工とは？/}適用範囲やオプション{ /施工とは？}】の表示・非表示
        public bool IsVisibleCustomerEvaluationExplanation
        {
            // Starts as true from its field initializer and raises a change notification on each
            // set.
            get { return _IsVisibleCustomerEvaluationExplanation; }
            set { _IsVisibleCustomerEvaluationExplanation = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Initialized from the resource text before the constructor body runs, so it is ready when
        /// the constructor hands it to the top bar.
        /// </summary>
        string screenTitle = AppResources.Construction_Input_ScreenTitle;

        int iDecimalCursorPosition = -1;

    }
}
