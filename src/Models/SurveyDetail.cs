/*
 * Describes one survey result entry. It holds the ids, name, position, input period and input
 * date, a temporary-save flag, an achievement figure, a graph type, a choice id and a year.
 * Setters store the value and call RaisePropertyChanged. InputTo and InputDate also notify their
 * display properties. Those display properties format the date through
 * Commons.Utility.FormatDateTime with the DTC_Date_format resource, or return an empty string when
 * the date is null.
 */
using System;

namespace CyvoBex.Models
{
    public class SurveyDetail : ModelBase
    {
        #region private variable
        /// <summary>
        /// The ids are double?, not integers, and are stored as given, with null for no id.
        /// </summary>
        private double? _SurveyResultId;
        private bool _isTempSave;
        private double? _SurveyId;
        private string _SurveyName;
        private string _Position;
        private DateTime? _InputTo;
        private DateTime? _InputFrom;
        private DateTime? _InputDate;
        private bool _detailDispFlg;
        private double? _AchievementFigures;
        private GlobalData.GraphType _CurrentGraphType;
        private double? _choiceId;
        private string _year;
        #endregion

        #region properties
        public double? SurveyResultId
        {
            get { return _SurveyResultId; }
            set
            {
                _SurveyResultId = value;
                this.RaisePropertyChanged("SurveyResultId");
            }
        }

        /// <summary>
        /// Drives the read-only Status. This setter raises only "isTempSave", not "Status".
        /// </summary>
        public bool isTempSave
        {
            get { return _isTempSave; }
            set
            {
                _isTempSave = value;
                this.RaisePropertyChanged("isTempSave");
            }
        }

        /// <summary>
        /// The history's input status column (its sort codes 6/7): the saveFlg, 0 temporary and 1 final.
        /// </summary>
        public int Status
        {
            get { return isTempSave ? 0 : 1; }
        }

        public double? SurveyId
        {
            get { return _SurveyId; }
            set
            {
                _SurveyId = value;
                this.RaisePropertyChanged("SurveyId");
            }
        }

        public string SurveyName
        {
            get { return _SurveyName; }
            set
            {
                _SurveyName = value;
                this.RaisePropertyChanged("SurveyName");
                this.RaisePropertyChanged("SurveyName");
            }
        }
        public string Position
        {
            get { return _Position; }
            set
            {
                _Position = value;
                this.RaisePropertyChanged("Position");
                this.RaisePropertyChanged("Position");
            }
        }
        public DateTime? InputTo
        {
            get { return _InputTo; }
            set
            {
                // Also notifies InputToDisplay, because that getter is computed from this value
                // and has no setter.
                _InputTo = value;
                this.RaisePropertyChanged("InputTo");
                this.RaisePropertyChanged("InputToDisplay");
            }
        }
        /// <summary>
        /// InputFrom has no display property of its own in this class.
        /// </summary>
        public DateTime? InputFrom
        {
            get { return _InputFrom; }
            set
            {
                _InputFrom = value;
                this.RaisePropertyChanged("InputFrom");
                this.RaisePropertyChanged("InputFrom");
            }
        }
        public DateTime? InputDate
        {
            get { return _InputDate; }
            set
            {
                _InputDate = value;
                this.RaisePropertyChanged("InputDate");
                // Also notifies InputDateDisplay so a bound formatted date follows this value.
                this.RaisePropertyChanged("InputDateDisplay");
            }
        }

        /// <summary>
        /// Returns an empty string for a null InputTo, so null is never passed to the formatter.
        /// Otherwise the date goes to Commons.Utility.FormatDateTime with the DTC_Date_format
        /// pattern from AppResources.
        /// </summary>
        public string InputToDisplay
        {
            get
            {
                if (InputTo == null)
                {
                    return "";
                }
                return Commons.Utility.FormatDateTime(InputTo, Resources.AppResources.DTC_Date_format);
            }
        }

        /// <summary>
        /// Uses the same null handling and format as InputToDisplay, applied to InputDate.
        /// </summary>
        public string InputDateDisplay
        {
            get
            {
                if (InputDate == null)
                {
                    return "";
                }
                return Commons.Utility.FormatDateTime(InputDate, Resources.AppResources.DTC_Date_format);
            }
        }
        public bool detailDispFlg
        {
            get { return _detailDispFlg; }
            set
            {
                _detailDispFlg = value;
                this.RaisePropertyChanged("detailDispFlg");
            }
        }
        public double? AchievementFigures
        {
            get { return _AchievementFigures; }
            set
            {
                _AchievementFigures = value;
                this.RaisePropertyChanged("AchievementFigures");
            }
        }
        /// <summary>
        /// Holds a GlobalData.GraphType value and reads as that enum's default until it is set.
        /// </summary>
        public GlobalData.GraphType CurrentGraphType
        {
            get { return _CurrentGraphType; }
            set
            {
                _CurrentGraphType = value;
                this.RaisePropertyChanged("CurrentGraphType");
            }
        }
        public double? choiceId
        {
            get { return _choiceId; }
            set
            {
                _choiceId = value;
                this.RaisePropertyChanged("choiceId");
            }
        }

        /// <summary>
        /// The year is a string, so it is stored as given with no numeric parsing or checking.
        /// </summary>
        public string year
        {
            get { return _year; }
            set
            {
                _year = value;
                this.RaisePropertyChanged("year");
            }
        }
        #endregion

    }
}
