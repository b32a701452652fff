/*
 * Holds one row of an operation report: a date or day span plus many per-period figures, each kept
 * in a private field. Each figure is exposed through a property whose setter writes the field and
 * then calls RaisePropertyChanged from ModelBase with that property's name. Three read-only
 * properties compute display values from stored ones. FromToDisplay builds the row label from
 * IsTotalRow, Date and Date2. FuelImagePath and DefImagePath build image file names from the daily
 * levels, and the setters of those levels also announce the image paths. No value is validated or
 * range-checked, so whatever the caller assigns is stored as given.
 */
using System;

namespace CyvoBex.Models
{
    public class Operation : ModelBase
    {
        #region private variable
        /// <summary>
        /// Always has a value. Its day of month is the only part FromToDisplay shows.
        /// </summary>
        private DateTime _Date;
        /// <summary>
        /// Null means the row covers a single day. When set, FromToDisplay shows a day range from
        /// Date to this value.
        /// </summary>
        private DateTime? _Date2;
        /// <summary>
        /// Operating times are held as strings and passed through unparsed, so their format is
        /// whatever the caller supplies.
        /// </summary>
        private string _EngineOperatingTime;
        private string _MachineOperatingTime;
        /// <summary>
        /// Non-nullable, so an unset idle percentage reads as 0 rather than as missing. The
        /// consumption and efficiency figures below are nullable instead.
        /// </summary>
        private double _IdlePercentage;
        private double? _FuelConsumption;
        private double? _FuelEffciency;
        private double? _DEFConsumpiton;
        /// <summary>
        /// Marks the summary row. When true, FromToDisplay ignores both dates.
        /// </summary>
        private bool _IsTotalRow;
        private string _NippoData;
        /// <summary>
        /// The daily levels are nullable ints that feed the image file names. Null yields an empty
        /// path instead of a file name.
        /// </summary>
        private int? _FuelLevelDaily;
        private int? _DefLevelDaily;
        /// <summary>
        /// The maxima and regeneration counts below are nullable, so "no value" stays distinct from
        /// 0 for anything bound to them.
        /// </summary>
        private double? _CoolantMax;
        private double? _OilTempartureMax;
        private int? _AutoRegenStart;
        private int? _AutoRegenCompleted;
        /// <summary>
        /// Like the operating times, this time is kept as an unparsed string.
        /// </summary>
        private string _ConstructionTime;
        /// <summary>
        /// Non-nullable like IdlePercentage, so it reads 0 until assigned.
        /// </summary>
        private double _ConstructionPercentage;
        private double? _RageeterOndoMax;
        private double? _TonsMaterialHandling;
        private double? _ConstructionDistance;
        private double? _BatteryVoltage;
        private string _BreakerTime;
        private double? _HotShutdown;
        private string _LifMagTime;
        private double? _LifMagSuction;
        private double? _ManualPlayCompleted;
        private double? _ManualPlayStart;
        private double? _AutoPlayCompleted;
        private double? _AutoPlayStart;
        private double? _RequestManualStartCount;
        private double? _OptionalManualStartCount;
        private double? _AlternatorVoltage;
        /// <summary>
        /// This class only stores and notifies the pattern fields. No getter here branches on them.
        /// </summary>
        private int? _patternType;
        private string _displayItemPattern;
        #endregion

