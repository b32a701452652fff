/*
 * Carries one group of aggregated figures: a title, an aggregate time, an aggregate unit value and
 * a circle size. Every number is a non-nullable double that reads 0 until set. Each setter stores
 * the value and calls RaisePropertyChanged with the property's name. Nothing is computed here;
 * CircleSize is not derived from the other values and must be assigned by the caller.
 */
namespace CyvoBex.Models
{
    public class Statistics : ModelBase
    {
        #region private variable
        private string _GroupTitle;
        private double _AggregateTime;
        private double _AggregateUnit;
        /// <summary>
        /// A plain stored double with no link to AggregateTime or AggregateUnit.
        /// </summary>
        private double _CircleSize;
        #endregion

        #region properties
        public string GroupTitle
        {
            get { return _GroupTitle; }
            set
            {
                _GroupTitle = value;
                this.RaisePropertyChanged("GroupTitle");
            }
        }

        public double AggregateTime
        {
            get { return _AggregateTime; }
            set
            {
                _AggregateTime = value;
                this.RaisePropertyChanged("AggregateTime");
            }
        }
        public double AggregateUnit
        {
            get { return _AggregateUnit; }
            set
            {
                _AggregateUnit = value;
                this.RaisePropertyChanged("AggregateUnit");
            }
        }
        public double CircleSize
        {
            get { return _CircleSize; }
            set
            {
                _CircleSize = value;
                this.RaisePropertyChanged("CircleSize");
            }
        }
        #endregion
    }
}
