/*
 * UI tests of the map features, run against the shared app fixture and its server data store. Each
 * test sets the GPS position through the CYVOBEX_POSITION environment variable, opens user01's
 * machine search and reaches a map from it, then waits on the UI until the expected state appears.
 * Pins, route polylines, spoken guidance and the store's map API log are the observed results. The
 * helpers come in a fixed order: MoveTo before OpenSearch, so the search and route start from the
 * set position, then ShowMapAndTapPin, then the route button. Because the position variable is
 * process-wide, Dispose clears it after every test.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyvoBex.Commons;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Pages.UC.MachineSearch;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>The map of a search, its pins and action bar, routes and guidance, and the map to pick a place.</summary>
    [Collection("app")]
    public class MapTests : IDisposable
    {
        // Machine 100002 stands in Minato; from Start the server's car route goes 156 m south to Corner, then west to it
        private static readonly Position Start = new Position(35.6600, 139.7470);
        /// <summary>
        /// Same longitude as Start, only further south, so the first leg of the car route runs
        /// straight south.
        /// </summary>
        private static readonly Position Corner = new Position(35.6586, 139.7470);
        /// <summary>
        /// Same latitude as Corner, further west, so the second leg runs straight west.
        /// </summary>
        private static readonly Position Machine2 = new Position(35.6586, 139.7454);

        /// <summary>
        /// Shared by every test in the "app" collection; xUnit runs a collection's tests one at a
        /// time, so the log counts and the position variable are not changed under a running test.
        /// </summary>
        private readonly AppFixture app;

        public MapTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>Other tests find the GPS at its default position.</summary>
        public void Dispose() => Environment.SetEnvironmentVariable("CYVOBEX_POSITION", null);

        /// <summary>
        /// The invariant culture keeps '.' as the decimal mark, so the comma only separates
        /// latitude from longitude, e.g. "35.66,139.747".
        /// </summary>
        private static void MoveTo(Position p) =>
            Environment.SetEnvironmentVariable("CYVOBEX_POSITION", p.Latitude.ToString(CultureInfo.InvariantCulture) + "," + p.Longitude.ToString(CultureInfo.InvariantCulture));

        /// <summary>Moves the GPS from one place to another at a speed, a step every tenth of a second.</summary>
        private static void Drive(Position from, Position to, double metersPerSecond)
        {
            // One step per tenth of a second, so the drive lasts about distance / speed seconds.
            // For example, 154 m at 15 m/s gives (int)102.67 = 102 steps, about 10.2 s. A distance
            // shorter than a tenth of the speed gives 0 steps, and the position does not move.
            var steps = (int)(Maths.Distance(from.Latitude, from.Longitude, to.Latitude, to.Longitude) / metersPerSecond * 10);
            for (var i = 1; i <= steps; i++)
            {
                // Latitude and longitude are interpolated linearly. Starting at i = 1 skips
                // resending from, and i == steps lands exactly on to.
                MoveTo(new Position(from.Latitude + (to.Latitude - from.Latitude) * i / steps, from.Longitude + (to.Longitude - from.Longitude) * i / steps));
                Thread.Sleep(100);
            }
        }

        /// <summary>The point the given metres before a place, on the way from another.</summary>
        private static Position Before(Position from, Position to, double meters)
        {
            // f is the fraction of the way from from to to. For example, 2 m before Corner on the
            // 156 m leg gives f = 1 - 2/156 ≈ 0.987. from and to must differ, or the division is
            // by zero.
            var f = 1 - meters / Maths.Distance(from.Latitude, from.Longitude, to.Latitude, to.Longitude);
            return new Position(from.Latitude + (to.Latitude - from.Latitude) * f, from.Longitude + (to.Longitude - from.Longitude) * f);
        }

        /// <summary>
        /// The lookup runs on the UI thread through app.Ui, and the element is returned for later
        /// use.
        /// </summary>
        private T Named<T>(Element root, string name) => app.Ui(() => root.FindByName<T>(name));

        /// <summary>
        /// The last text handed to speech, or null when nothing has been spoken yet.
        /// </summary>
        private string Spoken() => TextToSpeech.Spoken.LastOrDefault();

        /// <summary>user01's machine search after its automatic search (10 machines on the first page).</summary>
        private MachineSearch OpenSearch()
        {
            // The search button is picked by its localized title among the buttons of
            // stackSearchMachine.
            app.LogIn("user01");
            app.Click(app.Ui(() => AppFixture.Find<RButton>(MainPage.Shared.CurrentPage.FindByName<StackLayout>("stackSearchMachine"))
                .First(b => b.Text == AppFixture.Text("MachineSearch_ScreenTitle"))));
            app.WaitForPage("MachineSearch");
            var page = app.Ui(() => (MachineSearch)MainPage.Shared.CurrentPage);
            // The page is returned only after the automatic search has filled the first page, so
            // callers can read page.Machines right away.
            app.WaitUntil(() => page.Machines.Count == 10, "the automatic search");
            return page;
        }

        /// <summary>Turns the search to its map and taps the pin of a machine.</summary>
        private MapView ShowMapAndTapPin(MachineSearch page, double serialNumber)
        {
            // btnViewType switches the search from its list to its map; the MapView exists only
            // after that.
            app.Click(Named<RButton>(Named<TopBar>(page, "topBar"), "btnViewType"));
            app.WaitUntil(() => AppFixture.Find<MapView>(page).Any(), "the map");
            var view = app.Ui(() => AppFixture.Find<MapView>(page).Single());
            // Each pin's Tag holds the machine's serial number as a double. Setting SelectedPin
            // takes the place of a tap on the pin.
            app.Ui(() => view.GoogleMap.SelectedPin = view.GoogleMap.Pins.First(p => p.Tag is double s && s == serialNumber));
            return view;
        }

        /// <summary>From Start, the search's map: the pin of 100002 and its route button.</summary>
        private (MapView View, MapActionBar Bar) SearchRouteFromStart()
        {
            // The position is set before the search opens, so the route is computed from Start.
            MoveTo(Start);
            var page = OpenSearch();
            var view = ShowMapAndTapPin(page, 100002);
            var bar = Named<MapActionBar>(page, "grdRouteTop");
            app.Click(Named<RButton>(bar, "btnRoute"));
            return (view, bar);
        }

        /// <summary>The route bar at the bottom of the search's map: its Start button and its distance and time.</summary>
        private (RButton Start, RLabel TravelTime) RouteBottom(MapView view)
        {
            // The Start button is found by its localized text. The wait covers both the button and
            // its parent grid, and the travel-time label is the only RLabel in that grid.
            var start = app.Ui(() => AppFixture.Find<RButton>(view).First(b => b.Text == AppFixture.Text("Route_start_button")));
            app.WaitUntil(() => ((View)start.Parent).IsVisible && start.IsVisible, "the route");
            return (start, app.Ui(() => ((Grid)start.Parent).Children.OfType<RLabel>().Single()));
        }

        private static byte[] Bytes(Stream stream)
        {
            // Rewinds the stream so the copy starts at its first byte, whatever was read from it
            // before.
            stream.Position = 0;
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            return copy.ToArray();
        }

        private void Back() => app.Click(Named<RButton>(Named<TopBar>(app.Ui(() => MainPage.Shared.CurrentPage), "topBar"), "btnBack"));

        /// <summary>
        /// The opened page's InputParameter is the Machine it shows; its serial number tells which
        /// machine was opened.
        /// </summary>
        private double OpenedFor() => app.Ui(() => ((Machine)MainPage.Shared.CurrentPage.InputParameter).SerialNumber);

        private void Confirm(string message)
        {
            var box = app.WaitForMessage(message);
            // The box may show its answer as Button0 or as Button1, so the visible one is clicked.
            app.Click(app.Ui(() => box.FindByName<Button>(box.FindByName<Button>("Button0").IsVisible ? "Button0" : "Button1")));
        }

        [Fact]
        public void SearchMap_APinPerMachineWithItsIcon_APinsBarOpensDtcReportDetailAndPeriodicService()
        {
            var page = OpenSearch();
            var view = ShowMapAndTapPin(page, 100001);
            app.Ui(() =>
            {
                var pins = view.GoogleMap.Pins;
                // One pin per machine on the page, each at the machine's IDO/Keido. Each pin's
                // icon bytes must equal the icon built from IconType and AlertLevelM.
                Assert.Equal(page.Machines.Count, pins.Count);
                foreach (Machine m in page.Machines)
                {
                    var pin = pins.Single(p => (double)p.Tag == m.SerialNumber);
                    Assert.Equal(new Position(m.IDO, m.Keido), pin.Position);
                    Assert.Equal(Bytes(Utility.GetMachineIconWithAlertByLevel(m.IconType, m.AlertLevelM)), Bytes(pin.Icon.Stream));
                }
            });
            var bar = Named<MapActionBar>(page, "grdRouteTop");
            // After the pin is tapped, the action bar and its grdLogicAction buttons are shown.
            Assert.True(app.Ui(() => bar.IsVisible && Named<Grid>(bar, "grdLogicAction").IsVisible));

            // The DTC and report buttons each open their page for the tapped machine, and Back
            // returns to the search before the next button is tried.
            foreach (var (button, target) in new[] { ("btnDTC", "DTCSearchPage"), ("btnReport", "ReportDetailPage") })
            {
                app.Click(Named<RButton>(bar, button));
                app.WaitForPage(target);
                Assert.Equal(100001, OpenedFor());
                Back();
                app.WaitForPage("MachineSearch");
            }
            app.Click(Named<RButton>(bar, "btnDetail"));
            app.WaitForPage("MachineDetail");
            Assert.Equal(100001, OpenedFor());

            // 100001 has parts due: on its own map (from the detail's map button) the bar offers the periodic service
            var detail = app.Ui(() => MainPage.Shared.CurrentPage);
            app.WaitUntil(() => ((MachineDetail)detail).Data != null, "the machine's rows");
            // The detail page's map button is found by its image file, since the test has no name
            // to look it up by.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(detail).First(b => b.ImageSource is FileImageSource f && f.File == "map_button_32.png")));
            app.WaitForPage("MapPage");
            var mapBar = Named<MapActionBar>(app.Ui(() => MainPage.Shared.CurrentPage), "grdRouteTop");
            // A column width of 0.2 star is how the test sees that the bar offers the periodic
            // service button.
            Assert.Equal(new GridLength(0.2, GridUnitType.Star), app.Ui(() => mapBar.periodicColWidth));
            app.Click(Named<RButton>(mapBar, "btnPeriodic"));
            app.WaitForPage("PeriodicServiceDetail");
            Assert.Equal(100001, OpenedFor());
        }

        [Fact]
        public void Route_FromThePositionToAMachine_ShowsCarAndWalkDistanceAndTime_AndDrawsTheRoute()
        {
            // Only the log entries added after this count are checked, so entries from earlier
            // tests do not matter.
            var logs = app.Store.MapApiLog.Count;
            var (view, bar) = SearchRouteFromStart();
            var (_, travelTime) = RouteBottom(view);

            // by car 156 m south and 145 m west, at 40 km/h; on foot straight there, at 5 km/h
            Assert.Equal(("301 m", "212 m"), app.Ui(() => (bar.CarDistance, bar.WalkDistance)));
            // The label holds the distance and the travel time on two lines.
            Assert.Equal("301 m\n1 min", app.Ui(() => travelTime.Text));
            // The car polyline is expected to pass Corner twice.
            Assert.Equal(new[] { Start, Corner, Corner, Machine2 }, app.Ui(() => view.GoogleMap.Polylines.Single().Positions.ToArray()));
            // Exactly one new log entry, for user01 with operating status 0, which these tests
            // expect for a route search.
            Assert.Equal(("user01", 0), app.Ui(() => app.Store.MapApiLog.Skip(logs).Select(r => (r.UserId, r.OperatingStatus)).Single()));

            app.Click(Named<RButton>(bar, "btnWalk"));
            // On foot, the route is the straight line, so the polyline has only its two ends.
            app.WaitUntil(() => travelTime.Text == "212 m\n3 mins", "the walk");
            Assert.Equal(new[] { Start, Machine2 }, app.Ui(() => view.GoogleMap.Polylines.Single().Positions.ToArray()));
        }

        [Fact]
        public void Guidance_SpeaksTheNextTurn_LocksTheMapWhileDriving_EndsOnArrival()
        {
            MoveTo(Start);
            var search = OpenSearch();
            // the location of 100002's row opens its map
            var list = app.Ui(() => AppFixture.Find<MachinesListView>(search).Single().ListViewController);
            // The row index is taken from page.Machines, so the test does not depend on the search
            // order.
            var row = app.Ui(() => search.Machines.Cast<Machine>().ToList().FindIndex(m => m.SerialNumber == 100002));
            app.Tap(app.Ui(() => AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(list, row)).View).First(l => l.Text == "Minato, Tokyo")));
            app.WaitForPage("MapPage");
            var page = app.Ui(() => MainPage.Shared.CurrentPage);
            var bar = Named<MapActionBar>(page, "grdRouteTop");
            var map = Named<Map>(page, "mapMachine");
            var lockImage = Named<Image>(page, "lockImage");
            app.Click(Named<RButton>(bar, "btnRoute"));
            app.WaitUntil(() => page.FindByName<Grid>("stkRouteBottom").IsVisible, "the route");
            // Counted after the route is shown, so only the log of the guidance start is checked.
            var logs = app.Store.MapApiLog.Count;

            app.Click(Named<RButton>(page, "btnStartNavigate"));
            // The lock warning is formatted with 10, user01's lock speed in km/h.
            Confirm(string.Format(AppFixture.Text("Route_lock_screen_warning"), 10));
            // The first instruction speaks the 156 m to Corner followed by the turn, and the same
            // turn shows in lblGuide.
            app.WaitUntil(() => Spoken() == string.Format(AppFixture.Text("Route_guidance_meter"), 156) + "Turn right", "the first instruction");
            Assert.Equal("Turn right", app.Ui(() => Named<RLabel>(bar, "lblGuide").Text));
            // Status 1 marks the start of guidance in the map API log.
            Assert.Equal(1, app.Store.MapApiLog.Skip(logs).Single().OperatingStatus);

            // 15 m/s is above user01's lock speed (10 km/h): the map locks while driving and unlocks when standing
            var drive = Task.Run(() => Drive(Start, Before(Start, Corner, 2), 15));
            app.WaitUntil(() => lockImage.IsVisible && !map.IsEnabled, "the lock");
            drive.Wait();
            app.WaitUntil(() => !lockImage.IsVisible && map.IsEnabled, "the unlock");

            // The second leg starts exactly at Corner, at 5 m/s, and stops 5 m short of the
            // machine; the arrival must be spoken there.
            Drive(Corner, Before(Corner, Machine2, 5), 5);
            app.WaitUntil(() => Spoken() == AppFixture.Text("Route_end"), "the arrival");
            // The end of guidance is seen as the start button shown again and the guide grid
            // hidden.
            app.WaitUntil(() => page.FindByName<RButton>("btnStartNavigate").IsVisible && !Named<Grid>(bar, "grdRouteGuide").IsVisible, "the end of the guidance");
        }

        [Fact]
        public void Guidance_OffTheRoute_SearchesANewRouteFromThere_AndGuidesOnIt()
        {
            var (view, bar) = SearchRouteFromStart();
            var (start, travelTime) = RouteBottom(view);
            // Walking makes the route a single straight line, so the point set below lies off it.
            app.Click(Named<RButton>(bar, "btnWalk"));
            app.WaitUntil(() => travelTime.Text == "212 m\n3 mins", "the walk");
            app.Click(start);
            Confirm(string.Format(AppFixture.Text("Route_lock_screen_warning"), 10));
            app.WaitUntil(() => Named<Grid>(bar, "grdRouteGuide").IsVisible, "the guidance");
            var logs = app.Store.MapApiLog.Count;
            // The spoken count is taken so any new instruction can be detected, whatever its text.
            var spoken = TextToSpeech.Spoken.Count;

            // on foot, 90 m east of the route (off it beyond 50 m), standing there
            var off = new Position(35.6600, 139.7480);
            MoveTo(off);
            // The new route must begin at the off-route point. This wait allows 30000 instead of
            // the default.
            app.WaitUntil(() => view.GoogleMap.Polylines.Count == 1 && view.GoogleMap.Polylines[0].Positions[0] == off, "the new route", 30000);
            app.WaitUntil(() => TextToSpeech.Spoken.Count > spoken && Named<Grid>(bar, "grdRouteGuide").IsVisible, "the guidance on the new route");
            // the new search (0) and the new guidance (1), logged by two requests that may arrive in either order
            app.WaitUntil(() => app.Store.MapApiLog.Count >= logs + 2, "the two logs");
            // Sorted because the two logs may be stored in either order.
            Assert.Equal(new[] { 0, 1 }, app.Store.MapApiLog.Skip(logs).Select(r => r.OperatingStatus).OrderBy(s => s));

            // Only the visible Exit button is clicked, since more than one button may carry that
            // text.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(view).First(b => b.IsVisible && b.Text == AppFixture.Text("Route_exit_button"))));
            app.WaitUntil(() => !Named<Grid>(bar, "grdRouteGuide").IsVisible, "the end of the guidance");
        }

        [Fact]
        public void Guidance_WithTheSpeakerOff_StillEndsOnArrival()
        {
            var (view, bar) = SearchRouteFromStart();
            app.Click(RouteBottom(view).Start);
            Confirm(string.Format(AppFixture.Text("Route_lock_screen_warning"), 10));
            app.WaitUntil(() => Named<Grid>(bar, "grdRouteGuide").IsVisible, "the guidance");
            // The speaker_on button that is shown is tapped, turning the speaker off before
            // driving.
            app.Click(app.Ui(() => AppFixture.Find<RButton>(view).First(b => (b.ImageSource as FileImageSource)?.File == "speaker_on.png" && AppFixture.Shown(b))));

            // Both legs are driven at 15 m/s. Guidance must still end on arrival, although nothing
            // is spoken.
            Drive(Start, Before(Start, Corner, 2), 15);
            Drive(Corner, Before(Corner, Machine2, 5), 15);
            app.WaitUntil(() => !Named<Grid>(bar, "grdRouteGuide").IsVisible, "the end of the guidance");
        }

        [Fact]
        public void MapSimple_ATappedPointIsTheRangeCentre_ShownWithItsCircle()
        {
            var page = OpenSearch();
            app.Click(Named<Button>(Named<SimpleMachineSearchBox>(page, "SimpleSearchBox"), "btnAdvCondition"));
            var adv = Named<AdvMachineSearchBox>(page, "AdvSearchBox");
            app.Tap(app.Ui(() => AppFixture.Find<RCheckbox>(adv).First(c => c.Text == AppFixture.Text("UC_Search_Range"))));
            // The range is entered as 3. The circles later are expected to have a radius of 3000
            // m.
            app.Ui(() => adv.FindByName<Entry>("entryMachineSearchRange").Text = "3");

            MapSimple OpenPicker()
            {
                app.Click(Named<Button>(adv, "btnSimpleMap"));
                app.WaitUntil(() => AppFixture.Find<MapSimple>(MainPage.Shared).Any(), "the map to pick a place");
                return app.Ui(() => AppFixture.Find<MapSimple>(MainPage.Shared).Single());
            }

            // first opened on the GPS position (Tokyo station)
            var picker = OpenPicker();
            var map = picker.GetMapInstance();
            // With no position set, the picker opens on the default GPS position.
            Assert.Equal(new Position(35.6812, 139.7671), app.Ui(() => map.CameraPosition.Target));
            var place = new Position(35.6700, 139.7500);
            app.Ui(() => map.SendMapClicked(place));
            // A tap on the map picks the place and closes the picker.
            app.WaitUntil(() => !AppFixture.Find<MapSimple>(MainPage.Shared).Any(), "the map to close");

            // opened again: the chosen place with the range around it
            picker = OpenPicker();
            // When the picker is opened again, it is expected to draw the range around the chosen
            // place and mark that place with the only pin.
            app.WaitUntil(() => map.Circles.Count == 1, "the range");
            app.Ui(() =>
            {
                Assert.Equal(place, map.Pins.Single().Position);
                Assert.Equal((place, 3000d), (map.Circles[0].Center, map.Circles[0].Radius.Meters));
            });
            // Tapping the same place keeps it as the centre and closes the picker.
            app.Ui(() => map.SendMapClicked(place));
            app.WaitUntil(() => !AppFixture.Find<MapSimple>(MainPage.Shared).Any(), "the map to close");

            // the search's map: the machines in range, the centre marked and the range drawn
            app.Click(Named<Button>(adv, "btnSearch"));
            app.WaitUntil(() => AppFixture.Find<MapView>(page).Any(v => v.GoogleMap.Circles.Count == 1), "the map of the range");
            var view = app.Ui(() => AppFixture.Find<MapView>(page).Single());
            app.Ui(() =>
            {
                Assert.Equal((place, 3000d), (view.GoogleMap.Circles[0].Center, view.GoogleMap.Circles[0].Radius.Meters));
                // The centre pin has an empty string as its Tag. Every machine found must lie
                // within 3000 m of the centre.
                Assert.Contains(view.GoogleMap.Pins, p => (string)p.Tag == "" && p.Position == place);
                Assert.All(page.Machines.Cast<Machine>(), m => Assert.True(Maths.Distance(place.Latitude, place.Longitude, m.IDO, m.Keido) <= 3000));
            });
        }

        [Fact]
        public void SearchMapList_ARowShowsTheMachinesModelAndLevels_ATapCentresIt()
        {
            var page = OpenSearch();
            var view = ShowMapAndTapPin(page, 100001);
            // The list is opened through its image button; its grandparent view is the panel that
            // becomes visible.
            app.Tap(app.Ui(() => AppFixture.Find<RImage>(view).First(i => i.Source is FileImageSource f && f.File == "show_machine_list_button.png")));
            var list = app.Ui(() => view.ListView);
            app.WaitUntil(() => ((View)list.Parent.Parent).IsVisible, "the machine list");
            var machine = app.Ui(() => (Machine)page.Machines[0]);
            var texts = app.Ui(() => AppFixture.Find<Label>(((ViewCell)AppFixture.Row(list, 0)).View).Select(l => l.Text).ToList());
            // the first line names the number the display setting shows (user01's: the manufacturer S/N)
            Assert.Equal(AppFixture.Text("UC_MapView_ManufacturerSN") + ": " + machine.DisplaySerialNumber, texts[0]);
            Assert.Contains(AppFixture.Text("UC_MapView_Model") + ": " + machine.ScmModel, texts);
            // The fuel level's caption and its value are separate labels.
            Assert.Contains(AppFixture.Text("UC_MapView_FuelLevel") + ": ", texts);
            Assert.Contains(machine.FuelLevel.ToString(), texts);

            // a tapped row's machine is brought to the middle of the map
            app.TapRow(list, 0);
            // Tapping the row moves the camera target to the machine's position.
            app.WaitUntil(() => view.GoogleMap.CameraPosition.Target == new Position(machine.IDO, machine.Keido), "the machine in the middle");
        }

        [Fact]
        public void MachineMap_ATapWhileARouteShows_HidesTheBarsAndBringsThemBack()
        {
            var search = OpenSearch();
            var list = app.Ui(() => AppFixture.Find<MachinesListView>(search).Single().ListViewController);
            // Tapping the first row's location label opens that machine's map page.
            app.Tap(app.Ui(() => AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(list, 0)).View).First(l => l.Text == ((Machine)search.Machines[0]).LatestLocation)));
            app.WaitForPage("MapPage");
            var page = app.Ui(() => MainPage.Shared.CurrentPage);
            var map = Named<Map>(page, "mapMachine");
            var bars = new[] { Named<StackLayout>(page, "TopArea"), Named<StackLayout>(page, "BottomArea") };
            app.Click(Named<RButton>(Named<MapActionBar>(page, "grdRouteTop"), "btnRoute"));
            app.WaitUntil(() => page.FindByName<Grid>("stkRouteBottom").IsVisible, "the route");

            // A tap at the camera target, while a route shows, hides the top and bottom areas.
            app.Ui(() => map.SendMapClicked(map.CameraPosition.Target));
            app.WaitUntil(() => bars.All(b => !b.IsVisible), "the full screen");
            app.Ui(() => map.SendMapClicked(map.CameraPosition.Target));
            // Opacity 1 is also required, so the areas count as back only once they are fully
            // shown.
            app.WaitUntil(() => bars.All(b => b.IsVisible && b.Opacity == 1), "the bars");
        }
    }
}
