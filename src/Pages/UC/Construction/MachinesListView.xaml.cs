/*
 * A Xamarin.Forms list control that shows machines and sends taps on each row to other pages. The
 * constructor sets up sorting over three machine fields, binds the control to itself and passes
 * the inner list's load-more requests on through its own LoadMoreEvent. Assigning Machines raises
 * a change notification and also hands the collection to the list view. Each tap handler logs the
 * action and reads a serial number from the sender's Tag. It then finds the matching machine in
 * Machines and, on a match, asks the shared main page to show a target page on the main thread.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Construction
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MachinesListView : UCBase
    {
        public DataSorting _DataSorting;
        private ObservableCollection<object> _Machines;
        public event Action LoadMoreEvent;

        public MachinesListView()
        {
            // Sorting starts on "SerialNumber", with serial number, latest location and hour meter
            // as the allowed keys.
            DataSorting = new DataSorting(
                "SerialNumber",
                new List<string>()
                {
                    nameof(Machine.SerialNumber),
                    nameof(Machine.LatestLocation),
                    nameof(Machine.HourMeter)
                });
            // The DataSorting instance stays the same when only its sort changes, so the property
            // is re-announced to make bindings read it again.
            DataSorting.SortChanged += () => OnPropertyChanged(nameof(DataSorting));
            BindingContext = this;

            InitializeComponent();

            // lvData is assigned inside InitializeComponent, so this subscription has to come
            // after that call.
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        public string SerialNumberHeader
        {
            get
            {
                // The header text follows the global search setting. Any setting other than the
                // two listed gives an empty string.
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufacturerSN:
                        return AppResources.MachineSearch_ManufacturerSN;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return AppResources.MachineSearch_CustomerManagementNo;
                }
                return "";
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

        /// <summary>
        /// The getter creates an empty collection on first use, so lookups loop over nothing
        /// instead of failing on null. The setter also pushes the new collection into lvData.
        /// </summary>
        public ObservableCollection<object> Machines
        {
            get
            {
                if (_Machines == null)
                {
                    _Machines = new ObservableCollection<object>();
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

        public RListViewX ListViewController
        {
            get
            {
                return lvData;
            }
        }

        #region method

        /// <summary>
        /// Linear scan with no early exit. With duplicate serial numbers the last match wins, and
        /// the result is null when nothing matches.
        /// </summary>
        private Machine SearchBySerialNumber(double serialNumber)
        {
            Machine result = null;
            foreach (Machine machine in Machines)
            {
                if (serialNumber.Equals(machine.SerialNumber))
                {
                    result = machine;
                }
            }

            return result;
        }

        #endregion

        #region control event

        private void LvData_LoadMoreEvent()
        {
            // The event is raised only when something has subscribed to it.
            if(LoadMoreEvent != null)
            {
                LoadMoreEvent.Invoke();
            }
        }
        #endregion


        private void btnHistoryClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoConstructionHistory");
            var button = sender as RButton;
            // The button's Tag must hold a boxed double, because the cast unboxes it directly.
            var machine = SearchBySerialNumber((double)button.Tag);
            if (machine != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("ConstructionHistoryPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
                });
            }
        }

        private void btnRegisterClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoConstructionInput");
            var button = sender as RButton;
            var machine = SearchBySerialNumber((double)button.Tag);
            if (machine != null)
            {
                // This clears the result id on the machine object held in Machines itself, before
                // the input page receives it.
                machine.ConstructionResultId = null;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // The loading indicator is shown, then there is a 300 ms pause before
                    // navigation starts.
                    MainPage.Shared.ShowLoadingIndcator();
                    await Task.Delay(300);
                    MainPage.Shared.Show("ConstructionInputPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
                });
            }
        }

        private void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            var label = sender as RLabel;
            var machine = SearchBySerialNumber((double)label.Tag);
            if (machine != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, machine);
                });
            }
        }

        private void btnMapClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoMap");
            var label = sender as RLabel;
            var machine = SearchBySerialNumber((double)label.Tag);
            if (machine != null)
            {
                // A location of 0 for both IDO and Keido counts as missing. For example, 0 and 0
                // shows the message, while either value being non-zero opens the map.
                if (machine.IDO != 0 || machine.Keido != 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, machine);
                    });
                }
                else
                {
                    // The message box is shown straight away, without dispatching to the main
                    // thread.
                    MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
            }
        }
    }
}
