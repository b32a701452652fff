/*
 * Drives SW2 report input: login (with the system choice for users of both systems), the machine
 * search, a machine's history and report menu, and the input page made of groups of field layouts
 * found by their row id. Helpers fill fields as a user does, through taps, dialogs and comboboxes
 * that fade in. They save through a tagged button, a confirm message, an optional workflow comment
 * and a closing success message. Tests read results back from the server store's Sw2 reports or
 * from the page reopened. Dispose removes every report a test added. Photo slots, the image editor
 * and the signature viewer are checked by decoding the saved files' pixels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Sw2Report;
using CyvoBex.Server.Handlers;
using SkiaSharp;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>SW2 report input: a new report saved, transferred and approved, copied, deleted; validation; read-only view; a photo edited, a signature drawn.</summary>
    [Collection("app")]
    public class Sw2InputTests : IDisposable
    {
        private readonly AppFixture app;
        /// <summary>
        /// xUnit builds a new instance for each test, so this snapshot holds the reports present
        /// just before that test ran.
        /// </summary>
        private readonly List<Sw2Report> reportsBefore;

        public Sw2InputTests(AppFixture app)
        {
            this.app = app;
            reportsBefore = app.Store.Sw2.Reports.ToList();
        }

        /// <summary>The reports a test made leave the server again, so the lists other tests read stay as they were.</summary>
        public void Dispose() => app.Store.Sw2.Reports.RemoveAll(r => !reportsBefore.Contains(r));

        /// <summary>
        /// Read through app.Ui on each access, so a page change is seen at once.
        /// </summary>
        private PageBase Page => app.Ui(() => MainPage.Shared.CurrentPage);

        private void LogIn(string loginId)
        {
            // Any id but "both" logs in through the fixture.
            if (loginId != "both")
            {
                app.LogIn(loginId);
                // "linked" must then switch TopPage to its SW2 menu before the SW2 buttons can be
                // reached.
                if (loginId == "linked")
                {
                    // a user of both systems turns TopPage to SW2
                    app.Click(app.Ui(() => Page.FindByName<RButton>("btnSw2")));
                    app.WaitUntil(() => Page.FindByName<StackLayout>("sw2Stack").IsVisible, "TopPage's SW2 menu");
                }
                return;
            }
            // a user of both systems chooses Sw2
            app.Ui(() => MainPage.Shared.ShowAsRoot("LoginPage"));
            app.WaitForPage("LoginPage");
            app.Ui(() =>
            {
                Page.FindByName<Entry>("UserEntry").Text = loginId;
                Page.FindByName<Entry>("PasswordEntry").Text = "pass01";
            });
            app.Click(app.ButtonOf<Button>("Login_Button"));
            var box = app.WaitForMessage(AppFixture.Text("Common_Error_SelectedServer"));
            // The SW2 button of that message sets the system. The login is done once GlobalData
            // holds the id and TopPage is shown.
            app.Click(app.Ui(() => AppFixture.Find<Button>(box).First(b => b.Text == "SW2")));
            app.WaitUntil(() => GlobalData.IsLogined && GlobalData.LoginID == loginId, "the login of " + loginId);
            app.WaitForPage("TopPage");
        }

        /// <summary>From TopPage: the report search, every machine, and the button of the machine's row in that column.</summary>
        private void OpenFromMachine(string loginId, string machineNumber, int column, string pageName)
        {
            LogIn(loginId);
            app.Click(app.ButtonOf<RButton>("Report_ScreenTitle"));
            app.WaitForPage("Sw2ReportSearchPage");
            app.Click(app.Ui(() => Page.FindByName<SimpleMachineSearchBox>("SimpleSearchBox").FindByName<RButton>("btnSearch")));
            MachinesListView view = null;
            // view is assigned inside the condition. The wait ends once the machine list view
            // exists and has a source.
            app.WaitUntil(() => (view = AppFixture.Find<MachinesListView>(Page).FirstOrDefault())?.ListViewController.ItemsSource != null, "the machines");
            // Finds the machine's row by its number.
            int index = app.Ui(() => view.ListViewController.ItemsSource.Cast<Sw2MachineModel>().ToList().FindIndex(m => m.machineNumber == machineNumber));
            // The column picks the row's button: HistoryOf passes 4 for the history and NewReport
            // passes 5 for the report menu.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(((ViewCell)AppFixture.Row(view.ListViewController, index)).View).First(b => Grid.GetColumn(b) == column)));
            app.WaitForPage(pageName);
        }

        private ListView HistoryOf(string loginId, string machineNumber)
        {
            OpenFromMachine(loginId, machineNumber, 4, "Sw2ReportHistoryPage");
            var list = app.Ui(() => Page.FindByName<RListViewX>("lvData"));
            // The condition is false while the source is null or empty, so the wait needs at least
            // one row.
            app.WaitUntil(() => list.ItemsSource?.Cast<object>().Any() == true, "the history");
            return list;
        }

        /// <summary>
        /// Used for both the history and the work list, whose rows are Sw2ReportResultModel.
        /// </summary>
        private static List<string> DocumentNos(ListView list) => list.ItemsSource.Cast<Sw2ReportResultModel>().Select(r => r.documentNo).ToList();

        /// <summary>A new report of that name from the report menu of the machine.</summary>
        private Sw2ReportInputPage NewReport(string reportName, string machineNumber = "EX200-10001")
        {
            OpenFromMachine("sw2user", machineNumber, 5, "Sw2ReportInputMenuPage");
            var menu = app.Ui(() => Page.FindByName<RListViewX>("lvData"));
            app.WaitUntil(() => menu.ItemsSource != null, "the menu");
            // The report name must match a menu row exactly; the clicked element is the row's
            // first label.
            int index = app.Ui(() => menu.ItemsSource.Cast<Sw2ReportMenuModel>().ToList().FindIndex(m => m.reportName == reportName));
            app.Ui(() => AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(menu, index)).View).First().SendClicked());
            return InputPage();
        }

        /// <summary>A stored report from the history of the machine.</summary>
        private Sw2ReportInputPage StoredReport(string documentNo, string loginId = "sw2user", string machineNumber = "EX200-10001")
        {
            var list = HistoryOf(loginId, machineNumber);
            app.TapRow(list, app.Ui(() => DocumentNos(list).IndexOf(documentNo)));
            return InputPage();
        }

        private Sw2ReportInputPage InputPage()
        {
            app.WaitForPage("Sw2ReportInputPage");
            var page = app.Ui(() => (Sw2ReportInputPage)Page);
            // The groups are added after the page is shown. Waiting for the first one keeps Field
            // lookups from running against an empty page.
            app.WaitUntil(() => page.FindByName<StackLayout>("stackContentView").Children.Count > 0, "the report's groups");
            return page;
        }

        /// <summary>
        /// Only InputGroupView children count. Each group's groupViewChild holds its field layouts.
        /// </summary>
        private IEnumerable<InputGroupView> Groups(Sw2ReportInputPage page) =>
            page.FindByName<StackLayout>("stackContentView").Children.OfType<InputGroupView>();

        /// <summary>
        /// Every field layout exposes its row model as an inputData property, which reflection
        /// reads from any layout type. The result is null when the type has no such property or it
        /// holds another type.
        /// </summary>
        private static Sw2ReportInputModel Model(View view) => view.GetType().GetProperty("inputData")?.GetValue(view) as Sw2ReportInputModel;

        /// <summary>The field of the page whose row id is id.</summary>
        private T Field<T>(Sw2ReportInputPage page, int id, int nth = 0) where T : View => app.Ui(() =>
            Groups(page).SelectMany(g => g.groupViewChild).OfType<T>().Where(v => Model(v).id == id).ElementAt(nth));

        /// <summary>
        /// Save buttons are told apart by Tag. The tests pair "0" with the temporary save, "1" with
        /// a draft transfer, "2" with the draft, "3" with the transfer and "6" with the approval
        /// confirm message.
        /// </summary>
        private RButton SaveButton(Sw2ReportInputPage page, string tag) =>
            app.Ui(() => AppFixture.Find<RButton>(page).First(b => b.Tag?.ToString() == tag));

        /// <summary>
        /// Only the first input view inside the layout gets the text.
        /// </summary>
        private void Type(View layout, string text) => app.Ui(() => AppFixture.Find<InputView>(layout).First().Text = text);

        /// <summary>
        /// The date is set through the layout's calendar and not typed.
        /// </summary>
        private void SetDate(InputDateLayout layout, DateTime date) => app.Ui(() => AppFixture.Find<RCalendar>(layout).First().SelectedDate = date);

        /// <summary>A dialog once its fade-in has ended.</summary>
        private T Shown<T>() where T : View
        {
            T found = null;
            // found is assigned in the condition and is the last match in the tree. Its parent's
            // opacity of 1 marks the end of the fade-in.
            app.WaitUntil(() => (found = AppFixture.Find<T>(MainPage.Shared).LastOrDefault()) != null && ((VisualElement)found.Parent).Opacity == 1, typeof(T).Name);
            return found;
        }

        /// <summary>Taps a row of a list whose rows take taps.</summary>
        private void TapCell(ListView list, int index) => app.Tap(app.Ui(() =>
        {
            var view = ((ViewCell)AppFixture.Row(list, index)).View;
            // A row's view is either the tappable grid itself or contains one.
            return view as RGridLayout ?? AppFixture.Find<RGridLayout>(view).First();
        }));

        /// <summary>Opens a combobox once it has the choice and taps the choice.</summary>
        private void Choose(InputComboboxLayout combobox, string name)
        {
            // A combobox's choices may be filled later, after another field's choice, so the wait
            // comes first.
            app.WaitUntil(() => (combobox.inputData.itemSource as List<RComboboxModel>)?.Any(r => r.name == name) == true, "the choices of " + combobox.inputData.title);
            // Tapping the container of grdCbx opens the choice list.
            app.Tap(app.Ui(() => (View)combobox.FindByName<Grid>("grdCbx").Parent));
            var combo = Shown<RComboboxList>();
            var list = app.Ui(() => combo.FindByName<ListView>("listView"));
            TapCell(list, app.Ui(() => list.ItemsSource.Cast<RComboboxModel>().ToList().FindIndex(r => r.name == name)));
            // Done when the model holds the choice and no choice list is left on the page.
            app.WaitUntil(() => (combobox.inputData.data as RComboboxModel)?.name == name && !AppFixture.Find<RComboboxList>(MainPage.Shared).Any(), "the choice " + name);
        }

        /// <summary>
        /// Confirm messages are answered with Button1; Save closes the success message with
        /// Button0.
        /// </summary>
        private void Answer(string messageKey, string button = "Button1")
        {
            var box = app.WaitForMessage(AppFixture.Text(messageKey));
            app.Click(app.Ui(() => box.FindByName<Button>(button)));
        }

        /// <summary>Saves with the button of that tag: confirms, writes the workflow comment (but for 0 and 1), and waits for the page to close.</summary>
        private void Save(Sw2ReportInputPage page, string tag, string confirmKey, string commentButtonKey = null)
        {
            var button = SaveButton(page, tag);
            // Fails at once on a hidden button, rather than clicking and then waiting for a
            // message that never comes.
            Assert.True(app.Ui(() => AppFixture.Shown(button)), "the save button " + tag + " is shown");
            app.Click(button);
            Answer(confirmKey);
            // Only saves that pass a comment button key open the comment dialog: the draft,
            // transfer and approval in these tests.
            if (commentButtonKey != null)
            {
                var comment = Shown<CommentInputView>();
                app.Ui(() => AppFixture.Find<Editor>(comment).First().Text = "comment " + tag);
                app.Click(app.Ui(() => AppFixture.Find<RButton>(comment).First(b => b.Text == AppFixture.Text(commentButtonKey))));
            }
            // Every save ends on the success message, with or without a comment.
            Answer("MachineDetail_FavSuccess", "Button0");
            // The input page closes after success, and the store holds the saved report.
            app.WaitUntil(() => MainPage.Shared.CurrentPage != page, "the page to close");
        }

        private List<FileAttachmentModel> MachinePhotos(Sw2ReportInputPage page) => app.Ui(() =>
            Groups(page).SelectMany(g => g.groupViewChild).OfType<StackLayout>().SelectMany(s => s.Children).OfType<InputFileGroupView>().First().ListFiles);

        /// <summary>Fills a warranty claim as a user does: header, customer search, cascades, failure, a part and the required photos.</summary>
        private void FillWarrantyClaim(Sw2ReportInputPage page)
        {
            Type(Field<InputTextLayout>(page, 1), "12.5");
            // Tapping field 2's checkbox sets it, and the reopened draft reads it as true.
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(Field<InputCheckboxTypeLayout>(page, 2)).First()));
            SetDate(Field<InputDateLayout>(page, 3), DateTime.Today.AddDays(-2));

            app.Click(app.Ui(() => AppFixture.Find<RButton>(Field<InputTextButtonLayout>(page, 22)).First(b => b.Text == AppFixture.Text("Sw2_Select"))));
            var customers = Shown<CustomerInfoDialog>();
            // Searching for Tanaka must list exactly one customer, and the tap picks it. The
            // reopened draft then shows C001 in field 22 and Tanaka Construction in field 23.
            app.Ui(() => customers.FindByName<Entry>("txtSearch").Text = "Tanaka");
            app.Click(app.Ui(() => customers.FindByName<RButton>("btnSearch")));
            app.WaitUntil(() => customers.dataList?.Count == 1, "the customers");
            TapCell(app.Ui(() => AppFixture.Find<ListView>(customers).First()), 0);

            // Field 15's choices are waited for inside Choose, since they may only be loaded after
            // field 14's choice.
            Choose(Field<InputComboboxLayout>(page, 14), "Japan");
            Choose(Field<InputComboboxLayout>(page, 15), "Tokyo");
            Type(Field<InputTextLayout>(page, 16), "Minato");
            Choose(Field<InputComboboxLayout>(page, 30), "Repaired");
            SetDate(Field<InputDateLayout>(page, 38), DateTime.Today.AddDays(-3));
            app.Ui(() =>
            {
                // Field 38 has both a date and a time layout. The time's two inputs are hour and
                // minute, so 9 and 30 give 9:30, read back as the date plus 9.5 hours.
                var time = AppFixture.Find<InputView>(Field<InputTimeLayout>(page, 38)).ToList();
                time[0].Text = "9";
                time[1].Text = "30";
            });
            Type(Field<InputTextLayout>(page, 43), "Boom hose burst");
            Type(Field<InputTextEditorLayout>(page, 44), "Oil leaking from the boom hose");
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(Field<InputCheckboxTypeLayout>(page, 49)).First()));
            Choose(Field<InputComboboxLayout>(page, 56), "Hydraulics");
            Choose(Field<InputComboboxLayout>(page, 57), "Boom cylinder");
            Choose(Field<InputComboboxLayout>(page, 58), "Oil leak");
            // the TP number follows from area, part and symptom
            app.WaitUntil(() => (Field<InputComboboxLayout>(page, 59).inputData.data as RComboboxModel)?.name == "A2P21C3", "the TP number");

            // a part: its name and price come from its number
            var line = app.Ui(() => AppFixture.Find<InputPartsInfoSubLayout>(Groups(page).SelectMany(g => g.groupViewChild).OfType<InputPartsInfoLayout>().First()).First());
            // The line's first button opens the parts dialog.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(line).First()));
            var dialog = Shown<PartsInformationDialog>();
            Type(app.Ui(() => AppFixture.Find<InputBarcodeLayout>(dialog).First()), "YN01V00005F1");
            // The grey search icon's button looks the typed number up.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(dialog).First(b => (b.ImageSource as FileImageSource)?.File == "search_gray_icon.png")));
            app.WaitUntil(() => dialog.partsInfoItem.partsNameItem.data as string == "Hydraulic hose" && dialog.partsInfoItem.listPriceItem.data?.ToString() == "5200", "the part's name and price");
            // The quantity goes into the dialog's text layout bound to entryQtyItem.
            Type(app.Ui(() => AppFixture.Find<InputTextLayout>(dialog).First(l => l.inputData == dialog.partsInfoItem.entryQtyItem)), "2");
            app.Click(app.Ui(() => AppFixture.Find<RButton>(dialog).First(b => b.Text == AppFixture.Text("Sw2_Register"))));
            // The registered part shows up in the report's parts line.
            app.WaitUntil(() => line.inputData.partsName == "Hydraulic hose", "the part in its line");

            // the photos the report asks for, from the picker
            var photo = AppFixture.Jpeg(SKColors.Red, 8, 8);
            foreach (var slot in FileSlots(page).Where(l => l.inputData.isRequired))
                PickPhoto(slot, photo);
        }

        /// <summary>Opens the report's group that holds a T, as a user does; the T once shown.</summary>
        private T OpenGroupWith<T>(Sw2ReportInputPage page) where T : View
        {
            // The group is found by a T among its children or below them, since its content may be
            // closed.
            var group = app.Ui(() => Groups(page).First(g => g.groupViewChild.Any(v => v is T || AppFixture.Find<T>(v).Any())));
            // The group's btnDisplay opens it, after which the T can be found inside the group.
            app.Click(app.Ui(() => group.FindByName<RButton>("btnDisplay")));
            T found = null;
            app.WaitUntil(() => (found = AppFixture.Find<T>(group).FirstOrDefault()) != null, "the open group");
            return found;
        }

        /// <summary>The slots of the report's first file group, once opened.</summary>
        private List<InputFileAttachmentLayout> FileSlots(Sw2ReportInputPage page)
        {
            var files = OpenGroupWith<InputFileGroupView>(page);
            // The file group has its own btnDisplay that shows its slots before they are read.
            app.Click(app.Ui(() => files.FindByName<RButton>("btnDisplay")));
            return app.Ui(() => files.GetStackViewFile().Children.OfType<InputFileAttachmentLayout>().ToList());
        }

        /// <summary>Picks the photo into the slot from the gallery (the picker's stand-in returns CYVOBEX_PICK_FILE).</summary>
        private void PickPhoto(InputFileAttachmentLayout slot, string photo)
        {
            // Keeps the variable's old value, which may be null, to put back afterwards.
            var before = Environment.GetEnvironmentVariable("CYVOBEX_PICK_FILE");
            // The picker returns the file named by CYVOBEX_PICK_FILE.
            Environment.SetEnvironmentVariable("CYVOBEX_PICK_FILE", photo);
            try
            {
                app.Click(app.Ui(() => slot.FindByName<RButton>("btnPickPhoto")));
                // Done once the slot's model marks the photo as taken.
                app.WaitUntil(() => slot.inputData.isTakenPhoto, "the photo of " + slot.inputData.title);
            }
            finally
            {
                // Restored even on failure, so no later pick reads this photo.
                Environment.SetEnvironmentVariable("CYVOBEX_PICK_FILE", before);
            }
        }

        /// <summary>A free patrol report saved temporarily: its drafter may still edit or delete it.</summary>
        private Sw2Report TemporarilySavedPatrol()
        {
            var page = NewReport("Free patrol");
            // Only the title field 43 is filled before the temporary save.
            Type(Field<InputTextLayout>(page, 43), "Patrol");
            Save(page, "0", "Sw2_Report_Input_Save_Temp_Confirm_Msg");
            // Save has waited for the page to close, so the new report is the store's last.
            return app.Store.Sw2.Reports.Last();
        }

        [Fact]
        public void NewReport_SavedAsDraft_IsListed_AndReopensWithItsValuesAndPhotos()
        {
            var page = NewReport("Warranty claim");
            FillWarrantyClaim(page);
            Save(page, "2", "Sw2_Report_Input_Save_Draft_Confirm_Msg", "Sw2_Draft");
            var report = app.Store.Sw2.Reports.Last();
            // A draft of a warranty claim is stored with type 030 and status 01 under its drafter.
            Assert.Equal(("030", "01", "sw2user"), (report.ReportType, report.Status, report.Drafter));
            Assert.Equal("Draft", (string)report.ActionList.Last()["actionStatus"]);
            Assert.Equal("comment 2", (string)report.ActionList.Last()["note"]);
            // Three entries of appFileList have a path: the photos FillWarrantyClaim picked.
            Assert.Equal(3, report.Fields["appFileList"].AsArray().Count(f => f["appFilePath"] != null));

            LogIn("sw2user");
            app.Click(app.ButtonOf<RButton>("WorkList_ScreenTitle"));
            app.WaitForPage("Sw2WorkListPage");
            var box = app.Ui(() => Page.FindByName<Sw2WorkListSearchBox>("AdvSearchBox"));
            app.WaitUntil(() => box.reportStatusData != null && box.reportTypeData != null, "the search box's lists");
            // The work list search runs with the box's default criteria once its lists are loaded.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(box).First(b => b.Text == AppFixture.Text("UC_Search_Search"))));
            app.WaitUntil(() => AppFixture.Find<WorkListView>(Page).FirstOrDefault() is WorkListView work
                && DocumentNos(AppFixture.Find<ListView>(work).First()).Contains(report.DocumentNo), "the report in the work list");

            // Reopens the draft from the machine's history to check every value as stored.
            page = StoredReport(report.DocumentNo);
            app.Ui(() =>
            {
                Assert.Equal("12.5", Field<InputTextLayout>(page, 1).inputData.data.ToString());
                Assert.Equal(true, Field<InputCheckboxTypeLayout>(page, 2).inputData.data);
                Assert.Equal("C001", Field<InputTextButtonLayout>(page, 22).inputData.data);
                Assert.Equal("Tanaka Construction", Field<InputTextLayout>(page, 23).inputData.data);
                Assert.Equal("Tokyo", ((RComboboxModel)Field<InputComboboxLayout>(page, 15).inputData.data).name);
                // The date and the 9:30 time come back together as one DateTime.
                Assert.Equal(DateTime.Today.AddDays(-3).AddHours(9.5), Field<InputDateLayout>(page, 38).inputData.data);
                Assert.Equal(30, ((TimeModel)Field<InputTimeLayout>(page, 38).inputData.data).minute);
                Assert.Equal("Oil leak", ((RComboboxModel)Field<InputComboboxLayout>(page, 58).inputData.data).name);
                Assert.Equal("A2P21C3", ((RComboboxModel)Field<InputComboboxLayout>(page, 59).inputData.data).name);
                var part = Groups(page).SelectMany(g => g.groupViewChild).OfType<InputPartsInfoLayout>().First().inputData.Single();
                Assert.Equal(("YN01V00005F1", "Hydraulic hose", "5200", "2"), (part.partsNumber, part.partsName, part.listPriceItem.data.ToString(), part.entryQtyItem.data.ToString()));
            });
            // The photos are downloaded after the page opens, so the test waits for three of them.
            app.WaitUntil(() => MachinePhotos(page).Count(f => f.isTakenPhoto) == 3, "the photos downloaded");
            // made on the phone, the draft stays its drafter's to continue: save, transfer and delete are offered
            Assert.True(app.Ui(() => new[] { "0", "1", "2" }.All(tag => SaveButton(page, tag).IsVisible) && page.FindByName<RButton>("btnDeleteReport").IsVisible));
        }

        [Fact]
        public void Transfer_ThenApproval_MoveTheReportThroughTheWorkflow()
        {
            var page = NewReport("Warranty claim");
            FillWarrantyClaim(page);
            // A draft transfer is saved without a comment and moves the report to status 03.
            Save(page, "1", "Sw2_Report_Input_Save_DraftTransfer_Confirm_Msg");
            var report = app.Store.Sw2.Reports.Last();
            Assert.Equal("03", report.Status);
            // made on the phone it is outside the system, whose steps alone the phone transfers and approves: the system takes it in
            report.SystemTargetFlg = 1;

            // the service center's step: the drafter's files come back, the transfer registers the edits
            page = StoredReport(report.DocumentNo, "linked");
            app.WaitUntil(() => MachinePhotos(page).Count(f => f.isTakenPhoto) == 3, "the photos");
            Assert.False(app.Ui(() => SaveButton(page, "6").IsVisible));
            Save(page, "3", "Sw2_Report_Input_Save_Transfer_Confirm_Msg", "Sw2_Transfer");
            // The transfer moves the report to 06 with its action and comment.
            Assert.Equal(("06", "Edit and transfer", "comment 3"), (report.Status, (string)report.ActionList.Last()["actionStatus"], (string)report.ActionList.Last()["note"]));

            // both is offered approval but not transfer.
            page = StoredReport(report.DocumentNo, "both");
            app.WaitUntil(() => MachinePhotos(page).Count(f => f.isTakenPhoto) == 3, "the photos");
            Assert.False(app.Ui(() => SaveButton(page, "3").IsVisible));
            Save(page, "6", "Sw2_Report_Input_Save_Approval_Confirm_Msg", "Sw2_approval");
            // Approval moves the report to 99.
            Assert.Equal(("99", "Approve"), (report.Status, (string)report.ActionList.Last()["actionStatus"]));
        }

        [Fact]
        public void Copy_OfAStoredCampaignReport_IsSavedAsANewReport()
        {
            var original = app.Store.Sw2.Report("D000005");
            var page = StoredReport("D000005");
            var copy = app.Ui(() => AppFixture.Find<RButton>(page).First(b => (b.ImageSource as FileImageSource)?.File == "copy_icon.png"));
            // The stored report offers copy but no temporary save until it is copied.
            Assert.True(app.Ui(() => copy.IsVisible && !SaveButton(page, "0").IsVisible));
            app.Click(copy);
            Answer("Sw2_Report_Copy_Report_Confirm_Msg");
            // After the copy is confirmed, the same page becomes an editable new report with the
            // stored values.
            app.WaitUntil(() => SaveButton(page, "0").IsVisible, "the copy to edit");
            Assert.Equal("3", app.Ui(() => Field<InputTextLayout>(page, 1).inputData.data.ToString()));
            Type(Field<InputTextLayout>(page, 43), "Seal replaced again");
            Save(page, "0", "Sw2_Report_Input_Save_Temp_Confirm_Msg");

            var report = app.Store.Sw2.Reports.Last();
            Assert.NotSame(original, report);
            // The copy keeps type 060 and the hours 3, takes the new title and is saved with
            // status 00 as a new object.
            Assert.Equal(("060", "00", "Seal replaced again", 3), (report.ReportType, report.Status, (string)report.Fields["matterName"], (int)report.Fields["hours"]));
            // The stored report keeps its own title.
            Assert.Equal("Seal replacement", (string)original.Fields["matterName"]);
        }

        [Fact]
        public void Delete_OfATemporarilySavedReport_TakesItOutOfTheHistory()
        {
            var report = TemporarilySavedPatrol();
            var page = StoredReport(report.DocumentNo);
            var trash = app.Ui(() => page.FindByName<RButton>("btnDeleteReport"));
            // The drafter is offered delete on a temporarily saved report.
            Assert.True(app.Ui(() => trash.IsVisible));
            app.Click(trash);
            Answer("Sw2_report_delete_confirm_msg");
            app.WaitUntil(() => MainPage.Shared.CurrentPage != page, "the page to close");
            // The report leaves the store and no longer shows in the machine's history.
            Assert.DoesNotContain(report, app.Store.Sw2.Reports);
            var history = HistoryOf("sw2user", "EX200-10001");
            Assert.DoesNotContain(report.DocumentNo, app.Ui(() => DocumentNos(history)));
        }

        [Fact]
        public void Save_WithARequiredFieldEmpty_NamesIt_ScrollsToIt_AndRegistersNothing()
        {
            var page = NewReport("Warranty claim");
            // Only field 1 is filled, so the required inspection date stays empty.
            Type(Field<InputTextLayout>(page, 1), "3");
            var scrolledTo = new List<double>();
            // Records the Y of each scroll the page requests.
            app.Ui(() => ((IScrollViewController)page.FindByName<ScrollView>("RootScroller")).ScrollToRequested += (s, e) => scrolledTo.Add(e.ScrollY));
            // The report count before the save, compared after the refusal.
            int reports = app.Store.Sw2.Reports.Count;

            app.Click(SaveButton(page, "2"));
            // The message adds, on a new line, the empty field's group and field name in brackets.
            app.WaitForMessage(AppFixture.Text("Anketo_validate_question") + Environment.NewLine
                + "[ " + AppFixture.Text("Sw2_Machine_Info") + " " + AppFixture.Text("Sw2_Inspection_Date") + " ]");
            // the field's group is closed: the page scrolls to the group
            Assert.Equal(new[] { app.Ui(() => Groups(page).First().Y) }, scrolledTo);
            Assert.Equal(reports, app.Store.Sw2.Reports.Count);
        }

        [Fact]
        public void StoredReport_OfAnotherStep_IsReadOnly_WithItsInspectionResults()
        {
            var page = StoredReport("D000001");
            app.Ui(() =>
            {
                // No tagged save button, copy or trash button is visible.
                Assert.DoesNotContain(AppFixture.Find<RButton>(page), b => b.IsVisible && (b.Tag != null
                    || new[] { "copy_icon.png", "trash_icon.png" }.Contains((b.ImageSource as FileImageSource)?.File)));
                var fields = Groups(page).SelectMany(g => g.groupViewChild).Select(Model).Where(m => m != null).ToList();
                // Of all fields with a model, only field 25 stays enabled.
                Assert.Equal(new[] { 25 }, fields.Where(m => m.isEnable).Select(m => m.id));
                Assert.Equal("2.5", fields.First(m => m.id == 1).data.ToString());
                Assert.Equal("Tanaka Construction", fields.First(m => m.id == 23).data);
                var results = AppFixture.Find<InputComboboxLayout>(Groups(page).SelectMany(g => g.groupViewChild).OfType<InputCheckboxListLayout>().Single())
                    .Select(c => (c.inputData.title, ((RComboboxModel)c.inputData.data).name, c.inputData.isEnable));
                // Each inspection result shows its stored choice and is disabled.
                Assert.Equal(new[] { ("Engine oil level", "OK", false), ("Coolant level", "OK", false), ("Hydraulic oil level", "NG", false), ("Hose condition", "OK", false) }, results);
            });
        }

        [Fact]
        public void Save_OfAReportChangedMeanwhile_IsRefused_AndKeepsTheStoredValues()
        {
            var report = TemporarilySavedPatrol();
            var page = StoredReport(report.DocumentNo);
            Type(Field<InputTextLayout>(page, 43), "Second patrol");
            // A newer LastUpdateDate on the server makes the page's copy out of date.
            report.LastUpdateDate = report.LastUpdateDate.AddSeconds(1); // another save meanwhile
            app.Click(SaveButton(page, "0"));
            Answer("Sw2_Report_Input_Save_Temp_Confirm_Msg");
            app.WaitForMessage(AppFixture.Text("Sw2_Error_Data_Changed"));
            // The stored title stays unchanged, and the page stays open after the error.
            Assert.Equal("Patrol", (string)report.Fields["matterName"]);
            Assert.Same(page, app.Ui(() => MainPage.Shared.CurrentPage));
        }

        [Fact]
        public void Campaign_Chosen_FillsItsReason_AndAsksForItsFiles()
        {
            var page = NewReport(AppFixture.Text("Sw2_CMP_SWC"));
            // Before a campaign is chosen, the machine photos are the two default slots.
            Assert.Equal(new[] { "Machine plate", "Hour meter" }, MachinePhotos(page).Select(f => f.title));
            app.Click(app.Ui(() => AppFixture.Find<RButton>(Field<InputTextButtonLayout>(page, 36)).First(b => b.Text == AppFixture.Text("Sw2_Select"))));
            var dialog = Shown<CampaignDialog>();
            // Taps the dialog's first campaign.
            TapCell(app.Ui(() => AppFixture.Find<ListView>(dialog).First()), 0);
            app.WaitUntil(() => Field<InputTextButtonLayout>(page, 36).inputData.data as string == "C-2024-02", "the campaign");
            // Choosing the campaign fills its reason into field 37.
            Assert.Equal("Update controller software", app.Ui(() => Field<InputTextLayout>(page, 37).inputData.data));
            // the campaign's own files: its second photo is required
            app.WaitUntil(() => MachinePhotos(page)[1].title == "Controller version screen", "the campaign's files");
            Assert.True(app.Ui(() => MachinePhotos(page)[1].isRequired));
        }

        /// <summary>
        /// Each channel must be within 60 of the target: (200, 10, 30) is near red (255, 0, 0).
        /// </summary>
        private static bool Near(SKColor c, int r, int g, int b) => Math.Abs(c.Red - r) < 60 && Math.Abs(c.Green - g) < 60 && Math.Abs(c.Blue - b) < 60;

        /// <summary>The shown button (its whole branch visible) that matches.</summary>
        private T Visible<T>(Element root, Func<T, bool> match) where T : View => app.Ui(() => AppFixture.Find<T>(root).First(v =>
        {
            // Walks from the view up to root. A hidden ancestor rules the view out, since a
            // visible button inside a hidden panel cannot be pressed.
            for (Element e = v; e != null && e != root; e = e.Parent)
                if (e is VisualElement ve && !ve.IsVisible)
                    return false;
            return match(v);
        }));

        /// <summary>
        /// Raises the button's click directly through its controller.
        /// </summary>
        private void Press(View button) => app.Ui(() => ((IButtonController)button).SendClicked());

        /// <summary>A finger's drag on the editor (view units), as its touch effect reports it.</summary>
        private void Drag(Grid host, Point from, Point to) => app.Ui(() =>
        {
            // The host carries a single touch effect, and the drag is fed to it directly.
            var effect = host.Effects.OfType<CyvoBex.Commons.TouchTracking.TouchEffect>().Single();
            // Pressed at from, then Moved and Released at to, all with one touch id and in
            // contact.
            foreach (var (type, at) in new[] { (CyvoBex.Commons.TouchTracking.TouchActionType.Pressed, from),
                (CyvoBex.Commons.TouchTracking.TouchActionType.Moved, to), (CyvoBex.Commons.TouchTracking.TouchActionType.Released, to) })
                effect.OnTouchAction(host, new CyvoBex.Commons.TouchTracking.TouchActionEventArgs(7, type, at, true));
        });

        [Fact]
        public void ImageEditor_PaintAndText_AreSavedAsAnEditedJpeg()
        {
            // a photo picked into a slot, larger than the screen, so the editor fits it into the canvas, centred
            var slot = FileSlots(NewReport("Warranty claim"))[0];
            // A 2000 by 1500 white photo is picked into the first slot; the editor saves the
            // edited copy under a new path.
            PickPhoto(slot, AppFixture.Jpeg(SKColors.White, 2000, 1500));
            var file = slot.inputData;
            var original = file.filePath;
            // The edit button is searched for inside the slot, and only where its whole branch is
            // shown.
            Press(Visible<ImageButton>(slot, b => (b.Source as FileImageSource)?.File == "image_edit_button"));
            app.WaitForPage("ImageEditorPage");
            var page = Page;
            var host = app.Ui(() => page.FindByName<Grid>("canvasMainViewHost"));
            // The host's size gives the drag its coordinates.
            var size = app.Ui(() => host.Bounds.Size);

            // a red line (the first colour) across the middle of the photo
            Press(Visible<RImageButton>(page, b => (string)b.Tag == "paint"));
            // A horizontal stroke across the full width of the host at half its height.
            Drag(host, new Point(0, size.Height / 2), new Point(size.Width, size.Height / 2));
            Press(Visible<Button>(page, b => b.Text == AppFixture.Text("Common_Ok")));
            // a blue text in the middle
            Press(Visible<RImageButton>(page, b => (string)b.Tag == "text"));
            app.Ui(() => page.FindByName<Editor>("textEditor").Text = "AB");
            // Picks blue for the text before confirming it.
            Press(Visible<Button>(page, b => b.BackgroundColor == Color.Blue));
            Press(Visible<Button>(page, b => b.Text == AppFixture.Text("Common_Ok")));
            Press(Visible<Button>(page, b => b.Text == AppFixture.Text("Common_Save")));

            // Saving gives the file a new path and closes the editor.
            app.WaitUntil(() => file.filePath != original && MainPage.Shared.CurrentPage != page, "the saved image");
            Assert.Equal(FileEditAction.EDITED, file.fileEditStatus);
            using (var edited = SKBitmap.Decode(file.filePath))
            {
                // at the editor's output width, in the photo's proportions
                Assert.Equal(edited.Width * 3, edited.Height * 4);
                // A 200 by 150 grid of samples over the whole image finds the red line and the
                // blue text wherever they land.
                var pixels = Enumerable.Range(0, 200).SelectMany(x => Enumerable.Range(0, 150).Select(y => edited.GetPixel(x * edited.Width / 200, y * edited.Height / 150))).ToList();
                Assert.Contains(pixels, c => Near(c, 255, 0, 0));
                Assert.Contains(pixels, c => Near(c, 0, 0, 255));
                // The pixel at (20, 20) keeps the photo's white.
                Assert.True(Near(edited.GetPixel(20, 20), 255, 255, 255));
            }
        }

        /// <summary>
        /// The icon file names of the pen and eraser buttons on SignViewer.
        /// </summary>
        private const string Pen = "sign_paint_icon.png", Eraser = "sign_paint_eraser_icon.png";

        /// <summary>Signs a new ATR on SignViewer: each stroke with its tool (the button of that icon), then Save; the saved file.</summary>
        private SKBitmap Sign(params (string tool, SKPoint from, SKPoint to)[] strokes)
        {
            // Opens a new ATR and its signature group.
            var sign = OpenGroupWith<InputSignLayout>(NewReport("ATR"));
            var file = sign.inputData;
            // The visible paint button in the sign layout opens SignViewer.
            app.Click(Visible<RButton>(sign, b => (b.ImageSource as FileImageSource)?.File == "report_paint_icon.png"));
            app.WaitForPage("SignViewer");
            var page = Page;
            // The fixture lays out the paint view's two canvases so that strokes have a size to
            // land on.
            var canvas = app.LayOut(app.Ui(() => page.FindByName<PaintViewer>("paint")), "canvasDisplay", "canvasDrawing");
            foreach (var (tool, from, to) in strokes)
            {
                // Each tool has exactly one button with its icon, selected before its stroke.
                app.Click(app.Ui(() => AppFixture.Find<RButton>(page).Single(b => (b.ImageSource as FileImageSource)?.File == tool)));
                app.Stroke(canvas, from, to);
            }
            app.Click(app.Ui(() => AppFixture.Find<RButton>(page).Single(b => b.Text == AppFixture.Text("Sw2_Save"))));
            // Saving marks the file as edited and closes the viewer.
            app.WaitUntil(() => file.fileEditStatus == FileEditAction.EDITED && MainPage.Shared.CurrentPage != page, "the saved signature");
            return SKBitmap.Decode(file.filePath);
        }

        [Fact]
        public void Signature_DrawnAndSaved_TheFileHoldsTheDrawing()
        {
            using (var saved = Sign((Pen, new SKPoint(100, 100), new SKPoint(700, 700))))
            {
                // The pen stroke from (100, 100) to (700, 700) passes (400, 400), which must be
                // black. (1000, 100) is off the stroke and stays white.
                Assert.True(Near(saved.GetPixel(400, 400), 0, 0, 0));
                Assert.True(Near(saved.GetPixel(1000, 100), 255, 255, 255));
            }
        }

        [Fact]
        public void Signature_TheEraserPaintsWhiteOverTheDrawing()
        {
            using (var saved = Sign((Pen, new SKPoint(100, 400), new SKPoint(900, 400)), (Eraser, new SKPoint(500, 100), new SKPoint(500, 700))))
            {
                // (300, 400) lies on the horizontal pen line and keeps its black.
                Assert.True(Near(saved.GetPixel(300, 400), 0, 0, 0));
                // The eraser's vertical stroke at x 500 crosses the pen line at (500, 400) and
                // whitens it.
                Assert.True(Near(saved.GetPixel(500, 400), 255, 255, 255));
            }
        }
    }
}
