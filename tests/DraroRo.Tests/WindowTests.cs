/*
 * Drives Form1's window: the settings calls the page makes, closing before and after the page
 * loads, the saved placement and start state, and the page's exit callbacks. The settings are the
 * shared Properties.Settings.Default, saved to disk across tests, so each placement test writes
 * and saves the values it needs first. Closing a loaded page runs on HeldScheduler, so the form
 * can be looked at before the tasks that the close continues with run.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using spaceNameMain;
using Xunit;

namespace DraroRo.Tests
{
    /// <summary>Settings, closing the window, its placement and the page's callbacks.</summary>
    public class WindowTests
    {
        /// <summary>
        /// This is the same object that App.Start changes, so values set here carry into the next
        /// start.
        /// </summary>
        static readonly Properties.Settings Settings = Properties.Settings.Default;

        static CallbackObjectForJs Callback(Form1 form)
        {
            return (CallbackObjectForJs)App.Browser(form).JavascriptObjectRepository.Objects["callbackObj"];
        }

        [Fact]
        public void SettingsAreSavedAndReadBack()
        {
            var dir = App.NewFolder("tracelog.cfg");
            // This in-memory value is not saved, and get is expected to return another value
            // instead.
            Settings.mainURL = "other.example";
            using (var form = App.Start(dir))
            {
                Assert.Equal("casino-host.example", form.SettingsHandler("get", "mainURL"));
                form.SettingsHandler("set", "mainURL", "stored.example");
                // Reload reads the saved settings again, so the value returned afterwards shows
                // that set saved it.
                Settings.Reload();
                Assert.Equal("stored.example", form.SettingsHandler("get", "mainURL"));
                // An unknown action gives an empty string and a log line; tracelog.cfg makes sure
                // that line is written whatever its kind.
                Assert.Equal("", form.SettingsHandler("delete", "mainURL"));
            }
            Assert.Contains("Uncnown action in SettingsHandler (action: delete)", App.Log(dir));
        }

        [Fact]
        public void ClosingBeforeThePageLoadedClosesAtOnce()
        {
            using (var form = App.Start(App.NewFolder()))
            {
                form.Show();
                form.Close();
                Assert.True(form.IsDisposed);
                // This waits for the delayed loaded flag so that it turns true here, and not
                // during the next test after App.Start has reset it.
                App.WaitFor(() => CallbackObjectForJs.bUseJavascript);
            }
        }

        [Fact]
        public void ClosingALoadedPageAsksThePageAndExitsWhenThatFails()
        {
            using (var form = App.Start(App.NewFolder()))
            {
                App.ShowLoaded(form);
                var held = new HeldScheduler();
                // The close finishes in a continuation, which HeldScheduler keeps back, so the
                // form is still open on the next line.
                held.Run(form.Close);
                Assert.False(form.IsDisposed);
                // The stand-in browser has no script engine, so the page's exit modal is not found.
                held.Release();
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void PlacementIsSavedOnCloseAndRestoredOnStart()
        {
            // These values are saved before the start because the form is expected to take its
            // placement from them.
            Settings.F1State = FormWindowState.Normal;
            Settings.F1Location = new Point(30, 40);
            Settings.F1Size = new Size(1100, 900);
            Settings.Save();
            using (var form = App.Start(App.NewFolder()))
            {
                form.Show();
                // The bounds must follow the saved location and size exactly.
                Assert.Equal(new Rectangle(30, 40, 1100, 900), form.Bounds);
                form.Bounds = new Rectangle(50, 60, 1200, 950);
                form.Close();
                // As in ClosingBeforeThePageLoadedClosesAtOnce, this lets the delayed loaded flag
                // settle before the next test.
                App.WaitFor(() => CallbackObjectForJs.bUseJavascript);
            }
            Settings.Reload();
            Assert.Equal(new Rectangle(50, 60, 1200, 950), new Rectangle(Settings.F1Location, Settings.F1Size));
        }

        /// <summary>
        /// How the rows work. A saved width of 0 starts Maximized even though Normal was saved. A
        /// saved Minimized state with a real width starts Normal.
        /// </summary>
        [Theory]
        [InlineData(0, FormWindowState.Normal, FormWindowState.Maximized)]
        [InlineData(1100, FormWindowState.Minimized, FormWindowState.Normal)]
        public void StartStateFollowsWhatWasSaved(int savedWidth, FormWindowState saved, FormWindowState expected)
        {
            Settings.F1State = saved;
            Settings.F1Size = new Size(savedWidth, 900);
            Settings.Save();
            using (var form = App.Start(App.NewFolder()))
            {
                // Without a window manager Xvfb keeps every shown window normal, so the Load
                // handler runs on the form before it is shown.
                typeof(Form1).GetMethod("Form1_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                Assert.Equal(expected, form.WindowState);
            }
        }

        [Fact]
        public void ExecuteLogoutExitsWithoutPrompt()
        {
            using (var form = App.Start(App.NewFolder()))
            {
                App.ShowLoaded(form);
                // On a loaded page a close would ask the page first, yet executeLogout disposes
                // the form at once.
                Callback(form).executeLogout();
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void PageErrorExitsOnlyRightAfterAClose()
        {
            using (var form = App.Start(App.NewFolder()))
            {
                App.ShowLoaded(form);
                var callback = Callback(form);
                // With no close under way, a page error leaves the form open.
                callback.onJavaScriptErrorOccurred();
                Assert.False(form.IsDisposed);

                var held = new HeldScheduler();
                held.Run(form.Close);
                // After 100 ms the earlier close no longer counts, so a page error again leaves
                // the form open.
                Thread.Sleep(100);
                callback.onJavaScriptErrorOccurred();
                Assert.False(form.IsDisposed);

                // This error comes in the same run as the close, before the held continuation
                // runs, and that disposes the form.
                held.Run(() =>
                {
                    form.Close();
                    callback.onJavaScriptErrorOccurred();
                });
                Assert.True(form.IsDisposed);
            }
        }
    }
}
