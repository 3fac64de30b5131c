// Stand-in for CefSharp's start-up (no Chromium here): Cef.Initialize writes the settings it was
// given to standard output.
using System;
using System.Collections.Generic;
using System.Linq;

namespace CefSharp
{
    public class CefSettings
    {
        public int RemoteDebuggingPort { get; set; }
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        public string CachePath { get; set; }
        public bool PersistSessionCookies { get; set; }
        public bool PersistUserPreferences { get; set; }
        public bool IgnoreCertificateErrors { get; set; }
    }

    public static class Cef
    {
        /// <summary>
        /// This stub's body is empty; CefSharp's EnableHighDPISupport makes the process DPI-aware.
        /// </summary>
        public static void EnableHighDPISupport()
        {
        }

        public static bool Initialize(CefSettings settings)
        {
            Console.WriteLine("Cef.Initialize: RemoteDebuggingPort=" + settings.RemoteDebuggingPort
                + " CefCommandLineArgs=" + string.Join(",", settings.CefCommandLineArgs.Select(a => a.Key + "=" + a.Value))
                + " CachePath=" + settings.CachePath + " PersistSessionCookies=" + settings.PersistSessionCookies
                + " PersistUserPreferences=" + settings.PersistUserPreferences + " IgnoreCertificateErrors=" + settings.IgnoreCertificateErrors);
            // Always true here, while CefSharp's Initialize returns false when Chromium cannot
            // start.
            return true;
        }
    }

    public static class CefSharpSettings
    {
        public static bool LegacyJavascriptBindingEnabled { get; set; }
    }
}
