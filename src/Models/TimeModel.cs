namespace CyvoBex.Models
{
    /// <summary>
    /// A time of day as the Sw2 report input's time rows hold it; each part may be empty.
    /// </summary>
    public class TimeModel : ModelBase
    {
        private int? _hour;
        public int? hour { get { return _hour; } set { _hour = value; RaisePropertyChanged("hour"); } }

        private int? _minute;
        public int? minute { get { return _minute; } set { _minute = value; RaisePropertyChanged("minute"); } }

        private int? _second;
        public int? second { get { return _second; } set { _second = value; RaisePropertyChanged("second"); } }
    }
}
