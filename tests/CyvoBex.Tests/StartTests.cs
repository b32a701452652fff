/*
 * Drives the running app, held by the AppFixture that the "app" collection shares, through
 * start-up, the version check on LoginPage and a resume after login. The tests assert on the
 * messages shown, the URLs handed to the launcher and GlobalData's login state. Each test changes
 * the fixture's server store only inside try/finally, so the next test in the collection finds the
 * store as it was.
 */
using System.Linq;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>Start-up, the version check and the re-check of the login on resume.</summary>
    [Collection("app")]
    public class StartTests
    {
        private readonly AppFixture app;

        public StartTests(AppFixture app)
        {
            this.app = app;
        }

        [Fact]
        public void Start_SplashEndsOnLoginPage_VersionAccepted()
        {
            // Zero means start-up raised no message at all, not even the new-version message.
            Assert.Equal(0, app.MessagesAtStart);
        }

        [Fact]
        public void VersionCheck_OlderThanServerWants_OffersTheStore()
        {
            // Sets a server minimum version the app does not meet, so showing LoginPage again as
            // root raises the new-version message.
            app.Store.Settings.MinAppVersion = "9.0.0";
            try
            {
                app.Ui(() => MainPage.Shared.ShowAsRoot("LoginPage"));
                var box = app.WaitForMessage(AppFixture.Text("Login_New_Version_AvailableMessage"));
                // Button0 of that message opens the store page, which the test checks by looking
                // for the app's store id in a URL the launcher opened.
                app.Ui(() => ((IButtonController)box.FindByName<Button>("Button0")).SendClicked());
                app.WaitUntil(() => Xamarin.Essentials.Launcher.Opened.Any(u => u.Contains("jp.co.seldenix.CyvoBexApp")), "the store page");
            }
            finally
            {
                // Sets the minimum version back even when the test fails, so the collection's
                // later tests meet no version message.
                app.Store.Settings.MinAppVersion = "1.8.0";
            }
        }

        [Fact]
        public void Resume_LoggedInWithExpiredPassword_ShowsExpiryNotice()
        {
            app.Ui(() => MainPage.Shared.ShowAsRoot("LoginPage"));
            app.WaitForPage("LoginPage");
            app.Ui(() =>
            {
                var page = (LoginPage)MainPage.Shared.CurrentPage;
                page.FindByName<REntry>("UserEntry").Text = "expire7";
                page.FindByName<REntry>("PasswordEntry").Text = "pass01";
                var login = AppFixture.Find<RButton>(page).First(b => b.Text == AppFixture.Text("Login_Button"));
                ((IButtonController)login).SendClicked();
            });
            // Logging in as expire7 first raises the seven-day password offer. Button2 lets the
            // login go on, as the wait on GlobalData below shows.
            var offer = app.WaitForMessage(AppFixture.Text("Login_Change_Password_7Days_Message"));
            app.Ui(() => ((IButtonController)offer.FindByName<Button>("Button2")).SendClicked());
            app.WaitUntil(() => GlobalData.IsLogined && GlobalData.LoginID == "expire7", "the login");

            var user = app.Store.FindUser("expire7");
            var expires = user.PasswordExpires;
            // With the stored expiry moved to yesterday, the login re-check run on resume finds an
            // expired password.
            user.PasswordExpires = System.DateTime.Today.AddDays(-1);
            try
            {
                app.Ui(() => app.Host.App.SendResume());
                var box = app.WaitForMessage(AppFixture.Text("Login_Password_Expire_NoticeMessage"));
                Assert.Equal(AppFixture.Text("Login_Password_Expire_Notice"), box.Title);
            }
            finally
            {
                // Restores the expiry read before the change, since the store's user is shared by
                // later tests.
                user.PasswordExpires = expires;
            }
        }
    }
}
