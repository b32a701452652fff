/*
 * Backs a free-text survey answer: the constructor binds the view to itself, loads the question's
 * stored answer into FreeInput, then copies each edit of the InputText entry back into the
 * question's AnswerFreeInput.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CyvoBex.Models;

namespace CyvoBex.Pages.UC.Anketo
{
    public partial class PatternFreeInput : UCBase
    {

        QuestionModel _Question;
        public QuestionModel Question
        {
            get { return _Question; }
            set
            {
                _Question = value;
                OnPropertyChanged("Question");
            }
        }

        string _FreeInput;
        public string FreeInput
        {
            get { return _FreeInput; }
            set
            {
                _FreeInput = value;
                OnPropertyChanged("FreeInput");
            }
        }
        ScreenMode _ScreenMode;
        public ScreenMode ScreenMode
        {
            get { return _ScreenMode;}
            set
            {
                _ScreenMode=value;
                OnPropertyChanged("ScreenMode");
            }
        }

        public PatternFreeInput(QuestionModel question,ScreenMode enableEdit)
        {
            ScreenMode = enableEdit;
            InitializeComponent();
            this.BindingContext = this;
            Question = question;
            // Subscribed only after Question is assigned, because the handler writes into
            // Question.
            InputText.TextChanged += InputText_TextChanged;
            initData();
        }
        void initData()
        {
            // Question must be non-null here, or this throws NullReferenceException.
            FreeInput = Question.AnswerFreeInput;
        }

        void InputText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Null and empty text both store string.Empty, so this handler never leaves the answer
            // null.
            if(!string.IsNullOrEmpty(InputText.Text))
            {
                Question.AnswerFreeInput = InputText.Text;
            }
            else
            {
                Question.AnswerFreeInput =string.Empty;
            }
        }
    }
}
