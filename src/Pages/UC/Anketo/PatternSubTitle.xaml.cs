/*
 * A collapsible section header for a questionnaire page. Built from a question model, it adds a
 * free-input control when free input is flagged without a choice id, then a header or child row
 * for each child question of pattern 0 or 3. Its toggle button shows or hides the sibling views
 * after it in the parent StackLayout, up to the next header of this type, and widens its bottom
 * margin while open. The control is its own binding context, so its properties raise change
 * notifications.
 */
using System;
using System.Threading.Tasks;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Newtonsoft.Json;

using Zenvilix.Libs.Controllers;

using CyvoBex.Models;
using System.Xml.Serialization;
using Xamarin.Essentials;
using CyvoBex.Pages.UC.Anketo;

using ZXing;
using ZXing.Common;
using ZXing.Mobile;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace CyvoBex.Pages.UC.Anketo
{
    public partial class PatternSubTitle : UCBase
    {
        public PatternSubTitle(QuestionModel question, ScreenMode enableEdit, bool isFirst = false)
        {
            InitializeComponent();
            this.ScreenMode = enableEdit;
            Question = new QuestionModel();
            // The binding context is set before Question gets its real value, so that assignment
            // raises a notification the bindings receive.
            BindingContext = this;
            Question = question;

            // The first header keeps the default top margin of 25; later ones get 30 to separate
            // sections.
            if (isFirst == false)
            {
                this.marginTop = 30;
            }

            GridMargin = new Thickness(0, marginTop, 0, 0);
            if (Question.FreeInputFlg)
            {
                // Free input is added here only when the question has no choice id set.
                if (!Question.FreeInputChoiceId.HasValue)
                {
                    this.childStack.Children.Add(new OtherFreeInput(Question, enableEdit));
                }
            }

            if (Question.ChildList.Count > 0)
            {
                foreach (QuestionModel childQuestion in Question.ChildList)
                {
                    // Child questions with any pattern other than 0 or 3 add nothing.
                    if (childQuestion.QuestionPattern == 0)
                    {
                        Pattern1SubParent parentLabel = new Pattern1SubParent(childQuestion);
                        this.childStack.Children.Add(parentLabel);
                    }
                    else if (childQuestion.QuestionPattern == 3)
                    {
                        Pattern1Child pattern1Child = new Pattern1Child(childQuestion);
                        this.childStack.Children.Add(pattern1Child);
                    }
                }
            }
        }
        #region [#region Property]
        private QuestionModel _Question;
        public QuestionModel Question
        {
            get { return this._Question; }
            set
            {
                this._Question = value;
                OnPropertyChanged("Question");
            }
        }

        private GridLength _WidthLandscape;
        public GridLength WidthLandscape
        {
            get { return this._WidthLandscape; }
            set
            {
                this._WidthLandscape = value;
                OnPropertyChanged("WidthLandscape");
            }
        }
        private Thickness _GridMargin;
        public Thickness GridMargin
        {
            get { return this._GridMargin; }
            set
            {
                this._GridMargin = value;
                OnPropertyChanged("GridMargin");
            }
        }

        private bool _isOpened;
        public bool isOpened
        {
            get { return this._isOpened; }
            set
            {
                this._isOpened = value;
                this.OnPropertyChanged("isOpened");

                // The button shows a dash while open and a plus while closed.
                btnDisplay.Text = value ? "ー" : "＋";
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width > 0)
            {
                // A zero width is ignored; otherwise the column gets 10 extra, e.g. width 300
                // gives 310.
                WidthLandscape = width + 10;
            }
        }

        private ScreenMode _ScreenMode;
        public ScreenMode ScreenMode
        {
            get { return this._ScreenMode; }
            set
            {
                this._ScreenMode = value;
                OnPropertyChanged("ScreenMode");
            }
        }

        /// <summary>
        /// Default top margin, replaced in the constructor for headers that are not first.
        /// </summary>
        int marginTop = 25;
        #endregion [#region Property]

        private async void btnDisplay_Clicked(object sender, EventArgs e)
        {
            // The button stays disabled until the toggle ends, so a second tap cannot flip the
            // state during the delay.
            btnDisplay.IsEnabled = false;
            isOpened = !isOpened;

            MainPage.Shared.ShowLoadingIndcator();

            // The short delay lets the loading indicator appear before visibility changes.
            await Task.Delay(300);
            if (this.Parent as StackLayout is StackLayout parent)
            {
                if (parent.Children.Count > 0)
                {
                    int myIndex = parent.Children.IndexOf(this);
                    int allCount = parent.Children.Count - 1;

                    // For example, at index 2 of six children, allCount is 5 and the loop visits
                    // indexes 3 to 5. It stops early at the next header, so only this section is
                    // toggled.
                    if (myIndex < allCount)
                    {
                        for (int i = myIndex + 1; i <= allCount; i++)
                        {
                            if (parent.Children[i] is PatternSubTitle)
                            {
                                break;
                            }
                            parent.Children[i].IsVisible = isOpened;
                        }
                    }
                }
            }
            // An open section gets a bottom margin of 20; a closed one gets none.
            GridMargin = isOpened ? new Thickness(0, marginTop, 0, 20) : new Thickness(0, marginTop, 0, 0);
            MainPage.Shared.CloseLoadingIndcator();
            btnDisplay.IsEnabled = true;
        }
    }
}
