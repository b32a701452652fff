using System.Collections.Generic;
using System.Linq;
using CyvoBex.Models;
using CyvoBex.Pages;
using CyvoBex.Pages.UC;
using Xamarin.Forms;
using Zenvilix.Libs.Controllers;
using Xunit;

namespace CyvoBex.Tests
{
    /// <summary>Machine search, machine detail, favourites and the Sw2 machine detail.</summary>
    [Collection("app")]
    public class MachineTests : System.IDisposable
    {
        private static readonly double[] StartFavorites = { 100001, 100004, 100009 };
        private readonly AppFixture app;

        public MachineTests(AppFixture app)
        {
            this.app = app;
        }

        /// <summary>Other tests find user01's favourites as the data file has them.</summary>
        public void Dispose() => app.Ui(() => app.Store.Machines.Favorites["user01"] = new List<double>(StartFavorites));

        /// <summary>Logs user01 in with the favourites the data file starts with and opens a TopPage button's page.</summary>
        private T Open<T>(string buttonKey) where T : PageBase
        {
            app.Ui(() => app.Store.Machines.Favorites["user01"] = new List<double>(StartFavorites));
            app.LogIn("user01");
            app.Click(app.ButtonOf<RButton>(buttonKey));
            app.WaitForPage(typeof(T).Name);
            return app.Ui(() => (T)MainPage.Shared.CurrentPage);
        }

        private List<double> ServerFavorites() => app.Ui(() => app.Store.Machines.FavoritesOf("user01").OrderBy(s => s).ToList());

        /// <summary>Answers the message on top with its OK (or Yes) button.</summary>
        private void Confirm(string messageKey)
        {
            var box = app.WaitForMessage(AppFixture.Text(messageKey));
            app.Click(app.Ui(() => box.FindByName<Button>(box.FindByName<Button>("Button0").IsVisible ? "Button0" : "Button1")));
        }

        private RCheckbox FavoriteBox(ListView list, int row) => app.Ui(() => AppFixture.Find<RCheckbox>(((ViewCell)AppFixture.Row(list, row)).View).First());

        [Fact]
        public void Favorites_ListsTheUsersFavourites_UntickAndSaveRemovesOne()
        {
            var page = Open<FavoritesPage>("Favorites_ScreenTitle");
            app.WaitUntil(() => page.Favorites.Count == 3, "the favourites");
            var list = app.Ui(() => page.FindByName<ListView>("lvData"));
            Assert.Equal(new[] { "SK135-B002", "SK200-A001", "SK350-C001" }, app.Ui(() => page.Favorites.Cast<Machine>().Select(m => m.DisplaySerialNumber).ToArray()));

            app.Tap(FavoriteBox(list, 1));
            Assert.True(app.Ui(() => page.isChangeFavorites));
            app.Click(app.ButtonOf<RButton>("Save_Favorites"));
            Confirm("Favorites_Reg");
            Confirm("RemoveComplete");
            app.WaitUntil(() => page.Favorites.Count == 2, "the list after the save");
            Assert.Equal(new double[] { 100004, 100009 }, ServerFavorites());
        }
    }
}
