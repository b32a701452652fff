/*
 * Loads the free-text survey answers for one choice from the server a page at a time and binds
 * them to lvData. OnLoadData reads the SurveyDetail passed as InputParameter and starts the first
 * load. Each later LoadMoreEvent asks for the next page only while fewer answers are held than the
 * server's total. Each load cancels the previous service request, and its callback fills Question
 * and FreeInputCount, whose setters raise PropertyChanged for bindings to the page.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms.Xaml;
using Zenvilix.Libs.Controllers;
using CyvoBex.Models;
using CyvoBex.Resources;
using CyvoBex.Services;
using CyvoBex.Services.SurveyStatistics;

namespace CyvoBex.Pages
{
    /// <summary>
    /// The free-text answers of one choice (or item) of a statistics graph, for the graph's year:
    /// the question, the number of answers, and the answers a page at a time (sw2SurveyFreeInputList).
    /// Shown by the graphs' confirm buttons with their SurveyDetail (SurveyId, choiceId, year,
    /// CurrentGraphType, which is sent as apiFlg to name the graph's question).
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SurveyStatisticsFreeInputPage : PageBase
    {
        private FreeInputListService svc;
        private SurveyDetail surveyDetail;
        /// <summary>
        /// This one collection is reused across pages. Its Count is the offset of the next page
        /// request, and it is cleared only on a fresh load.
        /// </summary>
        private readonly ObservableCollection<object> answers = new ObservableCollection<object>();
        private string _Question;
        private int _FreeInputCount;

        public SurveyStatisticsFreeInputPage()
        {
            CyvoBex.Commons.PlatformCulture.SetAppLocateBySw2(true);
            BindingContext = this;
            InitializeComponent();
            lvData.LoadMoreEvent += LvData_LoadMoreEvent;
        }

        public string Question
        {
            get { return _Question; }
            set
            {
                _Question = value;
                OnPropertyChanged(nameof(Question));
            }
        }

        public int FreeInputCount
        {
            get { return _FreeInputCount; }
            set
            {
                _FreeInputCount = value;
                OnPropertyChanged(nameof(FreeInputCount));
            }
        }

        public override void OnLoadData()
        {
            base.OnLoadData();
            surveyDetail = InputParameter as SurveyDetail;
            topBar.ScreenTitle = AppResources.Survey_Statistics_Free_Input_ScreenTitle;
            LoadDataFromServer(false);
        }

        private void LoadDataFromServer(bool loadMore)
        {
            if (svc != null)
            {
                // Only one request runs at a time: any earlier one is cancelled before svc is
                // replaced.
                svc.Cancel();
            }
            svc = new FreeInputListService();
            // The local copy lets the callback read the service it belongs to, even after a later
            // load has replaced svc.
            var service = svc;
            // Start records are 1-based: with 20 answers held, the next page starts at record 21.
            int startRecord = loadMore ? answers.Count + 1 : 1;
            var parameters = service.BuildParameter(GlobalData.Sw2UserId, (int)surveyDetail.SurveyId.GetValueOrDefault(),
                (int)surveyDetail.CurrentGraphType, (int)surveyDetail.choiceId.GetValueOrDefault(), startRecord, surveyDetail.year);
            service.getDataList((sender, errorCode, data) =>
            {
                if (errorCode != ErrorCode.OK)
                {
                    // On error the header, count and list keep their earlier values.
                    return;
                }
                Question = service.QuestionNo + ". " + service.QuestionName;
                FreeInputCount = service.FreeInputCount;
                if (!loadMore)
                {
                    answers.Clear();
                }
                foreach (var answer in service.surveyFreeInputText)
                {
                    answers.Add(answer);
                }
                lvData.DataItemsSource = answers;
            }, parameters);
        }

        private void LvData_LoadMoreEvent()
        {
            // No request is made past the end: with FreeInputCount 45 and 45 answers held, nothing
            // loads. Before the first response FreeInputCount is 0, so load-more does nothing
            // until then.
            if (answers.Count < FreeInputCount)
            {
                LoadDataFromServer(true);
            }
        }
    }
}
