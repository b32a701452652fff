/*
 * A list control for machines that binds to itself, pushes its Machines collection into the lvData
 * list, and passes that list's load-more requests on through its own LoadMoreEvent. Header text
 * follows GlobalData.SearchSetting, and column visibility flags follow CurrentSwapDisplayValues.
 * Each click handler reads a serial number from the sender's Tag, finds the matching machine in
 * Machines, and opens a page through MainPage.Shared when a match exists.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;




namespace CyvoBex.Pages.UC.PeriodicService
{
    public partial class MachinesListView : UCBase
    {
        
        #region Members
        /// <summary>
        /// Backing field for DataSorting; assigning it directly skips the change notification the
        /// property raises.
        /// </summary>
        public DataSorting _DataSorting;
        public String WarningCode { get; set; }
        public DateTime? WarningDateFrom { get; set; }
        public DateTime? WarningDateTo { get; set; }

        #endregion

        #region Constructors

        public CyvoBex.Commons.DataSorting DataSorting
        {
            get { return _DataSorting; }
            set { _DataSorting = value; OnPropertyChanged("DataSorting"); }
        }


        public MachinesListView()
        {
            // Sorts by SerialNumber by default, with SerialNumber, LatestLocation and Model as the
            // allowed keys.
            DataSorting = new DataSorting("SerialNumber", new List<string> { "SerialNumber", "LatestLocation", "Model" });
            // The instance stays the same when its sort changes, so the notification is raised
            // again to make bindings re-read it.
            DataSorting.SortChanged += delegate { OnPropertyChanged("DataSorting"); };
            // Set before InitializeComponent so that bindings created by the XAML resolve against
            // this control.
            this.BindingContext = this;
            InitializeComponent();
            // lvData exists only after InitializeComponent, so this subscription must come after
            // it.
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }
        private ObservableCollection<object> _Machines = null;
        public  ObservableCollection<object> Machines
        {
            get
            {
                // Created on first read, so the getter never returns null, but lvData gets the
                // collection only through the setter.
                if (_Machines == null)
                {
                    _Machines = new ObservableCollection<object>();
                }
                return _Machines ;
            }
            set
            {
                _Machines = value;
                OnPropertyChanged("Machines");
                // Replacing the collection is what hands new data to the list view.
                lvData.DataItemsSource = _Machines;
            }
        }

        public RListViewX ListViewController
        {
            get { return lvData; }
        }

        private void LvData_LoadMoreEvent()
        {
            // With no subscriber, the list's load-more request is dropped.
            if (LoadMoreEvent != null)
            {
                LoadMoreEvent();
            }
        }
        public event Action LoadMoreEvent;

        


        /// <summary>
        /// Returns true for every search setting.
        /// </summary>
        public bool isTwoLabel
        {
            get
            {
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufacturerSerialNumber:
                        return true;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return true;
                    default:
                        return true;
                }
            }
        }
        /// <summary>
        /// Any setting other than the two listed gives an empty header.
        /// </summary>
        public string SerialNumberHeader
        {
            get
            {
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

        private TopBar.SwapDisplayValues _CurrentSwapDisplayValues;
        public TopBar.SwapDisplayValues CurrentSwapDisplayValues
        {
            get { return _CurrentSwapDisplayValues; }
            // Notifies only the derived display properties, not CurrentSwapDisplayValues itself.
            set { _CurrentSwapDisplayValues = value; OnPropertyChanged("ModelColWidthLandscape"); OnPropertyChanged("IsShowLocation"); OnPropertyChanged("IsShowModel"); OnPropertyChanged("IsShowAll"); }
        }

        /// <summary>
        /// For example, Model hides location and shows model, while All shows location and sets
        /// IsShowAll.
        /// </summary>
        public bool IsShowLocation { get { return CurrentSwapDisplayValues != TopBar.SwapDisplayValues.Model; } }
        public bool IsShowModel { get { return CurrentSwapDisplayValues == TopBar.SwapDisplayValues.Model; } }
        public bool IsShowAll { get { return CurrentSwapDisplayValues == TopBar.SwapDisplayValues.All; } }

        /// <summary>
        /// The zero converts implicitly to an absolute GridLength of width 0.
        /// </summary>
        public GridLength ModelColWidthLandscape { get { return 0; } }

        /// <summary>
        /// Linear scan with no early exit, so the last match wins among duplicates, and null is
        /// returned when nothing matches.
        /// </summary>
        private Models.Machine SearchBySerialNumber(double serialNumber)
        {
            Models.Machine item = null;
            foreach (Models.Machine machine in this.Machines)
            {
                if (serialNumber.Equals(machine.SerialNumber))
                {
                    item = machine;
                }
            }
            return item;
        }

        #endregion

        #region EventHandler

        private void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            // Tag must hold a boxed double, because unboxing any other type throws.
            var btn = sender as RLabel;


            Models.Machine item = SearchBySerialNumber((double)btn.Tag);

            if (item != null)
            {
                // Navigation is posted to the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("PeriodicServiceDetail", MainPage.AnimationType.FaceInFaceOut, true, item);
                });
            }
        }

        private void btnMapClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoMap");
            var btn = sender as RLabel;


            Models.Machine item = SearchBySerialNumber((double)btn.Tag);
            if (item != null)
            {
                // Both values being zero is treated as having no location. For example, 0 and 0
                // shows the message, while 35 and 0 opens the map.
                if (item.IDO != 0 || item.Keido != 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, item);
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
            var btn = sender as RButton;


            Machine item = SearchBySerialNumber((double)btn.Tag);
            if (item != null)
            {
                // Unlike the detail and map handlers, Show is called directly on the current
                // thread.
                MainPage.Shared.Show("DTCSearchPage", MainPage.AnimationType.FaceInFaceOut, true, item);
            }
        }

        private void btnReportClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoReport");
            var btn = sender as RButton;


            Machine item = SearchBySerialNumber((double)btn.Tag);
            if (item != null)
            {
                MainPage.Shared.Show("ReportDetailPage", MainPage.AnimationType.FaceInFaceOut, true, item);
            }
        }

        #endregion
    }
}
