/*
 * Shows one question's choices as toggle buttons where at most one choice is selected, with the
 * answer stored in the question's AnswerChoiceList. Initial builds a one-row grid of every choice
 * and, for six or more choices, a second grid that puts the same buttons into rows of five. The
 * constructor lays both grids over the same cell of grdMain, and OnSizeAllocated shows one and
 * hides the other based on width and choice count. ChoiceClicked updates the answer list and
 * recolours the matching buttons in both grids, using selectedId as the current selection.
 */
using CyvoBex.Commons;
using CyvoBex.Models;
using Zenvilix.Libs.Controllers;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Anketo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pattern1Child : UCBase
    {
        public QuestionModel Question
        {
            get => _Question;
            set 
            { 
                _Question = value;
                OnPropertyChanged(nameof(Question));
            }
        }

        /// <summary>
        /// A selected button has a Blue background and White text, and an unselected one has the
        /// reverse.
        /// </summary>
        Color Blue = Color.FromHex("#5aa0d6");
        Color White = Color.FromHex("#ffffff");
        private QuestionModel _Question;
        /// <summary>
        /// Holds the id of the selected choice, or -1 when nothing is selected.
        /// </summary>
        private int selectedId = -1;

        /// <summary>
        /// Read once in the constructor, and used later both to build the grids and to pick the
        /// layout.
        /// </summary>
        private int totalChoice;
        private Grid Grid1Row;
        private Grid Grid2Row;

        public Pattern1Child(QuestionModel question)
        {
            Question = question;

            totalChoice = Question.ChoiceList.Count();

            // Initial runs before InitializeComponent, so both grids exist by the time grdMain is
            // available to receive them.
            Initial();

            InitializeComponent();

            // Both grids take the same span, columns 0 to 3 and rows 1 to 3, so only the
            // visibility toggling in OnSizeAllocated keeps them from drawing on top of each other.
            grdMain.Children.Add(Grid1Row, 0, 3, 1, 3);
            if (Grid2Row != null)
            {
                grdMain.Children.Add(Grid2Row, 0, 3, 1, 3);
            }

            BindingContext = this;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            if (Grid1Row == null)
            {
                return;
            }

            // The single row is used when there are fewer than six choices or the width is at
            // least 500. For example, seven choices at width 400 switch to the two-row grid, and
            // the same choices at width 600 use the single row.
            if (totalChoice < 6 || width >= 500)
            {
                if (Grid1Row.IsVisible == false)
                {
                    Grid1Row.IsVisible = true;
                }
                if (Grid2Row != null && Grid2Row.IsVisible)
                {
                    Grid2Row.IsVisible = false;
                }
            }
            else
            {
                if (Grid1Row.IsVisible)
                {
                    Grid1Row.IsVisible = false;
                }
                if (Grid2Row != null && Grid2Row.IsVisible == false)
                {
                    Grid2Row.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// データ表示の初期化
        /// </summary>
        private void Initial()
        {
            if (Question == null) return;

            // Only the first stored answer is read, which matches the single-selection rule kept
            // by ChoiceClicked.
            ChoiceModel answer = Question.AnswerChoiceList.FirstOrDefault();
            if (answer != null)
            {
                selectedId = answer.ChoiceId;
            }

            // The single-row layout gets one star-width column per choice, so every button has an
            // equal share of the width.
            Grid1Row = new Grid {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                },
                
                VerticalOptions = LayoutOptions.Center
            };

            for (int i = 1; i <= totalChoice; i++)
            {
                Grid1Row.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }

            int choiceId = -1;              // 選択肢ＩＤ
            string choice = string.Empty;   // 選択肢名
            
            for (int i = 0; i < totalChoice; i++)
            {
                choiceId = Question.ChoiceList[i].ChoiceId;
                choice = Question.ChoiceList[i].Choice;

                // A choice is marked selected only when an answer exists and its id matches this
                // choice.
                bool flg = (selectedId != -1 && selectedId == choiceId);

                var btn = new RButton
                {
                    Text = choice,
                    Tag = choiceId.ToString(),
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.Center,
                    Style = Application.Current.Resources["WhiteButtonStyle"] as Style,
                    
                };

                btn.Clicked += ChoiceClicked;
                btn.TextColor = (flg) ? White : Blue;
                btn.BackgroundColor = (flg) ? Blue : White;

                Grid1Row.Children.Add(btn, i, 0);
            }

            // With fewer than six choices, Grid2Row stays null, and the code that reads it checks
            // for null first.
            if (totalChoice < 6) return;

            // The two-row layout holds a second, separate set of buttons for the same choices, so
            // each choice has a twin button that shares its Tag.
            Grid2Row = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                },
                VerticalOptions = LayoutOptions.Center
               
            };

            for (int i = 0; i < totalChoice; i++)
            {
                choiceId = Question.ChoiceList[i].ChoiceId;
                choice = Question.ChoiceList[i].Choice;

                bool flg = (selectedId != -1 && selectedId == choiceId);

                var btn = new RButton
                {
                    Text = choice,
                    Tag = choiceId.ToString(),
                    WidthRequest = 35,
                    HeightRequest = 35,
                    VerticalOptions = LayoutOptions.Center,
                    Style = Application.Current.Resources["WhiteButtonStyle"] as Style,
                };

                btn.Clicked += ChoiceClicked;
                btn.TextColor = (flg) ? White : Blue;
                btn.BackgroundColor = (flg) ? Blue : White;

                // Indexes 0 to 4 go into the first row and later ones wrap into the second. With
                // seven choices, indexes 5 and 6 land in columns 0 and 1 of row 1.
                if (i < 5)
                {
                    Grid2Row.Children.Add(btn, i, 0);
                }
                else{
                    Grid2Row.Children.Add(btn, i - 5, 1);
                }
            }
        }
        /// <summary>
        /// 選択肢クリックイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ChoiceClicked(object sender, EventArgs e)
        {
            ChoiceModel record = new ChoiceModel();
            RButton choice = sender as RButton;
            // The Tag holds the choice id as text, so the id is read back from it here.
            record.ChoiceId = Convert.ToInt32(choice.Tag);      // 選択肢ID

            // An empty answer list means nothing is selected yet, so the tapped choice becomes the
            // answer.
            if (Question.AnswerChoiceList.Count == 0)
            {
                // リストにない場合 リストに選択肢を格納する。
                Question.AnswerChoiceList.Add(record);
            }
            else
            {
                // Tapping the choice that is already selected clears it. The method returns right
                // after the removal, so the loop never moves on to the next item after the list
                // has changed.
                foreach (var item in Question.AnswerChoiceList)
                {
                    if (item.ChoiceId == record.ChoiceId)
                    {
                        Question.AnswerChoiceList.Remove(item);
                        // The tapped button and its twin in the other layout are both reset here.
                        choice.TextColor = Blue;
                        choice.BackgroundColor = White;
                        foreach (var grdTwin in new[] { Grid1Row, Grid2Row })
                        {
                            if (grdTwin == null) continue;
                            foreach (var child in grdTwin.Children)
                            {
                                if (child is RButton twin && Equals(twin.Tag, choice.Tag))
                                {
                                    twin.TextColor = Blue;
                                    twin.BackgroundColor = White;
                                }
                            }
                        }
                        selectedId = -1;
                        return;
                    }
                }

                // When a different choice is tapped, the list is replaced with a new one holding
                // only that choice, which keeps at most one answer.
                Question.AnswerChoiceList = new List<ChoiceModel> { record };
            }

            // Recolouring needs grdMain, so the answer list is updated first and the colours are
            // changed afterward.
            if(grdMain == null || grdMain.Children == null)
            {
                return;
            }

            // All buttons in both layouts are recoloured, because the previous selection may be
            // in either grid and the tapped choice has a twin in the other grid.
            foreach (var item1 in grdMain.Children)
            {
                if (item1 is Grid grd)
                {

                    if(grd != null && grd.Children != null)
                    {
                        foreach (var item2 in grd.Children)
                        {
                            if (item2 is RButton rbutton)
                            {
                                bool sel = Equals(rbutton.Tag, choice.Tag);
                                rbutton.TextColor = sel ? White : Blue;
                                rbutton.BackgroundColor = sel ? Blue : White;
                            }
                        }
                    }
                }
            }
            
            // The tapped button was already coloured as selected by the loop, because its Tag
            // matches itself.
            choice.TextColor = White;
            choice.BackgroundColor = Blue;

            // Keeps selectedId in step with the answer list for later taps.
            selectedId = record.ChoiceId;
        }
    }
}
