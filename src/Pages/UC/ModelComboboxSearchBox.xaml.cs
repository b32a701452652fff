/*
 * A popup combobox whose list, lsData, shows the ComboboxModel items held in ModelOptions. A tap
 * toggles or sets the IsSelected flags and raises modelSelectedEvent with the selected items. Show
 * works out whether the popup opens above or below an anchor element from where that element sits
 * on screen, and opens it through MainPage.Shared.ShowModal. UpdatePosition uses the same
 * half-screen rule to place the popup again after a scroll, setting its AbsoluteLayout bounds
 * relative to the main grid. Fill ModelOptions before calling Show, because the popup height comes
 * from its item count.
 */
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using CyvoBex.Commons;
using CyvoBex.Models;
using System.Collections.Concurrent;


namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ModelComboboxSearchBox:UCBase
    {

        /// <summary>
        /// Backing field, created lazily by the getter; only the setter passes the collection to
        /// lsData.DataItemsSource.
        /// </summary>
        ObservableCollection<object> _ModelOptions;
        public ObservableCollection<object> ModelOptions {
            get
            {
                if (_ModelOptions == null)
                {
                    _ModelOptions = new ObservableCollection<object>();
                }
                return _ModelOptions;
            }
            set { _ModelOptions = value;
                OnPropertyChanged("ModelOptions");
                lsData.DataItemsSource = _ModelOptions;
            }
        }
        /// <summary>
        /// The list passed to handlers is a new List&lt;object&gt; holding the items whose
        /// IsSelected is true after the tap.
        /// </summary>
        public delegate void OnModelOptionSelected(object sender, List<object> itemSelected);
        public event OnModelOptionSelected modelSelectedEvent;
        ObservableCollection<string> _lstModelSelect;
        public ObservableCollection<string> lstModelSelect
        {
            get
            {
                if (_lstModelSelect == null)
                {
                    _lstModelSelect = new ObservableCollection<string>();
                }
                return _lstModelSelect;
            }
            set
            {
                _lstModelSelect = value;
                OnPropertyChanged("lstModelSelect");
            }
        }


        /// <summary>
        /// When false, a tap selects one item and clears every other item; when true, a tap flips
        /// only the tapped item.
        /// </summary>
        public bool EnableMultipleSelect = false;
        public RListViewX ListViewController
        {
            get
            {
                return lsData;
            }
        }
        /// <summary>
        /// A value of zero or less turns the length check in Handle_Clicked off; -1 is the default.
        /// </summary>
        public int MaxlenghtSelected=-1;

        /// <summary>
        /// Layout constants in device units; at most 10 rows of 36 each, so the popup is never
        /// taller than 360.
        /// </summary>
        double MARGIN_ROOT_ELEMENT = 2.0;
        double MARGIN_BOTTOM = 2.0;
        double MAX_ITEM_COMBOBOX_DISPLAY = 10.0;
        double ITEM_HEIGHT = 36.0;
        double MARGIN_TOP = 2.0;
        public ModelComboboxSearchBox()
        {
            BindingContext = this;
            InitializeComponent();
           // Passes the list's load-more request on to this control's own LoadMoreEvent
           // subscribers.
           lsData.LoadMoreEvent += LvData_LoadMoreEvent;
        }
        public event Action LoadMoreEvent;
        private void LvData_LoadMoreEvent()
        {
            if (LoadMoreEvent != null)
            {
                LoadMoreEvent();
            }
        }
        void Handle_Clicked(object sender, EventArgs e)
        {
            // The tapped row's Tag holds the item InfoId; the id "-1" matches no item.
            string id = (sender as RGridLayout).Tag.ToString();
            List<ComboboxModel> newLst = new List<ComboboxModel>();
            // With no options, no flag changes and no event is raised.
            if (ModelOptions == null||ModelOptions.Count==0)
            {
                return;
            }
            // Every entry must be a ComboboxModel, or the foreach cast throws
            // InvalidCastException.
            foreach (ComboboxModel item in ModelOptions)
            {
                if (!id.Equals("-1") && item.InfoId.Equals(id))
                {
                    if (EnableMultipleSelect)
                    {
                        item.IsSelected = !item.IsSelected;
                    }
                    else
                    {
                        item.IsSelected = true;
                    }
                }
                else if (!EnableMultipleSelect)
                {
                    item.IsSelected = false;
                }
                if (item.IsSelected)
                {
                    newLst.Add(item);
                }
            }
            if(modelSelectedEvent != null)
            {
                if(MaxlenghtSelected>0)
                {
                    // The selected InfoIds are joined with commas before the length is compared.
                    // For example, "12" and "345" give "12,345", length 6, so with a limit of 5 no
                    // event is raised, although the IsSelected flags have already changed.
                    if(String.Join(",",newLst.Select(o=>o.InfoId).ToList()).Length <= MaxlenghtSelected)
                    {
                        modelSelectedEvent(this, new List<object>(newLst));
                    }
                }
                else
                {
                    modelSelectedEvent(this, new List<object>(newLst));
                }

            }
        }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }
        public void Show(VisualElement elementRoot,double HeightScreen,double ScrollPositionX,double ScrollPositionY, Action closeAction,REntry entryFocus =null )
        {
            IsClippedToBounds = false;

            IsClippedToBounds = true;
            Point p = UIUtils.GetScreenCoordinates(elementRoot);
            double left = p.X - ScrollPositionX;
            double top = p.Y - ScrollPositionY;
            double height;
            // For example, 4 options give min(360, 144) = 144, and 20 options give 360.
            double heightExpect=Math.Min(MAX_ITEM_COMBOBOX_DISPLAY * ITEM_HEIGHT, ModelOptions.Count * ITEM_HEIGHT);
            // If the anchor sits in the lower half of the visible screen, the popup opens above
            // it; otherwise it opens below.
            if (p.Y -ScrollPositionY> HeightScreen /2)
            {
                // The room above is the anchor's screen Y minus its height, the top margin and the
                // scroll offset; the height is capped by that room.
                height = (Math.Min(p.Y - elementRoot.Bounds.Height - MARGIN_TOP-ScrollPositionY, heightExpect));
                // Moves the top edge up by the popup height so that the popup ends just above the
                // anchor.
                top = top - height + MARGIN_ROOT_ELEMENT;
            }
            else
            {
                double h = UIUtils.DeviceHeight();

                double expectedStartUpPosition = p.Y + elementRoot.Bounds.Height + MARGIN_ROOT_ELEMENT;// cach goc tren 1 khoang bang height element + margin
                // The room below runs from the popup's start to the device height minus the bottom
                // margin.
                height = Math.Min(h - expectedStartUpPosition - MARGIN_BOTTOM+ScrollPositionY, heightExpect);
                top = expectedStartUpPosition-ScrollPositionY;
            }

            // The width adds ScrollPositionX to the anchor width. The close callback runs
            // closeAction only when one was given.
            MainPage.Shared.ShowModal(this, new Rectangle(left, top, elementRoot.Bounds.Width + ScrollPositionX, height), MainPage.AnimationType.FaceInFaceOut, true, ()=> {
                if (closeAction!=null)
                {
                    closeAction();
                }

            });
            if (entryFocus!=null)
            {
                // Focus is set on the main thread after 250 ms so that it happens once the modal
                // is showing.
                Device.BeginInvokeOnMainThread(async () => {
                    await Task.Delay(250);
                    entryFocus.Focus();
                });

            }


        }
        public void UpdatePosition(VisualElement elementRoot, double HeightScreen, double ScrollPositionX, double ScrollPositionY)
        {
            Point p = UIUtils.GetScreenCoordinates(elementRoot);
            if (p.Y - ScrollPositionY > HeightScreen / 2)
            {
                UpdateHeightUpCombobox(elementRoot, ScrollPositionX, ScrollPositionY);
            }
            else
            {
                UpdateHeightDownCombobox(elementRoot, ScrollPositionX, ScrollPositionY);
            }

        }
        /// <summary>
        /// Coordinates here are relative to the main grid, so the grid's X and Y are subtracted.
        /// With no options, neither the bounds nor the visibility change.
        /// </summary>
        public  void UpdateHeightDownCombobox(VisualElement elementRoot, double ScrollPositionX, double ScrollPositionY)
        {
            if (ModelOptions.Count > 0)
            {
                Point p = UIUtils.GetScreenCoordinates(elementRoot);
                double ContainerHeight = MainPage.Shared.Bounds.Height;
                double left = MainPage.Shared.getGridMain.X;
                double Y = MainPage.Shared.getGridMain.Y;
                double top = p.Y + elementRoot.Bounds.Height + MARGIN_ROOT_ELEMENT - Y;// cach goc tren 1 khoang bang height element + margin
                double height = ContainerHeight - top - MARGIN_BOTTOM - Y + ScrollPositionY;
                double heightExpect = Math.Min(MAX_ITEM_COMBOBOX_DISPLAY * ITEM_HEIGHT, ModelOptions.Count * ITEM_HEIGHT);
                double maxHeight = Math.Min(height, heightExpect);
                var rec = new Rectangle(p.X - left - ScrollPositionX, top - ScrollPositionY, elementRoot.Width + ScrollPositionX, maxHeight);
                AbsoluteLayout.SetLayoutBounds(this, rec);
                this.IsVisible = true;
            }
        }
        public void UpdateHeightUpCombobox(VisualElement elementRoot, double ScrollPositionX, double ScrollPositionY,int? AddWidth=null)
        {

            double maxHeight = 0;
            double left = 0;
            double top = 0;
            double heightExpect = 0;
            Grid grid = MainPage.Shared.getGridMain;
            Point p = UIUtils.GetScreenCoordinates(elementRoot);
            left = p.X - grid.X - ScrollPositionX;
            double ContainerHeight = grid.Bounds.Height;
            // The anchor's screen Y less its height and the scroll offset.
            double exceptDownPosition = p.Y - elementRoot.Bounds.Height - ScrollPositionY;
            // If this value is past the grid height, the popup is pinned to the top margin, and
            // its height is capped by the grid height less both margins.
            if (exceptDownPosition > ContainerHeight)
            {
                double height = ContainerHeight - MARGIN_TOP - MARGIN_BOTTOM;
                heightExpect = Math.Min(MAX_ITEM_COMBOBOX_DISPLAY * ITEM_HEIGHT, ModelOptions.Count * ITEM_HEIGHT);
                maxHeight = Math.Min(height, heightExpect);
                top = MARGIN_TOP + grid.Y;
            }
            else
            {
                double height = exceptDownPosition - grid.Y - MARGIN_TOP;
                heightExpect = Math.Min(MAX_ITEM_COMBOBOX_DISPLAY * ITEM_HEIGHT, ModelOptions.Count * ITEM_HEIGHT);
                maxHeight = Math.Min(height, heightExpect);
                // Places the popup so that its bottom edge sits one root margin above the anchor.
                top = p.Y - maxHeight - ScrollPositionY - MARGIN_ROOT_ELEMENT - grid.Y;
            }
            // A height of zero or less means there is no room above the anchor, or there are no
            // options, since the expected height is then 0. In that case the popup is hidden
            // instead of being given empty bounds.
            if (maxHeight > 0)
            {
                if (!this.IsVisible)
                {
                    this.IsVisible = true;
                }
                // On this upward path the width is the anchor width plus AddWidth, or plus 0 when
                // AddWidth is null; the scroll offset is not added here.
                var rec = new Rectangle(left, top, elementRoot.Bounds.Width + (AddWidth ?? 0), maxHeight);
                AbsoluteLayout.SetLayoutBounds(this, rec);
            }
            else
            {
                if (this.IsVisible)
                {
                    this.IsVisible = false;
                }

            }
        }
    }
}
