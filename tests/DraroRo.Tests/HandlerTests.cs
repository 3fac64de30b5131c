/*
 * Calls each handler that Form1 gives the browser directly, passing null for the browser
 * arguments. Small fakes stand in for the menu model and the dialog callback and record what was
 * done to them. ClassMain.UrlIsValid is also checked against local HTTP servers started by App.
 */
using CefSharp;
using spaceNameMain;
using Xunit;

namespace DraroRo.Tests
{
    /// <summary>The handlers given to the browser, and the address check.</summary>
    public class HandlerTests
    {
        class MenuModel : IMenuModel
        {
            public bool Cleared;
            public bool Clear() { return Cleared = true; }
        }

        class DialogCallback : IJsDialogCallback
        {
            /// <summary>
            /// This is nullable, so a handler that never calls Continue leaves it null and fails
            /// the Assert.True below.
            /// </summary>
            public bool? Continued;
            public void Continue(bool success) { Continued = success; }
        }

        [Fact]
        public void ContextMenuIsCleared()
        {
            var model = new MenuModel();
            new MyCustomMenuHandler().OnBeforeContextMenu(null, null, null, null, model);
            Assert.True(model.Cleared);
        }

        /// <summary>
        /// How the rows work. Flash with enableFlash on turns Block into Allow and returns true. A
        /// differently cased name with enableFlash off gives Block and true, so the name match
        /// ignores case. Any other plugin returns false and leaves the policy as it came in.
        /// </summary>
        [Theory]
        [InlineData("Shockwave Flash", true, PluginPolicy.Block, true, PluginPolicy.Allow)]
        [InlineData("Shockwave FLASH", false, PluginPolicy.Allow, true, PluginPolicy.Block)]
        [InlineData("Chrome PDF Viewer", true, PluginPolicy.Block, false, PluginPolicy.Block)]
        public void FlashPluginFollowsEnableFlash(string plugin, bool enableFlash, PluginPolicy policy, bool handled, PluginPolicy expected)
        {
            // enableFlash is static, so the finally sets it back to true for the tests that
            // follow.
            ClassMain.enableFlash = enableFlash;
            try
            {
                Assert.Equal(handled, new MyRequestContextHandler().OnBeforePluginLoad("", "", true, "", new WebPluginInfo { Name = plugin }, ref policy));
                Assert.Equal(expected, policy);
            }
            finally
            {
                ClassMain.enableFlash = true;
            }
        }

        [Fact]
        public void PageIsLeftWithoutLeavePageDialog()
        {
            var callback = new DialogCallback();
            Assert.True(new MyJsDialogHandler().OnBeforeUnloadDialog(null, null, "Leave site?", false, callback));
            Assert.True(callback.Continued);
        }

        [Fact]
        public void UncaughtPageErrorIsLoggedAsError()
        {
            var dir = App.NewFolder();
            using (App.Start(dir))
            {
                new MyRenderProcessMessageHandler().OnUncaughtException(null, null, null, new JavascriptException { Message = "x is not defined" });
            }
            // The expected log line is the kind, a colon and a tab, then the message.
            Assert.Contains("Error:\tx is not defined", App.Log(dir));
        }

        [Fact]
        public void UrlIsValidOnlyForAddressesThatAnswerBelow400()
        {
            var main = new ClassMain();
            // Serve answers both HEAD and GET with the given status. So the three cases are 200
            // (valid), 404 (invalid), and a port with no listener at all (invalid).
            Assert.True(main.UrlIsValid(App.Serve(200, "")));
            Assert.False(main.UrlIsValid(App.Serve(404, "")));
            Assert.False(main.UrlIsValid(App.FreeUrl()));
        }
    }
}
