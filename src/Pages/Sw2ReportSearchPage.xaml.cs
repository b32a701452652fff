/*
 * Runs the machine report search screen. A keyword from the simple search box and optional
 * advanced conditions go into LoadDataFromServer, which builds a parameter dictionary, runs a
 * search on a Sw2ReportMachineListServices instance and shows the hits in a lazily created
 * MachinesListView placed in Root. The parameters of the last successful search are kept in
 * LastSearchParameters, so sort changes, paging and the reload after returning from another page
 * reuse them. The svc field holds the current request: each new search cancels the previous one,
 * and OnDisposeData cancels and clears it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Sw2Report;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Sw2ReportSearchPage : PageBase
    {
        #region Constructions

        /// <summary>
        /// Constructor.
        /// </summary>
        public Sw2ReportSearchPage()
        {
            PlatformCulture.SetAppLocateBySw2(false);
            // Binding to the page itself lets the XAML bindings resolve against this page's
            // properties, such as Machines.
            BindingContext = this;
            SupportDeviceOrientation = DeviceOrientation.All;
            InitializeComponent();
            topBar.ScreenTitle = AppResources.Report_ScreenTitle;
        }

        #endregion Constructions

        #region Fields

        /// <summary>
        /// Backing field for Machines; created on first read, so the getter never returns null.
        /// </summary>
        private ObservableCollection<object> _Machines;

        /// <summary>
        /// Backing field for ListView; built on first access, and added to Root only when a search
        /// returns hits.
        /// </summary>
        private MachinesListView _ListView;

        /// <summary>
        /// Services.
        /// </summary>
        Sw2ReportMachineListServices svc;

        /// <summary>
        /// Last Parameters. Null = Not Search yet.
        /// </summary>
        public Dictionary<string, string> LastSearchParameters = null;

        /// <summary>
        /// Total hit count reported by the service (svc.machineCount), not the number of rows
        /// loaded; ListView_LoadMoreEvent requests another page only while Machines.Count is below
        /// it, and errors or empty results reset it to 0.
        /// </summary>
        int ItemCount = 0;
        #endregion Fields

        #region Properties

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
                // Reading ListView here creates the list view if it does not exist yet, so setting
                // Machines always leaves a list view instance, even one not placed in Root.
                ListView.Machines = Machines;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Built once, so the sort and load-more handlers are subscribed only once; it fills rows 1
        /// and 2 of the page grid.
        /// </summary>
        MachinesListView ListView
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
                    _ListView.DataSorting.SortChanged += DataSorting_SortChanged;
                    _ListView.LoadMoreEvent += ListView_LoadMoreEvent;
                    _ListView.Machines = Machines;
                }
                return _ListView;
            }
        }

        #endregion Properties

        #region Override methods from base class.
        /// <summary>
        /// Event: Appearing Screen.
        /// </summary>
        public override void OnAppeared()
        {
            base.OnAppeared();


        }

        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();
            // Re-runs the search only if one has already succeeded; parameters are rebuilt from
            // the current search boxes, and keepSearchBox lets the result close or reopen the
            // simple search box.
            if (LastSearchParameters != null)
            {
                LoadDataFromServer(true, false, true);
            }

        }

        /// <summary>
        /// Event: Load Data.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();
            // Every load resets the search UI: simple search box open and visible, advanced box
            // hidden and not flagged as showing.
            topBar.SearchState = TopBar.SearchStateValues.Openning;
            grdAdvSearchBox.IsVisible = false;
            SimpleSearchBox.IsShowingAdvSearchBox = false;
            SimpleSearchBox.Opacity = 1;
            SimpleSearchBox.IsVisible = true;

            AdvSearchBox.InitData();
        }

        /// <summary>
        /// Event: Dispose Data.
        /// </summary>
        public override void OnDisposeData()
        {
            base.OnDisposeData();

            // Cancels any request still running and drops the service, so a new one is created on
            // the next search.
            if (svc != null)
            {
                svc.Cancel();
                svc = null;
            }
        }

        /// <summary>
        /// Event: On Sleep.
        /// </summary>
        public override void OnSleep()
        {
            base.OnSleep();
        }

        /// <summary>
        /// Event: On Resume.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
        }

        #endregion  Override methods from base class.

        #region Methods for control
        void SlideSimpleSearchBoxAsync()
        {
            // Runs synchronously and only shows or hides the simple search box to match
            // topBar.SearchState; closing also hides the advanced grid and clears
            // IsShowingAdvSearchBox, so the advanced box does not come back when the simple box
            // reopens. Other states change nothing.
            switch (topBar.SearchState)
            {
                case TopBar.SearchStateValues.Closed:
                    if (SimpleSearchBox.IsVisible == true)
                    {
                        grdAdvSearchBox.IsVisible = false;
                        SimpleSearchBox.IsVisible = false;
                        SimpleSearchBox.IsShowingAdvSearchBox = false;
                    }
                    break;
                case TopBar.SearchStateValues.Openning:
                    if (SimpleSearchBox.IsVisible == false)
                    {
                        grdAdvSearchBox.IsVisible = false;
                        SimpleSearchBox.IsShowingAdvSearchBox = false;
                        SimpleSearchBox.IsVisible = true;
                    }
                    break;
            }
        }

        async System.Threading.Tasks.Task SlideAdvSearchBoxAsync()
        {

            grdAdvSearchBox.IsClippedToBounds = false;
            grdAdvSearchBox.IsClippedToBounds = true;
            // Showing slides the advanced box down from above its top edge; hiding slides it back
            // up. Both animations take 250 ms.
            if (SimpleSearchBox.IsShowingAdvSearchBox == true)
            {
                AdvSearchBox.Opacity = 0;
                grdAdvSearchBox.IsVisible = true;
                // The short delay after making the grid visible gives a layout pass before Bounds
                // is read below.
                await System.Threading.Tasks.Task.Delay(50);
                // Moves the still-transparent box up by exactly its own height so it starts fully
                // above its final place, then makes it opaque and animates it to y = 0.
                AdvSearchBox.Layout(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height));
                AdvSearchBox.Opacity = 1;
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, 0, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
            }
            else
            {
                // The grid is hidden only after the slide-out animation finishes.
                await AdvSearchBox.LayoutTo(new Rectangle(AdvSearchBox.Bounds.X, -AdvSearchBox.Bounds.Height, AdvSearchBox.Bounds.Width, AdvSearchBox.Bounds.Height), 250);
                grdAdvSearchBox.IsVisible = false;
            }
        }

        /// <summary>
        /// buildParam rebuilds parameters from the search boxes, loadMore appends the next page to
        /// the current list, and _keepSearchBox lets the result close or reopen the simple search
        /// box. If the advanced conditions fail validation, it returns before anything changes: the
        /// current list and any running request are left as they are.
        /// </summary>
        void LoadDataFromServer(bool buildParam = true, bool loadMore = false, bool _keepSearchBox = false)
        {


            if (!AdvSearchBox.ValidateSearchCondition())
            {
                return;
            }

            // The previous request is cancelled before svc is replaced below.
            if (svc != null)
            {
                svc.Cancel();
            }


            //検索条件に関わるパラメータは、戻ってきた時にそのまま使用するので保存しておく
            var param = new Dictionary<string, string>();

            //並び順
            var sort = 0;
            // Even codes mean ascending and odd codes descending, in pairs per field. For example,
            // CustomerName descending gives 3. An unknown or empty field leaves 0, the same as
            // SerialNumber ascending.
            switch (ListView.DataSorting.CurrentField)
            {
                case "SerialNumber":
                    sort = ListView.DataSorting.IsIncrement == true ? 0 : 1;
                    break;
                case "CustomerName":
                    sort = ListView.DataSorting.IsIncrement == true ? 2 : 3;
                    break;
                case "MachineStatus":
                    sort = ListView.DataSorting.IsIncrement == true ? 4 : 5;
                    break;
                case "ImprovementWork":
                    sort = ListView.DataSorting.IsIncrement == true ? 6 : 7;
                    break;
            }

            svc = new Sw2ReportMachineListServices();

            //戻ってきた時に検索条件を維持する
            if (LastSearchParameters == null || buildParam == true)
            {
                // Both machine kinds give "0,1", one gives "0" or "1", and neither leaves null.
                string machineTypeParam = null;
                if (AdvSearchBox.excavatorChecked && AdvSearchBox.roadMachineChecked)
                {
                    machineTypeParam = "0,1";
                }
                else if (AdvSearchBox.excavatorChecked)
                {
                    machineTypeParam = "0";
                }
                else if (AdvSearchBox.roadMachineChecked)
                {
                    machineTypeParam = "1";
                }

                // Both number kinds map to 2, one maps to 0 or 1, and neither stays -1, which
                // becomes a null serialNumberType below.
                var numberType = -1;
                if (AdvSearchBox.isSoltezoNo && AdvSearchBox.isPinNo)
                {
                    numberType = 2;
                }
                else if (AdvSearchBox.isSoltezoNo)
                {
                    numberType = 0;
                }
                else if (AdvSearchBox.isPinNo)
                {
                    numberType = 1;
                }


                // A rebuilt search always starts at record 1; the boolean conditions are sent as
                // "1" or "0".
                param = svc.BuildParameters(
                    sortFlg: sort,
                    startRecord: 1,
                    deviceLanguage: (int)GlobalData.DeviceLanguage,
                    kairyouKoujiFlg: AdvSearchBox.improvementWorkFlg,
                    favoriteSearchFlg: AdvSearchBox.isFavorite == true ? "1" : "0",
                    provisionalSaveFlg: AdvSearchBox.isTemporarily == true ? "1" : "0",
                    atrUnapprovedFlg: AdvSearchBox.isAtrUnapproved == true ? "1" : "0",
                    surveyInput: AdvSearchBox.isSurveyInputed == true ? "1" : "0",
                    serialNumber: SimpleSearchBox.Keyword,
                    serialNumberType: numberType == 2 ? "2" : numberType == 0 ? "0" : numberType == 1 ? "1" : null,
                    machineType: machineTypeParam,
                    model: AdvSearchBox.machineTypeSelectedItem.code,
                    customerName: AdvSearchBox.customerName,
                    deliveryDateFrom: AdvSearchBox.deliveryDateFrom,
                    deliveryDateTo: AdvSearchBox.deliveryDateTo,
                    dealerId: AdvSearchBox.orgSelectedItem.code,
                    scmManagementState: AdvSearchBox.machineStatusSelectedItem.code
                    );
            }
            else if (loadMore == true)
            {
                // This is the stored dictionary itself, not a copy, so LastSearchParameters
                // changes too. startRecord follows the rows already loaded: 50 loaded gives "51".
                // The stored sortFlg is kept.
                param = this.LastSearchParameters;
                param["startRecord"] = (this.Machines.Count + 1).ToString();
            }
            else
            {
                // For a sort change, the conditions of the last successful search are kept rather
                // than the current box contents; only the start record and the sort code change.
                param = this.LastSearchParameters;
                param["startRecord"] = "1";
                param["sortFlg"] = sort.ToString();
            }

            svc.Search(new ServiceCallback(
                (sender, errorCode, Data) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        // The service returns a List<Sw2MachineModel> as Data on success.
                        var machines = (List<Sw2MachineModel>)Data;
                        if (loadMore == true)
                        {
                            // Rows are appended on the main thread. An empty page returns without
                            // changing the title or ItemCount.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                if (machines == null || machines.Count == 0)
                                {
                                    return;
                                }
                                if (machines != null || machines.Count > 0)
                                {
                                    foreach (var item in machines)
                                    {

                                        Machines.Add(item);

                                    }
                                    // The list view is reloaded once, after the whole page has
                                    // been added.
                                    ListView.ListViewController.ReloadData();
                                }
                            });
                        }
                        else
                        {
                            if (machines != null && machines.Count > 0)
                            {


                                // The title shows the server's total, for example "title(120)",
                                // even when fewer rows were returned.
                                topBar.ScreenTitle = string.Format("{0}({1})", AppResources.Report_ScreenTitle, svc.machineCount);
                                ItemCount = svc.machineCount;
                                // Setting Machines also hands the new collection to the list view.
                                this.Machines = new ObservableCollection<object>(machines);

                                // The list view is inserted at index 0, under the other children,
                                // and only once.
                                if (!Root.Children.Contains(ListView))
                                {
                                    Root.Children.Insert(0, ListView);
                                }
                                // After a new search with hits, the simple search box is closed so
                                // the list is visible.
                                if (_keepSearchBox == true)
                                {
                                    this.topBar.SearchState = TopBar.SearchStateValues.Closed;
                                    this.SlideSimpleSearchBoxAsync();
                                }

                            }
                            else
                            {
                                // With no hits the simple search box is reopened so the user can
                                // change the conditions.
                                if (_keepSearchBox == true)
                                {
                                    topBar.SearchState = TopBar.SearchStateValues.Openning;
                                    SlideSimpleSearchBoxAsync();
                                }

                                ItemCount = 0;

                                if (Root.Children.Contains(ListView))
                                {
                                    Root.Children.Remove(ListView);
                                }

                                this.Machines = new ObservableCollection<object>();
                                topBar.ScreenTitle = AppResources.Report_ScreenTitle;
                                MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                            }
                        }
                        // Parameters are saved after any successful reply, including one with no
                        // hits, so a reload after closing another page still has conditions to
                        // reuse.
                        this.LastSearchParameters = param;




                        // Returning here skips the clearing that follows, which applies only to
                        // failed requests.
                        return;
                    }
                    else if ((errorCode.Equals(ErrorCode.Data_Big_Error) || errorCode.Equals(ErrorCode.Center_Location_Not_Found)) && _keepSearchBox)
                    {
                        // These two errors reopen the search box for new conditions; any other
                        // error closes it.
                        topBar.SearchState = TopBar.SearchStateValues.Openning;
                        SlideSimpleSearchBoxAsync();
                    }

                    else if (_keepSearchBox == true)
                    {
                        this.topBar.SearchState = TopBar.SearchStateValues.Closed;
                        this.SlideSimpleSearchBoxAsync();
                    }
                    // Any failed request clears the list, the count and the title count, but
                    // LastSearchParameters keeps the last successful search.
                    ItemCount = 0;
                    if (Root.Children.Contains(ListView))
                    {
                        Root.Children.Remove(ListView);
                    }

                    this.Machines = new ObservableCollection<object>();
                    topBar.ScreenTitle = AppResources.Report_ScreenTitle;
                }),
                param);
        }

        #endregion

        #region Eventhandler.
        /// <summary>
        /// Event: Data Sort changed.
        /// </summary>
        void DataSorting_SortChanged()
        {
            // Restarts from the first record with the new sort and leaves the search box as it is.
            LoadDataFromServer(false, false, false);
        }

        /// <summary>
        /// Event: Load more.
        /// </summary>
        void ListView_LoadMoreEvent()
        {
            // Stops requesting pages once every hit the server reported has been loaded.
            if (Machines.Count < ItemCount)
            {
                LoadDataFromServer(false, true);
            }
        }


        /// <summary>
        /// Event: 検索ボタン clicked.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void SimpleSearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "Search");

            // The search button always builds fresh parameters from the boxes and lets the result
            // open or close the search box.
            LoadDataFromServer(true, false, true);
        }

        /// <summary>
        /// Event: トップバー、検索クリック.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>

        private void TopBar_SearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "TopBar_SearchClicked");
            // Shows or hides the simple box according to the state the top bar now reports.
            this.SlideSimpleSearchBoxAsync();
        }

        /// <summary>
        /// Event: トップバー、詳細検索クリック.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private async void SimpleSearchBox_AdvConditionClicked(object sender, EventArgs e)
        {
            Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "SimpleSearchBox_AdvConditionClicked");
            // The slide direction depends on SimpleSearchBox.IsShowingAdvSearchBox.
            await this.SlideAdvSearchBoxAsync();
        }

        /// <summary>
        /// 検索条件のクリア
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void ResetSearchClicked(object sender, EventArgs e)
        {
            // Only the keyword is cleared; the advanced conditions and the loaded results stay as
            // they are.
            SimpleSearchBox.Keyword = null;
        }
        #endregion
    }
}
