/*
 * UI tests for the construction-report screens, run through the shared AppFixture that logs in,
 * clicks, taps, waits on conditions and runs reads on the UI thread. Each test opens the search
 * page from TopPage, reaches a machine's history or input page through its row buttons, and acts
 * on fields found by their localised titles or names. Results are checked both on screen and in
 * the fixture's in-memory store (app.Store). Tests in the "app" collection share one fixture and
 * so one store, so later tests can see what earlier ones saved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Construction;
using CyvoBex.Server.Handlers;
using CyvoBex.Services;
using SkiaSharp;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>Construction reports: the search, a machine's history, new and stored reports with their photos and sketch.</summary>
    [Collection("app")]
    public class ConstructionTests
    {
        /// <summary>
        /// Serial numbers are matched against Machine.SerialNumber, which is compared as a double.
        /// </summary>
        private const double Reported = 100005;   // PV90-D001: reports 1 (user01) and 2 (user02) in the data
        private const double Unreported = 100006; // PV90-D002: no report in the data
        /// <summary>
        /// The fixture is shared by every test in the "app" collection; xUnit runs those tests one
        /// at a time, not in parallel.
        /// </summary>
        private readonly AppFixture app;

        public ConstructionTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>user01 opens the construction search from TopPage; the automatic search lists the machines.</summary>
        private ConstructionPage OpenSearch()
        {
            app.LogIn("user01");
            app.Click(app.ButtonOf<RButton>("Construction_ScreenTitle"));
            app.WaitForPage("ConstructionPage");
            var page = app.Ui(() => (ConstructionPage)MainPage.Shared.CurrentPage);
            // Waiting for a non-empty list keeps callers from reading Machines before the
            // automatic search has filled it.
            app.WaitUntil(() => page.Machines.Count > 0, "the automatic search");
            return page;
        }

        /// <summary>Presses the history (0) or the new report (1) button of the machine's row.</summary>
        private void PressRow(ConstructionPage page, double serial, int button) => app.Click(app.Ui(() =>
        {
            // The row index equals the machine's position in page.Machines, so the list view's
            // rows must be in the same order as that collection.
            var index = page.Machines.Cast<Machine>().ToList().FindIndex(m => m.SerialNumber == serial);
            var list = AppFixture.Find<MachinesListView>(page).Single().ListViewController;
            // ElementAt(button) takes the row's RButtons in the order Find returns them, so 0 and
            // 1 depend on that order.
            return AppFixture.Find<RButton>(((ViewCell)AppFixture.Row(list, index)).View).ElementAt(button);
        }));

        private T Current<T>() where T : PageBase
        {
            // Waiting by type name first makes sure the cast below sees the new page rather than
            // the one being left.
            app.WaitForPage(typeof(T).Name);
            return app.Ui(() => (T)MainPage.Shared.CurrentPage);
        }

        private ConstructionHistoryPage OpenHistory(double serial, int count)
        {
            PressRow(OpenSearch(), serial, 0);
            var page = Current<ConstructionHistoryPage>();
            // Waiting for the exact count keeps a half-loaded history from being tapped; a wrong
            // count ends in the fixture's timeout.
            app.WaitUntil(() => page.ConstructionHistoryList.Count == count, count + " reports");
            return page;
        }

        /// <summary>The input page once the report has loaded (and a new one has its place from the GPS).</summary>
        private ConstructionInputPage WaitForInput()
        {
            var page = Current<ConstructionInputPage>();
            // Both conditions must hold: 13 photo entries means the report has loaded, and a
            // non-empty location means the place has been filled in.
            app.WaitUntil(() => page.ConstructionDetail.ReportPhotoList.Count == 13
                && !string.IsNullOrEmpty(page.ConstructionDetail.ResearchLocation), "the report");
            return page;
        }

        private ConstructionInputPage OpenNew(double serial)
        {
            PressRow(OpenSearch(), serial, 1);
            return WaitForInput();
        }

        private ConstructionInputPage OpenStored(double serial, int count, int row)
        {
            var history = OpenHistory(serial, count);
            // The row index is a position in the history list, so 0 is its first row.
            app.TapRow(AppFixture.Find<RListViewX>(history).Single(), row);
            return WaitForInput();
        }

        /// <summary>The entries under the field's title, in their order (left, centre, right).</summary>
        private REntry[] Entries(Element page, string titleKey) => app.Ui(() =>
        {
            // Takes the first label whose text equals the localised title; the entries are those
            // found under that label's parent.
            var title = AppFixture.Find<RLabel>(page).First(l => l.Text == AppFixture.Text(titleKey));
            return AppFixture.Find<REntry>((Element)title.Parent).ToArray();
        });

        private void Type(Element page, string titleKey, params string[] values)
        {
            var entries = Entries(page, titleKey);
            app.Ui(() =>
            {
                // values[i] goes into entries[i]. Fewer values than entries leave the later ones
                // unchanged; more values than entries throw an index error.
                for (int i = 0; i < values.Length; i++)
                    entries[i].Text = values[i];
            });
        }

        /// <summary>Opens a choice list by its area and taps the option.</summary>
        private void Choose(ConstructionInputPage page, string area, string option)
        {
            app.Tap(app.Ui(() => page.FindByName<View>(area)));
            ModelComboboxSearchBox box = null;
            // The last box on the main page that offers the option is used, so when several choice
            // lists are found the most recently found one is taken.
            app.WaitUntil(() => (box = AppFixture.Find<ModelComboboxSearchBox>(MainPage.Shared)
                .LastOrDefault(b => b.ModelOptions.Cast<ComboboxModel>().Any(o => o.InfoName == option))) != null, "the choice " + option);
            app.Tap(app.Ui(() =>
            {
                // The option's index in ModelOptions is used as the row index in the box's list
                // view.
                var index = box.ModelOptions.Cast<ComboboxModel>().ToList().FindIndex(o => o.InfoName == option);
                return ((ViewCell)AppFixture.Row(box.ListViewController, index)).View;
            }));
            // Waiting for the box to close keeps the next Choose from finding this box again.
            app.WaitUntil(() => !AppFixture.Find<ModelComboboxSearchBox>(MainPage.Shared).Contains(box), "the choices to close");
        }

        /// <summary>
        /// Tabs are told apart by their Tag string, for example "tab2" for the sketch and "tab3"
        /// for the photos.
        /// </summary>
        private void Tab(ConstructionInputPage page, string tab) =>
            app.Click(app.Ui(() => AppFixture.Find<RButton>(page).First(b => (string)b.Tag == tab)));

        /// <summary>Answers the message on top that starts with the text: OK (the right-hand button of a pair).</summary>
        private void Confirm(string startKey)
        {
            MessageBox box = null;
            app.WaitUntil(() => (box = AppFixture.Find<MessageBox>(MainPage.Shared).LastOrDefault(b => b.Message?.StartsWith(AppFixture.Text(startKey)) == true)) != null, "message " + startKey);
            // Clicks Button0 when it is visible and Button1 otherwise.
            app.Click(app.Ui(() => box.FindByName<Button>(box.FindByName<Button>("Button0").IsVisible ? "Button0" : "Button1")));
        }

        /// <summary>Saves as a user does: Save, OK on the confirmation; then the success message is shown.</summary>
        private void Save(ConstructionInputPage page)
        {
            app.Click(app.Ui(() => page.FindByName<Button>("btnRegister")));
            Confirm("Construction_Save_Warning_Message");
            // Save returns only once the success text is shown; callers that must go back still
            // have to answer that message.
            app.WaitForMessage(AppFixture.Text("Construction_Save_Success_Message"));
        }

        /// <summary>Picks the gallery's photo for the photo number on the photo tab.</summary>
        private ReportPhoto PickPhoto(ConstructionInputPage page, int photoNo)
        {
            // The environment variable holds the path of a generated green JPEG for the gallery
            // pick to use.
            Environment.SetEnvironmentVariable("CYVOBEX_PICK_FILE", AppFixture.Jpeg(SKColors.Green, 40, 30));
            try
            {
                Tab(page, "tab3");
                var view = app.Ui(() => AppFixture.Find<TakeImageView>(page).Single(v => v.Photo.PhotoNo == photoNo));
                app.Click(app.Ui(() => AppFixture.Find<RButton>(view).Single(b => (string)b.Tag == "album")));
                app.WaitUntil(() => view.Photo.HasChanged && view.Photo.HasImage, "the picked photo");
                return view.Photo;
            }
            finally
            {
                // Cleared in finally, so a failed wait does not leave the file set for later
                // picks.
                Environment.SetEnvironmentVariable("CYVOBEX_PICK_FILE", null);
            }
        }

        private byte[] Upload(ConstructionRecord record, int photoNo) =>
            app.Ui(() => File.ReadAllBytes(app.Store.Uploads.Single(f => f.Id == record.Photos[photoNo]).Path));

        /// <summary>
        /// Find returns null for a report number that is not stored; the delete check depends on
        /// this.
        /// </summary>
        private ConstructionRecord Record(int reportNo) => app.Ui(() => app.Store.Constructions.Find(reportNo));

        [Fact]
        public void Search_ShowsWhichMachinesHaveReports_HistoryListsAMachinesReports()
        {
            var search = OpenSearch();
            app.Ui(() =>
            {
                var machines = search.Machines.Cast<Machine>().ToList();
                // ConstructionInput is true for the machine with reports and false for one
                // without.
                Assert.True(machines.Single(m => m.SerialNumber == Reported).ConstructionInput);
                Assert.False(machines.Single(m => m.SerialNumber == 100003).ConstructionInput);
            });

            var history = OpenHistory(Reported, 2);
            app.Ui(() =>
            {
                // newest first
                var rows = history.ConstructionHistoryList.Cast<ConstructionDetail>().ToList();
                // The newest report is first, so user01's report comes before user02's.
                Assert.Equal(new[] { "Taro Yamada", "Hanako Sato" }, rows.Select(r => r.ResearchUser));
                Assert.Equal(DateTime.Today.AddDays(-12).ToString("yyyy-MM-dd"), rows[0].ResearchDateDisplay);
                Assert.Contains(AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(AppFixture.Find<RListViewX>(history).Single(), 1)).View), l => l.Text == "Minato Tokyo");
            });
        }

        /// <summary>Fills every field a report needs (the place comes from the GPS).</summary>
        private void FillRequired(ConstructionInputPage page)
        {
            Choose(page, "ReportCountrySelectArea", "Japan");
            Choose(page, "MaterialTypeSelectArea", "Porous asphalt");
            Choose(page, "WorkTypeSelectArea", "Parking lot");
            Choose(page, "ScrewFlowControlUseSelectArea", AppFixture.Text("Construction_Use"));
            Choose(page, "AgcUseSelectArea", AppFixture.Text("Construction_Nonuse"));
            Type(page, "Construction_OutsideAirTemperature", "21.5");
            Type(page, "Construction_PlateTemperature", "130");
            Type(page, "Construction_SpotSituation", "Sunny");
            Type(page, "Construction_PavementWidth", "3.2");
            // Three values fill the left, centre and right entries, so "45" is the centre value
            // checked after the save.
            Type(page, "Construction_PavementThicknessLeveling", "40", "45", "42");
            Type(page, "Construction_ConstructionSpeed", "5");
            Type(page, "Construction_LevelingCylinderScale", "1", "2");
            Type(page, "Construction_ManualThicknessScale", "3", "4");
            // The button labelled "P" sets the manual thickness scale unit; the reopened report is
            // checked for it being ticked.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(page).First(b => b.Text == "P")));
            Type(page, "Construction_StepAdjustmentScale", "0", "1");
            Type(page, "Construction_Crown", "1.5");
            Type(page, "Construction_SlopeCrown", "2", "2.5");
            Type(page, "Construction_VibratorRotations", "3100");
        }

        [Fact]
        public void NewReport_IsSavedWithItsPhotoAndSketch_AndReopensAsSaved()
        {
            // Removing earlier records for this serial lets the later Single and the history count
            // of 1 hold on a shared store.
            app.Ui(() => app.Store.Constructions.Records.RemoveAll(x => x.SerialNumber == Unreported));
            var page = OpenNew(Unreported);
            FillRequired(page);
            PickPhoto(page, 1);
            Tab(page, "tab2");
            var paint = app.Ui(() => page.FindByName<PaintView>("paint"));
            // The fixture lays out the paint view's two canvases so the stroke below has a real
            // size to draw on.
            var canvas = app.LayOut(paint, "canvasDisplay", "canvasDrawing");
            app.Stroke(canvas, new SKPoint(50, 50), new SKPoint(300, 300));
            Save(page);
            // After the save the success message is still open; answering it lets the page go back
            // to the search.
            Confirm("Construction_Save_Success_Message");
            app.WaitForPage("ConstructionPage");

            var record = app.Ui(() => app.Store.Constructions.Records.Single(x => x.SerialNumber == Unreported));
            Assert.Equal("Sunny", record.Values["spotSituation"]);
            Assert.Equal("45", record.Values["pavementThicknessLevelingC"]);
            Assert.Equal("0", record.Values["manualSixnessScaleUnit"]);
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), record.ResearchDate);
            // Exactly photo keys 0 and 1 are stored.
            Assert.Equal(new[] { 0, 1 }, record.Photos.Keys.OrderBy(n => n));

            var stored = OpenStored(Unreported, 1, 0);
            // The photo loads after the report, so the image is waited for on its own.
            app.WaitUntil(() => stored.ConstructionDetail.ReportPhotoList[1].HasImage, "the stored photo");
            app.Ui(() =>
            {
                Assert.Equal("Japan", stored.ReportCountrySelected.InfoName);
                Assert.Equal("Parking lot", stored.WorkTypeSelected.InfoName);
                Assert.Equal(new[] { "40", "45", "42" }, Entries(stored, "Construction_PavementThicknessLeveling").Select(e => e.Text));
                Assert.True(stored.IsManualThicknessScaleUnitPChecked);
            });
            // The reopened photo's bytes must equal the uploaded file, so the saved image comes
            // back unchanged.
            Assert.Equal(Upload(record, 1), app.Ui(() => stored.ConstructionDetail.ReportPhotoList[1].ImageByte));
        }

        [Fact]
        public void StoredReport_IsEditedAndSaved_AndDeleted()
        {
            var page = OpenStored(Reported, 2, 0);
            app.Ui(() =>
            {
                Assert.Equal(1, page.ConstructionDetail.ConstructionResultId);
                Assert.Equal("Taro Yamada", page.ConstructionDetail.ResearchUser);
                // the stored extension screw is ticked in its list
                Assert.True(page.DataExtensionScrew.Cast<ComboboxModel>().Single(o => o.InfoName == "500").IsSelected);
            });
            // A random suffix makes the text differ from anything an earlier run stored, so the
            // check below can only pass through this save.
            var situation = "Damp " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Type(page, "Construction_SpotSituation", situation);
            Save(page);
            Assert.Equal(situation, Record(1).Values["spotSituation"]);
            // The location is unchanged, so editing one field does not clear the others.
            Assert.Equal("Shinagawa Tokyo", Record(1).Values["researchLocation"]);

            // No screen deletes a report: the register service's delete flag does.
            var number = app.Ui(() => app.Store.Constructions.NextReportNo());
            // A fresh record with the next free number is added, so the delete cannot remove the
            // records other tests depend on.
            app.Ui(() => app.Store.Constructions.Records.Add(new ConstructionRecord { ReportNo = number, SerialNumber = Unreported, UserId = "user01" }));
            var service = new ConstructionRegisterService();
            var done = false;
            // The callback runs when the service finishes; only ErrorCode.OK sets done, so a
            // failure ends in the wait's timeout.
            app.Ui(() => service.RegisterService((sender, code, data) => done = code == ErrorCode.OK,
                service.BuildParameter(new ConstructionDetail { ConstructionResultId = number, SerialNumber = Unreported, AgcUse = "0" }, 1)));
            app.WaitUntil(() => done, "the delete");
            Assert.Null(Record(number));
        }

        [Fact]
        public void Save_WithARequiredFieldEmpty_NamesTheField()
        {
            var page = OpenNew(Unreported);
            Choose(page, "ReportCountrySelectArea", "Japan");
            var count = app.Ui(() => app.Store.Constructions.Records.Count);
            app.Click(app.Ui(() => page.FindByName<Button>("btnRegister")));
            // Only the country is chosen, so the message names the material type as the first
            // empty required field.
            app.WaitForMessage(AppFixture.Text("Anketo_validate_question") + Environment.NewLine + "[ " + AppFixture.Text("Construction_MaterialType") + " ]");
            // An unchanged record count shows that a failed check stores nothing.
            Assert.Equal(count, app.Ui(() => app.Store.Constructions.Records.Count));
        }

        [Fact]
        public void Save_SaysSavedOnlyOnceThePhotosAreUploaded()
        {
            var page = OpenStored(Reported, 2, 0);
            var photo = PickPhoto(page, 2);
            var situation = "Wet " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Type(page, "Construction_SpotSituation", situation);

            // The server is held for a while once the report is stored, so the photo's upload waits.
            var held = new System.Threading.Thread(() =>
            {
                while (true)
                {
                    lock (app.Store)
                    {
                        if (app.Store.Constructions.Find(1).Values.GetValueOrDefault("spotSituation") == situation)
                        {
                            System.Threading.Thread.Sleep(1500);
                            return;
                        }
                    }
                    System.Threading.Thread.Sleep(1);
                }
            });
            held.Start();
            // Save returns when the success message appears; the lock being held makes the photo's
            // upload finish late.
            Save(page);
            Assert.True(Record(1).Photos.ContainsKey(2));
            // The photo counts as uploaded once it is stored under number 2 and its changed flag
            // has been cleared.
            Assert.False(photo.HasChanged);
            // Joining ensures the lock is released before the next test uses the store.
            held.Join();
        }
    }
}
