/*
 * Shows the periodic service charts for one machine passed in by navigation. OnLoadData takes the
 * Machine from InputParameter and LoadDataFromServer requests its data by serial number. When the
 * request succeeds, the returned replacements become PeriodicData, whose setter calls DisplayGraph
 * to build one ChartViewControl per item. The Time and Date buttons change CurrentType, and
 * UpdateType then pushes the new type name to the charts already shown without rebuilding them.
 * The map and detail buttons navigate to other pages and pass the current Machine along.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CyvoBex.Models;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.PeriodicService;
using CyvoBex.Resources;
using Xamarin.Forms.Xaml.Diagnostics;
using CyvoBex.Services;
using CyvoBex.Commons;

namespace CyvoBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PeriodicServiceDetail : PageBase
    {
        string TIME = AppResources.Report_Time;
        string DATE = AppResources.Report_Date;
        PeriodicServiceDetail.GraphTypes _CurrentType;

        public string CurrentTypeString => CurrentType.ToString();

        /// <summary>
        /// The setter recolours both buttons and disables the selected one, so it cannot be clicked
        /// again. It raises both notifications on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        GraphTypes CurrentType
        {
            get { return _CurrentType; }
            set
            {
                _CurrentType = value;
                switch (_CurrentType)
                {
                    case GraphTypes.Time:
                        btnTime.BackgroundColor = Color.Red;
                        btnDate.BackgroundColor = Color.FromHex("#5A5A5A");
                        btnTime.IsEnabled = false;
                        btnDate.IsEnabled = true;
                        break;
                    case GraphTypes.Date:
                        btnTime.BackgroundColor = Color.FromHex("#5A5A5A");
                        btnDate.BackgroundColor = Color.Red;
                        btnTime.IsEnabled = true;
                        btnDate.IsEnabled = false;
                        break;
                }

                this.OnPropertyChanged("CurrentType");
                this.OnPropertyChanged("CurrentTypeString");
            }
        }

        CyvoBex.Models.Machine _Machine;
        /// <summary>
        /// HourMeterDisplay and latestUtcDisplay are computed from Machine, so the setter notifies
        /// them too so their bindings refresh.
        /// </summary>
        public CyvoBex.Models.Machine Machine
        {
            get { return _Machine; }
            set
            {
                _Machine = value;

                this.OnPropertyChanged("Machine");
                this.OnPropertyChanged("HourMeterDisplay");
                this.OnPropertyChanged("latestUtcDisplay");

            }
        }

        /// <summary>
        /// For HourMeter 1234.5 under a culture that groups with commas, the result is
        /// "1,234.5hrs.", with no space before the unit. A null Machine or a negative meter gives
        /// "0.0hrs.".
        /// </summary>
        public string HourMeterDisplay => (Machine != null && Machine.HourMeter >= 0 ? Machine.HourMeter.ToString("##,###,###0.0#########") : "0.0") + "hrs.";

        /// <summary>
        /// With no machine or no date, only the label prefix is shown.
        /// </summary>
        public string latestUtcDisplay => AppResources.DTC_LastComm + (Machine != null && Machine.LastestUtcCommonDate != null ? Machine.LastestUtcCommonDate.Value.ToString(AppResources.DTC_Date_format) : String.Empty);

        ObservableCollection<object> _PeriodicData;
        public ObservableCollection<object> PeriodicData
        {
            get { return _PeriodicData; }
            set
            {
                
                _PeriodicData = value;

                this.OnPropertyChanged("PeriodicData");

                // Every assignment rebuilds the whole chart list.
                DisplayGraph();
            }
        }
        PeriodicDetailServices svr;
        public PeriodicServiceDetail()
        {
            // The binding context is set to the page itself, so the XAML bindings resolve to this
            // class's properties.
            this.BindingContext = this;

            InitializeComponent();

            // This must come after InitializeComponent, because the setter touches btnTime and
            // btnDate, which exist only once the XAML is loaded.
            CurrentType = GraphTypes.Time;

            topBar.ScreenTitle = AppResources.PeriodicServiceSearch_ScreenTitle;
        }


        public override void OnLoadData()
        {
            base.OnLoadData();

            // Machine has to be set before loading, because the request is built from its serial
            // number.
            this.Machine = this.InputParameter as Machine;
           

            LoadDataFromServer();

        }

        private void LoadDataFromServer()
        {

            svr = new PeriodicDetailServices();
            Dictionary<string, string> Parmas = svr.BuildParameter(Machine.SerialNumber);

            // Only an OK result changes anything; other error codes leave the current charts and
            // machine as they are.
            svr.SearchPeriodicServiceDetailService((sender, errorCode, Data) =>
            {

                if (errorCode == ErrorCode.OK)
                {
                    // When there are no replacements, only the no-data label is shown, and the
                    // previous PeriodicData is left in place.
                    if (svr.replacements == null)
                    {
                        lblDailyNoData.IsVisible = true;
                    }
                    else
                    {
                        lblDailyNoData.IsVisible = false;

                        PeriodicData = new ObservableCollection<object>(svr.replacements);
                    }

                    // The machine is replaced with the one the service returned. If Data is not a
                    // Machine, Machine becomes null.
                    Machine = Data as CyvoBex.Models.Machine;
                }
            }

            , Parmas);

        }


        /// <summary>
        /// Builds a fresh vertical stack with one chart per item, each drawn in the current graph
        /// type. Items that are not PeriodicService get a null ItemSource.
        /// </summary>
        void DisplayGraph()
        {
            if (PeriodicData == null)
            {
                return;
            }

            var length = PeriodicData.Count;

            var stackLayout = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                Spacing = 0
            };

            for (int i = 0; i < length; i++)
            {
                var chartViewControl = new CyvoBex.Pages.UC.PeriodicService.ChartViewControl()
                {
                    ItemSource = PeriodicData[i] as CyvoBex.Models.PeriodicService,
                    GraphType = this.CurrentTypeString,
                };

                stackLayout.Children.Add(chartViewControl);
            }
            // The stack is attached only while this page type is the current page, so a response
            // that arrives after the user has left does not replace the content.
            if (MainPage.Shared.CurrentPage.GetType().Name == "PeriodicServiceDetail")
            {
                rscroll.Content = stackLayout;
            }


        }

        /// <summary>
        /// Changes the graph type on the existing charts instead of rebuilding them. Children that
        /// are not charts are skipped, and nothing happens if the content is not a StackLayout.
        /// </summary>
        void UpdateType()
        {
            var layout = rscroll.Content as StackLayout;
            if (layout != null && layout.Children != null)
            {
                var length = layout.Children.Count;
                for (int i = 0; i < length; i++)
                {
                    var child = layout.Children[i] as ChartViewControl;
                    if (child != null)
                    {
                        child.GraphType = CurrentTypeString;
                    }
                }
            }
        }
        public override void OnOrientationChanged(RContentPage.DeviceOrientation orientation)
        {
            base.OnOrientationChanged(orientation);
        }

        public override void OnDisposeData()
        {
            base.OnDisposeData();
        }
        void btnMapClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnMapClicked");

            // A location counts as present when either IDO or Keido is non-zero, so a machine at
            // exactly 0,0 is treated as having no location.
            if (Machine != null && (Machine.IDO != 0 || Machine.Keido != 0))
            {
                MainPage.Shared.Show("MapPage", MainPage.AnimationType.FaceInFaceOut, false, Machine);
            }
            else
            {
                MessageBox.Show("", AppResources.UC_MapView_Machine_No_Location, MessageBox.ButtonType.OK, null, null, null, null, null, MessageBox.MessageTypes.QuestionDialog);
            }
        }

        void btnDetailClicked(object sender, EventArgs e)
        {
            Log.WriteAction(Log.ActionName.Method, "btnDetailClicked");

            if (Machine != null)
            {
                MainPage.Shared.Show("MachineDetail", MainPage.AnimationType.FaceInFaceOut, true, Machine);
            }
        }

        void periodicTypeClicked(object sender, EventArgs e)
        {
            RButton btn = sender as RButton;

            var type = btn.Tag as string;

            Log.WriteAction(Log.ActionName.Method, "Report Button " + btn.Text + " Clicked");

            // Tags other than "Time" and "Date" match no case but still reach UpdateType, which
            // reapplies the unchanged type.
            if (!string.IsNullOrEmpty(type))
            {
                switch ((btn.Tag as string))
                {
                    case "Time":
                        CurrentType = GraphTypes.Time;
                        break;
                    case "Date":
                        CurrentType = GraphTypes.Date;
                        break;
                }

                UpdateType();
            }
        }

        /// <summary>
        /// The names of these values are what CurrentTypeString hands to the charts, and they match
        /// the button tags "Time" and "Date".
        /// </summary>
        public enum GraphTypes
        {
            Time,
            Date
        };

    }
}
