/*
 * Holds the bindable view-model data for a calendar grid: a week row with seven day cells, each
 * cell carrying a date and its display styling. Every setter stores the new value, then raises a
 * property-changed notification by name through ModelBase so that bound views refresh. The
 * CalendarView part declares two callback delegate signatures and a mode enum.
 */
using System;
using CyvoBex.Commons;
using CyvoBex.Models;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC
{
    /// <summary>
    /// One grid row. Col1 to Col7 are separate cells, and nothing here enforces weekday order or
    /// consecutive dates.
    /// </summary>
    public class WeekModel : ModelBase
    {
        private DateData _Col1;
        private DateData _Col2;
        private DateData _Col3;
        private DateData _Col4;
        private DateData _Col5;
        private DateData _Col6;
        private DateData _Col7;

        public DateData Col1
        {
            get { return _Col1; }
            set
            {
                _Col1 = value;
                // The literal must match the property name exactly, or bindings never see the
                // update. Renaming a property means editing its string too.
                RaisePropertyChanged("Col1");
            }
        }

        public DateData Col2
        {
            get { return _Col2; }
            set
            {
                _Col2 = value;
                RaisePropertyChanged("Col2");
            }
        }

        public DateData Col3
        {
            get { return _Col3; }
            set
            {
                _Col3 = value;
                RaisePropertyChanged("Col3");
            }
        }

        public DateData Col4
        {
            get { return _Col4; }
            set
            {
                _Col4 = value;
                RaisePropertyChanged("Col4");
            }
        }

        public DateData Col5
        {
            get { return _Col5; }
            set
            {
                _Col5 = value;
                RaisePropertyChanged("Col5");
            }
        }

        public DateData Col6
        {
            get { return _Col6; }
            set
            {
                _Col6 = value;
                RaisePropertyChanged("Col6");
            }
        }

        public DateData Col7
        {
            get { return _Col7; }
            set
            {
                _Col7 = value;
                RaisePropertyChanged("Col7");
            }
        }
    }

    public class DateData : ModelBase
    {
        private DateTime _Date;
        private string _TextColorDate;
        private FontAttributes _FontAttributes;
        /// <summary>
        /// Width and colour are kept as plain strings, and this class does no parsing or validation
        /// of them.
        /// </summary>
        private string _BorderWidth;
        private string _BackgroundColor;

        public DateTime Date
        {
            get { return _Date; }
            set
            {
                _Date = value;
                // DateDisplay has no backing field and is derived from Date, so this setter must
                // announce it as well. Without this, bound labels would keep the old day after
                // Date changes.
                RaisePropertyChanged("DateDisplay");
                RaisePropertyChanged("Date");
            }
        }

        public string DateDisplay
        {
            // Recomputed from Date on every read, which is why it has no setter of its own.
            get { return Utility.FormatDateTime(Date, "%d"); }
        }

        public string TextColorDate
        {
            get { return _TextColorDate; }
            set
            {
                _TextColorDate = value;
                RaisePropertyChanged("TextColorDate");
            }
        }

        public FontAttributes FontAttributes
        {
            get { return _FontAttributes; }
            set
            {
                _FontAttributes = value;
                RaisePropertyChanged("FontAttributes");
            }
        }

        public string BorderWidth
        {
            get { return _BorderWidth; }
            set
            {
                _BorderWidth = value;
                RaisePropertyChanged("BorderWidth");
            }
        }

        public string BackgroundColor
        {
            get { return _BackgroundColor; }
            set
            {
                _BackgroundColor = value;
                RaisePropertyChanged("BackgroundColor");
            }
        }

        /// <summary>
        /// Shallow copy. The fields declared here are a DateTime, an enum and strings, so changing
        /// the clone's values leaves the original's unchanged.
        /// </summary>
        public DateData clone()
        {
            return (DateData)MemberwiseClone();
        }
    }

    public partial class CalendarView : UCBase
    {
        public delegate void CalendarCallback(CalendarView instance, DateTime result);

        public enum CalendarType
        {
            /// <summary>
            /// Named values start at 1, so default(CalendarType), which is 0, matches none of them.
            /// </summary>
            NONE = -1,
            WEEK = 1,
            DATE = 2
        }

        public delegate void OnOptionSelected(object sender, DateTime SelectedDate);

    }
}
