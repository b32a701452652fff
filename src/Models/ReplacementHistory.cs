/*
 * Records one past replacement of a periodic service part as a number, a time value and a date,
 * each nullable so it can be absent. PeriodicService keeps these in its ReplacementHistoryList.
 * Each setter stores the value and calls RaisePropertyChanged with the property name, with no
 * validation or derived values.
 */
using System;

namespace CyvoBex.Models
{
    public class ReplacementHistory : ModelBase
    {
        #region private variable
        private int? _ReplacementNo;
        private double? _ReplacementHour;
        private DateTime? _ReplacementDate;
        #endregion

        #region properties
        public int? ReplacementNo
        {
            get { return _ReplacementNo; }
            set
            {
                _ReplacementNo = value;
                this.RaisePropertyChanged("ReplacementNo");
            }
        }
        public double? ReplacementHour
        {
            get { return _ReplacementHour; }
            set
            {
                _ReplacementHour = value;
                this.RaisePropertyChanged("ReplacementHour");
            }
        }
        public DateTime? ReplacementDate
        {
            get { return _ReplacementDate; }
            set
            {
                _ReplacementDate = value;
                this.RaisePropertyChanged("ReplacementDate");
            }
        }
        #endregion
    }
}
