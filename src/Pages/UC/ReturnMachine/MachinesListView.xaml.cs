/*
 * Shows a list of machines with a return check box for each, so the user can mark machines and
 * save the choices. The constructor sets itself as the binding context and builds the sort
 * settings before the XAML loads, then forwards the inner list's load-more request to this
 * control's own LoadMoreEvent. DicSelect holds the saved return flag per serial number, and
 * HasSelectChanged compares it with each machine's current ReturnFlg to set isChangeSelect. The
 * row buttons find their machine by the serial number in the control's Tag and open the detail,
 * DTC, report or map page with that machine.
 */
using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Resources;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;

namespace CyvoBex.Pages.UC.ReturnMachine
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MachinesListView : UCBase
    {
        #region "Event Handler"
        public event Action LoadMoreEvent;
        public event EventHandler SaveSelected;
        #endregion

        #region "Property"

        #region "machineGoDetail"

        private Machine _machineGoDetail;
        public Machine machineGoDetail
        { 
            set { _machineGoDetail = value; }
            get { return _machineGoDetail; }
        }
        
        #endregion

        #region "DataSorting"
        public DataSorting _DataSorting;
        #endregion

        #region "DicSelect"
        private Dictionary<double, bool> _DicSelect;
        #endregion

        #region "AllItemIsSelected"
        private bool _AllItemIsSelected;
        #endregion

        #region "Machines"
        private ObservableCollection<object> _Machines;
        #endregion

        #region "isChangeSelect"
        public bool _isChangeSelect;
        #endregion

        #endregion


        public MachinesListView()
        {
            // Sorting is offered on three keys and starts on SerialNumber; each sort change is
            // sent on as a DataSorting property change so bindings on it refresh.
            DataSorting = new DataSorting("SerialNumber", new List<string>()
            {
                "SerialNumber",
                "LatestLocation",
                "HourMeter"
            });
            DataSorting.SortChanged += () => {
                OnPropertyChanged("DataSorting");
            };

            // The binding context is set before InitializeComponent so the XAML bindings resolve
            // against this control when they are first built.
            BindingContext = this;
            InitializeComponent();

            // lvData only exists after InitializeComponent, so this handler can only be attached
            // here.
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        #region "Super Properties"
        /// <summary>
        /// Always false for this list.
        /// </summary>
        public bool isTwoLabel { get { return false; } }
        public string SerialNumberHeader
        {
            get
            {
                // Any search setting other than these two gives an empty header.
                switch (GlobalData.SearchSetting)
                {
                    case GlobalData.SearchSettings.ManufacturerSerialNumber:
                        return AppResources.MachineSearch_ManufacturerSN;
                    case GlobalData.SearchSettings.CustomerManagementNo:
                        return AppResources.MachineSearch_CustomerManagementNo;
                }
                return "";
            }
        }

        #endregion

        public void HasSelectChanged()
        {
            // True when at least one machine whose serial number is in DicSelect has a ReturnFlg
            // that differs from the stored value; for example, DicSelect {1001: false} and machine
            // 1001 now checked gives true. Machines not in DicSelect never count, and every item
            // is cast to Machine.
            isChangeSelect = Machines.Any(o => DicSelect.ContainsKey(((Machine)o).SerialNumber) && ((Machine)o).ReturnFlg != DicSelect[((Machine)o).SerialNumber]);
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

        #region "Search DTC Condition"
        public string WarningCode { get; set; }
        public DateTime? WarningDateFrom { get; set; }
        public DateTime? WarningDateTo { get; set; }
        #endregion

        /// <summary>
        /// 選択した機種をDictonaryとして集め、
        /// サーバーに送る
        /// </summary>
        public Dictionary<double, bool> DicSelect
        {
            get
            {
                // Created on first read, so callers can add to it without a null check.
                if (_DicSelect == null)
                {
                    _DicSelect = new Dictionary<double, bool>();
                }
                return _DicSelect;
            }

            set
            {
                _DicSelect = value;
                // Value must not be null, because Count is read. An empty dictionary leaves
                // nothing to compare against, so the changed flag is cleared; a non-empty one
                // leaves it as it was until HasSelectChanged runs.
                if (value.Count == 0)
                {
                    isChangeSelect = false;
                    OnPropertyChanged("isChangeSelect");
                }
            }
        }

        /// <summary>
        /// 全部の選択
        /// </summary>
        public bool AllItemIsSelected
        {
            set
            {
                _AllItemIsSelected = value;
                // Writes the same flag into every machine, so the setter checks or unchecks the
                // whole list at once.
                foreach (Machine m in Machines)
                {
                    m.ReturnFlg = value;
                }
                OnPropertyChanged("AllItemIsSelected");
            }
            get { return _AllItemIsSelected; }
        }

        public ObservableCollection<object> Machines
        {
            set
            {
                _Machines = value;
                OnPropertyChanged("Machines");
                // Pushes the new collection into the inner list view, so this setter needs
                // InitializeComponent to have run.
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

        public RListViewX ListViewController { get { return lvData; } }

        public bool isChangeSelect
        {
            get { return _isChangeSelect; }
            set
            {
                _isChangeSelect = value;
                OnPropertyChanged("isChangeSelect");
            }
        }

        #region "Private Fucntion"

        /// <summary>
        /// シリアル番号から機械を取得する
        /// </summary>
        /// <param name="serialNumber">シリアル番号</param>
        private Machine SearchBySerialNumber(double serialNumber)
        {
            Machine m = null;
            // The whole list is scanned with no early exit, so if two machines share a serial
            // number the last one wins; null is returned when none match.
            foreach (Machine mi in Machines)
            {
                if (serialNumber.Equals(mi.SerialNumber))
                {
                    m = mi;
                }
            }
            return m;
        }


        #endregion

        #region "EVENT HANDLER"

        /// <summary>
        ///     LIST VIEW上、ボトムLoad More時の処理
        /// </summary>
        private void LvData_LoadMoreEvent()
        {
            // Raised only when something has subscribed.
            if (LoadMoreEvent != null)
            {
                LoadMoreEvent();
            }
        }

        /// <summary>
        /// DTC STATUS 詳細ボタンイベント
        /// </summary>
        private void btnDTCClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDTCSearch");
            var btn = sender as RButton;
            // The button's Tag must hold the machine's serial number as a double, or the cast
            // fails.
            var m = SearchBySerialNumber((double)btn.Tag);
            if (m != null)
            {
                // The current DTC search conditions are copied onto the machine so the DTC page
                // receives them together with it.
                m.SearchWarningCode = WarningCode;
                m.SearchWarningDateFrom = WarningDateFrom;
                m.SearchWarningDateTo = WarningDateTo;
                MainPage.Shared.Show("DTCSearchPage", MainPage.AnimationType.FaceInFaceOut, true, m);
            }
        }

        private void btnReportClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoReport");
            var btn = sender as RButton;
            var m = SearchBySerialNumber((double)btn.Tag);
            if (m != null)
                MainPage.Shared.Show("ReportDetailPage", MainPage.AnimationType.FaceInFaceOut, true, m);
        }

        /// <summary>
        /// DETAILをクリックで、MACHINE DETAILを見せるイベント
        /// </summary>
        private void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoDetail");
            var ctrl = sender as RLabel;
            var item = SearchBySerialNumber((double)ctrl.Tag);
            if (item != null)
            {
                // The chosen machine is kept in machineGoDetail before the page is shown, and the
                // navigation runs on the main thread.
                machineGoDetail = item;
                Device.BeginInvokeOnMainThread(() =>
                {
                    MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, item);
                });
            }
        }

        /// <summary>
        /// MAP部分をクリックで、MAPを見せるイベント
        /// </summary>
        private void btnMapClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "GotoMap");
            var ctrl = sender as RLabel;
            var item = SearchBySerialNumber((double)ctrl.Tag);
            if (item != null)
            {
                // A location counts as missing only when both IDO and Keido are exactly 0; IDO 0
                // with Keido 139.7 still opens the map, while 0 and 0 shows the no-location
                // message.
                if (item.IDO != 0d || item.Keido != 0d)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, item);
                    });
                }
                else
                {
                    MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
                }
            }
        }

        #endregion

        #region "Event Handle"
        private void btnSelectClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnFavoritesClicked");
            // Works as a toggle: if any machine is unchecked, all become checked; if every machine
            // is checked, or the list is empty, all become unchecked. For example, with three
            // machines and one unchecked, all three become checked.
            AllItemIsSelected = Machines.Any(o => !((Machine)o).ReturnFlg);
            // Rechecked after the bulk change so the save state matches the new flags.
            HasSelectChanged();
        }
        
        private void btnSaveSelectedClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnSaveSelectedClicked");
            if (SaveSelected != null)
            {
                // This control is passed as the sender, so the handler can read its DicSelect and
                // Machines.
                SaveSelected(this, new EventArgs());
            }
        }

        private void Handle_SelectTapped(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "Handle_FavoritesTapped");
            var machine = sender as RCheckbox;
            // A single check box tap changes one machine's ReturnFlg, so the changed flag is
            // worked out again against DicSelect.
            HasSelectChanged();
        }

        #endregion

    }
}
