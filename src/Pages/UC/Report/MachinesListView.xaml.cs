/*
 * A report list control that keeps machines in an observable collection shown by its list view,
 * holds the sort state and turns taps on per-row labels into page navigation. The constructor
 * builds the sorting, makes the control its own binding context, loads the XAML and then relays
 * the list view's load-more requests through its own LoadMoreEvent. Both tap handlers find the
 * machine whose serial number equals the tapped label's Tag.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using System.Runtime.CompilerServices;
using Zenvilix.Libs.Controllers;
using CyvoBex.Models;
using CyvoBex.Commons;
using CyvoBex.Resources;
using Zenvilix.Libs.Converters;
using CyvoBex.Pages.UC;

namespace CyvoBex.Pages.UC.Report
{
    public partial class MachinesListView : UCBase
    {
        public CyvoBex.Commons.DataSorting _DataSorting;

		System.Collections.ObjectModel.ObservableCollection<System.Object> _Machines;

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
        public MachinesListView()
        {
            // Sorting starts on SerialNumber, and these three keys are the ones it is given.
            DataSorting = new CyvoBex.Commons.DataSorting("SerialNumber", new List<string>() { "SerialNumber", "LatestLocation", "HourMeter" });
            // The instance stays the same when the sort changes, so the DataSorting change is
            // raised again here to make bindings read it anew.
            DataSorting.SortChanged += () =>
            {
                OnPropertyChanged("DataSorting");
            };
            this.BindingContext = this;
            InitializeComponent();
            // lvData exists only after InitializeComponent, so this subscription has to come after
            // it.
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }
        public System.Collections.ObjectModel.ObservableCollection<System.Object> Machines
        {
            get
            {
                // The getter only creates an empty collection and does not hand it to lvData; only
                // the setter sets DataItemsSource.
                if (this._Machines == null)
                {
                    this._Machines = new System.Collections.ObjectModel.ObservableCollection<System.Object>();
                }
                return _Machines;
            }
            set
            {
                _Machines = value;
                OnPropertyChanged("Machines");
                lvData.DataItemsSource = _Machines;
            }
        }
        public Zenvilix.Libs.Controllers.RListViewX ListViewController
        {
            get
            {
                return lvData;
            }
        }
        public bool isTwoLabel
        {
            get
            {
                return false;
            }
        }
        public string SerialNumberHeader
        {
            get
            {
                // Any search setting other than these two gives an empty header.
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufacturerSN:
                        return CyvoBex.Resources.AppResources.MachineSearch_ManufacturerSN;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return CyvoBex.Resources.AppResources.MachineSearch_CustomerManagementNo;
                }
                return "";
            }
        }
        public event Action LoadMoreEvent;
        #region Event Handler 
        void LvData_LoadMoreEvent()
        {

            // With no subscribers the request is dropped.
            if (LoadMoreEvent != null)
            {
                LoadMoreEvent.Invoke();
            }
        }
        Models.Machine SearchBySerialNumber(double serialNumber)
        {
            Models.Machine targetMachine = null;
            // Each item is cast to Machine, so a non-Machine item throws. The loop does not stop
            // at a match, so the last match wins, and the result is null when nothing matches.
            foreach (Machine machine in Machines)
            {
                if (serialNumber.Equals(machine.SerialNumber))
                {
                    targetMachine = machine;
                }
            }
            return targetMachine;
        }
        void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            RLabel lb = sender as RLabel;
            // Tag must hold a boxed double, or the unboxing throws.
            Models.Machine targetMachine = SearchBySerialNumber((double)lb.Tag);
            if (targetMachine != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("ReportDetailPage", MainPage.AnimationType.FaceInFaceOut, true, targetMachine);
                });
            }
        }
        void btnMapClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoMap");
            RLabel lb = sender as RLabel;
            Models.Machine targetMachine = SearchBySerialNumber((double)lb.Tag);
            // At least one of IDO or Keido must be non-zero; a machine with both at 0.0 gets the
            // no-location message instead, and an unmatched tag does nothing.
            if (targetMachine != null && (targetMachine.IDO != 0.0 || targetMachine.Keido != 0.0))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, targetMachine);
                });
            }
            else if (targetMachine != null)
            {
                MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }
        }
        #endregion
    }
}
