/*
 * Shows one of two server-backed lists, customer areas or machines marked for return, and
 * isAreaMode decides which grid is visible and which service loadDataFromServer calls. Each list
 * is loaded in pages: a first load replaces the collection and records the server's total, and
 * scrolling appends further pages until that total is reached. For machines, DicSelect keeps each
 * machine's ReturnFlg as it was when loaded, and HasDeleteChanged compares the current flags
 * against it to decide whether there is anything to save. SaveReturnMachineToServer sends only the
 * changed flags, then reloads the current list, which rebuilds that baseline.
 */
using Zenvilix.Libs.Controllers;using Xamarin.Forms.Xaml;using CyvoBex.Commons;using CyvoBex.Models;using CyvoBex.Pages.UC;using CyvoBex.Services;using System;using System.Collections;using System.Collections.Generic;using System.Collections.ObjectModel;using System.Linq;using System.Text;using System.Threading.Tasks;using Xamarin.Essentials;using Xamarin.Forms;

namespace CyvoBex.Pages
{
    public partial class ReturnMachineAreaPage: PageBase
    {
        /// <summary>
        /// Backing field for isAreaMode; assign through the property so the buttons, grids and
        /// search button follow.
        /// </summary>
        bool _isAreaMode;
        /// <summary>
        /// Baseline of return flags keyed by machine serial number, holding ReturnFlg as it was
        /// when the machine was loaded, not as the user has since changed it.
        /// </summary>
        Dictionary<double, bool> _DicSelect;
        /// <summary>
        /// Backing field for isChangeDelete; writing it directly skips the property-changed
        /// notification the property setter raises.
        /// </summary>
        public bool _isChangeDelete;
        bool _AllItemDelete;
        DataSorting _DataSortingArea;
        DataSorting _DataSortingMachine;
        ObservableCollection<object> _DataList;
        ObservableCollection<object> _MachinesList;
        /// <summary>
        /// Server-reported total of area records, taken only from a first-page response; the
        /// load-more handler stops requesting once DataList holds this many.
        /// </summary>
        int returnAreaCount;
        /// <summary>
        /// Server-reported total of machine records, updated in the same way as returnAreaCount.
        /// </summary>
        int returnMachinesCount;
        /// <summary>
        /// The most recent list request for each mode and the most recent save request, kept so a
        /// new request can cancel the one still in flight.
        /// </summary>
        ReturnMachineAreaListServices returnMachineAreaListServices;
        ReturnMachineTargetListService returnMachineTargetListService;
        ReturnMachineRegisterService svcSave;
        /// <summary>
        /// Sort code sent to the server, shared by both modes and recomputed on each load: each
        /// sort field has a pair of codes, the even one ascending and the odd one descending.
        /// </summary>
        int sortFlg;
        /// <summary>
        /// One-based index of the first record to request; 1 for a fresh load, or current count
        /// plus one for the next page.
        /// </summary>
        int startRecord;
        Command _MachineRegisterCommand;
        /// <summary>
        /// Filter text sent only with the area list request; the machine request does not use it.
        /// </summary>
        string _CustomerAreaName;

        /// <summary>
        /// Determine current view is list of areas?
        /// </summary>
        public bool isAreaMode
        {
            get
            {
                return _isAreaMode;
            }
            set
            {
                // Switching mode only changes visibility and colours; callers must call
                // loadDataFromServer themselves to fill the newly shown list.
                _isAreaMode = value;
                if (_isAreaMode == true)
                {
                    btnArea.BackgroundColor = Color.Red;
                    btnMachines.BackgroundColor = Color.FromHex("#5A5A5A");
                    AreaGrid.IsVisible = true;
                    MachinesGrid.IsVisible = false;
                    // The search box is offered only in area mode, matching the fact that
                    // CustomerAreaName is sent only with the area request.
                    topBar.ShowSearchButton = true;
                }
                else
                {
                    btnArea.BackgroundColor = Color.FromHex("#5A5A5A");
                    btnMachines.BackgroundColor = Color.Red;
                    AreaGrid.IsVisible = false;
                    MachinesGrid.IsVisible = true;
                    topBar.ShowSearchButton = false;
                }
                OnPropertyChanged("isAreaMode");
            }
        }

