using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using CyvoBex.Host;
using CyvoBex.Pages.UC;
using CyvoBex.Server;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyvoBex.Tests
{
    /// <summary>
    /// The server stand-in on a free loopback port and the app started through the host, as a
    /// user would have them; one app for the whole run.
    /// </summary>
    public sealed class AppFixture : IDisposable
    {
        private static readonly ResourceManager Strings = new ResourceManager("CyvoBex.Resources.AppResources", typeof(App).Assembly);

        public WebApplication Server { get; }
        public DataStore Store { get; }
        public AppHost Host { get; }

        public AppFixture()
        {
            Environment.SetEnvironmentVariable("CYVOBEX_DATA_DIR", Path.Combine(Path.GetTempPath(), "cyvobex-tests-" + Guid.NewGuid().ToString("N")));
            Server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            Server.StartAsync().GetAwaiter().GetResult();
            Store = Server.Services.GetRequiredService<DataStore>();
            Host = AppHost.Start(Server.Urls.First());
            WaitForPage("LoginPage");
            MessagesAtStart = Ui(() => Find<MessageBox>(MainPage.Shared).Count());
        }

        /// <summary>The message boxes shown when the splash had ended on LoginPage.</summary>
        public int MessagesAtStart { get; }

        public static string Text(string key) => Strings.GetString(key);

        public T Ui<T>(Func<T> func) => Host.Main.Invoke(func);

        public void Ui(Action action) => Host.Main.Invoke(action);

        /// <summary>Waits until the condition, checked on the main thread, holds.</summary>
        public void WaitUntil(Func<bool> condition, string what, int milliseconds = 15000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (!Ui(condition))
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("Waited for " + what + "; the page on top is " + Ui(() => MainPage.Shared.CurrentPage?.GetType().Name));
                Thread.Sleep(50);
            }
        }

        public void WaitForPage(string name) =>
            WaitUntil(() => MainPage.Shared?.CurrentPage?.GetType().Name == name && MainPage.Shared.CurrentPage.Opacity == 1
                && MainPage.Shared.CurrentPage.IsEnabled, "page " + name);

        public static IEnumerable<T> Find<T>(Element root) where T : Element
        {
            foreach (var child in ((IElementController)root).LogicalChildren)
            {
                if (child is T found)
                    yield return found;
                foreach (var inner in Find<T>(child))
                    yield return inner;
            }
        }

        /// <summary>The message box on top, once one is shown.</summary>
        public MessageBox WaitForMessage(string message)
        {
            MessageBox box = null;
            WaitUntil(() => (box = Find<MessageBox>(MainPage.Shared).LastOrDefault(b => b.Message == message)) != null, "message " + message);
            return box;
        }

        /// <summary>Sends a button's click on the main thread.</summary>
        public void Click(Button button) => Ui(() => ((IButtonController)button).SendClicked());

        /// <summary>Sends a tap to each tap gesture of the view, as a finger would.</summary>
        public void Tap(View view) => Ui(() =>
        {
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                tap.SendTapped(view);
        });

        /// <summary>The button of the page on top whose text is the resource's text, among those shown.</summary>
        public T ButtonOf<T>(string resourceKey) where T : Button =>
            Ui(() => Find<T>(MainPage.Shared.CurrentPage).First(b => b.Text == Text(resourceKey) && Shown(b)));

        /// <summary>Whether the element and every element it sits in are visible.</summary>
        public static bool Shown(Element element) =>
            element == null || element is Page || (!(element is VisualElement visual) || visual.IsVisible) && Shown(element.Parent);

        /// <summary>
        /// Logs in from a fresh LoginPage as a user would: types the ID and password and presses Login,
        /// then waits until the app holds the login and has left LoginPage.
        /// </summary>
        public void LogIn(string loginId, string password = "pass01")
        {
            Ui(() => MainPage.Shared.ShowAsRoot("LoginPage"));
            WaitForPage("LoginPage");
            Ui(() =>
            {
                var page = MainPage.Shared.CurrentPage;
                page.FindByName<Entry>("UserEntry").Text = loginId;
                page.FindByName<Entry>("PasswordEntry").Text = password;
            });
            Click(ButtonOf<Button>("Login_Button"));
            WaitUntil(() => GlobalData.IsLogined && GlobalData.LoginID == loginId, "the login of " + loginId);
            // TopPage, or the page the app goes on to from there (a report a notification asked for)
            WaitUntil(() => MainPage.Shared.CurrentPage is var page && page.GetType().Name != "LoginPage" && page.Opacity == 1 && page.IsEnabled,
                "the page after the login");
        }

        /// <summary>A list's row cell, made from its template as the list makes it on screen.</summary>
        public static Cell Row(ListView list, int index) => ((ITemplatedItemsView<Cell>)list).TemplatedItems[index];

        /// <summary>Scrolls a list's row into view: the list raises ItemAppearing for it.</summary>
        public void ScrollTo(ListView list, int index) => Ui(() => ((IListViewController)list).SendCellAppearing(Row(list, index)));

        /// <summary>Taps a list's row as a finger does: it is selected and ItemTapped is raised.</summary>
        public void TapRow(ListView list, int index) => Ui(() => ((IListViewController)list).NotifyRowTapped(index, Row(list, index)));

        /// <summary>A JPEG of one colour, in the temporary folder.</summary>
        public static string Jpeg(SKColor color, int width, int height)
        {
            var path = Path.Combine(Path.GetTempPath(), "cyvobex-photo-" + Guid.NewGuid().ToString("N") + ".jpg");
            using (var bitmap = new SKBitmap(width, height))
            {
                bitmap.Erase(color);
                using (var data = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90))
                    File.WriteAllBytes(path, data.ToArray());
            }
            return path;
        }

        /// <summary>
        /// Lays the view's canvases out at its requested size, as the phone's renderer would (the host lays
        /// out nothing); returns the last, the one on top that takes the touches.
        /// </summary>
        public SKCanvasView LayOut(View view, params string[] canvases) => Ui(() =>
        {
            var size = new Rectangle(0, 0, view.WidthRequest, view.HeightRequest);
            view.Layout(size);
            SKCanvasView canvas = null;
            foreach (var name in canvases)
                (canvas = view.FindByName<SKCanvasView>(name)).Layout(size);
            return canvas;
        });

        /// <summary>A finger's stroke through the points on the canvas.</summary>
        public void Stroke(SKCanvasView canvas, params SKPoint[] points) => Ui(() =>
        {
            canvas.SendTouch(new SKTouchEventArgs(1, SKTouchAction.Pressed, points[0], true));
            foreach (var point in points.Skip(1))
                canvas.SendTouch(new SKTouchEventArgs(1, SKTouchAction.Moved, point, true));
            canvas.SendTouch(new SKTouchEventArgs(1, SKTouchAction.Released, points.Last(), false));
        });

        public void Dispose()
        {
            Server.StopAsync().GetAwaiter().GetResult();
        }
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }
}
