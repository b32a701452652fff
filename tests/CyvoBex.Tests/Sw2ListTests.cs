using System;
using System.Collections.Generic;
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

        private static Cell Row(ListView list, int index) => ((ITemplatedItemsView<Cell>)list).TemplatedItems[index];

        private List<Sw2ReportResultModel> Rows(RListViewX list) =>
            app.Ui(() => (list.ItemsSource as IEnumerable<object> ?? Enumerable.Empty<object>()).Cast<Sw2ReportResultModel>().ToList());

        // interim: until the search page lands
        private PageBase OpenHistory(long machineId)
        {
            app.LogIn("sw2user");
            app.Ui(() => MainPage.Shared.Show("Sw2ReportHistoryPage", MainPage.AnimationType.FaceInFaceOut, true,
                new Sw2MachineModel { machineId = machineId, machineNumber = "x", scmMachineNumber = "SCM" }));
            app.WaitForPage("Sw2ReportHistoryPage");
            return Page;
        }

        [Fact]
        public void History_ListsTheMachinesReports_SortsAndOpensOne()
        {
            var page = OpenHistory(50001);
            var list = app.Ui(() => page.FindByName<RListViewX>("lvData"));
            app.WaitUntil(() => Rows(list).Count == 3, "the history rows");
            Assert.Equal(new[] { "D000002", "D000001", "D000005" }, Rows(list).Select(r => r.documentNo));
            var sort = app.Ui(() => AppFixture.Find<RButton>(page).First(b => b.Text == AppFixture.Text("MachineSearch_HourMeter")));
            app.Click(sort);
            app.WaitUntil(() => Rows(list).First().documentNo != "D000002", "the sorted rows");
            var cell = (ViewCell)app.Ui(() => Row(list, 0));
            var icons = app.Ui(() => AppFixture.Find<Image>(cell.View).Select(i => ((FileImageSource)i.Source)?.File).ToList());
            Console.WriteLine(string.Join(",", icons));
            var labels = app.Ui(() => AppFixture.Find<Label>(cell.View).Select(i => i.Text).ToList());
            Console.WriteLine(string.Join(",", labels));
            int before = FirebaseLog.Events.Count;
            app.Ui(() => ((IListViewController)list).NotifyRowTapped(0, cell));
            app.WaitUntil(() => FirebaseLog.Events.Skip(before).Any(e => e.Contains("Sw2ReportInputPage")), "asked");
            Console.WriteLine(string.Join("\n", FirebaseLog.Events.Skip(before)));
        }
    
        [Fact]
        public void Menu_ListsAllowedReports_BlockedAtrShowsMessage()
        {
            app.LogIn("sw2user");
            app.Ui(() => MainPage.Shared.Show("Sw2ReportInputMenuPage", MainPage.AnimationType.FaceInFaceOut, true,
                new Sw2MachineModel { machineId = 50002, machineNumber = "EX200-10002", scmMachineNumber = "SCM-10002" }));
            app.WaitForPage("Sw2ReportInputMenuPage");
            var page = Page;
            var list = app.Ui(() => page.FindByName<RListViewX>("lvData"));
            app.WaitUntil(() => list.ItemsSource != null, "menu");
            var names = app.Ui(() => list.ItemsSource.Cast<Sw2ReportMenuModel>().Select(m => m.reportType + ":" + m.reportName + ":" + m.blockFlg).ToList());
            Console.WriteLine(string.Join("\n", names));
            var cell = (ViewCell)app.Ui(() => Row(list, 4));
            var label = app.Ui(() => AppFixture.Find<RLabel>(cell.View).First());
            Console.WriteLine(app.Ui(() => label.Text + " " + label.Tag));
            app.Ui(() => label.SendClicked());
            app.WaitForMessage(AppFixture.Text("Sw2_Report_Input_Block_Error_Msg"));
        }
    
        [Fact]
        public void Push_Mode1_LoggedIn_AsksThenOpensTheReport()
        {
            app.LogIn("sw2user");
            var data = new Dictionary<string, object> { ["mode"] = "1", ["documentno"] = "D000002", ["reporttype"] = "030", ["title"] = "SW2", ["body"] = "A report" };
            int before = FirebaseLog.Events.Count;
            app.Ui(() => Plugin.PushNotification.CrossPushNotification.Current.RaiseNotificationReceived(data));
            var box = app.WaitForMessage(AppFixture.Text("sw2_push_open_report_input_msg"));
            app.Click(app.Ui(() => box.FindByName<Button>("Button1")));
            app.WaitUntil(() => FirebaseLog.Events.Skip(before).Any(e => e.Contains("Sw2ReportInputPage")), "asked");
            Console.WriteLine(string.Join("\n", FirebaseLog.Events.Skip(before)));
        }
    }
}
