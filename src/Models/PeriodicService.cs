/*
 * Describes one periodic service item. It holds the part number and name, the replacement
 * interval, the time and days left until the next replacement, the scheduled time and date, the
 * current time and the list of past replacements. Each stored value goes through a setter that
 * writes the field and calls RaisePropertyChanged with the property name. CurrentDay is derived
 * rather than stored: it steps back from the scheduled date by the remaining days. The scheduled
 * date and the day count should therefore be set before CurrentDay is read.
 */
using System;
using System.Collections.Generic;

namespace CyvoBex.Models
{
    public class PeriodicService : ModelBase
    {
        #region private variable
        private int? _ReplacementPartNo;
        private string _ReplacementPartName;
        private int? _ReplacementInterval;
        /// <summary>
        /// The remaining time and remaining days are separate int? values. Only the day count feeds
        /// CurrentDay.
        /// </summary>
        private int? _TimeUtilNextReplacementTime;
        private int? _TimeUtilNextReplacementDay;
        private double? _ReplacementScheduleTime;
        private DateTime? _ReplacementScheduleDay;
        /// <summary>
        /// Non-nullable, so it reads 0 until set, while the scheduled time is nullable.
        /// </summary>
        private double _CurrentTime;
        private List<ReplacementHistory> _ReplacementHistoryList;
        private int? _PeriodicServiceNotice;
        #endregion

        #region properties
        public int? ReplacementPartNo
        {
            get { return _ReplacementPartNo; }
            set
            {
                _ReplacementPartNo = value;
                this.RaisePropertyChanged("ReplacementPartNo");
            }
        }
        public string ReplacementPartName
        {
            get { return _ReplacementPartName; }
            set
            {
                _ReplacementPartName = value;
                this.RaisePropertyChanged("ReplacementPartName");
            }
        }
        public int? ReplacementInterval
        {
            get { return _ReplacementInterval; }
            set
            {
                _ReplacementInterval = value;
                this.RaisePropertyChanged("ReplacementInterval");
            }
        }
        public int? TimeUtilNextReplacementTime
        {
            get { return _TimeUtilNextReplacementTime; }
            set
            {
                _TimeUtilNextReplacementTime = value;
                this.RaisePropertyChanged("TimeUtilNextReplacementTime");
            }
        }
        public int? TimeUtilNextReplacementDay
        {
            get { return _TimeUtilNextReplacementDay; }
            set
            {
                _TimeUtilNextReplacementDay = value;
                this.RaisePropertyChanged("TimeUtilNextReplacementDay");
            }
        }
        public double? ReplacementScheduleTime
        {
            get { return _ReplacementScheduleTime; }
            set
            {
                _ReplacementScheduleTime = value;
                this.RaisePropertyChanged("ReplacementScheduleTime");
            }
        }
        public DateTime? ReplacementScheduleDay
        {
            get { return _ReplacementScheduleDay; }
            set
            {
                _ReplacementScheduleDay = value;
                this.RaisePropertyChanged("ReplacementScheduleDay");
            }
        }
        public double CurrentTime
        {
            get { return _CurrentTime; }
            set
            {
                _CurrentTime = value;
                this.RaisePropertyChanged("CurrentTime");
            }
        }
        /// <summary>
        /// Computes ReplacementScheduleDay minus TimeUtilNextReplacementDay. A schedule on the 20th
        /// with 5 days remaining gives the 15th. A null day count counts as 0 and returns the
        /// schedule day itself. With no schedule day it falls back to DateTime.Now, which is read
        /// again on every get.
        /// </summary>
        public DateTime CurrentDay
        {
            get
            {
                if (ReplacementScheduleDay.HasValue)
                {
                    DateTime replacementScheduleDay = (DateTime)ReplacementScheduleDay;
                    int svcScheduleDay = TimeUtilNextReplacementDay.HasValue ? (int)TimeUtilNextReplacementDay : 0;
                    // The day count is negated and then added, so a negative count moves the
                    // result after the schedule day.
                    return replacementScheduleDay.AddDays(svcScheduleDay * -1);
                }
                else
                {
                    return DateTime.Now;
                }
            }
        }
        public int? PeriodicServiceNotice
        {
            get { return _PeriodicServiceNotice; }
            set
            {
                _PeriodicServiceNotice = value;
                this.RaisePropertyChanged("PeriodicServiceNotice");
            }
        }
        /// <summary>
        /// Never returns null. The first get after construction, or after null is assigned, creates
        /// and stores an empty list, and that creation raises no notification. The getter hands out
        /// the stored list itself, so adding or removing items bypasses the setter and notifies
        /// nothing.
        /// </summary>
        public List<ReplacementHistory> ReplacementHistoryList
        {
            get
            {
                if (_ReplacementHistoryList == null)
                {
                    _ReplacementHistoryList = new List<ReplacementHistory>();
                }
                return _ReplacementHistoryList;
            }
            set
            {
                _ReplacementHistoryList = value;
                this.RaisePropertyChanged("ReplacementHistoryList");
            }
        }
        #endregion
    }
}
