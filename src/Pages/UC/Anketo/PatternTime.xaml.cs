/*
 * Shows a time question as two dropdowns, one for hours and one for minutes, and stores the chosen
 * time as "hour:minute" text in the question's free-input answer. The constructor reads any saved
 * answer back into the two selections, builds the option lists, and wires each dropdown's
 * selection event to the matching property. Setting either selection property rebuilds the answer
 * through changeTime. The IsHourChecked and IsMinuteChecked flags track which dropdown is open,
 * and UpdateComboboxPosition uses them to reposition open dropdowns.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.ObjectModel;

namespace CyvoBex.Pages.UC.Anketo

{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatternTime : UCBase
    {
        /// <summary>
        /// Question whose AnswerFreeInput holds the time; it must be set before either selection
        /// property changes, since changeTime writes into it.
        /// </summary>
        QuestionModel _Question = null;

        #region [-- Time --]

        String _SelectedHour;

        String _SelectedMinute;

        ModelComboboxSearchBox _ComboboxHour;

        ModelComboboxSearchBox _ComboboxMinute;

        ObservableCollection<Object> _ComboboxHourData;

        ObservableCollection<Object> _ComboboxMinuteData;

        bool _IsHourChecked = false;
        public QuestionModel Question
        {
            set
            {
                _Question = value;
                OnPropertyChanged("Question");
            }
            get { return _Question; }
        }
        public string SelectedHour
        {
            set
            {
                _SelectedHour = value;
                OnPropertyChanged("SelectedHour");
                // Writes the answer only when both parts are set, so picking just an hour leaves
                // the stored answer unchanged.
                changeTime();
            }
            get
            {
                return _SelectedHour;
            }
        }

        public string SelectedMinute
        {
            set
            {
                _SelectedMinute = value;
                OnPropertyChanged("SelectedMinute");
                changeTime();
            }
            get
            {
                return _SelectedMinute;
            }
        }

        public ModelComboboxSearchBox ComboboxHour
        {
            set
            {
                _ComboboxHour = value;
            }
            get
            {
                return _ComboboxHour;
            }
        }

        public ModelComboboxSearchBox ComboboxMinute
        {
            set
            {
                _ComboboxMinute = value;
            }
            get
            {
                return _ComboboxMinute;
            }
        }

        public ObservableCollection<Object> ComboboxHourData
        {
            set
            {
                _ComboboxHourData = value;
                OnPropertyChanged("ComboboxHourData");
            }
            get
            {
                return _ComboboxHourData;
            }
        }

        public ObservableCollection<Object> ComboboxMinuteData
        {
            set
            {
                _ComboboxMinuteData = value;

                OnPropertyChanged("ComboboxMinuteData");
            }
            get
            {
                return _ComboboxMinuteData;
            }
        }

        /// <summary>
        /// Scroll offsets handed to the dropdowns so they are placed relative to the scrolled page.
        /// </summary>
        public ScrollPosition scrollPos { get; set; }

        /// <summary>
        /// Opens the hour list and marks it open; the delegate passed to Show flips the flag back.
        /// </summary>
        void OpenHourCombobox(object sender, EventArgs e)
        {

            IsHourChecked = !IsHourChecked;
            ComboboxHour.Show(HourCbox, UIUtils.DeviceHeight(), scrollPos.posX, scrollPos.posY, delegate { IsHourChecked = !IsHourChecked; }, null);

        }

        #region [-- Properties --]
        /// <summary>
        /// Moves only dropdowns that are marked open and have options. A null height falls back to
        /// the device height.
        /// </summary>
        public void UpdateComboboxPosition(double? ScreenHeight)
        {
            if (IsHourChecked && ComboboxHourData != null && ComboboxHourData.Count > 0)
            {
                ComboboxHour.UpdatePosition(HourCbox, ScreenHeight == null ? UIUtils.DeviceHeight() : (double)ScreenHeight, scrollPos.posX, scrollPos.posY);
            }

            if (IsMinuteChecked && ComboboxMinuteData != null && ComboboxMinuteData.Count > 0)
            {
                ComboboxMinute.UpdatePosition(MinuteCbox, ScreenHeight == null ? UIUtils.DeviceHeight() : (double)ScreenHeight, scrollPos.posX, scrollPos.posY);
            }
        }

        /// <summary>
        /// Same toggle-and-show pattern as the hour dropdown, for the minute list.
        /// </summary>
        void OpenMinuteCombobox(object sender, EventArgs e)
        {

            IsMinuteChecked = !IsMinuteChecked;
            ComboboxMinute.Show(MinuteCbox, UIUtils.DeviceHeight(), scrollPos.posX, scrollPos.posY, delegate { IsMinuteChecked = !IsMinuteChecked; }, null);
        }

        bool _IsMinuteChecked = false;

        public bool IsHourChecked
        {
            set
            {
                _IsHourChecked = value;
                OnPropertyChanged("IsHourChecked");
            }
            get
            {
                return _IsHourChecked;
            }
        }

        public bool IsMinuteChecked
        {
            set
            {
                _IsMinuteChecked = value;
                OnPropertyChanged("IsMinuteChecked");
            }
            get
            {
                return _IsMinuteChecked;
            }
        }

        #endregion

        /// <summary>
        /// Combines the two selections into the answer, for example hour "8" and minute "30" give
        /// "8:30". Minutes are not zero-padded, so hour "8" and minute "0" give "8:0".
        /// </summary>
        void changeTime()
        {
            String time = !String.IsNullOrEmpty(SelectedHour) && !String.IsNullOrEmpty(SelectedMinute) ? String.Format("{0}:{1}", SelectedHour, SelectedMinute) : string.Empty;
            // An empty result never overwrites the stored answer; clearing is done separately in
            // btnClearClicked.
            if (!String.IsNullOrEmpty(time))
            {
                Question.AnswerFreeInput = time;
            }       
        }
        #endregion

        #region [-- Screen Mode --]

        ScreenMode _ScreenMode;

        public ScreenMode ScreenMode
        {
            set
            {
                _ScreenMode = value;
                OnPropertyChanged("ScreenMode");
            }
            get
            {
                return _ScreenMode;
            }
        }
        #endregion

        public PatternTime(QuestionModel question, ScrollPosition scrollPosition, ScreenMode enableEdit)
        {
            // ScreenMode is assigned before InitializeComponent and before the binding context is
            // set.
            this.ScreenMode = enableEdit;

            InitializeComponent();
            // The control binds to its own properties, so the dropdowns and flags in the markup
            // read from this instance.
            BindingContext = this;

            scrollPos = scrollPosition;
            Question = question;
            ComboboxHourData = new ObservableCollection<object>();
            ComboboxMinuteData = new ObservableCollection<object>();
            
            // A saved answer is split on ':', so it must contain a colon. Assigning hour first
            // runs changeTime with no minute, which writes nothing. Assigning minute then rewrites
            // the same "hour:minute" text.
            if (!string.IsNullOrEmpty(Question.AnswerFreeInput))
            {
                SelectedHour = Question.AnswerFreeInput.Split(':')[0];
                SelectedMinute = Question.AnswerFreeInput.Split(':')[1];
            }

            // Hour options are "0" to "23" without padding. An option is marked selected only on
            // an exact string match, so a saved "9:30" marks option "9".
            for (int i = 0; i < 24; i++)
            {
                ComboboxModel comboboxModel = new ComboboxModel
                {
                    InfoId = i.ToString(),
                    InfoName = i.ToString(),
                    IsSelected = i.ToString().Equals(SelectedHour)
                };
                ComboboxHourData.Add(comboboxModel);
            }
            // Pattern 6 offers minutes in ten-minute steps, giving "0", "10", "20", "30", "40" and
            // "50". Pattern 7 offers only "0" and "30". Any other pattern leaves the minute list
            // empty.
            if (Question.QuestionPattern == 6)
            {
                for (int i = 0; i < 60; i+=10)
                {
                    ComboboxModel comboboxModel = new ComboboxModel
                    {
                        InfoId = i.ToString(),
                        InfoName = i.ToString(),
                        IsSelected = i.ToString().Equals(SelectedMinute)
                    };
                    ComboboxMinuteData.Add(comboboxModel);
                }
            }
            else if (Question.QuestionPattern == 7)
            {
                ComboboxMinuteData.Add(new ComboboxModel { InfoId = "0", InfoName = "0", IsSelected = "0".Equals(SelectedMinute) });
                ComboboxMinuteData.Add(new ComboboxModel { InfoId = "30", InfoName = "30", IsSelected = "30".Equals(SelectedMinute) });
            }

            ComboboxHour = new ModelComboboxSearchBox()
            {
                EnableMultipleSelect = false,
                ModelOptions = ComboboxHourData

            };
            // Single selection, so the first selected item is taken as the hour. The modal's close
            // callback clears the open flag.
            ComboboxHour.modelSelectedEvent += (object sender, List<object> itemSelected) =>
            {

                SelectedHour = ((ComboboxModel)itemSelected.FirstOrDefault()).InfoName;
                // Picking an hour also replaces the question's choice list with an empty one;
                // picking a minute does not.
                Question.AnswerChoiceList = new List<ChoiceModel>();
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, delegate
                {
                    IsHourChecked = false;
                });
            };

            ComboboxMinute = new ModelComboboxSearchBox()
            {
                EnableMultipleSelect = false,
                ModelOptions = ComboboxMinuteData

            };
            // Takes the first selected item as the minute. Like the hour handler, it clears the
            // open flag after the modal closes.
            ComboboxMinute.modelSelectedEvent += (object sender, List<object> itemSelected) =>
            {

                SelectedMinute = ((ComboboxModel)itemSelected.FirstOrDefault()).InfoName;
                MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, delegate
                {
                    IsMinuteChecked = false;
                });
                
            };
        }

        /// <summary>
        /// Resets both selections and every option's selected mark.
        /// </summary>
        private void btnClearClicked(object sender, EventArgs e)
        {
            SelectedHour = string.Empty;
            SelectedMinute = string.Empty;
            foreach (var item in ComboboxHourData)
            {
                ((ComboboxModel)item).IsSelected = false;
            }
            foreach (var item in ComboboxMinuteData)
            {
                ((ComboboxModel)item).IsSelected = false;
            }
            // Needed because changeTime ignores empty selections, so the two empty assignments
            // above do not clear the stored answer.
            Question.AnswerFreeInput = string.Empty;
        }

    }
}
