using CefSharp;

namespace spaceNameMain
{
    public class MyRenderProcessMessageHandler : IRenderProcessMessageHandler
    {
        /// <summary>
        /// Errors the page does not catch are written to the log.
        /// </summary>
        public void OnUncaughtException(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, JavascriptException exception)
        {
            ClassMain.Log(exception.Message, LogType.Error);
        }
    }
}
