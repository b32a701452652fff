/*
 * UI tests of login and account handling. Each test drives the running app through the shared
 * AppFixture: it opens LoginPage, types into entries found by their placeholder text, clicks
 * buttons and answers message boxes by their button names. It then checks GlobalData and the user
 * records in app.Store. All classes in the "app" collection share one fixture, and xUnit runs them
 * one at a time. Because of that, tests that change a user record save the old values and put them
 * back in a finally block. The helpers are meant to be used in order: OpenLogin, then TypeLogin,
 * then a wait for either a message or WaitForLogin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Host;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using Plugin.PushNotification;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>Login and account: log in, remember ID, system choice, password change and reset, terms, app link, push.</summary>
    [Collection("app")]
    public class LoginTests
    {
        /// <summary>
        /// Shared by the whole "app" collection. Its Store holds the user records the tests read
        /// and change, so a change left behind here is seen by later tests.
        /// </summary>
        private readonly AppFixture app;

        /// <summary>
        /// xUnit passes in the collection's single fixture instance.
        /// </summary>
        public LoginTests(AppFixture app)
        {
            this.app = app;
        }

        private void OpenLogin()
        {
            // app.Ui runs the call on the UI thread. The following wait makes sure the entries
            // that Type looks up belong to LoginPage and not to the page that was on top before.
            app.Ui(() => MainPage.Shared.ShowAsRoot("LoginPage"));
            app.WaitForPage("LoginPage");
        }

        /// <summary>Types into the entry of the page on top whose placeholder is the resource's text.</summary>
        private void Type(string placeholderKey, string text) =>
            app.Ui(() => AppFixture.Find<Entry>(MainPage.Shared.CurrentPage).First(e => e.Placeholder == AppFixture.Text(placeholderKey)).Text = text);

        /// <summary>
        /// The button is found by its name in the box, such as "Button0", "Button1" or "Button2".
        /// The lookup happens on the UI thread and the click goes through the fixture.
        /// </summary>
        private void Press(MessageBox box, string button) => app.Click(app.Ui(() => box.FindByName<Button>(button)));

        /// <summary>
        /// This does not wait for anything. Callers follow it with WaitForMessage for a refusal or
        /// WaitForLogin for a success.
        /// </summary>
        private void TypeLogin(string loginId, string password)
        {
            Type("Login_LoginID", loginId);
            Type("Login_Password", password);
            app.Click(app.ButtonOf<RButton>("Login_Button"));
        }

        private void WaitForLogin(string loginId)
        {
            // Checking LoginID as well as IsLogined keeps a session left over from another user
            // from satisfying the wait.
            app.WaitUntil(() => GlobalData.IsLogined && GlobalData.LoginID == loginId, "the login of " + loginId);
            app.WaitForPage("TopPage");
        }

        /// <summary>The app holds the session that the server opened for the user in that system.</summary>
        private void AssertSessionOf(string loginId, GlobalData.SystemFlgs system)
        {
            // The store record supplies the user number and token the server issued for each
            // system. The comparison is made on tuples so that one assertion covers both values.
            var user = app.Store.FindUser(loginId);
            Assert.Equal(system, GlobalData.SystemFlg);
            // Only the pair for the requested system is compared; the other system's fields are
            // not checked.
            if (system == GlobalData.SystemFlgs.CyvoBex)
                Assert.Equal((user.CyvobexUserNumber, user.CyvobexToken), (GlobalData.CyvobexUserNumber, GlobalData.CyvobexToken));
            else
                Assert.Equal((user.Sw2UserNumber, user.Sw2Token), (GlobalData.Sw2UserNumber, GlobalData.Sw2Token));
        }

        /// <summary>
        /// Three attempts run in order. First a normal login through the fixture, then a wrong
        /// password, then an empty password. The last two must each show their own message.
        /// </summary>
        [Fact]
        public void LogIn_RightPassword_LogsIn_WrongOrEmptyIsRefused()
        {
            app.LogIn("user01");
            AssertSessionOf("user01", GlobalData.SystemFlgs.CyvoBex);

            OpenLogin();
            TypeLogin("user01", "wrong");
            // WaitForMessage returns the box it found; here only its appearance matters.
            app.WaitForMessage(AppFixture.Text("Login_ID_Password_WrongMessage"));
            Assert.False(GlobalData.IsLogined);

            OpenLogin();
            TypeLogin("user01", "");
            app.WaitForMessage(AppFixture.Text("Login_UserId_Password_NullMessage"));
            // The page's runtime type name shows the app stayed on LoginPage.
            Assert.Equal("LoginPage", app.Ui(() => MainPage.Shared.CurrentPage.GetType().Name));
        }

        [Fact]
        public void RememberId_FillsTheFieldsOnTheNextLoginPage_PasswordOnlyWithTheBoxTicked()
        {
            // Two passes: user01 with the remember box ticked and user02 with it unticked. The
            // second pass also shows that the fields are refilled for the latest user and not the
            // first one.
            foreach (var (user, password, ticked) in new[] { ("user01", "pass01", true), ("user02", "pass02", false) })
            {
                OpenLogin();
                var box = app.Ui(() => AppFixture.Find<RCheckbox>(MainPage.Shared.CurrentPage).Single());
                // The box is tapped only when its state differs from the wanted one, so it ends up
                // at `ticked` whatever an earlier pass left it at.
                if (app.Ui(() => box.IsChecked) != ticked)
                    app.Tap(box);
                TypeLogin(user, password);
                WaitForLogin(user);

                OpenLogin();
                var page = app.Ui(() => MainPage.Shared.CurrentPage);
                Assert.Equal(user, app.Ui(() => page.FindByName<Entry>("UserEntry").Text));
                // A null Text is treated as "" so the unticked pass can expect an empty password.
                Assert.Equal(ticked ? password : "", app.Ui(() => page.FindByName<Entry>("PasswordEntry").Text ?? ""));
            }
        }

        /// <summary>
        /// The answer buttons differ by message. On the 3-day notice, Button1 opens the change
        /// page. On the expired notice, Button0 opens it and the login is left unfinished.
        /// </summary>
        [Fact]
        public void PasswordExpiring_OffersTheChange_Expired_OpensChangePasswordPage()
        {
            OpenLogin();
            TypeLogin("expire3", "pass01");
            Press(app.WaitForMessage(AppFixture.Text("Login_Change_Password_3Days_Message")), "Button1");
            app.WaitForPage("ChangePasswordPage");

            OpenLogin();
            TypeLogin("expired", "pass01");
            Press(app.WaitForMessage(AppFixture.Text("Login_Password_Expire_NoticeMessage")), "Button0");
            app.WaitForPage("ChangePasswordPage");
            Assert.False(GlobalData.IsLogined);
        }

        [Fact]
        public void PasswordExpiringIn7Days_LoginGoesOn_WithTheUsersSettings()
        {
            OpenLogin();
            TypeLogin("expire7", "pass01");
            // Button2 on the 7-day notice carries on with the login instead of changing the
            // password.
            Press(app.WaitForMessage(AppFixture.Text("Login_Change_Password_7Days_Message")), "Button2");
            WaitForLogin("expire7");
            AssertSessionOf("expire7", GlobalData.SystemFlgs.CyvoBex);
        }

        [Fact]
        public void ChangePassword_NewOneLogsIn_OldOneIsRefused()
        {
            var user = app.Store.FindUser("user02");
            // Both values are kept so the finally block can restore the shared record.
            var (password, expires) = (user.Password, user.PasswordExpires);
            try
            {
                // The expiry is set to a known date. After the change, the test expects it to have
                // moved to today plus Settings.PasswordValidDays.
                user.PasswordExpires = DateTime.Today.AddDays(10);
                OpenLogin();
                app.Click(app.ButtonOf<RButton>("Login_Srceen_ChangePassword_Button"));
                app.WaitForPage("ChangePasswordPage");
                Type("ChangePassword_LoginId", "user02");
                // The first attempt uses a wrong old password. It is answered with Button1 on the
                // confirmation and Button0 on error 1201, and the stored password must still be
                // "pass02".
                Type("ChangePassword_OldPassword", "wrong");
                Type("ChangePassword_NewPassword", "Changed#02");
                Type("ChangePassword_ConfirmPassword", "Changed#02");
                app.Click(app.ButtonOf<RButton>("ChangePassword_Resetting_Button"));
                Press(app.WaitForMessage(AppFixture.Text("ChangePassword_ConfirmMsg")), "Button1");
                Press(app.WaitForMessage(AppFixture.Text("ChangePassword_Error1201")), "Button0");
                Assert.Equal("pass02", user.Password);

                // Only the old password is retyped; the login ID and both new-password entries
                // keep the text from the first attempt.
                Type("ChangePassword_OldPassword", "pass02");
                app.Click(app.ButtonOf<RButton>("ChangePassword_Resetting_Button"));
                Press(app.WaitForMessage(AppFixture.Text("ChangePassword_ConfirmMsg")), "Button1");
                Press(app.WaitForMessage(AppFixture.Text("ChangePassword_Error1000")), "Button0");
                // A successful change returns the app to LoginPage.
                app.WaitForPage("LoginPage");
                Assert.Equal(DateTime.Today.AddDays(app.Store.Settings.PasswordValidDays), user.PasswordExpires);

                // The old password must now be refused and the new one accepted.
                TypeLogin("user02", "pass02");
                app.WaitForMessage(AppFixture.Text("Login_ID_Password_WrongMessage"));
                app.LogIn("user02", "Changed#02");
            }
            finally
            {
                (user.Password, user.PasswordExpires) = (password, expires);
            }
        }

        [Fact]
        public void ForgotPassword_MailedOneTimePassword_SetsANewPassword_WrongOneIsRefused()
        {
            var user = app.Store.FindUser("user02");
            // Only the password is restored afterwards; the OneTimePassword the server set stays
            // on the record.
            var password = user.Password;
            try
            {
                OpenLogin();
                app.Click(app.ButtonOf<RButton>("Login_Srceen_ForgotPassword_Button"));
                app.WaitForPage("ForgotPassword");
                Type("ChangePassword_LoginId", "user02");
                app.Click(app.ButtonOf<RButton>("ForgotPassword_Screen_Send_Button"));
                // The confirmation text is expected as three parts joined by blank lines. The
                // middle part is the user's address as the app masks it.
                var nl = Environment.NewLine + Environment.NewLine;
                Press(app.WaitForMessage(AppFixture.Text("ForgotPassword_ConfirmMsg") + nl + "use***@example.com" + nl + AppFixture.Text("ForgotPassword_ConfirmMailMsg")), "Button1");
                Press(app.WaitForMessage(AppFixture.Text("ForgotPassword_Msg1000")), "Button0");
                app.WaitForPage("ForgotOneTimePasswordPage");

                // The "x" prefix makes the typed code differ from the stored one whatever its
                // value, so this attempt must fail.
                Type("OneTimePassword", "x" + user.OneTimePassword);
                app.Click(app.ButtonOf<RButton>("Common_Ok"));
                Press(app.WaitForMessage(AppFixture.Text("OneTimePassword_Incorrect_Msg")), "Button0");
                Type("OneTimePassword", user.OneTimePassword);
                app.Click(app.ButtonOf<RButton>("Common_Ok"));
                // Only the correct code leads on to the reset page.
                app.WaitForPage("ForgotResetPasswordPage");

                Type("ChangePassword_NewPassword", "Reset#0002");
                Type("ChangePassword_ConfirmPassword", "Reset#0002");
                app.Click(app.ButtonOf<RButton>("Resetting"));
                Press(app.WaitForMessage(AppFixture.Text("Password_Setting_Confirm_Msg")), "Button1");
                Press(app.WaitForMessage(AppFixture.Text("Password_Reset_Msg")), "Button0");
                app.LogIn("user02", "Reset#0002");
            }
            finally
            {
                user.Password = password;
            }
        }

        /// <summary>
        /// The user "both" has accounts in two systems. The system-choice message must come up once
        /// before the usual confirmation, and the send must then leave a one-time password on the
        /// record.
        /// </summary>
        [Fact]
        public void ForgotPassword_UserOfTwoSystems_IsAskedForTheSystemOnce()
        {
            OpenLogin();
            app.Click(app.ButtonOf<RButton>("Login_Srceen_ForgotPassword_Button"));
            app.WaitForPage("ForgotPassword");
            Type("ChangePassword_LoginId", "both");
            app.Click(app.ButtonOf<RButton>("ForgotPassword_Screen_Send_Button"));
            // Button1 answers the system choice; which system it stands for is not checked here.
            Press(app.WaitForMessage(AppFixture.Text("Common_Error_SelectedServer")), "Button1");
            var nl = Environment.NewLine + Environment.NewLine;
            Press(app.WaitForMessage(AppFixture.Text("ForgotPassword_ConfirmMsg") + nl + "bot*@example.com" + nl + AppFixture.Text("ForgotPassword_ConfirmMailMsg")), "Button1");
            app.WaitForMessage(AppFixture.Text("ForgotPassword_Msg1000"));
            Assert.NotNull(app.Store.FindUser("both").OneTimePassword);
        }

        [Fact]
        public void TwoSystems_TheChosenOneIsLoggedInto()
        {
            OpenLogin();
            TypeLogin("both", "pass01");
            var box = app.WaitForMessage(AppFixture.Text("Common_Error_SelectedServer"));
            // The choice box's button is found by its text "SW2". The session is then checked
            // against the Sw2 number and token.
            app.Click(app.Ui(() => AppFixture.Find<Button>(box).First(b => b.Text == "SW2")));
            WaitForLogin("both");
            AssertSessionOf("both", GlobalData.SystemFlgs.SW2);
        }

        [Fact]
        public void Terms_OpenedFromLoginPage_ShowsItsPage_AndCloses()
        {
            OpenLogin();
            app.Click(app.ButtonOf<RButton>("TermCondition_Screen_Title"));
            app.WaitForPage("TermsAndConditionsPage");
            // The terms page loads a UrlWebViewSource whose Url is a path to a local file.
            var source = app.Ui(() => MainPage.Shared.CurrentPage.FindByName<WebView>("TermsView").Source as UrlWebViewSource);
            Assert.EndsWith("en_terms_conditions.html", source.Url);
            // The URL is passed as the assertion message so a failure shows which path was
            // missing.
            Assert.True(System.IO.File.Exists(source.Url), source.Url);
            app.Click(app.ButtonOf<RButton>("Common_Close"));
            app.WaitForPage("LoginPage");
        }

        /// <summary>
        /// Xamarin.Forms app links are sent straight to the Application. An unknown code must show
        /// a message and leave the app logged out, while a linked code logs its user in.
        /// </summary>
        [Fact]
        public void AppLink_ValidCode_LogsTheLinkedUserIn_InvalidCodeShowsTheError()
        {
            try
            {
                OpenLogin();
                // The query carries the code and the app name; "nope" matches no linked user.
                app.Ui(() => app.Host.App.SendOnAppLinkRequestReceived(new Uri("cyvobexapp://top?code=nope&apname=CYVOBEX")));
                Press(app.WaitForMessage(""), "Button0");
                app.WaitForPage("LoginPage");
                Assert.False(GlobalData.IsLogined);

                app.Ui(() => app.Host.App.SendOnAppLinkRequestReceived(new Uri("cyvobexapp://top?code=link-user01&apname=CYVOBEX")));
                WaitForLogin("user01");
                app.WaitForPage("TopPage");
                AssertSessionOf("user01", GlobalData.SystemFlgs.CyvoBex);
            }
            finally
            {
                // as the app's log-off does
                GlobalData.IsOpenViaURL = false;
                GlobalData.OpenUrl = null;
            }
        }

        [Fact]
        public void Push_ReceivedMessageShowsTitleAndBody_AndSetsTheBadge()
        {
            OpenLogin();
            // "dtcbadge" is passed as a string. The test expects the app to parse it into the
            // number 7 for the badge.
            var data = new Dictionary<string, object> { ["title"] = "DTC", ["body"] = "A new alert", ["dtcbadge"] = "7" };
            // Raising the event on the UI thread feeds the app's push handler as if the platform
            // had delivered a notification.
            app.Ui(() => CrossPushNotification.Current.RaiseNotificationReceived(data));
            var box = app.WaitForMessage("A new alert");
            Assert.Equal("DTC", box.Title);
            Assert.Equal(7, UIUtilsService.NotificationNumber);
            Press(box, "Button0");
        }

        [Fact]
        public void Push_NewTokenWhileLoggedIn_ReachesTheServer()
        {
            app.LogIn("user01");
            // The handler must send the new token to the server. The wait polls the store record
            // until DeviceToken holds it.
            app.Ui(() => CrossPushNotification.Current.RaiseTokenRefresh("token-login-test"));
            app.WaitUntil(() => app.Store.FindUser("user01").DeviceToken == "token-login-test", "the new token on the server");
        }
    }
}
