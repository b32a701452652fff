/*
 * Drives a machine search page: it gathers conditions from a simple and an advanced search box,
 * queries the server through MachinesService, and shows the results either as a list or on a
 * Google map. Both views share one Machines collection, so each full search replaces that
 * collection and pushes it into both, while paging and sort changes reuse the last parameter set.
 * The list view also keeps a per-serial-number baseline of favorite flags; saving sends only the
 * machines whose flag now differs from that baseline, then updates the baseline. Search box
 * animations and view swaps are driven by the top bar's SearchState and ViewType.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Security;
using Xamarin.Essentials;
using Xamarin.Forms.GoogleMaps;
using CyvoBex.Resources;
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using CyvoBex.Services;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using Plugin.Permissions;
using Plugin.Geolocator;
using Newtonsoft.Json;

namespace CyvoBex.Pages
{
    using SearchRangeOption = UC.AdvMachineSearchBox.SearchRangeOption;

    public partial class MachineSearch : PageBase
    {
        /// <summary>
        /// Backing store for Machines; it is created lazily and replaced on each full search.
        /// </summary>
        private ObservableCollection<object> _Machines;
        /// <summary>
        /// Bound from XAML; it is true only when the top bar exists and is in Grid view. Because it
        /// is computed, OnPropertyChanged("IsShowBottomBar") is raised by hand after each view-type
        /// change.
        /// </summary>
        public bool IsShowBottomBar
        {
            get
            {
                return this.topBar != null && this.topBar.ViewType == TopBar.ViewTypeValues.Grid;
            }
        }
        /// <summary>
        /// The getter never returns null, because it creates an empty collection on first read.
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
            // The setter reads the MapView and ListView properties, which creates both views if
            // they do not exist yet. This keeps both views on the same collection instance.
            set
            {

                _Machines = value;
                MapView.Machines = this.Machines;
                ListView.Machines = this.Machines;
                OnPropertyChanged("Machines");
            }
        }

        /// <summary>
        /// Created on first access and then reused, so its position in the grid is set only once.
        /// </summary>
        private UC.MapView _MapView;
        /// <summary>
        /// The getter reads grdRouteTop, so the first access must come after InitializeComponent
        /// has created that control.
        /// </summary>
        private UC.MapView MapView
        {
            get
            {
                if (_MapView == null)
                {
                    _MapView = new UC.MapView();
                    // Spans rows 0 to 3, so the map sits behind the rest of the grid, while the
                    // list only covers rows 1 and 2.
                    Grid.SetRow(_MapView, 0);
                    Grid.SetRowSpan(_MapView, 4);
                    _MapView.HorizontalOptions = LayoutOptions.Fill;
                    _MapView.VerticalOptions = LayoutOptions.Fill;
                    _MapView.ActionBar = this.grdRouteTop;
                    // The user's location dot is drawn, but the built-in locate button is hidden.
                    _MapView.GoogleMap.MyLocationEnabled = true;
                    _MapView.GoogleMap.UiSettings.MyLocationButtonEnabled = false;
                }
                return _MapView;
            }
        }

        private UC.MachineSearch.MachinesListView _ListView;
        /// <summary>
        /// The first access wires sort, paging and save events to this page and seeds DicFavorites
        /// from the machines already loaded. DicFavorites is the baseline that
        /// SaveFavoritesToServer compares each machine's FavoriteFlg against.
        /// </summary>
        private UC.MachineSearch.MachinesListView ListView
        {
            get
            {
                if (_ListView == null)
                {
                    _ListView = new UC.MachineSearch.MachinesListView();
                    Grid.SetRow(_ListView, 1);
                    Grid.SetRowSpan(_ListView, 2);
                    _ListView.HorizontalOptions = LayoutOptions.Fill;
                    _ListView.VerticalOptions = LayoutOptions.Fill;
                    // A sort change reuses the last parameters with a new sort flag and restarts
                    // from record 1.
                    _ListView.DataSorting.SortChanged += DataSorting_SortChanged;
                    _ListView.LoadMoreEvent += ListView_LoadMoreEvent;
                    _ListView.Machines = this.Machines;
                    _ListView.SaveFavorites += (sender, e) =>
                    {
                        SaveFavorites();
                    };
                    foreach (Machine machine in _ListView.Machines)
                    {
                        _ListView.DicFavorites.Add(machine.SerialNumber, machine.FavoriteFlg);
                    }
                }
                return _ListView;
            }
        }
        /// <summary>
        /// Asks for confirmation first. Both OK and Cancel close the modal, and only OK goes on to
        /// send the changes.
        /// </summary>
        private void SaveFavorites()
        {
            MessageBox.Show("", AppResources.MachineSearch_SaveFavorite_Message, MessageBox.ButtonType.OkCancel, delegate (MessageBox instance, MessageBox.MessageResult result)
            {
                if (result == MessageBox.MessageResult.OK)
                {
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                    SaveFavoritesToServer();
                }
                else if (result == MessageBox.MessageResult.Cancel)
                {
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                }
            }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
        }
        /// <summary>
        /// Any save still running is cancelled before a new one starts. The diff is keyed by the
        /// serial number as a string. For example, if a machine's baseline is false and its
        /// FavoriteFlg is now true, only that machine goes into the request, and unchanged machines
        /// are left out.
        /// </summary>
        private void SaveFavoritesToServer()
        {
            if (svcSave != null)
            {
                svcSave.Cancel();
            }
            if (this.ListView != null)
            {
                svcSave = new MachineFavoriteRegisterService();
                Dictionary<string, bool> lstChangeFavorites = new Dictionary<string, bool>();
                foreach (Machine machine in this.ListView.Machines)
                {
                    if (this.ListView.DicFavorites.ContainsKey(machine.SerialNumber))
                    {
                        if (this.ListView.DicFavorites[machine.SerialNumber] != machine.FavoriteFlg)
                        {
                            // The ContainsKey check skips a second entry when the collection holds
                            // the same serial number twice, so Add cannot throw.
                            if (!lstChangeFavorites.ContainsKey(Convert.ToString(machine.SerialNumber)))
                            {
                                lstChangeFavorites.Add(Convert.ToString(machine.SerialNumber), machine.FavoriteFlg);
                            }
                        }
                    }
                }
                Dictionary<string, string> param = svcSave.BuildParameters(lstChangeFavorites, (int)GlobalData.DeviceLanguage);
                // When errorCode is not OK, nothing here runs, so the baseline and
                // isChangeFavorites keep their old values.
                svcSave.FavoriteRegister((sender, errorCode, data) =>
               {
                   if (errorCode == ErrorCode.OK)
                   {
                       MessageBox.Show("", AppResources.UpdateComplete, MessageBox.ButtonType.OK, delegate (MessageBox instance, MessageBox.MessageResult result)
                       {
                           // The baseline is updated only after the user dismisses the completion
                           // dialog with OK. Keys go back from string to double to match the
                           // DicFavorites key type.
                           if (result == MessageBox.MessageResult.OK)
                           {
                               MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                               ListView.isChangeFavorites = false;
                               foreach (KeyValuePair<string, bool> entry in lstChangeFavorites)
                               {
                                   ListView.DicFavorites[Convert.ToDouble(entry.Key)] = entry.Value;
                               }
                           }
                       }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);

                       // The badge is updated right after the dialog is shown, not after it is
                       // dismissed, and only in the CyvoBex system mode.
                       if (GlobalData.SystemFlg == GlobalData.SystemFlgs.CyvoBex)
                       {
                           UIUtils.UpdateNotificationNumberIcon(svcSave.dtcBadgeCount);
                       }
                   }
               }, param);
            }
        }
        /// <summary>
        /// BindingContext is set to the page itself so XAML bindings such as IsShowBottomBar
        /// resolve against it. MapView is first used after InitializeComponent because its getter
        /// needs grdRouteTop.
        /// </summary>
        public MachineSearch()
        {
            this.BindingContext = this;
            SupportDeviceOrientation = RContentPage.DeviceOrientation.All;
            InitializeComponent();
            MapView.GoogleMap.SelectedPinChanged += GoogleMap_SelectedPinChanged;

            this.topBar.ScreenTitle = AppResources.MachineSearch_ScreenTitle;


            // Keeps the simple box's customer management name in step with the advanced box each
            // time the advanced box raises this event.
            this.AdvSearchBox.SetDataCustomerManagementName +=  (sender, e) => {
                this.SimpleSearchBox.DataCustomerManagementName = this.AdvSearchBox.DataCustomerManagementName;
            };
        }
        /// <summary>
        /// When the page comes back after a machine was opened in detail, that machine's baseline
        /// flag is reset to its OriginalFavoriteFlg. Then ListView.HasFavoritesChanged is called so
        /// the list re-evaluates its changed state. The bottom bar buttons are reset on every
        /// appearance.
        /// </summary>
        public override void OnAppeared()
        {
            base.OnAppeared();
            if (Machines != null && Machines.Count > 0)
            {
                if (ListView != null && ListView.machineGoDetail != null)
                {
                    Machine selectetedMachine = null;
                    // The loop does not stop at the first match, so if serial numbers repeat, the
                    // last matching machine is used.
                    foreach (Machine machine2 in this.Machines)
                    {
                        if (ListView.machineGoDetail.SerialNumber.Equals(machine2.SerialNumber))
                        {
                            selectetedMachine = machine2;
                        }
                    }
                    if (selectetedMachine != null && ListView.DicFavorites.ContainsKey(selectetedMachine.SerialNumber))
                    {
                        ListView.DicFavorites[selectetedMachine.SerialNumber] = selectetedMachine.OriginalFavoriteFlg;
                        ListView.HasFavoritesChanged();
                    }
                }
               
            }
            this.bottomBar.ResetButtons();
        }

        /// <summary>
        /// Each load resets the search UI to the open simple box, with the advanced box hidden, and
        /// re-initialises the advanced conditions. It runs a search straight away when
        /// GlobalData.AutoSearchFlg is set.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();
            this.topBar.SearchState = TopBar.SearchStateValues.Openning;
            this.grdAdvSearchBox.IsVisible = false;
            this.SimpleSearchBox.IsShowingAdvSearchBox = false;
            this.SimpleSearchBox.Opacity = 1;
            this.SimpleSearchBox.IsVisible = true;
            this.AdvSearchBox.InitData();            
            if (GlobalData.AutoSearchFlg == true)
            {
                this.SimpleSearchClicked(null, null);
            }
        }
        /// <summary>
        /// Cancels any search or save that is still running and clears both references, so later
        /// code sees no active request.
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
        /// <summary>
        /// Sleep and resume are forwarded to the map view.
        /// </summary>
        public override void OnSleep()
        {
            base.OnSleep();
            this.MapView.OnSleep();
        }
        public override void OnResume()
        {
            base.OnResume();
            this.MapView.OnResume();
        }

        /// <summary>
        /// Shows one result view and removes the other. The page is disabled for the whole swap so
        /// taps cannot start a second swap while the fades are running. If inUC is already shown,
        /// only the optional MoveToFirst happens.
        /// </summary>
        async void SwapContent(UCBase inUC, bool moveToFirst = false)
        {
            this.IsEnabled = false;
            UCBase outUC = null;
            if (inUC == this.ListView)
            {
                // The route bar belongs to the map, so it is hidden whenever the list comes in.
                this.grdRouteTop.IsVisible = false;
            }
            if (this.Root.Children.Contains(inUC))
            {
                if (inUC == this.MapView && moveToFirst)
                {
                    ((UC.MapView)inUC).MoveToFirst();
                }
                this.IsEnabled = true;
                return;
            }
            else if ((inUC == this.MapView) && (this.Root.Children.Contains(this.ListView)))
            {
                outUC = this.ListView;
            }
            else if ((inUC == this.ListView) && (this.Root.Children.Contains(this.MapView)))
            {
                outUC = this.MapView;
            }
            if (inUC != null && outUC != null)
            {
                inUC.Opacity = 0;
                // Index 1 places the incoming view above the outgoing one at index 0 during the
                // cross-fade. Each fade takes 100 ms, so a swap takes about 200 ms.
                this.Root.Children.Insert(1, inUC);
                await outUC.FadeTo(0.0, 100);
                await inUC.FadeTo(1, 100);
                this.Root.Children.Remove(outUC);
            }
            else if (outUC == null)
            {
                // No view is shown yet, so the new one is inserted at the bottom of Root without
                // any fade.
                inUC.Opacity = 1;
                this.Root.Children.Insert(0, inUC);
            }
            if (outUC == this.MapView)
            {
                // Route state is cleared whenever the map is the view being removed.
                this.MapView.ClearRouterStage();
            }
            // When the map is newly shown with results, it always moves to the first machine,
            // whatever moveToFirst says. moveToFirst only matters when the map is already shown.
            if (inUC == this.MapView && this.Machines != null && this.Machines.Count > 0)
            {
                ((UC.MapView)inUC).MoveToFirst();
            }
            this.IsEnabled = true;
        }
        /// <summary>
        /// Despite its name this runs synchronously. It applies topBar.SearchState: Closed hides
        /// both boxes, and Openning shows the simple box with the advanced box hidden. Any other
        /// state does nothing. Callers set SearchState before calling it.
        /// </summary>
        void SlideSimpleSearchBoxAsync()
        {
            switch (this.topBar.SearchState)
            {
                case TopBar.SearchStateValues.Closed:
                    {
                        if (this.SimpleSearchBox.IsVisible)
                        {
                            this.grdAdvSearchBox.IsVisible = false;
                            this.SimpleSearchBox.IsVisible = false;
                            this.SimpleSearchBox.IsShowingAdvSearchBox = false;
                        }
                    }
                    break;
                case TopBar.SearchStateValues.Openning:
                    {
                        if (!this.SimpleSearchBox.IsVisible)
                        {
                            this.grdAdvSearchBox.IsVisible = false;
                            this.SimpleSearchBox.IsShowingAdvSearchBox = false;
                            this.SimpleSearchBox.IsVisible = true;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Slides the advanced box in or out vertically, based on
        /// SimpleSearchBox.IsShowingAdvSearchBox. The container ends up clipping, so the box's
        /// off-screen position above the grid is not drawn.
        /// </summary>
        async Task SlideAdvSearchBoxAsync()
        {
            this.grdAdvSearchBox.IsClippedToBounds = false;
            this.grdAdvSearchBox.IsClippedToBounds = true;
            if (this.SimpleSearchBox.IsShowingAdvSearchBox)
            {
                // The box is made visible but transparent, then after a 50 ms pause it is laid out
                // one height above the top and slid down to Y 0 over 250 ms. For example, with a
                // height of 300 it moves from Y -300 to Y 0.
                this.AdvSearchBox.Opacity = 0;
                this.grdAdvSearchBox.IsVisible = true;
                await Task.Delay(50);
                this.AdvSearchBox.Layout(new Rectangle(this.AdvSearchBox.Bounds.X, -this.AdvSearchBox.Bounds.Height, this.AdvSearchBox.Bounds.Width, this.AdvSearchBox.Bounds.Height));
                this.AdvSearchBox.Opacity = 1;
                await this.AdvSearchBox.LayoutTo(new Rectangle(this.AdvSearchBox.Bounds.X, 0, this.AdvSearchBox.Bounds.Width, this.AdvSearchBox.Bounds.Height), 250);
            }
            else
            {
                // On close it slides up by its own height, and it is hidden only once the
                // animation has finished.
                await this.AdvSearchBox.LayoutTo(new Rectangle(this.AdvSearchBox.Bounds.X, -this.AdvSearchBox.Bounds.Height, this.AdvSearchBox.Bounds.Width, this.AdvSearchBox.Bounds.Height), 250);
                this.grdAdvSearchBox.IsVisible = false;
            }
        }

        private void DataSorting_SortChanged()
        {
            this.LoadDataFromServer(false, false, false);
        }

        /// <summary>
        /// Asks for the next page only while fewer machines are loaded than the total the server
        /// reported. For example, with 50 of 120 loaded it requests more, but with 120 of 120 it
        /// does nothing.
        /// </summary>
        private void ListView_LoadMoreEvent()
        {
            if (this.Machines.Count < this.ItemCount)
            {
                this.LoadDataFromServer(false, true, false);
            }
        }

      
        /// <summary>
        /// The current search request. It is cancelled before a new one starts and on dispose.
        /// </summary>
        MachinesService svc;
        MachineFavoriteRegisterService svcSave;
        /// <summary>
        /// The parameter set of the last successful search. Paging and sort changes edit this same
        /// dictionary in place.
        /// </summary>
        public Dictionary<string, string> LastSearchParameters;
        /// <summary>
        /// The total match count from the last search with results, and 0 after an empty or failed
        /// search.
        /// </summary>
        int ItemCount = 0;

        /// <summary>
        /// Runs a search in one of three modes. With buildParam set, or when no earlier search
        /// succeeded, it builds fresh parameters from both search boxes. With loadMore set, it
        /// reuses the last parameters from the next record on. Otherwise it reuses them with record
        /// 1 and the current sort. It returns early, before cancelling the running request, if the
        /// advanced conditions fail validation.
        /// </summary>
        private async void LoadDataFromServer(bool buildParam = true, bool loadMore = false, bool _keepSearchBox = false)
        {
            if (!this.AdvSearchBox.ValidateSearchCondition())
            {
                return;
            }
            if (svc != null)
            {
                svc.Cancel();
            }
            int sort = 0;
            // Maps the list's sort to a flag: SerialNumber gives 0 ascending and 1 descending,
            // LatestLocation gives 2 or 3, and HourMeter gives 4 or 5. Any other field leaves 0.
            switch (this.ListView.DataSorting.CurrentField)
            {
                case "SerialNumber":
                    sort = this.ListView.DataSorting.IsIncrement ? 0 : 1;
                    break;
                case "LatestLocation":
                    sort = this.ListView.DataSorting.IsIncrement ? 2 : 3;
                    break;
                case "HourMeter":
                    sort = this.ListView.DataSorting.IsIncrement ? 4 : 5;
                    break;
            }

            svc = new MachinesService();
            Dictionary<string, string> param = null;
            double? searchRangeIdo = null;
            double? searchRangeKeido = null;
            string searchKibanInput = null;
            double? searchRangeDistance = null;
            int? searchRangeOption = null;
            if (LastSearchParameters == null || buildParam)
            {
                if (this.AdvSearchBox.IsSearchByRange)
                {
                    // The origin for a range search comes from one of three sources: the device
                    // position (or fixed debug coordinates in debug mode), a place picked in the
                    // advanced box, or, for any other condition, SearchRangeKibanInput.
                    if (this.AdvSearchBox.SelectedSearchCondition == SearchRangeOption.FromMyLocation.ToString())
                    {
                        if (GlobalData.IsDebugMode)
                        {
                            searchRangeIdo = DebugSettings.Latitude;
                            searchRangeKeido = DebugSettings.Longitude;
                        }
                        else
                        {
                            // Interaction is disabled during the location lookup, and every exit
                            // path below turns it back on. If the location service check fails, it
                            // returns without showing a message here.
                            MainPage.Shared.SetEnableInteraction(false);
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
                                    // Asks for 100 accuracy and waits at most 2 seconds. A null
                                    // position or any exception shows the GPS message and ends the
                                    // search.
                                    locator.DesiredAccuracy = 100;

                                    var position = await locator.GetPositionAsync(new TimeSpan(0, 0, 2));
                                    MainPage.Shared.SetEnableInteraction(true);
                                    if (position != null)
                                    {
                                        searchRangeIdo = position.Latitude;
                                        searchRangeKeido = position.Longitude;
                                    }
                                    else
                                    {
                                        MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                                        return;
                                    }
                                }
                                catch
                                {
                                    MainPage.Shared.SetEnableInteraction(true);
                                    MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                                    return;
                                }
                            }
                            else
                            {
                                MainPage.Shared.SetEnableInteraction(true);
                                MessageBox.Show("", AppResources.Common_GPS_Disabled, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                                return;
                            }
                        }
                    }
                    else if (this.AdvSearchBox.SelectedSearchCondition == SearchRangeOption.FromSelectPlace.ToString())
                    {
                        double searchLatitude;
                        // Text that is empty or does not parse leaves the coordinate null, and the
                        // search still goes ahead.
                        if (!string.IsNullOrEmpty(this.AdvSearchBox.LatSelected))
                        {
                            if (double.TryParse(this.AdvSearchBox.LatSelected.Trim(), out searchLatitude))
                            {
                                searchRangeIdo = searchLatitude;
                            }
                        }
                        double searchLongitude;
                        if (!string.IsNullOrEmpty(this.AdvSearchBox.LongSelected))
                        {
                            if (double.TryParse(this.AdvSearchBox.LongSelected.Trim(), out searchLongitude))
                            {
                                searchRangeKeido = searchLongitude;
                            }
                        }
                    }
                    else
                    {
                        searchKibanInput = this.AdvSearchBox.SearchRangeKibanInput;
                    }

                    int searchRange;
                    // The range must parse as a whole number. For example, "10" becomes 10.0,
                    // while "10.5" does not parse and leaves the distance null.
                    if (!string.IsNullOrEmpty(this.AdvSearchBox.MachineSearchRange))
                    {
                        if (int.TryParse(AdvSearchBox.MachineSearchRange, out searchRange))
                        {
                            searchRangeDistance = (double)searchRange;
                        }
                    }

                    // Set only for range searches, and null otherwise.
                    searchRangeOption = 1;
                }
                string DevKubun = null;
                // Both checkboxes give "0,1", one alone gives "0" or "1", and neither gives null.
                if (this.AdvSearchBox.ExcavatorChecked && this.AdvSearchBox.RoadMachineChecked)
                {
                    DevKubun = "0,1";
                }
                else if (this.AdvSearchBox.ExcavatorChecked)
                {
                    DevKubun = "0";
                }
                else if (this.AdvSearchBox.RoadMachineChecked)
                {
                    DevKubun = "1";
                }
                param = svc.BuildParameter((int)this.SimpleSearchBox.MatchType, sort, (int)GlobalData.SearchSetting, GlobalData.CustomerNamePrioritySetting, this.SimpleSearchBox.Keyword, null, this.AdvSearchBox.ManufacturerSNFrom,
                                                    this.AdvSearchBox.ManufacturerSNTo, this.AdvSearchBox.CustomerManagerNoFrom, this.AdvSearchBox.CustomerManagerNoTo,
                                                    DevKubun, this.AdvSearchBox.ScmModel, this.AdvSearchBox.customerName, this.AdvSearchBox.WarningLevelSelected.InfoId,
                                                    this.AdvSearchBox.WarningDateFrom, this.AdvSearchBox.WarningDateTo,
                                                    this.AdvSearchBox.IsFavorite, this.AdvSearchBox.HourMeterFrom, this.AdvSearchBox.HourMeterTo,
                                                    this.AdvSearchBox.DealerSelected.InfoId, this.AdvSearchBox.FuelLevelSelected.InfoId, this.AdvSearchBox.DefLevelSelected.InfoId,
                                                    this.AdvSearchBox.ToukatsubuSelected.InfoId, this.AdvSearchBox.KyotenSelected.InfoId, this.AdvSearchBox.ServiceKoujyouSelected.InfoId,
                                                    searchRangeIdo, searchRangeKeido, searchKibanInput, searchRangeDistance, searchRangeOption,1, (int)GlobalData.DeviceLanguage);

                // The list keeps the warning filter used for this search.
                ListView.WarningCode = this.AdvSearchBox.WarningCode;
                ListView.WarningDateFrom = this.AdvSearchBox.WarningDateFrom;
                ListView.WarningDateTo = this.AdvSearchBox.WarningDateTo;

            }
            else if (loadMore)
            {
                // Because param refers to the same dictionary, this also changes
                // LastSearchParameters. For example, with 50 machines loaded, startRecord becomes
                // "51".
                param = LastSearchParameters;
                param["startRecord"] = (this.Machines.Count + 1).ToString();
            }
            else{
                param = LastSearchParameters;
                param["startRecord"] = "1";
                param["sortFlg"] = sort.ToString();
            }
            // The callback runs only after the server answers, and LastSearchParameters is updated
            // only when errorCode is OK.
            svc.SearchMachines((sender, errorCode, Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    var list = (List<Machine>)Data;
                    if (loadMore)
                    {
                        // A paged result is added to the existing collection on the main thread,
                        // and a new serial number gets a baseline flag only if it has none yet.
                        // ItemCount, the title and the view are left unchanged.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (list != null && list.Count > 0)
                            {
                                foreach (Machine item in list)
                                {
                                    this.Machines.Add(item);
                                    if (!this.ListView.DicFavorites.ContainsKey(item.SerialNumber))
                                    {
                                        this.ListView.DicFavorites.Add(item.SerialNumber, item.FavoriteFlg);
                                    }
                                    this.ListView.ListViewController.ReloadData();
                                    this.MapView.ListView.ReloadData();
                                }
                            }
                        });
                    }
                    else
                    {
                        if (list != null && list.Count > 0)
                        {
                            this.ItemCount = svc.MachineCount;
                            this.MapView.RangeSearchingDistance = searchRangeDistance;
                            this.MapView.SearchMachineRangeFromIdo = svc.SearchRangeFromIdo;
                            this.MapView.SearchMachineRangeFromKeido = svc.SearchRangeFromKeido;
                            // Replacing Machines pushes the new collection to both views. The
                            // favorite baseline is then rebuilt from scratch from this result.
                            this.Machines = new ObservableCollection<object>(list);
                            ListView.DicFavorites = new Dictionary<double, bool>();
                            if (list != null && list.Count > 0)
                            {
                                foreach (Machine item in list)
                                {
                                    this.ListView.DicFavorites.Add(item.SerialNumber, item.FavoriteFlg);
                                }
                            }
                            // For example, with 123 matches the title reads as the screen title
                            // followed by "(123)".
                            this.topBar.ScreenTitle = AppResources.MachineSearch_ScreenTitle + "(" + svc.MachineCount + ")";
                            // Range searches always switch to Map view, whichever view was
                            // selected before.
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
                            // Only searches started from the search button close the search box
                            // after a hit.
                            if (_keepSearchBox)
                            {
                                this.topBar.SearchState = TopBar.SearchStateValues.Closed;
                                SlideSimpleSearchBoxAsync();
                            }
                            OnPropertyChanged("IsShowBottomBar");
                        }
                        else
                        {
                            // With no result, both views are removed and the collection is
                            // emptied, and for a button-started search the simple box stays open
                            // so the conditions can be changed.
                            if (_keepSearchBox == true)
                            {
                                this.topBar.SearchState = TopBar.SearchStateValues.Openning;
                                SlideSimpleSearchBoxAsync();
                            }
                            this.ItemCount = 0;
                            if (Root.Children.Contains(MapView))
                            {
                                Root.Children.Remove(MapView);
                            }

                            if (Root.Children.Contains(ListView))
                            {
                                Root.Children.Remove(ListView);
                            }
                            this.Machines = new ObservableCollection<object>();
                            this.topBar.ScreenTitle = AppResources.MachineSearch_ScreenTitle;
                            MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                        }
                    }
                    LastSearchParameters = param;
                }
                else
                {
                    // For a button-started search, these two error codes reopen the simple box so
                    // the conditions can be changed, and other errors close it. Either way, the
                    // results are cleared afterwards.
                    if ((errorCode == ErrorCode.Data_Big_Error || errorCode == ErrorCode.Center_Location_Not_Found) && _keepSearchBox == true)
                    {
                        this.topBar.SearchState = TopBar.SearchStateValues.Openning;
                        SlideSimpleSearchBoxAsync();
                    }
                    else if (_keepSearchBox == true)
                    {
                        this.topBar.SearchState = TopBar.SearchStateValues.Closed;
                        SlideSimpleSearchBoxAsync();
                    }

                    this.ItemCount = 0;
                    if (Root.Children.Contains(MapView))
                    {
                        Root.Children.Remove(MapView);
                    }
                    if (Root.Children.Contains(ListView))
                    {
                        Root.Children.Remove(ListView);
                    }
                    this.Machines = new ObservableCollection<object>();
                    this.topBar.ScreenTitle = AppResources.MachineSearch_ScreenTitle;
                }
            }, param);
        }

        /// <summary>
        /// Clears the selected map pin first, but only if the map has already been created, so that
        /// reading MapView does not create it. Then it runs a full search that updates the search
        /// box state.
        /// </summary>
        private void SimpleSearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Search");
            if (this._MapView != null && this.MapView.GoogleMap.SelectedPin != null)
            {
                this.MapView.GoogleMap.SelectedPin = null;
            }
            this.LoadDataFromServer(true, false, true);
        }

        private void TopBar_SearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_SearchClicked");
            this.SlideSimpleSearchBoxAsync();
        }

        /// <summary>
        /// Closes the search box and swaps to the view the top bar now shows, but only if there are
        /// results. IsShowBottomBar is refreshed either way.
        /// </summary>
        private void TopBar_ViewTypeClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_ViewTypeClicked");
            if (this.Machines == null)
            { 
                return;
            }
            topBar.SearchState = TopBar.SearchStateValues.Closed;
            SlideSimpleSearchBoxAsync();
            if (this.Machines != null && this.Machines.Count > 0)
            {

                if (this.topBar.ViewType == TopBar.ViewTypeValues.Grid)
                {
                    SwapContent(ListView);
                }
                else
                {
                    MapView.InitMapPosition();
                    SwapContent(MapView);
                }
            }
            OnPropertyChanged("IsShowBottomBar");
        }

        /// <summary>
        /// The simple box stays disabled until the slide finishes, so the advanced box cannot be
        /// toggled while it is still moving.
        /// </summary>
        private async void SimpleSearchBox_AdvConditionClicked(object sender, EventArgs e)
        {
            this.SimpleSearchBox.IsEnabled = false;
            Log.WriteAction(Log.ActionName.Method, "SimpleSearchBox_AdvConditionClicked");
            await this.SlideAdvSearchBoxAsync();
            this.SimpleSearchBox.IsEnabled = true;
        }

        /// <summary>
        /// The pin's Tag is cast to double and used as the serial number to find the machine. The
        /// route bar shows when there is a machine or a route target. When no pin is selected,
        /// CurrentMachine is cleared but any CurrentRouteTo is kept.
        /// </summary>
        private void GoogleMap_SelectedPinChanged(object sender, SelectedPinChangedEventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GoogleMap_SelectedPinChanged");
            Machine machine = null;
            if (this.MapView.GoogleMap.SelectedPin != null && !string.IsNullOrEmpty(this.MapView.GoogleMap.SelectedPin.Tag.ToString()))
            {
                this.grdRouteTop.CurrentRouteTo = null;
                machine = this.MapView.SearchBySerialNumber((double)this.MapView.GoogleMap.SelectedPin.Tag);
            }
            this.grdRouteTop.CurrentMachine = machine;
            this.grdRouteTop.IsVisible = (this.grdRouteTop.CurrentMachine != null) || (this.grdRouteTop.CurrentRouteTo != null);
        }

        /// <summary>
        /// Clears only the keyword, and leaves the advanced conditions and current results as they
        /// are.
        /// </summary>
        private void ResetSearchClicked(object sender, EventArgs e)
        {
            this.SimpleSearchBox.Keyword = null;
        }
    }
}
