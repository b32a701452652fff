/*
 * A survey question control that shows a question's choices in a searchable dropdown and keeps the
 * question's recorded answers in step with what the user picks. The constructor turns the
 * question's choices into ComboboxModel entries, marks the entries that match earlier answers, and
 * hooks the dropdown's selection event. Each selection rewrites Question.AnswerChoiceList and
 * SelectedList, resets the answers of child questions tied to choices that are no longer picked,
 * and then rebuilds the child area through AddChildQuestion. IsChecked flips when the dropdown
 * opens and is set back to false when the modal closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Commons;
using Zenvilix.Libs.Controllers;
using Zenvilix.Libs.Converters;
using CyvoBex.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using EntryPatternList = CyvoBex.Models.Question.SurveyPattern;

namespace CyvoBex.Pages.UC.Anketo
{
	public partial class PatternComboBox : UCBase
	{
		//親質問
		private QuestionModel _Question;
		/// <summary>
		/// Chooses single or multiple selection; it is copied into each entry's haveCheckBox and
		/// into the dropdown's EnableMultipleSelect.
		/// </summary>
		public bool isMultiBox=false;

        public QuestionModel Question
		{
			get { return _Question; }
			set
			{
				_Question = value;
				OnPropertyChanged("Question");
			}
		}

		private Boolean _IsChecked;
        public Boolean IsChecked
        {
            set
            {
                _IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
            get
            {
                return _IsChecked;
            }
        }

        private ComboboxModel _SelectedChoice;
		public ComboboxModel SelectedChoice
		{
			get
			{
				return _SelectedChoice;
			}
			set
			{
				_SelectedChoice = value;
				OnPropertyChanged("SelectedChoice");
			}
		}

        private List<ComboboxModel> _SelectedList;
        public List<ComboboxModel> SelectedList
        {
            get
            {
                return _SelectedList;
            }
            set
            {
                _SelectedList = value;
                OnPropertyChanged("SelectedList");
                // DisplaySelectedName is computed from SelectedList, so it is refreshed only when
                // a new list is assigned here; adding items to the existing list raises no change.
                OnPropertyChanged("DisplaySelectedName");
            }
        }

        /// <summary>
        /// Joins the InfoName of each selected entry with ", ", so entries "Red" and "Blue" give
        /// "Red, Blue"; a null or empty list gives an empty string.
        /// </summary>
        public string DisplaySelectedName
        {
            get
            {
                List<string> lstName = new List<string>();
                if(SelectedList != null && SelectedList.Count > 0)
                {
                    foreach(var item in SelectedList)
                    {
                        lstName.Add(item.InfoName);
                    }
                }
                if(lstName.Count>0)
                    return string.Join(", ", lstName);
                else
                    return string.Empty;

            }
        }

        public StackLayout GetChildContent()
        {
            return ChildArea;
        }

        private System.Collections.ObjectModel.ObservableCollection<object> _ComboboxData;
        public System.Collections.ObjectModel.ObservableCollection<object> ComboboxData
        {
            set
            {
                _ComboboxData = value;
                OnPropertyChanged("ComboboxData");
            }
            get
            {
                return _ComboboxData;
            }
        }

		ModelComboboxSearchBox _Combobox;
        public ModelComboboxSearchBox Combobox
        {
            get { return _Combobox; }
            set { _Combobox = value; }
        }

        private ScreenMode _ScreenMode;
        public ScreenMode ScreenMode
        {
            get { return _ScreenMode; }
            set
            {
                _ScreenMode = value;
                OnPropertyChanged("ScreenMode");
            }
        }

        /// <summary>
        /// The enableEdit mode is stored as ScreenMode and passed on to the free-input view and to
        /// child question views.
        /// </summary>
        public PatternComboBox(QuestionModel question, ScrollPosition scrollPosition,ScreenMode enableEdit, bool isMultiBox = false)
        {
            this.ScreenMode = enableEdit;
            InitializeComponent();
            BindingContext = this;
            scrollPos = scrollPosition;
            Question = question;
            ComboboxData = new System.Collections.ObjectModel.ObservableCollection<object>();
            SelectedList = new List<ComboboxModel>();
            this.isMultiBox = isMultiBox;

            // Each choice becomes an entry whose InfoId is the choice id as text; later code turns
            // it back into an int with Convert.ToInt32.
            if (Question.ChoiceList.Count > 0)
            {
                foreach (var c in Question.ChoiceList)
                {
                    var item = new ComboboxModel() { InfoId = c.ChoiceId.ToString(), InfoName = c.Choice,haveCheckBox=isMultiBox };
                    ComboboxData.Add(item);
                }
            }

            // For each earlier answer, the name comes from ChoiceList, or an empty string if that
            // id is not there. The matching dropdown entry is also marked selected, but
            // SelectedList holds new objects, so the two lists line up only by InfoId.
            if(Question.AnswerChoiceList.Count > 0)
            {
                List<ComboboxModel> lstCBModel = new List<ComboboxModel>();
                foreach(ChoiceModel c in Question.AnswerChoiceList)
                {
                    ChoiceModel choiceModel = Question.ChoiceList.Where(p=>p.ChoiceId == c.ChoiceId).FirstOrDefault();
                    var item = new ComboboxModel() { InfoId = c.ChoiceId.ToString(), InfoName = choiceModel != null?choiceModel.Choice:"",haveCheckBox=isMultiBox };
                    lstCBModel.Add(item);
                    ComboboxModel Selected = ComboboxData.Cast<ComboboxModel>().FirstOrDefault(o => o.InfoId.Equals(c.ChoiceId.ToString()));
                    if(Selected != null)
                    {
                        Selected.IsSelected = true;
                    }
                }
                if (lstCBModel.Count > 0)
                {

                    SelectedList = lstCBModel;

                }
            }

            // The dropdown uses ComboboxData itself as its options, so the IsSelected flags set on
            // those entries are what it shows.
            Combobox = new ModelComboboxSearchBox()
            {
                EnableMultipleSelect = isMultiBox,
                ModelOptions = ComboboxData,
            };
            Combobox.modelSelectedEvent += (object sender, List<object> itemSelected) =>
            {
                // In single mode, picking the entry already chosen only closes the modal; picking
                // a different one first resets this question and its children, then records the
                // new answer.
                if (!isMultiBox)
                {
                    if (SelectedList != null && SelectedList.Count > 0 && ((ComboboxModel)itemSelected.FirstOrDefault()).InfoId.Equals(SelectedList.FirstOrDefault().InfoId))
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            IsChecked = false;
                        });

                        return;
                    }
                    else
                    {

                        if (SelectedList != null && SelectedList.Count > 0 && !((ComboboxModel)itemSelected.FirstOrDefault()).InfoId.Equals(SelectedList.FirstOrDefault().InfoId))
                        {
                            ResetQuestionDataAnswer(Question);
                        }

                        SelectedList = new List<ComboboxModel>() { (ComboboxModel)itemSelected.FirstOrDefault() };

                        // The choice id goes back to an int, so InfoId must hold a number or
                        // Convert throws.
                        Question.AnswerChoiceList = new List<ChoiceModel>() { new ChoiceModel() { ChoiceId = Convert.ToInt32(SelectedList[0].InfoId), Choice = SelectedList[0].InfoName } };

                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            IsChecked = false;
                        });
                    }


                }
                else
                {

                    // Only one entry is dropped per event: the first entry of the previous
                    // SelectedList is removed and unselected. With MultiChoiceMax 2, A and B
                    // chosen, and C added, three items arrive, A is dropped, and B and C remain.
                    if (itemSelected.Count > Question.MultiChoiceMax && SelectedList != null && SelectedList.Count > 0)
                    {
                        var removeItem = ComboboxData.FirstOrDefault(p => ((ComboboxModel)p).InfoId == SelectedList[0].InfoId);
                        itemSelected = itemSelected.Where(p => p != removeItem).ToList();
                        ((ComboboxModel)ComboboxData.FirstOrDefault(p => ((ComboboxModel)p).InfoId == SelectedList[0].InfoId)).IsSelected = false;
                    }
                    // The old answers are kept so that choices dropped by this selection can still
                    // be found after the answer list is rebuilt.
                    List<ChoiceModel> OldChoices = Question.AnswerChoiceList;
                    Question.AnswerChoiceList = new List<ChoiceModel>();
                    SelectedList  = new List<ComboboxModel>();

                    List<ComboboxModel> lstCBModel = new List<ComboboxModel>();
                    foreach(var item in itemSelected)
                    {
                        lstCBModel.Add((ComboboxModel)item);
                        Question.AnswerChoiceList.Add(new ChoiceModel() { ChoiceId = Convert.ToInt32(((ComboboxModel)item).InfoId), Choice = ((ComboboxModel)item).InfoName });
                    }

                   
                    SelectedList = lstCBModel;


                    // For each old choice missing from the new answers, the child questions whose
                    // ParentChoiceId equals it have their answers reset.
                    foreach (ChoiceModel item in OldChoices)
                    {

                        if (!Question.AnswerChoiceList.Any(o => o.ChoiceId == item.ChoiceId))
                        {
                            foreach (QuestionModel childquestion in Question.ChildList.Where(o=>o.ParentChoiceId == item.ChoiceId))
                            {
                                ResetQuestionDataAnswer(childquestion);
                            }
                        }
                    }

                    // The free text is kept only while the free-input choice is still among the
                    // answers; otherwise it is emptied.
                    if (!string.IsNullOrEmpty(Question.AnswerFreeInput))
                    {
                        if (Question.FreeInputChoiceId.HasValue && Question.FreeInputFlg)
                        {
                            if (!Question.AnswerChoiceList.Any(o => o.ChoiceId == Question.FreeInputChoiceId))
                            {
                                Question.AnswerFreeInput = string.Empty;
                            }
                        }
                    }
                    // The modal closes on its own once the maximum count is reached; below it the
                    // dropdown stays open for more picks.
                    if (SelectedList.Count >= question.MultiChoiceMax)
                    {
                        MainPage.Shared.CloseModal(MainPage.AnimationType.FaceInFaceOut, () =>
                        {
                            IsChecked = false;
                        });
                    }
                    
                }

                // Runs after both branches, except when the single-mode handler returns early
                // because the same entry was picked again.
                AddChildQuestion();

            };
            // This first build shows the children for the answers loaded above.
            AddChildQuestion();
        }


        /// <summary>
        /// Used for dropdown positioning and handed to each child question view.
        /// </summary>
        public ScrollPosition scrollPos { get; set; }
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        /// <summary>
        /// IsChecked flips on open, and the callback given to Show flips it back.
        /// </summary>
        void OpenCombobox(object sender, EventArgs e)
        {
            IsChecked = !IsChecked;
            Combobox.Show(CboxArea, UIUtils.DeviceHeight(), scrollPos.posX, scrollPos.posY,()=>
            {
                IsChecked = !IsChecked;
            });
        }
        /// <summary>
        /// A null ScreenHeight falls back to the device height; nothing is moved when there are no
        /// choices.
        /// </summary>
        public void UpdateComboboxPosition(double? ScreenHeight)
        {
            if (ComboboxData!= null && ComboboxData.Count > 0)
            {
                Combobox.UpdatePosition(CboxArea,  (!ScreenHeight.HasValue) ? UIUtils.DeviceHeight() : ScreenHeight.Value, scrollPos.posX, scrollPos.posY);
            }
        }

        /// <summary>
        /// Empties ChildArea and rebuilds it from SelectedList. For each selected id it adds a
        /// free-input view when that id is the question's free-input choice, then adds each child
        /// question whose ParentChoiceId equals the id. Every InfoId must hold a number for
        /// Convert.ToInt32.
        /// </summary>
        public void AddChildQuestion()
        {
            ChildArea.Children.Clear();

            foreach (var ans in SelectedList)
            {
                var choiceid = Convert.ToInt32(ans.InfoId);
                if (Question.FreeInputFlg)
                {
                    if (Question.FreeInputChoiceId != null)
                    {
                        if (Question.FreeInputChoiceId == choiceid)
                        {
                            ChildArea.Children.Add(new OtherFreeInput(Question,ScreenMode));
                        }
                    }
                }

                    foreach (var i in Question.ChildList)
					{
						if (i.ParentChoiceId == choiceid)
						{
							Utility.AddSurveyQuestionInView(i, ChildArea,ScreenMode, scrollPos,initShowChildItem: true);
						}
					}
				}
		}

        /// <summary>
        /// Clears the child views, the selection and every dropdown flag, then resets the stored
        /// answers. A new list is assigned so that the shown text empties too.
        /// </summary>
        private void btnClearClicked(System.Object sender, System.EventArgs e)
        {
            ChildArea.Children.Clear();
            SelectedList = new List<ComboboxModel>();
            if(ComboboxData.Count > 0)
            {
                foreach (ComboboxModel item in ComboboxData)
                {
                    item.IsSelected = false;

                }
            }
            ResetQuestionDataAnswer(Question);
        }

        /// <summary>
        /// Resets the given question and two levels of children below it: answer lists become null,
        /// free input is emptied, and questions with the PatternMaker pattern are flagged with
        /// ImageAnswerChanged. A null question is ignored.
        /// </summary>
        private void ResetQuestionDataAnswer(QuestionModel question)
        {
			if (question == null) return;
            foreach (QuestionModel child in question.ChildList)
            {
                
                foreach(QuestionModel childchild in child.ChildList)
                {
                    childchild.AnswerChoiceList = null;
                    childchild.AnswerFreeInput = string.Empty;
                    if (childchild.QuestionPattern == ((int)EntryPatternList.PatternMaker))
                    {
                        childchild.ImageAnswerChanged = true;
                    }
                }

				child.AnswerChoiceList = null;
				child.AnswerFreeInput = null;
                if (child.QuestionPattern == ((int)EntryPatternList.PatternMaker))
                {
                    child.ImageAnswerChanged = true;
                }
            }
			question.AnswerChoiceList = null;
			question.AnswerFreeInput = string.Empty;
            if (question.QuestionPattern == ((int)EntryPatternList.PatternMaker))
            {
                question.ImageAnswerChanged = true;
            }
        }
    }
}
