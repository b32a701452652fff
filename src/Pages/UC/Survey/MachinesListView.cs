/*
 * A Xamarin.Forms user control that lists machines and sends row taps to survey, history, detail
 * or map pages. It sets itself as binding context, builds a sort model over three columns, and
 * hands its Machines collection to the lvData list view whenever that collection is replaced. Each
 * tap handler reads the tapped control's Tag as a serial number, finds the matching machine in
 * Machines, and opens a page on the main thread. Load-more requests from the list view are passed
 * on to LoadMoreEvent listeners.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace CyvoBex.Pages.UC.Survey
{
    public partial class MachinesListView : UC.UCBase
    {
        /// <summary>
        /// Set by the history, register and detail handlers just before they navigate. The map
        /// handler leaves it unchanged.
        /// </summary>
        private Models.Machine _machineGoDetail;
        public Machine machineGoDetail
        {
            get { return _machineGoDetail; }
            set
            {
                _machineGoDetail = value;
            }
        }

        /// <summary>
        /// Raised when lvData asks for more rows. Nothing happens when there are no subscribers.
        /// </summary>
        public event Action LoadMoreEvent;
        public event EventHandler SaveFavorites;

        
        public DataSorting _DataSorting;
        public MachinesListView()
        {
            // Sorting starts on SerialNumber, and only the three listed columns can be chosen.
            this.DataSorting = new DataSorting("SerialNumber", new List<string> { "SerialNumber", "LatestLocation", "HourMeter" });
            // The DataSorting instance itself stays the same when the sort changes, so the change
            // notification is raised here by hand to make bindings reread it.
            this.DataSorting.SortChanged += () =>
            {
                this.OnPropertyChanged("DataSorting");
            };

            this.BindingContext = this;
            InitializeComponent();
            // lvData exists only after InitializeComponent, so this subscription must come after
            // it.
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        ObservableCollection<object> _Machines;

        public bool isTwoLabel { get { return false; } }


        public string SerialNumberHeader
        {
            get
            {
                // Any search setting other than the two handled here gives an empty header.
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.MachineSerial:
                        return AppResources.MachineSearch_ManufacturerSN;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return AppResources.MachineSearch_CustomerManagementNo;
                    default:
                        return "";
                }
            }
        }


        public DataSorting DataSorting
        {
            get { return _DataSorting; }
            set
            {
                _DataSorting = value;
                OnPropertyChanged("DataSorting");
            }
        }

        public ObservableCollection<object> Machines
        {
            get
            {
                // Created on first read, so a search over an empty list finds nothing instead of
                // failing on null.
                if (_Machines == null)
                    _Machines = new ObservableCollection<object>();
                return _Machines;
            }
            set
            {
                _Machines = value;
                OnPropertyChanged("Machines");
                // Assigning through this setter is what replaces the rows shown by the list view.
                lvData.DataItemsSource = _Machines;
            }
        }

        public RListViewX ListViewController
        {
            get { return lvData; }
        }

        /// <summary>
        /// Linear scan that returns null when nothing matches and the last match when serial
        /// numbers repeat. Every item must be a Machine, or the foreach cast throws.
        /// </summary>
        private Models.Machine SearchBySerialNumber(double serialNumber)
        {
            Machine output = null;

            foreach (Machine mTmp in Machines)
            {
                if (serialNumber.Equals(mTmp.SerialNumber))
                    output = mTmp;
            }

            return output;
        }

        private void LvData_LoadMoreEvent()
        {
            if (LoadMoreEvent != null)
                LoadMoreEvent();
        }

        /// <summary>
        /// SurveyPage and SurveyHistoryPage read their machine as an Sw2MachineModel: machineId is the serial number
        /// (the surveys' serialNumber), scmMachineNumber the manufacturer serial number they show.
        /// </summary>
        private static Sw2MachineModel SurveyMachine(Machine m)
        {
            // The long cast drops any fraction, so 12345.0 becomes 12345.
            return new Sw2MachineModel { machineId = (long)m.SerialNumber, scmMachineNumber = m.ManufacturerSerialNumber };
        }

        private void btnHistoryClicked(object sender, EventArgs e)
        {
            Commons.Log.WriteAction(Commons.Log.ActionName.Method, "GotoHistory");

            RButton lbl = sender as RButton;

            // Tag must hold a boxed double, or the unboxing cast throws. A tag with no matching
            // machine does nothing.
            Machine m = SearchBySerialNumber(((double)lbl.Tag));
            if (m != null)
            {
                machineGoDetail = m;

                // Navigation is queued on the main thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("SurveyHistoryPage", MainPage.AnimationType.FaceInFaceOut, true, SurveyMachine(m));
                });
            }
        }

        private void btnRegisterClicked(object sender, EventArgs e)
        {
            Commons.Log.WriteAction(Commons.Log.ActionName.Method, "GotoSurveyList");

            RButton lbl = sender as RButton;

            Machine m = SearchBySerialNumber(((double)lbl.Tag));
            if (m != null)
            {
                machineGoDetail = m;

                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("SurveyPage", MainPage.AnimationType.FaceInFaceOut, true, SurveyMachine(m));
                });
            }
        }

        private void btnDetailClicked(object sender, EventArgs e)
        {
            Commons.Log.WriteAction(Commons.Log.ActionName.Method, "GotoDetail");

            RLabel lbl = sender as RLabel;

            Machine m = SearchBySerialNumber(((double)lbl.Tag));
            if (m != null)
            {
                machineGoDetail = m;

                Device.BeginInvokeOnMainThread(() =>
                {
                    // The detail page receives the Machine itself, not the survey model.
                    MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, m);
                });
            }
        }

        private void btnMapClicked(object sender, EventArgs e)
        {
            Commons.Log.WriteAction(Commons.Log.ActionName.Method, "GotoMap");

            RLabel lbl = sender as RLabel;

            Machine m = SearchBySerialNumber(((double)lbl.Tag));
            if (m != null)
            {
                // When both IDO and Keido are zero, the machine is treated as having no location,
                // and a message is shown instead of the map.
                if (m.IDO != 0 || m.Keido != 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, m);
                    });
                }
                else
                {
                    MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
            }
        }

    }
}
