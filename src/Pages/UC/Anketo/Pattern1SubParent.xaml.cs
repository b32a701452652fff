/*
 * Shows one parent question, binding the view to itself and stacking a Pattern1Child control for
 * each child question of pattern 3. Other children get no control.
 */
using FFImageLoading.Forms;
using CyvoBex.Commons;
using CyvoBex.Models;
using Plugin.Geolocator;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Anketo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Pattern1SubParent : UCBase
    {
        QuestionModel _Question;
        public Pattern1SubParent(QuestionModel question)
        {
            InitializeComponent();
            // An empty model is in place before BindingContext is set, so bindings start on a
            // non-null Question.
            Question = new QuestionModel();
            BindingContext = this;

            // Setting the real question raises the change again, so bindings refresh.
            Question = question;

            if (Question.ChildList.Count > 0)
            {
                foreach (QuestionModel item in Question.ChildList)
                {
                    if (item.QuestionPattern == 3)
                    {
                        Pattern1Child uc = new Pattern1Child(item);
                        // Controls are added in ChildList order.
                        childStack.Children.Add(uc);
                    }
                }
            }
        }

        public QuestionModel Question
        {
            set
            {
                _Question = value;
                // Bindings are notified because BindingContext is this view.
                OnPropertyChanged();
            }
            get
            {
                return _Question;
            }
        }
    }
}
