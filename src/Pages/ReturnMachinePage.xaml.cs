/*
 * Shows a list of machines with return alerts, fetched from a service and filtered by a date range
 * and a customer area name, sorted by a chosen column. The search button, a sort change and
 * OnLoadData all call loadDataFromServer. It cancels the previous service instance, maps the
 * current sort field and direction to a numeric flag, and asks for rows starting at record 1.
 * Scrolling to the end of the list asks for more rows starting after those already held, but only
 * while fewer than AlertCount rows are loaded. Results either replace DataList, whose setter
 * rebinds lvData, or are appended to it. Tapping a row's label finds that machine in DataList by
 * serial number and opens its detail page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;
using CyvoBex.Services;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages
{
    /// <summary>
    /// ReturnMachinePage.xaml
    /// </summary>
    public partial class ReturnMachinePage : PageBase
    {
        #region Attribute

        /// <summary>
        /// Sort flag
        /// </summary>
        private int sortFlg = 3;

        /// <summary>
        /// Start of the search range. The constructor sets it to one month before now, and
        /// ClearCalendarClicked sets it to null.
        /// </summary>
        private DateTime? _DateFrom;

        /// <summary>
        /// End of the search range. It stays null until the user picks a date.
        /// </summary>
        private DateTime? _DateTo;

        private string _CustomerAreaName;

        /// <summary>
        /// Holds the current sort field and direction. loadDataFromServer turns it into sortFlg.
        /// </summary>
        private DataSorting _DataSorting;

        /// <summary>
        /// This is use for listview
        /// </summary>
        private ObservableCollection<object> _DataList;

        /// <summary>
        /// This is alert count
        /// </summary>
        private int AlertCount;

        /// <summary>
        /// This is service search processing class
        /// </summary>
        private ReturnMachineAlertServices returnMachineAlertServices;

        /// <summary>
        /// This is start record number
        /// </summary>
        private int startRecord;
        #endregion Attribute

        #region property

        /// <summary>
        /// This is start time for searching list of machines
        /// </summary>
        public DateTime? DateFrom
        {
            get => _DateFrom;
            set
            {
                _DateFrom = value;
                OnPropertyChanged("DateFrom");
            }
        }

        /// <summary>
        /// This is end time for searching list of machines
        /// </summary>
        public DateTime? DateTo
        {
            get => _DateTo;
            set
            {
                _DateTo = value;
                OnPropertyChanged("DateTo");
            }
        }

        /// <summary>
        /// This is customer area name for searching list of machines
        /// </summary>
        public string CustomerAreaName
        {
            get => _CustomerAreaName;
            set
            {
                _CustomerAreaName = value;
                OnPropertyChanged("CustomerAreaName");
            }
        }

        /// <summary>
        /// Display serial number
        /// </summary>
        public string SerialNumberHeader
        {
            get
            {
                // The header text follows the global search setting. Any setting other than the
                // two listed gives an empty header.
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufacturerSN:
                        return AppResources.MachineSearch_ManufacturerSN;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return AppResources.MachineSearch_CustomerManagementNo;
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// This is sort condition for listview
        /// </summary>
        public DataSorting DataSorting
        {
            get => _DataSorting;
            set
            {
                _DataSorting = value;
                OnPropertyChanged("DataSorting");
            }
        }

        /// <summary>
        /// This is use for listview
        /// </summary>
        public ObservableCollection<object> DataList
        {
            get
            {
                // Created on first read, so LvData_LoadMoreEvent and SearchBySerialNumber can read
                // Count or iterate before the first load has finished.
                if (_DataList == null)
                {
                    _DataList = new ObservableCollection<object>();
                }

                return _DataList;
            }

            set
            {
                _DataList = value;
                // Replacing the collection binds it straight to the list view. Adding items to the
                // existing collection does not run this setter, so the load-more path has to call
                // lvData.ReloadData itself.
                lvData.DataItemsSource = _DataList;
                OnPropertyChanged("DataList");
            }
        }

        #endregion

        /// <summary>
        /// This is override function
        /// This function is called just before this page is displayed.
        /// </summary>
        public override void OnLoadData()
        {
            base.OnLoadData();
            // Starts a full reload from record 1 with the current filters and sort.
            loadDataFromServer();
        }

        #region
        /// <summary>
        /// Constructor
        /// </summary>
        public ReturnMachinePage()
        {
            InitializeComponent();
            // XAML bindings resolve against this page's own properties.
            this.BindingContext = this;

            DateFrom = DateTime.Now.AddMonths(-1);

            // OccurredDate is the default sort field. The list names the fields a user can sort
            // by, and they match the cases in loadDataFromServer.
            DataSorting = new DataSorting("OccurredDate", new List<string>
            {
                "KeihoIcon",
                "OccurredDate",
                "Serialnumber",
                "CustomerAreaName",
            });
            DataSorting.SortChanged += DataSorting_SortChange;
            // Descending order. With OccurredDate this maps to sortFlg 3, the same value as the
            // field's initializer.
            DataSorting.IsIncrement = false;
            if (lvData == null)
            {
                lvData = new RListViewX();
            }

            // The list view raises this when scrolled to its end, which drives paging.
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
            topBar.ScreenTitle = AppResources.ReturnMachine_Screen_Title;
        }
        #endregion

        /// <summary>
        /// Event when scroll to the end in listview
        /// </summary>
        private void LvData_LoadMoreEvent()
        {
            // AlertCount is the server's total, set only by a full reload that returned rows.
            // Until then it is 0, so scrolling requests nothing.
            if (DataList.Count < AlertCount)
            {
                loadDataFromServer(true);
            }
        }

        #region Api Actions

        /// <summary>
        /// load data from server
        /// </summary>
        /// <param name="loadMore">is load more</param>
        private void loadDataFromServer(bool loadMore = false)
        {
            if (returnMachineAlertServices != null)
            {
                // Only the newest instance is kept in the field, and its AlertCount is what the
                // full-reload callback reads.
                returnMachineAlertServices.Cancel();
            }

            returnMachineAlertServices = new ReturnMachineAlertServices();
            // Maps field and direction to the server flag. For example, Serialnumber ascending
            // gives 0 and descending gives 1, while OccurredDate is the other way round:
            // descending gives 3 and ascending gives 2. A field with no matching case keeps the
            // previous sortFlg.
            switch (DataSorting.CurrentField)
            {
                case "OccurredDate":
                    sortFlg = (!DataSorting.IsIncrement) ? 3 : 2;
                    break;
                case "Serialnumber":
                    sortFlg = (DataSorting.IsIncrement) ? 0 : 1;
                    break;
                case "CustomerAreaName":
                    sortFlg = (DataSorting.IsIncrement) ? 4 : 5;
                    break;
                case "KeihoIcon":
                    sortFlg = (DataSorting.IsIncrement) ? 6 : 7;
                    break;
            }

            if (loadMore)
            {
                // Record numbers start at 1. With 20 rows loaded, the next page starts at record
                // 21.
                startRecord = DataList.Count + 1;
            }
            else
            {
                startRecord = 1;
            }

            returnMachineAlertServices.GetReturnMachineAlert((ServiceBase sender, ErrorCode errorCode, object returnObject) =>
            {
                if (errorCode == ErrorCode.OK)
                {
                    if (returnObject != null)
                    {
                        // The result is cast to a list of Machine. Any other type would throw
                        // here.
                        List<Machine> machines = (List<Machine>)returnObject;
                        if (loadMore)
                        {
                            // Items are added on the main thread to the same collection instance.
                            // AlertCount and the title are not updated on this path.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                foreach (var machine in machines)
                                {
                                    DataList.Add(machine);
                                }

                                lvData.ReloadData();
                            });
                        }
                        else
                        {
                            if (machines != null && machines.Count > 0)
                            {
                                DataList = new ObservableCollection<object>(machines);

                                // AlertCount is read from the service after the call, and the
                                // title shows it. For example, with 42 alerts the title reads
                                // "title(42)".
                                AlertCount = returnMachineAlertServices.AlertCount;

                                topBar.ScreenTitle = string.Format("{0}({1})", AppResources.ReturnMachine_Screen_Title, AlertCount);
                            }
                            else
                            {
                                DataList = new ObservableCollection<object>();
                                topBar.ScreenTitle = AppResources.ReturnMachine_Screen_Title;

                                // An empty result clears the list, drops the count from the title
                                // and tells the user no machine was found.
                                MessageBox.Show(string.Empty, AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                            }
                        }
                    }
                }
                else if (errorCode == ErrorCode.Data_Big_Error)
                {
                    // For this error the list is cleared only when the service also returned an
                    // object.
                    if (returnObject != null)
                    {
                        DataList = new ObservableCollection<object>();
                        topBar.ScreenTitle = AppResources.ReturnMachine_Screen_Title;
                    }
                }
                else
                {
                    // Any other error clears the list and resets the title.
                    DataList = new ObservableCollection<object>();
                    topBar.ScreenTitle = AppResources.ReturnMachine_Screen_Title;
                }
            }, returnMachineAlertServices.BuildParameters(DateFrom, DateTo, CustomerAreaName, sortFlg, startRecord));
        }

        /// <summary>
        /// Event when sort is changed
        /// </summary>
        private void DataSorting_SortChange()
        {
            // Reloads from record 1 under the new sort, then notifies so bindings on DataSorting
            // refresh.
            loadDataFromServer();
            OnPropertyChanged("DataSorting");
        }

        #endregion Api Actions

        #region Calendar

        /// <summary>
        /// Event when calender is selected on return date start area
        /// </summary>
        private void selectDateFrom(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Select return Date From");
            // The calendar opens at the current start date, or today when none is set. A new date
            // takes effect on the next search, not right away.
            CalendarView.Show(CalendarView.CalendarType.DATE, DateFrom ?? DateTime.Now, (instance, result) =>
            {
                DateFrom = result;
            }, null, null, null);
        }

        /// <summary>
        /// Event when calender is selected on return date end area
        /// </summary>
        private void selectDateTo(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Select return Date To");
            // Same as the start date, for the end of the range.
            CalendarView.Show(CalendarView.CalendarType.DATE, DateTo ?? DateTime.Now, (instance, result) =>
            {
                DateTo = result;
            }, null, null, null);
        }

        /// <summary>
        /// Event when calendar dates are cleared
        /// </summary>
        private void ClearCalendarClicked(object sender, EventArgs e)
        {
            // Clears both ends of the range without reloading. The next search is sent with null
            // dates.
            DateFrom = null;
            DateTo = null;
        }

        #endregion Calendar

        #region Button

        /// <summary>
        /// Button Search is clicked
        /// </summary>
        private void btnSearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Return Machine Search");

            loadDataFromServer();
        }

        /// <summary>
        /// Button AreaSetting is clicked
        /// </summary>
        private void btnAreaSettingClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Go Area Setting");
            // Opens the area settings page with no parameter.
            MainPage.Shared.Show("ReturnMachineAreaPage", MainPage.AnimationType.None, true, null);
        }

        /// <summary>
        /// Button clear customer area name
        /// </summary>
        private void btnClearCustomerAreaNameClicked(object sender, EventArgs e)
        {
            // Clears the area filter only. The list is not reloaded until the next search.
            CustomerAreaName = null;
        }

        #endregion Button

        #region Page

        /// <summary>
        /// Onclick on listview item
        /// </summary>
        private void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            RLabel instance = sender as RLabel;
            // The tapped label's Tag is unboxed as a double serial number. A Tag holding any other
            // type throws at this cast.
            Machine machine = SearchBySerialNumber((double)instance.Tag);
            if (machine != null)
            {
                // The found machine is passed as the navigation parameter to the detail page.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, machine);
                });
            }
        }

        /// <summary>
        /// Search machine
        /// </summary>
        /// <param name="serialNumber">serial number</param>
        /// <returns>object Machine</returns>
        private Machine SearchBySerialNumber(double serialNumber)
        {
            Machine machine = null;
            // A linear scan over all rows, with every item cast to Machine. The loop does not stop
            // at a match, so with duplicate serial numbers the last one wins, and it returns null
            // when none match.
            foreach (var item in DataList)
            {
                if (serialNumber.Equals(((Machine)item).SerialNumber))
                {
                    machine = (Machine)item;
                }
            }

            return machine;
        }

        #endregion Page
    }
}
