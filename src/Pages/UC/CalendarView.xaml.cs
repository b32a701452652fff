/*
 * Shows a modal month picker as a grid of six weeks of seven days, rebuilt every time CurrentDate
 * is set: leading and trailing days come from the neighbouring months, today uses its own style,
 * and days outside the optional min/max range get a gray text color. The static Show method reuses
 * one shared instance and sets the range before ShowModal sets CurrentDate, so the rebuilt grid
 * already reflects the range. Tapping a day in range or the today button closes the modal and
 * reports the date to Callback, or to OptionSelectedEvent only when no callback is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    public partial class CalendarView : UCBase
    {
        /// <summary>
        /// Localized label for the type button, chosen by the typeCalendar setter: this one for
        /// WEEK and THISDAY for any other type.
        /// </summary>
        private string THISWEEK = CyvoBex.Resources.AppResources.Calendar_ThisWeek;
        private string THISDAY = CyvoBex.Resources.AppResources.Calendar_Today;
        #region Global
        /// <summary>
        /// Style templates for the cells: DateOutMonth and DateMonth are cloned per cell, while
        /// this one is added to the grid as a single shared instance, so range coloring is never
        /// applied to it.
        /// </summary>
        public DateData DateToday = null;
        public DateData DateOutMonth = null;
        public DateData DateMonth = null;
        CalendarCallback _Callback;
        DateTime _SelectedDate;

        ObservableCollection<WeekModel> _Data;
        public DateTime _CurrentDate;
        /// <summary>
        /// Single shared instance created on the first Show call and reused by every later call, so
        /// its range, callback and month are overwritten each time.
        /// </summary>
        public static CalendarView msg;



        CalendarType _typeCalendar = CalendarType.DATE;

        /// <summary>
        /// True when today lies inside the optional range, with both bounds inclusive and a missing
        /// bound treated as open; with no bounds at all it is true.
        /// </summary>
        public bool enableBtnToday { get { return (this.maxDateSelection != null && this.minDateSelection != null)
                                                        ? (this.minDateSelection <= DateTime.Today && DateTime.Today <= this.maxDateSelection)
                                                    : (this.maxDateSelection != null)
                                                        ? DateTime.Today <= this.maxDateSelection
                                                    : (this.minDateSelection != null)
                                                        ? DateTime.Today >= this.minDateSelection
                                                    : true; } }

        private DateTime? _maxDateSelection;

        private DateTime? _minDateSelection;

        public CalendarType typeCalendar
        {
            get { return _typeCalendar; }
            set
            {
                _typeCalendar = value;
                if(value == CalendarType.WEEK)
                {
                    btnTypeCalendarName = THISWEEK;
                }
                else
                {
                    btnTypeCalendarName = THISDAY;
                }
                
                OnPropertyChanged("typeCalendar");
            }
        }
        #endregion

        #region events
        public event OnOptionSelected OptionSelectedEvent;
        #endregion

        #region constructor
        string disableTextColor = "Gray";
        string enableTextColor = "#000000";
        /// <summary>
        /// The range is stored before CurrentDate is set at the end, so the first grid built
        /// already colors the days outside it.
        /// </summary>
        public CalendarView(DateTime? _maxDateSelection = null, DateTime? _minDateSelection = null)
        {
            this.maxDateSelection = _maxDateSelection;
            this.minDateSelection = _minDateSelection;
            // On small screens the row and total heights are shrunk before the view is created and
            // bound, so the bindings read the smaller values.
            if (UIUtils.DetectScreenSizeType() <= ScreenSizeType.Small)
            {
                RowHeight = 30.ToString();
                ScreenHeight = 300.ToString();
            }
            InitializeComponent();
            BindingContext = this;
            DateToday = new DateData()
            {
                BackgroundColor = ("#999999"),
                TextColorDate = ("#000000"),
                BorderWidth = ("1"),
                FontAttributes = FontAttributes.Bold,
                Date = DateTime.Today
            };
            DateOutMonth = new DateData()
            {
                BackgroundColor = "Transparent",
                TextColorDate = "Gray",
                BorderWidth ="0",
                FontAttributes = FontAttributes.None,
            };
            DateMonth = new DateData()
            {
                BackgroundColor = ("Transparent"),
                TextColorDate = ("#000000"),
                BorderWidth = ("0"),
                FontAttributes = FontAttributes.None,
            };
            // Setting CurrentDate builds the first grid through its setter, which needs the three
            // templates above to exist.
            CurrentDate = DateTime.Today;
        }
        #endregion

        #region methods
        /// <summary>
        /// Builds exactly 42 cells: start cells from the previous month, all days of this month,
        /// then 42 minus the month length minus start cells from the next month. They are cut into
        /// rows of seven, one WeekModel per row. For March 2024, the 1st is a Friday, so start is 5
        /// and the lead-in is Feb 25 to 29. The first row ends with Mar 1 and 2, four full rows
        /// cover Mar 3 to 30, and Mar 31 shares the last row with Apr 1 to 6.
        /// </summary>
        private void GetDataCalendar(DateTime CurrentDateCalendar)
        {
            Data = new ObservableCollection<WeekModel>();
            var prevDate = CurrentDateCalendar.AddMonths(-1);
            var nextDate = CurrentDateCalendar.AddMonths(1);
            var d1 = GetDates(prevDate.Year, prevDate.Month);
            var d2 = GetDates(CurrentDateCalendar.Year, CurrentDateCalendar.Month);
            var d3 = GetDates(nextDate.Year, nextDate.Month);
            var dayOfFirst = new DateTime(CurrentDateCalendar.Year, CurrentDateCalendar.Month, 1).DayOfWeek;
            // Sunday gives 0, so the week rows start on Sunday and a month beginning on Sunday has
            // no lead-in days.
            var start = (int)dayOfFirst;
            var tempList = new List<DateData>();
            var rowsCalendar = new List<List<DateData>>();
            var end1 = d1.Count;
            var end2 = d2.Count;
            var end3 = d3.Count;
            var end = 42 - end2 - start;
            for (int i = 0; i < start; i++)
            {
                var clone = DateOutMonth.clone();
                // Takes the last start days of the previous month, so the lead-in runs up to the
                // day before the 1st.
                clone.Date = d1[end1 - start + i];
                // A day gets the gray text when it is after the max or before the min; otherwise
                // the black text is set explicitly.
                if (this.maxDateSelection != null || this.minDateSelection != null)
                {
                    var temp = clone;
                    temp.TextColorDate = (this.maxDateSelection != null 
                                            && clone.Date > this.maxDateSelection
                                        || this.minDateSelection != null 
                                            && clone.Date < this.minDateSelection) ? disableTextColor : enableTextColor;
                }
                tempList.Add(clone);
            }
            var j = 0;
            // Fills the rest of the first row with 7 minus start days of this month; j keeps the
            // last index used, so the next loop resumes after it.
            for (int i = 0; i <= 6 - (int)dayOfFirst; i++)
            {
                // GetDates yields midnight values, so this matches only the calendar day of today,
                // which takes the shared today style instead of a clone.
                if (d2[i] == DateTime.Today)
                {
                    tempList.Add(DateToday);
                }
                else
                {
                    var clone = DateMonth.clone();
                    clone.Date = d2[i];
                    if (this.maxDateSelection != null || this.minDateSelection != null)
                    {
                        var temp = clone;
                        temp.TextColorDate = (this.maxDateSelection != null 
                                                && clone.Date > this.maxDateSelection 
                                            || this.minDateSelection != null 
                                                && clone.Date < this.minDateSelection) ? disableTextColor : enableTextColor;
                    }
                    tempList.Add(clone);
                }
                j = i;
            }
            rowsCalendar.Add(tempList);
            tempList = new List<DateData>();
            // Rows are committed only when seven cells are collected; a partial last row stays in
            // tempList and is completed by the next-month loop.
            for (int i = j + 1; i < end2; i++)
            {
                if (d2[i] == DateTime.Today)
                {
                    tempList.Add(DateToday);
                }
                else
                {
                    var clone = DateMonth.clone();
                    clone.Date = d2[i];
                    if (this.maxDateSelection != null || this.minDateSelection != null)
                    {
                        var temp = clone;
                        temp.TextColorDate = (this.maxDateSelection != null 
                                              && clone.Date > this.maxDateSelection 
                                            || this.minDateSelection != null 
                                              && clone.Date < this.minDateSelection) ? disableTextColor : enableTextColor;
                    }
                    tempList.Add(clone);
                }
                if (tempList.Count == 7)
                {
                    rowsCalendar.Add(tempList);
                    tempList = new List<DateData>();
                }
            }
            
            // Because the total is fixed at 42, the trailing days always finish the pending row
            // and leave no partial row behind.
            for (int i = 0; i < end; i++)
            {
                var clone = DateOutMonth.clone();
                clone.Date = d3[i];
                tempList.Add(clone);
                if (this.maxDateSelection != null || this.minDateSelection != null)
                {
                    var temp = clone;
                    temp.TextColorDate = (this.maxDateSelection != null 
                                            && clone.Date > this.maxDateSelection 
                                        || this.minDateSelection != null 
                                            && clone.Date < this.minDateSelection) ? disableTextColor : enableTextColor;
                }
                if (tempList.Count == 7)
                {
                    rowsCalendar.Add(tempList);
                    tempList = new List<DateData>();
                }
            }
            // Every row holds exactly seven cells here, so the fixed Col1 to Col7 indexing cannot
            // run past a row.
            foreach (var item in rowsCalendar)
            {
                var weekModel = new WeekModel()
                {
                    Col1 = item[0],
                    Col2 = item[1],
                    Col3 = item[2],
                    Col4 = item[3],
                    Col5 = item[4],
                    Col6 = item[5],
                    Col7 = item[6],
                };
                Data.Add(weekModel);
            }

        }
        #endregion
        #region Events
        /// <summary>
        /// AddMonths clamps the day, for example Jan 31 to Feb 29 in 2024; only the year and month
        /// matter for the grid, so the shown month steps by exactly one.
        /// </summary>
        private void btnPrevCalendar(object sender, EventArgs e)
        {
            CurrentDate = CurrentDate.AddMonths(-1);
            GetDataCalendar(CurrentDate);
        }

        private void btnNextCalendar(object sender, EventArgs e)
        {
            CurrentDate = CurrentDate.AddMonths(1);
            GetDataCalendar(CurrentDate);
        }
        /// <summary>
        /// Today is reported without the range check used for tapped days, then the modal is closed
        /// before the listener is notified.
        /// </summary>
        private void btnTodayClicked(object sender, EventArgs e)
        {
            SelectedDate = DateTime.Today;
            MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
            if (this.Callback != null)
            {
                this.Callback(this, SelectedDate);
            }
            else if (OptionSelectedEvent != null)
            {
                OptionSelectedEvent.Invoke(this, SelectedDate);
            }
        }
        private void btnSelectDateClicked(object sender, EventArgs e)
        {
            // The tapped button's Tag holds the cell's date and is converted back to a DateTime
            // here.
            var date = Convert.ToDateTime((sender as Zenvilix.Libs.Controllers.RButton).Tag);
            // Both bounds are inclusive; a date outside them is ignored silently and the modal
            // stays open.
            var validateDate = true;
            if (this.maxDateSelection != null)
            {
                validateDate = date <= this.maxDateSelection;
            }
            if (this.minDateSelection != null)
            {
                validateDate = validateDate && date >= this.minDateSelection;
            }
            if (validateDate)
            {
                SelectedDate = date;
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut);
                // Callback takes precedence, so OptionSelectedEvent is raised only when no
                // callback is set.
                if (this.Callback != null)
                {
                    this.Callback(this, SelectedDate);
                }
                else if (OptionSelectedEvent != null)
                {
                    OptionSelectedEvent.Invoke(this, SelectedDate);
                }
            }
        }
        private void Handle_Tapped(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns every day of the month at midnight, 28 to 31 entries, stopping as soon as adding
        /// a day rolls into the next month.
        /// </summary>
        public List<DateTime> GetDates(int year, int month)
        {
            var dates = new List<DateTime>();
            for (DateTime date = new DateTime(year, month, 1); date.Month == month; date = date.AddDays(1))
            {
                dates.Add(date);
            }
            return dates;
        }
        public static void Show(CalendarType typecalendar = CalendarType.DATE, DateTime? initDateSelected = null, CalendarCallback Callback = null, DateTime? maxDateSelection = null, DateTime? minDateSelection = null, Action finished = null)
        {
            // Interaction is disabled while the shared instance is configured and enabled again
            // once ShowModal has posted the modal to the main thread.
            MainPage.Shared.SetEnableInteraction(false);
            if (msg == null)
            {
                msg = new CalendarView();
            }
            // The range must be set before ShowModal, because the grid is rebuilt when ShowModal
            // sets CurrentDate.
            msg.maxDateSelection = maxDateSelection;
            msg.minDateSelection = minDateSelection;
            msg.ShowModal(typecalendar, initDateSelected, Callback, finished: finished);
            MainPage.Shared.SetEnableInteraction(true);
        }
        public void ShowModal(CalendarType typecalendar = CalendarType.DATE, DateTime? initDateSelected = null, CalendarCallback Callback = null, Action finished = null)
        {
            // Decide el tipo de calendario
            typeCalendar = typecalendar;
            // Refreshes the shared today cell so a reused instance shows the current day, before
            // CurrentDate rebuilds the grid.
            if (DateToday != null)
            {
                DateToday.Date = DateTime.Today;
            }

            // The month shown is the one containing the given date, or the current month when no
            // date is given.
            if(initDateSelected != null)
            {
                CurrentDate = (DateTime)initDateSelected;
            }
            else 
            {
                CurrentDate = DateTime.Today;
            }
            this.Callback = Callback;
            Device.BeginInvokeOnMainThread(() =>
            {
                // The caller's finished action runs from the modal's own completion callback.
                MainPage.Shared.ShowModal(this, Rectangle.Zero, MainPage.AnimationType.FaceInFaceOut, true, finished: () =>
                {
                    finished?.Invoke();
                });
            });
        }
        #endregion

        #region Propierties
        public CalendarCallback Callback
        {
            get { return _Callback; }
            set
            {
                _Callback = value;
            }
        }
        /// <summary>
        /// Raises a change notification so bindings see the picked date before the modal closes.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return _SelectedDate; }
            set
            {
                _SelectedDate = value;
                OnPropertyChanged("SelectedDate");
            }
        }
        /// <summary>
        /// Fixed width, returned as a string like the row and screen heights, which the constructor
        /// may replace on small screens.
        /// </summary>
        public String ScreenWidth
        {
            get
            {
                return 300.ToString();
            }
        }

        string _ScreenHeight = 380.ToString();
        public String ScreenHeight
        {
            get { return _ScreenHeight; }
            set
            {
                _ScreenHeight = value;
            }
        }

        string _RowHeight = 43.ToString();
        public String RowHeight
        {
            get { return _RowHeight; }
            set
            {
                _RowHeight = value;
            }
        }

        /// <summary>
        /// Created lazily, so bindings that read the grid before the first build get an empty
        /// collection instead of null.
        /// </summary>
        public ObservableCollection<WeekModel> Data
        {
            get
            {
                if (_Data == null)
                {
                    _Data = new ObservableCollection<WeekModel>();
                }
                return _Data;
            }
            set
            {
                _Data = value;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// Every assignment rebuilds the whole grid for the month of the new value, before bindings
        /// are notified.
        /// </summary>
        public DateTime CurrentDate
        {
            get { return _CurrentDate; }
            set
            {
                _CurrentDate = value;
                GetDataCalendar(CurrentDate);
                OnPropertyChanged("CurrentDate");
            }
        }

        /// <summary>
        /// Changing either bound notifies enableBtnToday, whose value depends on both bounds; the
        /// grid colors update only on the next rebuild.
        /// </summary>
        public DateTime? maxDateSelection { 
            get { return _maxDateSelection; }
            set
            {
                _maxDateSelection = value;
                OnPropertyChanged("enableBtnToday");
                OnPropertyChanged("maxDateSelecteable");
            } 
        }

        public DateTime? minDateSelection
        {
            get { return _minDateSelection; }
            set
            {
                _minDateSelection = value;
                OnPropertyChanged("enableBtnToday");
                OnPropertyChanged("minDateSelection");
            }
        }

        /// <summary>
        /// Empty until typeCalendar is first set, which ShowModal does on each display.
        /// </summary>
        string _btnTypeCalendarName = "";
        public String btnTypeCalendarName
        {
            get { return _btnTypeCalendarName; }
            set
            {
                _btnTypeCalendarName = value;
                OnPropertyChanged("btnTypeCalendarName");
            }
        }
        #endregion
    }

}
