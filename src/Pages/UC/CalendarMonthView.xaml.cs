/*
 * A reusable modal month picker that shows one year at a time, with buttons to step that year back
 * or forward. Picking a month button, or the current-month button, sets SelectedDate to the first
 * day of that month (or today), closes the modal and reports the date. The date goes to the
 * callback when one is set, otherwise to OptionSelectedEvent. Show lazily builds one shared
 * instance and reuses it, and ShowModal resets the shown year and callback on each opening.
 */
using System;
using CyvoBex.Pages.UC;
using CyvoBex.Commons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    public partial class CalendarMonthView : UCBase
    {
        /// <summary>
        /// Receives this view and the chosen date: day 1 of the picked month, or today.
        /// </summary>
        public delegate void CalendarCallback(Object context, DateTime pickedDate);
        private CalendarCallback _Callback;

        /// <summary>
        /// Shared instance created on first Show and reused by later calls.
        /// </summary>
        public static CalendarMonthView msg;
        private DateTime _SelectedDate;
        public DateTime _CurrentDate;
        private string _ScreenHeight = "380";

        public event OnOptionSelected OptionSelectedEvent;

        public CalendarMonthView()
        {
            // The setter raises no change notice, so the height has to be set before
            // InitializeComponent and the bindings read it.
            if (UIUtils.DetectScreenSizeType() <= ScreenSizeType.Small) ScreenHeight = "300";
            InitializeComponent();
            BindingContext = this;
            CurrentDate = DateTime.Today;
        }

        private void btnPrevCalendar(object sender, EventArgs e) {
            // The arrows move by whole years because only the year is shown and the months are
            // picked within it.
            CurrentDate = CurrentDate.AddYears(-1);
        }
        private void btnNextCalendar(object sender, EventArgs e)
        {
            CurrentDate = CurrentDate.AddYears(1);
        }

        private void btnThisMonthClicked(object sender, EventArgs e) {
            this.SelectedDate = DateTime.Today;
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);

            // The callback takes precedence, and the event is raised only when no callback is set.
            if (Callback != null) this.Callback(this, this.SelectedDate);
            else
            {
                if (OptionSelectedEvent != null) OptionSelectedEvent(this, this.SelectedDate);
            }

        }
        private void btnSelectMonthClicked(object sender, EventArgs e)
        {
            Zenvilix.Libs.Controllers.RButton button = sender as Zenvilix.Libs.Controllers.RButton;
            // The button text is parsed as the month number, so "3" gives day 1 of March in the
            // shown year.
            this.SelectedDate = new DateTime(CurrentDate.Year, Convert.ToInt16(button.Text), 1);
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, null);

            if (Callback != null) this.Callback(this, this.SelectedDate);
            else
            {
                if(OptionSelectedEvent != null) OptionSelectedEvent(this, this.SelectedDate);
            }
        }

        private void Handle_Tapped(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Interaction is re-enabled right after ShowModal posts the display to the main thread, so
        /// the modal may appear afterwards.
        /// </summary>
        public static void Show(DateTime? initDateSelected = null, CalendarCallback Callback = null)
        {
            MainPage.Shared.SetEnableInteraction(false);
            if (msg == null) msg = new CalendarMonthView();
            msg.ShowModal(initDateSelected, Callback);
            MainPage.Shared.SetEnableInteraction(true);
        }
        public void ShowModal(DateTime? initDateSelected = null, CalendarCallback Callback = null)
        {
            if (initDateSelected.HasValue)
            {
                CurrentDate = initDateSelected.Value;
            }
            else
            {
                CurrentDate = DateTime.Today;
            }
            // Replaces any earlier callback; passing null makes selections fall back to the event.
            this.Callback = Callback;
            Device.BeginInvokeOnMainThread(() =>
            {
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, true, null, null);
            });
        }

        public CalendarCallback Callback
        {
            get{ return _Callback;}
            set { _Callback = value; }
        }

        public DateTime SelectedDate {
            get { 
                return _SelectedDate;
            }
            set{
                _SelectedDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }

        public string ScreenWidth
        {
            get
            {
                return "300";
            }
        }

        public string ScreenHeight
        {
            get
            {
                return _ScreenHeight;
            }
            set
            {
                _ScreenHeight = value;
            }
        }

        public DateTime CurrentDate
        {
            get { return _CurrentDate; }
            set 
            {
                _CurrentDate = value;
				// The display text is derived from CurrentDate, so it is notified as well.
				OnPropertyChanged("CurrentDateDisplay");
				OnPropertyChanged("CurrentDate");
            }
        }

        public string CurrentDateDisplay
        {
            // Only the year is shown.
            get { return Utility.FormatDateTime(CurrentDate, "yyyy"); }
        }
    }
}
