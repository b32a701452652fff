/*
 * Shows a paged, sortable list of construction history records for one machine, fetched from a
 * service by that machine's serial number. On load the page reads the machine passed as input and
 * requests the first page. Sort changes and returning from another page restart from record 1. The
 * list view's load-more event appends the next page while fewer rows are loaded than the server
 * total. Each request cancels the previous service and turns the current sort field and direction
 * into a numeric flag. Results replace or extend the bound collection and update the title count,
 * and the buttons and rows open other pages with the machine.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Pages.UC;
using CyvoBex.Models;
using CyvoBex.Services;
using System.Linq;
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs;

namespace CyvoBex.Pages
{
    public partial class ConstructionHistoryPage : PageBase
    {
        /// <summary>
        /// Starts at 1, which matches the initial sort that the constructor sets up: ResearchDate,
        /// descending.
        /// </summary>
        private int sortFlg = 1;
        /// <summary>
        /// One-based index of the first record to request, so the first page always starts at 1.
        /// </summary>
        private int startRecord = 1;
        private string screenTitle = AppResources.Construction_History_ScreenTitle;
        /// <summary>
        /// Total reported by the server; shown in the title and used to stop load-more requests.
        /// </summary>
        private int ConstructionHistoryCount;
        /// <summary>
        /// The callback reads this field when it runs, not the instance the request was issued on.
        /// </summary>
        private ConstructionHistoryListService svc;
        private double serialNumber;
        public ConstructionHistoryPage()
        {
            BindingContext = this;
            // Keeps bindings pointing at a non-null machine until the input parameter is loaded.
            Machine = new Machine { HourMeter = -1 };
            DataSorting = new DataSorting("ResearchDate", new List<string> { "ResearchDate", "ResearchUser", "ResearchLocation" });
            DataSorting.SortChanged += DataSorting_SortChange;
            // Descending by default, consistent with the starting sortFlg of 1.
            DataSorting.IsIncrement = false;
            if (lvData == null) lvData = new RListViewX();
            InitializeComponent();
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        DataSorting _DataSorting;
        public DataSorting DataSorting
        {
            get { return _DataSorting; }
            set
            {
                _DataSorting = value;
                OnPropertyChanged("DataSorting");
            }
        }
        Machine _Machine;
        public Machine Machine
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
        ObservableCollection<object> _ConstructionHistoryList;
        public ObservableCollection<object> ConstructionHistoryList
        {
            get
            {
                if (_ConstructionHistoryList == null) _ConstructionHistoryList = new ObservableCollection<object>();
                return _ConstructionHistoryList;
            }
            set
            {
                _ConstructionHistoryList = value;
                // The list view gets the new collection here, so replacing the collection is what
                // refreshes it; appended pages instead call ReloadData explicitly.
                lvData.DataItemsSource = _ConstructionHistoryList;
                OnPropertyChanged("ConstructionHistoryList");
            }
        }
        public override void OnLoadData()
        {
            base.OnLoadData();
            if (InputParameter != null)
            {
                loadParameter();
            }  
            loadDataFromServer();
            // Uses the count stored at this moment; the callback rewrites the title once results
            // arrive.
            this.topBar.ScreenTitle = string.Format("{0}({1})", screenTitle, ConstructionHistoryCount);
        }

        public override void OnReloadAfterClosePage()
        {
            base.OnReloadAfterClosePage();
            loadDataFromServer();
        }
        private void loadParameter()
        {
            Machine = InputParameter as Machine;
            if (Machine != null)
            {
              // If no machine was passed, serialNumber stays 0 for the request.
              serialNumber = Machine.SerialNumber;
            }
        }

        private void loadDataFromServer(Boolean loadMore = false)
        {
            if (svc != null) svc.Cancel();
            svc = new ConstructionHistoryListService();

            // Each field gets an even flag when ascending and the next odd one when descending,
            // e.g. ResearchUser ascending gives 2 and descending gives 3; an unknown field keeps
            // the previous flag.
            switch (DataSorting.CurrentField)
            {
                case "ResearchDate":
                    sortFlg = DataSorting.IsIncrement ? 0 : 1;
                    break;
                case "ResearchUser":
                    sortFlg = DataSorting.IsIncrement ? 2 : 3;
                    break;
                case "ResearchLocation":
                    sortFlg = DataSorting.IsIncrement ? 4 : 5;
                    break;
                default:
                    break;
            }
            if (loadMore)
            {
                // Continues after the rows already shown, e.g. 20 loaded rows give startRecord 21.
                startRecord = ConstructionHistoryList.Count+1;
            }
            else
            {
                startRecord = 1;
            }
            svc.getConstructionHistoryList((sender, errorCode, returnObject) =>
           {
               if (errorCode == ErrorCode.OK)
               {
                   if (returnObject != null)
                   {
                       if (loadMore)
                       {
                           // Collection and list view changes are made on the main thread.
                           Device.BeginInvokeOnMainThread(() =>
                           {
                               if (svc.listConstruction != null && svc.listConstruction.Count > 0)
                               {
                                   foreach (var v in svc.listConstruction)
                                   {
                                       ConstructionHistoryList.Add(v);
                                   }
                                  this.lvData.ReloadData();
                               }
                           });
                       }
                       else
                       {
                           if (svc.listConstruction != null && svc.listConstruction.Count > 0)
                           {
                               Device.BeginInvokeOnMainThread(() =>
                               {
                                   ConstructionHistoryList = new ObservableCollection<object>(svc.listConstruction);
                                   ConstructionHistoryCount = svc.ConstructionHistoryCount;
                                   this.topBar.ScreenTitle = string.Format("{0}({1})", screenTitle, svc.ConstructionHistoryCount);
                               });
                           }
                           else
                           {
                               // An empty first page clears the list, drops the count from the
                               // title and shows a message; ConstructionHistoryCount itself is not
                               // reset in this branch.
                               ConstructionHistoryList = new ObservableCollection<object>();
                               this.topBar.ScreenTitle = screenTitle;
                               MessageBox.Show("", AppResources.MachineSearch_No_Machine, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                           }
                       }
                   }
               }
               else
               {
                   // On error the count is reset to 0, which also stops LvData_LoadMoreEvent from
                   // requesting more pages.
                   ConstructionHistoryCount = 0;
                   ConstructionHistoryList = new ObservableCollection<object>();
                   this.topBar.ScreenTitle = screenTitle;
               }

           }, svc.BuildParameter(sortFlg, startRecord, serialNumber, (int)GlobalData.DeviceLanguage));

        }
        void DataSorting_SortChange()
        {
            loadDataFromServer();
            // Raised again so bindings on the sort header pick up the new field or direction.
            OnPropertyChanged("DataSorting");
        }

        void btnMapClicked(System.Object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoMap");
            // Treats IDO and Keido both being 0 as having no location to show on the map.
            if (Machine.IDO != 0 || Machine.Keido != 0)
            {
                MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false,Machine);
            }
            else
            {
                MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }
        }

        void btnDetailClicked(System.Object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            if (Machine != null)
                MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, Machine);
        }
        private void LvData_LoadMoreEvent()
        {
            // Only requests more while the loaded rows are fewer than the server total, so no
            // request goes past the last record.
            if (ConstructionHistoryList.Count < ConstructionHistoryCount)
            {
                loadDataFromServer(true);
            }           
        }
        
        private async void lvData_RowSelectedEvent(object sender, object item)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoConstructionDetail");

            ConstructionDetail constructionDetail = item as ConstructionDetail;
            if (constructionDetail != null)
            {
                MainPage.Shared.ShowLoadingIndcator();
                // Gives the loading indicator a short moment on screen before navigation starts.
                await System.Threading.Tasks.Task.Delay(300);

                // The selected row's result id is stored on the shared Machine object, which is
                // then handed to the input page.
                Machine.ConstructionResultId = constructionDetail.ConstructionResultId;
                MainPage.Shared.Show("ConstructionInputPage", MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }
    }
}
