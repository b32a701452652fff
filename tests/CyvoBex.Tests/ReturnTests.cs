using System;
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
    /// <summary>Returned machines: the alert list, return areas and return targets (issue 12).</summary>
    [Collection("app")]
    public class ReturnTests
    {
        private readonly AppFixture app;

        public ReturnTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>Logs in as user01 and opens the returned-machine screen from TopPage, waiting for its first list.</summary>
        private ReturnMachinePage OpenReturns()
        {
            app.LogIn("user01");
            app.Click(app.ButtonOf<RButton>("ReturnMachine_Screen_Title"));
            app.WaitForPage("ReturnMachinePage");
            var page = app.Ui(() => (ReturnMachinePage)MainPage.Shared.CurrentPage);
            app.WaitUntil(() => page.DataList.Count > 0, "the returned machines");
            return page;
        }

        private T Current<T>() where T : PageBase => app.Ui(() => (T)MainPage.Shared.CurrentPage);

        private T WithImage<T>(Element root, string file) where T : Button =>
            app.Ui(() => AppFixture.Find<T>(root).First(b => (b.ImageSource as FileImageSource)?.File == file));

        private static double[] Serials(System.Collections.IEnumerable rows) => rows.Cast<Machine>().Select(m => m.SerialNumber).ToArray();

        [Fact]
        public void Alerts_SearchByDateAndCustomer_SortPage_AndOpenDetail()
        {
            var page = OpenReturns();
            var list = app.Ui(() => AppFixture.Find<RListViewX>(page).Single());
            // the past month, newest first, ten a page
            Assert.Equal(100005, app.Ui(() => ((Machine)page.DataList[0]).SerialNumber));
            Assert.Equal(10, app.Ui(() => page.DataList.Count));
            Assert.Equal(AppFixture.Text("ReturnMachine_Screen_Title") + "(12)", app.Ui(() => AppFixture.Find<TopBar>(page).Single().ScreenTitle));
            app.ScrollTo(list, 9);
            app.WaitUntil(() => page.DataList.Count == 12, "the second page");

            app.Ui(() =>
            {
                var calendars = AppFixture.Find<RCalendar>(page).ToArray();
                calendars[0].SelectedDate = DateTime.Today.AddDays(-10);
                calendars[1].SelectedDate = DateTime.Today.AddDays(-2);
                AppFixture.Find<REntry>(page).Single().Text = "kansai";
            });
            app.Click(WithImage<RButton>(page, "gray_search_icon.png"));
            app.WaitUntil(() => page.DataList.Count == 2, "the search");
            Assert.Equal(new double[] { 100008, 100002 }, app.Ui(() => Serials(page.DataList)));

            app.Click(app.Ui(() => AppFixture.Find<RButton>(page).First(b => b.CommandParameter as string == "Serialnumber")));
            app.WaitUntil(() => ((Machine)page.DataList[0]).SerialNumber == 100002, "the sort by machine number");

            var serial = app.Ui(() => AppFixture.Find<RLabel>((ViewCell)AppFixture.Row(list, 1)).First(l => l.EnableTap));
            app.Tap(serial);
            app.WaitUntil(() => FirebaseLog.Events.Any(e => e.Contains("enter_screen") && e.Contains("MachineDetail") && e.Contains("SK75-E001")), "the request for MachineDetail");
        }

        [Fact]
        public void AreaWithoutCustomerName_ShowsThePagesMessage()
        {
            var page = OpenReturns();
            app.Click(WithImage<RButton>(page, "Area_Setting_button.png"));
            app.WaitForPage("ReturnMachineAreaPage");
            app.Click(app.ButtonOf<RButton>("Area_Register_Button"));
            app.WaitForPage("ReturnMachineAreaRegisterPage");
            var register = Current<ReturnMachineAreaRegisterPage>();
            app.Click(app.ButtonOf<RButton>("Area_Register_Button"));
            app.WaitForMessage(AppFixture.Text("ReturnMachine_Valid_Incorrect_Message"));
        }
    }
}
