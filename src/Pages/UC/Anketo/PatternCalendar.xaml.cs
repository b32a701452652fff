/*
 * Shows a survey question as a date picker and keeps its nullable selected date in step with the
 * question's free-text answer. The constructor binds the view to itself and parses any saved
 * answer back into a date. Setting the date writes the formatted string into the answer, and the
 * clear button empties both.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Anketo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatternCalendar : UCBase
    {
        /// <summary>
        /// The same format both parses the saved answer in the constructor and formats new dates in
        /// SelectedDate, so stored answers round-trip.
        /// </summary>
        private static string Dtc_Date_Format = CyvoBex.Resources.AppResources.DTC_Date_format;

        private QuestionModel _Question;
        public QuestionModel Question
        {
            get => _Question;
            set
            {
                _Question = value;
                OnPropertyChanged("Question");
            }
        }

        private DateTime? _SelectedDate;
        public DateTime? SelectedDate
        {
            get => _SelectedDate;
            set
            {
                _SelectedDate = value;
                OnPropertyChanged("SelectedDate");
                if (Question != null)
                    Question.AnswerFreeInput = SelectedDate.HasValue ? Utility.FormatDateTime(SelectedDate, Dtc_Date_Format) : string.Empty;
            }
        }

        private ScreenMode _ScreenMode;
        public ScreenMode ScreenMode
        {
            get => _ScreenMode;
            set
            {
                _ScreenMode = value;
                OnPropertyChanged("ScreenMode");
            }
        }


        public PatternCalendar(QuestionModel question, ScreenMode enableEdit)
        {
            ScreenMode = enableEdit;

            InitializeComponent();

            BindingContext = this;
            Question = question;
            // ParseExact throws if the saved answer does not match this format under the current
            // culture.
            if (!string.IsNullOrEmpty(question.AnswerFreeInput))
                SelectedDate = DateTime.ParseExact(question.AnswerFreeInput, Dtc_Date_Format, System.Globalization.CultureInfo.CurrentCulture);
        }


        private void btnClearClicked(object sender, System.EventArgs e)
        {
            SelectedDate = null;
            Question.AnswerFreeInput = string.Empty;
        }
    }
}
