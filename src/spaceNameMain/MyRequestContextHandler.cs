using System;
using System.Linq;
using CefSharp;

namespace spaceNameMain
{
    public class MyRequestContextHandler : IRequestContextHandler
    {
        public void OnRequestContextInitialized(IRequestContext requestContext)
        {
        }

        public IResourceRequestHandler GetResourceRequestHandler(IBrowser browser, IFrame frame, IRequest request, bool isNavigation, bool isDownload, string requestInitiator, ref bool disableDefaultHandling)
        {
            return null;
        }

        public ICookieManager GetCookieManager()
        {
            return null;
        }

        public bool OnBeforePluginLoad(string mimeType, string url, bool isMainFrame, string topOriginUrl, WebPluginInfo pluginInfo, ref CefSharp.PluginPolicy pluginPolicy)
        {
            // The name check is case-insensitive, so any plugin with "flash" in its name follows
            // ClassMain.enableFlash. Returning false leaves other plugins to CEF's default policy.
            if (pluginInfo.Name.ToLower().Contains("flash"))
            {
                pluginPolicy = ClassMain.enableFlash? CefSharp.PluginPolicy.Allow : CefSharp.PluginPolicy.Block;
                return true;//indicate that policy has been handled
            }
            return false;
        }
    }

}
