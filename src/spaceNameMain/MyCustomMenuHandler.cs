using CefSharp;

namespace spaceNameMain
{
    /// <summary>
    /// Class MyCustomMenuHandler.
    /// </summary>
    /// <seealso cref="CefSharp.IContextMenuHandler" />
    public class MyCustomMenuHandler : IContextMenuHandler
    {
        /// <summary>
        /// Clearing the model leaves the context menu empty, so no right-click menu is shown.
        /// </summary>
        public void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model)
        {
            model.Clear();
        }

        public bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags)
        {
            // Returning false lets CEF handle the command and show its default menu.
            return false;
        }

        public void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
        }

        public bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback)
        {
            return false;
        }
    }
}
