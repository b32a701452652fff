/*
 * Searches machines on a server and shows the results either on a Google map or in a sortable
 * list, swapping the two views inside the Root grid. The search criteria come from a simple and an
 * advanced search box. LoadDataFromServer turns them into a parameter dictionary, adding GPS or
 * picked-place coordinates for range searches, and passes it to ReportListService. Its callback
 * replaces or appends to Machines, the one collection that both views share. Sort changes and
 * load-more requests from the list re-run the search from the saved LastSearchParameters. Each new
 * search cancels the previous service, and the top bar's ViewType and SearchState decide which
 * view and which search box are visible.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using CyvoBex.Services;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Pages.UC;
using Zenvilix.Libs.Controllers;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Plugin.Geolocator;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ReportPage : PageBase
    {
        #region プロパティ

        /// <summary>
        /// Computed rather than stored, so every place that changes topBar.ViewType must raise
        /// OnPropertyChanged(nameof(IsShowBottomBar)) itself, as the search callback and the
        /// view-type handler do.
        /// </summary>
        public bool IsShowBottomBar => topBar != null && topBar.ViewType == TopBar.ViewTypeValues.Grid;

        /// <summary>
        /// Backing store for Machines; it stays null until the getter or a search result first
        /// creates it.
        /// </summary>
        ObservableCollection<object> _Machines;
        /// <summary>
        /// The getter never returns null and creates an empty collection on first read. The setter
        /// hands the new instance to both views, so map and list always show the same collection.
        /// Reading MapView or ListView here creates them if they do not exist yet.
        /// </summary>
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
                MapView.Machines = this.Machines;
                ListView.Machines = this.Machines;
            }
        }

        MapView _MapView;
        /// <summary>
        /// Built lazily and sized to span rows 0 to 3 of Root, but not added to Root here;
        /// SwapContent inserts it. Its action bar is grdRouteTop. The blue location dot is on,
        /// while the map's own my-location button is hidden.
        /// </summary>
        MapView MapView
        {
            get
            {
                if (_MapView == null)
                {
                    _MapView = new MapView();
                    Grid.SetRow(_MapView, 0);
                    Grid.SetRowSpan(_MapView, 4);
                    _MapView.HorizontalOptions = LayoutOptions.Fill;
                    _MapView.VerticalOptions = LayoutOptions.Fill;
                    _MapView.ActionBar = grdRouteTop;

                    _MapView.GoogleMap.MyLocationEnabled = true;
                    _MapView.GoogleMap.UiSettings.MyLocationButtonEnabled = false;
                }
                return _MapView;
            }
        }

        Pages.UC.Report.MachinesListView _ListView;
        /// <summary>
        /// Built lazily over rows 1 and 2. The sort and load-more handlers are subscribed only
        /// inside this creation block, so they are attached once per page instance.
        /// </summary>
        Pages.UC.Report.MachinesListView ListView
        {
            get
            {
                if (_ListView == null)
                {
                    _ListView = new Pages.UC.Report.MachinesListView();
                    Grid.SetRow(_ListView, 1);
                    Grid.SetRowSpan(_ListView, 2);
                    _ListView.HorizontalOptions = LayoutOptions.Fill;
                    _ListView.VerticalOptions = LayoutOptions.Fill;
                    _ListView.DataSorting.SortChanged += DataSorting_SortChanged;
                    _ListView.LoadMoreEvent += ListView_LoadMoreEvent;
                    _ListView.Machines = this.Machines;
                }
                return _ListView;
            }
        }
        #endregion

        #region フィールド・プロパティ
        /// <summary>
        /// The service of the most recent search. LoadDataFromServer cancels the previous one
        /// before replacing it, and OnDisposeData cancels it and sets it to null.
        /// </summary>
        ReportListService svc;

        /// <summary>
        /// Assigned only in a successful search callback. Sorting and paging reuse this same
        /// dictionary and overwrite its startRecord and sortFlg entries in place.
        /// </summary>
        public Dictionary<string, string> LastSearchParameters;
        /// <summary>
        /// Total hit count reported by the server (svc.MachineCount), set to 0 on an empty or
        /// failed search. ListView_LoadMoreEvent compares it with Machines.Count to stop paging.
        /// </summary>
        int ItemCount;
        #endregion

        #region 初期化

        public ReportPage()
        {
            //データバインディング元の設定
            BindingContext = this;

            //対応方向の設定
            SupportDeviceOrientation = DeviceOrientation.All;

            // Named elements such as topBar, AdvSearchBox and grdRouteTop exist only after this
            // call, so every line below depends on it.
            InitializeComponent();

            // Reading MapView here creates the map at construction time, even before it is placed
            // in Root.
            MapView.GoogleMap.SelectedPinChanged += GoogleMap_SelectedPinChanged;

            topBar.ScreenTitle = AppResources.Report_ScreenTitle;

            // Copies the advanced box's customer management name to the simple box whenever the
            // advanced box raises this event.
            this.AdvSearchBox.SetDataCustomerManagementName += (object sender, EventArgs e)
                =>
            {
                this.SimpleSearchBox.DataCustomerManagementName = this.AdvSearchBox.DataCustomerManagementName;
            };
        }

        public override void OnAppeared()
        {
            base.OnAppeared();
            // Restores the bottom bar's buttons each time the page appears.
            bottomBar.ResetButtons();
        }

        /// <summary>
        /// ページロード時
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();
            // Every load starts with the simple search box open and the advanced box hidden,
            // whatever state the page was in before.
            topBar.SearchState = TopBar.SearchStateValues.Openning;
            grdAdvSearchBox.IsVisible = false;
            SimpleSearchBox.IsShowingAdvSearchBox = false;
            SimpleSearchBox.Opacity = 1;
            SimpleSearchBox.IsVisible = true;
            AdvSearchBox.InitData();
            if (GlobalData.AutoSearchFlg)
            {
                // Runs the same path as the search button, with null sender and args.
                SimpleSearchClicked(null, null);
            }
        }

        public override void OnDisposeData()
        {
            base.OnDisposeData();
            // Disposes the map first, then cancels any pending search. svc is set to null so the
            // next search starts with a new service.
            MapView.OnDisposeData();
            if (svc != null)
            {
                svc.Cancel();
                svc = null;
            }
        }

        public override void OnSleep()
        {
            base.OnSleep();
            // Forwards the app lifecycle to the map; OnResume does the same.
            MapView.OnSleep();
        }

        public override void OnResume()
        {
            base.OnResume();
            MapView.OnResume();
        }
        #endregion

        #region プライベート メソッド
        /// <summary>
        /// Shows inUC in Root and removes the other content view. If inUC is already present, it
        /// only recentres the map when asked to. If the other view is present, inUC is inserted
        /// transparent at position 1 of Root's children, the old view fades out over 100 ms, the
        /// new one fades in over 100 ms, and the old one is removed. If neither view is present,
        /// inUC is inserted fully opaque at position 0. Callers do not await this method.
        /// </summary>
        async void SwapContent(UCBase inUC, bool moveToFirst = false)
        {
            UCBase outUC = null;
            if (inUC == ListView)
            {
                // The route bar belongs to the map, so it is hidden as soon as the list is
                // requested.
                grdRouteTop.IsVisible = false;
            }
            if (Root.Children.Contains(inUC))
            {
                if (inUC == MapView && moveToFirst)
                {
                    ((MapView)inUC).MoveToFirst();
                }
                return;
            }

            if (inUC == MapView && Root.Children.Contains(ListView))
            {
                outUC = ListView;
            }
            else if (inUC == ListView && Root.Children.Contains(MapView))
            {
                outUC = MapView;
            }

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

            if (outUC == MapView)
            {
                // Leaving the map clears any drawn route stage.
                MapView.ClearRouterStage();
            }
            // A map newly brought in with results is centred on the first machine even when
            // moveToFirst was false.
            if (inUC == MapView && Machines != null && Machines.Count > 0)
            {
                ((MapView)inUC).MoveToFirst();
            }
        }

        /// <summary>
        /// Runs synchronously and animates nothing: it sets visibility to match topBar.SearchState,
        /// which callers set before calling. Closed hides the simple box and the advanced grid.
        /// Openning shows the simple box with the advanced box hidden. It acts only when visibility
        /// differs, and any other state changes nothing.
        /// </summary>
        void SlideSimpleSearchBoxAsync()
        {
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
            //強制的にLayout範囲外が見えないようにする
            grdAdvSearchBox.IsClippedToBounds = false;
            grdAdvSearchBox.IsClippedToBounds = true;

            // Slides the box in from above. It is first made transparent and its grid shown, then
            // the 50 ms delay lets a layout pass give Bounds a real height. The box is placed at y
            // = -Height and animated to y = 0 over 250 ms. For a height of 300, it moves from -300
            // to 0.
            if (SimpleSearchBox.IsShowingAdvSearchBox)
            {
                AdvSearchBox.Opacity = 0;
                grdAdvSearchBox.IsVisible = true;
                await Task.Delay(50);
                AdvSearchBox.Layout(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height));
                AdvSearchBox.Opacity = 1;
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, 0, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
            }
            else
            {
                // Slides the box back up above its grid, then hides the grid once the animation
                // ends.
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
                grdAdvSearchBox.IsVisible = false;
            }
        }

        /// <summary>
        /// Runs a search. buildParam rebuilds parameters from the boxes, loadMore appends the next
        /// page, and _keepSearchBox lets the result open or close the simple search box. The search
        /// stops early if the advanced conditions fail validation, and any earlier service is
        /// cancelled before the new one is created.
        /// </summary>
        async void LoadDataFromServer(bool buildParam = true, bool loadMore = false, bool _keepSearchBox = false)
        {
            double? searchRangeDistance;
            Dictionary<string, string> param;

            if (!AdvSearchBox.ValidateSearchCondition())
            {
                return;
            }

            if (svc != null)
            {
                svc.Cancel();
            }

            int sort = 0;
            // Maps the list's sort field and direction to a server code: SerialNumber ascending 0
            // and descending 1, LatestLocation 2 and 3, HourMeter 4 and 5. Any other field leaves
            // 0.
            switch (ListView.DataSorting.CurrentField)
            {
                case "SerialNumber":
                    sort = ListView.DataSorting.IsIncrement ? sort = 0 : 1;
                    break;
                case "LatestLocation":
                    sort = ListView.DataSorting.IsIncrement ? 2 : 3;
                    break;
                case "HourMeter":
                    sort = ListView.DataSorting.IsIncrement ? 4 : 5;
                    break;
            }
            svc = new ReportListService();

            double? LatFromOrlParam = null;
            double? LngFromOrlParam = null;
            string searchKibanInput = null;
            searchRangeDistance = null;

            int? rdSt = null;

            // Parameters are rebuilt whenever none are saved. Otherwise only sort and paging calls
            // reuse them, and they keep the criteria of the last successful search even if the
            // boxes have changed since.
            if (LastSearchParameters == null || buildParam == true)
            {
                if (AdvSearchBox.IsSearchByRange)
                {
                    #region 測距
                    // Debug mode uses the coordinates from DebugSettings. Otherwise interaction is
                    // disabled while the location service, the permission and a GPS fix are
                    // checked, with a 2 second timeout and a desired accuracy of 100 metres. Every
                    // exit path re-enables interaction. All failures except the location-service
                    // check show the GPS-disabled message, and every failure aborts the search.
                    if (AdvSearchBox.SelectedSearchCondition == AdvMachineSearchBox.SearchRangeOption.FromMyLocation.ToString())
                    {
                        if (GlobalData.IsDebugMode)
                        {
                            LatFromOrlParam = DebugSettings.Latitude;
                            LngFromOrlParam = DebugSettings.Longitude;
                        }
                        else
                        {
                            MainPage.Shared.SetEnableInteraction(false);
                            if (!await Utility.CheckLocationServiceAsync())
                            {
                                MainPage.Shared.SetEnableInteraction(true);
                                return;
                            }

                            var locationPermission = await Utility.RequestPermissionsAsync<Permissions.LocationWhenInUse>();
                            if (locationPermission)
                            {
                                try
                                {
                                    Plugin.Geolocator.Abstractions.IGeolocator locator = CrossGeolocator.Current;
                                    locator.DesiredAccuracy = 100;
                                    Plugin.Geolocator.Abstractions.Position p = await locator.GetPositionAsync(TimeSpan.FromSeconds(2));
                                    MainPage.Shared.SetEnableInteraction(true);
                                    if (p != null)
                                    {
                                        LatFromOrlParam = p.Latitude;
                                        LngFromOrlParam = p.Longitude;
                                    }
                                    else
                                    {
                                        MessageBox.Show(string.Empty, AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK);
                                        return;
                                    }
                                }
                                catch
                                {
                                    MainPage.Shared.SetEnableInteraction(true);
                                    MessageBox.Show(string.Empty, AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK);
                                    return;
                                }
                            }
                            else
                            {
                                MainPage.Shared.SetEnableInteraction(true);
                                MessageBox.Show(string.Empty, AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK);
                                return;
                            }
                        }
                    }
                    else
                    if (AdvSearchBox.SelectedSearchCondition == AdvMachineSearchBox.SearchRangeOption.FromSelectPlace.ToString())
                    {
                        // An empty or unparsable latitude or longitude is left null without any
                        // message. Double.TryParse uses the current culture.
                        if (!string.IsNullOrEmpty(AdvSearchBox.LatSelected))
                        {
                            if (Double.TryParse(AdvSearchBox.LatSelected.Trim(), out var number))
                            {
                                LatFromOrlParam = number;
                            }
                        }
                        if (!string.IsNullOrEmpty(AdvSearchBox.LongSelected))
                        {
                            if (Double.TryParse(AdvSearchBox.LongSelected.Trim(), out var number))
                            {
                                LngFromOrlParam = number;
                            }
                        }
                    }
                    else
                    {
                        // With neither location option selected, the range search is centred on
                        // the text in SearchRangeKibanInput.
                        searchKibanInput = AdvSearchBox.SearchRangeKibanInput;
                    }

                    // Only a whole number is accepted: "5" becomes 5.0, while "2.5" or blank
                    // leaves the distance null. rdSt is set to 1 for any range search and stays
                    // null otherwise.
                    if (!string.IsNullOrEmpty(AdvSearchBox.MachineSearchRange) && Int32.TryParse(AdvSearchBox.MachineSearchRange, out var range))
                    {
                        searchRangeDistance = Convert.ToDouble(range);
                    }
                    rdSt = 1;


                    #endregion
                }
                string machineType = null;
                // Both boxes checked gives "0,1", only excavator gives "0", only road machine
                // gives "1", and neither gives null.
                if (AdvSearchBox.ExcavatorChecked && AdvSearchBox.RoadMachineChecked)
                {
                    machineType = "0,1";

                }
                else
                {
                    machineType = AdvSearchBox.ExcavatorChecked ? "0" : AdvSearchBox.RoadMachineChecked ? "1" : null;
                }


                param = svc.BuildParameter((int)SimpleSearchBox.MatchType, sort, (int)GlobalData.SearchSetting, GlobalData.CustomerNamePrioritySetting, SimpleSearchBox.Keyword, null,
                    AdvSearchBox.ManufacturerSNFrom, AdvSearchBox.ManufacturerSNTo, AdvSearchBox.CustomerManagerNoFrom, AdvSearchBox.CustomerManagerNoTo, machineType, AdvSearchBox.ScmModel,
                    AdvSearchBox.customerName,
                    AdvSearchBox.WarningLevelSelected.InfoId, AdvSearchBox.WarningDateFrom, AdvSearchBox.WarningDateTo,
                    AdvSearchBox.IsFavorite, AdvSearchBox.HourMeterFrom, AdvSearchBox.HourMeterTo, AdvSearchBox.DealerSelected.InfoId, AdvSearchBox.FuelLevelSelected.InfoId, AdvSearchBox.DefLevelSelected.InfoId,
                    AdvSearchBox.ToukatsubuSelected.InfoId, AdvSearchBox.KyotenSelected.InfoId, AdvSearchBox.ServiceKoujyouSelected.InfoId,
                    LatFromOrlParam, LngFromOrlParam, searchKibanInput, searchRangeDistance, rdSt, 1, (int)GlobalData.DeviceLanguage);
            }
            else
            {
                // Paging asks for the record after those already loaded: with 50 machines loaded,
                // startRecord becomes "51". A sort change restarts at "1" with the new sortFlg and
                // keeps the other keys.
                if (loadMore)
                {
                    param = LastSearchParameters;
                    param["startRecord"] = (Machines.Count + 1).ToString();
                }
                else
                {
                    param = LastSearchParameters;
                    param["startRecord"] = "1";
                    param["sortFlg"] = sort.ToString();
                }

            }

            svc.SearchMachines(delegate (ServiceBase sender, ErrorCode errorCode, object Data)
            {
                // Load-more results are appended on the main thread to the existing Machines
                // instance, so both views see them, and then both lists are reloaded.
                if (errorCode == ErrorCode.OK)
                {
                    List<Machine> list = (List<Machine>)Data;
                    if (loadMore)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (list != null && list.Count > 0)
                            {
                                foreach (var o in list)
                                {
                                    Machines.Add(o);
                                }
                                this.ListView.ListViewController.ReloadData();
                                this.MapView.ListView.ReloadData();
                            }
                        });
                    }
                    else
                    {
                        // A fresh result replaces Machines through the setter, updates the title
                        // count and the map's range data, and forces the map view for range
                        // searches. When the search came from the search button, the box is
                        // closed.
                        if (list != null && list.Count > 0)
                        {
                            topBar.ScreenTitle = string.Format("{0}({1})", AppResources.Report_ScreenTitle, svc.MachineCount);
                            ItemCount = svc.MachineCount;
                            MapView.RangeSearchingDistance = searchRangeDistance;
                            MapView.SearchMachineRangeFromIdo = svc.SearchRangeFromIdo;
                            MapView.SearchMachineRangeFromKeido = svc.SearchRangeFromKeido;
                            Machines = new ObservableCollection<object>(list);
                            if (AdvSearchBox.IsSearchByRange)
                            {
                                topBar.ViewType = TopBar.ViewTypeValues.Map;
                            }
                            if (topBar.ViewType == TopBar.ViewTypeValues.Grid)
                            {
                                SwapContent(ListView);
                            }
                            else
                            {
                                MapView.InitMapPosition();
                                SwapContent(MapView, true);
                            }

                            if (_keepSearchBox)
                            {
                                topBar.SearchState = TopBar.SearchStateValues.Closed;
                                SlideSimpleSearchBoxAsync();
                            }

                            OnPropertyChanged(nameof(IsShowBottomBar));

                        }
                        else
                        {
                            // An empty result reopens the search box, removes both views from
                            // Root, clears Machines and the title count, and reports that no
                            // machine was found.
                            if (_keepSearchBox)
                            {
                                topBar.SearchState = TopBar.SearchStateValues.Openning;
                                SlideSimpleSearchBoxAsync();
                            }
                            ItemCount = 0;
                            if (Root.Children.Contains(MapView))
                            {
                                Root.Children.Remove(MapView);
                            }
                            if (Root.Children.Contains(ListView))
                            {
                                Root.Children.Remove(ListView);
                            }
                            Machines = new ObservableCollection<object>();
                            topBar.ScreenTitle = AppResources.Report_ScreenTitle;
                            MessageBox.Show(string.Empty, AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK);
                        }
                    }
                    // Saved for any OK response, including empty results and load-more pages, so
                    // later sort and paging calls start from these parameters.
                    LastSearchParameters = param;
                }
                else
                {
                    //卡幅エラー時と位置情報不存在エラー時と、ケースはKeep SearchBoxになる
                    if ((errorCode == ErrorCode.Data_Big_Error || errorCode == ErrorCode.Center_Location_Not_Found) && _keepSearchBox == true)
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
                    if (Root.Children.Contains(MapView))
                    {
                        Root.Children.Remove(MapView);
                    }
                    if (Root.Children.Contains(ListView))
                    {
                        Root.Children.Remove(ListView);
                    }
                    Machines = new ObservableCollection<object>();
                    topBar.ScreenTitle = AppResources.Report_ScreenTitle;
                }
            }, param);
        }

        /// <summary>
        /// Re-runs the saved search with the new sort code from record 1. Fresh parameters are
        /// built only if no search has succeeded yet.
        /// </summary>
        private void DataSorting_SortChanged()
        {
            LoadDataFromServer(false);
        }

        void ListView_LoadMoreEvent()
        {
            // Pages only while fewer machines are loaded than the server total: with 50 of 120
            // loaded, it asks for records from 51.
            if (Machines.Count < ItemCount)
            {
                LoadDataFromServer(false, true);
            }
        }
        #endregion

        #region 画面遷移・イベント
        void SimpleSearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Search");
            // Checks the backing field so that a missing map is not created just to clear its pin.
            if (_MapView != null && _MapView.GoogleMap.SelectedPin != null)
            {
                MapView.GoogleMap.SelectedPin = null;
            }
            // Passes _keepSearchBox so that a search with results closes the simple box and an
            // empty one reopens it.
            LoadDataFromServer(_keepSearchBox: true);
        }

        void TopBar_SearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_SearchClicked");
            // Applies whatever SearchState the top bar holds when this runs.
            SlideSimpleSearchBoxAsync();
        }

        void TopBar_ViewTypeClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_ViewTypeClicked");
            if (Machines == null)
            {
                return;
            }
            // The search box is always closed. The views are swapped only when results exist,
            // otherwise only the bottom bar visibility is refreshed.
            topBar.SearchState = TopBar.SearchStateValues.Closed;
            SlideSimpleSearchBoxAsync();
            if (Machines != null && Machines.Count > 0)
            {
                if (topBar.ViewType == TopBar.ViewTypeValues.Grid)
                {
                    SwapContent(ListView);
                }
                else
                {
                    MapView.InitMapPosition();
                    // No moveToFirst here, yet SwapContent still centres on the first machine when
                    // the map is newly inserted with results.
                    SwapContent(MapView);
                }
            }
            OnPropertyChanged(nameof(IsShowBottomBar));
        }

        async void SimpleSearchBox_AdvConditionClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "SimpleSearchBox_AdvConditionClicked");
            // Slides the advanced box in or out according to
            // SimpleSearchBox.IsShowingAdvSearchBox.
            await SlideAdvSearchBoxAsync();
        }

        void GoogleMap_SelectedPinChanged(object sender, SelectedPinChangedEventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GoogleMap_SelectedPinChanged");
            Machine machine = null;
            // A selected pin's Tag is cast to double and used to look up the machine by serial
            // number, and any previous route target is cleared first. Deselecting leaves the
            // machine null, and the route bar stays visible only while a machine or a route target
            // remains.
            if (MapView.GoogleMap.SelectedPin != null && !string.IsNullOrEmpty(MapView.GoogleMap.SelectedPin.Tag.ToString()))
            {
                grdRouteTop.CurrentRouteTo = null;
                machine = MapView.SearchBySerialNumber((double)MapView.GoogleMap.SelectedPin.Tag);
            }
            grdRouteTop.CurrentMachine = machine;
            grdRouteTop.IsVisible = grdRouteTop.CurrentMachine != null || grdRouteTop.CurrentRouteTo != null;
        }

        void ResetSearchClicked(object sender, EventArgs e)
        {
            // Clears only the keyword; the advanced conditions are left untouched.
            this.SimpleSearchBox.Keyword = null;
        }
        #endregion
    }
}
