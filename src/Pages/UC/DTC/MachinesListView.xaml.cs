/*
 * Shows a bindable list of machines with a sort setting, and lets each row open a detail, map, DTC
 * search or report page for its machine. Each tapped label or button carries its machine's serial
 * number in Tag, and the handlers search Machines for that value before navigating. Setting
 * Machines hands the collection to the list control, and the control's load-more requests are
 * passed on through LoadMoreEvent. The WarningCode and warning date range are copied onto the
 * machine before the detail page opens.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Models;
using CyvoBex.Commons;
using Xamarin.Essentials;
using Zenvilix.Libs.Controllers;

namespace CyvoBex.Pages.UC.DTC
{
    public partial class MachinesListView : UCBase
    {

        public DataSorting _DataSorting;
        /// <summary>
        /// Setting this raises a change notification so bindings that read the sort state refresh.
        /// </summary>
        public DataSorting DataSorting
        {
            set
            {
                
                _DataSorting = value;
                OnPropertyChanged("DataSorting");
            }
            get
            {
                return _DataSorting;
            }

        }

        public string WarningCode { set; get; }
        public DateTime? WarningDateFrom { set; get; }
        public DateTime? WarningDateTo { set; get; }

        private ObservableCollection<object> _Machines;
        public ObservableCollection<object> Machines
        {
            set
            {
                _Machines = value;
                OnPropertyChanged("Machines");
                // Only this setter passes the collection to the list control; the getter's lazily
                // created empty collection is not handed to lvData.
                lvData.DataItemsSource = _Machines;
            }
            get
            {
                if (_Machines == null)
                {
                    _Machines = new ObservableCollection<object>();
                }
                return _Machines;
            }
        }

        public MachinesListView()
        {
            // Sorting starts on SerialNumber, one of the three keys that are offered.
            DataSorting = new DataSorting("SerialNumber", new List<string>() { "SerialNumber", "LatestLocation", "HourMeter" });
            // The instance stays the same when the sort changes, so the notification is raised
            // again to make bindings re-read it.
            DataSorting.SortChanged +=
               () =>
               {
                   OnPropertyChanged(nameof(DataSorting));
               };
            // The binding context is set before InitializeComponent, so bindings created by the
            // XAML resolve against this control from the start.
            BindingContext = this;
            InitializeComponent();

            // lvData exists only after InitializeComponent, so the subscription must come after
            // it.
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        public RListViewX ListViewController { get { return lvData; } }

        public event Action LoadMoreEvent;

        /// <summary>
        /// Always false for this list.
        /// </summary>
        public bool isTwoLabel 
        {
            get { return false; }
        }

        private void LvData_LoadMoreEvent()
        {
            // Does nothing when no one has subscribed.
            if (LoadMoreEvent != null)
            {
                LoadMoreEvent();
            }
        }

        /// <summary>
        /// Linear scan with no early exit: if several machines match, the last one wins, and null
        /// is returned when none match.
        /// </summary>
        private Machine SearchBySerialNumber(double serialNumber)
        {
            Machine foundMachine = null;
            // Every item is cast to Machine.
            foreach (Machine data1 in Machines)
            {
                if (serialNumber.Equals(data1.SerialNumber))
                {
                    foundMachine = data1;
                }
            }
            return foundMachine;
        }

        private void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            var warningHistory = sender as RLabel;
            // The cast requires Tag to hold a boxed double.
            var data1 = SearchBySerialNumber((double)warningHistory.Tag);

            if (data1 != null)
            {
                // The search filters travel with the machine so the DTC search page receives them.
                data1.SearchWarningCode = WarningCode;
                data1.SearchWarningDateFrom = WarningDateFrom;
                data1.SearchWarningDateTo = WarningDateTo;

                // Navigation is queued onto the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("DTCSearchPage", MainPage.AnimationType.FaceInFaceOut, true, data1);
                });
            }
        }
        

        private void btnMapClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoMap");
            var map = sender as RLabel;
            var data1 = SearchBySerialNumber((double)map.Tag);
            if (data1 != null)
            {
                // A location counts as present when IDO or Keido is nonzero; if both are zero, a
                // message is shown instead of the map.
                if (data1.IDO != 0 || data1.Keido != 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, data1);
                    });
                }
                else
                {
                    MessageBox.Show("", CyvoBex.Resources.AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
            }
        }

        private void btnDTCClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDTCSearch");
            var DTC = sender as RButton;
            var data1 = SearchBySerialNumber((double)DTC.Tag);
            if (data1 != null)
            {
                // Unlike the detail and map handlers, this navigates directly without dispatching
                // to the main thread.
                MainPage.Shared.Show("DTCSearchPage", MainPage.AnimationType.FaceInFaceOut, true, data1);
            }
        }

        private void btnReportClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoReport");
            var report = sender as RButton;
            var data1 = SearchBySerialNumber((double)report.Tag);
            if (data1 != null)
            {
                MainPage.Shared.Show("ReportDetailPage", MainPage.AnimationType.FaceInFaceOut, true, data1);
            }
        }

        public string SerialNumberHeader
        {
            get
            {
                // Any search setting other than the two listed gives an empty header.
                switch (GlobalData.SearchSetting)
                {

                    case GlobalData.SearchSettings.ManufacturerSerialNumber:
                        return CyvoBex.Resources.AppResources.MachineSearch_ManufacturerSN;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return CyvoBex.Resources.AppResources.MachineSearch_CustomerManagementNo;
                    default:
                        return "";
                }
            }
        }
    }
}
