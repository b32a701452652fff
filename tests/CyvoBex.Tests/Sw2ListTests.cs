using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Host;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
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
        private readonly AppFixture app;

        public Sw2ListTests(AppFixture app)
        {
            this.app = app;
        }

        private PageBase Page => app.Ui(() => MainPage.Shared.CurrentPage);

        private List<T> Items<T>(ListView list) =>
            app.Ui(() => (list.ItemsSource as IEnumerable<object> ?? Enumerable.Empty<object>()).Cast<T>().ToList());

        private List<string> DocumentNos(ListView list) => Items<Sw2ReportResultModel>(list).Select(r => r.documentNo).ToList();

        /// <summary>
        /// Runs the action and checks that the app asked to open the report input page for the document:
        /// once that page exists (issue 17), the page on top and its parameter; before, the screen the app logs.
        /// </summary>
        private void AssertOpensReport(string documentNo, Action act)
        {
            int before = FirebaseLog.Events.Count;
            act();
            if (typeof(App).Assembly.GetType("CyvoBex.Pages.Sw2ReportInputPage") == null)
            {
                Func<int> asked = () => FirebaseLog.Events.Skip(before).Count(e => e.Contains("[screen_name, Sw2ReportInputPage]"));
                app.WaitUntil(() => asked() > 0, "the report input page asked for");
                Assert.Equal(1, asked());
            }
            else
            {
                app.WaitForPage("Sw2ReportInputPage");
                Assert.Equal(documentNo, ((Sw2RegisterReportInputParam)Page.InputParameter).DocumentNo);
            }
        }

        private static Dictionary<string, object> Push(string documentNo, string reportType) =>
            new Dictionary<string, object> { ["mode"] = "1", ["documentno"] = documentNo, ["reporttype"] = reportType, ["title"] = "SW2", ["body"] = "A report" };

        [Fact]
        public void Push_Mode1_LoggedIn_AsksThenOpensThatReport()
        {
            app.LogIn("sw2user");
            app.WaitForPage("TopPage");
            // a document the work list does not hold opens nothing; the one it holds opens
            AssertOpensReport("D000002", () =>
            {
                foreach (var documentNo in new[] { "D999999", "D000002" })
                {
                    app.Ui(() => CrossPushNotification.Current.RaiseNotificationReceived(Push(documentNo, "030")));
                    var box = app.WaitForMessage(AppFixture.Text("sw2_push_open_report_input_msg"));
                    app.Click(app.Ui(() => box.FindByName<Button>("Button1")));
                    app.WaitUntil(() => !AppFixture.Find<MessageBox>(MainPage.Shared).Contains(box), "the question closed");
                }
            });
        }

        [Fact]
        public void Push_Mode1_LoggedOut_OpensThatReportAfterTheLogin()
        {
            app.Ui(() => MainPage.Shared.ShowAsRoot("LoginPage"));
            app.WaitForPage("LoginPage");
            app.Ui(() => CrossPushNotification.Current.RaiseNotificationReceived(Push("D000006", "020")));
            Assert.True(GlobalData.openSw2ReportInputByPushNoti);
            AssertOpensReport("D000006", () => app.LogIn("sw2user"));
            Assert.False(GlobalData.openSw2ReportInputByPushNoti);
        }
    }
}
