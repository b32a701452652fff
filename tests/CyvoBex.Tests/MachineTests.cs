/*
 * UI tests of machine search (simple and advanced), machine detail, favourites and the Sw2 machine
 * detail, driven through the shared AppFixture. Most tests log in as user01, open a page from
 * TopPage's menu and compare the listed serials with those expected from the fixture's data.
 * Dispose writes user01's starting favourites back into the store. Open calls Dispose first, so
 * each test that opens a page through it starts from the same three favourites. The Sw2 test saves
 * and restores the machine record it changes, and the Favorites display test resets KibanSelect.
 */
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.MachineSearch;
using CyvoBex.Pages.UC.Sw2Report;
using MachinesListView = CyvoBex.Pages.UC.MachineSearch.MachinesListView;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>Machine search, machine detail, favourites and the Sw2 machine detail.</summary>
    [Collection("app")]
    public class MachineTests : System.IDisposable
    {
        /// <summary>
        /// These are user01's starting favourite machine numbers. Dispose copies them into a new
        /// List, so later edits to the store never touch this array.
        /// </summary>
        private static readonly double[] StartFavorites = { 100001, 100004, 100009 };
        private readonly AppFixture app;

        public MachineTests(AppFixture app)
        {
            // xUnit creates the class anew for each test and calls Dispose after it.
            this.app = app;
        }

        /// <summary>Other tests find user01's favourites as the data file has them.</summary>
        public void Dispose() => app.Ui(() => app.Store.Machines.Favorites["user01"] = new List<double>(StartFavorites));

        /// <summary>Logs user01 in with the favourites the data file starts with and opens a page from TopPage's menu.</summary>
        private T Open<T>(string buttonKey) where T : PageBase
        {
            // The reset happens before logging in, so the page loads the starting favourites and
            // not those a previous test saved.
            Dispose();
            app.LogIn("user01");
            // Menu buttons are found by their resource text inside stackSearchMachine, not by
            // name.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(MainPage.Shared.CurrentPage.FindByName<StackLayout>("stackSearchMachine"))
                .First(b => b.Text == AppFixture.Text(buttonKey))));
            // The page's type name is the name WaitForPage matches, so T also selects the page to
            // wait for.
            app.WaitForPage(typeof(T).Name);
            return app.Ui(() => (T)MainPage.Shared.CurrentPage);
        }

        /// <summary>The machine search after the search that user01's automatic search runs on opening (12 machines, 10 a page).</summary>
        private MachineSearch OpenSearch()
        {
            var page = Open<MachineSearch>("MachineSearch_ScreenTitle");
            // The automatic search fills only the first page of 10 rows.
            app.WaitUntil(() => page.Machines.Count == 10, "the automatic search");
            return page;
        }

        /// <summary>
        /// The serials come out in display order.
        /// </summary>
        private string[] Shown(MachineSearch page) => app.Ui(() => page.Machines.Cast<Machine>().Select(m => m.ManufacturerSerialNumber).ToArray());

        /// <summary>
        /// SequenceEqual polls for the exact order, so callers check sorting as well as the
        /// matches.
        /// </summary>
        private void WaitForList(MachineSearch page, params string[] serials) =>
            app.WaitUntil(() => Shown(page).SequenceEqual(serials), "the list " + string.Join(",", serials));

        private SimpleMachineSearchBox Box(MachineSearch page) => app.Ui(() => page.FindByName<SimpleMachineSearchBox>("SimpleSearchBox"));

        private AdvMachineSearchBox AdvBox(MachineSearch page) => app.Ui(() => page.FindByName<AdvMachineSearchBox>("AdvSearchBox"));

        private void Search(MachineSearch page, string keyword)
        {
            var box = Box(page);
            app.Ui(() => box.FindByName<Entry>("txtKeyword").Text = keyword);
            app.Click(app.Ui(() => box.FindByName<Button>("btnSearch")));
        }

        /// <summary>
        /// Single fails if the page holds anything but exactly one MachinesListView.
        /// </summary>
        private MachinesListView List(MachineSearch page) => app.Ui(() => AppFixture.Find<MachinesListView>(page).Single());

        /// <summary>
        /// The row's cell is cast to ViewCell to reach the view that holds its labels and check
        /// box.
        /// </summary>
        private View RowView(ListView list, int row) => app.Ui(() => ((ViewCell)AppFixture.Row(list, row)).View);

        /// <summary>
        /// Sorting makes the comparison independent of the order the store keeps.
        /// </summary>
        private List<double> ServerFavorites() => app.Ui(() => app.Store.Machines.FavoritesOf("user01").OrderBy(s => s).ToList());

        /// <summary>Answers the message on top with its OK (or Yes) button.</summary>
        private void Confirm(string messageKey)
        {
            var box = app.WaitForMessage(AppFixture.Text(messageKey));
            // Some messages show their OK as Button0 and others a Yes as Button1. Button0 is
            // pressed when visible; otherwise Button1.
            app.Click(app.Ui(() => box.FindByName<Button>(box.FindByName<Button>("Button0").IsVisible ? "Button0" : "Button1")));
        }

        [Fact]
        public void SimpleSearch_ShowsTheMatches_SortsByAColumn_MoreLoadsTheNextPage()
        {
            var page = OpenSearch();
            var list = List(page);
            // The title carries the total match count, 12, although only 10 rows are loaded.
            Assert.Equal(AppFixture.Text("MachineSearch_ScreenTitle") + "(12)", app.Ui(() => page.FindByName<TopBar>("topBar").ScreenTitle));
            // Scrolling to row 9, the last loaded one, makes the list fetch the second page, which
            // brings the count to 12.
            app.ScrollTo(app.Ui(() => list.ListViewController), 9);
            app.WaitUntil(() => page.Machines.Count == 12, "the second page");

            Search(page, "SK200");
            WaitForList(page, "SK200-A001", "SK200-A002", "SK200-A003");
            // The column button is picked by its CommandParameter. Sorting by hour meter moves
            // A002 ahead of A001.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(list).First(b => (string)b.CommandParameter == "HourMeter")));
            WaitForList(page, "SK200-A002", "SK200-A001", "SK200-A003");

            // the match type "ends with" (searchFlg 2)
            var box = Box(page);
            app.Click(app.Ui(() => box.FindByName<Button>("btnSearchType")));
            // Last() takes the most recently opened OptionSelection on the main page.
            var options = app.Ui(() => AppFixture.Find<ListView>(AppFixture.Find<OptionSelection>(MainPage.Shared).Last()).Single());
            app.TapRow(options, 2);
            Assert.Equal(AppFixture.Text("MatchType_Options_End"), app.Ui(() => box.FindByName<Button>("btnSearchType").Text));
            // Only one serial ends with "-A001".
            Search(page, "-A001");
            WaitForList(page, "SK200-A001");
        }

        [Fact]
        public void AdvancedSearch_OnlyMachinesMeetingEveryCriterion_AndARangeAroundAPlace()
        {
            var page = OpenSearch();
            app.Click(app.Ui(() => Box(page).FindByName<Button>("btnAdvCondition")));
            var adv = AdvBox(page);
            // Criteria are combined, so a machine is listed only if it meets the type, the
            // customer name and the hour-meter lower bound together.
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(adv).First(c => c.Text == AppFixture.Text("UC_Search_Excavator"))));
            app.Ui(() =>
            {
                // Both entries are set in one UI call before the search is clicked.
                adv.FindByName<Entry>("entryCustomerName").Text = "Sato";
                adv.FindByName<Entry>("entryHourMeterFrom").Text = "500";
            });
            app.Click(app.Ui(() => adv.FindByName<Button>("btnSearch")));
            // Sato's machines 100001 and 100002; 100012 runs 95 hours
            WaitForList(page, "SK200-A001", "SK200-A002");

            // 7 km around Tokyo station, picked on the map
            app.Click(app.Ui(() => adv.FindByName<Button>("btnClear")));
            // Clearing first drops the earlier criteria, so only the range and the picked position
            // apply.
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(adv).First(c => c.Text == AppFixture.Text("UC_Search_Range"))));
            app.Ui(() => adv.FindByName<Entry>("entryMachineSearchRange").Text = "7");
            app.Click(app.Ui(() => adv.FindByName<Button>("btnSimpleMap")));
            // The map picker is added to the main page, not the search page.
            app.WaitUntil(() => AppFixture.Find<MapSimple>(MainPage.Shared).Any(), "the map to pick a place");
            app.Ui(() => AppFixture.Find<MapSimple>(MainPage.Shared).First().FindByName<Map>("mapSimple").SendMapClicked(new Position(35.6812, 139.7671)));
            app.Click(app.Ui(() => adv.FindByName<Button>("btnSearch")));
            WaitForList(page, "SK135-B001", "SK200-A001", "SK200-A002", "SK350-C001");
            // A range search also switches the top bar to map view.
            Assert.Equal(TopBar.ViewTypeValues.Map, app.Ui(() => page.FindByName<TopBar>("topBar").ViewType));
        }

        [Fact]
        public void ARow_OpensMachineDetail_WithTheRowsItsPatternSwitchesOn()
        {
            var page = OpenSearch();
            // ListViewController is the inner ListView whose rows RowView reads.
            var list = app.Ui(() => List(page).ListViewController);
            // row 3 is 100003 (SK135-B001): items 1-17 on, a fuel-only model (items 8 and 10 are not shown)
            var row = RowView(list, 3);
            app.Tap(app.Ui(() => AppFixture.Find<RLabel>(row).First(l => l.Text == "SK135-B001")));
            app.WaitForPage("MachineDetail");
            var detail = app.Ui(() => (MachineDetail)MainPage.Shared.CurrentPage);
            // The detail rows load after the page appears, so the test waits for Data.
            app.WaitUntil(() => detail.Data != null, "the machine's rows");
            var rows = app.Ui(() => detail.Data.Cast<MachineDetail.RowItem>().ToDictionary(r => r.ColumnLabel, r => r.ColumnValue));
            var shown = new[] { 1, 2, 3, 4, 5, 6, 7, 9, 11, 12, 13, 14, 15, 16, 17 }.Select(n => AppFixture.Text("MachineDetail_LR" + n));
            // The expected labels are compared in order with the dictionary's keys, so both the
            // set and the order of rows are checked.
            Assert.Equal(shown, rows.Keys);
            Assert.Equal("C-0003", rows[AppFixture.Text("MachineDetail_LR1")]);
            Assert.Equal("SK135-B001", rows[AppFixture.Text("MachineDetail_LR2")]);
            Assert.Equal("SK135SR-5", rows[AppFixture.Text("MachineDetail_LR3")]);
            Assert.Equal("Tanaka Yard A", rows[AppFixture.Text("MachineDetail_LR14")]);
        }

        [Fact]
        public void FavouritesTickedInTheList_AreSaved_AndAFavouritesOnlySearchReturnsThem()
        {
            var page = OpenSearch();
            var list = app.Ui(() => List(page).ListViewController);
            // row 0 is 100010 (PV120-F001)
            var row = RowView(list, 0);
            // The row holds exactly one check box, the favourite tick.
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(row).Single()));
            app.Click(app.Ui(() => AppFixture.Find<RButton>(List(page)).First(b => b.Text == AppFixture.Text("Save_Favorites"))));
            Confirm("MachineSearch_SaveFavorite_Message");
            Confirm("UpdateComplete");
            // The saved list on the server gains 100010 next to the three starting favourites.
            Assert.Equal(new double[] { 100001, 100004, 100009, 100010 }, ServerFavorites());

            var adv = AdvBox(page);
            // Ticking "favourites only" in the advanced box and searching lists just the four
            // favourites.
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(adv).First(c => c.Text == AppFixture.Text("UC_Search_Favorite"))));
            app.Click(app.Ui(() => adv.FindByName<Button>("btnSearch")));
            WaitForList(page, "PV120-F001", "SK135-B002", "SK200-A001", "SK350-C001");
        }

        [Fact]
        public void ASearchWithNothingMatching_ShowsTheNoDataMessage()
        {
            var page = OpenSearch();
            Search(page, "NO-SUCH-MACHINE");
            // An empty result shows this message and leaves the list empty.
            app.WaitForMessage(AppFixture.Text("MachineSearch_No_Machine"));
            Assert.Empty(Shown(page));
        }

        [Fact]
        public void Sw2MachineDetail_ShowsTheMachine_SavesTheFavourite_AndChangesTheManagementState()
        {
            var machine = app.Ui(() => app.Store.Sw2.Machine("50002"));
            // FavoriteOf is copied with ToList so the restore puts back the original members
            // rather than the list the test changed.
            var saved = app.Ui(() => (machine.ManagementStateCode, machine.LastUpdateDate, machine.FavoriteOf.ToList()));
            try
            {
                Sw2Detail(machine);
            }
            finally
            {
                // Tuple deconstruction writes all three fields back in one UI call.
                app.Ui(() => (machine.ManagementStateCode, machine.LastUpdateDate, machine.FavoriteOf) = saved);
            }
        }

        /// <summary>The Sw2 report search from TopPage; the serial of the machine's row opens its detail.</summary>
        private Sw2MachineDetail OpenSw2Detail(string machineNumber)
        {
            app.Click(app.ButtonOf<RButton>("Report_ScreenTitle"));
            app.WaitForPage("Sw2ReportSearchPage");
            // An empty keyword search lists the Sw2 machines.
            app.Click(app.Ui(() => MainPage.Shared.CurrentPage.FindByName<SimpleMachineSearchBox>("SimpleSearchBox").FindByName<RButton>("btnSearch")));
            CyvoBex.Pages.UC.Sw2Report.MachinesListView view = null;
            // The assignment inside the condition keeps the found view for the steps below. The
            // wait ends only when the view exists and has its items.
            app.WaitUntil(() => (view = AppFixture.Find<CyvoBex.Pages.UC.Sw2Report.MachinesListView>(MainPage.Shared.CurrentPage).FirstOrDefault()) != null
                && view.ListViewController.ItemsSource != null, "the Sw2 machines");
            // FindIndex gives -1 when no machine has that number.
            var index = app.Ui(() => ((System.Collections.IEnumerable)view.ListViewController.ItemsSource).Cast<Sw2MachineModel>().ToList().FindIndex(m => m.machineNumber == machineNumber));
            // The serial is the row's tappable label (EnableTap).
            var serial = app.Ui(() => AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(view.ListViewController, index)).View).First(l => l.EnableTap));
            // SendClicked raises the label's click directly instead of going through a tap.
            app.Ui(() => serial.SendClicked());
            app.WaitForPage("Sw2MachineDetail");
            return app.Ui(() => (Sw2MachineDetail)MainPage.Shared.CurrentPage);
        }

        private void Sw2Detail(CyvoBex.Server.Handlers.Sw2Machine machine)
        {
            app.LogIn("sw2user");
            var page = OpenSw2Detail("EX200-10002");
            app.WaitUntil(() => page.Data != null, "the machine's rows");
            var rows = app.Ui(() => page.Data.Cast<Sw2MachineDetail.RowItem>().ToDictionary(r => r.ColumnLabel, r => r.ColumnValue));
            Assert.Equal("SCM-10002", rows[AppFixture.Text("Sw2_Serial_No")]);
            Assert.Equal("PIN0010002", rows[AppFixture.Text("Sw2_Pin_Machine_Number")]);
            Assert.Equal("Under repair", rows[AppFixture.Text("Sw2_Management_Status")]);

            // the favourite: ticked, the save button shows, saved
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(page).First(c => c.OnImageSource is FileImageSource f && f.File == "favorites_on.png")));
            // The tick marks the page as having an unsaved favourite change.
            Assert.True(app.Ui(() => page.isChangeFavorites));
            app.Click(app.ButtonOf<RButton>("Save_Favorites"));
            Confirm("MachineDetail_FavReg");
            Confirm("MachineDetail_FavSuccess");
            Assert.Equal(new[] { "sw2user" }, app.Ui(() => machine.FavoriteOf.ToArray()));

            // the management state: "Stored" chosen in the dialog and registered
            var statusRow = RowView(app.Ui(() => page.FindByName<ListView>("lvData")), 4);
            app.Click(app.Ui(() => AppFixture.Find<RButton>(statusRow).Single()));
            app.WaitUntil(() => AppFixture.Find<RegisterDialog>(MainPage.Shared).Any(), "the management state dialog");
            var dialog = app.Ui(() => AppFixture.Find<RegisterDialog>(MainPage.Shared).Single());
            // The tap goes to the parent view of grdCbx, which opens the list of states.
            app.Tap(app.Ui(() => dialog.FindByName<Grid>("grdCbx").Parent as View));
            var choices = app.Ui(() => AppFixture.Find<ListView>(AppFixture.Find<RComboboxList>(MainPage.Shared).Single()).Single());
            // The choice is found by name so the test does not depend on where "Stored" sits in
            // the list.
            var index = app.Ui(() => ((System.Collections.IEnumerable)choices.ItemsSource).Cast<RComboboxModel>().ToList().FindIndex(m => m.name == "Stored"));
            var stored = RowView(choices, index);
            app.Tap(app.Ui(() => AppFixture.Find<RGridLayout>(stored).Single()));
            Assert.Equal("Stored", app.Ui(() => dialog.selectedItem.name));
            app.Click(app.Ui(() => AppFixture.Find<RButton>(dialog).First(b => b.Text == AppFixture.Text("Sw2_Register"))));
            Confirm("Sw2_Register_Confirm_Msg");
            Confirm("MachineDetail_FavSuccess");
            // After registering, the store holds code "3" for the chosen state.
            Assert.Equal("3", app.Ui(() => machine.ManagementStateCode));

            // a second change in the same visit: the state cleared
            app.Click(app.Ui(() => AppFixture.Find<RButton>(RowView(app.Ui(() => page.FindByName<ListView>("lvData")), 4)).Single()));
            // A dialog from the first change can stay in the tree. The wait looks for one whose
            // parent is fully opaque, and Last() takes the newest.
            app.WaitUntil(() => AppFixture.Find<RegisterDialog>(MainPage.Shared).Any(d => d.Parent is VisualElement p && p.Opacity == 1), "the dialog again");
            dialog = app.Ui(() => AppFixture.Find<RegisterDialog>(MainPage.Shared).Last());
            // The clear button, found by its image, empties the selection, so registering sends no
            // state.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(dialog).First(b => (b.ImageSource as FileImageSource)?.File == "clear_button.png")));
            app.Click(app.Ui(() => AppFixture.Find<RButton>(dialog).First(b => b.Text == AppFixture.Text("Sw2_Register"))));
            Confirm("Sw2_Register_Confirm_Msg");
            Confirm("MachineDetail_FavSuccess");
            Assert.Null(app.Ui(() => machine.ManagementStateCode));

            // shown again from the server
            app.LogIn("sw2user");
            page = OpenSw2Detail("EX200-10002");
            app.WaitUntil(() => page.Data != null, "the machine's rows");
            Assert.Null(app.Ui(() => page.Machine.scmManagementState));
            // a favourite as loaded: nothing to save
            Assert.True(app.Ui(() => page.Machine.favoriteFlg && !page.isChangeFavorites));
        }

        [Fact]
        public void Favorites_ShowTheNumberTheDisplaySettingPicks_InItsOrder()
        {
            var user = app.Store.FindUser("user01");
            // This display setting picks the serial that DisplaySerialNumber shows. The finally
            // block puts back 0.
            user.KibanSelect = 2;
            try
            {
                var page = Open<FavoritesPage>("Favorites_ScreenTitle");
                app.WaitUntil(() => page.Favorites.Count == 3, "the favourites");
                Assert.Equal(new[] { "C-0001", "C-0004", "C-0009" }, app.Ui(() => page.Favorites.Cast<Machine>().Select(m => m.DisplaySerialNumber).ToArray()));
            }
            finally
            {
                user.KibanSelect = 0;
            }
        }

        [Fact]
        public void Favorites_ListsTheUsersFavourites_UntickAndSaveRemovesOne()
        {
            var page = Open<FavoritesPage>("Favorites_ScreenTitle");
            app.WaitUntil(() => page.Favorites.Count == 3, "the favourites");
            // These are user01's three starting favourites in the page's order.
            Assert.Equal(new[] { "SK135-B002", "SK200-A001", "SK350-C001" }, app.Ui(() => page.Favorites.Cast<Machine>().Select(m => m.DisplaySerialNumber).ToArray()));

            var row = RowView(app.Ui(() => page.FindByName<ListView>("lvData")), 1);
            // Unticking row 1 removes that machine; the server is left with 100004 and 100009.
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(row).First()));
            Assert.True(app.Ui(() => page.isChangeFavorites));
            app.Click(app.ButtonOf<RButton>("Save_Favorites"));
            Confirm("Favorites_Reg");
            Confirm("RemoveComplete");
            // The page reloads its list after the save, so the wait is for two rows.
            app.WaitUntil(() => page.Favorites.Count == 2, "the list after the save");
            Assert.Equal(new double[] { 100004, 100009 }, ServerFavorites());
        }
    }
}
