/*
 * Runs machine searches and shows the results as a sortable list that loads more rows as the user
 * scrolls. Inputs from the simple and advanced search boxes become a parameter dictionary, which a
 * ConstructionListService sends. The returned machines fill the Machines collection that the
 * lazily created list view displays. Every search goes through LoadDataFromServer, whether started
 * by the search button, by automatic search on load, by a sort change, by a load-more request or
 * by returning from a closed page. LastSearchParameters lets sorting and paging reuse the previous
 * query, changing only the start record and sort flag, while ItemCount holds the server total that
 * limits paging.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Zenvilix.Libs.Controllers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConstructionPage : PageBase
    {
        /// <summary>
        /// Backing field for Machines; the getter creates it on first read, so Machines never
        /// returns null.
        /// </summary>
        private ObservableCollection<object> _Machines;
        public ObservableCollection<object> Machines
        {
            get
            {
                if (_Machines == null)
                {
                    _Machines = new ObservableCollection<object>();
                }
                return _Machines;
            }
            set
            {
                _Machines = value;
                // Replacing the collection reference would leave the list view bound to the old
                // one, so it is handed over here; reading this.Machines instead of value means a
                // null assignment reaches the list view as a fresh empty collection.
                this.ListView.Machines = this.Machines;
                OnPropertyChanged("Machines");
            }
        }
        private UC.Construction.MachinesListView _ListView;
        /// <summary>
        /// Created on first access, placed in grid row 1 spanning two rows, with its events wired
        /// only at creation so handlers are never attached twice.
        /// </summary>
        private UC.Construction.MachinesListView ListView
        {
            get
            {
                if (_ListView == null)
                {
                    _ListView = new UC.Construction.MachinesListView();
                    _ListView.SetValue(Grid.RowProperty, 1);
                    _ListView.SetValue(Grid.RowSpanProperty, 2);
                    _ListView.HorizontalOptions = LayoutOptions.Fill;
                    _ListView.VerticalOptions = LayoutOptions.Fill;
                    // Sort changes and load-more requests both route back into LoadDataFromServer
                    // through these handlers.
                    _ListView.DataSorting.SortChanged += DataSorting_SortChanged;
                    _ListView.LoadMoreEvent += ListView_LoadMoreEvent;
                    _ListView.Machines = this.Machines;
                }
                return _ListView;
            }
        }
        /// <summary>
        /// Service for the request in flight; each new search cancels the previous one before
        /// replacing it.
        /// </summary>
        private ConstructionListService svc;
        /// <summary>
        /// Set only after a successful response, then reused and edited in place by sort and
        /// load-more requests.
        /// </summary>
        public Dictionary<string, string> LastSearchParameters;
        /// <summary>
        /// Total reported by the server for the current query; reset to 0 after an empty or failed
        /// search.
        /// </summary>
        private int ItemCount;
        /// <summary>
        /// Base title; after a search with results the machine count is appended to it.
        /// </summary>
        private string screenTitle = AppResources.Construction_ScreenTitle;

        public ConstructionPage()
        {
			// The page is its own binding context, set before InitializeComponent so the XAML
			// bindings resolve against it.
			BindingContext = this;
            SupportDeviceOrientation = DeviceOrientation.All;
            InitializeComponent();
            topBar.ScreenTitle = screenTitle;
            // Copies the advanced box's management-name value into the simple box whenever the
            // advanced box raises this event.
            AdvSearchBox.SetDataCustomerManagementName += (sender, e) =>
            {
                SimpleSearchBox.DataCustomerManagementName = AdvSearchBox.DataCustomerManagementName; /*共通管理ｺｰﾄﾞ wk*/
            };
        }

		/// <summary>
		/// ページを表示したときのコール バック メソッド。
		/// </summary>
		public override void OnAppeared()
		{
			base.OnAppeared();
            // Restores the bottom bar's buttons each time the page appears.
            bottomBar.ResetButtons();
		}
        /// <summary>
        /// ロードデータ時のコール バック メソッド。
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();
            // Puts the search UI back in its starting state: simple box open and fully opaque,
            // advanced panel hidden, advanced conditions reinitialised.
            topBar.SearchState = TopBar.SearchStateValues.Openning;
            grdAdvSearchBox.IsVisible = false;
            SimpleSearchBox.IsShowingAdvSearchBox = false;
            SimpleSearchBox.Opacity = 1;
            SimpleSearchBox.IsVisible = true;
            AdvSearchBox.InitData();

            // With the auto-search flag set, the search runs at once, exactly as if the search
            // button had been pressed.
            if (GlobalData.AutoSearchFlg)
                SimpleSearchClicked(null, null);
        }
        /// <summary>
        /// 更新時のコールバック処理。
        /// </summary>
        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();
            // After a child page closes, the search is rerun with parameters rebuilt from the
            // current inputs and search-box handling enabled.
            LoadDataFromServer(true, false, true);
        }
        /// <summary>
        /// ページの解放。
        /// </summary>
        public override void OnDisposeData()
        {
            base.OnDisposeData();
            // Cancels any pending request and drops the service reference.
            if(svc != null)
            {
                svc.Cancel();
                svc = null;
            }
        }
        /// <summary>
        /// Shows the given control in Root. Page input stays disabled during the swap and is
        /// re-enabled on every path.
        /// </summary>
        async void SwapContent(UCBase inUC, bool moveToFirst = false)
        {
            IsEnabled = false;

            UCBase outUC = null;
            // If the control is already shown, nothing is added, so repeated searches never insert
            // the list view twice.
            if (Root.Children.Contains(inUC))
            {
                IsEnabled = true;
                return;
            }
            // Cross-fade: the new control goes in at index 1 while transparent, the old one fades
            // out and the new one fades in over 100 ms each, then the old one is removed.
            if (inUC != null && outUC != null)
            {
                inUC.Opacity = 0;
                Root.Children.Insert(1, inUC);
                await outUC.FadeTo(0, 100);
                await inUC.FadeTo(1, 100);
                Root.Children.Remove(outUC);
            }
            else if (outUC == null)
            {
                inUC.Opacity = 1;
                Root.Children.Insert(0, inUC);
            }

            IsEnabled = true;
        }
        void SlideSimpleSearchBoxAsync()
        {
            // Matches the simple box's visibility to the top bar's SearchState and hides the
            // advanced panel in both branches. Nothing changes when the visibility already matches
            // or the state is any other value.
            switch (topBar.SearchState)
            {
                case TopBar.SearchStateValues.Closed:
                    if (SimpleSearchBox.IsVisible)
                    {
                        grdAdvSearchBox.IsVisible = false;
                        SimpleSearchBox.IsVisible = false;
                        SimpleSearchBox.IsShowingAdvSearchBox = false;
                    }
                    break;
                case TopBar.SearchStateValues.Openning:
                    if (!SimpleSearchBox.IsVisible)
                    {
                        grdAdvSearchBox.IsVisible = false;
                        SimpleSearchBox.IsShowingAdvSearchBox = false;
                        SimpleSearchBox.IsVisible = true;
                    }
                    break;
            }
        }
        async Task SlideAdvSearchBoxAsync()
        {
            grdAdvSearchBox.IsClippedToBounds = false;
            grdAdvSearchBox.IsClippedToBounds = true;
            // Slides the advanced box down when the simple box reports it as showing, and up and
            // out otherwise.
            if (SimpleSearchBox.IsShowingAdvSearchBox)
            {
                AdvSearchBox.Opacity = 0;
                grdAdvSearchBox.IsVisible = true;
                // The 50 ms wait gives the newly visible panel a layout pass before its Bounds are
                // read.
                await Task.Delay(50);
                // Parks the box one full height above its slot, then animates it to Y 0 over 250
                // ms; for a height of 300, Y goes from -300 to 0.
                AdvSearchBox.Layout(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height));
                AdvSearchBox.Opacity = 1;
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, 0, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
            }
            else
            {
                // The container is hidden only after the upward slide finishes, so the animation
                // stays visible.
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
                grdAdvSearchBox.IsVisible = false;
            }
        }
        async void LoadDataFromServer(bool buildParam = true, bool loadMore = false, bool _keepSearchBox = false)
        {
            // When the advanced conditions fail validation, nothing happens and any pending
            // request keeps running.
            if (!AdvSearchBox.ValidateSearchCondition())
                return;

            Dictionary<string, string> param;
            if (svc != null)
                svc.Cancel();

            // Maps the sort column and direction to a server flag: SerialNumber 0/1,
            // LatestLocation 2/3, HourMeter 4/5 (ascending/descending). Any other field keeps 0;
            // for example, HourMeter descending gives 5.
            int sort = 0;
            switch (ListView.DataSorting.CurrentField)
            {
                case "SerialNumber":
                    if (ListView.DataSorting.IsIncrement)
                        sort = 0;
                    else
                        sort = 1;
                    break;
                case "LatestLocation":
                    if (ListView.DataSorting.IsIncrement)
                        sort = 2;
                    else
                        sort = 3;
                    break;
                case "HourMeter":
                    if (ListView.DataSorting.IsIncrement)
                        sort = 4;
                    else
                        sort = 5;
                    break;
            }
            svc = new ConstructionListService();

            double? latitude = null;
            double? longitude = null;
            string kibanInput = null;
            double? searchRangeDistance = null;
            int? searchConditionFlg = null;
            // Fresh parameters are built when no earlier query exists or buildParam is true; this
            // takes priority over loadMore.
            if (LastSearchParameters == null | buildParam)
            {
                // Range search needs a centre; the selected condition decides whether it comes
                // from the device, from a chosen place or from a typed value.
                if (AdvSearchBox.IsSearchByRange)
                {
                    if (AdvSearchBox.SelectedSearchCondition == AdvMachineSearchBox.SearchRangeOption.FromMyLocation.ToString())
                    {
                        // Debug mode uses the fixed debug coordinates and skips the location
                        // service entirely.
                        if (GlobalData.IsDebugMode)
                        {
                            latitude = DebugSettings.Latitude;
                            longitude = DebugSettings.Longitude;
                        }
                        else
                        {
                            // Interaction is disabled during the location lookup; each exit path
                            // below re-enables it before returning.
                            MainPage.Shared.SetEnableInteraction(false);

                            // 位置情報取得可能かチェックを行う。
                            if (await Utility.CheckLocationServiceAsync() == false)
                            {
                                MainPage.Shared.SetEnableInteraction(true);
                                return;
                            }

                            if (await Utility.RequestPermissionsAsync<Permissions.LocationWhenInUse>() == true)
                            {
                                try
                                {
                                    //Geolocatorの位置情報取得(キャッシュ使用)
                                    var locator = CrossGeolocator.Current;
                                    // Sets the desired accuracy on the shared locator before the
                                    // position request.
                                    locator.DesiredAccuracy = 100;
                                    //指定時間内に取得できなかったらnull保持する。
                                    var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(2));
                                    MainPage.Shared.SetEnableInteraction(true);
                                    // A null position abandons the search with the GPS-disabled
                                    // message.
                                    if (position != null)
                                    {
                                        latitude = position.Latitude;
                                        longitude = position.Longitude;
                                    }
                                    else
                                    {
                                        MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK);
                                        return;
                                    }
                                }
                                catch
                                {
                                    MainPage.Shared.SetEnableInteraction(true);
                                    MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK);
                                    return;
                                }
                            }
                            else
                            {
                                MainPage.Shared.SetEnableInteraction(true);
                                MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK);
                                return;
                            }
                        }
                    }
                    else if (AdvSearchBox.SelectedSearchCondition == AdvMachineSearchBox.SearchRangeOption.FromSelectPlace.ToString())
                    {
                        // Coordinates are parsed from the trimmed text; empty or unparsable text
                        // leaves them null. For example, " 35.6 " gives 35.6 and "abc" gives null.
                        double lat;
                        if (!string.IsNullOrEmpty(AdvSearchBox.LatSelected) && double.TryParse(AdvSearchBox.LatSelected.Trim(), out lat))
                        {
                            latitude = lat;
                        }
                        double lng;
                        if (!string.IsNullOrEmpty(AdvSearchBox.LongSelected) && double.TryParse(AdvSearchBox.LongSelected.Trim(), out lng))
                        {
                            longitude = lng;
                        }
                    }
                    else
                    {
                        // Any other option sends the typed SearchRangeKibanInput instead of
                        // coordinates.
                        kibanInput = AdvSearchBox.SearchRangeKibanInput;
                    }

                    int range;
                    // The distance must parse as an integer: "5" gives 5, while "5.5" or empty
                    // text leaves it null.
                    if (!string.IsNullOrEmpty(AdvSearchBox.MachineSearchRange) && int.TryParse(AdvSearchBox.MachineSearchRange, out range))
                    {
                        searchRangeDistance = range;
                    }
                    //現在地周辺検索の場合検索条件1(緯度経度)指定
                    searchConditionFlg = 1;
                }

                // Arguments are positional and must follow BuildParameter's order; searches
                // without a range pass null for every location field and for the condition flag.
                param = svc.BuildParameter(
                        (int)GlobalData.SearchSetting,
                        (int)SimpleSearchBox.MatchType,
                        sort,
                        GlobalData.CustomerNamePrioritySetting,
                        SimpleSearchBox.Keyword,
                        null, //FavoriteItemID
                        AdvSearchBox.CustomerManagerNoFrom,
                        AdvSearchBox.CustomerManagerNoTo,
                        AdvSearchBox.ManufacturerSNFrom,
                        AdvSearchBox.ManufacturerSNTo,
                        AdvSearchBox.ScmModel,
                        AdvSearchBox.customerName,
                        AdvSearchBox.WarningLevelSelected.InfoId,
                        AdvSearchBox.WarningDateFrom,
                        AdvSearchBox.WarningDateTo,
                        AdvSearchBox.HourMeterFrom,
                        AdvSearchBox.HourMeterTo,
                        AdvSearchBox.DealerSelected.InfoId,
                        AdvSearchBox.FuelLevelSelected.InfoId,
                        AdvSearchBox.DefLevelSelected.InfoId,
                        AdvSearchBox.IsFavorite,
                        AdvSearchBox.ToukatsubuSelected.InfoId,
                        AdvSearchBox.KyotenSelected.InfoId,
                        AdvSearchBox.ServiceKoujyouSelected.InfoId,
                        latitude,
                        longitude,
                        kibanInput,
                        searchRangeDistance,
                        AdvSearchBox.ConstructionInput,
                        /*条件決定方法が指定されている場合検索条件1*/
                        searchConditionFlg,
                        /*建機検索*/
                        1,
                        (int)GlobalData.DeviceLanguage
                    );
            }
            else if (loadMore)
            {
                // Load more asks for the record after those already loaded, so 50 loaded rows give
                // startRecord "51". The same dictionary is changed, so LastSearchParameters
                // changes with it.
                param = LastSearchParameters;
                param["startRecord"] = (Machines.Count + 1).ToString();
            }
            else
            {
                // A sort change restarts at record 1 with the new sort flag; all other filters of
                // the last query stay as they were.
                param = LastSearchParameters;
                param["startRecord"] = "1";
                param["sortFlg"] = sort.ToString();
            }

            svc.SearchMachines(new ServiceCallback(
                (ServiceBase sender, ErrorCode errorCode, object Data) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        // On success, Data holds the page of machines as a List<Machine>.
                        List<Machine> list = (List<Machine>)Data;
                        if (loadMore)
                        {
                            // Extra pages are appended on the main thread; ItemCount and the title
                            // stay as the first page set them.
                            Device.BeginInvokeOnMainThread(() => {
                                if (list != null && list.Count > 0)
                                {
                                    foreach (var machine in list)
                                    {
                                        Machines.Add(machine);
                                        ListView.ListViewController.ReloadData();
                                    }
                                }

                            });
                        }
                        else
                        {
                            if (list != null && list.Count > 0)
                            {
                                // A new search with results stores the total, replaces the
                                // collection (the setter re-binds the list view), shows the title
                                // as, for example, "Title(120)" and puts the list view on screen.
                                ItemCount = svc.MachineCount;
                                Machines = new ObservableCollection<object>(list);
                                topBar.ScreenTitle = string.Format("{0}({1})", screenTitle, svc.MachineCount);
                                SwapContent(ListView);

                                // When search-box handling is on, results close the search box,
                                // while an empty result below reopens it.
                                if (_keepSearchBox)
                                {
                                    topBar.SearchState = TopBar.SearchStateValues.Closed;
                                    SlideSimpleSearchBoxAsync();
                                }
                            }
                            else
                            {
                                if (_keepSearchBox)
                                {
                                    topBar.SearchState = TopBar.SearchStateValues.Openning;
                                    SlideSimpleSearchBoxAsync();
                                }
                                ItemCount = 0;

                                // An empty result removes the list, clears the count from the
                                // title and tells the user that no machine was found.
                                if (Root.Children.Contains(ListView))
                                    Root.Children.Remove(ListView);
                                Machines = new ObservableCollection<object>();
                                topBar.ScreenTitle = screenTitle;
                                MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK);
                            }
                        }
                        // Only successful responses update the stored query, so after a failure
                        // sorting and paging reuse the last good one.
                        LastSearchParameters = param;
                    }
                    else
                    {
                        // These two error codes reopen the search box so the conditions can be
                        // changed, and other errors close it. In every error case the list and
                        // count are cleared.
                        if ((errorCode == ErrorCode.Data_Big_Error
                            || errorCode == ErrorCode.Center_Location_Not_Found) && _keepSearchBox)
                        {
                            topBar.SearchState = TopBar.SearchStateValues.Openning;
                            SlideSimpleSearchBoxAsync();
                        }
                        else if (_keepSearchBox)
                        {
                            topBar.SearchState = TopBar.SearchStateValues.Closed;
                            SlideSimpleSearchBoxAsync();
                        }
                        ItemCount = 0;

                        if (Root.Children.Contains(ListView))
                            Root.Children.Remove(ListView);
                        Machines = new ObservableCollection<object>();
                        topBar.ScreenTitle = screenTitle;
                    }
                }
            ), param);
        }
        /// <summary>
        /// Reruns the stored query with the new sort flag; if no query has succeeded yet,
        /// parameters are built from the inputs instead.
        /// </summary>
        void DataSorting_SortChanged()
        {
            LoadDataFromServer(false);
        }
        void ListView_LoadMoreEvent()
        {
            // Paging is requested only while fewer rows are loaded than the server total; with 50
            // of 120 loaded, the next request starts at 51.
            if (Machines.Count < ItemCount)
                LoadDataFromServer(false, true);
        }
        void SimpleSearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Search");
            // The search button always builds parameters from the current inputs and turns
            // search-box handling on.
            LoadDataFromServer(true, false, true);
        }
        private void TopBar_SearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_SearchClicked");
            // Applies the top bar's current SearchState to the simple search box.
            SlideSimpleSearchBoxAsync();
        }
        async void SimpleSearchBox_AdvConditionClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "SimpleSearchBox_AdvConditionClicked");
            await SlideAdvSearchBoxAsync();
        }
        void ResetSearchClicked(object sender, EventArgs e)
        {
            // Clears only the keyword; the advanced conditions are left unchanged.
            SimpleSearchBox.Keyword = null;//GNE-136
        }
    }
}
