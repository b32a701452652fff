/*
 * UI tests that drive the SW2 report screens through an xUnit collection fixture and check what
 * each screen lists and which page it opens. Each test navigates by clicking or tapping views,
 * waits for a named page, message or reloaded list, then compares machine or document numbers with
 * a fixed expected order. View reads go through app.Ui, and views are found by their type, name,
 * text or grid cell. The fixture and its store are shared by every test in the "app" collection,
 * so a test that adds reports removes them again, and the logged-out push test also checks that
 * its push flag is cleared again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Host;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Sw2Report;
using Plugin.PushNotification;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>SW2 reports: machine search, report menu, report history, work list, a report opened by a push.</summary>
    [Collection("app")]
    public class Sw2ListTests
    {
        /// <summary>
        /// The same fixture instance, with its store and login state, is given to every class in
        /// the "app" collection, so one test's leftovers can change another's results.
        /// </summary>
        private readonly AppFixture app;

        public Sw2ListTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// This is re-read on every use because each navigation replaces the current page, so a
        /// reference taken earlier would be stale.
        /// </summary>
        private PageBase Page => app.Ui(() => MainPage.Shared.CurrentPage);

        /// <summary>
        /// A null ItemsSource, or one that is not an IEnumerable&lt;object&gt;, gives an empty list
        /// instead of throwing. Cast still throws if a row is not a T.
        /// </summary>
        private List<T> Items<T>(ListView list) =>
            app.Ui(() => (list.ItemsSource as IEnumerable<object> ?? Enumerable.Empty<object>()).Cast<T>().ToList());

        private List<string> DocumentNos(ListView list) => Items<Sw2ReportResultModel>(list).Select(r => r.documentNo).ToList();

        /// <summary>Runs the action and checks that the report input page opens with the report.</summary>
        private void AssertOpensReport(string reportType, string documentNo, Action act)
        {
            // The action must cause the navigation, so the wait comes after it. The cast of
            // InputParameter throws if the page was opened with another kind of parameter.
            act();
            app.WaitForPage("Sw2ReportInputPage");
            var report = (Sw2RegisterReportInputParam)Page.InputParameter;
            // Both values are compared as one tuple, so a failure shows the type and the document
            // number together.
            Assert.Equal((reportType, documentNo), (report.ReportType, report.DocumentNo));
        }

        private T Named<T>(Element root, string name) => app.Ui(() => root.FindByName<T>(name));

        private T Shown<T>() where T : Element
        {
            // The lambda assigns the view, so the value it last found is returned. LastOrDefault
            // takes the newest instance, such as the drop-down that was just opened.
            T view = null;
            // shown once its fade-in has ended
            app.WaitUntil(() => (view = AppFixture.Find<T>(MainPage.Shared).LastOrDefault()) != null && MainPage.Shared.EnableInteraction, typeof(T).Name);
            return view;
        }

        /// <summary>Runs the action and waits until the list shows a new set of rows.</summary>
        private ListView Reloaded(ListView list, Action act)
        {
            // The wait compares references, so it only sees the ItemsSource being replaced. If the
            // action changes the rows in place or assigns the same collection again, the wait
            // never succeeds.
            var before = app.Ui(() => list.ItemsSource);
            act();
            app.WaitUntil(() => list.ItemsSource != before, "the list reloaded");
            return list;
        }

        /// <summary>Opens the work list from TopPage as an SW2 user and searches with the box as it opens.</summary>
        private (Sw2WorkListSearchBox, WorkListView) OpenWorkList()
        {
            app.LogIn("sw2user");
            app.WaitForPage("TopPage");
            app.Click(app.ButtonOf<RButton>("WorkList_ScreenTitle"));
            app.WaitForPage("Sw2WorkListPage");
            var box = Named<Sw2WorkListSearchBox>(Page, "AdvSearchBox");
            // The search is pressed only after both of the box's drop-down lists have data.
            app.WaitUntil(() => box.reportStatusData != null && box.reportTypeData != null, "the search box's lists");
            PressSearch(box);
            WorkListView view = null;
            // The list view only appears after the first search, so it is looked for after
            // PressSearch.
            app.WaitUntil(() => (view = AppFixture.Find<WorkListView>(MainPage.Shared.CurrentPage).FirstOrDefault()) != null, "the work list");
            return (box, view);
        }

        /// <summary>Opens the drop-down in the box's row and taps the entries named, parents first.</summary>
        private void Choose(Sw2WorkListSearchBox box, int row, params string[] names)
        {
            // The drop-down row is found by its grid row among the box's StackLayouts that have a
            // gesture recognizer. The tests use row 4 for the type and row 5 for the status.
            app.Tap(app.Ui(() => AppFixture.Find<StackLayout>(box).First(l => l.GestureRecognizers.Count > 0 && Grid.GetRow(l) == row)));
            var combo = Shown<RComboboxList>();
            var list = Named<ListView>(combo, "listView");
            foreach (var name in names)
            {
                // The index is looked up again for each name, because tapping a parent entry can
                // change the rows that follow.
                int index = app.Ui(() => list.ItemsSource.Cast<RComboboxModel>().ToList().FindIndex(m => m.name == name));
                app.Tap(app.Ui(() => AppFixture.Find<RGridLayout>(((ViewCell)AppFixture.Row(list, index)).View).First()));
            }
        }

        /// <summary>Presses the box's search; the top bar's search button opens the box again first.</summary>
        private void PressSearch(Sw2WorkListSearchBox box)
        {
            // The box may be hidden, for example after an earlier search, so the top bar's button
            // is pressed first to show it again.
            if (!app.Ui(() => ((View)box.Parent).IsVisible))
                app.Click(Named<RButton>(Named<TopBar>(Page, "topBar"), "btnSearch"));
            // The search button is matched by its localized text, not by its name.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(box).First(b => b.Text == AppFixture.Text("UC_Search_Search"))));
        }

        private List<string> Search(Sw2WorkListSearchBox box, ListView list) => DocumentNos(Reloaded(list, () => PressSearch(box)));

        /// <summary>Opens the search from TopPage as an SW2 user, searches for every machine and gives the list.</summary>
        private MachinesListView SearchMachines()
        {
            app.LogIn("sw2user");
            app.WaitForPage("TopPage");
            app.Click(app.ButtonOf<RButton>("Report_ScreenTitle"));
            app.WaitForPage("Sw2ReportSearchPage");
            app.Click(Named<RButton>(Named<SimpleMachineSearchBox>(Page, "SimpleSearchBox"), "btnSearch"));
            MachinesListView view = null;
            app.WaitUntil(() => (view = AppFixture.Find<MachinesListView>(MainPage.Shared.CurrentPage).FirstOrDefault()) != null, "the machines");
            return view;
        }

        private List<string> MachineNumbers(ListView list) => Items<Sw2MachineModel>(list).Select(m => m.machineNumber).ToList();

        /// <summary>The row of the machine: its serial (opens the detail), history and register buttons.</summary>
        private View RowOf(MachinesListView view, string machineNumber)
        {
            // IndexOf gives -1 when the machine is not in the current, possibly filtered, list.
            int index = MachineNumbers(view.ListViewController).IndexOf(machineNumber);
            return app.Ui(() => ((ViewCell)AppFixture.Row(view.ListViewController, index)).View);
        }

        /// <summary>
        /// In a machine row, column 4 holds the history button and column 5 the register button.
        /// OpenHistory and OpenMenu rely on this.
        /// </summary>
        private RButton RowButton(View row, int column) => app.Ui(() => AppFixture.Find<RButton>(row).First(b => Grid.GetColumn(b) == column));

        private PageBase OpenHistory(string machineNumber)
        {
            var view = SearchMachines();
            app.Click(RowButton(RowOf(view, machineNumber), 4));
            app.WaitForPage("Sw2ReportHistoryPage");
            return Page;
        }

        private PageBase OpenMenu(string machineNumber)
        {
            var view = SearchMachines();
            app.Click(RowButton(RowOf(view, machineNumber), 5));
            app.WaitForPage("Sw2ReportInputMenuPage");
            return Page;
        }

        private void Back() => app.Click(Named<RButton>(Named<TopBar>(Page, "topBar"), "btnBack"));

        [Fact]
        public void Search_KeywordFiltersAndSort_RowButtonsOpenDetailHistoryAndMenu()
        {
            var view = SearchMachines();
            var list = view.ListViewController;
            // With no sort chosen, the machines come in machine-number order.
            Assert.Equal(new[] { "EX200-10001", "EX200-10002", "EX350-20001", "RD100-30001", "RD100-30002" }, MachineNumbers(list));
            // The title carries the row count in brackets: five machines give "(5)".
            Assert.Equal(AppFixture.Text("Report_ScreenTitle") + "(5)", app.Ui(() => Named<TopBar>(Page, "topBar").ScreenTitle));

            // the customer's column, twice: descending
            var customer = app.Ui(() => AppFixture.Find<RButton>(view).First(b => b.Text == AppFixture.Text("UC_Search_CustomerName")));
            // The first click on the customer column already puts RD100-30002 first. The second
            // click turns the order round.
            Assert.Equal("RD100-30002", MachineNumbers(Reloaded(list, () => app.Click(customer))).First());
            Assert.Equal(new[] { "EX200-10001", "EX350-20001" }, MachineNumbers(Reloaded(list, () => app.Click(customer))).Take(2));

            // keyword and advanced filter: the EX200s among the favourites
            var page = Page;
            // The keyword is set on the property directly, and the search below picks it up.
            app.Ui(() => Named<SimpleMachineSearchBox>(page, "SimpleSearchBox").Keyword = "EX200");
            var adv = Named<Sw2AdvMachineSearchBox>(page, "AdvSearchBox");
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(adv).First(c => c.Text == AppFixture.Text("UC_Search_Favorite"))));
            // The keyword and the favourite filter together leave only EX200-10001.
            Assert.Equal(new[] { "EX200-10001" }, MachineNumbers(Reloaded(list, () => app.Click(Named<RButton>(adv, "btnSearch")))));

            // The serial is the row's only tappable label, and tapping it opens the machine
            // detail.
            var serial = app.Ui(() => AppFixture.Find<RLabel>(RowOf(view, "EX200-10001")).First(l => l.EnableTap));
            app.Ui(() => serial.SendClicked());
            app.WaitForPage("Sw2MachineDetail");
            Back();
            app.WaitForPage("Sw2ReportSearchPage");
            app.Click(RowButton(RowOf(view, "EX200-10001"), 4));
            app.WaitForPage("Sw2ReportHistoryPage");
            Back();
            app.WaitForPage("Sw2ReportSearchPage");
            app.Click(RowButton(RowOf(view, "EX200-10001"), 5));
            app.WaitForPage("Sw2ReportInputMenuPage");
            // The register button opened the menu for the machine in that row, whose machineId is
            // 50001.
            Assert.Equal(50001, app.Ui(() => ((Sw2ReportInputMenuPage)Page).machine.machineId));
        }

        [Fact]
        public void Search_SurveyEntered_KeepsTheMachinesWithAFinalAnswer_TheirMenuReopensIt()
        {
            var view = SearchMachines();
            var adv = Named<Sw2AdvMachineSearchBox>(Page, "AdvSearchBox");
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(adv).First(c => c.Text == AppFixture.Text("Sw2_Survey_Inputed"))));
            Assert.Equal(new[] { "EX200-10001", "EX350-20001" }, MachineNumbers(Reloaded(view.ListViewController, () => app.Click(Named<RButton>(adv, "btnSearch")))));

            app.Click(RowButton(RowOf(view, "EX200-10001"), 5));
            app.WaitForPage("Sw2ReportInputMenuPage");
            var list = Named<RListViewX>(Page, "lvData");
            app.WaitUntil(() => list.ItemsSource != null, "the menu");
            // Exactly one menu entry carries a surveyId, and Single throws if that changes. Its
            // name switches to the restarting text, and it points at survey result 6.
            var survey = Items<Sw2ReportMenuModel>(list).Single(m => m.surveyId != null);
            Assert.Equal((AppFixture.Text("Sw2_Survey_Restarting"), (int?)6), (survey.reportName, survey.surveyResultId));
        }

        [Fact]
        public void Menu_ListsTheMachinesReports_BlockedAtrShowsItsMessage()
        {
            var page = OpenMenu("EX200-10002");
            var list = Named<RListViewX>(page, "lvData");
            app.WaitUntil(() => list.ItemsSource != null, "the menu");
            var menu = Items<Sw2ReportMenuModel>(list);
            // After campaign entries are left out, the menu lists the store's report types in the
            // same order.
            Assert.Equal(app.Store.Sw2.ReportTypes.Select(t => t.ReportName), menu.Where(m => !m.campaignFlg).Select(m => m.reportName));
            // A row is found by its report name, and its first RLabel is the part that reacts to a
            // click.
            RLabel Entry(string name) => app.Ui(() => AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(list, menu.FindIndex(m => m.reportName == name))).View).First());

            app.Ui(() => Entry("ATR").SendClicked());
            var box = app.WaitForMessage(AppFixture.Text("Sw2_Report_Input_Block_Error_Msg"));
            // Button0 closes the block message. After that, the menu must still open other
            // reports.
            app.Click(app.Ui(() => box.FindByName<Button>("Button0")));
            // A delivery report opens as type "010" with no document number, so it is a new report
            // rather than an existing one.
            AssertOpensReport("010", null, () => app.Ui(() => Entry("Delivery report").SendClicked()));
        }

        [Fact]
        public void History_ListsTheMachinesReports_SortsAndOpensOne()
        {
            var page = OpenHistory("EX200-10001");
            var list = Named<RListViewX>(page, "lvData");
            // The history loads asynchronously, so the test waits for all three rows before
            // checking their order.
            app.WaitUntil(() => DocumentNos(list).Count == 3, "the history rows");
            Assert.Equal(new[] { "D000002", "D000001", "D000005" }, DocumentNos(list));
            var hours = app.Ui(() => AppFixture.Find<RButton>(page).First(b => b.Text == AppFixture.Text("MachineSearch_HourMeter")));
            // Sorting by hour meter moves D000002 from first to last.
            Assert.Equal(new[] { "D000001", "D000005", "D000002" }, DocumentNos(Reloaded(list, () => app.Click(hours))));
            // The tap uses D000002's index in the hour-meter order, which is 2.
            AssertOpensReport("030", "D000002", () => app.TapRow(list, DocumentNos(list).IndexOf("D000002")));
        }

        [Fact]
        public void WorkList_FiltersSortAndWorkflowHistory()
        {
            var (box, view) = OpenWorkList();
            var list = view.ListViewController;
            // All six reports are waited for, because the first rows can appear before the search
            // has finished.
            app.WaitUntil(() => DocumentNos(list).Count == 6, "all the reports");
            Assert.Equal(new[] { "D000003", "D000002", "D000001", "D000006", "D000005", "D000004" }, DocumentNos(list));
            // the apply date with its year (D000003's: 2024-06-02)
            Assert.Contains("2024/06/02 00:00", app.Ui(() => AppFixture.Find<Label>(((ViewCell)AppFixture.Row(list, 0)).View).Select(l => l.Text).ToList()));
            Assert.Equal(AppFixture.Text("WorkList_ScreenTitle") + "(6)", app.Ui(() => Named<TopBar>(Page, "topBar").ScreenTitle));

            // sort: the apply date again turns the order round
            var date = app.Ui(() => AppFixture.Find<RButton>(view).First(b => b.Text == AppFixture.Text("Sw2_ApplyVoteDate")));
            Assert.Equal(new[] { "D000004", "D000005", "D000006", "D000001", "D000002", "D000003" }, DocumentNos(Reloaded(list, () => app.Click(date))));

            // kind: road machines only
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(box).First(c => c.Text == AppFixture.Text("UC_Search_Excavator"))));
            // Unticking the excavator kind leaves one report.
            Assert.Equal(new[] { "D000006" }, Search(box, list));
            // The second tap ticks the kind again, so the later searches are not filtered by it.
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(box).First(c => c.Text == AppFixture.Text("UC_Search_Excavator"))));

            // a favourite machine fills the serial
            app.Click(app.Ui(() => AppFixture.Find<RButton>(box).First(b => (b.ImageSource as FileImageSource)?.File == "favorites_on.png")));
            var favourites = Shown<FavoritesOptionSelection>();
            var first = app.Ui(() => AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(favourites.ListViewController, 0)).View).First());
            app.Ui(() => first.SendClicked());
            // Picking the first favourite fills the serial range input, and the search below uses
            // it.
            app.WaitUntil(() => box.SearchRangeKibanInput == "EX200-10001", "the favourite's serial");
            // These are the three reports of EX200-10001, the same three that its history lists.
            Assert.Equal(new[] { "D000005", "D000001", "D000002" }, Search(box, list));

            // status, then type instead
            Choose(box, 5, "Approved");
            Assert.Equal(new[] { "D000005", "D000001" }, Search(box, list));
            // This button is pressed before the type is chosen. The next result, D000002, is not
            // among the Approved results above, so the status filter no longer applies.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(box).First(b => Grid.GetRow(b) == 5 && Grid.GetColumn(b) == 4)));
            // The parent "Warranty" is tapped first to reach its child "Warranty claim".
            Choose(box, 4, "Warranty", "Warranty claim");
            Assert.Equal(new[] { "D000002" }, Search(box, list));

            // the workflow icon: the report's workflow actions
            var wf = app.Ui(() => AppFixture.Find<RButton>(((ViewCell)AppFixture.Row(list, 0)).View).First());
            app.Click(wf);
            var dialog = Shown<ApplyHistoryDialog>();
            var actions = app.Ui(() => dialog.Data.Cast<ActionModel>().ToList());
            // The dialog shows one action for each entry in the stored report's ActionList.
            Assert.Equal(app.Store.Sw2.Report("D000002").ActionList.Count, actions.Count);
            Assert.Equal("Sato Ichiro", actions[0].actionUserName);
        }

        /// <summary>
        /// A push with mode "1" carries the document number and report type that the app should
        /// open.
        /// </summary>
        private static Dictionary<string, object> Push(string documentNo, string reportType) =>
            new Dictionary<string, object> { ["mode"] = "1", ["documentno"] = documentNo, ["reporttype"] = reportType, ["title"] = "SW2", ["body"] = "A report" };

        [Fact]
        public void Push_Mode1_LoggedIn_AsksThenOpensThatReport()
        {
            app.LogIn("sw2user");
            app.WaitForPage("TopPage");
            // a document the work list does not hold opens nothing; the one it holds opens
            AssertOpensReport("030", "D000002", () =>
            {
                // D999999 is not in the work list, so answering Button1 opens nothing and the loop
                // moves on. Only D000002 leads to the input page.
                foreach (var documentNo in new[] { "D999999", "D000002" })
                {
                    app.Ui(() => CrossPushNotification.Current.RaiseNotificationReceived(Push(documentNo, "030")));
                    var box = app.WaitForMessage(AppFixture.Text("sw2_push_open_report_input_msg"));
                    app.Click(app.Ui(() => box.FindByName<Button>("Button1")));
                    // The first question must be gone before the next push, or the next
                    // WaitForMessage could find the old box.
                    app.WaitUntil(() => !AppFixture.Find<MessageBox>(MainPage.Shared).Contains(box), "the question closed");
                }
            });
        }

        [Fact]
        public void Push_Mode1_LoggedOut_OpensThatReportAfterTheLogin()
        {
            // Showing the login page as root stands for being logged out when the push arrives.
            app.Ui(() => MainPage.Shared.ShowAsRoot("LoginPage"));
            app.WaitForPage("LoginPage");
            app.Ui(() => CrossPushNotification.Current.RaiseNotificationReceived(Push("D000006", "020")));
            // While logged out, the push only sets this global flag, and the login acts on it.
            Assert.True(GlobalData.openSw2ReportInputByPushNoti);
            AssertOpensReport("020", "D000006", () => app.LogIn("sw2user"));
            // The flag is cleared once the report has opened, so it does not carry over into later
            // tests.
            Assert.False(GlobalData.openSw2ReportInputByPushNoti);
        }

        [Fact]
        public void History_ScrollingToTheLastRow_LoadsTheNextPage()
        {
            // There are 22 extra finished reports for machine 50003, dated 2022-01-01 to
            // 2022-01-22. With its existing D000004 the history holds 23 reports, as the title
            // shows.
            var added = Enumerable.Range(1, 22).Select(i => new CyvoBex.Server.Handlers.Sw2Report
            {
                ReportId = 9000 + i, DocumentNo = "P" + i.ToString("000"), MachineId = 50003, ReportType = "010", Status = "99",
                CurrentPreviousStep = 3, Drafter = "sw2user", ApplyVoteDate = "2022-01-" + i.ToString("00"),
            }).ToList();
            app.Store.Sw2.Reports.AddRange(added);
            try
            {
                var page = OpenHistory("EX350-20001");
                var list = Named<RListViewX>(page, "lvData");
                // The first page holds 20 rows, so index 19 is its last row.
                app.WaitUntil(() => DocumentNos(list).Count == 20, "the first page");
                Assert.Equal(AppFixture.Text("Report_ScreenTitle") + "(23)", app.Ui(() => Named<TopBar>(page, "topBar").ScreenTitle));
                Reloaded(list, () => app.ScrollTo(list, 19));
                // After the next page loads, all 23 are listed, newest date first: P022 down to
                // P001, then D000004.
                Assert.Equal(added.Select(x => x.DocumentNo).Reverse().Append("D000004"), DocumentNos(list));
            }
            finally
            {
                // The added reports are removed by reference, even when an assertion fails, so the
                // shared store goes back to what the other tests expect.
                app.Store.Sw2.Reports.RemoveAll(added.Contains);
            }
        }

        [Fact]
        public void WorkList_NothingMatching_ShowsTheNoDataMessageAndNoList()
        {
            var (box, view) = OpenWorkList();
            // The first search has to finish before the serial is changed, or the reload could
            // hide the empty result.
            app.WaitUntil(() => DocumentNos(view.ListViewController).Count > 0, "the reports");
            app.Ui(() => box.SearchRangeKibanInput = "NO-SUCH-SERIAL");
            PressSearch(box);
            app.WaitForMessage(AppFixture.Text("MachineSearch_No_Machine"));
            // With nothing matching, the work list view is removed instead of being left empty.
            Assert.False(app.Ui(() => AppFixture.Find<WorkListView>(Page).Any()));
            // The title then has no count in brackets.
            Assert.Equal(AppFixture.Text("WorkList_ScreenTitle"), app.Ui(() => Named<TopBar>(Page, "topBar").ScreenTitle));
        }
    }
}
