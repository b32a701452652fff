/*
 * Drives a machine search screen that sends search conditions to the server and shows the returned
 * machines either as a Google map or as a list, switching between them with a short fade. A search
 * starts from the simple search box, an automatic search on load, a sort change or a load-more
 * request, and every path goes through LoadDataFromServer, which builds or reuses a parameter
 * dictionary and hands a callback to a PeriodicServiceList request. The callback fills the shared
 * Machines collection, updates the title count and decides which view to show.
 * LastSearchParameters, ItemCount and the current request object carry state between searches, so
 * sorting and paging only work after one search has succeeded.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using Zenvilix.Libs.Controllers;
using CyvoBex.Pages.UC;
using CyvoBex.Commons;
using CyvoBex.Pages.UC.PeriodicService;
using CyvoBex.Services;
using CyvoBex.Models;
using CyvoBex.Resources;
using Plugin.Geolocator;




namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PeriodicServicePage : PageBase
    {
        public PeriodicServicePage()
        {
            // Binding this page to Data
            BindingContext = this;
            // The page binds to itself, so XAML bindings such as IsShowBottomBar read properties
            // of this class directly.
            SupportDeviceOrientation = DeviceOrientation.All;
            // InitializeComponent must run before topBar, AdvSearchBox and the other named XAML
            // elements are used below, or they are still null.
            InitializeComponent();

            // Bind Tap-Event for Google Map
            MapView.GoogleMap.SelectedPinChanged += GoogleMap_SelectedPinChanged;

            // Reading MapView on the line above already created the map view through its lazy
            // getter, so the pin handler is attached once for the page's lifetime.
            topBar.ScreenTitle = AppResources.PeriodicServiceSearch_ScreenTitle;

            // Keeps the simple search box in step with the customer management name chosen in the
            // advanced box, so both show the same value.
            AdvSearchBox.SetDataCustomerManagementName += (sender, e) =>
            {
                SimpleSearchBox.DataCustomerManagementName = AdvSearchBox.DataCustomerManagementName;
            };
        }

        /// <summary>
        /// Computed value with no backing field, so bindings only see a change when code raises
        /// PropertyChanged for it by name, as the search callback and the view type handler do.
        /// </summary>
        public bool IsShowBottomBar
        {
            get
            {
                return this.topBar != null && this.topBar.ViewType == TopBar.ViewTypeValues.Grid;
            }
        }

        // Data
        ObservableCollection<object> _Machines;
        /// <summary>
        /// The getter lazily creates an empty collection, so callers never get null from it. Only
        /// the setter pushes the collection to both views, so replacing it is the way to refresh
        /// the map and list together, while Add on the existing collection relies on the views
        /// observing it.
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
                // Reading Machines here returns the value just stored, so both views share one
                // collection instance with the page.
                MapView.Machines = Machines;
                ListView.Machines = Machines;
                OnPropertyChanged();
            }
        }

        // GUIs
        MapView _MapView;
        /// <summary>
        /// Created on first access and reused afterwards; it is not placed into Root here, that
        /// only happens in SwapContent.
        /// </summary>
        private MapView MapView
        {
            get
            {
                if (this._MapView == null)
                {
                    this._MapView = new MapView();
                    Grid.SetRow(_MapView,0);
                    // The map spans four grid rows starting at row 0, so it fills the whole
                    // content area, unlike the list, which spans rows 1 and 2.
                    Grid.SetRowSpan(_MapView, 4);
                    _MapView.HorizontalOptions = LayoutOptions.Fill;
                    _MapView.VerticalOptions = LayoutOptions.Fill;
                    // The route bar is handed to the map so the map can work with the same bar the
                    // pin handler shows and hides.
                    _MapView.ActionBar = this.grdRouteTop;
                    this._MapView.GoogleMap.MyLocationEnabled = true;
                    // The user's location dot is drawn, but the built-in button that recenters on
                    // it is hidden.
                    this._MapView.GoogleMap.UiSettings.MyLocationButtonEnabled = false;
                }
                return _MapView;
            }
        }
        MachinesListView _ListView;
        /// <summary>
        /// Lazily built like MapView; on creation it subscribes the sort and load-more handlers, so
        /// those events are wired exactly once.
        /// </summary>
        private MachinesListView ListView
        {
            get
            {
                if (this._ListView == null)
                {
                    this._ListView = new MachinesListView();
                    Grid.SetRow(_ListView, 1);
                    Grid.SetRowSpan(_ListView, 2);
                    _ListView.HorizontalOptions = LayoutOptions.Fill;
                    _ListView.VerticalOptions = LayoutOptions.Fill;
                    this._ListView.DataSorting.SortChanged += DataSorting_SortChanged;
                    this._ListView.LoadMoreEvent += ListView_LoadMoreEvent;
                    // Gives the new list the page's current collection, which the Machines setter
                    // later replaces on each fresh search.
                    this._ListView.Machines = this.Machines;
                }
                return _ListView;

            }
        }

        /// <summary>
        /// Request object of the latest search; replaced on each call to LoadDataFromServer and
        /// cancelled when the page disposes its data.
        /// </summary>
        private PeriodicServiceList svc;
        /// <summary>
        /// Parameters of the last successful search, reused and edited in place for sort changes
        /// and load-more paging.
        /// </summary>
        public Dictionary<string, string> LastSearchParameters;
        /// <summary>
        /// Total number of matching machines reported by the server, used to stop load-more once
        /// the collection holds that many.
        /// </summary>
        private int ItemCount;

        public override void OnAppeared()
        {
            base.OnAppeared();
            this.bottomBar.ResetButtons();
        }

        /// <summary>
        /// Resets the search UI to the simple box open with the advanced box hidden each time data
        /// is loaded.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();
            this.topBar.SearchState = TopBar.SearchStateValues.Openning;
            this.grdAdvSearchBox.IsVisible = false;
            this.SimpleSearchBox.IsShowingAdvSearchBox = false;
            this.SimpleSearchBox.Opacity = 1;
            this.SimpleSearchBox.IsVisible = true;
            AdvSearchBox.InitData();

            //Auto search machine when back from other page.
            if (GlobalData.AutoSearchFlg)
            {
                // Runs the same search as a user tap, with null sender and args, which the handler
                // does not read.
                SimpleSearchClicked(null,null);
            }
        }

        public override void OnDisposeData()
        {
            base.OnDisposeData();
            this.MapView.OnDisposeData();
            if (this.svc != null)
            {
                // Cancels any request still in flight and drops the reference, so OnDisposeData
                // leaves no current request.
                this.svc.Cancel();
                this.svc = null;
            }
        }

        public override void OnSleep()
        {
            base.OnSleep();
            // The map receives app sleep and resume events directly from the page.
            this.MapView.OnSleep();
        }

        public override void OnResume()
        {
            base.OnResume();
            this.MapView.OnResume();
        }

        /// <summary>
        /// Swap main content with animation
        /// </summary>
        /// <param name="inUC"></param>
        private async void SwapContent(UCBase inUC, bool moveToFirst = false)
        {
            // Stays null when nothing needs fading out, which leads to a plain insert without
            // animation.
            UCBase outUC = null;

            if (inUC == ListView)
            {
                // Moving to the list hides the route bar, since that bar belongs to the map view.
                grdRouteTop.IsVisible = false;
            }


            // Check the same page
            if (Root.Children.Contains(inUC))
            {
                // The view is already shown, so no swap happens; the page is re-enabled and the
                // map may only recenter on the first machine.
                if (inUC == MapView && moveToFirst)
                {
                    ((MapView)inUC).MoveToFirst();
                }
                this.IsEnabled = true;
                return;
            }
            else if (inUC == MapView && Root.Children.Contains(ListView))
            {
                outUC = ListView;
            }
            else if (inUC == ListView && Root.Children.Contains(MapView))
            {
                outUC = MapView;
            }

            // Play animation for MapView or ListView
            if (inUC != null && outUC != null)
            {
                // Cross-fade: the new view is inserted at index 1 while fully transparent, the old
                // view fades out over 100 ms, the new one fades in over 100 ms, and only then is
                // the old view removed.
                inUC.Opacity = 0;
                Root.Children.Insert(1, inUC);
                await outUC.FadeTo(0, 100);
                await inUC.FadeTo(1, 100);
                Root.Children.Remove(outUC);
            }
            else if (outUC == null)
            {
                // No view to replace, e.g. the first search or after an empty result removed both
                // views, so the new view goes straight in at index 0, fully visible.
                inUC.Opacity = 1;
                Root.Children.Insert(0, inUC);
            }

            // Update Map for Fixed route
            if (outUC == MapView)
            {
                // Leaving the map clears its route stage, so a route drawn on the map does not
                // remain when the map is shown again.
                MapView.ClearRouterStage();
            }

            // Force move Map
            if (inUC == MapView && Machines != null && Machines.Count > 0)
            {
                // Posting the recentering onto the main thread queues it instead of running it
                // inline during the swap.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ((MapView)inUC).MoveToFirst();
                });
            }
        }

        /// <summary>
        /// Slide up/down SimpleSearchBox
        /// </summary>
        private void SlideSimpleSearchBoxAsync()
        {
            // Runs synchronously: it only changes visibility to match topBar.SearchState, so
            // callers set SearchState first. A state already matching the current visibility, or
            // any other state value, changes nothing.
            switch (this.topBar.SearchState)
            {
                case TopBar.SearchStateValues.Closed:
                    if (this.SimpleSearchBox.IsVisible)
                    {
                        // Closing hides the advanced box together with the simple box and clears
                        // the flag that says the advanced box is open.
                        this.grdAdvSearchBox.IsVisible=false;
                        this.SimpleSearchBox.IsVisible = false;
                        this.SimpleSearchBox.IsShowingAdvSearchBox = false;
                    }
                    break;

                case TopBar.SearchStateValues.Openning:
                    // Opening always shows the simple box with the advanced box collapsed.
                    if (!this.SimpleSearchBox.IsVisible)
                    {
                        this.grdAdvSearchBox.IsVisible = false;
                        this.SimpleSearchBox.IsShowingAdvSearchBox = false;
                        this.SimpleSearchBox.IsVisible = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Slide up/down advSearchBox
        /// </summary>
        private async Task SlideAdvSearchBoxAsync()
        {
            //hide UC object exceeds beyond range
            this.grdAdvSearchBox.IsClippedToBounds = false;
            this.grdAdvSearchBox.IsClippedToBounds = true;
            
            // The direction of the slide follows IsShowingAdvSearchBox: true slides the box down
            // into view, false slides it up and out.
            if(this.SimpleSearchBox.IsShowingAdvSearchBox)
            {
                // The box stays transparent while its grid becomes visible and while it is moved
                // above the top edge, so it never shows briefly at its final position.
                AdvSearchBox.Opacity = 0;
                this.grdAdvSearchBox.IsVisible = true;
                // Short pause after making the grid visible, before the box's Bounds are read for
                // the start position.
                await Task.Delay(50);
                // Start position is one full box height above the top, e.g. a 300-unit-high box
                // starts at y = -300 and animates to y = 0 over 250 ms.
                AdvSearchBox.Layout(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height));
                AdvSearchBox.Opacity = 1;
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, 0, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250); 
            }
            else
            {
                // Slides the box up by its own height over 250 ms, and only hides the grid after
                // the animation finishes.
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
                this.grdAdvSearchBox.IsVisible = false;
            }
        }



        /// <summary>
        /// Load machine list from Server
        /// </summary>
        /// <param name="buildParam">Generate search parameters from UI, true : generate, false : use param from LastSearchParameters</param>
        private async void LoadDataFromServer(bool buildParam = true, bool loadMore = false, bool _keepSearchBox = false)
        {

            // Invalid advanced conditions stop the search before any request is made or any state
            // is changed.
            if(!AdvSearchBox.ValidateSearchCondition())
            {
                return;
            }


            // Cancel past search
            if(this.svc != null)
            {
                // Only the latest request is kept; the previous one is cancelled before its object
                // is replaced below.
                this.svc.Cancel();
            }


            //Determine sortkind
            int sort = 0;
            // Maps the list's sort column and direction to the server sort code: SerialNumber
            // gives 0 ascending or 1 descending, LatestLocation gives 2 or 3, Model gives 6 or 7,
            // and any other field leaves 0. For example Model descending sends 7.
            switch (this.ListView.DataSorting.CurrentField)
            {
                case "SerialNumber":
                    if (this.ListView.DataSorting.IsIncrement) sort = 0;
                    else sort = 1;
                    break;
                case "LatestLocation":
                    if (this.ListView.DataSorting.IsIncrement) sort = 2;
                    else sort = 3;
                    break;
                case "Model":
                    if (this.ListView.DataSorting.IsIncrement) sort = 6;
                    else sort = 7;
                    break;
                default:
                    break;
            }

            // Create new PeriodicServiceList instance
            this.svc = new PeriodicServiceList();

            double? idoInput = null, keidoInput = null;
            string searchKibanInput = null;
            double? searchRangeDistance = null;
            string partsNo = null;
            int? searchRangeUnit = null;
            Dictionary<string, string> param;

            // A fresh parameter set is built when asked or when no earlier search exists, so a
            // sort or load-more call before any successful search still builds from the UI.
            if (LastSearchParameters == null || buildParam)
            {
                // ==Build Parameters==
                if (AdvSearchBox.IsNotice || AdvSearchBox.IsNowDue)
                {
                    // The parts number is only sent when the notice or now-due filter is on;
                    // otherwise it stays null.
                    partsNo = AdvSearchBox.PartsNo;
                    var partsContype = AdvSearchBox.PartsContype;//no call to api
                }
                if (AdvSearchBox.IsSearchByRange)
                {
                    //get lat and long -----------------------------------------------------
                    if (AdvSearchBox.SelectedSearchCondition == AdvMachineSearchBox.SearchRangeOption.FromMyLocation.ToString())//GPS
                    {
                        // Debug mode uses fixed coordinates from DebugSettings and skips the
                        // location service, permission and GPS steps entirely.
                        if (GlobalData.IsDebugMode)
                        {
                            idoInput = DebugSettings.Latitude;
                            keidoInput = DebugSettings.Longitude;
                        }
                        else
                        {
                            // User interaction is blocked while the location is obtained; each
                            // exit path below turns it back on before returning or continuing.
                            MainPage.Shared.SetEnableInteraction(false);

                            // With the location service off, the search is abandoned silently
                            // apart from re-enabling interaction.
                            if (!await Utility.CheckLocationServiceAsync())
                            {
                                MainPage.Shared.SetEnableInteraction(true);
                                return;
                            }

                            if (await Utility.RequestPermissionsAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>())
                            {
                                try
                                {
                                    var locator = CrossGeolocator.Current;
                                    // Asks for about 100 m accuracy and waits at most two seconds
                                    // for a fix.
                                    locator.DesiredAccuracy = 100;
                                    //Radar location
                                    var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(2));
                                    MainPage.Shared.SetEnableInteraction(true);

                                    if (position != null)
                                    {
                                        idoInput = position.Latitude;
                                        keidoInput = position.Longitude;
                                    }
                                    else
                                    {
                                        // No position means no range center, so the GPS message is
                                        // shown and no search is sent.
                                        MessageBox.Show("", AppResources.Common_GPS_Disabled
                                                , MessageBox.ButtonType.OK
                                                , null, null, null, null, null
                                                , MessageBox.MessageTypes.QuestionDialog);
                                        return;
                                    }
                                }
                                catch
                                {
                                    // Any exception from the geolocator is treated the same as a
                                    // missing position.
                                    MainPage.Shared.SetEnableInteraction(true);

                                    MessageBox.Show("", AppResources.Common_GPS_Disabled
                                            , MessageBox.ButtonType.OK
                                            , null, null, null, null, null
                                            , MessageBox.MessageTypes.QuestionDialog);
                                    return;
                                }
                            }
                            else
                            {
                                // Location permission denied also ends the search with the GPS
                                // message.
                                MainPage.Shared.SetEnableInteraction(true);
                                MessageBox.Show("", AppResources.Common_GPS_Disabled
                                            , MessageBox.ButtonType.OK
                                            , null, null, null, null, null
                                            , MessageBox.MessageTypes.QuestionDialog);
                                return;
                            }
                        }
                    }
                    else if (AdvSearchBox.SelectedSearchCondition == AdvMachineSearchBox.SearchRangeOption.FromSelectPlace.ToString())
                    {
                        double ido2;
                        double keido2;

                        // Latitude and longitude of a chosen place are parsed separately after
                        // trimming; an empty or unparsable value leaves that coordinate null while
                        // the other may still be set.
                        if (!string.IsNullOrEmpty(AdvSearchBox.LatSelected) && double.TryParse(AdvSearchBox.LatSelected.Trim(), out ido2))
                        {
                            idoInput = ido2;
                        }
                        if (!string.IsNullOrEmpty(AdvSearchBox.LongSelected) && double.TryParse(AdvSearchBox.LongSelected.Trim(), out keido2))
                        {
                            keidoInput = keido2;
                        }
                    }
                    else
                    {
                        // Neither GPS nor a chosen place: the range center is given by this input
                        // instead of coordinates.
                        searchKibanInput = AdvSearchBox.SearchRangeKibanInput;
                    }
                    //----------------------------

                    //singerange value
                    int range;
                    // The range must parse as an integer; for example "50" becomes 50.0, while
                    // "abc" or an empty value leaves the distance null.
                    if (!string.IsNullOrEmpty(AdvSearchBox.MachineSearchRange) && int.TryParse(AdvSearchBox.MachineSearchRange, out range))
                    {
                        searchRangeDistance = double.Parse(range.ToString());
                    }
         
                }

                string workCategory = null;
   
                // Both machine types checked send "0,1"; only excavators send "0", only road
                // machines "1", and neither sends null so no type filter is set.
                if (AdvSearchBox.ExcavatorChecked && AdvSearchBox.RoadMachineChecked)
                {
                    workCategory = "0,1";
                }
                else
                {
                    workCategory = AdvSearchBox.ExcavatorChecked ? "0" : AdvSearchBox.RoadMachineChecked ? "1" : null;
                }
                //Parameters
                param = this.svc.BuildParameter((int)SimpleSearchBox.MatchType, sort,
                    (int)GlobalData.SearchSetting,
                    GlobalData.CustomerNamePrioritySetting,
                    SimpleSearchBox.Keyword,
                    null,
                    AdvSearchBox.ManufacturerSNFrom, 
                    AdvSearchBox.ManufacturerSNTo, 
                    AdvSearchBox.CustomerManagerNoFrom, 
                    AdvSearchBox.CustomerManagerNoTo, 
                    workCategory , 
                    AdvSearchBox.ScmModel, 
                    AdvSearchBox.customerName, 
                    AdvSearchBox.FuelLevelSelected.InfoId, 
                    AdvSearchBox.DefLevelSelected.InfoId, 
                    AdvSearchBox.HourMeterFrom, 
                    AdvSearchBox.HourMeterTo, 
                    AdvSearchBox.DealerSelected.InfoId, 
                    AdvSearchBox.ToukatsubuSelected.InfoId, 
                    AdvSearchBox.KyotenSelected.InfoId, 
                    AdvSearchBox.ServiceKoujyouSelected.InfoId, 
                    AdvSearchBox.WarningLevelSelected.InfoId, 
                    AdvSearchBox.WarningDateFrom, 
                    AdvSearchBox.WarningDateTo,
                    AdvSearchBox.IsNotice,
                    AdvSearchBox.IsNowDue,
                    partsNo,
                    AdvSearchBox.IsFavorite,
                    idoInput,
                    keidoInput,
                    searchKibanInput,
                    searchRangeDistance,
                    (double?)searchRangeUnit,
                    1);
                // The list receives the warning code and date range alongside the new parameters,
                // but only when the parameters are rebuilt from the UI.
                this.ListView.WarningCode = AdvSearchBox.WarningCode;
                this.ListView.WarningDateFrom = AdvSearchBox.WarningDateFrom;
                this.ListView.WarningDateTo = AdvSearchBox.WarningDateTo;
            }
            else
            {
                // Reuse edits the stored dictionary itself, so param and LastSearchParameters are
                // the same object.
                param = this.LastSearchParameters;
                if (loadMore)
                {
                    // Paging continues after the rows already held: with 50 machines loaded the
                    // next request starts at record 51, keeping the stored sort code.
                    this.LastSearchParameters["startRecord"] = (this.Machines.Count + 1).ToString();
                }
                else
                {
                    // A sort change restarts from the first record with the newly chosen sort
                    // code.
                    this.LastSearchParameters["startRecord"] = "1";
                    this.LastSearchParameters["sortFlg"] = sort.ToString();
                }

            }



            this.svc.SearchMachines((sender, errorCode, Data) =>
            {
                // this function is Non-UI Thread!
                if (errorCode == ErrorCode.OK)
                {
                    // Data is cast directly to a list of Machine; a null list is handled in each
                    // branch below.
                    List<Machine> list = (List<Machine>)Data;

                    // Callback for LoadMore requests
                    if (loadMore)
                    {
                        // Load-more results are appended on the main thread to the existing
                        // collection, then both the list and the map's list reload, without
                        // resetting the title or the view.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (list != null && list.Count > 0)
                            {
                                foreach (Machine m in list)
                                {
                                    this.Machines.Add(m);
                                }
                                this.ListView.ListViewController.ReloadData();
                                this.MapView.ListView.ReloadData();
                            }
                        });
                    }
                    else if (list != null && list.Count > 0)
                    {
                        // The title shows the server's total, not the number of rows returned,
                        // e.g. the title followed by "(120)" even when only the first page
                        // arrived.
                        this.topBar.ScreenTitle = string.Format("{0}({1})", AppResources.PeriodicServiceSearch_ScreenTitle, this.svc.MachineCount);
                        ItemCount = this.svc.MachineCount;

                        // The map gets the range distance and the center the server reports, so it
                        // can show the searched area.
                        this.MapView.RangeSearchingDistance = searchRangeDistance;
                        this.MapView.SearchMachineRangeFromIdo = this.svc.SearchRangeFromIdo;
                        this.MapView.SearchMachineRangeFromKeido = this.svc.SearchRangeFromKeido;

                        // Assigning a new collection goes through the setter, which hands it to
                        // both the map and the list.
                        this.Machines = new ObservableCollection<object>(list);
                        if (AdvSearchBox.IsSearchByRange)
                        {
                            // A range search always switches to the map view, whatever view was
                            // chosen before.
                            this.topBar.ViewType = TopBar.ViewTypeValues.Map;
                        }
                        // Update UIs/
                        if (this.topBar.ViewType == TopBar.ViewTypeValues.Grid)
                        {
                            this.SwapContent(this.ListView);
                        }
                        else
                        {
                            this.MapView.InitMapPosition();
                            this.SwapContent(this.MapView, true);
                        }
                        // Only a search started from the search box closes the box after a hit;
                        // sort and load-more calls leave it as it is.
                        if (_keepSearchBox)
                        {
                            topBar.SearchState = TopBar.SearchStateValues.Closed;
                            SlideSimpleSearchBoxAsync();
                        }
                        this.OnPropertyChanged("IsShowBottomBar");
                    }
                    else
                    {
                        // No machines found: the search box reopens so the user can change the
                        // conditions.
                        if (_keepSearchBox)
                        {
                            topBar.SearchState = TopBar.SearchStateValues.Openning;
                            SlideSimpleSearchBoxAsync();
                        }
                        this.ItemCount = 0;


                        //not remove and add child again solve refresh ios infinit flash
                        if (this.Root.Children.Contains(this.MapView))
                        {
                            // Both result views are taken out of Root, so the next successful
                            // search inserts a view without animation.
                            this.Root.Children.Remove(this.MapView);
                        }
                        //not remove and add child again solve refresh ios infinit flash
                        if (this.Root.Children.Contains(this.ListView))
                        {
                            this.Root.Children.Remove(this.ListView);
                        }

                        // The page returns to an empty collection and the plain title before the
                        // no-machine message is shown.
                        this.Machines = new ObservableCollection<object>();
                        this.topBar.ScreenTitle = AppResources.PeriodicServiceSearch_ScreenTitle;

                        MessageBox.Show("", AppResources.MachineSearch_No_Machine
                                        , MessageBox.ButtonType.OK
                                        , null, null, null, null, null
                                        , MessageBox.MessageTypes.QuestionDialog);
                    }
                    // Stored only when the request returned OK, including empty results and
                    // load-more pages, so a failed request keeps the previous parameters.
                    LastSearchParameters = param;
                }
                else
                {
                    // For these two error codes the search box reopens; any other error closes it,
                    // and in both cases only when the search started from the search box.
                    if ((errorCode == ErrorCode.Data_Big_Error || errorCode == ErrorCode.Center_Location_Not_Found) && _keepSearchBox)
                    {
                        topBar.SearchState = TopBar.SearchStateValues.Openning;
                        SlideSimpleSearchBoxAsync();
                    }
                    else if (_keepSearchBox)
                    {
                        topBar.SearchState = TopBar.SearchStateValues.Closed;
                        SlideSimpleSearchBoxAsync();
                    }

                    // Every error clears the count, removes both views and resets the collection
                    // and title, like an empty result but without a message.
                    this.ItemCount = 0;



                    //not remove and add child again solve refresh ios infinit flash

                    if (this.Root.Children.Contains(this.MapView))
                    {
                        this.Root.Children.Remove(this.MapView);
                    }

                    //not remove and add child again solve refresh ios infinit flash
                    if (this.Root.Children.Contains(this.ListView))
                    {
                        this.Root.Children.Remove(this.ListView);
                    }

                    this.Machines = new ObservableCollection<object>();
                    this.topBar.ScreenTitle = AppResources.PeriodicServiceSearch_ScreenTitle;
                }
            },
            param);
        }

        // Sort order changed
        void DataSorting_SortChanged()
        {
            // Re-runs the last search with the new sort code from the first record, without
            // rebuilding parameters from the UI and without touching the search box.
            this.LoadDataFromServer(false, false, false);

              
            
        }

        void ListView_LoadMoreEvent()
        {
            // Requests more only while fewer machines are held than the server total, e.g. 50 of
            // 120 loads more, 120 of 120 does not.
            if (this.Machines.Count < ItemCount)
            {
                this.LoadDataFromServer(false, true, false);
            }
        }

        // Search Cliecked
        void SimpleSearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Search");

            // Remove current pin on map
            if (_MapView != null)
            {
                // Clears any selected pin first, which fires the pin handler and hides the route
                // bar when no route target is set.
                if (_MapView.GoogleMap.SelectedPin != null)
                {
                    MapView.GoogleMap.SelectedPin = null;
                }
            }

            // Builds parameters from the current UI, starts from the first record and lets the
            // result open or close the search box.
            this.LoadDataFromServer(true, false,true);
        }

        // TopBar "Search" tapped
        void TopBar_SearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_SearchClicked");
            // The top bar's SearchState decides whether the simple box opens or closes.
            SlideSimpleSearchBoxAsync();
        }

        // TopBar swap display tapped
        void TopBar_SwapDisplayClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_ChangeTypeClicked");
            this.UpdateSwapDisplay();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // Size changes, including rotation, reapply the column display rule below.
            this.UpdateSwapDisplay();
        }

        void UpdateSwapDisplay()
        {
            // Portrait uses the column choice from the top bar; any other orientation shows all
            // columns.
            if (this.CurrentOrientation == DeviceOrientation.Portrait)
            {
                this.ListView.CurrentSwapDisplayValues = this.topBar.SwapDisplay;
            }
            else
            {
                this.ListView.CurrentSwapDisplayValues = TopBar.SwapDisplayValues.All;
            }
        }

        // TopBar view type tapped
        void TopBar_ViewTypeClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_ViewTypeClicked");
            if(Machines == null)
            {
                return;
            }
            // Switching the view type always closes the search box first.
            this.topBar.SearchState = TopBar.SearchStateValues.Closed;
            SlideSimpleSearchBoxAsync();
            // Views only swap when there are results; with an empty collection only the search box
            // and bottom bar state change.
            if (Machines != null && Machines.Count > 0)
            {
                if (this.topBar.ViewType == TopBar.ViewTypeValues.Grid)
                {
                    this.SwapContent(ListView);

                }
                else
                {
                    // The map position is initialised before the swap, and SwapContent recenters
                    // on the first machine since there are results.
                    this.MapView.InitMapPosition();
                    this.SwapContent(MapView);
                }
            }
            // Raised here because the bottom bar depends on the view type just changed.
            this.OnPropertyChanged("IsShowBottomBar");
        }

        // SimpleSearchBox advanced condition tapped
        async void SimpleSearchBox_AdvConditionClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "SimpleSearchBox_AdvConditionClicked");
            // The advanced box slides in or out according to the simple box's
            // IsShowingAdvSearchBox flag.
            await SlideAdvSearchBoxAsync();
        }

        // Machine marker ckicked
        void GoogleMap_SelectedPinChanged(object sender, SelectedPinChangedEventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GoogleMap_SelectedPinChanged");
            Machine machine = null;
            if (MapView.GoogleMap.SelectedPin != null &&
                !string.IsNullOrEmpty(MapView.GoogleMap.SelectedPin.Tag.ToString()))
            {
                // The pin's Tag is read as a double and used to find the machine on the map by
                // serial number; no match leaves machine null.
                machine = MapView.SearchBySerialNumber((double)MapView.GoogleMap.SelectedPin.Tag);
            }

            if (machine != null)
            {
                this.grdRouteTop.CurrentMachine = machine;
            }
            else
            {
                this.grdRouteTop.CurrentMachine = null;
            }

            // The route bar stays visible while either a selected machine or a route target
            // exists, so deselecting a pin keeps it open if a route target is set.
            if (this.grdRouteTop.CurrentMachine!=null || this.grdRouteTop.CurrentRouteTo!= null)
            {
                this.grdRouteTop.IsVisible = true;
            }
            else
            {
                this.grdRouteTop.IsVisible = false;
            }


        }

        void ResetSearchClicked(object sender, EventArgs e)
        {
            // Only the keyword is cleared; advanced conditions and the current results stay as
            // they are.
            SimpleSearchBox.Keyword = null;
        }
    }
}
