/*
 * Drives TopPage and the settings, display and log pages reached from it, the bottom bar, log off
 * and the back key, checking both the screens and the shared flags in GlobalData. OpenTop logs in
 * and waits for the first notices, Open presses a button found by its resource key and returns the
 * page then on top, and Confirm accepts a message with its Button1. The tests check the top page's
 * lists, badge counts, tabs and system selector, where a notice row and a document's PDF button
 * lead, that display settings are saved to the store and applied at the next login, and that
 * sending logs adds one entry to the store. The display test restores the user's settings in a
 * finally block, since the fixture is shared through the "app" collection.
 */
using System.Linq;
using CyvoBex.Host;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>TopPage, the settings, display and log pages, the bottom bar, log off and back.</summary>
    [Collection("app")]
    public class TopTests
    {
        /// <summary>
        /// Shared with the other tests of the "app" collection.
        /// </summary>
        private readonly AppFixture app;

        public TopTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>Logs in and waits for TopPage with its first load from topInfo.</summary>
        private TopPage OpenTop(string loginId = "user01")
        {
            app.LogIn(loginId);
            app.WaitForPage("TopPage");
            var page = app.Ui(() => (TopPage)MainPage.Shared.CurrentPage);
            app.WaitUntil(() => page.Notices.Count > 0, "the notices");
            return page;
        }

        /// <summary>
        /// Finds a named element of the given type under root.
        /// </summary>
        private T Named<T>(Element root, string name) => app.Ui(() => root.FindByName<T>(name));

        /// <summary>Opens a page of the settings by its button and waits for it.</summary>
        private PageBase Open(string resourceKey, string pageName)
        {
            app.Click(app.ButtonOf<RButton>(resourceKey));
            app.WaitForPage(pageName);
            return app.Ui(() => MainPage.Shared.CurrentPage);
        }

        /// <summary>
        /// Waits for the message whose text is the resource's and presses Button1, the button these
        /// tests use to accept.
        /// </summary>
        private void Confirm(string messageKey) =>
            app.Click(app.WaitForMessage(AppFixture.Text(messageKey)).FindByName<Button>("Button1"));

        [Fact]
        public void TopPage_ShowsNoticesNewsDocumentsAndReturnedMachines()
        {
            var page = OpenTop();
            var notices = Named<RListViewX>(page, "lvNotices");
            app.Ui(() =>
            {
                // The first page holds 20 notices, and the list shows all 20 of them.
                Assert.Equal(20, page.Notices.Count);
                Assert.Equal(20, ((System.Collections.IList)notices.ItemsSource).Count);
                // newest first: today 14:40 is machine 100002, shown by its manufacturer serial number
                var row = (ViewCell)AppFixture.Row(notices, 0);
                Assert.Contains(AppFixture.Find<RLabel>(row.View), l => l.Text == "SK200-A002");
                Assert.Equal(new[] { "2026-12-01", "2026-11-20", "2026-10-15" }, page.News.Select(n => n.NewsDate.Value.ToString("yyyy-MM-dd")));
                Assert.Equal(3, page.DocumentData.Count);
                Assert.Equal(3, page.ReturnMachineNoties.Count);
                // The total badge is the sum of the two: 5 + 2 = 7.
                Assert.Equal(5, page.DTCBadgeCnt);
                Assert.Equal(2, page.ReturnBadgeCnt);
                Assert.Equal(7, page.TotalBadgeCnt);
            });
        }

        [Fact]
        public void TopPage_ScrollingToTheLastNotice_LoadsTheNextPage()
        {
            var page = OpenTop();
            var notices = Named<RListViewX>(page, "lvNotices");
            // Scrolling to index 19, the last row of the first page, must load the next page: 20 +
            // 3 = 23.
            app.ScrollTo(notices, 19);
            app.WaitUntil(() => page.Notices.Count == 23 && ((System.Collections.IList)notices.ItemsSource).Count == 23, "the second page");
            // Scrolling to the last of the 23 rows and waiting half a second must load nothing
            // more, so 23 is the whole list.
            app.ScrollTo(notices, 22);
            System.Threading.Thread.Sleep(500);
            Assert.Equal(23, app.Ui(() => page.Notices.Count));
        }

        [Fact]
        public void TopPage_Tabs_SwitchSearchNotificationsAndLists()
        {
            var page = OpenTop();
            // The machine search stack is the one shown first.
            Assert.True(app.Ui(() => Named<StackLayout>(page, "stackSearchMachine").IsVisible));
            app.Click(Named<RButton>(page, "btnNotifications"));
            Assert.True(app.Ui(() => Named<Grid>(page, "notificationStack").IsVisible && !Named<StackLayout>(page, "stackSearchMachine").IsVisible));
            // Each notification tab shows its own stack; the dtc tab shows stackFavorites.
            foreach (var (tab, stack) in new[] { ("newsNotificationStack", "stackNews"), ("docsNotificationStack", "stackDocument"),
                ("returnMachineNotificationStack", "stackReturnMachine"), ("dtcNotificationStack", "stackFavorites") })
            {
                app.Tap(Named<StackLayout>(page, tab));
                Assert.True(app.Ui(() => Named<StackLayout>(page, stack).IsVisible), stack);
            }
            app.Click(Named<RButton>(page, "btnSearch"));
            Assert.True(app.Ui(() => Named<StackLayout>(page, "stackSearchMachine").IsVisible));
        }

        [Fact]
        public void TopPage_SystemSelector_SetsTheSystemFlag()
        {
            // Only the linked user shows the system selector.
            var page = OpenTop("linked");
            Assert.True(app.Ui(() => page.SystemSelectorShowFlg));
            app.Click(Named<RButton>(page, "btnSw2"));
            // Each selector button sets the global system flag at once.
            Assert.Equal(GlobalData.SystemFlgs.SW2, GlobalData.SystemFlg);
            Assert.True(app.Ui(() => Named<StackLayout>(page, "sw2Stack").IsVisible && !Named<StackLayout>(page, "cyvobexStack").IsVisible));
            app.Click(Named<RButton>(page, "btnCyvobex"));
            Assert.Equal(GlobalData.SystemFlgs.CyvoBex, GlobalData.SystemFlg);

            // Sw2 stopped while it is chosen: the app's disable process opens a new TopPage, on CyvoBex
            app.Click(Named<RButton>(page, "btnSw2"));
            app.Ui(() => MainPage.Shared.AppDisableProcess(CyvoBex.Services.ErrorCode.Sw2AppUseError));
            // Waits for a different TopPage instance whose notices have loaded, since the disable
            // process opens a new page.
            app.WaitUntil(() => MainPage.Shared.CurrentPage is TopPage top && top != page && top.Notices.Count > 0, "the new TopPage");
            page = app.Ui(() => (TopPage)MainPage.Shared.CurrentPage);
            Assert.Equal(GlobalData.SystemFlgs.CyvoBex, GlobalData.SystemFlg);
            Assert.True(app.Ui(() => Named<StackLayout>(page, "cyvobexStack").IsVisible && !Named<StackLayout>(page, "sw2Stack").IsVisible));
        }

        [Fact]
        public void TopPage_NoticeRow_OpensMachineDetailOfItsMachine()
        {
            var page = OpenTop();
            // Tapping the first notice must open the detail of its machine.
            app.TapRow(Named<RListViewX>(page, "lvNotices"), 0);
            app.WaitForPage("MachineDetail");
            Assert.Equal("SK200-A002", app.Ui(() => ((Machine)MainPage.Shared.CurrentPage.InputParameter).ManufacturerSerialNumber));
            // The tap must leave no row selected on the top page.
            Assert.Null(app.Ui(() => Named<RListViewX>(page, "lvNotices").SelectedItem));
        }

        [Fact]
        public void TopPage_DocumentPdfButton_OpensTheUrlAndLogsTheDownload()
        {
            var page = OpenTop();
            // The first document row holds a single button, the PDF one.
            var button = app.Ui(() => AppFixture.Find<RButton>(((ViewCell)AppFixture.Row(Named<RListViewX>(page, "lvDataDocument"), 0)).View).Single());
            Assert.True(app.Ui(() => button.IsVisible));
            app.Click(button);
            // PdfUtils.Opened and FirebaseLog.Events are read here as records of opened URLs and
            // logged events.
            app.WaitUntil(() => PdfUtils.Opened.Any(u => u.EndsWith("/documents/SK200_E101.pdf")), "the PDF");
            app.WaitUntil(() => FirebaseLog.Events.Any(e => e.Contains("pdf_download") && e.Contains("SK200_E101")), "the pdf_download event");
        }

        [Fact]
        public void DisplayPage_Save_StoresTheSettingsForTheNextLogin()
        {
            // The store's record for user01; the changes below are undone in finally.
            var user = app.Store.FindUser("user01");
            try
            {
                OpenTop();
                Open("Settings_ScreenTitle", "SettingPage");
                var page = Open("Settings_Display", "DisplayPage");
                app.Ui(() =>
                {
                    // Tapping the CustomerManagementNo option is stored as KibanSelect 2.
                    AppFixture.Find<RRadioButton>(page).Single(r => (string)r.CheckedValue == "CustomerManagementNo").OnTapped();
                    // Tapping each plain checkbox flips the two flags from 1 to 0.
                    foreach (var box in AppFixture.Find<RCheckbox>(page).Where(b => !(b is RRadioButton)))
                        box.OnTapped();
                    // The page's only text entry holds the search range distance.
                    AppFixture.Find<REntry>(page).Single().Text = "25";
                });
                app.Click(Named<RButton>(page, "Save_btn"));
                Confirm("Save_SettingsMessage");
                app.WaitForMessage(AppFixture.Text("UpdateComplete"));
                // The saved values land on the user's store record.
                Assert.Equal((2, 0, 25d, 0), (user.KibanSelect, user.CustomerNamePriority, user.SearchRangeDistance, user.AutoSearchFlg));

                // Logging in again reads the saved values into GlobalData.
                app.LogIn("user01");
                Assert.Equal(GlobalData.SearchSettings.CustomerManagementNo, GlobalData.SearchSetting);
                Assert.False(GlobalData.CustomerNamePrioritySetting);
                Assert.Equal("25", GlobalData.DefaultRangeSearchingDistance);
                Assert.False(GlobalData.AutoSearchFlg);
            }
            finally
            {
                (user.KibanSelect, user.CustomerNamePriority, user.SearchRangeDistance, user.AutoSearchFlg) = (0, 1, 10, 1);
            }
        }

        [Fact]
        public void LogPage_SendsTheAppLogs()
        {
            OpenTop();
            Open("Settings_ScreenTitle", "SettingPage");
            var page = (LogPage)Open("Settings_Logs", "LogPage");
            // The operation log text fills after the page opens.
            app.WaitUntil(() => !string.IsNullOrEmpty(page.operLogMsg), "the operation log");
            // the logs are the app's own, in its documents folder under its data folder
            Assert.NotEmpty(System.IO.Directory.GetFiles(System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("CYVOBEX_DATA_DIR"), "Documents", "Logs")));
            // The count before sending lets the test pick out exactly the new log entry.
            var before = app.Store.AppLogs.Count;
            app.Click(app.ButtonOf<RButton>("Log_SendLogs"));
            Confirm("Log_send");
            app.WaitForMessage(AppFixture.Text("Log_complete"));
            var log = app.Store.AppLogs.Skip(before).Single();
            Assert.Equal("user01", log.LoginId);
            // The sent log holds the name of the button's handler.
            Assert.Contains("btnLogClicked", log.OperatingLog);
        }

        [Fact]
        public void BottomBar_Home_ReplacesTheScreensWithTopPage()
        {
            OpenTop();
            var setting = Open("Settings_ScreenTitle", "SettingPage");
            Open("Settings_Logs", "LogPage");
            // The bottom bar of the log page, the current page.
            var bar = app.Ui(() => AppFixture.Find<BottomBar>(MainPage.Shared.CurrentPage).Single());
            app.Click(Named<RButton>(bar, "btnHome"));
            app.WaitForPage("TopPage");
            // Home leaves a single screen on the stack rather than pushing another.
            Assert.Single(app.Ui(() => MainPage.Shared.ScreenStack));
            Assert.Equal(GlobalData.Functions.Home, GlobalData.CurrentFuction);
            // The Home button's image is the active one named by its resource.
            Assert.Equal(AppFixture.Text("img_bottomBar_Home_Active_Button"), app.Ui(() => ((FileImageSource)Named<RButton>(bar, "btnHome").ImageSource).File));
        }

        [Fact]
        public void Logoff_ReturnsToLoginPageAndEndsTheSession()
        {
            var page = OpenTop();
            app.Click(app.ButtonOf<RButton>("Top_Screen_Logoff"));
            app.WaitForPage("LoginPage");
            Assert.False(GlobalData.IsLogined);
            // Log off also clears the chosen system.
            Assert.Null(GlobalData.SystemFlg);
        }

        [Fact]
        public void Back_ReturnsOnePage_AndOnTopPageLogsOut()
        {
            OpenTop();
            Open("Settings_ScreenTitle", "SettingPage");
            var display = Open("Settings_Display", "DisplayPage");
            // The top bar's back button returns one page, to the settings.
            app.Click(Named<RButton>(Named<TopBar>(display, "topBar"), "btnBack"));
            app.WaitForPage("SettingPage");
            app.Ui(() => MainPage.Shared.SendBackButtonPressed());
            app.WaitForPage("TopPage");
            // Back on TopPage logs out instead of leaving the app.
            app.Ui(() => MainPage.Shared.SendBackButtonPressed());
            app.WaitForPage("LoginPage");
            Assert.False(GlobalData.IsLogined);
        }

        /// <summary>
        /// A session opened by an app link (whose check, ssoParameterCheck, is the login's) must end with the back
        /// key as with Logoff: the login page must not log the link's user in again.
        /// </summary>
        [Fact]
        public void Back_OnTopPageOfALinkedSession_ForgetsTheLink()
        {
            OpenTop();
            app.Ui(() =>
            {
                // Marks the session as opened by an app link for user01 before pressing back.
                GlobalData.IsOpenViaURL = true;
                GlobalData.OpenUrl = new Commons.OpenAppURL("cyvobex://top?code=abc&apname=CYVOBEX") { loginID = "user01" };
                MainPage.Shared.SendBackButtonPressed();
            });
            app.WaitForPage("LoginPage");
            Assert.False(GlobalData.IsOpenViaURL);
            Assert.Null(GlobalData.OpenUrl);
            // Waits one second so that any message or second login from the link would have shown;
            // none must be visible.
            System.Threading.Thread.Sleep(1000);
            Assert.Empty(app.Ui(() => AppFixture.Find<MessageBox>(MainPage.Shared).Where(b => b.IsVisible).ToList()));
            Assert.False(GlobalData.IsLogined);
        }
    }
}
