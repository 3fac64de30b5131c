// Stand-in for the CefSharp types that the project's handlers and calls name: only the members
// they use. Nothing here calls the handlers: there is no Chromium.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CefSharp
{
    public interface IWebBrowser { }
    public interface IBrowser { }
    public interface IContextMenuParams { }
    public interface IRunContextMenuCallback { }
    public interface IRequestContext { }
    public interface IResourceRequestHandler { }
    public interface IRequest { }
    public interface ICookieManager { }
    public enum CefMenuCommand { }
    public enum CefEventFlags { }
    public enum PluginPolicy { Allow, Block }

    public interface IFrame
    {
        Task<JavascriptResponse> EvaluateScriptAsync(string script);
    }

    public interface IMenuModel
    {
        bool Clear();
    }

    public interface IJsDialogCallback
    {
        void Continue(bool success);
    }

    public interface IContextMenuHandler
    {
        void OnBeforeContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model);
        bool OnContextMenuCommand(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, CefMenuCommand commandId, CefEventFlags eventFlags);
        void OnContextMenuDismissed(IWebBrowser browserControl, IBrowser browser, IFrame frame);
        bool RunContextMenu(IWebBrowser browserControl, IBrowser browser, IFrame frame, IContextMenuParams parameters, IMenuModel model, IRunContextMenuCallback callback);
    }

    public interface IRequestContextHandler
    {
        void OnRequestContextInitialized(IRequestContext requestContext);
        IResourceRequestHandler GetResourceRequestHandler(IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling);
        ICookieManager GetCookieManager();
        bool OnBeforePluginLoad(string mimeType, string url, bool isMainFrame, string topOriginUrl, WebPluginInfo pluginInfo, ref PluginPolicy pluginPolicy);
    }

    public interface IJsDialogHandler
    {
        bool OnBeforeUnloadDialog(IWebBrowser chromiumWebBrowser, IBrowser browser, string messageText, bool isReload, IJsDialogCallback callback);
    }

    public interface IRenderProcessMessageHandler
    {
        void OnUncaughtException(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, JavascriptException exception);
    }

    public class WebPluginInfo
    {
        public string Name { get; set; }
    }

    public class JavascriptException
    {
        public string Message { get; set; }
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public class FrameLoadEndEventArgs : EventArgs { }

    public class RequestContext : IRequestContext
    {
        public RequestContext(IRequestContextHandler requestContextHandler)
        {
            RequestContextHandler = requestContextHandler;
        }

        public IRequestContextHandler RequestContextHandler { get; }
    }

    public class BindingOptions
    {
        public static BindingOptions DefaultBinder { get; } = new BindingOptions();
    }

    public class JavascriptObjectRepository
    {
        /// <summary>
        /// This member exists only in the stub, so tests can read what was bound; CefSharp does not
        /// expose its bound objects this way.
        /// </summary>
        public Dictionary<string, object> Objects { get; } = new Dictionary<string, object>();

        /// <summary>
        /// Here isAsync and options are ignored, and a name that is already bound is replaced.
        /// CefSharp's Register throws an ArgumentException for a name that is already bound.
        /// </summary>
        public void Register(string name, object objectToBind, bool isAsync, BindingOptions options)
        {
            Objects[name] = objectToBind;
        }
    }
}
