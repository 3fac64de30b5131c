using CefSharp;

namespace spaceNameMain
{
    public class MyJsDialogHandler : IJsDialogHandler
    {
        /// <summary>
        /// The page is left without Chromium's "leave page?" dialog, so ClassMain.FormClosing is
        /// the only exit prompt.
        /// </summary>
        public bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText, bool isReload, IJsDialogCallback callback)
        {
            callback.Continue(true);
            return true;
        }
    }
}
