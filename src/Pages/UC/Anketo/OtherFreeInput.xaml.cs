/*
 * Shows a free-text answer field for one question. The constructor stores the question and screen
 * mode, makes the control its own binding context, and subscribes to the InputText entry's text
 * changes. It then copies the question's saved answer into FreeInput. Each typed change is written
 * back to Question.AnswerFreeInput, and property setters raise change notifications for bindings.
 */
using CyvoBex.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CyvoBex.Pages.UC.Anketo
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OtherFreeInput : UCBase
    {
        private QuestionModel _Question;
        public QuestionModel Question
        {
            get { return _Question; }
            set { _Question = value; OnPropertyChanged("Question"); }
        }

        private string _FreeInput;
        public string FreeInput
        {
            get { return _FreeInput; }
            set { _FreeInput = value; OnPropertyChanged("FreeInput"); }
        }

        private ScreenMode _ScreenMode;
        public ScreenMode ScreenMode
        {
            get { return _ScreenMode; }
            set { _ScreenMode = value; OnPropertyChanged("ScreenMode"); }
        }


        public bool ShowHeaderText
        {
            get
            {
                // False when there is no question or its caption is null or empty.
                return Question != null && !string.IsNullOrEmpty(Question.FreeInputCaption);
            }
        }


        public OtherFreeInput(QuestionModel question, ScreenMode enableEdit)
        {
            this.ScreenMode = enableEdit;
            this.Question = question;

            // Question and ScreenMode are assigned first, so they already hold values when
            // bindings attach.
            InitializeComponent();
            BindingContext = this;

            this.InputText.TextChanged += InputText_TextChanged;

            // Reads Question, so a null question throws here.
            initData();

        }

        private void InputText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // A null or empty entry is stored as string.Empty, so this handler never writes null
            // into the answer.
            if (!string.IsNullOrEmpty(InputText.Text))
            {
                Question.AnswerFreeInput = InputText.Text;
            }
            else
            {
                Question.AnswerFreeInput = string.Empty;
            }
        }

        private void initData()
        {
            FreeInput = Question.AnswerFreeInput;
        }
    }
}
