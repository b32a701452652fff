/*
 * Shows a dropdown of RComboboxModel items as a modal placed above or below an anchor element,
 * with nested items whose ids are semicolon-separated paths. Show reuses one static instance and
 * calls ShowModal, which copies the input into inputData, marks preselected ids, fills dataSource
 * with visible items, and then calls ShowCombobox on the main thread to size and open the modal.
 * Taps reach Handle_Clicked, which toggles expansion or selection through UpdateDatasource and
 * reports ids through Callback. ShowCombobox stores the anchor, scroll offsets and direction so
 * the UpdateHeight methods can re-lay out the open list when a parent expands or collapses.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using System.Collections.ObjectModel;
using Zenvilix.Libs;
using Xamarin.Forms.Xaml;
using CyvoBex.Commons;
using System.Runtime.CompilerServices;
using CyvoBex.Models;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RComboboxList : UCBase
    {
        /// <summary>
        /// Set by ShowModal. It runs when the modal closes through the close callback in
        /// ShowCombobox, and Close also passes it to CloseModal.
        /// </summary>
        private System.Action closeAction;
        #region UIProperty

        /// <summary>
        /// ShowModal sets this to 30 per level-1 item, so four top-level items give 120.
        /// </summary>
        private int _ScreenHeight = 400;
        public int ScreenHeight
        {
            get => _ScreenHeight;
            set
            {
                _ScreenHeight = value;
                OnPropertyChanged("ScreenHeight");
            }
        }

        private ObservableCollection<RComboboxModel> _dataSource;

        /// <summary>
        /// The getter never returns null: after null is assigned, the next read creates an empty
        /// collection.
        /// </summary>
        public ObservableCollection<RComboboxModel> dataSource
        {
            get
            {
                if (_dataSource == null)
                {
                    _dataSource = new ObservableCollection<RComboboxModel>();
                };
                return _dataSource;
            }
            set
            {
                _dataSource = value;
                OnPropertyChanged("dataSource");
            }
        }

        private List<RComboboxModel> _inputData;
        /// <summary>
        /// Holds every item, hidden or shown; dataSource is rebuilt from it as the subset whose
        /// isShow is true.
        /// </summary>
        public List<RComboboxModel> inputData
        {
            get => _inputData;
            set
            {
                _inputData = value;
            }
        }


        public enum SelectOptions
        {
            SingleSelector,
            MultiSelector
        }

        /// <summary>
        /// In single-select mode result is one id string; in multi-select mode it is a
        /// List&lt;string&gt; of every selected id.
        /// </summary>
        public delegate void SelectorCallback(object sender, object result);
        public delegate void OndataSourceelected(object sender, List<object> itemSelected);


        SelectorCallback Callback;
        public SelectOptions selectorType { get; set; }

        #endregion
        /// <summary>
        /// Created on the first Show call and reused afterwards, so all callers share its state.
        /// </summary>
        public static RComboboxList cbx;
        /// <summary>
        /// Static, so it blocks ShowModal on any instance; it is set on open and cleared only in
        /// the finished callback passed to MainPage.ShowModal.
        /// </summary>
        private static bool IsOpening;


        Xamarin.Forms.VisualElement elementRoot;
        /// <summary>
        /// Stored by ShowCombobox so the UpdateHeight methods can repeat its placement later.
        /// </summary>
        double scrollPositionX, scrollPositionY;
        bool isUpward, isShowing;

        public RComboboxList()
        {
            // The control is its own binding context, so the XAML binds directly to ScreenHeight
            // and dataSource.
            this.BindingContext = this;
            this.InitializeComponent();
        }

        public event Action LoadMoreEvent;

        void LvData_LoadMoreEvent()
        {
            LoadMoreEvent?.Invoke();
        }

        /// <summary>
        /// Walks a path one segment at a time: for "a;b;c" it finds the item with id "a" in data,
        /// recurses into its childList with "b;c", and so on. A missing segment before the last
        /// returns null, while the last segment uses First, which throws when nothing matches. data
        /// must be a List&lt;RComboboxModel&gt;.
        /// </summary>
        RComboboxModel findSelectedDataById(object data, string id)
        {
            if (data == null || string.IsNullOrEmpty(id))
            {
                return null;
            }

            var ids = id.Split(';').ToList();
            var keyForcheck = ids.First();
            if (ids.Count > 1)
            {
                var found = (data as List<RComboboxModel>).FirstOrDefault(o => o.id.Equals(keyForcheck));
                if (found == null)
                {
                    return null;
                }

                ids.RemoveAt(0);
                return findSelectedDataById(found.childList, string.Join(";", ids));
            }
            else
            {
                return (data as List<RComboboxModel>).First(o => o.id.Equals(keyForcheck));
            }
        }

        /// <summary>
        /// With no item, it only rebuilds dataSource. With an item, it reads the item's expanded
        /// state before toggling it: an expanded parent hides all descendants, a collapsed one
        /// shows only its direct children.
        /// </summary>
        void UpdateDatasource(RComboboxModel selectedItem = null)
        {
            if (selectedItem == null)
            {
                dataSource = new ObservableCollection<RComboboxModel>(inputData.Where(o => o.isShow).ToList());
                return;
            }

            var currentLevel = selectedItem.itemLevel;
            var hideChild = selectedItem.isParentSelected;

            foreach (var item in inputData)
            {
                // Appending ";" and comparing ordinally keeps id "1" from matching "10;2"; only
                // ids under "1;" are treated as descendants.
                if (item.id.StartsWith(selectedItem.id + ";", StringComparison.Ordinal))
                {
                    if (hideChild && item.itemLevel > currentLevel)
                    {
                        item.isShow = false;

                        // Collapsing nested parents as well means that re-expanding the outer
                        // parent shows only its direct children and not older grandchildren.
                        if (item.isParent && item.isParentSelected)
                        {
                            item.isParentSelected = false;
                        }
                    }

                    // Only level+1 is shown. Expanding "1" at level 1 shows "1;2" at level 2,
                    // while "1;2;5" at level 3 stays hidden.
                    if (!hideChild && item.itemLevel == currentLevel + 1)
                    {
                        item.isShow = true;
                    }
                }
            }

            // The toggle comes after the descendant pass, because hideChild was read from the
            // state before the tap.
            if (selectedItem.isParent)
            {
                selectedItem.isParentSelected = !selectedItem.isParentSelected;
            }
            else
            {
                selectedItem.isDataSelected = !selectedItem.isDataSelected;
            }

            dataSource = new ObservableCollection<RComboboxModel>(inputData.Where(o => o.isShow).ToList());
        }

        /// <summary>
        /// The tapped grid's Tag holds the item id, and First throws if that id is not in
        /// inputData. UpdateDatasource runs first, so every check below sees the toggled flags.
        /// </summary>
        void Handle_Clicked(object sender, EventArgs e)
        {
            var grid = sender as Zenvilix.Libs.Controllers.RGridLayout;

            var selectedID = grid.Tag.ToString();
            var selectedItem = inputData.First(o => o.id.Equals(selectedID));
            UpdateDatasource(selectedItem);

            // A leaf has just been selected. Single mode reports its id and closes the modal;
            // multi mode reports the full list of selected ids.
            if (selectedItem.isDataSelected)
            {
                if (selectorType == SelectOptions.SingleSelector)
                {
                    Callback?.Invoke(sender, selectedItem.id);
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                    isShowing = false;
                }
                else
                {
                    var result = inputData.Where(o => o.isDataSelected).Select(o => o.id).ToList();
                    Callback?.Invoke(sender, result);
                }
            }
            else if (!selectedItem.isParent)
            {
                if (selectorType == SelectOptions.SingleSelector)//Neu la loai 1 lua chon
                {
                    selectedItem.isDataSelected = true;
                }
                else
                {
                    var result = inputData.Where(o => o.isDataSelected).Select(o => o.id).ToList();
                    Callback?.Invoke(sender, result);
                }
            }
            else
            {
                // A parent was expanded or collapsed, so the row count changed; the bounds are
                // recomputed on the side the list first opened.
                if (isUpward)
                {
                    UpdateHeightUpCombobox();
                }
                else
                {
                    UpdateHeightDownCombobox();
                }
            }
        }
        /// <summary>
        /// Returns without doing anything while another open is pending or when data is null. data
        /// must be a List&lt;RComboboxModel&gt;, or the foreach below has nothing valid to
        /// enumerate.
        /// </summary>
        public void ShowModal(Xamarin.Forms.VisualElement elementRoot,
                           double HeightScreen,
                           double ScrollPositionX,
                           double ScrollPositionY,
                           System.Action _closeAction = null,
                           SelectOptions selectType = SelectOptions.SingleSelector,
                           SelectorCallback _Callback = null,
                           object data = null,
                           object selectedData = null,
                           bool? showUp = null,
                           double? maxHeight = null,
                           System.Action finishedAction = null)
        {
            if (IsOpening)
            {
                return;
            }

            if (data == null)
            {
                return;
            }

            IsOpening = true;

            this.Callback = _Callback;
            closeAction = _closeAction;

            this.selectorType = selectType;

            List<string> selectedDatas;

            // selectedData may be a List<string> or a single string id; any other value means
            // nothing is preselected.
            if (selectedData is List<string>)
            {
                selectedDatas = selectedData as List<string>;
            }
            else if (selectedData is string)
            {
                selectedDatas = new List<string>();
                selectedDatas.Add(selectedData.ToString());
            }
            else
            {
                selectedDatas = null;
            }

            this.inputData = new List<RComboboxModel>();
            foreach (RComboboxModel item in data as List<RComboboxModel>)
            {
                // isDataSelected is written on the caller's own item before Clone is called.
                item.isDataSelected = selectedDatas != null && selectedDatas.Contains(item.id);
                this.inputData.Add(item.Clone());
            }



            // For example, five level-1 items give a ScreenHeight of 150, whatever the number of
            // deeper items.
            this.ScreenHeight = (this.inputData.Where(o => o.itemLevel == 1).Count()) * 30;


            UpdateDatasource();

            // IsOpening stays true until the modal reports that it has finished showing.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.ShowCombobox(elementRoot, HeightScreen, ScrollPositionX, ScrollPositionY, showUp, maxHeight, finishedAction);
            });
        }

        public static void Show(Xamarin.Forms.VisualElement elementRoot,
                             double HeightScreen,
                             double ScrollPositionX,
                             double ScrollPositionY,
                             System.Action closeAction = null,
                             SelectOptions selectType = SelectOptions.SingleSelector,
                             SelectorCallback Callback = null,
                             object data = null,
                             object selectedData = null,
                             bool? showUp = null,
                             double? maxHeight = null,
                             System.Action finishedAction = null)
        {
            // Lazy creation: the first call builds the shared instance, and every later call
            // reuses it.
            if (cbx == null)
            {
                cbx = new RComboboxList();
            }

            cbx.ShowModal(elementRoot, HeightScreen, ScrollPositionX, ScrollPositionY, closeAction, selectType, Callback, data, selectedData, showUp, null, finishedAction);
        }
        /// <summary>
        /// CloseModal runs only if the open has finished, but isShowing is reset either way.
        /// </summary>
        public void Close()
        {
            if (isShowing)
            {
                MainPage.Shared.CloseModal(MainPage.AnimationType.None, closeAction);
            }
            isShowing = false;
        }
        public void ShowCombobox(Xamarin.Forms.VisualElement ElementRoot,
                                 double HeightScreen,
                                 double ScrollPositionX,
                                 double ScrollPositionY,
                                 bool? showUp,
                                 double? maxHeight = null,
                                 System.Action finishedAction = null)
        {
            IsClippedToBounds = false;
            IsClippedToBounds = true;

            isShowing = false;
            elementRoot = ElementRoot;
            scrollPositionX = ScrollPositionX;
            scrollPositionY = ScrollPositionY;
            var screenPoint = UIUtils.GetScreenCoordinates(ElementRoot);

            double tl_X = screenPoint.X - ScrollPositionX;
            double tl_Y = screenPoint.Y - ScrollPositionY;


            // Rows are 36 high and the list is capped at 360, which is ten rows: four rows give
            // 144, fifteen give 360.
            double height = Math.Min(360, dataSource.Count * 36);
            // Opens upward when the anchor's scrolled top lies in the lower half of HeightScreen;
            // a non-null showUp overrides this.
            bool isUpward = screenPoint.Y - ScrollPositionY > (HeightScreen / 2);
            if (showUp != null)
            {
                isUpward = (bool)showUp;
            }
            this.isUpward = isUpward;
            if (isUpward)
            {
                // Upward: the height is limited to the space above the anchor, minus its height
                // and a 2-unit gap. For an anchor at Y 500 with height 40 and no scroll, the limit
                // is 458; the top then moves up by height + 2.
                height = Math.Min(screenPoint.Y - ElementRoot.Bounds.Height - 2 - ScrollPositionY, height);
                tl_Y -= height + 2;
            }
            else
            {
                double HeightDevice = UIUtils.DeviceHeight();

                // Downward: the top sits 2 below the anchor's bottom edge. With device height 800,
                // anchor Y 100 and height 40, CalBot is 142 and the limit is 656, so the 360 cap
                // still applies.
                var CalBot = (screenPoint.Y + ElementRoot.Bounds.Height + 2);
                height = Math.Min((HeightDevice - CalBot - 2) + ScrollPositionY, height);
                tl_Y = (CalBot - ScrollPositionY);
            }
            if (maxHeight != null)
            {
                height = Math.Min(height, (double)maxHeight);
            }
            // The width is the anchor's width plus the horizontal scroll. The first callback runs
            // on close; the second runs once the modal is shown, marking it showing and releasing
            // IsOpening.
            MainPage.Shared.ShowModal(this, new Rectangle(tl_X, tl_Y, ElementRoot.Bounds.Width + ScrollPositionX, height), MainPage.AnimationType.FaceInFaceOut, true,
                   () =>
                   {
                       isShowing = false;
                       closeAction?.Invoke();
                   }
                  , () =>
                  {
                      isShowing = true;
                      IsOpening = false;
                      if (finishedAction != null)
                      {
                          finishedAction();
                      }
                  });
        }
        /// <summary>
        /// Re-lays out the open list below the anchor, using main-grid-relative coordinates and the
        /// same 36-per-row, 360-cap rule. It sets AbsoluteLayout bounds directly instead of
        /// reopening, and leaves the bounds unchanged when the list is empty.
        /// </summary>
        public void UpdateHeightDownCombobox()
        {
            if (dataSource == null || dataSource.Count == 0)
            {
                return;
            }
            var p = UIUtils.GetScreenCoordinates(elementRoot);

            double paretHieght = MainPage.Shared.Bounds.Height;

            var parent = MainPage.Shared.getGridMain;
            var inX = parent.X;
            var inY = parent.Y;

            double _tl_Y = p.Y + elementRoot.Bounds.Height + 2 - inY;

            double CalBot = (paretHieght - _tl_Y - 2) - inY + scrollPositionY;
            double height = Math.Min(360, dataSource.Count * 36);
            double realHeight = Math.Min(CalBot, height);

            var coordinate = new Rectangle(p.X - inX - scrollPositionX, _tl_Y - scrollPositionY, elementRoot.Width + scrollPositionX, realHeight);
            AbsoluteLayout.SetLayoutBounds(this, coordinate);
        }
        /// <summary>
        /// Re-lays out the open list above the anchor and widens it by AddWidth, which defaults to
        /// 0. With origin Y 500, anchor height 40, no scroll, grid at Y 0 and three rows, the
        /// height is 108 and the top is 390.
        /// </summary>
        public void UpdateHeightUpCombobox(int? AddWidth = null)
        {
            if (dataSource == null || dataSource.Count == 0)
            {
                return;
            }

            var parent = MainPage.Shared.getGridMain;
            var origin = UIUtils.GetScreenCoordinates(elementRoot);

            double _tl_x = origin.X - parent.X - scrollPositionX;

            double parentHeight = parent.Bounds.Height;


            double cal = origin.Y - elementRoot.Bounds.Height - scrollPositionY;
            double _tl_y;
            double realheight;
            // When the space above exceeds the grid height, the list is pinned 2 below the grid
            // top and limited to the grid height minus 4.
            if (cal > parentHeight)
            {
                var CalBot = parentHeight - 2 - 2;
                var height = Math.Min(360, dataSource.Count * 36);
                realheight = Math.Min(CalBot, height);
                _tl_y = 2 + parent.Y;
            }
            else
            {
                var CalBot = cal - parent.Y - 2;
                var height = Math.Min(360, dataSource.Count * 36);
                realheight = Math.Min(CalBot, height);
                _tl_y = origin.Y - realheight - scrollPositionY - 2 - parent.Y;
            }


            // A zero or negative height hides the control instead of applying invalid bounds; it
            // becomes visible again on the next positive result.
            if (realheight > 0)
            {
                if (!IsVisible)
                {
                    this.IsVisible = true;
                }
                var coordinate = new Rectangle(_tl_x, _tl_y, elementRoot.Bounds.Width + AddWidth.GetValueOrDefault(), realheight);
                AbsoluteLayout.SetLayoutBounds(this, coordinate);
            }
            else
            {
                if (IsVisible)
                {
                    this.IsVisible = false;
                }
            }
        }

    }
}
