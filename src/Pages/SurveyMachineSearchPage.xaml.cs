/*
 * Searches the server for survey machines and shows the results as a list or on a map, switching
 * between the two inside the Root grid. Search clicks, sort changes, load-more requests and page
 * reloads all go through LoadDataFromServer. It builds parameters from SimpleSearchBox and
 * AdvSearchBox, and from the device position when needed, then calls
 * SurveyMachineListService.SearchMachines. Its callback either replaces or extends the shared
 * Machines collection, which the lazily built MapView and ListView both display.
 * LastSearchParameters and ItemCount carry one search's state forward so later sorting and paging
 * reuse it. Lifecycle overrides forward sleep, resume and dispose to the map and cancel pending
 * service calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

using Zenvilix.Libs.Controllers;

using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC.Survey;
using CyvoBex.Resources;
using CyvoBex.Services;

namespace CyvoBex.Pages
{
    public partial class SurveyMachineSearchPage : Zenvilix.Libs.Controllers.PageBase
    {
        /// <summary>
        /// Computed from the top bar rather than stored, so it is true only while topBar exists and
        /// is in Grid view. TopBar_ViewTypeClicked raises its change notification by hand, since
        /// nothing else would tell bindings it changed.
        /// </summary>
        public bool IsShowBottomBar
        {
            get
            {
                if (topBar != null)
                {
                    return topBar.ViewType == UC.TopBar.ViewTypeValues.Grid;
                }

                return false;
            }
        }

        private ObservableCollection<object> _Machines;
        /// <summary>
        /// The getter creates an empty collection on first use, so it never returns null. The
        /// setter hands the new instance to both MapView and ListView, because a fresh search
        /// assigns a whole new collection and the child views would otherwise keep showing the old
        /// one. Load-more appends with Add on the existing instance instead, so the views need no
        /// reassignment then.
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
                MapView.Machines = Machines;
                ListView.Machines = Machines;

                OnPropertyChanged("Machines");
            }
        }

        private UC.MapView _MapView;
        /// <summary>
        /// Built on first access and not added to Root here; SwapContent inserts it when the map
        /// view is chosen. It starts at row 0 and spans four rows. It shows the user's location dot
        /// but hides the built-in my-location button, and it uses grdRouteTop as its action bar.
        /// </summary>
        private UC.MapView MapView
        {
            get
            {
                if (_MapView == null)
                {
                    _MapView = new UC.MapView();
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

        private UC.Survey.MachinesListView _ListView;
        /// <summary>
        /// Built on first access and placed in rows 1 to 2, below row 0 where the map also starts.
        /// The sort, load-more and save-favorites handlers are attached only here, so they are
        /// subscribed once per list instance. Reading Machines here may create the empty
        /// collection.
        /// </summary>
        private UC.Survey.MachinesListView ListView
        {
            get
            {
                if (_ListView == null)
                {
                    _ListView = new UC.Survey.MachinesListView();
                    Grid.SetRow(_ListView, 1);
                    Grid.SetRowSpan(_ListView, 2);
                    _ListView.HorizontalOptions = LayoutOptions.Fill;
                    _ListView.VerticalOptions = LayoutOptions.Fill;
                    _ListView.DataSorting.SortChanged += DataSorting_SortChanged;
                    _ListView.LoadMoreEvent += ListView_LoadMoreEvent;
                    _ListView.Machines = Machines;
                    _ListView.SaveFavorites += (s, ea) => SaveFavorites();
                }

                return _ListView;
            }
        }

        /// <summary>
        /// Holds the most recent search request; it is cancelled before each new search is created
        /// and again on dispose.
        /// </summary>
        private CyvoBex.Services.SurveyMachineListService svc;
        /// <summary>
        /// Holds the most recent favorites-save request, cancelled the same way as svc.
        /// </summary>
        private CyvoBex.Services.MachineFavoriteRegisterService svcSave;

        /// <summary>
        /// Assigned only after a response with ErrorCode.OK, including one with no machines. Sort
        /// changes and load-more reuse this same dictionary and overwrite its startRecord and
        /// sortFlg entries in place.
        /// </summary>
        public Dictionary<string, string> LastSearchParameters; // for fetch more machines
        /// <summary>
        /// Total machine count reported by the server for the last fresh search that returned
        /// machines, and 0 after an empty or failed search. ListView_LoadMoreEvent pages only while
        /// fewer machines than this are loaded.
        /// </summary>
        private int ItemCount;

        /// <summary>
        /// Asks for confirmation first. OK and Cancel both close the modal before anything else,
        /// and only OK goes on to send the save request.
        /// </summary>
        void SaveFavorites()
        {
            UC.MessageBox.Show(
                Title: "", Message: AppResources.MachineSearch_SaveFavorite_Message,
                Type: UC.MessageBox.ButtonType.OkCancel,
                Callback: (instance, result) =>
                {
                    if (result == UC.MessageBox.MessageResult.OK)
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                        SaveFavoritesToServer();
                    }
                    else if (result == UC.MessageBox.MessageResult.Cancel)
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                    }
                });
        }

        /// <summary>
        /// Any pending save is cancelled and a new service is created for each attempt. Only an OK
        /// result shows the completion message; other error codes produce no feedback here.
        /// </summary>
        void SaveFavoritesToServer()
        {
            if (svcSave != null) svcSave.Cancel();

            if (ListView != null)
            {
                svcSave = new CyvoBex.Services.MachineFavoriteRegisterService();
                var last = new Dictionary<string, bool>();

                var param = svcSave.BuildParameters(last, (int)GlobalData.DeviceLanguage);
                svcSave.FavoriteRegister((sender, errorCode, data) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        UC.MessageBox.Show(
                            Title: "", Message: AppResources.UpdateComplete,
                            Type: UC.MessageBox.ButtonType.OK,
                            Callback: (instance, result) =>
                            {
                                if (result == UC.MessageBox.MessageResult.OK)
                                {
                                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                                }
                            });

                        // The notification badge is updated only when running as the CyvoBex system.
                        if (GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex)
                        {
                            // The badge value is read from the same service instance after its
                            // response arrives.
                            UIUtils.UpdateNotificationNumberIcon(svcSave.dtcBadgeCount);
                        }
                    }
                }, param);
            }
        }

        /// <summary>
        /// Construction order matters. The culture call runs before InitializeComponent and before
        /// any AppResources string is read below. BindingContext is set to the page so the XAML can
        /// bind to members such as IsShowBottomBar. Reading MapView here creates the map early, so
        /// the pin handler is attached before any search, while the map is still outside Root.
        /// </summary>
        public SurveyMachineSearchPage()
        {
			PlatformCulture.SetAppLocateBySw2(isSurveyInputPage: true);

            BindingContext = this;

            SupportDeviceOrientation = RContentPage.DeviceOrientation.All;
            InitializeComponent();

            MapView.GoogleMap.SelectedPinChanged += GoogleMap_SelectedPinChanged;
            topBar.ScreenTitle = AppResources.Survey_ScreenTitle;

            // Keeps the simple box's customer management name in step with whatever the advanced
            // box sets.
            AdvSearchBox.SetDataCustomerManagementName += (sd, ed) =>
            {
                SimpleSearchBox.DataCustomerManagementName = AdvSearchBox.DataCustomerManagementName;
            };
        }

        // Event handler
        public override void OnAppeared()
        {
            base.OnAppeared();
            
            if (Machines != null && Machines.Count > 0 && ListView != null && ListView.machineGoDetail != null)
            {
                foreach (Machine machine in Machines)
                {
                    if (ListView.machineGoDetail.SerialNumber.Equals(machine.SerialNumber))
                    {

                    }
                }
            }

            // The bottom bar buttons are reset on every appearance, whatever the results are.
            bottomBar.ResetButtons();
        }

        /// <summary>
        /// Opens the simple search box by default. If another page passed a Machine, its
        /// manufacturer serial number is used as the lower bound, the search box is closed and a
        /// search runs at once.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();

            topBar.SearchState = UC.TopBar.SearchStateValues.Openning;

            if (InputParameter != null)
            {
                var machineBeforevNavi = InputParameter as Machine;

                this.AdvSearchBox.ManufacturerSNFrom = machineBeforevNavi.ManufacturerSerialNumber.ToString();
                topBar.SearchState = UC.TopBar.SearchStateValues.Closed;
                SlideSimpleSearchBoxAsync();

                // Clears the parameter so a later OnLoadData does not repeat the automatic search.
                InputParameter = null;

                this.AdvSearchBox.InitData();
                LoadDataFromServer(buildParam: true, loadMore: false, _keepSearchBox: false);
            }
            else
            {
                // init UI control
                grdAdvSearchBox.IsVisible = false;
                // Without an incoming machine, the advanced box is hidden and the simple box is
                // shown fully opaque, waiting for user input.
                SimpleSearchBox.IsShowingAdvSearchBox = false;
                SimpleSearchBox.Opacity = 1;
                SimpleSearchBox.IsVisible = true;

                this.AdvSearchBox.InitData();
            }
        }

        /// <summary>
        /// Returning from a closed page runs the search again from the current box contents.
        /// Passing _keepSearchBox true lets the callback open or close the search box to match the
        /// outcome.
        /// </summary>
        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();

            LoadDataFromServer(buildParam: true, loadMore: false, _keepSearchBox: true);
        }

        /// <summary>
        /// Both services are nulled after being cancelled, so any later search or save creates a
        /// new instance.
        /// </summary>
        public override void OnDisposeData()
        {
            base.OnDisposeData();
            MapView.OnDisposeData();

            if (svc != null)
            {
                svc.Cancel();
                svc = null;
            }

            if (svcSave != null)
            {
                svcSave.Cancel();
                svcSave = null;
            }
        }

        public override void OnSleep()
        {
            base.OnSleep();
            // The map is told separately because it is a child control that does not receive the
            // page's lifecycle calls on its own.
            MapView.OnSleep();
        }

        public override void OnResume()
        {
            base.OnResume();
            MapView.OnResume();
        }
        // ----- end Event handler

        private async void SwapContent(UC.UCBase inUC, bool moveToFirst = false)
        {
            // The page is disabled during the swap so taps cannot start a second swap
            // mid-animation; every exit path sets it back to enabled.
            IsEnabled = false;

            UC.UCBase outUC = null;

            // The route bar belongs to the map and is hidden whenever the list is brought in.
            if (inUC == ListView)
            {
                grdRouteTop.IsVisible = false;
            }

            // If the requested view is already shown, nothing is swapped; the map is only
            // re-centered on its first machine when moveToFirst asks for it.
            if (Root.Children.Contains(inUC))
            {
                if (inUC == MapView && moveToFirst)
                {
                    ((UC.MapView)inUC).MoveToFirst();
                }

                IsEnabled = true;
                return;
            }

            // The outgoing view is the other one of the pair, and only if it is currently in Root.
            if (inUC == MapView && Root.Children.Contains(ListView))
            {
                outUC = ListView;
            }
            else if (inUC == ListView && Root.Children.Contains(MapView))
            {
                outUC = MapView;
            }

            // Cross-fade: the new view is inserted invisibly at index 1, the old one fades out
            // over 100 ms, then the new one fades in over 100 ms before the old one is removed.
            // For example, going from list to map inserts MapView, fades ListView out, fades
            // MapView in, and removes ListView.
            if (inUC != null && outUC != null)
            {
                inUC.Opacity = 0.0;
                Root.Children.Insert(1, inUC);

                await outUC.FadeTo(0.0, 100);
                await inUC.FadeTo(1.0, 100);
                Root.Children.Remove(outUC);
            }
            else if (outUC == null)
            {
                // First display, when neither view is in Root: the view goes in at index 0 fully
                // opaque, with no animation.
                inUC.Opacity = 1.0;
                Root.Children.Insert(0, inUC);
            }

            if (outUC == MapView)
            {
                // Route drawing on the map is cleared once the map leaves the screen.
                MapView.ClearRouterStage();
            }

            // frist time load map
            if (inUC == MapView && Machines != null && Machines.Count > 0)
            {
                ((UC.MapView)inUC).MoveToFirst();
            }

            IsEnabled = true;
        }

        /// <summary>
        /// Synchronous despite its name. It makes the boxes match the top bar's SearchState: Closed
        /// hides both boxes, and Openning shows only the simple box. Each branch acts only when the
        /// simple box's visibility differs from the target, and any other state does nothing.
        /// </summary>
        private void SlideSimpleSearchBoxAsync()
        {
            // Top bar search button is changed
            switch (topBar.SearchState)
            {
                case UC.TopBar.SearchStateValues.Closed:
                    if (SimpleSearchBox.IsVisible == true)
                    {
                        grdAdvSearchBox.IsVisible = false;
                        SimpleSearchBox.IsVisible = false;
                        SimpleSearchBox.IsShowingAdvSearchBox = false;
                    }
                    break;

                case UC.TopBar.SearchStateValues.Openning:
                    if (SimpleSearchBox.IsVisible == false)
                    {
                        grdAdvSearchBox.IsVisible = false;
                        SimpleSearchBox.IsShowingAdvSearchBox = false;
                        SimpleSearchBox.IsVisible = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Slides the advanced box down when SimpleSearchBox.IsShowingAdvSearchBox is true, and up
        /// and out of view otherwise.
        /// </summary>
        private async Task SlideAdvSearchBoxAsync()
        {
            // avoid clipped to bounds
            grdAdvSearchBox.IsClippedToBounds = false;
            // Clipping is toggled off and back on before the animation so the grid applies
            // clipping to the box as it slides.
            grdAdvSearchBox.IsClippedToBounds = true;

            if (SimpleSearchBox.IsShowingAdvSearchBox == true)
            {
                // None Advance Search Box is visable already
                AdvSearchBox.Opacity = 0.0;
                // The grid must be visible and the 50 ms delay must pass before
                // AdvSearchBox.Bounds is read, or the height used for the slide may not yet be
                // laid out.
                grdAdvSearchBox.IsVisible = true;

                // avoid come from singer UI
                await Task.Delay(50);

                // move to top
                AdvSearchBox.Layout(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height));
                AdvSearchBox.Opacity = 1.0;
                // The box is first placed one full height above its slot and then animated to Y 0
                // over 250 ms. With a height of 300 it moves from Y -300 to Y 0.
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, 0, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
            }
            else
            {
                // Single Seach Box is visable already
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
                // The grid is hidden only after the slide-up animation has finished.
                grdAdvSearchBox.IsVisible = false;
            }
        }

        /// <summary>
        /// Validation runs first and an invalid condition returns before anything is cancelled.
        /// Parameters are built from the search boxes when buildParam is true or when there is no
        /// previous search. Otherwise LastSearchParameters is reused for paging or re-sorting, and
        /// the callback then either appends to or replaces Machines.
        /// </summary>
        private async void LoadDataFromServer(bool buildParam = true, bool loadMore = false, bool _keepSearchBox = false)
        {
            
            if(!AdvSearchBox.ValidateSearchCondition())
            {
                return;
            }

            if (svc != null) svc.Cancel();
            int sort = 0;
            // Maps the list's sort column and direction to a code: ascending is even and
            // descending is odd. SerialNumber gives 0 or 1, LatestLocation 2 or 3, HourMeter 4 or
            // 5, and any other field stays 0. For example, HourMeter descending sends 5.
            switch (ListView.DataSorting.CurrentField)
            {
                case "SerialNumber":
                    if (ListView.DataSorting.IsIncrement) sort = 0;
                    else sort = 1;
                    break;

                case "LatestLocation":
                    if (ListView.DataSorting.IsIncrement) sort = 2;
                    else sort = 3;
                    break;

                case "HourMeter":
                    if (ListView.DataSorting.IsIncrement) sort = 4;
                    else sort = 5;
                    break;
            }

            svc = new CyvoBex.Services.SurveyMachineListService();

            double? latitude = null, longitude = null;
            string radiusKiban = null;
            double? distanceSearchRange = null;
            int? rangeSearchType = null;

            Dictionary<string, string> param;

            // A range search sets rangeSearchType to 1 and takes its centre from one of three
            // sources: the device position, the place picked in the advanced box, or a radiusKiban
            // value from the advanced box.
            if (LastSearchParameters == null || buildParam == true)
            {
                if (AdvSearchBox.IsSearchByRange == true)
                {
                    var rangeMeter = 0;

                    if(AdvSearchBox.SelectedSearchCondition == UC.AdvMachineSearchBox.SearchRangeOption.FromMyLocation.ToString())
                    {
                        // Debug mode takes fixed coordinates from DebugSettings instead of
                        // querying GPS.
                        if (GlobalData.IsDebugMode == true)
                        {
                            latitude = DebugSettings.Latitude;
                            longitude = DebugSettings.Longitude;
                        }
                        else
                        {
                            // Get location 
                            MainPage.Shared.SetEnableInteraction(false);
                            // Chekc GPS status
                            if(await Utility.CheckLocationServiceAsync() == false)
                            {
                                // Interaction is disabled while the location is fetched, so every
                                // early return must enable it again.
                                MainPage.Shared.SetEnableInteraction(true);
                                return;
                            }

                            if (await Utility.RequestPermissionsAsync<Permissions.LocationWhenInUse>() == true)
                            {
                                try
                                {
                                    var locator = Plugin.Geolocator.CrossGeolocator.Current;
                                    // The request has a two-second timeout. A null position and
                                    // any exception both end the search with the GPS-disabled
                                    // message.
                                    locator.DesiredAccuracy = 100;

                                    var position = await locator.GetPositionAsync(new TimeSpan(0, 0, 2));
                                    MainPage.Shared.SetEnableInteraction(true);
                                    if (position != null)
                                    {
                                        latitude = position.Latitude;
                                        longitude = position.Longitude;
                                    }
                                    else
                                    {
                                        UC.MessageBox.Show(Title: "", Message: AppResources.Common_GPS_Disabled);
                                        return;
                                    }
                                }
                                catch
                                {
                                    MainPage.Shared.SetEnableInteraction(true);
                                    UC.MessageBox.Show(Title: "", Message: AppResources.Common_GPS_Disabled);
                                    return;
                                }

                            }
                            else
                            {
                                // deny to access location
                                MainPage.Shared.SetEnableInteraction(true);
                                UC.MessageBox.Show(Title: "", Message: AppResources.Common_GPS_Disabled);
                                return;
                            }
                        }
                        
                        
                    }
                    else if (AdvSearchBox.SelectedSearchCondition == UC.AdvMachineSearchBox.SearchRangeOption.FromSelectPlace.ToString())
                    {
                        // An empty or unparsable coordinate string leaves that coordinate null
                        // instead of stopping the search.
                        if (!string.IsNullOrEmpty(AdvSearchBox.LatSelected) && double.TryParse(AdvSearchBox.LatSelected.Trim(), out var selectedLat))
                        {
                            latitude = selectedLat;
                        }

                        if (!string.IsNullOrEmpty(AdvSearchBox.LongSelected) && double.TryParse(AdvSearchBox.LongSelected.Trim(), out var selectedLong))
                        {
                            longitude = selectedLong;
                        }
                    }
                    else
                    {
                        radiusKiban = AdvSearchBox.SearchRangeKibanInput;
                    }

                    // The distance is sent only when the range text parses as an integer;
                    // otherwise distanceSearchRange stays null.
                    if (!string.IsNullOrEmpty(AdvSearchBox.MachineSearchRange) && int.TryParse(AdvSearchBox.MachineSearchRange, out rangeMeter))
                    {
                        distanceSearchRange = rangeMeter;
                    }

                    rangeSearchType = 1;

                }

                // Prepare machine type
                string machineTyoe = null;
                // Machine type filter: both boxes checked gives "0,1", only one gives "0" or "1",
                // and neither gives null.
                if (AdvSearchBox.ExcavatorChecked && AdvSearchBox.RoadMachineChecked)
                {
                    machineTyoe = "0,1";
                }
                else
                {
                    machineTyoe = AdvSearchBox.ExcavatorChecked ? "0" : (AdvSearchBox.RoadMachineChecked ? "1" : null);
                }
                // A fresh search always starts at record 1.
                param = svc.BuildParameter(searchFlg: (int)SimpleSearchBox.MatchType,
                                           sortFlg: sort,
                                           kibanSelect: (int)GlobalData.SearchSetting,
                                           customerNamePriority: GlobalData.CustomerNamePrioritySetting,
                                           kibanInput: SimpleSearchBox.Keyword,
                        
                                           manufacturerSerialNumberFrom: AdvSearchBox.ManufacturerSNFrom, manufacturerSerialNumberTo: AdvSearchBox.ManufacturerSNTo,
                                           customerManegementNoFrom: AdvSearchBox.CustomerManagerNoFrom, customerManegementNoTo: AdvSearchBox.CustomerManagerNoTo,
                                           machineType: machineTyoe, scmModel: AdvSearchBox.ScmModel,
        
                                           customerName: AdvSearchBox.customerName,
                                           warningLevel: AdvSearchBox.WarningLevelSelected.InfoId,
                                           warningDateFrom: AdvSearchBox.WarningDateFrom, warningDateTo: AdvSearchBox.WarningDateTo,
                                           favoriteFlg: AdvSearchBox.IsFavorite,
                                           hourMeterFrom: AdvSearchBox.HourMeterFrom, hourMeterTo: AdvSearchBox.HourMeterTo,
                                           dealerCd: AdvSearchBox.DealerSelected.InfoId,
        
                                           fuelLevel: AdvSearchBox.FuelLevelSelected.InfoId,
                                           defLevel: AdvSearchBox.DefLevelSelected.InfoId,
                                           tokatsubuCd: AdvSearchBox.ToukatsubuSelected.InfoId,
                                           kyotenCd: AdvSearchBox.KyotenSelected.InfoId,
                                           serviceKoujyouCd: AdvSearchBox.ServiceKoujyouSelected.InfoId,
        
                                           searchRangeUnit: rangeSearchType, searchRangeFromIdo: latitude, searchRangeFromKeido: longitude,
                                           searchKibanInput: radiusKiban, searchRangeDistance: distanceSearchRange,
        
                                           isSurveyFlg: AdvSearchBox.IsCompletedSurvey,
                                           inputDateFrom: AdvSearchBox.SurveyInputDateFrom, inputDateTo: AdvSearchBox.SurveyInputDateTo,
                                           startRecord: 1, deviceLanguage: (int)GlobalData.DeviceLanguage);
            }
            else if (loadMore)
            {
                param = LastSearchParameters;
                // Load-more asks for the record after the last loaded one: with 50 machines shown,
                // startRecord becomes "51". The sort code is left as it was in the reused
                // dictionary.
                param["startRecord"] = (Machines.Count + 1).ToString();
            }
            else
            {
                param = LastSearchParameters;
                // A sort change restarts at the first record with the new sort code and keeps
                // every other condition from the last search.
                param["startRecord"] = "1";
                param["sortFlg"] = sort.ToString();
            }

            svc.SearchMachines((sender, errorCode, Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    // Only ErrorCode.OK updates LastSearchParameters; every other result leaves it
                    // as it was.
                    var machines = (List<Machine>)Data;

                    if (loadMore)
                    {
                        // Appended items go through the main thread because they change the
                        // collection the list and map show. ItemCount is not updated while paging.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (machines != null && machines.Count > 0)
                            {
                                foreach (var machine in machines)
                                {
                                    Machines.Add(machine);
                                    ListView.ListViewController.ReloadData();
                                    MapView.ListView.ReloadData();
                                }
                            }
                        });
                    }
                    else if (machines != null && machines.Count > 0)
                    {
                        // A fresh search with results stores the server total, passes the range
                        // centre and distance to the map, and replaces Machines so both views are
                        // re-pointed. It also puts the total in the title, for example
                        // "Title(120)", and shows the list view.
                        ItemCount = svc.MachineCount;
                        MapView.RangeSearchingDistance = distanceSearchRange;
                        MapView.SearchMachineRangeFromIdo = svc.SearchRangeFromIdo;
                        MapView.SearchMachineRangeFromKeido = svc.SearchRangeFromKeido;
                        Machines = new ObservableCollection<object>(machines);
                        topBar.ScreenTitle = $"{AppResources.Survey_ScreenTitle}({svc.MachineCount})";
                        SwapContent(ListView);
                        if (_keepSearchBox == true)
                        {
                            topBar.SearchState = UC.TopBar.SearchStateValues.Closed;
                            SlideSimpleSearchBoxAsync();
                        }
                        
                        
                    }
                    else
                    {
                        // No machines: the search box is reopened when _keepSearchBox is set, both
                        // views are taken out of Root, and a no-machine message is shown.
                        if (_keepSearchBox == true)
                        {
                            topBar.SearchState = UC.TopBar.SearchStateValues.Openning;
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
                        topBar.ScreenTitle = AppResources.Survey_ScreenTitle;
                        UC.MessageBox.Show(Title: "", Message: AppResources.MachineSearch_No_Machine);
                    }

                    // keep the last search param, support for load more
                    LastSearchParameters = param;
                }
                else if ((errorCode == ErrorCode.Data_Big_Error || errorCode == ErrorCode.Center_Location_Not_Found)
                            && _keepSearchBox == true)
                {
                    // These two error codes reopen the search box so the user can change the
                    // conditions.
                    topBar.SearchState = UC.TopBar.SearchStateValues.Openning;
                    SlideSimpleSearchBoxAsync();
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
                    topBar.ScreenTitle = AppResources.Survey_ScreenTitle;
                }
                else if (_keepSearchBox == true)
                {
                    // Any other error closes the search box when _keepSearchBox is set; like every
                    // non-OK result, it clears the views and the collection without showing a
                    // message here.
                    topBar.SearchState = UC.TopBar.SearchStateValues.Closed;
                    SlideSimpleSearchBoxAsync();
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
                    topBar.ScreenTitle = AppResources.Survey_ScreenTitle;
                }
                else
                {
                    // Without _keepSearchBox, a non-OK result still clears the views and the
                    // collection but leaves the search box as it is.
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
                    topBar.ScreenTitle = AppResources.Survey_ScreenTitle;
                }
            }, param);
        }

        private void DataSorting_SortChanged()
        {
            // Reuses the last conditions with the new sort. If no search has succeeded yet,
            // LastSearchParameters is null and LoadDataFromServer builds fresh parameters instead.
            LoadDataFromServer(buildParam: false, loadMore: false);
        }

        private void ListView_LoadMoreEvent()
        {
            // Paging stops once the loaded count reaches the server total. With ItemCount 120 and
            // 50 machines loaded, the next page is requested from record 51.
            if (Machines.Count < ItemCount)
            {
                LoadDataFromServer(buildParam: false, loadMore: true);
            }
        }

        private void SimpleSearchClicked(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "Search");
            // Clear searching pin
            if (_MapView != null && MapView.GoogleMap.SelectedPin != null)
            {
                MapView.GoogleMap.SelectedPin = null;
            }

            // A user-started search always rebuilds parameters from the current boxes and lets the
            // result decide whether the search box stays open.
            LoadDataFromServer(buildParam: true, loadMore: false, _keepSearchBox: true);
        }

        private void TopBar_SearchClicked(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, $"{nameof(TopBar_SearchClicked)}");
            SlideSimpleSearchBoxAsync();
        }

        private void TopBar_ViewTypeClicked(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, $"{nameof(TopBar_ViewTypeClicked)}");
            if (Machines == null) return;

            // Changing view always closes the search box; the swap itself happens only when there
            // are results to show.
            topBar.SearchState = UC.TopBar.SearchStateValues.Closed;
            SlideSimpleSearchBoxAsync();

            if (Machines != null && Machines.Count > 0)
            {
                switch (topBar.ViewType)
                {
                    case UC.TopBar.ViewTypeValues.Grid:
                        SwapContent(ListView);
                        break;

                    default:
                        // The map position is initialised before the swap so SwapContent shows it
                        // centred on the current results.
                        MapView.InitMapPosition();
                        SwapContent(MapView);
                        break;
                }
            }

            // IsShowBottomBar is computed from the top bar, so its change must be announced here
            // for bindings to refresh.
            OnPropertyChanged("IsShowBottomBar");
        }

        private async void SimpleSearchBox_AdvConditionClicked(object sender, EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, $"{nameof(SimpleSearchBox_AdvConditionClicked)}");
            await SlideAdvSearchBoxAsync();
        }

        private void GoogleMap_SelectedPinChanged(object sender, SelectedPinChangedEventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, $"{nameof(GoogleMap_SelectedPinChanged)}");
            Machine machine = null;
            // The pin Tag holds a numeric key that is cast to double to find the machine.
            // Selecting a pin clears any previous route target.
            if (MapView.GoogleMap.SelectedPin != null && !string.IsNullOrEmpty(MapView.GoogleMap.SelectedPin.Tag.ToString()))
            {
                grdRouteTop.CurrentRouteTo = null;
                machine = MapView.SearchBySerialNumber((double)MapView.GoogleMap.SelectedPin.Tag);
            }

            grdRouteTop.CurrentMachine = machine;

            // The route bar stays visible while either a machine is selected or a route target is
            // set; deselecting a pin hides it unless a route target remains.
            grdRouteTop.IsVisible = (grdRouteTop.CurrentMachine != null) || (grdRouteTop.CurrentRouteTo != null);
        }

        private void ResetSearchClicked(object sender, EventArgs e)
        {
            // Only the simple box keyword is cleared; advanced conditions and the current results
            // stay as they are.
            SimpleSearchBox.Keyword = null;
        }
    }
}
