/*
 * Shows one machine's survey history as a sortable, paged list that can be filtered by a date
 * range, and opens a chosen survey for input. OnLoadData reads the machine from InputParameter.
 * Page reloads, sort changes, the Search button and the list's load-more event all call
 * loadDataFromServer. That method turns the sort state and paging into request parameters, and its
 * callback either replaces or extends SurveyList and puts the total count in the title. Machine,
 * the applied dates, serialNumber, SurveyCount and the active service are state shared by these
 * paths.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Essentials;

namespace CyvoBex.Pages
{
    [XamlFilePath("Pages/SurveyHistoryPage.xaml")]
    public partial class SurveyHistoryPage : PageBase
    {
        /// <summary>
        /// Numeric sort code sent to the service. The default of 1 matches the initial sort,
        /// InputDate descending, which the constructor sets with IsIncrement = false.
        /// </summary>
        private int sortFlg = 1;
        /// <summary>
        /// One-based index of the first record to request.
        /// </summary>
        private int startRecord = 1;
        /// <summary>
        /// Total number of surveys reported by the last first-page load. LvData_LoadMoreEvent
        /// compares it with the rows already held to decide whether another page exists.
        /// </summary>
        private int SurveyCount = 0;
        /// <summary>
        /// Holds the most recent request, so a new request can cancel the previous one.
        /// </summary>
        SurveyHistoryListService svc;


        public SurveyHistoryPage()
        {
            CyvoBex.Commons.PlatformCulture.SetAppLocateBySw2();
            BindingContext = this;
            Machine = new Sw2MachineModel();
            // Sorting starts on InputDate. The four names listed are the fields the sort may
            // switch to, and loadDataFromServer maps each of them to a pair of sort codes.
            DataSorting = new DataSorting(
                       nameof(SurveyDetail.InputDate), new List<string>()
                       {
                           nameof(SurveyDetail.InputDate),
                           nameof(SurveyDetail.SurveyName),
                           nameof(SurveyDetail.Position),
                           nameof(SurveyDetail.Status),
                       });
            DataSorting.SortChanged += DataSorting_SortChange;
            DataSorting.IsIncrement = false;
            // InitializeComponent reassigns the named list view from the XAML, so LoadMoreEvent is
            // subscribed only after that call, on the final instance.
            if (lvData == null)
            {
                lvData = new RListViewX();
            }

            InitializeComponent();
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        public DataSorting DataSorting
        {
            get
            {
                return _DataSorting;
            }
            set
            {
                _DataSorting = value;
                OnPropertyChanged(nameof(DataSorting));
            }
        }
        private DataSorting _DataSorting;

        public Sw2MachineModel Machine
        {
            get
            {
                return _Machine;
            }
            set
            {
                _Machine = value;
                OnPropertyChanged(nameof(Machine));
            }
        }
        private Sw2MachineModel _Machine;

        /// <summary>
        /// The getter creates an empty collection on first use, so Count and Add work before any
        /// data arrives. The setter also repoints lvData at the new collection.
        /// </summary>
        public ObservableCollection<object> SurveyList
        {
            get
            {
                if (_SurveyList == null)
                {
                    _SurveyList = new ObservableCollection<object>();
                }
                return _SurveyList;
            }
            set
            {
                _SurveyList = value;
                lvData.DataItemsSource = _SurveyList;
                OnPropertyChanged(nameof(SurveyList));
            }
        }
        private ObservableCollection<object> _SurveyList;


        public string OccDateFrom
        {
            get
            {
                return _OccDateFrom;
            }
            set
            {
                _OccDateFrom = value;
                OnPropertyChanged(nameof(OccDateFrom));
            }
        }
        private string _OccDateFrom;


        public string OccDateTo
        {
            get
            {
                return _OccDateTo;
            }
            set
            {
                _OccDateTo = value;
                OnPropertyChanged(nameof(OccDateTo));
            }
        }
        private string _OccDateTo;

        /// <summary>
        /// Filter dates actually sent to the service. Only btnSearchClicked sets them and
        /// ClearCalendarClicked clears them; the OccDate strings are only what the pickers display.
        /// </summary>
        DateTime? dtFrom;
        DateTime? dtTo;
        /// <summary>
        /// Machine id sent with each request. It stays 0 until loadParameter runs.
        /// </summary>
        double serialNumber = 0;

        /// <summary>
        /// The request is asynchronous, so the title set here shows the count held before the
        /// response arrives. The callback rewrites the title once the data is in.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();

            if (InputParameter != null)
            {
                loadParameter();
            }

            loadDataFromServer();

            topBar.ScreenTitle = string.Format("{0}({1})", AppResources.Survey_History_ScreenTitle, SurveyCount);
        }

        /// <summary>
        /// Returning from another page reloads from the first record with the current sort and
        /// filters.
        /// </summary>
        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();
            loadDataFromServer();
        }

        private void loadParameter()
        {
            // InputParameter is expected to be a Sw2MachineModel, because its machineId is read
            // straight away.
            Machine = InputParameter as Sw2MachineModel;
            serialNumber = Machine.machineId;
            if (dtFrom != null)
            {
                OccDateFrom = Utility.FormatDateTime(dtFrom, Dtc_Date_Format);
            }
            if (dtTo != null)
            {
                OccDateTo = Utility.FormatDateTime(dtTo, Dtc_Date_Format);
            }
        }

        /// <summary>
        /// Every call replaces the service instance. Pass loadMore to append the next page instead
        /// of replacing the list.
        /// </summary>
        private void loadDataFromServer(bool loadMore = false)
        {
            if (svc != null)
            {
                svc.Cancel();
            }
            svc = new SurveyHistoryListService();

            // Ascending gives an even code and descending an odd one: InputDate 0/1, SurveyName
            // 2/3, Position 4/5, Status 6/7. An unrecognised field leaves sortFlg as it was.
            switch (DataSorting.CurrentField)
            {
                case nameof(SurveyDetail.InputDate):
                    sortFlg = DataSorting.IsIncrement ? 0 : 1;
                    break;
                case nameof(SurveyDetail.SurveyName):
                    sortFlg = DataSorting.IsIncrement ? 2 : 3;
                    break;
                case nameof(SurveyDetail.Position):
                    sortFlg = DataSorting.IsIncrement ? 4 : 5;
                    break;
                case nameof(SurveyDetail.Status):
                    sortFlg = DataSorting.IsIncrement ? 6 : 7;
                    break;
                default:
                    break;
            }
            // With 20 rows already loaded, load-more starts at record 21. Any other call starts
            // again at record 1.
            if (loadMore)
            {
                startRecord = SurveyList.Count + 1;
            }
            else
            {
                startRecord = 1;
            }

            // The parameters are built when this call is made, from the sort, paging, machine id
            // and filter values current at that moment.
            svc.getSurveyListDetail((sender, errorCode, returnObject) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    if (returnObject != null)
                    {
                        // Machine.SurveyList holds only the page just received, not every row
                        // shown in the list.
                        Machine.SurveyList = ((Sw2MachineModel)returnObject).SurveyList;
                        if (loadMore == true)
                        {
                            // The UI collection changes on the main thread. An empty page appends
                            // nothing and skips the reload.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                if (Machine != null && Machine.SurveyList != null && Machine.SurveyList.Count > 0)
                                {
                                    foreach (var i in Machine.SurveyList)
                                    {
                                        SurveyList.Add(i);
                                    }
                                    lvData.ReloadData();
                                }
                            });
                        }
                        else
                        {
                            // A non-empty first page replaces the collection, which rebinds lvData
                            // through the setter. It also stores the total that governs load-more.
                            if (Machine != null && Machine.SurveyList != null && Machine.SurveyList.Count > 0)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    SurveyList = new ObservableCollection<object>(Machine.SurveyList);
                                    SurveyCount = svc.SurveyCount;
                                    topBar.ScreenTitle = string.Format("{0}({1})", AppResources.Survey_History_ScreenTitle, svc.SurveyCount);
                                });
                            }
                            else
                            {
                                // An empty first page clears the list, drops the count from the
                                // title and shows a message.
                                this.SurveyList = new ObservableCollection<object>();
                                topBar.ScreenTitle = AppResources.Survey_History_ScreenTitle;
                                MessageBox.Show("", AppResources.MachineSearch_No_Machine);
                            }
                        }
                    }
                }
                else
                {
                    // On any error code the list and count are reset to empty.
                    SurveyCount = 0;
                    Machine.SurveyList = new List<SurveyDetail>();
                    this.SurveyList = new ObservableCollection<object>(Machine.SurveyList);
                    topBar.ScreenTitle = AppResources.Survey_History_ScreenTitle;
                }

            }, svc.BuildParameter(GlobalData.Sw2UserId, sortFlg, startRecord, serialNumber, dtFrom, dtTo, (int)GlobalData.DeviceLanguage)
            );
        }

        /// <summary>
        /// A sort change reloads from the first record, then notifies bindings of DataSorting.
        /// </summary>
        void DataSorting_SortChange()
        {
            loadDataFromServer();
            OnPropertyChanged(nameof(DataSorting));
        }

        void selectDateFrom(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Select DTC Occurred Date From");
            // The picker opens on the date already shown, parsed with Dtc_Date_Format, or on today
            // if none is shown. The picked value updates only the display string; dtFrom stays
            // unchanged until Search.
            DateTime defaultDate = !string.IsNullOrEmpty(OccDateFrom) ? DateTime.ParseExact(OccDateFrom, Dtc_Date_Format, CultureInfo.CurrentCulture) : DateTime.Now;
            CalendarView.Show(CalendarView.CalendarType.DATE, defaultDate, (instance, result) =>
            {
                OccDateFrom = Utility.FormatDateTime(result, Dtc_Date_Format);
            });
        }

        void selectDateTo(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Select DTC Occurred Date To");
            // Same as selectDateFrom, for the end of the range.
            DateTime defaultDate = !string.IsNullOrEmpty(OccDateTo) ? DateTime.ParseExact(OccDateTo, Dtc_Date_Format, CultureInfo.CurrentCulture) : DateTime.Now;
            CalendarView.Show(CalendarView.CalendarType.DATE, defaultDate, (instance, result) =>
            {
                OccDateTo = Utility.FormatDateTime(result, Dtc_Date_Format);
            });
        }

        /// <summary>
        /// Linear scan over the latest page only. If several entries match, the last one wins; if
        /// none match, the result is null.
        /// </summary>
        SurveyDetail SearchByResultSurveyId(double surveyResultId)
        {
            SurveyDetail ret = null;
            foreach (var sur in Machine.SurveyList)
            {
                if (surveyResultId.Equals(sur.SurveyResultId))
                {
                    ret = sur;
                }
            }
            return ret;
        }

        private async void lvData_RowSelectedEvent(object sender, object item)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoSurveyHistoryInput");
            SurveyDetail surveyDetail = item as SurveyDetail;

            if (surveyDetail != null)
            {
                // Outside debug mode the user can open a survey only once location services are
                // on, permission is granted and a position is obtained. Interaction stays disabled
                // during these checks and is re-enabled on every exit path.
                if (GlobalData.IsDebugMode == false)
                {
                    MainPage.Shared.SetEnableInteraction(false);
                    if (!await Commons.Utility.CheckLocationServiceAsync())
                    {
                        MainPage.Shared.SetEnableInteraction(true);
                        return;
                    }

                    if (await Commons.Utility.RequestPermissionsAsync<Permissions.LocationWhenInUse>())
                    {
                        try
                        {
                            var locator = Plugin.Geolocator.CrossGeolocator.Current;

                            // Geolocator accuracy is in metres.
                            locator.DesiredAccuracy = 100;

                            // Waits at most two seconds for a fix. A timeout or any other
                            // exception goes to the catch block and shows the same GPS message as
                            // a null position.
                            var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(2), null, false);
                            MainPage.Shared.SetEnableInteraction(true);
                            if (position == null)
                            {
                                MessageBox.Show("", AppResources.Common_GPS_Disabled);
                                return;
                            }

                        }
                        catch
                        {
                            MainPage.Shared.SetEnableInteraction(true);
                            MessageBox.Show("", AppResources.Common_GPS_Disabled);
                            return;
                        }
                    }
                    else
                    {
                        MainPage.Shared.SetEnableInteraction(true);
                        MessageBox.Show("", AppResources.Common_GPS_Disabled);
                        return;
                    }

                }

                // The selected survey's ids are written onto the shared Machine, which is passed
                // to the input page.
                Machine.SurveyId = surveyDetail.SurveyId;
                Machine.SurveyName = surveyDetail.SurveyName;
                Machine.SurveyResultId = surveyDetail.SurveyResultId;
                MainPage.Shared.Show("AnketoInputPage", MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }

        /// <summary>
        /// Clears both the displayed dates and the applied filter without reloading. The next load
        /// sends no date range.
        /// </summary>
        private void ClearCalendarClicked(object sender, EventArgs e)
        {
            OccDateTo = null;
            OccDateFrom = null;
            dtFrom = null;
            dtTo = null;
        }
        void btnSearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Survey Histroy Search");
            // A null display string leaves the earlier applied date in place. The parsed dates are
            // then used for a fresh first-page load.
            if (OccDateFrom != null)
            {
                dtFrom = DateTime.ParseExact(OccDateFrom, Dtc_Date_Format, CultureInfo.CurrentCulture);
            }
            if (OccDateTo != null)
            {
                dtTo = DateTime.ParseExact(_OccDateTo, Dtc_Date_Format, CultureInfo.CurrentCulture);
            }

            loadDataFromServer();
        }

        void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            // Opens the machine detail page with the current Machine.
            if (Machine != null)
            {
                CyvoBex.MainPage.Shared.Show("Sw2MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }

        private void LvData_LoadMoreEvent()
        {
            // More rows are requested only while fewer are held than the total. With 20 of 45 held
            // a page is fetched; with 45 of 45 nothing happens.
            if (SurveyList.Count < SurveyCount)
            {
                loadDataFromServer(true);
            }
        }
    }
}
