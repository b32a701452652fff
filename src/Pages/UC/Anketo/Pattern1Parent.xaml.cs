/*
 * Builds the view for one questionnaire question. It stores the question and screen mode as
 * properties that raise change notifications, and binds the view to itself. It then fills
 * childStack with an optional free-input control followed by one view per child item. Children
 * with pattern 0 become sub-parent views, pattern 3 become child views, and any other pattern adds
 * nothing.
 */
using CyvoBex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Anketo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pattern1Parent : UCBase
    {
        QuestionModel _Question;
        ScreenMode _ScreenMode;
        public QuestionModel Question { get => _Question; set { _Question = value; OnPropertyChanged("Question"); } }
        public ScreenMode ScreenMode { get => _ScreenMode; set { _ScreenMode = value; OnPropertyChanged("ScreenMode"); } }



        public Pattern1Parent(QuestionModel question, ScreenMode enableEdit)
        {
            InitializeComponent();
            ScreenMode = enableEdit;
            Question = new QuestionModel();
            BindingContext = this;

            // Set after BindingContext, so the change notification for the real question reaches
            // the bindings.
            Question = question;

            if (Question.FreeInputFlg)
            {
                // The free-input control is added only when free input is allowed and no choice id
                // is linked to it.
                if (!Question.FreeInputChoiceId.HasValue)
                {
                    childStack.Children.Add(new OtherFreeInput(Question, enableEdit));
                }
            }


            if (Question.ChildList.Count > 0)
            {
                // Views are added in ChildList order, after any free-input control.
                foreach (var item in Question.ChildList)
                {
                    if (item.QuestionPattern == 0)
                    {
                        Pattern1SubParent subParent = new Pattern1SubParent(item);
                        
                        childStack.Children.Add(subParent);
                    }
                    else if (item.QuestionPattern == 3)
                    {
                        Pattern1Child child = new Pattern1Child(item);
                        childStack.Children.Add(child);
                    }
                }
            }
        }
    }
}
