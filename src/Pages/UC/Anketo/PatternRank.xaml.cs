/*
 * A questionnaire control that shows the three ranked answers to one question and lets the user
 * change them. The constructor stores the screen mode and question, binds the XAML to the control
 * itself, and then calls initData. initData finds the display text for the first three saved
 * answers by matching their ChoiceId in ChoiceList. selectRank opens AnketoRankView with the full
 * choice list and the current answers. When that view returns exactly three choices, selectRank
 * replaces the saved answers and updates the three result texts; any other outcome hides the
 * result grid.
 */
using CyvoBex.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Anketo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatternRank : UCBase
    {
        /// <summary>
        /// 一つ目の回答結果
        /// </summary>
        private String _Result1;
        public String Result1
        {
            get
            {
                return this._Result1;
            }
            set
            {
                this._Result1 = value;
                // The name passed must match the property name exactly, or XAML bindings on
                // Result1 will not refresh.
                this.OnPropertyChanged("Result1");
            }
        }
        /// <summary>
        /// 二つ目の回答結果
        /// </summary>
        private String _Result2;
        public String Result2
        {
            get
            {
                return this._Result2;
            }
            set
            {
                this._Result2 = value;
                this.OnPropertyChanged("Result2");
            }
        }

        /// <summary>
        /// 三つ目の回答結果
        /// </summary>
        private String _Result3;
        public String Result3
        {
            get
            {
                return this._Result3;
            }
            set
            {
                this._Result3 = value;
                this.OnPropertyChanged("Result3");
            }
        }
        /// <summary>
        /// 設問情報
        /// </summary>
        private QuestionModel _Question = null;
        public QuestionModel Question
        {
            get
            {
                return this._Question;
            }
            set
            {
                this._Question = value;
                this.OnPropertyChanged("Question");
            }
        }
        /// <summary>
        /// Rankボタンのサイズ
        /// </summary>
        private GridLength _ResultHeight = new GridLength(0, GridUnitType.Auto);
        /// <summary>
        /// Starts as Auto; the hidden-result paths set it to a zero-height row.
        /// </summary>
        public GridLength ResultHeight
        {
            get
            {
                return _ResultHeight;
            }
            set
            {
                this._ResultHeight = value;
                this.OnPropertyChanged("ResultHeight");
            }
        }
        /// <summary>
        /// 画面モード
        /// </summary>
        ScreenMode _ScreenMode;
        public ScreenMode ScreenMode
        {
            get
            {
                return _ScreenMode;
            }
            set
            {
                _ScreenMode = value;
                OnPropertyChanged("ScreenMode");
            }
        }
        /// <param name="enableEdit">参照or編集</param>
        public PatternRank(QuestionModel questionModel, ScreenMode enableEdit)
        {
            ScreenMode = enableEdit;
            this.InitializeComponent();
            // XAML bindings resolve against this control, so they read Result1–3, ResultHeight and
            // ScreenMode directly.
            this.BindingContext = this;
            this.Question = questionModel;

            // initData reads Question.AnswerChoiceList, so it must run after Question is assigned;
            // a null question or list throws here.
            initData();
        }

        void initData()
        {
            // With fewer than three saved answers, the result area is hidden, and any answers
            // beyond the third are ignored.
            if (this.Question.AnswerChoiceList.Count >= 3)
            {
                //回答を表示
                this.grdContent.IsVisible = true;
                // Each answer's text comes from the ChoiceList entry with the same ChoiceId, or ""
                // if none matches. For example, if answer 0 has ChoiceId 5 and ChoiceList holds id
                // 5 with Choice "A", Result1 becomes "A".
                Result1 = this.Question.ChoiceList.Where(p => p.ChoiceId == this.Question.AnswerChoiceList[0].ChoiceId).FirstOrDefault() != null ?
                         this.Question.ChoiceList.Where(p => p.ChoiceId == this.Question.AnswerChoiceList[0].ChoiceId).FirstOrDefault().Choice : "";
                Result2 = this.Question.ChoiceList.Where(p => p.ChoiceId == this.Question.AnswerChoiceList[1].ChoiceId).FirstOrDefault() != null ?
                         this.Question.ChoiceList.Where(p => p.ChoiceId == this.Question.AnswerChoiceList[1].ChoiceId).FirstOrDefault().Choice : "";
                Result3 = this.Question.ChoiceList.Where(p => p.ChoiceId == this.Question.AnswerChoiceList[2].ChoiceId).FirstOrDefault() != null ?
                         this.Question.ChoiceList.Where(p => p.ChoiceId == this.Question.AnswerChoiceList[2].ChoiceId).FirstOrDefault().Choice : "";
            }
            else
            {
                // The integer 0 converts implicitly to an absolute zero GridLength, collapsing the
                // row instead of leaving it Auto-sized.
                this.ResultHeight = 0;
                this.grdContent.IsVisible = false;
            }
        }

        void selectRank(object sender, EventArgs e)
        {
            // The button stays disabled while the Show call runs and is enabled again once Show
            // returns.
            this.btnOpen.IsEnabled = false;
            AnketoRankView.Show(this.Question.ChoiceList, this.Question.AnswerChoiceList, delegate (AnketoRankView instance, List<ChoiceModel> result)
            {
                // Only a result of exactly three choices is stored; a null result or any other
                // count leaves the saved answers as they are but hides the grid.
                if (result != null && result.Count == 3)
                {
                    // A new list replaces the old answers rather than adding to them, and each
                    // returned choice is stored through Clone.
                    this.Question.AnswerChoiceList = new List<ChoiceModel>();
                    foreach (ChoiceModel c in result)
                    {
                        Question.AnswerChoiceList.Add(c.Clone());
                    }
                    // The texts come straight from the returned choices rather than from a
                    // ChoiceList lookup, as initData does.
                    Result1 = this.Question.AnswerChoiceList[0].Choice;
                    Result2 = this.Question.AnswerChoiceList[1].Choice;
                    Result3 = this.Question.AnswerChoiceList[2].Choice;
                    this.grdContent.IsVisible = true;
                }
                else
                {
                    this.ResultHeight = 0;
                    this.grdContent.IsVisible = false;
                }

            });
            this.btnOpen.IsEnabled = true;

        }
    }
}