        #region properties
        public DateTime Date
        {
            get { return _Date; }
            set
            {
                _Date = value;
                this.RaisePropertyChanged("Date");
            }
        }
        public DateTime? Date2
        {
            get { return _Date2; }
            set
            {
                _Date2 = value;
                this.RaisePropertyChanged("Date2");
            }
        }
        public string EngineOperatingTime
        {
            get { return _EngineOperatingTime; }
            set
            {
                _EngineOperatingTime = value;
                this.RaisePropertyChanged("EngineOperatingTime");
            }
        }
        public string MachineOperatingTime
        {
            get { return _MachineOperatingTime; }
            set
            {
                _MachineOperatingTime = value;
                this.RaisePropertyChanged("MachineOperatingTime");
            }
        }
        public double IdlePercentage
        {
            get { return _IdlePercentage; }
            set
            {
                _IdlePercentage = value;
                this.RaisePropertyChanged("IdlePercentage");
            }
        }
        public double? FuelConsumption
        {
            get { return _FuelConsumption; }
            set
            {
                _FuelConsumption = value;
                this.RaisePropertyChanged("FuelConsumption");
            }
        }
        public double? FuelEffciency
        {
            get { return _FuelEffciency; }
            set
            {
                _FuelEffciency = value;
                this.RaisePropertyChanged("FuelEffciency");
            }
        }
        public double? DEFConsumpiton
        {
            get { return _DEFConsumpiton; }
            set
            {
                _DEFConsumpiton = value;
                this.RaisePropertyChanged("DEFConsumpiton");
            }
        }
        public bool IsTotalRow
        {
            get { return _IsTotalRow; }
            set
            {
                _IsTotalRow = value;
                this.RaisePropertyChanged("IsTotalRow");
            }
        }
        /// <summary>
        /// Builds the row label in one of three ways. The total row gets Report_Total from
        /// AppResources. Otherwise the label is Date's day of month, or "Date.Day-Date2.Day" when
        /// Date2 is set; days 3 and 9 give "3-9". Only day numbers are used, so a span crossing a
        /// month end shows, for example, "28-2".
        /// </summary>
        public string FromToDisplay
        {
            get
            {
                if(IsTotalRow)
                {
                    return Resources.AppResources.Report_Total;
                }
                else
                {
                    // Date2 is tested before its Value is read, so the Value access in the else
                    // branch cannot hit a null.
                    if (Date2 == null)
                    {
                        return this.Date.Day.ToString();
                    }
                    else
                    {
                        return string.Format("{0}-{1}", this.Date.Day, this.Date2.Value.Day);
                    }
                }
            }
        }
        public string NippoData
        {
            get { return _NippoData; }
            set
            {
                _NippoData = value;
                this.RaisePropertyChanged("NippoData");
            }
        }
        public int? FuelLevelDaily
        {
            get { return _FuelLevelDaily; }
            set
            {
                _FuelLevelDaily = value;
                this.RaisePropertyChanged("FuelLevelDaily");
                // Also notifies FuelImagePath, because that getter is computed from this value and
                // has no setter of its own to announce a change.
                this.RaisePropertyChanged("FuelImagePath");
            }
        }
        /// <summary>
        /// Returns "" for a null level, otherwise "monitor_fuel_bar_&lt;level&gt;.png"; a level of
        /// 4 gives "monitor_fuel_bar_4.png". The int goes into the name unchecked, so negative or
        /// large values produce names just the same.
        /// </summary>
        public string FuelImagePath
        {
            get 
            {
                if (FuelLevelDaily == null)
                {
                    return "";
                }
                else
                {
                    return string.Format("{0}_{1}.png", "monitor_fuel_bar", FuelLevelDaily);
                }
            }
        }
        public int? DefLevelDaily
        {
            get { return _DefLevelDaily; }
            set
            {
                _DefLevelDaily = value;
                this.RaisePropertyChanged("DefLevelDaily");
                // Notifies DefImagePath for the same reason FuelLevelDaily notifies FuelImagePath.
                this.RaisePropertyChanged("DefImagePath");
            }
        }
        /// <summary>
        /// Uses the same scheme as FuelImagePath with the "DEF_level" prefix. A level of 2 gives
        /// "DEF_level_2.png", and null gives "".
        /// </summary>
        public string DefImagePath
        {
            get 
            {
                if (DefLevelDaily == null)
                {
                    return "";
                }
                else
                {
                    return string.Format("{0}_{1}.png", "DEF_level", DefLevelDaily);
                }
            }
        }
        public double? CoolantMax
        {
            get { return _CoolantMax; }
            set
            {
                _CoolantMax = value;
                this.RaisePropertyChanged("CoolantMax");
            }
        }
        public double? OilTempartureMax
        {
            get { return _OilTempartureMax; }
            set
            {
                _OilTempartureMax = value;
                this.RaisePropertyChanged("OilTempartureMax");
            }
        }
        public int? AutoRegenStart
        {
            get { return _AutoRegenStart; }
            set
            {
                _AutoRegenStart = value;
                this.RaisePropertyChanged("AutoRegenStart");
            }
        }
        public int? AutoRegenCompleted
        {
            get { return _AutoRegenCompleted; }
            set
            {
                _AutoRegenCompleted = value;
                this.RaisePropertyChanged("AutoRegenCompleted");
            }
        }
        /// <summary>
        /// Another time kept as a string with no parsing, the same as BreakerTime and LifMagTime
        /// below.
        /// </summary>
        public string ConstructionTime
        {
            get { return _ConstructionTime; }
            set
            {
                _ConstructionTime = value;
                this.RaisePropertyChanged("ConstructionTime");
            }
        }
        public double ConstructionPercentage
        {
            get { return _ConstructionPercentage; }
            set
            {
                _ConstructionPercentage = value;
                this.RaisePropertyChanged("ConstructionPercentage");
            }
        }
        public double? RageeterOndoMax
        {
            get { return _RageeterOndoMax; }
            set
            {
                _RageeterOndoMax = value;
                this.RaisePropertyChanged("RageeterOndoMax");
            }
        }
        public double? TonsMaterialHandling
        {
            get { return _TonsMaterialHandling; }
            set
            {
                _TonsMaterialHandling = value;
                this.RaisePropertyChanged("TonsMaterialHandling");
            }
        }
        public double? ConstructionDistance
        {
            get { return _ConstructionDistance; }
            set
            {
                _ConstructionDistance = value;
                this.RaisePropertyChanged("ConstructionDistance");
            }
        }
        /// <summary>
        /// Voltages are nullable doubles stored as given, with no unit conversion or rounding in
        /// this class.
        /// </summary>
        public double? BatteryVoltage
        {
            get { return _BatteryVoltage; }
            set
            {
                _BatteryVoltage = value;
                this.RaisePropertyChanged("BatteryVoltage");
            }
        }
        public string BreakerTime
        {
            get { return _BreakerTime; }
            set
            {
                _BreakerTime = value;
                this.RaisePropertyChanged("BreakerTime");
            }
        }
        public double? HotShutdown
        {
            get { return _HotShutdown; }
            set
            {
                _HotShutdown = value;
                this.RaisePropertyChanged("HotShutdown");
            }
        }
        public string LifMagTime
        {
            get { return _LifMagTime; }
            set
            {
                _LifMagTime = value;
                this.RaisePropertyChanged("LifMagTime");
            }
        }
        public double? LifMagSuction
        {
            get { return _LifMagSuction; }
            set
            {
                _LifMagSuction = value;
                this.RaisePropertyChanged("LifMagSuction");
            }
        }
        /// <summary>
        /// These start and completed values are typed double?, so the setters accept fractional
        /// numbers without rounding.
        /// </summary>
        public double? ManualPlayCompleted
        {
            get { return _ManualPlayCompleted; }
            set
            {
                _ManualPlayCompleted = value;
                this.RaisePropertyChanged("ManualPlayCompleted");
            }
        }
        public double? ManualPlayStart
        {
            get { return _ManualPlayStart; }
            set
            {
                _ManualPlayStart = value;
                this.RaisePropertyChanged("ManualPlayStart");
            }
        }
        public double? AutoPlayCompleted
        {
            get { return _AutoPlayCompleted; }
            set
            {
                _AutoPlayCompleted = value;
                this.RaisePropertyChanged("AutoPlayCompleted");
            }
        }
        public double? AutoPlayStart
        {
            get { return _AutoPlayStart; }
            set
            {
                _AutoPlayStart = value;
                this.RaisePropertyChanged("AutoPlayStart");
            }
        }
        public double? RequestManualStartCount
        {
            get { return _RequestManualStartCount; }
            set
            {
                _RequestManualStartCount = value;
                this.RaisePropertyChanged("RequestManualStartCount");
            }
        }
        public double? OptionalManualStartCount
        {
            get { return _OptionalManualStartCount; }
            set
            {
                _OptionalManualStartCount = value;
                this.RaisePropertyChanged("OptionalManualStartCount");
            }
        }
        public double? AlternatorVoltage
        {
            get { return _AlternatorVoltage; }
            set
            {
                _AlternatorVoltage = value;
                this.RaisePropertyChanged("AlternatorVoltage");
            }
        }
        /// <summary>
        /// Nullable, so a row can carry no pattern at all. The setter only stores and notifies.
        /// </summary>
        public int? PatternType
        {
            get { return _patternType; }
            set
            {
                _patternType = value;
                this.RaisePropertyChanged("PatternType");
            }
        }
        public string DisplayItemPattern
        {
            get { return _displayItemPattern; }
            set
            {
                _displayItemPattern= value;
                this.RaisePropertyChanged("DisplayItemPattern");
            }
        }
        #endregion
    }
}
