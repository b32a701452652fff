/*
 * UI tests of the returned-machine screens, run as user01 through the shared AppFixture. They
 * cover the alert list (date and customer search, sorting, paging, opening a detail), return areas
 * (create with a map-picked centre, edit, delete, validation) and return targets (tick and untick
 * in the search, mark for deletion on the machine tab). OpenReturns leads to OpenAreas, which
 * leads to OpenTargetSearch, and each waits for its page to load. Results are checked both in the
 * page lists and in app.Store.Returns. Each test undoes its own changes through the UI: it deletes
 * the area it made or unticks the target it added.
 */
using System;
using System.Linq;
using CyvoBex.Host;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using CyvoBex.Server.Handlers;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>Returned machines: the alert list, return areas and return targets.</summary>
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
            // Each test starts here with a fresh login.
            app.LogIn("user01");
            app.Click(app.ButtonOf<RButton>("ReturnMachine_Screen_Title"));
            app.WaitForPage("ReturnMachinePage");
            var page = app.Ui(() => (ReturnMachinePage)MainPage.Shared.CurrentPage);
            // The list loads after the page is shown, so the wait is for its first rows.
            app.WaitUntil(() => page.DataList.Count > 0, "the returned machines");
            return page;
        }

        /// <summary>
        /// The cast fails if another page is on top.
        /// </summary>
        private T Current<T>() where T : PageBase => app.Ui(() => (T)MainPage.Shared.CurrentPage);

        /// <summary>
        /// Buttons whose image is not a FileImageSource give null and never match.
        /// </summary>
        private T WithImage<T>(Element root, string file) where T : Button =>
            app.Ui(() => AppFixture.Find<T>(root).First(b => (b.ImageSource as FileImageSource)?.File == file));

        /// <summary>
        /// Serial numbers are doubles, so the expected arrays are double[].
        /// </summary>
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
            // Scrolling to the last loaded row fetches the remaining two.
            app.ScrollTo(list, 9);
            app.WaitUntil(() => page.DataList.Count == 12, "the second page");

            app.Ui(() =>
            {
                var calendars = AppFixture.Find<RCalendar>(page).ToArray();
                // The first calendar is the start and the second the end, ten to two days back.
                // Together with the customer keyword this leaves two machines.
                calendars[0].SelectedDate = DateTime.Today.AddDays(-10);
                calendars[1].SelectedDate = DateTime.Today.AddDays(-2);
                AppFixture.Find<REntry>(page).Single().Text = "kansai";
            });
            app.Click(WithImage<RButton>(page, "gray_search_icon.png"));
            app.WaitUntil(() => page.DataList.Count == 2, "the search");
            Assert.Equal(new double[] { 100008, 100002 }, app.Ui(() => Serials(page.DataList)));

            app.Click(app.Ui(() => AppFixture.Find<RButton>(page).First(b => b.CommandParameter as string == "Serialnumber")));
            // The machine-number sort puts 100002 first, so row 1 becomes 100008.
            app.WaitUntil(() => ((Machine)page.DataList[0]).SerialNumber == 100002, "the sort by machine number");

            var serial = app.Ui(() => AppFixture.Find<RLabel>((ViewCell)AppFixture.Row(list, 1)).First(l => l.EnableTap));
            app.Tap(serial);
            app.WaitForPage("MachineDetail");
            // The detail page gets the tapped row's Machine as its InputParameter.
            Assert.Equal(100008, app.Ui(() => ((Machine)MainPage.Shared.CurrentPage.InputParameter).SerialNumber));
        }

        /// <summary>Opens the area screen by the returned-machine screen's area button.</summary>
        private ReturnMachineAreaPage OpenAreas()
        {
            var page = OpenReturns();
            var button = WithImage<RButton>(page, "Area_Setting_button.png");
            // The area button must be visible for user01 before it is clicked.
            Assert.True(app.Ui(() => button.IsVisible));
            app.Click(button);
            app.WaitForPage("ReturnMachineAreaPage");
            return Current<ReturnMachineAreaPage>();
        }

        /// <summary>
        /// Every message in these tests is answered with Button1.
        /// </summary>
        private void Confirm(string messageKey) =>
            app.Click(app.WaitForMessage(AppFixture.Text(messageKey)).FindByName<Button>("Button1"));

        private T Named<T>(Element root, string name) => app.Ui(() => root.FindByName<T>(name));

        /// <summary>
        /// SingleOrDefault gives null when no area has that customer name, and it throws if two do.
        /// </summary>
        private ReturnArea AreaOf(string customer) => app.Ui(() => app.Store.Returns.AreasOf("user01").SingleOrDefault(a => a.CustomerName == customer));

        /// <summary>Saves the register page's area through its two messages.</summary>
        private void SaveArea()
        {
            app.Click(app.ButtonOf<RButton>("Area_Register_Button"));
            // The first message asks for confirmation and the second reports success.
            Confirm("ReturnMachine_Area_Regist");
            Confirm("ReturnMachine_Register_Success_Msg");
        }

        [Fact]
        public void Areas_CreateWithCentreFromMap_ListEditAndDelete()
        {
            var areas = OpenAreas();
            app.Click(app.ButtonOf<RButton>("Area_Register_Button"));
            app.WaitForPage("ReturnMachineAreaRegisterPage");
            var register = Current<ReturnMachineAreaRegisterPage>();
            app.Ui(() => Named<REntry>(register, "txtCusName").Text = "Hokkaido Heavy");
            app.Click(Named<RButton>(register, "btnSimpleMap"));

            // no centre yet: the map shows the customer's address (customerAddress, then the geocoder)
            app.WaitForPage("ReturnMachineAreaMapPage");
            var mapPage = Current<ReturnMachineAreaMapPage>();
            var map = app.Ui(() => AppFixture.Find<Xamarin.Forms.GoogleMaps.Map>(mapPage).Single());
            // The wait allows 0.001 degrees so a geocoded position counts as a match.
            app.WaitUntil(() => Math.Abs(map.CameraPosition.Target.Latitude - 43.0645) < 0.001, "the customer's address on the map");
            app.Ui(() =>
            {
                // The radius and the map click are set together. The click becomes the area's
                // centre.
                AppFixture.Find<REntry>(mapPage).Single().Text = "800";
                map.SendMapClicked(new Xamarin.Forms.GoogleMaps.Position(43.07, 141.35));
            });
            app.Click(app.ButtonOf<RButton>("Area_Determine_Button"));
            app.WaitForPage("ReturnMachineAreaRegisterPage");
            // The area name is filled in after the page returns, once the centre's address is
            // looked up.
            app.WaitUntil(() => !string.IsNullOrEmpty(register.CustomerArea.AreaName), "the centre's address");
            app.Tap(Named<RCheckbox>(register, "cbxNowDueOcc"));
            SaveArea();
            var area = AreaOf("Hokkaido Heavy");
            // The stored tuple checks the typed radius, the clicked centre, the two flags and the
            // hour meter, which this test never enters.
            Assert.Equal(("800", 43.07, 141.35, 1, 0, "2000"), (area.SearchRangeDistance, area.SearchRangeFromIdo, area.SearchRangeFromKeido,
                area.WarningCurrentlyInProgressFlg, area.PeriodicServiceNowDueFlg, area.HourMeter));
            Assert.Equal(app.Ui(() => register.CustomerArea.AreaName), area.AreaName);

            // back on the list: tapping the area opens it for editing
            app.Ui(() => MainPage.Shared.GoBack());
            app.WaitForPage("ReturnMachineAreaPage");
            areas = Current<ReturnMachineAreaPage>();
            // The list reloads after GoBack, so the wait is for the new area's number to appear.
            app.WaitUntil(() => areas.DataList.Cast<CustomerAreaModel>().Any(a => a.AreaNo == area.AreaNumber), "the new area in the list");
            var list = Named<RListViewX>(areas, "lvData");
            // The row index comes from DataList so the tap hits the new area's row.
            var row = app.Ui(() => areas.DataList.IndexOf(areas.DataList.Cast<CustomerAreaModel>().First(a => a.AreaNo == area.AreaNumber)));
            app.Tap(app.Ui(() => AppFixture.Find<RLabel>(((ViewCell)AppFixture.Row(list, row)).View).First(l => l.EnableTap)));
            app.WaitForPage("ReturnMachineAreaRegisterPage");
            register = Current<ReturnMachineAreaRegisterPage>();
            // A radius of "800" in the entry shows the area's saved detail has loaded before it is
            // edited.
            app.WaitUntil(() => Named<REntry>(register, "txtRadius").Text == "800", "the area's detail");
            app.Ui(() => Named<REntry>(register, "txtRadius").Text = "1200");
            SaveArea();
            Assert.Equal("1200", AreaOf("Hokkaido Heavy").SearchRangeDistance);

            app.Click(app.ButtonOf<RButton>("Common_Delete"));
            Confirm("ReturnMachine_Area_Remove");
            Confirm("ReturnMachine_Remove_Success_Msg");
            app.WaitForPage("ReturnMachineAreaPage");
            Assert.Null(AreaOf("Hokkaido Heavy"));
            areas = Current<ReturnMachineAreaPage>();
            // Requiring a non-empty list keeps an empty list seen during the reload from passing.
            app.WaitUntil(() => areas.DataList.Count > 0 && areas.DataList.Cast<CustomerAreaModel>().All(a => a.AreaNo != area.AreaNumber), "the list without the area");
        }

        /// <summary>Opens the return-target search from the machine tab; user01's automatic search lists the machines.</summary>
        private ReturnMachineSearchList OpenTargetSearch()
        {
            // The same resource key opens the search from the machine tab and later saves the
            // ticks.
            app.Click(app.ButtonOf<RButton>("Register_ReturnMachine"));
            app.WaitForPage("ReturnMachineSearchList");
            var page = Current<ReturnMachineSearchList>();
            app.WaitUntil(() => page.Machines.Count == 10, "the machines");
            return page;
        }

        /// <summary>Taps the check box of the search list's row of the machine, then saves.</summary>
        private void TickAndSave(ReturnMachineSearchList page, double serial, bool ticked)
        {
            var list = app.Ui(() => AppFixture.Find<RListViewX>(page).Single());
            // The row is found by the machine's index in Machines, so the list order does not
            // matter.
            var box = app.Ui(() => AppFixture.Find<RCheckbox>(((ViewCell)AppFixture.Row(list, page.Machines.IndexOf(page.Machines.Cast<Machine>().First(m => m.SerialNumber == serial)))).View).Single());
            // The starting state must be the opposite of the wanted one, so one tap reaches
            // `ticked`.
            Assert.Equal(!ticked, app.Ui(() => box.IsChecked));
            app.Tap(box);
            app.Click(app.ButtonOf<RButton>("Register_ReturnMachine"));
            Confirm("ReturnMachine_Save_Message");
            Confirm("ReturnMachine_Save_Success_Message");
        }

        /// <summary>Waits until the machine tab, reloaded, does or does not list the machine.</summary>
        private void WaitForMachineTab(ReturnMachineAreaPage areas, double serial, bool listed)
        {
            app.WaitForPage("ReturnMachineAreaPage");
            // Requiring Count > 0 keeps an empty list during the reload from counting as "not
            // listed".
            app.WaitUntil(() => areas.MachinesList.Count > 0 && Serials(areas.MachinesList).Contains(serial) == listed, "the machine tab");
        }

        [Fact]
        public void Targets_TickedInTheSearch_ShowOnTheMachineTab_UntickedLeave()
        {
            var areas = OpenAreas();
            app.Click(app.ButtonOf<RButton>("ReturnMachine_MachinesTab_Title"));
            var search = OpenTargetSearch();
            TickAndSave(search, 100002, ticked: true);
            // The save must reach the server's target list as well as the machine tab.
            Assert.Contains(100002, app.Ui(() => app.Store.Returns.TargetsOf("user01").ToArray()));
            app.Ui(() => MainPage.Shared.GoBack());
            WaitForMachineTab(areas, 100002, listed: true);

            search = OpenTargetSearch();
            TickAndSave(search, 100002, ticked: false);
            Assert.DoesNotContain(100002, app.Ui(() => app.Store.Returns.TargetsOf("user01").ToArray()));
            app.Ui(() => MainPage.Shared.GoBack());
            WaitForMachineTab(areas, 100002, listed: false);
        }

        /// <summary>A target shows unmarked (returnMachineFlg 0); marking it for deletion and saving sends it as removed.</summary>
        [Fact]
        public void MachineTab_RowMarkedForDeletion_LeavesTheTargetsOnSave()
        {
            // The target is added directly to the store, under a lock on it, instead of through
            // the UI.
            lock (app.Store)
                app.Store.Returns.TargetsOf("user01").Add(100012);
            var areas = OpenAreas();
            app.Click(app.ButtonOf<RButton>("ReturnMachine_MachinesTab_Title"));
            WaitForMachineTab(areas, 100012, listed: true);
            var list = Named<RListViewX>(areas, "lvMachine");
            var box = app.Ui(() => AppFixture.Find<RCheckbox>(((ViewCell)AppFixture.Row(list, areas.MachinesList.IndexOf(areas.MachinesList.Cast<Machine>().First(m => m.SerialNumber == 100012)))).View).Single());
            // A listed target starts unmarked; the tap marks it for deletion.
            Assert.False(app.Ui(() => box.IsChecked));
            app.Tap(box);
            app.Click(app.ButtonOf<RButton>("Save_Delete"));
            Confirm("ReturnMachine_Remove_Message");
            Confirm("ReturnMachine_Remove_Complete");
            WaitForMachineTab(areas, 100012, listed: false);
            Assert.DoesNotContain(100012, app.Ui(() => app.Store.Returns.TargetsOf("user01").ToArray()));
        }

        [Fact]
        public void AreaWithoutCustomerName_ShowsThePagesMessage()
        {
            OpenAreas();
            app.Click(app.ButtonOf<RButton>("Area_Register_Button"));
            app.WaitForPage("ReturnMachineAreaRegisterPage");
            // The test presses register again on the new, empty area, so no customer name is set.
            app.Click(app.ButtonOf<RButton>("Area_Register_Button"));
            app.WaitForMessage(AppFixture.Text("ReturnMachine_Valid_Incorrect_Message"));
        }
    }
}
