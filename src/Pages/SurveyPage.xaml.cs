/*
 * Shows a paged, sortable list of surveys for one machine, which arrives as the page's input
 * parameter. OnLoadData copies the machine's id and number. loadDataFromServer then sends a
 * SurveyListService request with a sort code taken from DataSorting and a 1-based start record.
 * Its callback either replaces SurveyList or appends to it, and updates the title count. A sort
 * change or a return from another page reloads from record 1, while the list view's load-more
 * event appends pages until SurveyList reaches SurveyCount.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Geolocator;
using Xamarin.Essentials;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyPage : PageBase
    {
        /// <summary>
        /// Sort code sent to the service: 0 is InputTo ascending, 1 InputTo descending, 2
        /// SurveyName ascending, 3 SurveyName descending. The default of 1 matches the descending
        /// InputTo sort set in the constructor.
        /// </summary>
        private int sortFlg = 1;
        /// <summary>
        /// Total survey count from the last full load; the load-more handler compares the list size
        /// against it to decide whether more pages exist. It is reset to 0 when a request fails.
        /// </summary>
        private int SurveyCount;
        /// <summary>
        /// Holds the latest service so that Cancel can be called on it before a new request
        /// replaces it.
        /// </summary>
        private CyvoBex.Services.SurveyListService svc;
        /// <summary>
        /// Machine is later replaced by the service result, so the id and number from the input
        /// parameter are kept here and written back onto each returned model.
        /// </summary>
        private long machineID;
        private string scmMachineNumber;
        /// <summary>
        /// 1-based index of the first record requested; it is recomputed on every load.
        /// </summary>
        private int startRecord = 1;
        private static string Dtc_Date_Format = CyvoBex.Resources.AppResources.DTC_Date_format;
        public SurveyPage()
        {
            CyvoBex.Commons.PlatformCulture.SetAppLocateBySw2(true);
            this.BindingContext = this;
            Machine = new CyvoBex.Models.Sw2MachineModel();
            // Sorting starts on InputTo, and only InputTo and SurveyName are offered as fields.
            DataSorting = new CyvoBex.Commons.DataSorting("InputTo", new List<string>() { "InputTo", "SurveyName" });
            DataSorting.SortChanged += this.DataSorting_SortChange;
            // Descending InputTo sorting maps to sortFlg 1 in loadDataFromServer.
            DataSorting.IsIncrement = false;
            // A placeholder list view exists before InitializeComponent, which assigns the
            // XAML-named control. The load-more handler is attached afterwards, so it goes to
            // whichever instance is in place after XAML loading.
            if (lvData == null)
            {
                this.lvData = new RListViewX();
            }
            this.InitializeComponent();//XAML画面初期化
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
            
        }
        #region プロパティ
        private CyvoBex.Commons.DataSorting _DataSorting;
        public CyvoBex.Commons.DataSorting DataSorting
        {
            get
            {
                return _DataSorting;
            }
            set
            {
                _DataSorting = value;

                OnPropertyChanged("DataSorting");
            }
        }
        /// <summary>
        /// 機械詳細情報
        /// </summary>
        private CyvoBex.Models.Sw2MachineModel _Machine;
        public CyvoBex.Models.Sw2MachineModel Machine
        {
            get
            {
                return _Machine;
            }
            set
            {
                _Machine = value;

                OnPropertyChanged("Machine");
            }
        }

        private ObservableCollection<object> _SurveyList;
        /// <summary>
        /// The getter creates an empty collection on first use, so Count checks never see null. The
        /// setter rebinds lvData.DataItemsSource; Add calls bypass it, which is why the load-more
        /// path calls ReloadData itself.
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

                OnPropertyChanged("SurveyList");
            }
        }
        #endregion

        #region Events

        public override void OnLoadData()
        {
            base.OnLoadData();
            // The parameter must be read first because the request built below uses machineID.
            if (InputParameter != null)
            {
                loadParameter();
            }

            loadDataFromServer();


            // SurveyCount here still holds its earlier value (0 on the first load); the callback
            // sets the title again once results arrive.
            topBar.ScreenTitle = string.Format("{0}({1})", CyvoBex.Resources.AppResources.Survey_ScreenTitle, SurveyCount);
        }

        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();
            // Returning from a page opened here refetches from record 1 with the current sort.
            loadDataFromServer();
        }
        #endregion

        #region Methods

        private void loadParameter()
        {
            // The parameter is expected to be a Sw2MachineModel; its id and number feed every
            // later request.
            Machine = this.InputParameter as CyvoBex.Models.Sw2MachineModel;
            machineID = Machine.machineId;
            scmMachineNumber = Machine.scmMachineNumber;
        }

        private void loadDataFromServer(bool loadMore = false)
        {
            if (svc != null)
            {
                // Only the most recent service object is kept, so at most one request is tracked
                // at a time.
                svc.Cancel();
            }
            svc = new CyvoBex.Services.SurveyListService();
            // Example: field InputTo with IsIncrement false gives sortFlg 1; SurveyName with
            // IsIncrement true gives 2. Any other field leaves sortFlg at its previous value.
            switch (DataSorting.CurrentField)
            {
                case "InputTo":
                    if (DataSorting.IsIncrement)
                        sortFlg = 0;
                    else
                        sortFlg = 1;
                    break;
                case "SurveyName":
                    if (!DataSorting.IsIncrement)
                        sortFlg = 3;
                    else
                        sortFlg = 2;
                    break;
                default:
                    break;
            }
            if (loadMore)
            {
                // Example: with 20 rows shown, the next page is requested from record 21.
                startRecord = SurveyList.Count + 1;
            }
            else
            {
                startRecord = 1;
            }
            // The sort code and start record are captured when BuildParameter runs, before the
            // request is sent.
            svc.getSurveyListDetail(new CyvoBex.Services.ServiceCallback(
                                (sender, errorCode, returnObject) =>
                                {
                                    if (errorCode == CyvoBex.Services.ErrorCode.OK)
                                    {
                                        if (returnObject != null)
                                        {
                                            // The returned model replaces Machine, so later
                                            // navigation passes the response data along with the
                                            // restored id and number.
                                            Machine = (CyvoBex.Models.Sw2MachineModel)returnObject;

                                            Machine.machineId = machineID;
                                            Machine.scmMachineNumber = scmMachineNumber;
                                            // Load-more appends on the main thread and updates
                                            // neither SurveyCount nor the title; an empty page
                                            // adds nothing.
                                            if (loadMore)
                                            {
                                                Device.BeginInvokeOnMainThread(() =>
                                                {
                                                    if (Machine != null && Machine.SurveyList != null && Machine.SurveyList.Count > 0)
                                                    {
                                                        foreach (var o in Machine.SurveyList)
                                                        {
                                                            SurveyList.Add(o);
                                                        }
                                                        lvData.ReloadData();
                                                    }
                                                });
                                            }
                                            else
                                            {
                                                // A full load replaces the collection, count and
                                                // title together on the main thread.
                                                if (Machine != null && Machine.SurveyList != null && Machine.SurveyList.Count > 0)
                                                {
                                                    Device.BeginInvokeOnMainThread(() =>
                                                    {
                                                        SurveyList = new ObservableCollection<object>(Machine.SurveyList);
                                                        SurveyCount = svc.SurveyCount;
                                                        topBar.ScreenTitle = string.Format("{0}({1})", CyvoBex.Resources.AppResources.Survey_ScreenTitle, svc.SurveyCount);
                                                    });
                                                }
                                                else
                                                {
                                                    // This branch also runs when Machine.SurveyList is
                                                    // null; the list is emptied either way.
                                                    SurveyList = new ObservableCollection<object>();
                                                    topBar.ScreenTitle = CyvoBex.Resources.AppResources.Survey_ScreenTitle;
                                                    // With no rows, the title drops its count and a
                                                    // message box is shown.
                                                    CyvoBex.Pages.UC.MessageBox.
                                                        Show("", CyvoBex.Resources.AppResources.MachineSearch_No_Machine,
                                                        CyvoBex.Pages.UC.MessageBox.ButtonType.OK);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // On any error code, the count, the model's list and the
                                        // bound collection are all emptied. Machine keeps its
                                        // previous instance, so it must be non-null here.
                                        SurveyCount = 0;
                                        Machine.SurveyList = new System.Collections.Generic.List<CyvoBex.Models.SurveyDetail>();
                                        SurveyList = new ObservableCollection<object>(Machine.SurveyList);
                                        topBar.ScreenTitle = CyvoBex.Resources.AppResources.Survey_ScreenTitle;
                                    }
                                }), svc.BuildParameter(CyvoBex.GlobalData.Sw2UserId, sortFlg, startRecord, machineID, (int)CyvoBex.GlobalData.DeviceLanguage));
        }

        /// <summary>
        /// A sort change always reloads from the first record. DataSorting is then re-announced so
        /// bindings on its state refresh.
        /// </summary>
        private void DataSorting_SortChange()
        {
            loadDataFromServer();
            OnPropertyChanged("DataSorting");
        }

        /// <summary>
        /// Linear search of Machine.SurveyList; if ids repeat, the last match wins, and it returns
        /// null when nothing matches.
        /// </summary>
        CyvoBex.Models.SurveyDetail SearchBySurveyId(double surveyId)
        {
            CyvoBex.Models.SurveyDetail clickedItem = null;
            foreach (var item in Machine.SurveyList)
            {
                if (surveyId.Equals(item.SurveyId))
                {
                    clickedItem = item;
                }
            }
            return clickedItem;
        }
        /// <summary>
        /// Row items that are not SurveyDetail are ignored.
        /// </summary>
        async private void lvData_RowSelectedEvent(object sender, object item)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "GotoSurveyInput");
            var selectItem = item as CyvoBex.Models.SurveyDetail;
            if (selectItem != null)
            {
                // Debug mode skips every location check and goes straight to navigation.
                if (!GlobalData.IsDebugMode)
                {
                    // Interaction stays disabled while location checks run, and each exit path
                    // enables it again.
                    CyvoBex.MainPage.Shared.SetEnableInteraction(false);
                    if (!await CyvoBex.Commons.Utility.CheckLocationServiceAsync())
                    {
                        CyvoBex.MainPage.Shared.SetEnableInteraction(true);
                        return;
                    }
                    if (await CyvoBex.Commons.Utility.RequestPermissionsAsync<Permissions.LocationWhenInUse>())
                    {
                        try
                        {
                            var locator = CrossGeolocator.Current;
                            locator.DesiredAccuracy = 100;
                            // Accuracy is set to 100 with a 2-second timeout. The position is used
                            // only to confirm that a fix exists; an exception, including a
                            // timeout, is reported in the same way as a null position.
                            var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(2));
                            CyvoBex.MainPage.Shared.SetEnableInteraction(true);
                            if (position == null)
                            {
                                CyvoBex.Pages.UC.MessageBox.Show("", CyvoBex.Resources.AppResources.Common_GPS_Disabled, CyvoBex.Pages.UC.MessageBox.ButtonType.OK);
                                return;
                            }
                        }
                        catch
                        {
                            CyvoBex.MainPage.Shared.SetEnableInteraction(true);
                            CyvoBex.Pages.UC.MessageBox.Show("", CyvoBex.Resources.AppResources.Common_GPS_Disabled, CyvoBex.Pages.UC.MessageBox.ButtonType.OK);
                            return;
                        }
                    }      
                    else
                    {
                        CyvoBex.MainPage.Shared.SetEnableInteraction(true);
                        CyvoBex.Pages.UC.MessageBox.Show("", CyvoBex.Resources.AppResources.Common_GPS_Disabled, CyvoBex.Pages.UC.MessageBox.ButtonType.OK);
                        return;
                    }
                }
                // The selected survey's id and name are copied onto Machine, which is then passed
                // to AnketoInputPage.
                Machine.SurveyId = selectItem.SurveyId;
                Machine.SurveyName = selectItem.SurveyName;
                CyvoBex.MainPage.Shared.Show("AnketoInputPage", CyvoBex.MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }
        private void btnDetailClicked(object sender, System.EventArgs e)
        {
            CyvoBex.Commons.Log.WriteAction(CyvoBex.Commons.Log.ActionName.Method, "GotoDetail");
            // Navigation to the detail page happens only when a machine model is present.
            if (Machine != null)
            {
                CyvoBex.MainPage.Shared.Show("Sw2MachineDetail", CyvoBex.MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }
        private void LvData_LoadMoreEvent()
        {
            // Example: with 20 of 45 surveys loaded, the next page is requested; once 45 are
            // loaded, further scroll events do nothing.
            if (SurveyList.Count < SurveyCount)
            {
                loadDataFromServer(true);
            }
        }
        #endregion
    }
}
