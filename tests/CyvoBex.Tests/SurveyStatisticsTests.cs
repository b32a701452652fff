/*
 * Exercises the survey statistics screens end to end: log in, open the list, select survey 1, tap
 * a graph type on its sub menu and read the view the graph page puts in grdRoot. Helpers read each
 * graph view's figures back from its data (Figures, Figure, Loaded), and they lay out and snapshot
 * its SkiaSharp canvases to prove that something was drawn. SearchAgain presses the search box's
 * Search button and waits for a new view. Tests add final answers to the server store under its
 * lock and remove them in finally. They compare figures before and after an answer is added, or
 * against averages computed from the stored answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Survey;
using CyvoBex.Server;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>Survey statistics: the list, a survey's sub menu, the eight graphs, the search box, the free-text answers.</summary>
    [Collection("app")]
    public class SurveyStatisticsTests
    {
        private readonly AppFixture app;

        public SurveyStatisticsTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Read in place without app.Ui, so callers wrap it in app.Ui or use it inside a WaitUntil
        /// condition.
        /// </summary>
        private PageBase Top => MainPage.Shared.CurrentPage;

        private void OpenList()
        {
            app.LogIn("sw2user");
            app.Click(app.ButtonOf<RButton>("Survey_Statistics_ScreenTitle"));
            app.WaitForPage("SurveyStatisticsPage");
        }

        /// <summary>
        /// Builds a new list from the current ItemsSource on each call. Cast throws on a null
        /// source, so callers check ItemsSource first.
        /// </summary>
        private List<SurveyDetail> Rows(ListView list) => ((System.Collections.IEnumerable)list.ItemsSource).Cast<SurveyDetail>().ToList();

        /// <summary>Opens survey 1's sub menu from the statistics list and taps the graph type's row.</summary>
        private View OpenGraph(GlobalData.GraphType type)
        {
            OpenList();
            var list = app.Ui(() => Top.FindByName<RListViewX>("lvData"));
            // Waits for a non-null source before reading it and for at least one row, since Single
            // below needs survey 1 present.
            app.WaitUntil(() => list.ItemsSource != null && Rows(list).Any(), "the survey rows");
            // Setting SelectedItem is what opens the sub menu; there is no tap on the row.
            app.Ui(() => list.SelectedItem = Rows(list).Single(x => x.SurveyId == 1));
            app.WaitForPage("SurveyStatisticsSubMenuPage");
            // Each sub menu label carries its graph type's number as a string Tag: a type whose
            // value is 5 matches Tag "5". Single fails when no label, or more than one, carries
            // it.
            app.Tap(app.Ui(() => AppFixture.Find<RLabel>(Top).Single(l => (string)l.Tag == ((int)type).ToString())));
            app.WaitForPage("SurveyStatisticsGraphPage");
            return Graph();
        }

        /// <summary>
        /// The graph page shows its graph as grdRoot's first child. SearchAgain compares this
        /// reference to notice that a new view has replaced it.
        /// </summary>
        private View Graph() => app.Ui(() => Top.FindByName<Grid>("grdRoot").Children[0]);

        /// <summary>The rows of figures a graph view shows.</summary>
        private static List<SurveyStatisticModel> Figures(View view) => view switch
        {
            HorizontalBarChartScreenView v => v.DataList?.Where(x => !x.ShowChart).ToList(),
            ServiceCoverHrChartScreenView v => v.DataList,
            ServiceEvaluationPriorityView v => v.DataList,
            PeriodicInspectionScreenView v => v.DataList,
            _ => null,
        };

        /// <summary>The figure a graph shows for a choice (a band of hours, an evaluation item's number), 0 when it shows none.</summary>
        private double Figure(View view, string key)
        {
            // An evaluation item is read from the chart list's header rows, whose titles begin
            // with the number and ". ". Key "1" therefore matches "1. ..." but not "10. ...", and
            // an item without an average gives 0.
            if (view is EvaluationItemView evaluation)
                return evaluation.ChartListView.OfType<SurveyStatisticDisplayRowModel>()
                    .Where(r => r.IsRowHeader && r.QuestionTitle.StartsWith(key + ". ")).Select(r => r.averageEvaluation ?? 0).SingleOrDefault();
            // Other views match a row by its item id or by its summary name's text.
            // SingleOrDefault throws when two rows match, and Figures must not be null here.
            var row = Figures(view).SingleOrDefault(x => x.itemId == key || x.summaryName?.ToString() == key);
            // The priority view's figure is the row's priority. The other views take the answer
            // count, else the summary count, else 0.
            return row == null ? 0 : view is ServiceEvaluationPriorityView ? row.priority ?? 0 : row.itemAnswerCount ?? row.summaryCount ?? 0;
        }

        /// <summary>
        /// A view counts as loaded once its DataList is set, even to an empty list, since Figures
        /// only turns null to non-null. The bar chart's filtered list is null exactly while its
        /// DataList is. Evaluation items need at least one chart row.
        /// </summary>
        private bool Loaded(View view) => view is EvaluationItemView e ? e.ChartListView.Count > 0 : Figures(view) != null;

        /// <summary>
        /// The foreground charts of the view (in it, or in its list's first row, made once), laid out at a
        /// phone's chart size: the host has no renderer that lays views out.
        /// </summary>
        private List<SKCanvasView> Charts(View view) => app.Ui(() =>
        {
            // Collects the canvases in the view plus those in the first row of each list that has
            // a source.
            var canvases = AppFixture.Find<SKCanvasView>(view)
                .Concat(AppFixture.Find<ListView>(view).Where(l => l.ItemsSource != null).Select(l => AppFixture.Row(l, 0)).OfType<ViewCell>().SelectMany(c => AppFixture.Find<SKCanvasView>(c.View)))
                .Where(c => !(c.Parent is HorizontalChartBackground || c.Parent is VerticalChartBackgound || c.Parent is RadarChartBackground)).ToList();
            // Every canvas gets the same 360 by 300 bounds, which gives it a size to draw at.
            canvases.ForEach(c => c.Layout(new Rectangle(0, 0, 360, 300)));
            return canvases;
        });

        /// <summary>Waits until one of the charts has drawn its figures (coloured pixels: bars, segments, areas; the axes are grey).</summary>
        private void WaitForChart(List<SKCanvasView> charts) => app.WaitUntil(() => charts.Any(canvas =>
        {
            // A canvas whose snapshot is null counts as not drawn yet, and the wait tries again.
            using var image = canvas.Snapshot();
            using var bitmap = image == null ? null : SKBitmap.FromImage(image);
            // A pixel counts only when it is not transparent and its three channels are not all
            // equal. Grey, white and black pixels never pass, so the axes alone never end the
            // wait.
            return bitmap != null && bitmap.Pixels.Any(p => p.Alpha > 0 && !(p.Red == p.Green && p.Green == p.Blue));
        }), "the chart drawn");

        /// <summary>The search box's Search button: the graph is drawn again with its criteria.</summary>
        private View SearchAgain()
        {
            // The current view is kept so the wait can tell it apart from the one drawn after the
            // search.
            var old = Graph();
            app.Click(app.Ui(() => AppFixture.Find<RButton>(Top.FindByName<SurveyStatisticsSearchBox>("SearchBox")).Single(b => b.Text == AppFixture.Text("UC_Search_Search"))));
            // The wait needs a different grdRoot child whose figures have loaded. An unchanged
            // view, or a new one still empty, keeps it waiting.
            app.WaitUntil(() => Graph() != old && Loaded(Graph()), "the graph drawn again");
            return Graph();
        }

        /// <summary>A final answer to survey 1 stored on the server, as a register stores it; removed by the returned action.</summary>
        private Action StoreAnswer(string date, int questionId, string text, params int[] choiceIds)
        {
            SurveyResult result;
            // The store is locked while the answer is added, as Average locks it to read answers.
            lock (app.Store)
                result = app.Store.Surveys.Register(new SurveyResult
                {
                    SurveyId = 1, SerialNumber = 100003, SaveFlg = 1, InputDate = date,
                    Answers = { new SurveyAnswer { QuestionId = questionId, ChoiceIds = choiceIds.ToList(), AnswerFreeinput = text } },
                });
            // The returned action removes the very object Register returned, so other results
            // stay. Callers run it in finally.
            return () => { lock (app.Store) app.Store.Surveys.Results.Remove(result); };
        }

        /// <summary>Opens a choice list of the search box (its row's button) and taps the rows named, one after another, as a finger does.</summary>
        private void Pick(SurveyStatisticsSearchBox box, string rowName, RComboboxList combo, params string[] names)
        {
            // The first button in the named row of the box opens the choice list. The wait below
            // treats its container's opacity reaching 1 as the end of its fade-in.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(box.FindByName<Grid>(rowName)).First()));
            var list = app.Ui(() => combo.FindByName<ListView>("listView"));
            app.WaitUntil(() => combo.Parent is VisualElement shown && shown.Opacity == 1, "the choice list");
            foreach (var name in names)
            {
                var index = -1;
                // index is assigned inside the condition and then used for the tap. Each name is
                // waited for because a later name may only appear in dataSource after an earlier
                // one has been tapped.
                app.WaitUntil(() => (index = combo.dataSource.ToList().FindIndex(x => x.name == name)) >= 0, "the choice " + name);
                app.Tap(app.Ui(() => AppFixture.Find<RGridLayout>(((ViewCell)AppFixture.Row(list, index)).View).First()));
            }
        }

        /// <summary>Our own average level for an evaluation item in the given years and organisation, from the stored final answers.</summary>
        private double Average(int itemQuestionId, Func<SurveyResult, bool> chosen)
        {
            // Reads the survey and its results under the store's lock, as StoreAnswer changes them
            // under it.
            lock (app.Store)
            {
                var question = app.Store.Surveys.Find(1).Questions.Single(q => q.QuestionId == itemQuestionId);
                // For each final result the filter keeps, takes the first choice answered to the
                // item's question and maps it to that choice's Score, skipping results with no
                // answer or no score. The mean is rounded to two places: scores 4, 5 and 5 give
                // 4.67. Average throws when nothing is left.
                return Math.Round(app.Store.Surveys.FinalResults(1).Where(chosen).Select(r => r.Answer(itemQuestionId)?.ChoiceIds.FirstOrDefault())
                    .Select(id => question.Choices.FirstOrDefault(c => c.ChoiceId == id)?.Score).Where(x => x != null).Average(x => x.Value), 2);
            }
        }

        [Fact]
        public void List_ShowsTheSurveys_ADetailedRowOpensItsSubMenu()
        {
            OpenList();
            var list = app.Ui(() => Top.FindByName<RListViewX>("lvData"));
            // Waits until every survey of the store is listed before comparing rows.
            app.WaitUntil(() => list.ItemsSource != null && Rows(list).Count == app.Store.Surveys.Surveys.Count, "the survey rows");
            var rows = app.Ui(() => Rows(list));
            var survey = app.Store.Surveys.Find(1);
            var row = rows.Single(x => x.SurveyId == 1);
            Assert.Equal(survey.SurveyName, row.SurveyName);
            // The store recomputes survey 1's achievement figures from its final results, and the
            // row must show the same value.
            Assert.Equal(app.Store.Surveys.AchievementFigures(survey, app.Store.Surveys.FinalResults(1)), row.AchievementFigures);

            // Selecting survey 2's row leaves the statistics page in place, which the next line
            // checks before survey 1's row is selected.
            app.Ui(() => list.SelectedItem = rows.Single(x => x.SurveyId == 2));
            Assert.Equal("SurveyStatisticsPage", app.Ui(() => Top.GetType().Name));
            app.Ui(() => list.SelectedItem = row);
            app.WaitForPage("SurveyStatisticsSubMenuPage");
            // The sub menu holds the same SurveyDetail object that was selected, not a copy.
            Assert.Same(row, app.Ui(() => ((SurveyStatisticsSubMenuPage)Top).SurveyDetail));
        }

        /// <summary>
        /// The first case answers with a free text and no choice id. Every other case answers one
        /// choice id, and the key is what Figure looks up for that graph.
        /// </summary>
        [Theory]
        [InlineData(GlobalData.GraphType.ServiceCoverHrChart, 12, "4200", "4000")]
        [InlineData(GlobalData.GraphType.EvaluationItem, 24, null, "4", 245)]
        [InlineData(GlobalData.GraphType.ServiceBestBland, 50, null, "503", 503)]
        [InlineData(GlobalData.GraphType.ServiceEvaluationPriority, 55, null, "554", 554)]
        [InlineData(GlobalData.GraphType.PeriodicInspection, 60, null, "604", 604)]
        [InlineData(GlobalData.GraphType.MaintenanceReason, 70, null, "704", 704)]
        [InlineData(GlobalData.GraphType.ImportanceInPurchasing, 75, null, "754", 754)]
        [InlineData(GlobalData.GraphType.ExpectedService, 80, null, "804", 804)]
        public void Graph_FiguresFollowTheStoredAnswers_AndTheChartIsDrawn(GlobalData.GraphType type, int questionId, string text, string key, params int[] choiceIds)
        {
            var view = OpenGraph(type);
            app.WaitUntil(() => Loaded(view), "the graph's figures");
            // Read before the answer is added. The graph is then drawn again, and the figure must
            // have risen.
            var before = app.Ui(() => Figure(view, key));
            WaitForChart(Charts(view));

            // Adds one final answer to survey 1's question for this graph.
            var remove = StoreAnswer("2025-10-01", questionId, text, choiceIds);
            try
            {
                view = SearchAgain();
                Assert.True(app.Ui(() => Figure(view, key)) > before);
                WaitForChart(Charts(view));
            }
            finally
            {
                // Removes the answer even when an assertion fails, so the later graph tests read
                // the same figures.
                remove();
            }
        }

        [Fact]
        public void PriorityGraph_TheTableUnderTheChart_ShowsEachItemsPriorityAndCsPoint()
        {
            var view = (ServiceEvaluationPriorityView)OpenGraph(GlobalData.GraphType.ServiceEvaluationPriority);
            app.WaitUntil(() => Loaded(view), "the graph's figures");
            var list = app.Ui(() => view.FindByName<ListView>("lvData"));
            app.Ui(() =>
            {
                // The first table row's labels must read item, priority and CS point, in that
                // order. The numbers are compared in their ToString form.
                var row = view.DataList[0];
                Assert.Equal(new[] { row.item, row.priority.ToString(), row.csPoint.ToString() },
                    AppFixture.Find<Label>(((ViewCell)AppFixture.Row(list, 0)).View).Select(l => l.Text));
            });
        }

        [Fact]
        public void SearchBox_YearAndOrganisation_NarrowTheFiguresToTheirAnswers()
        {
            var view = OpenGraph(GlobalData.GraphType.EvaluationItem);
            app.WaitUntil(() => Loaded(view), "the graph's figures");
            // The top bar's search button shows the search box, whose year and organisation lists
            // load on their own.
            app.Click(app.Ui(() => Top.FindByName<TopBar>("topBar").FindByName<RButton>("btnSearch")));
            var box = app.Ui(() => Top.FindByName<SurveyStatisticsSearchBox>("SearchBox"));
            app.WaitUntil(() => box.YearList != null && box.orgData != null, "the search box's choices");
            // With no criteria, item 1 shows the average over every final answer to its question
            // 21.
            Assert.Equal(Average(21, r => true), app.Ui(() => Figure(view, "1")));

            Pick(box, "grdYear", box.yearComboboxView, "2024");
            view = SearchAgain();
            // After choosing 2024, only the answers of that year count.
            Assert.Equal(Average(21, r => r.Year == "2024"), app.Ui(() => Figure(view, "1")));

            // The depot sits on the fourth level of the organisations.
            Pick(box, "grdDealerCbx", box.dealerCombobox, "Japan", "Kansai", "Kobe", "Kobe Depot");
            view = SearchAgain();
            // Choosing the depot narrows the figure further, to 2024 answers from organisation
            // 301.
            Assert.Equal(Average(21, r => r.Year == "2024" && r.OrgId == "301"), app.Ui(() => Figure(view, "1")));
        }

        [Fact]
        public void FreeInput_ConfirmOpensTheChoicesTexts_NewestFirst_APageAtATime()
        {
            // Adds eleven free-text answers for choice 705 of question 70, one for each of eleven
            // successive days, so "Reason 11" is the newest.
            var removes = Enumerable.Range(1, 11).Select(i => StoreAnswer($"2025-11-{i:00}", 70, "Reason " + i, 705)).ToList();
            try
            {
                var view = OpenGraph(GlobalData.GraphType.MaintenanceReason);
                app.WaitUntil(() => Loaded(view), "the graph's figures");
                var rows = app.Ui(() => view.FindByName<RListViewX>("lvdata"));
                // Finds the list row of choice 705 by its item id.
                var other = app.Ui(() => ((System.Collections.IList)rows.ItemsSource).Cast<SurveyStatisticModel>().ToList().FindIndex(x => x.itemId == "705"));
                // That row has exactly one visible button, and it opens the page of the choice's
                // texts.
                app.Click(app.Ui(() => AppFixture.Find<RButton>(((ViewCell)AppFixture.Row(rows, other)).View).Single(b => b.IsVisible)));
                app.WaitForPage("SurveyStatisticsFreeInputPage");

                var page = (SurveyStatisticsFreeInputPage)app.Ui(() => Top);
                var list = app.Ui(() => page.FindByName<RListViewX>("lvData"));
                string[] Texts() => ((System.Collections.IEnumerable)list.ItemsSource).Cast<surveyFreeInputText>().Select(x => x.freeInputText).ToArray();
                app.WaitUntil(() => list.ItemsSource != null, "the texts");
                Assert.Equal("12. Why do you choose that maintenance provider?", app.Ui(() => page.Question));
                // 13 texts in all: the 11 added plus two already in the store.
                Assert.Equal(13, app.Ui(() => page.FreeInputCount));
                // The first page holds ten texts, newest first: Reason 11 down to Reason 2.
                Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(i => "Reason " + i), app.Ui(Texts));

                // Scrolling to the tenth row, the last one loaded, fetches the next page.
                app.ScrollTo(list, 9);
                app.WaitUntil(() => Texts().Length == 13, "the second page");
                // The second page appends the oldest added text and then the two stored texts.
                Assert.Equal(new[] { "Reason 1", "Free pickup", "Weekend service" }, app.Ui(Texts).Skip(10));
            }
            finally
            {
                // Removes all eleven answers even when an assertion fails.
                removes.ForEach(remove => remove());
            }
        }
    }
}
