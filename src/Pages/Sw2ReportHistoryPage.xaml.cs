/*
 * Shows a paged, sortable list of report history for one machine, fetched from a server service,
 * and opens a report or machine detail page on request. OnLoadData takes the machine from
 * InputParameter and calls LoadDataFromServer. That method turns the current DataSorting field and
 * direction into a numeric sort flag, builds or reuses request parameters, and fills
 * reportHistoryList from the callback. Sort changes reload from record 1 with the saved
 * parameters, and list scroll-to-end appends the next page. Pages are requested only while fewer
 * items are held than the server total kept in ItemCount.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace CyvoBex.Pages
{
    public partial class Sw2ReportHistoryPage : PageBase
    {
        public DataSorting _DataSorting;
        ObservableCollection<object> _reportHistoryList;
        private Sw2MachineModel _machine;

        #region ========== Constructor ===========

        public Sw2ReportHistoryPage()
        {
            PlatformCulture.SetAppLocateBySw2(false);
            // The default sort is ApplyVoteDate descending, because IsIncrement is false; the
            // first request therefore sends sort flag 1.
            DataSorting = new DataSorting("ApplyVoteDate", new List<string>() { "ApplyVoteDate", "Submiter", "HourMeter", "ReportType", "Subject" }) { IsIncrement = false };
            // Re-raises change notification for DataSorting so bindings on the sort header refresh
            // whenever the sort changes.
            DataSorting.SortChanged += (() => { OnPropertyChanged("DataSorting"); });
            BindingContext = this;
            SupportDeviceOrientation = RContentPage.DeviceOrientation.All;
            InitializeComponent();

            //Sort of report history
            this.DataSorting.SortChanged += DataSorting_SortChanged;
            //for list view in this page
            lvData.LoadMoreEvent += ListView_LoadMoreEvent;
        }

        #endregion

        #region ======== Properties =========

        public DataSorting DataSorting
        {
            get { return _DataSorting; }
            set
            {
                _DataSorting = value;
                OnPropertyChanged("DataSorting");
            }
        }

        /// <summary>
        /// The getter creates an empty collection on first read, so Count checks elsewhere never
        /// see null. The setter also pushes the new collection into lvData, so replacing the list
        /// refreshes the view, while Add on the existing collection does not.
        /// </summary>
        public ObservableCollection<object> reportHistoryList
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
                lvData.DataItemsSource = value;
                OnPropertyChanged("reportHistoryList");
            }
        }

        public Sw2MachineModel machine
        {
            get { return _machine; }
            set
            {
                _machine = value;
                OnPropertyChanged("machine");
            }
        }
    
        /// <summary>
        /// Holds the parameters of the last successful request; sort changes and load-more reuse
        /// this same dictionary and change it in place.
        /// </summary>
        public Dictionary<string, string> LastSearchParameters;
        Sw2ReportHistoryListService svc;
        /// <summary>
        /// Total result count reported by the server for the current search; load-more compares it
        /// with the number of rows held.
        /// </summary>
        private int ItemCount;
        #endregion

        #region ========= Methods ==========

        public override void OnAppeared()
        {
            base.OnAppeared();
        }

        public override void OnLoadData()
        {
            base.OnLoadData();
            if (InputParameter != null)
            {
                // InputParameter must be a Sw2MachineModel; LoadDataFromServer reads
                // machine.machineId when building parameters.
                machine = (Sw2MachineModel)InputParameter;
            }
            LoadDataFromServer();
        }

        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();
            // Refreshes the list on return from a page opened here, such as the report input page.
            LoadDataFromServer();
        }
        public override void OnDisposeData()
        {
            base.OnDisposeData();
            // Cancels any running request and drops the service so the callback has no service
            // left to reuse after disposal.
            if (svc != null)
            {
                svc.Cancel();
                svc = null;
            }
            if (DataSorting != null)
            {
                DataSorting.SortChanged -= (() => { OnPropertyChanged("DataSorting"); });
                DataSorting.SortChanged -= DataSorting_SortChanged;
            }
            if (lvData != null)
            {
                lvData.LoadMoreEvent -= ListView_LoadMoreEvent;
            }
        }

        /// <summary>
        /// buildParam true builds fresh parameters from record 1; false reuses LastSearchParameters
        /// when present. loadMore true appends the next page; otherwise the list is replaced.
        /// </summary>
        private void LoadDataFromServer(bool buildParam = true,bool loadMore = false)
        {
            if (svc != null)
            {
                // Cancels any request still held in svc before a new service instance replaces it.
                svc.Cancel();
            }
            // Each sort field maps to an ascending/descending pair, for example HourMeter gives 4
            // ascending or 5 descending. A field that matches no case keeps 0.
            int _sortFlg = 0;
            switch (DataSorting.CurrentField)
            {
                case "ApplyVoteDate":
                    _sortFlg = DataSorting.IsIncrement ? 0 : 1;
                    break;
                case "HourMeter":
                    _sortFlg = DataSorting.IsIncrement ? 4 : 5;
                    break;
                case "ReportType":
                    _sortFlg = DataSorting.IsIncrement ? 6 : 7;
                    break;
                case "Submitter":
                    _sortFlg = DataSorting.IsIncrement ? 8 : 9;
                    break;
                case "Subject":
                    _sortFlg = DataSorting.IsIncrement ? 10 : 11;
                    break;
            }
            svc = new Sw2ReportHistoryListService();
            Dictionary<string, string> param;
            // Without a saved search there is nothing to reuse, so parameters are built even when
            // buildParam is false.
            if (this.LastSearchParameters == null || buildParam)
            {
                param = svc.BuildParameters(sw2UserId: GlobalData.Sw2UserNumber, sortFlg: _sortFlg,
                                        startRecord: 1, deviceLanguage: (int)GlobalData.DeviceLanguage,
                                        serialNumber: machine.machineId,
                                        sw2Token: GlobalData.Sw2Token);
            }
            else
            {
                param = this.LastSearchParameters;
                if (loadMore)
                {
                    // The next page starts after the rows already shown: with 20 rows loaded,
                    // startRecord becomes "21".
                    param["startRecord"] = (this.reportHistoryList.Count + 1).ToString();
                }
                else
                {
                    // A sort change restarts from the first record and sends the new sort flag,
                    // keeping the other saved values.
                    param["startRecord"] = "1";
                    param["sortFlg"] = _sortFlg.ToString();
                }
            }
            svc.GetResult(
                callback: (sender, errorCode, Data) =>
                {
                    if (errorCode == ErrorCode.OK)
                    {
                        List<Sw2ReportResultModel> list = (List<Sw2ReportResultModel>)Data;
                        // Users without sw2UserAuthority get every row's edit flag cleared, so the
                        // report input page opens read-only for them.
                        if (!GlobalData.sw2UserAuthority && list != null && list.Count > 0)
                        {
                            foreach (Sw2ReportResultModel m in list)
                            {
                                m.reportEditFlg = false;
                            }
                        }
                        if (loadMore)
                        {
                            // Appending runs on the main thread because it changes the bound
                            // collection; lvData.ReloadData then redraws the rows.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                if (list != null && list.Count > 0)
                                {
                                    foreach (Sw2ReportResultModel m in list)
                                    {
                                        this.reportHistoryList.Add(m);
                                    }
                                    lvData.ReloadData();
                                }
                            });

                        }
                        else
                        {
                            if (list != null && list.Count > 0)
                            {
                                // The title shows the server total, for example "Report(35)" when
                                // surveyResultCount is 35.
                                topBar.ScreenTitle = string.Format("{0}({1})", CyvoBex.Resources.AppResources.Report_ScreenTitle, svc.surveyResultCount);
                                ItemCount = svc.surveyResultCount;
                                // Assigning through the property replaces the list source in
                                // lvData as well.
                                this.reportHistoryList = new ObservableCollection<object>(list);
                                if (contentHeaderGrd.IsVisible == false)
                                {
                                    contentHeaderGrd.IsVisible = true;
                                    lvData.IsVisible = true;
                                }
                            }
                            else
                            {
                                // With no results, the header and list are hidden, the list is
                                // emptied, and a dialog with the MachineSearch_No_Machine text is
                                // shown.
                                ItemCount = 0;
                                if (contentHeaderGrd.IsVisible == true)
                                {
                                    contentHeaderGrd.IsVisible = false;
                                    lvData.IsVisible = false;
                                }
                                this.reportHistoryList = new ObservableCollection<object>();
                                topBar.ScreenTitle = CyvoBex.Resources.AppResources.Report_ScreenTitle;
                                MessageBox.Show("",
                                        CyvoBex.Resources.AppResources.MachineSearch_No_Machine,
                                        CyvoBex.Pages.UC.MessageBox.ButtonType.OK,
                                         null,
                                          null,
                                      null,
                                         null,
                                         null,
                                         CyvoBex.Pages.UC.MessageBox.MessageTypes.QuestionDialog
                                   );
                            }
                        }
                        // Saved only after an OK response, so a failed request leaves the previous
                        // search parameters for later reloads.
                        this.LastSearchParameters = param;
                    }
                    else
                    {
                        // On any error code the page resets to an empty, hidden list with the
                        // plain title.
                        ItemCount = 0;
                        if (contentHeaderGrd.IsVisible == true)
                        {
                            contentHeaderGrd.IsVisible = false;
                            lvData.IsVisible = false;
                        }
                        this.reportHistoryList = new ObservableCollection<object>();
                        topBar.ScreenTitle = CyvoBex.Resources.AppResources.Report_ScreenTitle;
                    }
                },
                parameters: param);
        }

        #endregion

        #region ========= Events ==========

        void DataSorting_SortChanged()
        {
            LoadDataFromServer(false);
        }
        /// <summary>
        /// Fires when the list asks for more rows; it stops once the rows held reach ItemCount,
        /// including when ItemCount is 0 after an empty or failed load.
        /// </summary>
        void ListView_LoadMoreEvent()
        {
            if (reportHistoryList.Count < ItemCount)
            {
                LoadDataFromServer(false, true);
            }
        }

        private void btnDetailClicked(object sender,EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method,"GotoDetail");
            // Navigates to the machine detail page only when a machine was passed in; the machine
            // is handed on as the page parameter.
            if(machine != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("Sw2MachineDetail",MainPage.AnimationType.FaceInFaceOut,true,machine);
                });
            }
        }

        private void lvData_RowSelectedEvent(object sender, object item)
        {
            // Rows that are not Sw2ReportResultModel are ignored.
            Sw2ReportResultModel model = item as Sw2ReportResultModel;
            if (model != null)
            {
                // Machine identifiers come from the page's machine and report details from the
                // selected row. Editing is allowed only when both the row flag and the user's
                // sw2UserAuthority are true.
                Sw2RegisterReportInputParam param = new Sw2RegisterReportInputParam() {
                    MachineID = machine.machineId,
                    ScmMachineNumber = machine.scmMachineNumber,
                    MachineNumber = machine.machineNumber,
                    ReportType = model.reportType,
                    ReportName = model.reportName,
                    DocumentNo = model.documentNo,
                    ReportEditFlg = model.reportEditFlg && GlobalData.sw2UserAuthority,
                    CampaignFlg = model.campaignFlg,
                    systemTargetFlg = model.systemTargetFlg
                };
                MainPage.Shared.Show("Sw2ReportInputPage", MainPage.AnimationType.FaceInFaceOut, true, param);
            }
        }

        #endregion
    }
}
