/*
 * Checks the browser that Form1 builds: the page address it derives from Lang.txt, customskin.cfg
 * and the app name, the handlers and Cef settings it hands over, and the scripts it runs once the
 * page loads. Each test starts the form through App in a new folder. The Cef and browser classes
 * in stubs write what they receive to standard output, and the tests capture that with
 * Console.SetOut and search it afterwards.
 */
using System;
using System.Drawing;
using System.IO;
using CefSharp;
using spaceNameMain;
using Xunit;

namespace DraroRo.Tests
{
    /// <summary>The page address, the browser's setup and what runs once the page is loaded.</summary>
    public class BrowserTests
    {
        /// <summary>
        /// How the rows work. A Lang.txt value adds an m_Lang parameter. The second app name gets a
        /// .dl suffix. A non-empty customskin.cfg takes the app name's place in the path, still
        /// with .dl. An empty customskin.cfg leaves the plain app name without .dl. Null means that
        /// file is not written at all.
        /// </summary>
        [Theory]
        [InlineData("de", "DraroRo", null, "https://app.casino-host.example/app/reg/DraroRo/?m_Lang=de&dwapp=true")]
        [InlineData(null, "RedKings", null, "https://app.casino-host.example/app/reg/RedKings.dl/?dwapp=true")]
        [InlineData(null, "TestCasino", "LunaSlots", "https://app.casino-host.example/app/reg/LunaSlots.dl/?dwapp=true")]
        [InlineData(null, "TestCasino", "", "https://app.casino-host.example/app/reg/TestCasino/?dwapp=true")]
        public void PageAddress(string lang, string assemblyName, string customSkin, string expected)
        {
            var dir = App.NewFolder();
            if (lang != null)
                File.WriteAllText(Path.Combine(dir, "Lang.txt"), lang);
            if (customSkin != null)
                File.WriteAllText(Path.Combine(dir, "customskin.cfg"), customSkin);
            // The form is never shown, so the address must already be set once the Form1
            // constructor returns.
            using (var form = App.Start(dir, assemblyName))
            {
                Assert.Equal(expected, App.Browser(form).Address);
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void BrowserSetup(bool iconPresent)
        {
            // tracelog.cfg makes Info lines reach DraroRo.txt as well, so the icon check at the
            // end sees its line whatever kind it is.
            var dir = App.NewFolder("tracelog.cfg");
            // icon.ico goes next to the binaries, not in the working folder, because that is where
            // the test expects the program to look. The finally removes it so that later tests
            // start without it.
            string icon = Path.Combine(App.Bin, "icon.ico");
            if (iconPresent)
                using (var file = File.Create(icon))
                    SystemIcons.Application.Save(file);
            // The writer is synchronized so that lines written from any thread land whole in the
            // captured output.
            var output = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                // The extra arguments are Debug and 9222, and 9222 is expected to appear as
                // RemoteDebuggingPort in the printed settings.
                using (var form = App.Start(dir, "DraroRo", "Debug", "9222"))
                {
                    var browser = App.Browser(form);
                    // A new plain Form has the default icon, so a different Icon means icon.ico
                    // was loaded.
                    using (var plain = new System.Windows.Forms.Form())
                        Assert.Equal(iconPresent, form.Icon != plain.Icon);
                    Assert.IsType<MyCustomMenuHandler>(browser.MenuHandler);
                    Assert.IsType<MyJsDialogHandler>(browser.JsDialogHandler);
                    Assert.IsType<MyRenderProcessMessageHandler>(browser.RenderProcessMessageHandler);
                    // The handler is reached through the RequestContext the form made; in stubs
                    // that object only keeps the handler it was built with.
                    Assert.IsType<MyRequestContextHandler>(((RequestContext)browser.RequestContext).RequestContextHandler);
                    Assert.IsType<CallbackObjectForJs>(browser.JavascriptObjectRepository.Objects["callbackObj"]);
                }
            }
            finally
            {
                File.Delete(icon);
            }
            // Only a prefix is matched, so more command line arguments may follow the two flash
            // switches.
            Assert.Contains("RemoteDebuggingPort=9222 CefCommandLineArgs=enable-npapi=1,enable-system-flash=1,", output.ToString());
            Assert.Contains("PersistSessionCookies=True PersistUserPreferences=True IgnoreCertificateErrors=False", output.ToString());
            // The missing-icon line is expected exactly when no icon was written.
            Assert.Equal(!iconPresent, App.Log(dir).Contains("File icon.ico not found"));
        }

        [Fact]
        public void LoadedPageTurnsOnClosePromptsAndRunsTheScripts()
        {
            var output = new StringWriter();
            Console.SetOut(TextWriter.Synchronized(output));
            using (var form = App.Start(App.NewFolder()))
            {
                App.ShowLoaded(form);
                // App.Start set bExitWithoutPrompt to true, so false here shows that loading the
                // page turned the close prompt on.
                Assert.False(CallbackObjectForJs.bExitWithoutPrompt);
            }
            // The scripts can only be seen as the text passed to ExecuteScriptAsync, since nothing
            // here runs them.
            Assert.Contains("ExecuteScriptAsync: function onJavaScriptErrorOccurred() {callbackObj.onJavaScriptErrorOccurred();}", output.ToString());
            Assert.Contains("ExecuteScriptAsync: var isDownloadApp=true;", output.ToString());
        }
    }
}
