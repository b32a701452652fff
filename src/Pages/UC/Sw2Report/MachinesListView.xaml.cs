/*
 * Shows a list of machines, exposes its sort state and load-more signal to the host page, and
 * opens a detail, history or report-input page for a tapped machine. The constructor builds the
 * sort settings, binds the view to itself, loads the layout and then forwards the inner list's
 * load-more event outward. Each button handler reads a machine id from the sender's Tag, finds the
 * matching model in Machines and shows the target page on the main thread with that model as its
 * argument.
 */
using System;
using System.Collections.ObjectModel;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using System.Collections.Generic;
using CyvoBex.Commons;
using CyvoBex.Models;
using Plugin.Media;
using CyvoBex.Pages;

namespace CyvoBex.Pages.UC.Sw2Report {
    public partial class MachinesListView : UCBase {

		public DataSorting _DataSorting;

		public MachinesListView() {

            // Sorting starts on SerialNumber, and these four column names are the keys it offers.
            DataSorting = new DataSorting("SerialNumber", new List<string> { "SerialNumber", "CustomerName", "MachineStatus", "ImprovementWork" });

            // Re-raises the change for the same DataSorting instance, so bindings to its sort
            // state refresh after each sort change.
            DataSorting.SortChanged += () => {
                this.OnPropertyChanged(nameof(DataSorting));
            };

            // The control is its own binding context, so the XAML binds to the properties declared
            // here.
            this.BindingContext = this;
			this.InitializeComponent ();

            // lvData exists only once InitializeComponent has run, so this subscription has to
            // follow it.
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
		}

        public bool isEnableReportRegister
        {
            get
            {
                // Registering is enabled when either global flag is set.
                return GlobalData.sw2UserAuthority || GlobalData.surveyFlg;
            }
        }

        public String registerIcon
        {
            get
            {
                if (isEnableReportRegister == false)
                {
                    return "survey_register_disable.png";
                }

                return "survey_register.png";
            }

        }

        public DataSorting DataSorting {
            get {
                return _DataSorting;
            }
            set {
                _DataSorting = value;
                OnPropertyChanged("DataSorting");
            }
        }

        private ObservableCollection<object> _Machines;
        /// <summary>
        /// The getter creates an empty collection on first read, so callers never get null; only
        /// the setter also hands the collection to lvData.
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
            get { return lvData; }
        }
        public event Action LoadMoreEvent;

        private void LvData_LoadMoreEvent()
        {
            this.LoadMoreEvent?.Invoke();
        }

        /// <summary>
        /// Scans every item without stopping early, so with duplicate ids the last match wins;
        /// returns null when nothing matches.
        /// </summary>
        Sw2MachineModel SearchBySerialNumber(long machineId)
        {
            Sw2MachineModel machine = null;

            foreach (Sw2MachineModel model in Machines)
            {
                if (machineId.Equals(model.machineId))
                {
                    machine = model;
                }
            }
            return machine;
        }

        void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            var ctrl = sender as RLabel;
            // The control's Tag holds the machine id, unboxed here as a long.
            var machine = this.SearchBySerialNumber((long)ctrl.Tag);
            if (machine != null)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("Sw2MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, machine);
                });
            }
        }

        void btnHistoryClicked(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Goto ReportHistory");
            var ctrl = sender as RButton;
            var machine = this.SearchBySerialNumber((long)ctrl.Tag);

            if (machine != null)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("Sw2ReportHistoryPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
                });
            }
        }

        void btnRegisterClicked(object sender, System.EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Goto ReportMenuList");
            var ctrl = sender as RButton;
            var machine = this.SearchBySerialNumber((long)ctrl.Tag);

            if (machine != null)
            {
                Xamarin.Forms.Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("Sw2ReportInputMenuPage", MainPage.AnimationType.FaceInFaceOut, true, machine);
                });
            }
        }
	}
}
