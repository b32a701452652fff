/*
 * UI tests for the DTC history, periodic service and operation report screens, each reached by
 * searching one machine from a TopPage menu and tapping its row. Dates are set through the
 * calendar pop-ups, which are stepped month by month to the wanted day. Charts are checked by
 * taking a snapshot of their SkiaSharp canvas and reading its pixels, either looking for a marker
 * colour anywhere or reading one point in a bar's slot. Expected values come from the fixture's
 * data for SK200-A001 (running Monday to Saturday, with DTC events) and SK200-A003 (no parts).
 */
using System;
using System.Collections;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.PeriodicService;
using CyvoBex.Pages.UC.Report;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>DTC lists and histories, periodic service, operation reports and their charts.</summary>
    [Collection("app")]
    public class DtcReportTests
    {
        private readonly AppFixture app;

        public DtcReportTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>
        /// Casts without waiting, so callers wait for the page by name first.
        /// </summary>
        private T Current<T>() where T : PageBase => app.Ui(() => (T)MainPage.Shared.CurrentPage);

        private T Named<T>(Element root, string name) => app.Ui(() => root.FindByName<T>(name));

        /// <summary>
        /// Logs in as user01, opens a search screen from TopPage's menu, searches the machine by its
        /// manufacturer serial number and taps it in the list; returns the page the row opens.
        /// </summary>
        private T OpenMachine<T>(string menuKey, string searchPage, string serial) where T : PageBase
        {
            app.LogIn("user01");
            app.Click(app.ButtonOf<RButton>(menuKey));
            app.WaitForPage(searchPage);
            var page = Current<PageBase>();
            var box = app.Ui(() => AppFixture.Find<SimpleMachineSearchBox>(page).Single());
            app.Ui(() => box.FindByName<Entry>("txtKeyword").Text = serial);
            app.Click(Named<Button>(box, "btnSearch"));
            RListViewX list = null;
            // The list is accepted only when its items are exactly the one searched machine, so a
            // stale or unfiltered list is not tapped.
            app.WaitUntil(() => (list = AppFixture.Find<RListViewX>(page).FirstOrDefault(l =>
                (l.ItemsSource as IList)?.Cast<Machine>().Select(m => m.ManufacturerSerialNumber).SequenceEqual(new[] { serial }) == true)) != null, "the machine " + serial);
            // Taps the label whose text is the serial in the first row; that opens the machine's
            // detail page.
            app.Tap(app.Ui(() => AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(list, 0)).View).First(l => l.Text == serial)));
            app.WaitForPage(typeof(T).Name);
            return Current<T>();
        }

        /// <summary>Picks a day on the calendar that is open, moving it month by month to the day.</summary>
        private void PickDate(DateTime day)
        {
            CalendarView calendar = null;
            app.WaitUntil(() => (calendar = AppFixture.Find<CalendarView>(MainPage.Shared).FirstOrDefault()) != null, "the calendar");
            // Months between the shown month and the target. For example, showing February and
            // targeting November of the previous year gives -12 + 11 - 2 = -3, so prev is pressed
            // three times.
            var months = (day.Year - app.Ui(() => calendar.CurrentDate.Year)) * 12 + day.Month - app.Ui(() => calendar.CurrentDate.Month);
            // With months at 0 the next button is found but never pressed.
            var move = app.Ui(() => AppFixture.Find<RButton>(calendar).First(b => (b.ImageSource as FileImageSource)?.File == (months < 0 ? "prev_button2.png" : "next_button2.png")));
            for (var i = 0; i < Math.Abs(months); i++)
                app.Click(move);
            var weeks = app.Ui(() => AppFixture.Find<ListView>(calendar).Single());
            // Searches each week row for the day button whose Tag is the target date; First throws
            // if that day is not on the page.
            app.Click(app.Ui(() => Enumerable.Range(0, ((IList)weeks.ItemsSource).Count)
                .SelectMany(w => AppFixture.Find<RButton>(((ViewCell)AppFixture.Row(weeks, w)).View))
                .First(b => b.Tag is DateTime d && d == day.Date)));
        }

        private static SKColor Pixel(SKCanvasView canvas, int x, int y)
        {
            // Not wrapped in app.Ui, so callers must call it on the UI thread, as barBottom does.
            using (var image = canvas.Snapshot())
            using (var bitmap = SKBitmap.FromImage(image))
                return bitmap.GetPixel(x, y);
        }

        /// <summary>Whether the canvas's last paint holds a pixel of the colour.</summary>
        private bool Drew(SKCanvasView canvas, SKColor color) => app.Ui(() =>
        {
            using (var image = canvas.Snapshot())
            using (var bitmap = SKBitmap.FromImage(image))
                return bitmap.Pixels.Any(p => p == color);
        });

        private ReportDetailPage OpenReport()
        {
            var page = OpenMachine<ReportDetailPage>("Report_ScreenTitle", "ReportPage", "SK200-A001");
            // DataList is null until the first week has loaded.
            app.WaitUntil(() => page.DataList != null, "this week");
            return page;
        }

        /// <summary>
        /// ((int)DayOfWeek + 6) % 7 is the number of days since Monday (Sunday gives 6). For
        /// example, on a Wednesday Monday(1) is today - 7 - 2, the previous week's Monday.
        /// </summary>
        private static DateTime Monday(int weeksBack) => DateTime.Today.AddDays(-7 * weeksBack - ((int)DateTime.Today.DayOfWeek + 6) % 7);

        /// <summary>Waits for the report of the week from Monday: its seven days and the total.</summary>
        private void WaitForWeek(ReportDetailPage page, DateTime monday) => app.WaitUntil(() =>
            page.ReportDateDisplay.StartsWith(monday.ToString("yyyy/MM/dd")) && page.DataList[0].Date == monday && page.DataList.Count == 8, "the week of " + monday.ToString("d"));

        private static string[] Texts(ListView list, int row) =>
            AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(list, row)).View).Select(l => l.Text).ToArray();

        [Fact]
        public void Dtc_MachineWithDtcs_HistoryByDateAndCode_KNav()
        {
            var page = OpenMachine<DTCSearchPage>("DTCSearch_ScreenTitle", "DTCPage", "SK200-A001");
            var rows = Named<RListViewX>(page, "lvData");
            var topBar = app.Ui(() => AppFixture.Find<TopBar>(page).Single());
            // the last 30 days, newest first
            app.WaitUntil(() => page.DTCList.Count == 2, "the history");
            // The title carries the number of results in brackets.
            Assert.Equal(AppFixture.Text("DTCSearch_ScreenTitle") + "(2)", app.Ui(() => topBar.ScreenTitle));
            Assert.Contains("E-0101 Engine oil pressure low", app.Ui(() => Texts(rows, 0)));
            Assert.Contains("E-0230 Coolant temperature high", app.Ui(() => Texts(rows, 1)));

            // from 45 days ago, code E-0101
            app.Tap(Named<RLabel>(page, "lblDateFrom"));
            PickDate(DateTime.Today.AddDays(-45));
            app.Ui(() => Named<Entry>(page, "warnCd_input").Text = "E-0101");
            app.Click(Named<Button>(page, "btnSearch"));
            // Waiting for both the count and the last event number tells the filtered list apart
            // from the unfiltered one, which also has two rows.
            app.WaitUntil(() => page.DTCList.Count == 2 && ((DTCDetail)page.DTCList[1]).DtcEventNo == "100001-1", "the filtered history");
            Assert.Equal(DateTime.Today.AddDays(-45).ToString("yyyy/MM/dd"), app.Ui(() => page.OccDateFrom));
            // Newest first: event -3 comes before -1.
            Assert.Equal(new[] { "100001-3", "100001-1" }, app.Ui(() => page.DTCList.Cast<DTCDetail>().Select(d => d.DtcEventNo)));

            // K-Nav for the newest event
            var opened = Xamarin.Essentials.Browser.Opened.Count;
            app.Click(app.Ui(() => AppFixture.Find<RButton>(((ViewCell)AppFixture.Row(rows, 0)).View).Single()));
            app.WaitUntil(() => Xamarin.Essentials.Browser.Opened.Count > opened, "the K-Nav page");
            // The whole URL is compared, including the machine's model, serial, DTC code, licence,
            // K-Nav user and locale.
            Assert.Equal(GlobalData.KNavURL + "?product=SK200-10&spec=2&reserved_item_01=SK200-A001&dtc=E-0101&licenseId=KNAV-LIC-0001&userId=kn-user01&locale=en_US",
                Xamarin.Essentials.Browser.Opened.Last());
        }

        [Fact]
        public void PeriodicService_PartsNextReplacement_ChartByTimeAndDate()
        {
            var page = OpenMachine<PeriodicServiceDetail>("PeriodicServiceSearch_ScreenTitle", "PeriodicServicePage", "SK200-A001");
            var machine = app.Store.Machines.Find(100001);
            ChartViewControl[] charts = null;
            // One chart per part of machine 100001; the wait ends once their number matches.
            app.WaitUntil(() => (charts = AppFixture.Find<ChartViewControl>(page).ToArray()).Length == machine.Parts.Count, "the part charts");
            var engineOil = machine.Parts.Single(p => p.Name == "Engine oil").Schedule(machine);
            var canvas = Named<SKCanvasView>(charts[0], "DrawCanvas");
            app.Ui(() =>
            {
                // Charts appear in the order of the machine's parts, each titled with the part's
                // name and showing the hours left with an "h" suffix.
                Assert.Equal(machine.Parts.Select(p => p.Name), charts.Select(c => c.FindByName<Label>("lbTitle").Text));
                Assert.Equal(machine.Parts.Select(p => p.Schedule(machine).UntilTime + "h"), charts.Select(c => c.FindByName<Label>("lbTimeUtil").Text));
            });
            // the current hour meter's marker, the next replacement's (nearly due: notice 1) and its hours
            Assert.Equal(1, engineOil.Notice);
            // Both marker colours must appear on the first chart's canvas.
            app.WaitUntil(() => Drew(canvas, new SKColor(51, 102, 204)) && Drew(canvas, new SKColor(255, 204, 0)), "the markers");

            app.Click(app.ButtonOf<RButton>("Report_Date"));
            // GraphType switches to "Date" for every chart once the date view is chosen.
            app.WaitUntil(() => charts.All(c => (string)c.GraphType == "Date"), "the date charts");
            app.Ui(() =>
            {
                Assert.Equal(AppFixture.Text("PeriodicService_DaysUntilNextReplacement") + " : ", charts[0].FindByName<Label>("lblTimeUtilTitle").Text);
                Assert.Equal(AppFixture.Text("PeriodicService_AboutNday") + " " + engineOil.UntilDay + " " + AppFixture.Text("PeriodicService_Days"), charts[0].FindByName<Label>("lbTimeUtil").Text);
            });
            app.WaitUntil(() => Drew(canvas, new SKColor(51, 102, 204)) && Drew(canvas, new SKColor(255, 204, 0)), "the markers on the date axis");
        }

        [Fact]
        public void PeriodicService_AMachineWithoutParts_ShowsNoData()
        {
            var page = OpenMachine<PeriodicServiceDetail>("PeriodicServiceSearch_ScreenTitle", "PeriodicServicePage", "SK200-A003");
            app.WaitUntil(() => Named<Label>(page, "lblDailyNoData").IsVisible, "the no-data text");
            // No chart controls exist when the machine has no parts.
            Assert.Empty(app.Ui(() => AppFixture.Find<ChartViewControl>(page)));
        }

        [Fact]
        public void Report_WeekAndMonthCharts_CalendarPrevNext_DailyReport()
        {
            var page = OpenReport();
            // the week before: Monday to Saturday ran, Sunday did not
            var monday = Monday(1);
            app.Click(Named<Button>(page, "btnPrev1"));
            WaitForWeek(page, monday);
            // Daily operating times Monday to Sunday, then the week's total.
            Assert.Equal(new[] { "07:30", "06:45", "08:00", "05:30", "07:00", "03:00", "00:00", "37:45" }, app.Ui(() => page.DataList.Select(d => d.EngineOperatingTime)));
            // the operation chart: a machine-time bar (blue) in each day's slot but Sunday's
            var chart = Named<SKCanvasView>(Named<ChartView>(page, "Chart_Operation"), "DrawCanvas");
            var blue = new SKColor(0, 0, 255);
            Func<int, SKColor> barBottom = day => app.Ui(() =>
            {
                // A seventh of the width per day, read just right of the slot's centre, 25 density
                // units plus 20 px above the bottom. For example, a width of 700 and day 2 give x
                // = 200 + 50 + 12.5, truncated to 262.
                var slot = chart.CanvasSize.Width / 7;
                return Pixel(chart, (int)(slot * day + slot / 2 + slot / 8), (int)(chart.CanvasSize.Height - 25 * SKCanvasView.Density - 20));
            });
            app.WaitUntil(() => Enumerable.Range(0, 6).All(d => barBottom(d) == blue), "the bars");
            // Sunday has no operation, so its slot lacks the bar colour.
            Assert.NotEqual(blue, barBottom(6));

            // the month of that week, chosen on the month calendar: one row a week and the total
            app.Click(app.ButtonOf<RButton>("Report_Monthly"));
            app.Click(Named<Button>(page, "btnDateTime1"));
            CalendarMonthView months = null;
            app.WaitUntil(() => (months = AppFixture.Find<CalendarMonthView>(MainPage.Shared).FirstOrDefault()) != null, "the month calendar");
            // The chosen Monday is at most 13 days back, so at most one press of prev reaches its
            // year.
            if (monday.Year < DateTime.Today.Year)
                app.Click(app.Ui(() => AppFixture.Find<RButton>(months).First(b => (b.ImageSource as FileImageSource)?.File == "prev_button2.png")));
            // Month buttons are labelled with the month number.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(months).First(b => b.Text == monday.Month.ToString())));
            // A month has fewer than eight rows: one per week plus the total row at the end.
            app.WaitUntil(() => page.ReportDateDisplay == monday.ToString("yyyy/MM") && page.DataList.Last().IsTotalRow && page.DataList.Count < 8, "the month");
            var weekRow = app.Ui(() => page.DataList.FindIndex(d => d.Date == monday));

            // its row opens the week, the week's Wednesday opens the daily report, next moves a day
            var rows = Named<ListView>(page, "lvData_Operation");
            app.Click(app.Ui(() => AppFixture.Find<RButton>(((ViewCell)AppFixture.Row(rows, weekRow)).View).Single()));
            WaitForWeek(page, monday);
            // Row 2 of the week is Wednesday, because row 0 is Monday.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(((ViewCell)AppFixture.Row(rows, 2)).View).Single()));
            var daily = Named<DailyReport>(page, "ContentDailyReport");
            // "08:00" is Wednesday's time in the week's data, which confirms the daily report
            // shows the picked day.
            app.WaitUntil(() => daily.IsVisible && page.ReportDateDisplay == monday.AddDays(2).ToString("yyyy/MM/dd") && daily.DailyData.EngineOperatingTime == "08:00", "Wednesday's report");
            Assert.Equal("08:00", app.Ui(() => daily.FindByName<Label>("lblEngineOperatingTime").Text));
            app.Click(Named<Button>(page, "btnNext1"));
            // The next button moves one day, to Thursday's "05:30".
            app.WaitUntil(() => daily.DailyData.EngineOperatingTime == "05:30", "Thursday's report");
        }

        /// <summary>The week calendar the page makes (new CalendarView()) took a bare constructor that left its days unset.</summary>
        [Fact]
        public void Report_WeekCalendar_DayPicked_ShowsItsWeekFromMonday()
        {
            var page = OpenReport();
            // A Wednesday two weeks back is picked, and the page must widen the week to start on
            // that Monday.
            var monday = Monday(2);
            app.Click(Named<Button>(page, "btnDateTime1"));
            PickDate(monday.AddDays(2));
            WaitForWeek(page, monday);
            // The total row shows the same week total as the week before.
            Assert.Equal("37:45", app.Ui(() => page.DataList.Last().EngineOperatingTime));
        }

        [Fact]
        public void NoData_DtcHistoryRangeWithoutEvents_DayWithoutOperation()
        {
            // the DTC history of 10 to 30 days ago holds no event
            var dtc = OpenMachine<DTCSearchPage>("DTCSearch_ScreenTitle", "DTCPage", "SK200-A001");
            app.WaitUntil(() => dtc.DTCList.Count == 2, "the history");
            // Only the end date is changed, to 10 days ago; the start date keeps the page's
            // default.
            app.Tap(Named<RLabel>(dtc, "lblDateTo"));
            PickDate(DateTime.Today.AddDays(-10));
            app.Click(Named<Button>(dtc, "btnSearch"));
            app.WaitForMessage(AppFixture.Text("MachineSearch_No_Machine"));
            Assert.Empty(app.Ui(() => dtc.DTCList));
            // With no results the title has no bracketed count.
            Assert.Equal(AppFixture.Text("DTCSearch_ScreenTitle"), app.Ui(() => AppFixture.Find<TopBar>(dtc).Single().ScreenTitle));

            // the daily report of a Sunday (the machine does not run on Sundays)
            var report = OpenReport();
            app.Click(app.ButtonOf<RButton>("Report_Daily"));
            // Subtracting DayOfWeek gives the latest Sunday, which is today when today is a
            // Sunday.
            var sunday = DateTime.Today.AddDays(-(int)DateTime.Today.DayOfWeek);
            app.Click(Named<Button>(report, "btnDateTime1"));
            PickDate(sunday);
            app.WaitUntil(() => report.ReportDateDisplay == sunday.ToString("yyyy/MM/dd") && Named<Label>(report, "lblDailyNoData").IsVisible, "the day without data");
            // On a day without data the no-data label is shown and the daily report view stays
            // hidden.
            Assert.False(app.Ui(() => Named<DailyReport>(report, "ContentDailyReport").IsVisible));
        }
    }
}
