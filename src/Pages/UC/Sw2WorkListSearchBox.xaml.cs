/*
 * Holds the search conditions for a work list: two machine-kind checkboxes, two single-choice
 * dropdowns (report type and report status), and a machine identifier text that can also be filled
 * by picking from a paged favorites popup. InitData loads the dropdown options from a service, and
 * each dropdown's checked flag flips when it opens and flips back from its close or selection
 * callback. Scroll offsets and the laid-out height are cached so that popups can be placed over
 * the visible area. The search button raises SearchClicked after ValidateSearchCondition, and the
 * clear button resets every field and raises ResetSearchClicked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Services.Sw2;
using CyvoBex.Services;
using Newtonsoft.Json.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CyvoBex.Pages.UC.FavoritesOptionSelection;
using CyvoBex.Resources;
using System.Linq.Expressions;

namespace CyvoBex.Pages.UC
{
    public partial class Sw2WorkListSearchBox : UCBase
    {
        public event EventHandler SearchClicked;
        public event EventHandler ResetSearchClicked;
        /// <summary>
        /// Static, so every instance shares it; OnSizeAllocated writes it and both dropdowns
        /// receive it when they open.
        /// </summary>
        private static double screenHeight = 0;

        /// <summary>
        /// Kept current by ScrollViewAvd_Scrolled and passed to the popups so they can allow for
        /// how far the view has scrolled.
        /// </summary>
        public double ScrollPositionX
        {
            get;
            set;
        }
        public double ScrollPositionY
        {
            get;
            set;
        }

        /// <summary>
        /// Starts true, but ResetConditionSearch sets it to false rather than back to this default.
        /// </summary>
        private bool _excavatorChecked = true;
        public bool excavatorChecked
        {
            get
            {
                return _excavatorChecked;
            }

            set
            {
                _excavatorChecked = value;
                OnPropertyChanged(nameof(excavatorChecked));
            }
        }

        private bool _roadMachineChecked = true;
        public bool roadMachineChecked
        {
            get
            {
                return _roadMachineChecked;
            }

            set
            {
                _roadMachineChecked = value;
                OnPropertyChanged(nameof(roadMachineChecked));
            }
        }

        /// <summary>
        /// True while the report type dropdown is treated as open, so OnSizeAllocated knows to
        /// close it.
        /// </summary>
        private bool _cbxReportTypeSelectorChecked = false;
        public bool cbxReportTypeSelectorChecked
        {
            get { return _cbxReportTypeSelectorChecked; }
            set
            {
                _cbxReportTypeSelectorChecked = value;
                OnPropertyChanged(nameof(cbxReportTypeSelectorChecked));
            }
        }

        /// <summary>
        /// Created on first access, and the same instance is reused for every later opening.
        /// </summary>
        private RComboboxList _reportTypeCombobox;
        public RComboboxList reportTypeCombobox
        {
            get
            {
                if (_reportTypeCombobox == null)
                {
                    _reportTypeCombobox = new RComboboxList();
                }
                return _reportTypeCombobox;
            }
        }

        private RComboboxModel _reportTypeSelectedItem;
        /// <summary>
        /// The getter never returns null: after a null is assigned, the next read creates an empty
        /// model, which lets OpenReportTypeSelector read .id without a check.
        /// </summary>
        public RComboboxModel reportTypeSelectedItem
        {
            get
            {
                if (_reportTypeSelectedItem == null)
                {
                    _reportTypeSelectedItem = new RComboboxModel();
                }
                return _reportTypeSelectedItem;
            }
            set
            {
                _reportTypeSelectedItem = value;
                OnPropertyChanged(nameof(reportTypeSelectedItem));
            }
        }

        private RComboboxList _reportStatusCombobox;
        public RComboboxList reportStatusCombobox
        {
            get
            {
                if (_reportStatusCombobox == null)
                {
                    _reportStatusCombobox = new RComboboxList();
                }
                return _reportStatusCombobox;
            }
        }

        private RComboboxModel _reportStatusSelectedItem;
        /// <summary>
        /// Has the same null-to-empty getter as reportTypeSelectedItem, for the same reason.
        /// </summary>
        public RComboboxModel reportStatusSelectedItem
        {
            get
            {
                if (_reportStatusSelectedItem == null)
                {
                    _reportStatusSelectedItem = new RComboboxModel();
                }
                return _reportStatusSelectedItem;
            }
            set
            {
                _reportStatusSelectedItem = value;
                OnPropertyChanged(nameof(reportStatusSelectedItem));
            }
        }

        private bool _cbxReportStatusChecked = false;
        public bool cbxReportStatusChecked
        {
            get
            {
                return _cbxReportStatusChecked;
            }

            set
            {
                _cbxReportStatusChecked = value;
                OnPropertyChanged(nameof(cbxReportStatusChecked));
            }
        }

        /// <summary>
        /// Holds the latest options request so InitData can cancel it before starting a new one.
        /// </summary>
        CyvoBex.Services.Sw2.Sw2MachineSearchInfoService sw2Svc;
        /// <summary>
        /// Stays null until an InitData request succeeds with a non-empty list; an empty result
        /// keeps the earlier value.
        /// </summary>
        public List<RComboboxModel> reportTypeData { get; set; }
        public List<RComboboxModel> reportStatusData { get; set; }

        private string _searchRangeKibanInput;
        public string SearchRangeKibanInput
        {
            get => _searchRangeKibanInput;
            set
            {
                _searchRangeKibanInput = value;
                OnPropertyChanged(nameof(SearchRangeKibanInput));
            }
        }

        /// <summary>
        /// Label text depends on GlobalData.SearchSetting; any other setting gives an empty string.
        /// </summary>
        public string KeywordSearchSetting
        {
            get
            {
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufactureSN:
                        return AppResources.UC_Search_ManufacturerSN;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return AppResources.UC_Search_CuctomerManagementNo;
                }
                return "";
            }
        }
        /// <summary>
        /// 180 characters for customer management numbers; 36 for manufacturer serial numbers and
        /// for any other setting.
        /// </summary>
        public int MaxlenghtInput
        {
            get
            {
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufactureSN:
                        return 36;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return 180;
                }
                return 36;
            }
        }

        //Favorites Machine
        private ObservableCollection<object> _favoriteMachines;
        /// <summary>
        /// LoadDataFromServer replaces this collection on a first-page load, and load-more appends
        /// to it.
        /// </summary>
        public ObservableCollection<object> favoriteMachines
        {
            get
            {
                if (_favoriteMachines == null)
                {
                    _favoriteMachines = new ObservableCollection<object>();
                }
                return _favoriteMachines;
            }
            set
            {
                _favoriteMachines = value;
                OnPropertyChanged(nameof(favoriteMachines));
            }
        }

        private FavoritesOptionSelection _favoritesView;
        /// <summary>
        /// Built lazily from whatever favoriteMachines holds at that moment. After the button
        /// clears both fields, the first-page callback assigns the new list before touching this
        /// property, so the new view shares that list.
        /// </summary>
        public FavoritesOptionSelection favoritesView
        {
            get
            {
                if (_favoritesView == null)
                {
                    _favoritesView = new FavoritesOptionSelection();
                    _favoritesView.LoadMoreEvent += SearchRangeFavoritesView_LoadMoreEvent;
                    _favoritesView.NagivateMode = false;
                    _favoritesView.FavoritesOptions = favoriteMachines;
                    // Copies the chosen machine's serial number or management number into the
                    // input, depending on the search setting; with any other setting the input is
                    // left unchanged.
                    _favoritesView.selectedMachineEvent += delegate (object s, Machine m)
                    {
                        //Handle Search Machine After Select Machine Item
                        if (m == null)
                            return;

                        switch (GlobalData.SearchSetting)
                        {
                            case GlobalData.SearchSettings.ManufactureSN:
                                SearchRangeKibanInput = m.ManufacturerSerialNumber;
                                break;
                            case GlobalData.SearchSettings.CustomerManagementNo:
                                SearchRangeKibanInput = m.CustomerManegementNo;
                                break;
                        }

                    };
                }
                return _favoritesView;
            }
        }

        /// <summary>
        /// Init Data
        /// </summary>
        public void InitData()
        {
            // Cancels a pending request so that an older reply is not acted on after the new one
            // starts.
            if (sw2Svc != null)
                sw2Svc.Cancel();

            sw2Svc = new Sw2MachineSearchInfoService();
            sw2Svc.getSearchInfo((sender, errorCode, data) =>
            {
                // Each list is taken only when non-empty, so a partial reply cannot blank out
                // options that are already loaded.
                if (errorCode == ErrorCode.OK)
                {
                    if (sw2Svc.reportStatusList.Count > 0)
                    {
                        reportStatusData = sw2Svc.reportStatusList;
                    }

                    if (sw2Svc.reportTypeList.Count > 0)
                    {
                        reportTypeData = sw2Svc.reportTypeList;
                    }
                }
            }, sw2Svc.BuildParameters());
        }


        public Sw2WorkListSearchBox()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this control's
            // own properties.
            BindingContext = this;
            InitializeComponent();
            ScrollViewAvd.Scrolled += ScrollViewAvd_Scrolled;
        }

        private void ScrollViewAvd_Scrolled(object sender, ScrolledEventArgs e)
        {
            ScrollPositionX = e.ScrollX;
            ScrollPositionY = e.ScrollY;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            screenHeight = height;

            // A width of -1 means no real layout has happened yet, so the open dropdowns are
            // closed only on a real resize, where their positions would no longer fit.
            if (width != -1)
            {
                if (cbxReportTypeSelectorChecked)
                    reportTypeCombobox.Close();

                if (cbxReportStatusChecked)
                    reportStatusCombobox.Close();
            }
        }

        #region Favorites Machine

        /// <summary>
        /// Total number of favorites reported by the server on the first page; load-more compares
        /// the loaded count against it.
        /// </summary>
        int ItemFavoritesCount = 0;
        private CyvoBex.Services.MachineFavoriteListService svc = null;
        /// <summary>
        /// The button is disabled until the reply arrives, and it is re-enabled whatever the error
        /// code, so repeated taps cannot stack requests.
        /// </summary>
        void LoadDataFromServer(bool buildParam = true, bool loadMore = false)
        {
            btnFavoritesSearchRange.IsEnabled = false;

            if (svc != null)
                svc.Cancel();

            svc = new MachineFavoriteListService();
            svc.ShowLoadingIndicator = false;

            var param = svc.BuildParameters(0);
            // startRecord counts from 1: with 20 favorites already loaded, load-more asks from
            // record "21".
            if (loadMore)
            {
                param["startRecord"] = (favoriteMachines.Count + 1).ToString();
            }
            else
            {
                param["startRecord"] = "1";
            }

            svc.getFavoriteList((sender, errorCode, Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    List<Machine> datas = (List<Machine>)Data;
                    if (loadMore)
                    {
                        if (datas != null && datas.Count > 0)
                        {
                            foreach (var item in datas)
                            {
                                favoriteMachines.Add(item);
                                // ReloadData runs after each added item, not once per page.
                                favoritesView.ListViewController.ReloadData();
                            }
                        }
                    }
                    else
                    {
                        // On a first-page load with no items, no popup is shown.
                        if (datas != null && datas.Count > 0)
                        {
                            ItemFavoritesCount = svc.FavCount;
                            favoriteMachines = new ObservableCollection<object>(datas);

                            var margin = 20;
                            var height = 0.0;

                            //Calculate Available Space
                            Point screenCoordinates = UIUtils.GetScreenCoordinates(frameSearchMachine);
                            // Room above the search frame: for a screen Y of 400, a frame height
                            // of 40, the 20 margin and a scroll of 0, the popup has 340 units.
                            double availableSpace = screenCoordinates.Y - frameSearchMachine.Bounds.Height - margin - ScrollPositionY;

                            // 36 units per row, capped at 360: 5 favorites need 180, and 12
                            // favorites would need 432 and are capped at 360.
                            double listViewHeight = Math.Min(360, ItemFavoritesCount * 36); //360: Device max number row display
                            // Uses the smaller of the list height and the available room, so 180
                            // needed with 150 available gives a height of 150.
                            height = availableSpace > listViewHeight ? listViewHeight : availableSpace;

                            // Sits just above the frame (Y minus height minus scroll minus 2) and
                            // is 40 wider than the frame.
                            MainPage.Shared.ShowModal(favoritesView,
                                        new Rectangle(screenCoordinates.X, screenCoordinates.Y - height - ScrollPositionY - 2, frameSearchMachine.Width + 40, height),
                                        MainPage.AnimationType.FaceInFaceOut, true, () =>
                                        {
                                        }, null);

                        }
                    }

                }
                btnFavoritesSearchRange.IsEnabled = true;
            },
            param);
        }

        void SearchRangeFavoritesView_LoadMoreEvent()
        {
            // Requests the next page only while fewer items are loaded than the server total: 20
            // of 45 loaded triggers a request from record 21.
            if (favoriteMachines.Count < ItemFavoritesCount)
            {
                LoadDataFromServer(false, true);
            }
        }
        #endregion

        private void btnFavoritesSearchByMachineClicked(object e, EventArgs args)
        {
            // Dropping both cached fields makes the next first-page load build a fresh view bound
            // to the new list.
            _favoriteMachines = null;
            _favoritesView = null;
            LoadDataFromServer();
        }

        private void btnClearSearchMachineSelectedClicked(object e, EventArgs args)
        {
            SearchRangeKibanInput = null;
        }

        public bool ValidateSearchCondition()
        {
            return true;
        }
        /// <summary>
        /// Sets both checkboxes to false, and the nulled selections read back as empty models
        /// through their getters.
        /// </summary>
        private void ResetConditionSearch()
        {
            excavatorChecked = false;
            roadMachineChecked = false;
            reportTypeSelectedItem = null;
            reportStatusSelectedItem = null;
            SearchRangeKibanInput = null;
        }
        private void btnClearClicked(object sender, EventArgs e)
        {
            ResetConditionSearch();
            // Raised with null event args, unlike SearchClicked, which passes on the click's args.
            ResetSearchClicked?.Invoke(this, null);
        }

        private void btnSearchClicked(object sender, EventArgs e)
        {
            if (ValidateSearchCondition())
                SearchClicked?.Invoke(this, e);
        }

        #region Operations: Report type

        private void OpenReportTypeSelector(object sender, EventArgs args)
        {
            // Flips the flag into the open state; the close callback below flips it back.
            cbxReportTypeSelectorChecked = !cbxReportTypeSelectorChecked;

            // Anchored to grdReportType and positioned using the cached height and scroll offsets,
            // with the current id passed as the preselected value.
            reportTypeCombobox.ShowModal(grdReportType, screenHeight, ScrollPositionX, ScrollPositionY,
                () =>
                {
                    cbxReportTypeSelectorChecked = !cbxReportTypeSelectorChecked;
                },
                RComboboxList.SelectOptions.SingleSelector, ReportTypeSelectedEvent,
                reportTypeData, reportTypeSelectedItem.id);

        }
        private void ReportTypeSelectedEvent(object sender, object rs)
        {
            cbxReportTypeSelectorChecked = !cbxReportTypeSelectorChecked;
            // rs must equal the id of an item in reportTypeData, or First throws; a null rs clears
            // the selection.
            reportTypeSelectedItem = rs != null ? reportTypeData.Where(o => o.id.Equals(rs.ToString())).First() : null;
        }
        private void btnClearReportTypeClicked(object sender, EventArgs args)
        {
            reportTypeSelectedItem = null;
        }

        #endregion

        #region Operations: Report Status

        private void OpenReportStatusCombobox(object sender, EventArgs args)
        {
            // Mirrors OpenReportTypeSelector, but for the status dropdown anchored to
            // grdReportStatus.
            cbxReportStatusChecked = !cbxReportStatusChecked;

            reportStatusCombobox.ShowModal(grdReportStatus, screenHeight, ScrollPositionX, ScrollPositionY,
                () =>
                {
                    cbxReportStatusChecked = !cbxReportStatusChecked;
                },
                RComboboxList.SelectOptions.SingleSelector, ReportStatusSelectedEvent,
                reportStatusData, reportStatusSelectedItem.id);
        }
        private void ReportStatusSelectedEvent(object sender, object rs)
        {
            cbxReportStatusChecked = !cbxReportStatusChecked;
            // rs must match an id in reportStatusData or First throws; null clears the selection
            // back to an empty model.
            reportStatusSelectedItem = rs != null ? reportStatusData.Where(o => o.id.Equals(rs.ToString())).First() : null;
        }
        private void btnClearReportStatusClicked(object sender, EventArgs args)
        {
            // The getter turns this null into an empty model on the next read.
            reportStatusSelectedItem = null;
        }


        #endregion
    }
}
