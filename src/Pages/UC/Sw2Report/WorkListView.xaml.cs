/*
 * Shows a sortable, pageable list of report results and turns taps on a row into actions for that
 * row's report. Each row control carries its report's documentNo in its Tag. Each tap handler
 * reads that Tag and looks up the matching item in reportHistoryList. It then opens either the
 * apply-history dialog, the machine detail page or the report input page. Load-more requests from
 * the list control are passed on to outside subscribers, who are expected to add items. Only one
 * history request is kept at a time, in applyDateInformationService.
 */
using Zenvilix.Libs.Controllers;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.Sw2;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Sw2Report
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WorkListView : UCBase
    {
        /// <summary>
        /// Declared for a caller-supplied handler; the handlers shown here open the history dialog
        /// directly and never invoke it.
        /// </summary>
        public delegate void OpenApplyHistory(object sender, object reportResultModel);
        public OpenApplyHistory OpenApplyHistoryEvent;
        public event Action LoadMoreEvent;
        /// <summary>
        /// Holds the latest history request so the next click can cancel it before starting
        /// another.
        /// </summary>
        private ApplyDateInformationService applyDateInformationService;

        public DataSorting _DataSorting;
        public DataSorting DataSorting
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

        ObservableCollection<object> _reportHistoryList;

        public WorkListView()
        {
            // Sorting starts on ApplyVoteDate, and the list names the only columns that can be
            // sorted on.
            DataSorting = new DataSorting("ApplyVoteDate",
                new List<string> { "ApplyVoteDate", "Submiter", "HourMeter", "ReportType", "Subject","SerialNo","CustomerName" }
                );
            // Sets the default order to descending, so the newest vote dates come first.
            DataSorting.IsIncrement = false;
            // Raising a change on re-sort makes bindings to DataSorting read it again.
            DataSorting.SortChanged += () => OnPropertyChanged("DataSorting");
            // Set before InitializeComponent so the XAML bindings resolve against this view.
            this.BindingContext = this;
            InitializeComponent();
            // lvData exists only after InitializeComponent, so this subscription must come after
            // it.
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }
       

        public ObservableCollection<object> reportHistoryList
        {
            get
            {
                // Created on first read, so the getter does not return null unless null was
                // assigned.
                if (_reportHistoryList == null)
                {
                    _reportHistoryList = new ObservableCollection<object>();
                }
                return _reportHistoryList;
            }

            set
            {
                _reportHistoryList = value;
                // The list control gets the same collection, so later adds to it show without a
                // reassignment.
                lvData.DataItemsSource = value;
                OnPropertyChanged("reportHistoryList");
            }

        }

        public RListViewX ListViewController
        {
            get
            {
                return lvData;
            }

        }

        /// <summary>
        /// Forwards the list control's load-more request; the null check skips the call when nobody
        /// has subscribed.
        /// </summary>
        private void LvData_LoadMoreEvent()
        {
            if (LoadMoreEvent != null)
            {
                LoadMoreEvent();
            }
        }

        /// <summary>
        /// Scans the list in order and returns the first item whose documentNo equals the given
        /// one, or null if none match. Every element is cast to Sw2ReportResultModel, so an element
        /// of another type throws InvalidCastException.
        /// </summary>
        private Sw2ReportResultModel findItemByDocumentNo(string documentNo)
        {
            if (reportHistoryList == null && reportHistoryList.Count == 0)
            {
                return null;
            }

            foreach (Sw2ReportResultModel item in reportHistoryList)
            {
                if (item.documentNo.Equals(documentNo))
                {
                    return item;
                }
            }

            return null;
        }
        private void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");

        }

        private void btnHistoryClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Goto ReportHistory");
            RButton btn = sender as RButton;

            string documentNo = btn.Tag.ToString();
            Sw2ReportResultModel findItem = findItemByDocumentNo(documentNo);

            // Returns before the button is disabled, so an unknown document leaves the button
            // usable.
            if (findItem == null)
            {
                return;
            }

            // Disabled while the request runs; both callback branches enable it again.
            btn.IsEnabled = false;
            if (applyDateInformationService != null)
            {
                applyDateInformationService.Cancel();
            }
            applyDateInformationService = new ApplyDateInformationService();
            // GlobalData.Sw2UserNumber is parsed with int.Parse, which throws on text that is not
            // a number.
            Dictionary<string, string> parameters = applyDateInformationService.BuildParameters(int.Parse(GlobalData.Sw2UserNumber), (int)GlobalData.DeviceLanguage, findItem.machineId, findItem.documentNo);
            applyDateInformationService.GetResult((sv, error, returnObject) =>
            {
                if (error == ErrorCode.OK)
                {
                    Sw2ReportInputModel resultModel = new Sw2ReportInputModel()
                    {
                        title = AppResources.Sw2_Report_History_2,
                        itemSource = returnObject
                    };

                    // The returned object goes into the dialog unchanged as its item source.
                    ApplyHistoryDialog.Show(resultModel);
                    btn.IsEnabled = true;
                }
                else
                {
                    btn.IsEnabled = true;
                }
            }
            , parameters
            );
        }

        private void btnRegisterClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Goto ReportMenuList");
        }

        private void seriNo_Clicked(object sender, EventArgs e)
        {
            var btn = sender as RLabel;
            btn.IsEnabled = false;
            string documentNo = btn.Tag.ToString();
            Sw2ReportResultModel findItem = findItemByDocumentNo(documentNo);

            if (findItem == null)
            {
                return;
            }

            Sw2MachineModel sw2Machine = new Sw2MachineModel()
            {
                machineId = findItem.machineId,
                scmMachineNumber = findItem.scmMachineNumber
            };

            // Navigation is queued on the UI thread. The label is enabled again right after
            // queuing, not after the page opens.
            Device.BeginInvokeOnMainThread(() => MainPage.Shared.Show("Sw2MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, sw2Machine));

            btn.IsEnabled = true;
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            RStackLayout rStackLayout = sender as RStackLayout;

            // A row without a Tag has no document to open, so the tap is ignored.
            if (rStackLayout.Tag == null)
            {
                return;
            }

            string documentNo = rStackLayout.Tag.ToString();
            Sw2ReportResultModel findItem = findItemByDocumentNo(documentNo);

            if (findItem == null)
            {
                return;
            }

            // ReportEditFlg is true only when the report allows editing and the user also has
            // authority. For example, true with false gives read-only.
            Sw2RegisterReportInputParam sw2RegisterReportInputParam = new Sw2RegisterReportInputParam()
            {
                MachineID = findItem.machineId,
                ScmMachineNumber = findItem.scmMachineNumber,
                MachineNumber = findItem.machineNumber,
                ReportType = findItem.reportType,
                ReportName = findItem.reportName,
                DocumentNo = findItem.documentNo,
                ReportEditFlg = new bool?(findItem.reportEditFlg && GlobalData.sw2UserAuthority),
                CampaignFlg = findItem.campaignFlg,
                systemTargetFlg = findItem.systemTargetFlg
            };

            MainPage.Shared.Show("Sw2ReportInputPage", MainPage.AnimationType.FaceInFaceOut, true, sw2RegisterReportInputParam);
        }
    }
}