        public Dictionary<double, bool> DicSelect
        { 
            get 
            { 
                // Created on first read so callers can always use the dictionary without a null
                // check.
                if(_DicSelect == null)
                {
                    _DicSelect = new Dictionary<double, bool>();
                }
                return _DicSelect;
            } 
            set 
            { 
                _DicSelect = value;
                // Assigning an empty baseline, as a fresh machine load does, means nothing can
                // differ yet, so the save state is cleared.
                if (value.Count == 0)
                {
                    isChangeDelete = false;
                    OnPropertyChanged("isChangeDelete");
                }
            } 
        }
        public bool isChangeDelete
        {
            get
            {

                return  _isChangeDelete;
            }
            set
            {
                _isChangeDelete = value;
                OnPropertyChanged("isChangeDelete");
            }
        }

        public bool AllItemDelete
        {
            get { return _AllItemDelete; }
            // Writes the inverse of the value to every loaded machine: true clears all ReturnFlg
            // values, false sets them all.
            set {
                _AllItemDelete = value;
                foreach (var item in MachinesList)
                {
                    ((Machine)item).ReturnFlg = !value;
                }
                OnPropertyChanged("AllItemDelete"); 
            }
        }
        public DataSorting DataSortingArea
        {
            get
            {
                return _DataSortingArea;
            }
            set
            {
                _DataSortingArea = value;
                OnPropertyChanged("DataSortingArea");
            }
        }
        public DataSorting DataSortingMachine
        {
            get
            {
                return _DataSortingMachine;
            }
            set
            {
                _DataSortingMachine = value;
                OnPropertyChanged("DataSortingMachine");
            }
        }

        public ObservableCollection<object> DataList
        {
            get
            {
                if(_DataList == null)
                {
                    _DataList = new ObservableCollection<object>();
                }
                return _DataList;
            }
            set
            {
                // Replacing the collection object requires rebinding the list view, because it
                // would otherwise keep showing the old collection.
                _DataList = value;
                lvData.DataItemsSource = _DataList;
                OnPropertyChanged("DataList");
            }
        }

        public ObservableCollection<object> MachinesList
        {
            get
            {
                if(_MachinesList == null)
                {
                    _MachinesList = new ObservableCollection<object>();
                }
                return _MachinesList;
            }
            set
            {
                // Rebinds lvMachine for the same reason as DataList: the setter swaps in a new
                // collection object.
                _MachinesList = value;
                lvMachine.DataItemsSource = _MachinesList;
                OnPropertyChanged("MachinesList");
            }
        }

        public Command MachineRegisterCommand
        {
            get
            {
                // Created once on first read; the command parameter is passed through to the
                // register page unchanged.
                if (_MachineRegisterCommand == null)
                {
                    _MachineRegisterCommand = new Command(param =>
                    {
                        MainPage.Shared.Show("ReturnMachineAreaRegisterPage", MainPage.AnimationType.FaceInFaceOut, true, param);
                    });
                }
                return _MachineRegisterCommand;
            }
        }

        public String CustomerAreaName
        {
            get
            {
                return _CustomerAreaName;
            }
            set
            {
                _CustomerAreaName = value;
                OnPropertyChanged("CustomerAreaName");
            }
        }
        public string SerialNumberHeader
        {
            get
            {
                // Picks the column heading for the serial number from the global search setting;
                // any other setting gives an empty heading.
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufacturerSN:
                        return CyvoBex.Resources.AppResources.MachineSearch_ManufacturerSN;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return CyvoBex.Resources.AppResources.MachineSearch_CustomerManagementNo;
                    default:
                        return "";
                }
            }
        }
        public override void OnLoadData()
        {
            // A page load always fetches the first page of whichever list the current mode shows.
            base.OnLoadData();
            loadDataFromServer(loadMore: false);
        }

