/*
 * A list control whose label clicks resolve to a Machine in FavoritesOptions by matching the
 * label's Tag against SerialNumber. On a match it closes the modal, then either navigates to a
 * page chosen by GlobalData.CurrentFuction or, when NagivateMode is false, hands the machine to
 * selectedMachineEvent. Load-more requests from the inner list are passed up through
 * LoadMoreEvent.
 */
using System;
using System.Collections.ObjectModel;
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesOptionSelection : UCBase
    {
        /// <summary>
        /// Raised each time lsData raises its own LoadMoreEvent; with no subscriber the request is
        /// silently dropped.
        /// </summary>
        public event Action LoadMoreEvent;
        public delegate void SelectMachineFavorites(object s, Machine m);
        public SelectMachineFavorites selectedMachineEvent;


        public FavoritesOptionSelection()
        {
            // Set before InitializeComponent so bindings in the XAML resolve against this
            // control's own properties.
            BindingContext = this;
            InitializeComponent();
            lsData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        private void LvData_LoadMoreEvent()
        {
            LoadMoreEvent?.Invoke();
        }
        private ObservableCollection<object> _FavoritesOptions = null;
        public ObservableCollection<object> FavoritesOptions
        {
            get
            {
                // Lazily created, so the getter never returns null, even after null is assigned
                // through the setter.
                if (_FavoritesOptions == null)
                { _FavoritesOptions = new ObservableCollection<object>(); }
                return _FavoritesOptions;
            }
            set
            {
                _FavoritesOptions = value;
                OnPropertyChanged(nameof(FavoritesOptions));
                // Only the setter pushes the collection to lsData; items added through the getter
                // reach the list only via ObservableCollection change notifications.
                lsData.DataItemsSource = _FavoritesOptions;
            }
        }

        public RListViewX ListViewController
        {
            get => lsData;
        }


        /// <summary>
        /// When true, a click navigates to a detail page; when false, selectedMachineEvent receives
        /// the machine instead.
        /// </summary>
        public bool NagivateMode = true;

        void Handle_Clicked(object sender, EventArgs e)
        {
            // The Tag must hold a boxed double or the cast throws; when no item matches, m is null
            // and the click does nothing.
            Machine m = SearchBySerialNumber((double)((RLabel)sender).Tag);

            //We need fill to sw2MachineModel when machine is sw2
            Sw2MachineModel sw2Machine = null;
            if (GlobalData.SystemFlg == GlobalData.SystemFlgs.SW2 && m != null)
            {
                sw2Machine = new Sw2MachineModel()
                {
                    machineId = long.Parse(((RLabel)sender).Tag.ToString()),
                    scmMachineNumber = m.ManufacturerSerialNumber
                };
            }

            if (m != null)
            {
                MainPage.Shared.CloseModal(MainPage.AnimationType.None, null);
                if (NagivateMode)
                {
                    // The background task only queues the work back onto the main thread, so
                    // navigation runs after this handler has returned.
                    System.Threading.Tasks.Task.Factory.StartNew(() =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            switch (GlobalData.CurrentFuction)
                            {
                                case GlobalData.Functions.Search: MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, m); break;
                                case GlobalData.Functions.Periodic: MainPage.Shared.Show("PeriodicServiceDetail", MainPage.AnimationType.FaceInFaceOut, true, m); break;
                                case GlobalData.Functions.DTC: MainPage.Shared.Show("DTCSearchPage", MainPage.AnimationType.FaceInFaceOut, true, m); break;
                                case GlobalData.Functions.Report: MainPage.Shared.Show("ReportDetailPage", MainPage.AnimationType.FaceInFaceOut, true, m); break;
                                case GlobalData.Functions.SurveyInput: MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, m); break;
                                // sw2Machine is null here unless GlobalData.SystemFlg is SW2.
                                case GlobalData.Functions.ReportInput: MainPage.Shared.Show("Sw2MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, sw2Machine); break;

                                // These functions, and any unlisted value, only close the modal
                                // and never navigate.
                                case GlobalData.Functions.SurveySummary:
                                case GlobalData.Functions.Construction:
                                    break;
                                default: break;
                            }
                        });
                    });
                }
                else
                {
                    if (selectedMachineEvent != null)
                        selectedMachineEvent(this, m);
                }

            }
        }
        private Machine SearchBySerialNumber(double serialNumber)
        {
            Machine m = null;
            // Each element is cast to Machine, so any other item type throws; the first match wins
            // when serial numbers repeat.
            foreach (Machine item in FavoritesOptions)
            {
                if (serialNumber.Equals(item.SerialNumber))
                {
                    m = item;
                    break;
                }
            }
            return m;
        }

    }
}
