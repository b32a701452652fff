/*
 * Code-behind for a page that lists survey statistics fetched from a server, with sorting and
 * incremental paging. A DataSorting object raises SortChanged, which triggers a fresh load from
 * record 1. The list's LoadMoreEvent triggers an appended load that starts after the rows already
 * held. Each load maps the sort field and direction to a numeric flag and sends it through
 * SurveyStatisticsListService. The callback replaces or extends SurveyList and writes the total
 * count into the top bar title.
 */
using System;
using System.Xml.Schema;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using CyvoBex.Commons;
using CyvoBex.Services;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Resources;

namespace CyvoBex.Pages
{
    /// <summary>
    /// Survey一覧
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyStatisticsPage : PageBase
    {
        /// <summary>
        /// Total number of surveys reported by the service on the last full load.
        /// LvData_LoadMoreEvent compares it with the rows held to decide whether to fetch more.
        /// </summary>
        private int SurveyCount = 0;
        /// <summary>
        /// Sort code sent to the service. If CurrentField matches none of the switch cases in
        /// loadDataFromServer, the previous value is kept.
        /// </summary>
        private int sortFlg = 1;
        /// <summary>
        /// One-based index of the first record to request, e.g. 21 when 20 rows are already loaded.
        /// </summary>
        private int startRecord = 1;
        private Services.SurveyStatisticsListService svc;
        private CyvoBex.Commons.DataSorting _DataSorting;
        private Machine _Machine;
        private ObservableCollection<object> _SurveyList;

        public SurveyStatisticsPage()
        {
            CyvoBex.Commons.PlatformCulture.SetAppLocateBySw2(true);
            BindingContext = this;
            // Start with an empty Machine so bindings to Machine have an object before any data
            // arrives.
            Machine = new Machine() { HourMeter = -1 };

            //DataSortingを生成
            DataSorting = new CyvoBex.Commons.DataSorting("InputTo", new List<string> {
                "InputTo",
                "SurveyName",
                "Achievement"
            });
            DataSorting.SortChanged += DataSorting_SortChange;

            // With the default field InputTo and IsIncrement false, the first load sends sortFlg
            // 3.
            DataSorting.IsIncrement = false;

            if (lvData == null)
            {
                lvData = new RListViewX();
            }

            InitializeComponent();

            // Subscribed after InitializeComponent so the handler attaches to the instance the
            // XAML assigns to lvData.
            this.lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        public CyvoBex.Commons.DataSorting DataSorting
        {
            get { return _DataSorting; }
            set
            {
                _DataSorting = value;
                OnPropertyChanged("DataSorting");
            }
        }

        public Machine Machine
        {
            get { return _Machine; }
            set
            {
                _Machine = value;
                OnPropertyChanged("Machine");
            }
        }

        /// <summary>
        /// Lazily creates an empty collection, so callers never get null. The setter also pushes
        /// the collection into lvData.DataItemsSource, keeping the list view on the same instance.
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

        public override void OnLoadData()
        {
            base.OnLoadData();
            Machine = new Machine();
            loadDataFromServer();
            // Builds the title from whatever SurveyCount holds at this moment. The server callback
            // rewrites the title when results come in.
            topBar.ScreenTitle = string.Format("{0}({1})", AppResources.Survey_Statistics_ScreenTitle, this.SurveyCount);
        }

        /// <summary>
        /// Issues one list request. loadMore true appends the returned rows to SurveyList; false
        /// replaces SurveyList and refreshes the count and title.
        /// </summary>
        private void loadDataFromServer(bool loadMore = false)
        {
            if (this.svc != null)
            {
                // The previous service is cancelled before being replaced, so the callback's
                // this.svc.SurveyCount reads from the current service.
                this.svc.Cancel();
            }

            this.svc = new Services.SurveyStatisticsListService();

            switch (DataSorting.CurrentField)
            {
                case "SurveyName":
                    sortFlg = DataSorting.IsIncrement ? 0 : 1;
                    break;
                case "InputTo":
                    sortFlg = DataSorting.IsIncrement ? 2 : 3;
                    break;
                case "Achievement":
                    sortFlg = DataSorting.IsIncrement ? 6 : 7;
                    break;
            }

            if (loadMore)
            {
                // For example, with 20 rows loaded, startRecord becomes 21.
                this.startRecord = this.SurveyList.Count + 1;
            }
            else
            {
                this.startRecord = 1;
            }

            svc.GetList((sender, errorCode, returnObject) =>
            {
                if (errorCode == Services.ErrorCode.OK)
                {
                    if (returnObject != null)
                    {
                        this.Machine = (Models.Machine)returnObject;

                        // Appended rows are added to the existing collection and lvData.ReloadData
                        // is called, instead of assigning SurveyList. SurveyCount and the title
                        // are left unchanged on this path.
                        if (loadMore)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                if (this.Machine != null && this.Machine.SurveyList != null 
                                && this.Machine.SurveyList.Count > 0)
                                {
                                    foreach (var surveyDetail in this.Machine.SurveyList)
                                    {
                                        SurveyList.Add(surveyDetail);
                                    }
                                    this.lvData.ReloadData();
                                }
                            });
                        }
                        else
                        {
                            if (this.Machine != null && this.Machine.SurveyList != null 
                            && this.Machine.SurveyList.Count > 0)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    this.SurveyList = new ObservableCollection<object>(this.Machine.SurveyList);
                                    this.SurveyCount = this.svc.SurveyCount;
                                    topBar.ScreenTitle = string.Format("{0}({1})",
                                    AppResources.Survey_Statistics_ScreenTitle, this.svc.SurveyCount);

                                });
                            }
                            else
                            {
                                // An empty result on a full load clears the list, drops the count
                                // from the title and shows a message.
                                this.SurveyList = new ObservableCollection<object>();
                                this.topBar.ScreenTitle =AppResources.Survey_Statistics_ScreenTitle;
                                UC.MessageBox.Show("", AppResources.MachineSearch_No_Machine,
                                    UC.MessageBox.ButtonType.OK, null, null, null, null, null,
                                    UC.MessageBox.MessageTypes.QuestionDialog);
                            }
                        }

                    }
                }
                else
                {
                    // On any error code the count is reset and the list is replaced with an empty
                    // one, so no rows from an earlier sort or page remain.
                    this.SurveyCount = 0;
                    
                    this.Machine.SurveyList = new List<SurveyDetail>();
                    this.SurveyList = new ObservableCollection<object>(this.Machine.SurveyList);

                    this.topBar.ScreenTitle = AppResources.Survey_Statistics_ScreenTitle;
                }
            }, this.svc.BuildParameter(GlobalData.Sw2UserId, sortFlg, this.startRecord, (int)GlobalData.DeviceLanguage));
        }

        /// <summary>
        /// Clears what the list view shows, then reloads from record 1 with the new sort. It then
        /// raises DataSorting's change notification so bound sort indicators refresh.
        /// </summary>
        private void DataSorting_SortChange()
        {
            //reset
            this.lvData.DataItemsSource = new ObservableCollection<object>();

            this.loadDataFromServer();

            OnPropertyChanged("DataSorting");
        }

        private void LvData_LoadMoreEvent()
        {
            // For example, 20 of 45 loaded requests more; 45 of 45 does nothing.
            if (this.SurveyList.Count < this.SurveyCount)
            {
                this.loadDataFromServer(true);
            }
        }

        private void lvData_RowSelectedEvent(object sender, object item)
        {
            CyvoBex.Commons.Log.WriteAction(Commons.Log.ActionName.Method, "GotoSurveyStatisticsSubMenu");
            var surveyData = item as CyvoBex.Models.SurveyDetail;
            // Navigates only when the row is a SurveyDetail with detailDispFlg set, and passes
            // that row to the sub-menu page.
            if (surveyData != null && surveyData.detailDispFlg)
            {
                MainPage.Shared.Show("SurveyStatisticsSubMenuPage",
                MainPage.AnimationType.FaceInFaceOut, true, surveyData);
            }
        }

    }
}