        public ReturnMachineAreaPage()
        {
            InitializeComponent();
            // The page is its own binding context, so XAML bindings resolve against the properties
            // above.
            BindingContext = this;
            DataSortingArea = new DataSorting("CustomerAreaName", new List<string>()
            {
                "CustomerAreaName",
                "AreaName"
            });
            DataSortingMachine = new DataSorting("SerialNumber", new List<string>()
            {
                "SerialNumber",
                "Location",
                "HourMeter"
            });
            // Both sort objects share one handler, which reloads from the first record whenever
            // the field or direction changes.
            DataSortingArea.SortChanged += DataSorting_SortChange;
            // Both lists start in descending order of their default field.
            DataSortingArea.IsIncrement = false;
            DataSortingMachine.SortChanged += DataSorting_SortChange;
            DataSortingMachine.IsIncrement = false;
            // Fallback list views are created when none exist yet, so the template and event
            // wiring below never act on null.
            if (lvData == null)
            {
                lvData = new RListViewX();
            }
            if(lvMachine == null)
            {
                lvMachine = new RListViewX();
            }
            lvData.ItemTemplate = new DataTemplate(LoadDataTemplate);
            lvMachine.ItemTemplate = new DataTemplate(CreateMachineCell);
            // Set after the templates are assigned so the area grid is the one visible when the
            // page first appears.
            isAreaMode = true;
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
            lvMachine.LoadMoreEvent += LvMachines_LoadMoreEvent;
            topBar.ScreenTitle = CyvoBex.Resources.AppResources.Area_ScreenTitle;
        }
        private void LvData_LoadMoreEvent()
        {
            // A further page is requested only while fewer records are held than the server total;
            // for example, with 20 of 45 areas loaded, the next request starts at record 21.
            if (DataList.Count < returnAreaCount)
            {
                loadDataFromServer(loadMore: true);
            }
        }

