/*
 * Runs a searchable list of machines that can be marked for return, and sends changed return flags
 * to a server. Searches start from the simple and advanced search boxes. LoadDataFromServer builds
 * or reuses a parameter dictionary, calls ReturnMachineListService, and fills Machines, which the
 * lazily created MachinesListView displays. Sort changes and load-more requests reuse
 * LastSearchParameters, so they only work from the last successful query. The list keeps
 * DicSelect, which maps serial number to the last known return flag. Saving compares it with each
 * machine's current ReturnFlg and sends only the differences through ReturnMachineRegisterService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using CyvoBex.Commons;
using Plugin.Geolocator;
using Xamarin.Forms;

using CyvoBex.Pages.UC;
using CyvoBex.Services;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Pages.UC.ReturnMachine;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages
{
    public partial class ReturnMachineSearchList : PageBase
    {

        #region Properties

        /// <summary>
        /// Backing field for Machines; it is created on first read, so the getter never returns
        /// null.
        /// </summary>
        private ObservableCollection<Object> _Machines;
        public ObservableCollection<Object> Machines
        {
            get
            {
                if (_Machines == null)
                {
                    _Machines = new ObservableCollection<Object>();
                }
                return _Machines;
            }
            set
            {
                _Machines = value;
                // Reading ListView here creates the list control if needed, so the new collection
                // is handed to the view that is on screen.
                ListView.Machines = Machines;
                OnPropertyChanged(nameof(Machines));
            }
        }

        private MachinesListView _ListView;
        /// <summary>
        /// Created on first access, whether from the Machines setter, a sort lookup or SwapContent,
        /// and reused afterwards. It occupies grid row 1 and spans two rows.
        /// </summary>
        private MachinesListView ListView
        {
            get
            {
                if (_ListView == null)
                {
                    _ListView = new MachinesListView();
                    Grid.SetRow(_ListView, 1);
                    Grid.SetRowSpan(_ListView, 2);
                    _ListView.HorizontalOptions = LayoutOptions.Fill;
                    _ListView.VerticalOptions = LayoutOptions.Fill;
                    // Sort changes and scroll-to-end requests both go back into LoadDataFromServer
                    // through these handlers.
                    _ListView.DataSorting.SortChanged += DataSorting_SortChanged;
                    _ListView.LoadMoreEvent += ListView_LoadMoreEvent;
                    _ListView.Machines = Machines;
                    _ListView.SaveSelected += delegate { SaveReturnMachine(); };

                    // Seeds DicSelect with whatever Machines already holds when the view is
                    // created; this is often empty, and a full search replaces DicSelect later
                    // anyway.
                    foreach (Machine m in _ListView.Machines)
                    {
                        _ListView.DicSelect.Add(m.SerialNumber, m.ReturnFlg);
                    }
                }
                return _ListView;
            }
        }
        #endregion

        #region Register Return Machines

        /// <summary>
        /// Asks for confirmation before saving. Both OK and Cancel close the modal, but only OK
        /// goes on to send the changes.
        /// </summary>
        private void SaveReturnMachine()
        {
            MessageBox.Show("", AppResources.ReturnMachine_Save_Message, MessageBox.ButtonType.OkCancel, (instance, result) =>
            {
                if (result == MessageBox.MessageResult.OK)
                {
                    MainPage.Shared.CloseModal();
                    SaveReturnMachineToServer();
                }
                else if (result == MessageBox.MessageResult.Cancel)
                {
                    MainPage.Shared.CloseModal();
                }
            });
        }

        /// <summary>
        /// The save request in flight. It is cancelled before a new save starts and when the page
        /// disposes its data.
        /// </summary>
        ReturnMachineRegisterService svcSave;

        /// <summary>
        /// Sends only the machines whose ReturnFlg differs from the value stored in DicSelect.
        /// Example: serial 1001 loaded with false and then toggled to true gives DicSelect[1001] =
        /// false and ReturnFlg = true, so "1001" → true is sent. Machines without a DicSelect entry
        /// are skipped.
        /// </summary>
        private void SaveReturnMachineToServer()
        {
            if (svcSave != null)
            {
                svcSave.Cancel();
            }

            if (ListView != null)
            {
                svcSave = new ReturnMachineRegisterService();
                // Keys are the serial numbers as strings; the ContainsKey check keeps duplicate
                // serials in Machines from adding a key twice.
                Dictionary<string, bool> lstChangeFavorites = new Dictionary<string, bool>();

                foreach (Machine m in ListView.Machines)
                {
                    if (ListView.DicSelect.ContainsKey(m.SerialNumber))
                    {
                        if ((ListView.DicSelect[m.SerialNumber] != m.ReturnFlg))
                        {
                            if (!lstChangeFavorites.ContainsKey(m.SerialNumber.ToString()))
                            {
                                lstChangeFavorites.Add(m.SerialNumber.ToString(), m.ReturnFlg);
                            }
                        }
                    }
                }

                Dictionary<string, string> param = svcSave.BuildParameters(
                lstChangeFavorites,
                (int)GlobalData.DeviceLanguage);

                // Only the success path is handled here; on any other error code this callback
                // shows nothing and leaves DicSelect unchanged, so those changes are still seen as
                // pending.
                svcSave.ReturnMachineRegister((sender, errorCode, data) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        MessageBox.Show("", AppResources.ReturnMachine_Save_Success_Message, MessageBox.ButtonType.OK, (instance, result) =>
                        {
                            if (result == MessageBox.MessageResult.OK)
                            {
                                MainPage.Shared.CloseModal();
                                // After the user confirms success, the saved flags become the new
                                // baseline. Converting the string keys back to double matches the
                                // double keys of DicSelect, so the next save does not resend these
                                // machines.
                                ListView.isChangeSelect = false;
                                foreach (KeyValuePair<string, bool> keypair in lstChangeFavorites)
                                {
                                    ListView.DicSelect[Convert.ToDouble(keypair.Key)] = keypair.Value;
                                }
                            }

                        });

                    }
                }, param);
            }
        }
        #endregion

        /// <summary>
        /// Parameters of the last search that returned OK. It is reused and edited in place for
        /// load-more and sort requests.
        /// </summary>
        public Dictionary<string, string> LastSearchParameters;
        /// <summary>
        /// The list request in flight, cancelled whenever a new search starts.
        /// </summary>
        private ReturnMachineListService svc;

        public ReturnMachineSearchList()
        {
            BindingContext = this;
            SupportDeviceOrientation = DeviceOrientation.All;
            InitializeComponent();

            topBar.ScreenTitle = AppResources.ReturnMachineSearch_ScreenTitle;
            // Keeps the simple search box's customer management name in step with the value set in
            // the advanced box.
            AdvSearchBox.SetDataCustomerManagementName += delegate
            {
                SimpleSearchBox.DataCustomerManagementName = AdvSearchBox.DataCustomerManagementName;
            };
        }

        public override void OnAppeared()
        {
            base.OnAppeared();
        }

        /// <summary>
        /// Resets the search UI each time data loads: the simple box is shown and opened, and the
        /// advanced box is hidden and re-initialised. When the auto-search flag is set, it runs the
        /// same search as the search button.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();

            topBar.SearchState = TopBar.SearchStateValues.Openning;
            grdAdvSearchBox.IsVisible = false;
            SimpleSearchBox.IsShowingAdvSearchBox = false;
            SimpleSearchBox.Opacity = 1;
            SimpleSearchBox.IsVisible = true;
            AdvSearchBox.InitData();

            if (GlobalData.AutoSearchFlg)
            {
                SimpleSearchClicked(null, null);
            }
        }

        /// <summary>
        /// Cancels both services and clears the fields, so a later search or save creates a fresh
        /// service.
        /// </summary>
        public override void OnDisposeData()
        {
            base.OnDisposeData();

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
        }

        public override void OnResume()
        {
            base.OnResume();
        }

        /// <summary>
        /// Puts a user control into Root while page input is disabled; every return path turns
        /// IsEnabled back on.
        /// </summary>
        async void SwapContent(UCBase inUC, bool moveToFirst = false)
        {
            IsEnabled = false;

            UCBase outUC = null;

            // Showing the list hides the grdRouteTop area.
            if (inUC == ListView)
            {
                grdRouteTop.IsVisible = false;
            }

            // A later search finds the list already in Root and returns here, so the control is
            // never added twice.
            if (Root.Children.Contains(inUC))
            {
                IsEnabled = true;
                return;
            }

            // outUC starts as null and is not reassigned in this method, so control reaches the
            // else branch. That branch puts inUC at index 0 of Root at full opacity, without a
            // fade.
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

        /// <summary>
        /// Despite the name this is synchronous. It matches box visibility to topBar.SearchState:
        /// Closed hides both boxes, Openning shows only the simple box, and any other state changes
        /// nothing. Each case acts only if the simple box is not already in the target state.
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

        /// <summary>
        /// Slides the advanced box in or out from above, depending on
        /// SimpleSearchBox.IsShowingAdvSearchBox. The grid ends up clipping to its bounds, so the
        /// part of the box still above it is not drawn.
        /// </summary>
        async Task SlideAdvSearchBoxAsync()
        {
            grdAdvSearchBox.IsClippedToBounds = false;
            grdAdvSearchBox.IsClippedToBounds = true;

            if (SimpleSearchBox.IsShowingAdvSearchBox)
            {
                // Kept invisible while the grid becomes visible, and for the short delay before
                // Bounds are read and the box is moved out of view.
                AdvSearchBox.Opacity = 0;
                grdAdvSearchBox.IsVisible = true;

                await Task.Delay(50);

                // Moves the box up by its own height before the slide. With a height of 300, it
                // starts at y = -300 and animates to y = 0 over 250 ms.
                AdvSearchBox.Layout(new Rectangle(AdvSearchBox.Bounds.X,
                                                     -AdvSearchBox.Bounds.Height,
                                                     AdvSearchBox.Bounds.Width,
                                                     AdvSearchBox.Bounds.Height));

                AdvSearchBox.Opacity = 1;

                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X,
                                                           0,
                                                           AdvSearchBox.Bounds.Width,
                                                           AdvSearchBox.Bounds.Height), 250);

            }
            else
            {
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X,
                                                   -AdvSearchBox.Bounds.Height,
                                                   AdvSearchBox.Bounds.Width,
                                                   AdvSearchBox.Bounds.Height), 250);

                // The grid is hidden only after the slide-out animation finishes, so the animation
                // stays visible.
                grdAdvSearchBox.IsVisible = false;
            }

        }

        /// <summary>
        /// buildParam rebuilds the query from the search boxes; loadMore appends the next page;
        /// otherwise the last query is rerun from record 1 with the current sort. _keepSearchBox
        /// lets the result open or close the search box, as only the search button does. An invalid
        /// search condition stops here with no request.
        /// </summary>
        async void LoadDataFromServer(bool buildParam = true, bool loadMore = false, bool _keepSearchBox = false)
        {
            if (!AdvSearchBox.ValidateSearchCondition())
            {
                return;
            }

            if (svc != null)
            {
                svc.Cancel();
            }

            // Maps the sort field and direction to the server code: SerialNumber 0/1,
            // LatestLocation 2/3, HourMeter 4/5, ascending first. Any other field leaves 0.
            int sort = 0;
            switch (ListView.DataSorting.CurrentField)
            {
                case "SerialNumber":
                    sort =
                        ListView.DataSorting.IsIncrement ? 0 : 1;
                    break;
                case "LatestLocation":
                    sort =
                        ListView.DataSorting.IsIncrement ? 2 : 3;
                    break;
                case "HourMeter":
                    sort =
                        ListView.DataSorting.IsIncrement ? 4 : 5;
                    break;
                default:
                    break;
            }

            svc = new ReturnMachineListService();

            double? latitude = null;
            double? longitude = null;
            string searchKibanInput = null;
            double? searchRangeDistance = null;
            int? searchRangeFlg = null;

            Dictionary<string, string> param;

            // A fresh build also happens when no search has succeeded yet, even if the caller
            // asked to reuse parameters.
            if (LastSearchParameters == null  || buildParam)
            {
                if (AdvSearchBox.IsSearchByRange)
                {
                    if (AdvSearchBox.SelectedSearchCondition == AdvMachineSearchBox.SearchRangeOption.FromMyLocation.ToString())
                    {
                        // Debug mode takes fixed coordinates from DebugSettings and skips the
                        // device location checks.
                        if (GlobalData.IsDebugMode)
                        {
                            latitude = DebugSettings.Latitude;
                            longitude = DebugSettings.Longitude;
                        }
                        else
                        {
                            // Interaction stays disabled while the location service, the
                            // permission and a fix are checked. Every exit path re-enables it, and
                            // each failure returns without searching. The service check returns
                            // silently, while the later failures show the GPS message.
                            MainPage.Shared.SetEnableInteraction(false);
                            if (!(await Utility.CheckLocationServiceAsync()))
                            {
                                MainPage.Shared.SetEnableInteraction(true);
                                return;
                            }
                            if (await Utility.RequestPermissionsAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>())
                            {
                                try
                                {
                                    var locator = CrossGeolocator.Current;
                                    locator.DesiredAccuracy = 100;
                                    // Waits at most two seconds for a position with a desired
                                    // accuracy of 100.
                                    var position = await locator.GetPositionAsync(new TimeSpan(0, 0, 2));
                                    MainPage.Shared.SetEnableInteraction(true);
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
                        double selectedLat;
                        // Text that is empty or not a number leaves that coordinate null, and the
                        // query is still sent.
                        if (!string.IsNullOrEmpty(AdvSearchBox.LatSelected) && double.TryParse(AdvSearchBox.LatSelected.Trim(), out selectedLat))
                        {
                            latitude = selectedLat;
                        }
                        double selectedLon;
                        if (!string.IsNullOrEmpty(AdvSearchBox.LongSelected) && double.TryParse(AdvSearchBox.LongSelected.Trim(), out selectedLon))
                        {
                            longitude = selectedLon;
                        }
                    }
                    else
                    {
                        // The third range option sends the typed-in value instead of coordinates.
                        searchKibanInput = AdvSearchBox.SearchRangeKibanInput;

                    }

                    int range;
                    // A distance that is missing or not an integer stays null; searchRangeFlg is
                    // still set to 1 because a range search was chosen.
                    if (!string.IsNullOrEmpty(AdvSearchBox.MachineSearchRange) && int.TryParse(AdvSearchBox.MachineSearchRange, out range))
                    {
                        searchRangeDistance = range;
                    }

                    searchRangeFlg = 1;
                }

                string DivisionCode = null;

                // Both machine types give "0,1", only one gives "0" or "1", and neither gives
                // null.
                if (AdvSearchBox.ExcavatorChecked && AdvSearchBox.RoadMachineChecked)
                {
                    DivisionCode = "0,1";
                }
                else
                {
                    DivisionCode = AdvSearchBox.ExcavatorChecked ? "0" : AdvSearchBox.RoadMachineChecked ? "1" : null;
                }

                param = svc.BuildParameter((int)SimpleSearchBox.MatchType,
                                               sort,
                                               (int)GlobalData.SearchSetting,
                                               GlobalData.CustomerNamePrioritySetting,
                                               SimpleSearchBox.Keyword, 
                                               null,
                                            AdvSearchBox.ManufacturerSNFrom,
                                               AdvSearchBox.ManufacturerSNTo,
                                               AdvSearchBox.CustomerManagerNoFrom,
                                               AdvSearchBox.CustomerManagerNoTo,
                                               DivisionCode,
                                               AdvSearchBox.ScmModel,
                                               AdvSearchBox.customerName,
                                               AdvSearchBox.WarningLevelSelected.InfoId,
                                               AdvSearchBox.WarningDateFrom,
                                               AdvSearchBox.WarningDateTo,
                                               AdvSearchBox.IsFavorite,
                                               AdvSearchBox.HourMeterFrom,
                                               AdvSearchBox.HourMeterTo,
                                               AdvSearchBox.DealerSelected.InfoId,
                                               AdvSearchBox.FuelLevelSelected.InfoId,
                                               AdvSearchBox.DefLevelSelected.InfoId,
                                               AdvSearchBox.ToukatsubuSelected.InfoId,
                                               AdvSearchBox.KyotenSelected.InfoId,
                                               AdvSearchBox.ServiceKoujyouSelected.InfoId,
                                               latitude,
                                               longitude,
                                               searchKibanInput,
                                               searchRangeDistance,
                                               searchRangeFlg,
                                              1,
                                              (int)GlobalData.DeviceLanguage);

                // The warning filter is copied to the list only when parameters are rebuilt, so
                // load-more and sort keep the filter of the last built query.
                ListView.WarningCode = AdvSearchBox.WarningCode;
                ListView.WarningDateFrom = AdvSearchBox.WarningDateFrom;
                ListView.WarningDateTo = AdvSearchBox.WarningDateTo;

            }
            else if (loadMore)
            {
                // Continues after the rows already shown: with 50 machines loaded, startRecord
                // becomes "51". This changes the stored LastSearchParameters dictionary itself.
                param = LastSearchParameters;
                param["startRecord"] = (Machines.Count + 1).ToString();

            }
            else
            {
                // A sort change restarts at the first record and writes the new sort code into the
                // stored parameters.
                param = LastSearchParameters;
                param["startRecord"] = "1";
                param["sortFlg"] = sort.ToString();
            }

            svc.SearchMachines((sender, errorCode, Data) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    List<Machine> list = (List<Machine>)Data;

                    if (loadMore)
                    {
                        // New rows are appended on the main thread. Serials already in DicSelect
                        // keep their stored flag, and the list reloads after each added machine.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (list != null && list.Count > 0)
                            {
                                foreach (Machine m in list)
                                {
                                    Machines.Add(m);
                                    if (!ListView.DicSelect.ContainsKey(m.SerialNumber))
                                    {
                                        ListView.DicSelect.Add(m.SerialNumber, m.ReturnFlg);
                                    }
                                    ListView.ListViewController.ReloadData();
                                }
                            }
                        });
                    }
                    else
                    {
                        if (list != null && list.Count > 0)
                        {
                            // The total count reported by the server; the load-more handler
                            // compares it with the loaded count.
                            ItemCount = svc.MachineCount;

                            // Assigning through the setter also hands the new collection to the
                            // list view.
                            Machines =
                                new ObservableCollection<Object>(list);

                            // A full search starts a new baseline of return flags, so pending
                            // unsaved toggles from earlier results are dropped.
                            ListView.DicSelect = new Dictionary<double, bool>();

                            if (list != null && list.Count > 0)
                            {
                                foreach (Machine m in list)
                                {
                                    ListView.DicSelect.Add(m.SerialNumber, m.ReturnFlg);
                                }
                            }

                            // The title shows the server's total, for example "Title(42)", not
                            // just the rows loaded so far.
                            topBar.ScreenTitle = string.Format("{0}({1})", AppResources.ReturnMachineSearch_ScreenTitle, svc.MachineCount);

                            SwapContent(ListView);

                            // On results, the search-button path closes the search box; on an
                            // empty result it reopens it so the user can change the query.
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
                            // An empty result removes the list from Root and resets the count,
                            // collection and title before showing the no-machine message.
                            if (Root.Children.Contains(ListView))
                            {
                                Root.Children.Remove(ListView);
                            }

                            Machines =
                               new ObservableCollection<Object>();

                            topBar.ScreenTitle = AppResources.ReturnMachineSearch_ScreenTitle;

                            MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK);

                        }
                    }

                    // Stored only on OK, so later sort and load-more requests reuse the last query
                    // that succeeded.
                    LastSearchParameters = param;

                }
                else if ((errorCode == ErrorCode.Data_Big_Error ||
                          errorCode == ErrorCode.Center_Location_Not_Found) && _keepSearchBox)
                {
                    topBar.SearchState = TopBar.SearchStateValues.Openning;
                    SlideSimpleSearchBoxAsync();
                }
                else if (_keepSearchBox)
                {
                    topBar.SearchState = TopBar.SearchStateValues.Closed;
                    SlideSimpleSearchBoxAsync();
                }

                // Any error clears the list the same way an empty result does, but shows no
                // message here.
                if ((errorCode != ErrorCode.OK))
                {
                    ItemCount = 0;
                    if (Root.Children.Contains(ListView))
                    {
                        Root.Children.Remove(ListView);
                    }

                    Machines =
                               new ObservableCollection<Object>();

                    topBar.ScreenTitle = AppResources.ReturnMachineSearch_ScreenTitle;
                }
            }, param);

        }

        /// <summary>
        /// Total matches from the last successful full search; 0 after an empty result or an error.
        /// </summary>
        int ItemCount = 0;
        private void DataSorting_SortChanged()
        {
            // Passes buildParam false, so the last successful query is reused with the new sort;
            // it is rebuilt only when no query has succeeded yet.
            LoadDataFromServer(false, false);
        }

        private void ListView_LoadMoreEvent()
        {
            // Requests the next page only while fewer rows are loaded than the server total: with
            // 50 of 120 loaded it fetches more, and at 120 it stops.
            if (Machines.Count < ItemCount)
            {
                LoadDataFromServer(false, true);
            }
        }

        /// <summary>
        /// Also called from OnLoadData with null arguments for the auto search; it always rebuilds
        /// the query and lets the result set the search box state.
        /// </summary>
        void SimpleSearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Search");

            LoadDataFromServer(true, false, true);
        }

        private void TopBar_SearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_SearchClicked");
            // Matches the boxes to whatever state the top bar now reports.
            SlideSimpleSearchBoxAsync();
        }

        private async void SimpleSearchBox_AdvConditionClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "SimpleSearchBox_AdvConditionClicked");
            // Awaited so the slide animation is started from the handler.
            await SlideAdvSearchBoxAsync();
        }

        private void ResetSearchClicked(object sender, EventArgs e)
        {
            // Clears only the keyword; the advanced conditions are left as they are.
            SimpleSearchBox.Keyword = null;
        }
    }
}
