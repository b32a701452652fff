/*
 * Shows a work list of reports fetched from a service, with a search box that slides over a
 * sortable list that loads more rows on demand. Each search, sort change, load-more or return from
 * another page goes through LoadDataFromServer. That method maps the list's sort field to a
 * numeric flag, builds or reuses request parameters, cancels any pending request and starts a new
 * one. Its callback replaces or extends reportHistoryList and shows, hides or reopens the list and
 * the search box. The parameters of the last successful request are kept, so later sorts and
 * load-more requests repeat the same query.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using CyvoBex.Services.Sw2;
using CyvoBex.Commons;
using CyvoBex.Services;

namespace CyvoBex.Pages
{
    public partial class Sw2WorkListPage : PageBase
    {
        /// <summary>
        /// The request currently in flight, if any. It is replaced on each load and cancelled
        /// before a new one starts or when the page disposes its data.
        /// </summary>
        ReportWorkListService svc = null;

        /// <summary>
        /// Set only after a request returns OK. While it is null, OnReloadAfterClosePage does
        /// nothing and LoadDataFromServer always builds fresh parameters.
        /// </summary>
        public Dictionary<string, string> LastSearchParameters = null;
        /// <summary>
        /// Total row count reported by the server for the current search, or 0 after an empty or
        /// failed search. ListView_LoadMoreEvent compares it with the rows already held.
        /// </summary>
        private int ItemCount = 0;

        Pages.UC.Sw2Report.WorkListView _ListView;
        private Pages.UC.Sw2Report.WorkListView ListView
        {
            get
            {
                // The view is built on first access, so reading this property anywhere (including
                // the reportHistoryList setter) creates it and wires its events. OnDisposeData
                // checks the field instead, so that cleanup never builds a view just to unhook it.
                if (_ListView == null)
                {
                    _ListView = new Pages.UC.Sw2Report.WorkListView();
                    Grid.SetRow(_ListView, 1);
                    Grid.SetRowSpan(_ListView, 2);
                    _ListView.HorizontalOptions = LayoutOptions.Fill;
                    _ListView.VerticalOptions = LayoutOptions.Fill;
                    _ListView.DataSorting.SortChanged += DataSorting_SortChanged;
                    _ListView.LoadMoreEvent += ListView_LoadMoreEvent;
                    // The new view shares the current collection. The reportHistoryList setter
                    // repeats this assignment whenever the collection is replaced.
                    _ListView.reportHistoryList = reportHistoryList;
                }
                return _ListView;
            }
        }

        ObservableCollection<Object> _reportHistoryList;
        public ObservableCollection<Object> reportHistoryList
        {
            get
            {
                if (_reportHistoryList == null)
                {
                    _reportHistoryList = new ObservableCollection<object>();
                }
                return _reportHistoryList;
            }
            set
            {
                _reportHistoryList = value;
                // Replacing the collection must also reach the list view, because the view holds
                // its own reference to the previous collection.
                ListView.reportHistoryList = reportHistoryList;
                OnPropertyChanged("reportHistoryList");
            }
        }

        public Sw2WorkListPage() : base()
        {
            PlatformCulture.SetAppLocateBySw2(false);

            // The binding context is set before InitializeComponent, so XAML bindings resolve
            // against this page's own properties.
            this.BindingContext = this;
            this.SupportDeviceOrientation = RContentPage.DeviceOrientation.All;

            InitializeComponent();
            this.topBar.ScreenTitle = CyvoBex.Resources.AppResources.WorkList_ScreenTitle;
        }

        public override void OnAppeared()
        {
            base.OnAppeared();
        }

        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();

            if (LastSearchParameters != null)
            {
                // Rebuilds the parameters from the search box's current values. It passes
                // keepSearchBox as true, so the box is closed or reopened according to the result.
                this.LoadDataFromServer(true, false, true);
            }
        }

        public override void OnLoadData()
        {
            base.OnLoadData();

            // On first load the search box is shown at once without the slide animation, and the
            // top bar is marked as open to match.
            topBar.SearchState = CyvoBex.Pages.UC.TopBar.SearchStateValues.Openning;
            grdAdvSearchBox.IsVisible = true;
            this.AdvSearchBox.InitData();
        }

        public override void OnDisposeData()
        {
            base.OnDisposeData();

            if (svc != null)
            {
                svc.Cancel();
                svc = null;
            }

            // Both SortChanged and LoadMoreEvent were attached in the ListView getter, so they are
            // detached here only when that view was actually created.
            if (_ListView != null && _ListView.DataSorting != null)
            {
                ListView.DataSorting.SortChanged -= () =>
                {
                    OnPropertyChanged("DataSorting");
                };
                ListView.DataSorting.SortChanged -= DataSorting_SortChanged;
            }

            if (_ListView != null)
            {
                ListView.LoadMoreEvent -= ListView_LoadMoreEvent;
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
        /// Animates according to the state the top bar already holds and does not change
        /// SearchState itself. Callers set the state first.
        /// </summary>
        private async Task SlideSimpleSearchBoxAsync()
        {
            switch (topBar.SearchState)
            {
                case Pages.UC.TopBar.SearchStateValues.Closed:
                    // Slides the box up by its own height over 250 ms and only then hides the
                    // grid, so the box stays visible during the slide.
                    await this.AdvSearchBox.LayoutTo(new Rectangle(this.AdvSearchBox.Bounds.X, -this.AdvSearchBox.Bounds.Height, this.AdvSearchBox.Bounds.Width, this.AdvSearchBox.Bounds.Height), 250);
                    grdAdvSearchBox.IsVisible = false;
                    break;

                case Pages.UC.TopBar.SearchStateValues.Openning:

                    // The box is made visible but transparent, given a short pause before its
                    // Bounds are read, placed above the top edge, and then revealed and slid down
                    // to y = 0.
                    this.AdvSearchBox.Opacity = 0;
                    grdAdvSearchBox.IsVisible = true;
                    await Task.Delay(50);
                    this.AdvSearchBox.Layout(new Rectangle(this.AdvSearchBox.Bounds.X, -this.AdvSearchBox.Bounds.Height, this.AdvSearchBox.Bounds.Width, this.AdvSearchBox.Bounds.Height));
                    this.AdvSearchBox.Opacity = 1;
                    await this.AdvSearchBox.LayoutTo(new Rectangle(this.AdvSearchBox.Bounds.X, 0, this.AdvSearchBox.Bounds.Width, this.AdvSearchBox.Bounds.Height), 250);
                    break;
            }
        }

        /// <summary>
        /// Parameter handling: buildParam, or no earlier successful search, builds fresh parameters
        /// from the search box. loadMore reuses the stored parameters with startRecord advanced.
        /// Otherwise it reuses them with startRecord reset to 1 and the new sort flag.
        /// keepSearchBox lets the result open or close the search box.
        /// </summary>
        private void LoadDataFromServer(bool buildParam = true, bool loadMore = false, bool _keepSearchBox = false)
        {
            // If the search box rejects its conditions, nothing is sent and the pending request,
            // if any, continues.
            if (!this.AdvSearchBox.ValidateSearchCondition())
            {
                return;
            }

            if (svc != null)
            {
                svc.Cancel();
            }

            int sortFlg = 0;

            // Ascending order gives the odd flag and descending gives the even one. For example,
            // Subject ascending gives 13 and CustomerName descending gives 8. A field not listed
            // here leaves the flag at 0.
            switch (ListView.DataSorting.CurrentField)
            {
                case "ApplyVoteDate":
                    if (ListView.DataSorting.IsIncrement)
                    {
                        sortFlg = 3;
                    }
                    else
                    {
                        sortFlg = 4;
                    }
                    break;

                case "Subject":
                    if (ListView.DataSorting.IsIncrement)
                    {
                        sortFlg = 13;
                    }
                    else
                    {
                        sortFlg = 14;
                    }
                    break;

                case "HourMeter":
                    if (ListView.DataSorting.IsIncrement)
                    {
                        sortFlg = 5;
                    }
                    else
                    {
                        sortFlg = 6;
                    }
                    break;

                case "ReportType":
                    if (ListView.DataSorting.IsIncrement)
                    {
                        sortFlg = 1;
                    }
                    else
                    {
                        sortFlg = 2;
                    }
                    break;

                case "Submitter":
                    if (ListView.DataSorting.IsIncrement)
                    {
                        sortFlg = 9;
                    }
                    else
                    {
                        sortFlg = 10;
                    }
                    break;

                case "SerialNo":
                    if (ListView.DataSorting.IsIncrement)
                    {
                        sortFlg = 11;
                    }
                    else
                    {
                        sortFlg = 12;
                    }
                    break;

                case "CustomerName":
                    if (ListView.DataSorting.IsIncrement)
                    {
                        sortFlg = 7;
                    }
                    else
                    {
                        sortFlg = 8;
                    }
                    break;
            }

            svc = new ReportWorkListService();

            Dictionary<string, string> param = null;
            if (LastSearchParameters == null || buildParam == true)
            {
                string vt = null;
                // Both vehicle checkboxes give "0,1", only excavator gives "0", only road machine
                // gives "1", and neither gives null.
                if (this.AdvSearchBox.excavatorChecked && this.AdvSearchBox.roadMachineChecked)
                {
                    vt = "0,1";
                }
                else
                {
                    vt = this.AdvSearchBox.excavatorChecked ? "0" : this.AdvSearchBox.roadMachineChecked ? "1" : null;
                }
                param = svc.BuildParameters(
                    GlobalData.Sw2UserNumber, sortFlg, 1, (int)GlobalData.DeviceLanguage,
                    this.AdvSearchBox.SearchRangeKibanInput, GlobalData.Sw2Token, vt,
                    this.AdvSearchBox.reportTypeSelectedItem?.code, this.AdvSearchBox.reportStatusSelectedItem?.code, null);
            }
            else if (loadMore)
            {
                // This is the same dictionary object held in LastSearchParameters, so the new
                // startRecord is written into the stored parameters as well.
                param = LastSearchParameters;
                // Continues after the rows already shown. For example, with 50 rows loaded the
                // request starts at record 51.
                param["startRecord"] = (this.reportHistoryList.Count + 1).ToString();
            }
            else
            {
                param = LastSearchParameters;
                param["startRecord"] = (1).ToString();
                param["sortFlg"] = sortFlg.ToString();
            }

            // The callback checks loadMore first, so a load-more request that returns no rows
            // changes nothing on screen.
            svc.GetResult(delegate (ServiceBase sender, ErrorCode errorCode, Object Data)
            {
                if (errorCode == ErrorCode.OK)
                {
                    var resultData = (List<Models.Sw2ReportResultModel>)Data;
                    // Users without authority get every returned row with reportEditFlg cleared
                    // before the rows reach the list.
                    if (GlobalData.sw2UserAuthority == false)
                    {
                        if (resultData != null && resultData.Count > 0)
                        {
                            foreach (var item in resultData)
                            {
                                item.reportEditFlg = false;
                            }
                        }
                    }

                    if (loadMore)
                    {
                        // Appended rows are posted to the main thread and added one by one. The
                        // list controller is then reloaded, but only when rows actually arrived.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (resultData != null && resultData.Count > 0)
                            {
                                foreach (var item in resultData)
                                {
                                    reportHistoryList.Add(item);
                                }

                                this.ListView.ListViewController.ReloadData();
                            }

                        });
                    }
                    else if (resultData != null && resultData.Count > 0)
                    {
                        // The title shows the server's total count, for example "Title(120)", even
                        // when fewer rows were returned by this request.
                        this.topBar.ScreenTitle = string.Format("{0}({1})", CyvoBex.Resources.AppResources.WorkList_ScreenTitle, svc.worklistResultCount);
                        this.ItemCount = svc.worklistResultCount;
                        this.reportHistoryList = new ObservableCollection<object>(resultData);

                        // Show list view
                        if (!Root.Children.Contains(ListView))
                        {
                            // The list view is placed into Root only on the first search that
                            // returns rows and is removed again on an empty or failed one.
                            Root.Children.Insert(1, ListView);
                        }

                        // After a search started from the search box finds rows, the box is closed
                        // so that the list is visible.
                        if (_keepSearchBox == true)
                        {
                            if (this.topBar.SearchState == CyvoBex.Pages.UC.TopBar.SearchStateValues.Openning)
                            {
                                this.topBar.SearchState = CyvoBex.Pages.UC.TopBar.SearchStateValues.Closed;
                                this.grdAdvSearchBox.IsVisible = false;
                            }
                        }
                    }
                    else
                    {
                        // An empty result reopens the search box with its animation so the user
                        // can change the conditions, then clears the list and shows a message.
                        if (_keepSearchBox == true)
                        {
                            if (this.topBar.SearchState == CyvoBex.Pages.UC.TopBar.SearchStateValues.Closed)
                            {
                                this.topBar.SearchState = CyvoBex.Pages.UC.TopBar.SearchStateValues.Openning;
                                this.SlideSimpleSearchBoxAsync();
                            }
                        }
                        this.ItemCount = 0;

                        if (Root.Children.Contains(ListView))
                        {
                            Root.Children.Remove(ListView);
                        }
                        reportHistoryList = new ObservableCollection<object>();

                        this.topBar.ScreenTitle = CyvoBex.Resources.AppResources.WorkList_ScreenTitle;
                        CyvoBex.Pages.UC.MessageBox.Show("", CyvoBex.Resources.AppResources.MachineSearch_No_Machine, CyvoBex.Pages.UC.MessageBox.ButtonType.OK, null, null, null, null, null, CyvoBex.Pages.UC.MessageBox.MessageTypes.QuestionDialog);
                    }

                    // The parameters are stored only on OK, so a failed request leaves the
                    // previous query for later sorts and load-more requests.
                    this.LastSearchParameters = param;
                }
                else
                {
                    // These two error codes reopen the search box for new conditions. Any other
                    // error closes an open box. Both paths then clear the list.
                    if ((errorCode == ErrorCode.Data_Big_Error || errorCode == ErrorCode.Center_Location_Not_Found) && _keepSearchBox == true)
                    {
                        if (this.topBar.SearchState == CyvoBex.Pages.UC.TopBar.SearchStateValues.Closed)
                        {
                            this.topBar.SearchState = CyvoBex.Pages.UC.TopBar.SearchStateValues.Openning;
                            this.SlideSimpleSearchBoxAsync();
                        }
                    }
                    else
                    {
                        if (_keepSearchBox == true)
                        {
                            if (this.topBar.SearchState == CyvoBex.Pages.UC.TopBar.SearchStateValues.Openning)
                            {
                                this.topBar.SearchState = CyvoBex.Pages.UC.TopBar.SearchStateValues.Closed;
                                this.grdAdvSearchBox.IsVisible = false;
                            }
                        }
                    }

                    this.ItemCount = 0;

                    if (Root.Children.Contains(ListView))
                    {
                        Root.Children.Remove(ListView);
                    }
                    reportHistoryList = new ObservableCollection<object>();

                    this.topBar.ScreenTitle = CyvoBex.Resources.AppResources.WorkList_ScreenTitle;
                }
            }, param);
        }

        private void DataSorting_SortChanged()
        {
            // A sort change reuses the last parameters, with startRecord reset to 1 and the new
            // sort flag, unless no search has succeeded yet.
            this.LoadDataFromServer(false, false);
        }

        private void ListView_LoadMoreEvent()
        {
            // More rows are requested only while fewer are held than the server's total. For
            // example, 50 of 120 triggers a request, while 120 of 120 does not.
            if (reportHistoryList.Count < this.ItemCount)
            {
                this.LoadDataFromServer(false, true);
            }
        }

        /// <summary>
        /// 検索条件ボックスの検索ボタンをクリックした際に発生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void SimpleSearchClicked(System.Object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Search");
            // Always rebuilds the parameters from the current search box values.
            this.LoadDataFromServer(true, false, true);
        }

        /// <summary>
        /// トップバーの検索ボタンをクリックした際に発生
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TopBar_SearchClicked(System.Object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "TopBar_SearchClicked");
            // The slide direction follows the top bar's SearchState at the time of the click.
            this.SlideSimpleSearchBoxAsync();
        }
    }
}