        private void LvMachines_LoadMoreEvent()
        {
            if (MachinesList.Count < returnMachinesCount)
            {
                loadDataFromServer(loadMore: true);
            }
        }
        private void loadDataFromServer(bool loadMore = false)
        {
            if (isAreaMode)
            {
                // Cancelling the earlier request keeps a slow older response from overwriting the
                // list after a newer request has started.
                if (returnMachineAreaListServices != null)
                {
                    returnMachineAreaListServices.Cancel();
                }
                returnMachineAreaListServices = new ReturnMachineAreaListServices();
                // Maps field and direction to a code, for example AreaName descending gives 3; a
                // field not listed leaves sortFlg at its previous value.
                switch (DataSortingArea.CurrentField)
                {
                    case "CustomerAreaName":
                        sortFlg = (DataSortingArea.IsIncrement ? 0 : 1);
                        break;
                    case "AreaName":
                        sortFlg = (DataSortingArea.IsIncrement ? 2 : 3);
                        break;
                }
                if (loadMore)
                {
                    // With 20 areas loaded, the next request starts at record 21.
                    startRecord = DataList.Count + 1;
                }
                else
                {
                    startRecord = 1;
                }
                returnMachineAreaListServices.GetReturnMachineArea((ServiceBase sender, ErrorCode errorCode, object returnObject) => {
                    // The callback changes the list only for OK or for Data_Big_Error with a
                    // returned object; any other error leaves the current list and title as they
                    // are.
                    if (errorCode == ErrorCode.OK)
                    {
                        if (returnObject != null)
                        {
                            List<CustomerAreaModel> list = (List<CustomerAreaModel>)returnObject;
                            if (list != null && list.Count > 0)
                            {
                                if (loadMore)
                                {
                                    // Appends are marshalled to the main thread because they
                                    // change a bound collection, and ReloadData then refreshes the
                                    // view for the added rows.
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        foreach (CustomerAreaModel item in list)
                                        {
                                            DataList.Add(item);
                                        }
                                        lvData.ReloadData();
                                    });
                                }
                                else
                                {
                                    // A first page replaces the collection through the setter and
                                    // takes the server total, so the title shows the count, for
                                    // example the area title followed by (45).
                                    DataList = new ObservableCollection<object>(list);
                                    returnAreaCount = returnMachineAreaListServices.returnAreaCount;
                                    topBar.ScreenTitle = string.Format("{0}({1})", CyvoBex.Resources.AppResources.Area_ScreenTitle, returnAreaCount);
                                }
                            }
                            else
                            {
                                // An empty result clears the list and drops the count from the
                                // title, but shows no message.
                                DataList = new ObservableCollection<object>();
                                topBar.ScreenTitle = CyvoBex.Resources.AppResources.Area_ScreenTitle;
                            }
                        }
                        else
                        {
                            // A null result clears the list and also tells the user that nothing
                            // was found.
                            DataList = new ObservableCollection<object>();
                            topBar.ScreenTitle = CyvoBex.Resources.AppResources.Area_ScreenTitle;
                            MessageBox.Show("", CyvoBex.Resources.AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK,  null,  null,  null,  null,  null,  MessageBox.MessageTypes.QuestionDialog);
                        }
                    }
                    else if (errorCode == ErrorCode.Data_Big_Error && returnObject != null)
                    {
                        // When the server reports too much data, the list is emptied rather than
                        // partly filled.
                        DataList = new ObservableCollection<object>();
                        topBar.ScreenTitle = CyvoBex.Resources.AppResources.Area_ScreenTitle;
                    }
                }, returnMachineAreaListServices.BuildParameters(CustomerAreaName, sortFlg, startRecord));
            }
            else
            {
                if (returnMachineTargetListService != null)
                {
                    returnMachineTargetListService.Cancel();
                }
                returnMachineTargetListService = new ReturnMachineTargetListService();
                // Same mapping as the area list over three fields, for example HourMeter ascending
                // gives 4.
                switch (DataSortingMachine.CurrentField)
                {
                    case "SerialNumber":
                        sortFlg = (DataSortingMachine.IsIncrement ? 0 : 1);
                        break;
                    case "Location":
                        sortFlg = (DataSortingMachine.IsIncrement ? 2 : 3);
                        break;
                    case "HourMeter":
                        sortFlg = (DataSortingMachine.IsIncrement ? 4 : 5);
                        break;
                }
                if (loadMore)
                {
                    // Uses count plus one when the list exists; the getter creates the list when
                    // it is empty, so this is normally MachinesList.Count + 1.
                    startRecord = ((MachinesList != null) ? (MachinesList.Count + 1) : 1);
                }
                else
                {
                    startRecord = 1;
                }
                returnMachineTargetListService.GetReturnMachineTargetList((ServiceBase sender, ErrorCode errorCode, object returnObject) => {
                    if (errorCode == ErrorCode.OK)
                    {
                        if (returnObject != null)
                        {
                            List<Machine> list = (List<Machine>)returnObject;
                            if (list != null && list.Count > 0)
                            {
                                if (loadMore)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        foreach (Machine item in list)
                                        {
                                            MachinesList.Add(item);
                                            // A machine already in the baseline keeps its first
                                            // recorded flag, so a later page cannot overwrite the
                                            // baseline or add a duplicate key.
                                            if (!DicSelect.ContainsKey(item.SerialNumber))
                                            {
                                                DicSelect.Add(item.SerialNumber, item.ReturnFlg);
                                            }
                                        }
                                        lvMachine.ReloadData();
                                    });
                                }
                                else
                                {
                                    MachinesList = new ObservableCollection<object>(list);
                                    // Assigning a new, empty baseline also clears isChangeDelete
                                    // through the DicSelect setter, before the fresh flags are
                                    // recorded.
                                    DicSelect = new Dictionary<double, bool>();
                                    if(list != null && list.Count > 0) 
                                    {
                                        foreach(var item in list)
                                        {
                                            // Records each machine's flag as loaded; later edits
                                            // to ReturnFlg are measured against these values.
                                            DicSelect.Add(item.SerialNumber, item.ReturnFlg);
                                        }
                                    }
                                    returnMachinesCount = returnMachineTargetListService.returnMachineCount;
                                    topBar.ScreenTitle = string.Format("{0}({1})", CyvoBex.Resources.AppResources.ReturnMachine_AreaMachinesList_Title, returnMachinesCount);
                                }
                            }
                            else
                            {
                                // Unlike the area list, an empty machine result also shows the
                                // nothing-found message.
                                MachinesList = new ObservableCollection<object>();
                                topBar.ScreenTitle = CyvoBex.Resources.AppResources.ReturnMachine_AreaMachinesList_Title;
                                MessageBox.Show("", CyvoBex.Resources.AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK,  null,  null,  null,  null,  null,  MessageBox.MessageTypes.QuestionDialog);
                            }
                        }
                        else
                        {
                            // A null machine result leaves MachinesList unchanged and only resets
                            // the title and shows the message.
                            topBar.ScreenTitle = CyvoBex.Resources.AppResources.ReturnMachine_AreaMachinesList_Title;
                            MessageBox.Show("", CyvoBex.Resources.AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);

                        }
                    }
                    else if (errorCode == ErrorCode.Data_Big_Error && returnObject != null)
                    {
                        MachinesList = new ObservableCollection<object>();
                        topBar.ScreenTitle = CyvoBex.Resources.AppResources.ReturnMachine_AreaMachinesList_Title;
                    }
                }, returnMachineTargetListService.BuildParameters(sortFlg, startRecord));
            }
        }
        
        void DataSorting_SortChange()
        {
            // Any sort change reloads from record 1, so paging restarts in the new order.
            loadDataFromServer(loadMore: false);
            // Both sort properties are notified because one handler serves both DataSorting
            // objects and it does not know which one changed.
            OnPropertyChanged("DataSortingArea");
            OnPropertyChanged("DataSortingMachine");
        }
        void simpleSearchClickedAsync(object sender, EventArgs e)
        {
            // Keeps the search box visibility in step with the top bar's search state; other
            // states leave it unchanged.
            switch (topBar.SearchState)
            {
                case TopBar.SearchStateValues.Closed:
                    if (grdSearchBox.IsVisible)
                    {
                        grdSearchBox.IsVisible = false;
                        break;
                    }
                    break;
                case TopBar.SearchStateValues.Openning:
                    if (!grdSearchBox.IsVisible)
                    {
                        grdSearchBox.IsVisible = true;
                    }
                    break;
            }
        }
        private void changeToAreaClick(object sender, EventArgs e)
        {
            isAreaMode = true;
            // The plain title stays until the load completes and adds the record count.
            topBar.ScreenTitle = CyvoBex.Resources.AppResources.Area_ScreenTitle;
            loadDataFromServer();
        }
        private void changeToMachinesClick(object sender, EventArgs e)
        {
            isAreaMode = false;
            topBar.ScreenTitle = CyvoBex.Resources.AppResources.ReturnMachine_AreaMachinesList_Title;
            // Each mode switch fetches a fresh first page, so edits to return flags that were not
            // saved are dropped when the list is reloaded.
            loadDataFromServer();
        }
        void btnSearchClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Return Machine Search");
            // Runs a fresh area or machine load with the current filter and sort from record 1.
            loadDataFromServer(loadMore: false);
        }

        private void btnMachineRegisterClicked(object sender, EventArgs e)
        {
            RButton area = sender as RButton;
            if (area != null)
            {
                int areaNo = (int)area.Tag;
            }
        }
        private void btnAreaEditClicked(object sender, EventArgs e)
        {
            IsDataLoaded = false;
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            if (sender is RLabel btn)
            {
                // The tapped label's Tag carries the area number, which is looked up among the
                // loaded areas and passed to the register page for editing.
                int no = (int)btn.Tag;
                CustomerAreaModel model = SearchByAreaNo(no);
                MainPage.Shared.Show("ReturnMachineAreaRegisterPage", MainPage.AnimationType.FaceInFaceOut, true, model);
            }
        }
        void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            // The label's Tag carries the machine serial number as a double; navigation happens
            // only when that machine is among the loaded rows.
            Machine machine = SearchMachineBySerialNumber((double)((RLabel)sender).Tag);
            if (machine != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, machine);
                });
            }
        }
        void btnMapClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoMap");
            Machine machine = SearchMachineBySerialNumber((double)((RLabel)sender).Tag);
            if (machine != null)
            {
                // A machine with both IDO and Keido equal to 0.0 is treated as having no position,
                // and a message is shown instead of opening the map.
                if (machine.IDO != 0.0 || machine.Keido != 0.0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, machine);
                    });
                }
                else
                {
                    MessageBox.Show("", CyvoBex.Resources.AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
            }
        }
        private Machine SearchMachineBySerialNumber(double serialNumber)
        {
            Machine model = null;
            // Linear scan over the loaded machines; returns null when no serial matches, and if
            // more than one matches, the last match.
            foreach (Machine item in MachinesList)
            {
                if (serialNumber.Equals(item.SerialNumber))
                {
                    model = item;
                }
            }
            return model;
        }
        private void btnAreaRegisterClicked(object sender, EventArgs e)
        {
            IsDataLoaded = false;
            // In area mode the register page opens with no model, to create a new area; in machine
            // mode the button opens the machine search list instead.
            if (isAreaMode == true)
            {
                MainPage.Shared.Show("ReturnMachineAreaRegisterPage", MainPage.AnimationType.FaceInFaceOut, false, null);
            }
            else
            {
                MainPage.Shared.Show("ReturnMachineSearchList", MainPage.AnimationType.FaceInFaceOut, false, null);
            }
        }
        void btnClearCustomerNameClicked(object sender, EventArgs e)
        {
            // Only clears the filter text; the list is not reloaded until a search is run.
            CustomerAreaName = string.Empty;
        }

        CustomerAreaModel SearchByAreaNo(double areaNo)
        {
            CustomerAreaModel model = null;
            foreach (CustomerAreaModel item in DataList)
            {
                double? num = item.AreaNo;
                // Areas with no AreaNo never match, because HasValue must be true; as with
                // machines, the last matching area is returned.
                if (areaNo == num.GetValueOrDefault() && num.HasValue)
                {
                    model = item;
                }
            }
            return model;
        }
        private void btnDeleteClicked(object sender, EventArgs e)
        {
            if (MachinesList.Count > 0)
            {
                // Acts as a toggle: if any machine is flagged, AllItemDelete becomes true and
                // every flag is cleared; if none are flagged, it becomes false and every flag is
                // set.
                AllItemDelete = MachinesList.Any(o => ((Machine)o).ReturnFlg == true);
                // After the bulk change, the save state is recomputed against the baseline.
                HasDeleteChanged();
            }
        }
        void Handle_DeleteTapped(object sender, EventArgs e)
        {
            RCheckbox rCheckbox = (RCheckbox)sender;
            // Recomputes the save state from the current flags after a checkbox is tapped.
            HasDeleteChanged();
        }

        public void HasDeleteChanged()
        {
            // Saving is enabled when any loaded machine's ReturnFlg differs from its baseline, for
            // example baseline false and now true; machines missing from the baseline are ignored.
            this.isChangeDelete = MachinesList.Any(delegate (Object o)
            {
                return (DicSelect.ContainsKey(((Machine)o).SerialNumber) && ((Machine)o).ReturnFlg != DicSelect[((Machine)o).SerialNumber]);
            });
        }
        
        public void btnSaveDeleteClicked(object sender, EventArgs e)
        {
            SaveReturnMachine();
        }
        private void SaveReturnMachine()
        {
            // Both OK and Cancel close the confirmation modal, and only OK goes on to send the
            // changes.
            MessageBox.Show("", CyvoBex.Resources.AppResources.ReturnMachine_Remove_Message, MessageBox.ButtonType.OkCancel, delegate (MessageBox instance, MessageBox.MessageResult result)
            {
                if (result == MessageBox.MessageResult.OK)
                {
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                    SaveReturnMachineToServer();
                }
                else if (result == MessageBox.MessageResult.Cancel)
                {
                    MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                }
            }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
        }

        private void SaveReturnMachineToServer()
        {
            if (svcSave != null)
            {
                // A save still in flight is cancelled before a new one starts.
                svcSave.Cancel();
            }
            if (MachinesList != null)
            {
                svcSave = new ReturnMachineRegisterService();
                // Holds only the machines whose flag differs from the baseline, keyed by serial
                // number as text, so unchanged machines are not sent.
                Dictionary<string, bool>  dicSelection = new Dictionary<string, bool>();
                foreach (Machine item in MachinesList)
                {
                    if (DicSelect.ContainsKey(item.SerialNumber) && DicSelect[item.SerialNumber] != item.ReturnFlg)
                    {
                        // A serial number that appears twice in the list is sent once, with the
                        // flag of its first occurrence.
                        if(!dicSelection.ContainsKey(item.SerialNumber.ToString()))
                        {
                            dicSelection.Add(item.SerialNumber.ToString(), item.ReturnFlg);
                        }
                    }
                }
               
                // The device language is sent as its integer value along with the changed flags.
                Dictionary<string, string> postData = svcSave.BuildParameters(dicSelection, (int)GlobalData.DeviceLanguage);

                svcSave.ReturnMachineRegister(delegate (ServiceBase sender, ErrorCode errorCode, object data)
                {
                    // Only success gets a response; on any other error code nothing is shown and
                    // the current edits stay in place.
                    if (errorCode == ErrorCode.OK)
                    {
                        MessageBox.Show("", CyvoBex.Resources.AppResources.ReturnMachine_Remove_Complete, MessageBox.ButtonType.OK, delegate (MessageBox instance, MessageBox.MessageResult result) {
                            if (result == MessageBox.MessageResult.OK)
                            {
                                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);
                                // After success the save state is cleared and the current list is
                                // reloaded, and a machine reload records the saved flags as the
                                // new baseline.
                                isChangeDelete = false;
                                loadDataFromServer();
                            }
                        }, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                    }
                }, postData);
            }
        }
    }
}
