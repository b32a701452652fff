/*
 * Drives the survey screens of the app against the data store held by the shared fixture. Search
 * logs in, opens the survey machine search and returns its result list. RowButton opens a listed
 * machine's surveys or its answer history, and OpenSurvey chains the two to reach the input page
 * of survey 1. The tests answer questions through Pick, Keypad and View, save through Save or
 * Missing, and read what reached the store through Stored, locking app.Store as the other store
 * accesses do. The tests share one fixture through the "app" collection, so a test that changes
 * store data or the environment undoes the change in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.Anketo;
using CyvoBex.Pages.UC.Survey;
using CyvoBex.Server;
using SkiaSharp;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>Survey input: the survey machine search, a machine's surveys and answer history, answering a survey.</summary>
    [Collection("app")]
    public class SurveyTests
    {
        /// <summary>
        /// Shared by every test in the "app" collection; the tests here change its store and
        /// environment variables and undo those changes themselves.
        /// </summary>
        private readonly AppFixture app;

        public SurveyTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// The cast throws InvalidCastException if another page is on top, so callers first wait
        /// for the page by name.
        /// </summary>
        private T Current<T>() where T : PageBase => app.Ui(() => (T)MainPage.Shared.CurrentPage);

        /// <summary>Logs in as linked (a CyvoBex user with an Sw2 account), opens the survey machine search from TopPage and searches the keyword.</summary>
        private MachinesListView Search(string keyword, Action<AdvMachineSearchBox> advanced = null)
        {
            app.LogIn("linked");
            app.Click(app.ButtonOf<RButton>("Survey_ScreenTitle"));
            app.WaitForPage("SurveyMachineSearchPage");
            var page = Current<SurveyMachineSearchPage>();
            // Every UI read and write in these tests goes through app.Ui.
            var box = app.Ui(() => page.FindByName<SimpleMachineSearchBox>("SimpleSearchBox"));
            app.Ui(() => box.FindByName<Entry>("txtKeyword").Text = keyword);
            var adv = app.Ui(() => page.FindByName<AdvMachineSearchBox>("AdvSearchBox"));
            // The callback runs before the search button is pressed, so the advanced fields it
            // sets are in place for the search; with no callback the advanced box is left as it
            // is.
            app.Ui(() => advanced?.Invoke(adv));
            // With a callback the advanced box's own search button is pressed, otherwise the
            // simple box's, so advanced criteria only count when a callback is given.
            app.Click(app.Ui(() => (advanced == null ? box : (View)adv).FindByName<Button>("btnSearch")));
            // A search that finds no machine never meets this condition, so the wait fails instead
            // of returning an empty list.
            app.WaitUntil(() => AppFixture.Find<MachinesListView>(page).Any(v => v.Machines.Count > 0), "the machines");
            // Single throws if the page holds more or fewer than one MachinesListView.
            return app.Ui(() => AppFixture.Find<MachinesListView>(page).Single());
        }

        /// <summary>
        /// Serial numbers in the order the list shows them; the tests compare that order.
        /// </summary>
        private static double[] Serials(MachinesListView list) => list.Machines.Cast<Machine>().Select(m => m.SerialNumber).ToArray();

        /// <summary>Presses a button of the machine's row (survey_register.png: its surveys, else its history).</summary>
        private void RowButton(MachinesListView list, double serial, bool register)
        {
            // Position of the machine in display order, used as the row index; the serial must be
            // in the list.
            var index = app.Ui(() => Array.IndexOf(Serials(list), serial));
            // With register true this takes the row's single button showing survey_register.png,
            // otherwise its single button that does not show it; Single throws if a row has
            // another count of either.
            var button = app.Ui(() => AppFixture.Find<RButton>((ViewCell)AppFixture.Row(list.ListViewController, index))
                .Single(b => ((b.ImageSource as FileImageSource)?.File == "survey_register.png") == register));
            app.Click(button);
            app.WaitForPage(register ? "SurveyPage" : "SurveyHistoryPage");
        }

        /// <summary>
        /// Casts a non-generic list of rows, which must all be SurveyDetail, to a typed list.
        /// </summary>
        private static List<SurveyDetail> Rows(System.Collections.IEnumerable rows) => rows.Cast<SurveyDetail>().ToList();

        /// <summary>Opens survey 1 for the machine from its survey list.</summary>
        private AnketoInputPage OpenSurvey(string keyword, double serial)
        {
            RowButton(Search(keyword), serial, true);
            var surveys = Current<SurveyPage>();
            // The survey list fills after the page opens, so the selection waits for it.
            app.WaitUntil(() => surveys.SurveyList.Count > 0, "the surveys");
            // Setting SelectedItem is what opens the survey; the next wait depends on it.
            app.Ui(() => surveys.FindByName<RListViewX>("lvData").SelectedItem = Rows(surveys.SurveyList).Single(s => s.SurveyId == 1));
            app.WaitForPage("AnketoInputPage");
            var page = Current<AnketoInputPage>();
            // The register button only counts as loaded once it is visible, which is taken to mean
            // the questions are built.
            app.WaitUntil(() => page.FindByName<Button>("btnRegister").IsVisible, "the questions");
            return page;
        }

        [Fact]
        public void MachineSearch_SurveyList_AndHistoryBetweenDates()
        {
            var list = Search("PV90");
            // Only these two machines match the keyword, in this order.
            Assert.Equal(new double[] { 100005, 100006 }, app.Ui(() => Serials(list)));
            // 100005 has a stored answer, 100006 none
            Assert.Equal(new[] { true, false }, app.Ui(() => list.Machines.Cast<Machine>().Select(m => m.SurveyFlg).ToArray()));

            // 100006's open surveys: survey 2's input ended
            RowButton(list, 100006, true);
            // The list comes from the row's register button, so this is the machine's open survey
            // list.
            var surveys = Current<SurveyPage>();
            app.WaitUntil(() => surveys.SurveyList.Count > 0, "the surveys");
            Assert.Equal(new[] { "Customer satisfaction survey" }, app.Ui(() => Rows(surveys.SurveyList).Select(s => s.SurveyName).ToArray()));
            // Going back must return to the search page, where the same list is used again for the
            // other machine.
            app.Ui(() => MainPage.Shared.GoBack());
            app.WaitForPage("SurveyMachineSearchPage");

            RowButton(list, 100005, false);
            var history = Current<SurveyHistoryPage>();
            app.WaitUntil(() => history.SurveyList.Count > 0, "the history");
            var row = app.Ui(() => Rows(history.SurveyList).Single());
            // A final answer shows isTempSave false; the tuple compares name, input date, position
            // and that flag at once.
            Assert.Equal(("Customer satisfaction survey", new DateTime(2024, 11, 3), "Owner", false), (row.SurveyName, row.InputDate.Value, row.Position, row.isTempSave));

            // from today on: none
            app.Click(app.Ui(() => AppFixture.Find<RButton>(history).First(b => b.WidthRequest == 302)));
            // The button pressed before this one must open the calendar, since this waits for a
            // shown CalendarView.
            var calendar = Shown<CalendarView>();
            // The Today button is found by its localised text.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(calendar).First(b => b.Text == AppFixture.Text("Calendar_Today"))));
            app.Click(app.Ui(() => AppFixture.Find<RButton>(history).First(b => (b.ImageSource as FileImageSource)?.File == "gray_search_icon.png")));
            // An empty search shows the machine search's no-match message, which must be closed
            // before the list is read.
            Press(app.WaitForMessage(AppFixture.Text("MachineSearch_No_Machine")), "Button0");
            Assert.Empty(app.Ui(() => history.SurveyList));
        }

        [Fact]
        public void AdvancedSearch_SurveyInputBetweenDates_KeepsTheMachinesAnsweredThen()
        {
            // ordered by manufacturer S/N
            var list = Search(null, adv =>
            {
                // Only machines with a completed survey entered within the date range below should
                // be listed.
                adv.IsCompletedSurvey = true;
                adv.SurveyInputDateFrom = new DateTime(2024, 8, 1);
                adv.SurveyInputDateTo = new DateTime(2025, 3, 31);
            });
            // Four machines pass both the completed flag and the date range.
            Assert.Equal(new double[] { 100005, 100002, 100007, 100004 }, app.Ui(() => Serials(list)));
        }
    
        /// <summary>The view of the question, of the pattern's type.</summary>
        private T View<T>(Element page, int questionId) where T : View =>
            app.Ui(() => AppFixture.Find<T>(page).First(v => ((QuestionModel)v.GetType().GetProperty("Question").GetValue(v)).ID == questionId));

        /// <summary>The modal of the type shown on top (a choice list, the keypad, the rank list, a message).</summary>
        private T Shown<T>() where T : View
        {
            T shown = null;
            // The last view of the type whose parent is fully opaque is taken as the one on top;
            // the lambda stores it in shown so the wait and the return share it.
            app.WaitUntil(() => (shown = AppFixture.Find<T>(MainPage.Shared).LastOrDefault(v => v.Parent is VisualElement p && p.Opacity == 1)) != null, typeof(T).Name);
            return shown;
        }

        /// <summary>Taps a view that opens a choice list and picks the named choices in it.</summary>
        private void Pick(View opener, params string[] names)
        {
            // Buttons are clicked, other views are tapped.
            if (opener is Button button)
                app.Click(button);
            else
                app.Tap(opener);
            var box = Shown<ModelComboboxSearchBox>();
            var list = app.Ui(() => box.FindByName<ListView>("lsData"));
            foreach (var name in names)
                app.Tap(app.Ui(() => ((ViewCell)AppFixture.Row(list, box.ModelOptions.Cast<ComboboxModel>().ToList().FindIndex(x => x.InfoName == name))).View));
            // The list must close itself after the last pick, and this wait keeps the next Pick
            // from finding the old list.
            app.WaitUntil(() => !AppFixture.Find<ModelComboboxSearchBox>(MainPage.Shared).Any(), "the choice list to close");
        }

        private void Press(MessageBox box, string button) => app.Click(app.Ui(() => box.FindByName<Button>(button)));

        /// <summary>Types the number question's answer on its keypad.</summary>
        private void Keypad(AnketoInputPage page, int questionId, params string[] keys)
        {
            // The question's button with no image is the one that opens the keypad.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(View<NumberPattern>(page, questionId)).First(b => b.ImageSource == null)));
            var keypad = Shown<NumberView>();
            // OK is appended after the keys, so the keys 1, 5, 0, 0 enter 1500, the value later
            // found in the store.
            foreach (var key in keys.Append("OK"))
                app.Click(app.Ui(() => AppFixture.Find<RButton>(keypad).First(b => b.Text == key)));
        }

        /// <summary>Presses the final save and closes the message that names the first required answer left empty.</summary>
        private void Missing(AnketoInputPage page, string caption)
        {
            app.Click(app.Ui(() => page.FindByName<Button>("btnRegister")));
            // The expected message is the validation text, a newline, then the caption in square
            // brackets.
            Press(app.WaitForMessage(AppFixture.Text("Anketo_validate_question") + Environment.NewLine + "[ " + caption + " ]"), "Button0");
        }

        /// <summary>Presses the save button and answers the confirmation and the success message with OK.</summary>
        private void Save(AnketoInputPage page, string button, string confirm, string done)
        {
            app.Click(app.Ui(() => page.FindByName<Button>(button)));
            // Button1 answers the confirmation and Button0 closes the success message.
            Press(app.WaitForMessage(AppFixture.Text(confirm)), "Button1");
            Press(app.WaitForMessage(AppFixture.Text(done)), "Button0");
        }

        /// <summary>
        /// Single throws unless the store holds exactly one result for the serial.
        /// </summary>
        private SurveyResult Stored(double serial) { lock (app.Store) return app.Store.Surveys.Results.Single(x => x.SerialNumber == serial); }

        private static List<int> Choices(SurveyResult result, int questionId) => result.Answer(questionId).ChoiceIds;

        /// <summary>
        /// Writes a 40 by 30 orange JPEG at quality 90 to a fixed temp path, overwriting it on each
        /// call, and returns that path.
        /// </summary>
        private static string Photo()
        {
            var path = Path.Combine(Path.GetTempPath(), "survey-photo.jpg");
            using var bitmap = new SKBitmap(40, 30);
            bitmap.Erase(SKColors.Orange);
            using var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Jpeg, 90);
            File.WriteAllBytes(path, data.ToArray());
            return path;
        }

        [Fact]
        public void AnswerEveryPattern_SaveTemporarily_ReopenFromHistory_AndSaveAsFinal()
        {
            var page = OpenSurvey("SK135", 100003);
            app.Ui(() =>
            {
                page.FindByName<Entry>("entryCompanyName").Text = "Kanto Works";
                page.FindByName<Entry>("entryAnswerUser").Text = "Jun Ito";
                var hours = page.FindByName<Entry>("entryHourmeter");
                hours.Text = "1234.5";
                ((IEntryController)hours).SendCompleted();
                // The date is set on the calendar control itself rather than through a picker.
                View<PatternCalendar>(page, 11).FindByName<RCalendar>("calendar").SelectedDate = new DateTime(2020, 4, 1);
            });
            // Choosing Other for the position makes its free text entry needed.
            Pick(app.Ui(() => page.FindByName<Button>("btnPosition")), "Other");
            app.Ui(() => page.FindByName<Entry>("entryPositionOther").Text = "Site foreman");

            Keypad(page, 12, "1", "5", "0", "0");
            // times: hour and minute lists (half hours, ten minutes)
            Pick(app.Ui(() => View<PatternTime>(page, 13).FindByName<View>("HourCbox")), "8");
            Pick(app.Ui(() => View<PatternTime>(page, 13).FindByName<View>("MinuteCbox")), "30");
            Pick(app.Ui(() => View<PatternTime>(page, 85).FindByName<View>("HourCbox")), "17");
            Pick(app.Ui(() => View<PatternTime>(page, 85).FindByName<View>("MinuteCbox")), "40");
            // a parent's child choice, a combo box whose "Other" asks for text, a multi choice past its maximum of 2
            app.Click(app.Ui(() => AppFixture.Find<RButton>(View<Pattern1Child>(page, 21)).Single(b => (string)b.Tag == "214")));
            // Picking Other here must show a text box for the same question.
            Pick(app.Ui(() => View<PatternComboBox>(page, 50).FindByName<View>("CboxArea")), "Other");
            app.Ui(() => View<OtherFreeInput>(page, 50).FindByName<Editor>("InputText").Text = "Gamma Tools");
            // Three choices are picked, but the store assertions below expect only two ids for
            // this question.
            Pick(app.Ui(() => View<PatternComboBox>(page, 80).FindByName<View>("CboxArea")), "Remote monitoring", "Extended warranty", "Operator training");
            // rank: three picks in order
            app.Click(app.Ui(() => View<PatternRank>(page, 55).FindByName<Button>("btnOpen")));
            var rank = Shown<AnketoRankView>();
            var ranks = app.Ui(() => rank.FindByName<ListView>("lsData"));
            // Rows are tapped in the order 2, 0, 1, stored as the ids 553, 551 and 552 and
            // reopened as the three rank results in that order.
            foreach (var index in new[] { 2, 0, 1 })
                app.TapRow(ranks, index);
            app.Ui(() => View<PatternFreeInput>(page, 90).FindByName<Editor>("InputText").Text = "Fine");
            // camera: the photo the camera returns
            Environment.SetEnvironmentVariable("CYVOBEX_PHOTO", Photo());
            try
            {
                app.Click(app.Ui(() => AppFixture.Find<RButton>(View<PatternCamera>(page, 95)).Single(b => (string)b.Tag == "camera")));
                app.WaitUntil(() => View<PatternCamera>(page, 95).Question.ImageAnswerChanged, "the photo");
            }
            finally
            {
                Environment.SetEnvironmentVariable("CYVOBEX_PHOTO", null);
            }

            // A temporary save ends on the survey list page.
            Save(page, "btnTempRegister", "Sw2_Survey_Input_Save_Temp_Confirm_Msg", "Anketo_temp_save_success");
            app.WaitForPage("SurveyPage");
            // the page's survey date goes as yyyy-MM-dd (the server refuses the display format)
            var stored = Stored(100003);
            // SaveFlg 0 marks the temporary save, and the Other position is stored as 9.
            Assert.Equal((0, "Kanto Works", "Jun Ito", 9, "Site foreman", 1234.5, DateTime.Today.ToString("yyyy-MM-dd")),
                (stored.SaveFlg, stored.KigyoName, stored.AnswerUser, stored.Position, stored.PositionOther, stored.HourMeter, stored.InputDate));
            // Free input answers for questions 11, 12, 13, 85, 50 and 90 in that order: the date
            // as yyyy/MM/dd, the keypad number, the times as hour:minute with no leading zero on
            // the hour, the Other text and the free text.
            Assert.Equal(new[] { "2020/04/01", "1500", "8:30", "17:40", "Gamma Tools", "Fine" },
                new[] { 11, 12, 13, 85, 50, 90 }.Select(q => stored.Answer(q).AnswerFreeinput));
            // Choice ids of questions 21, 50, 80 and 55 joined in that order, so the rank's ids
            // keep their pick order.
            Assert.Equal(new[] { 214, 504, 802, 803, 553, 551, 552 },
                Choices(stored, 21).Concat(Choices(stored, 50)).Concat(Choices(stored, 80)).Concat(Choices(stored, 55)));
            Assert.NotNull(stored.Answer(95).AnswerImageUrl);

            // the history shows it as temporary; reopened, it holds the answers
            app.Ui(() => MainPage.Shared.GoBack());
            app.WaitForPage("SurveyMachineSearchPage");
            // The list is found again from the current page, because going back shows the search
            // page's existing results.
            RowButton(app.Ui(() => AppFixture.Find<MachinesListView>(MainPage.Shared.CurrentPage).Single()), 100003, false);
            var history = Current<SurveyHistoryPage>();
            app.WaitUntil(() => history.SurveyList.Count > 0, "the history");
            var row = app.Ui(() => Rows(history.SurveyList).Single());
            // The history row must read as temporary and show the position by name.
            Assert.Equal((true, "Other"), (row.isTempSave, row.Position));
            app.Ui(() => AppFixture.Find<RListViewX>(history).Single().SelectedItem = row);
            app.WaitForPage("AnketoInputPage");
            page = Current<AnketoInputPage>();
            app.WaitUntil(() => page.FindByName<Button>("btnRegister").IsVisible, "the answers");
            // The hour meter comes back as the text typed, not reformatted.
            Assert.Equal(("Kanto Works", "Site foreman", "1234.5", "Fine"),
                app.Ui(() => (page.CompanyName, page.positionOther, page.inputHourmeter, View<PatternFreeInput>(page, 90).FreeInput)));
            Assert.Equal(new[] { "Staff courtesy", "Response speed", "Repair quality" },
                app.Ui(() => { var r = View<PatternRank>(page, 55); return new[] { r.Result1, r.Result2, r.Result3 }; }));
            // The stored photo loads separately from the other answers, so it has its own wait.
            app.WaitUntil(() => View<PatternCamera>(page, 95).LogoImage != null, "the stored photo");

            app.Ui(() => View<PatternFreeInput>(page, 90).FindByName<Editor>("InputText").Text = "Fine, thanks");
            // A final save ends on the history page.
            Save(page, "btnRegister", "Anketo_save_confirm", "Anketo_save_success");
            app.WaitForPage("SurveyHistoryPage");
            // Exactly one row, and it is final, so the final save replaced the temporary answer
            // instead of adding one.
            app.WaitUntil(() => history.SurveyList.Count == 1 && !Rows(history.SurveyList)[0].isTempSave, "the final answer in the history");
            var final = Stored(100003);
            // The same result id, SaveFlg 1, the changed free text and the same image URL: the
            // final save updates the temporary result and keeps its photo.
            Assert.Equal((stored.SurveyResultId, 1, "Fine, thanks", stored.Answer(95).AnswerImageUrl),
                (final.SurveyResultId, final.SaveFlg, final.Answer(90).AnswerFreeinput, final.Answer(95).AnswerImageUrl));
        }
    
        [Fact]
        public void TemporarySave_WithoutAnHourMeter_ReopensFromHistory()
        {
            var page = OpenSurvey("SK75", 100008);
            app.Ui(() => page.FindByName<Entry>("entryCompanyName").Text = "Kanto Works");
            // Only the company name is entered, so the hour meter stays empty.
            Save(page, "btnTempRegister", "Sw2_Survey_Input_Save_Temp_Confirm_Msg", "Anketo_temp_save_success");
            app.WaitForPage("SurveyPage");
            // An empty hour meter is stored as null.
            Assert.Null(Stored(100008).HourMeter);

            app.Ui(() => MainPage.Shared.GoBack());
            app.WaitForPage("SurveyMachineSearchPage");
            RowButton(app.Ui(() => AppFixture.Find<MachinesListView>(MainPage.Shared.CurrentPage).Single()), 100008, false);
            var history = Current<SurveyHistoryPage>();
            app.WaitUntil(() => history.SurveyList.Count > 0, "the history");
            app.Ui(() => AppFixture.Find<RListViewX>(history).Single().SelectedItem = Rows(history.SurveyList).Single());
            app.WaitForPage("AnketoInputPage");
            page = Current<AnketoInputPage>();
            // Waiting for the company name shows the stored answers have loaded.
            app.WaitUntil(() => page.CompanyName == "Kanto Works", "the answers");
            // A null hour meter reopens as an empty string.
            Assert.Equal("", app.Ui(() => page.inputHourmeter));
        }

        [Fact]
        public void Choices_WithIdsPast32767_ArePicked()
        {
            // Takes the store's choice 215 of question 21, 502 of question 50 and 804 of question
            // 80 in survey 1.
            var choices = app.Ui(() => new[] { (21, 215), (50, 502), (80, 804) }
                .Select(x => app.Store.Surveys.Find(1).Questions.Single(q => q.QuestionId == x.Item1).Choices.Single(c => c.ChoiceId == x.Item2)).ToList());
            // Adding 40000 moves each id past 32767, the largest Int16: 215 becomes 40215.
            lock (app.Store)
                choices.ForEach(c => c.ChoiceId += 40000);
            try
            {
                var page = OpenSurvey("SK75", 100012);
                // Buttons carry the choice id as their tag, so the shifted id is matched here.
                app.Click(app.Ui(() => AppFixture.Find<RButton>(View<Pattern1Child>(page, 21)).Single(b => (string)b.Tag == "40215")));
                Pick(app.Ui(() => View<PatternComboBox>(page, 50).FindByName<View>("CboxArea")), "Alpha Machinery");
                Pick(app.Ui(() => View<PatternComboBox>(page, 80).FindByName<View>("CboxArea")), "Remote monitoring", "Rental during repair");
                // The unshifted 801 stands beside the shifted 40215, 40502 and 40804, so both
                // ranges are picked and kept.
                Assert.Equal(new[] { 40215, 40502, 801, 40804 }, app.Ui(() => new[] { View<Pattern1Child>(page, 21).Question, View<PatternComboBox>(page, 50).Question,
                    View<PatternComboBox>(page, 80).Question }.SelectMany(q => q.AnswerChoiceList.Select(c => c.ChoiceId)).ToArray()));
            }
            finally
            {
                // Restores the ids so other tests in the collection see the original data.
                lock (app.Store)
                    choices.ForEach(c => c.ChoiceId -= 40000);
            }
        }

        [Fact]
        public void FinalSave_StopsAtTheFirstRequiredAnswerLeftEmpty()
        {
            var page = OpenSurvey("SK75", 100012);
            // With nothing entered the company name is the first required answer reported.
            Missing(page, AppFixture.Text("Anketo_input_companyName"));
            app.Ui(() =>
            {
                page.FindByName<Entry>("entryCompanyName").Text = "Kanto Works";
                page.FindByName<Entry>("entryAnswerUser").Text = "Jun Ito";
            });
            // the hour meter of the machine's CyvoBex record
            app.Click(app.Ui(() => page.FindByName<Button>("btnHourmeter")));
            // Pressing the button must copy the machine's hour meter from the store, compared as
            // its ToString text.
            app.WaitUntil(() => page.inputHourmeter == app.Store.Machines.Find(100012).HourMeter.ToString(), "the machine's hour meter");
            Pick(app.Ui(() => page.FindByName<Button>("btnPosition")), "Owner");
            // Once the header fields are filled, the first empty required question is reported by
            // its text.
            Missing(page, "Up to how many hours should our service cover the machine?");
            Keypad(page, 12, "7");

            // a required question under a choice counts only while that choice is picked
            Pick(app.Ui(() => View<PatternComboBox>(page, 65).FindByName<View>("CboxArea")), "Own staff");
            // With this choice picked, its required child question is the first one left empty.
            Missing(page, "How many mechanics do you have?");
            // Switching to another choice drops that requirement, so the next save gets as far as
            // the confirmation.
            Pick(app.Ui(() => View<PatternComboBox>(page, 65).FindByName<View>("CboxArea")), "CyvoBex dealer");
            app.Click(app.Ui(() => page.FindByName<Button>("btnRegister")));
            // Closing the confirmation with Button2 must store nothing, as the assertion below
            // checks.
            Press(app.WaitForMessage(AppFixture.Text("Anketo_save_confirm")), "Button2");
            lock (app.Store)
                Assert.DoesNotContain(app.Store.Surveys.Results, x => x.SerialNumber == 100012);
        }
    }
}
