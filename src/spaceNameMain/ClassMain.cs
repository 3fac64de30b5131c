using CefSharp;
using CefSharp.WinForms;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;

namespace spaceNameMain
{
    /// <summary>
    /// Startup logic for the shell: version check, removal of an older install, browser setup and
    /// the close prompt. Its state is static and shared with the JavaScript callback object.
    /// </summary>
    internal class ClassMain
    {
        public static string _cNewCasinoLocation = "/app/reg/";

        const string _cDefaultAppDomain = "casino-host.example";
        const string cCallbackObjectName = "callbackObj";
        public static string m_appName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
        public static ChromiumWebBrowser browser;
        private Form _thisForm;
        private static bool _bLog = false;
        public static bool _bExitFunctionErrorTimer = false;
        public static bool m_bSanityTestFileLoaded = false;
        public static bool m_bSanityTestRegistrationStep2FileLoaded = false;
        public static bool m_bLoadDebugregjs = false;
        public static bool enableFlash = true;
        static string m_logDir;
        public static string subdomain = "app";
        private string m_remoteDebuggingPort = "";
        public static Func<string, string, string, string> _pf_SettingsHandler;

        public static string getDefaultAppDomain()
        {
            return _cDefaultAppDomain;
        }

        public void Init(Form form, Func<string, string, string, string> SettingsHandler)
        {
            // Forces TLS 1.2 for the WebClient version check that Start runs later.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Only an assembly named TestCasino may take its app name from customskin.cfg. An
            // empty file keeps the assembly name.
            if (m_appName == "TestCasino")
            {
                if (File.Exists("customskin.cfg"))
                {
                    try
                    {
                        var customAppname = File.ReadAllText("customskin.cfg");
                        if (customAppname.Length > 0)
                            m_appName = customAppname;
                    }
                    catch (Exception ex)
                    {
                        ClassMain.Log(ex.Message, LogType.Error);
                    }
                }
            }
            _thisForm = form;
            _pf_SettingsHandler = SettingsHandler;
            string str = _pf_SettingsHandler("get", "mainURL","");

            // Any stored mainURL other than the built-in domain is overwritten. The browser URL is
            // therefore always built from _cDefaultAppDomain.
            if (string.IsNullOrEmpty(str) || str != getDefaultAppDomain())
            {
                _pf_SettingsHandler("set", "mainURL", _cDefaultAppDomain);
            }
            // Example log path: TEMP "C:\Temp" gives "C:\Temp\" + app name + ".txt". Info lines
            // are written only when tracelog.cfg exists in the working directory.
            m_logDir = Environment.GetEnvironmentVariable("TEMP");
            if (!m_logDir.EndsWith("\\"))
                m_logDir += "\\";
            m_logDir = m_logDir + m_appName + ".txt";
            _bLog = File.Exists("tracelog.cfg");

            _thisForm.MinimumSize = new System.Drawing.Size(1000, 800);
        }

        public void Start(string[] args)
        {
            var curVersion = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            string versionFileName = "version";

            m_remoteDebuggingPort = string.Empty;
            if (args.Length == 2 && args[0] == "Debug")
                m_remoteDebuggingPort = args[1];
            // The minute count in the query string changes the URL once a minute, so a cached
            // version.json is reused for at most about a minute.
            var url = _pf_SettingsHandler("get", "versionsURL", "") + "/" + m_appName + "/" + versionFileName + ".json?" + (DateTime.Now.Ticks / TimeSpan.TicksPerMinute);

            string jsStr = "";
            string lastVersion;

            try
            {
                // If the download fails, the user is warned and the process exits, so jsStr is
                // never empty when parsed below.
                jsStr = new WebClient().DownloadString(url);
            }
            catch (Exception e)
            {
                ClassMain.Log(e.Message, LogType.Error);
                MessageBox.Show("Unable to Start " + m_appName + ".\n\n Please try again later", m_appName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                Environment.Exit(0);
            }
            // "currnetVersion" must match the server JSON key exactly. A missing key makes
            // ToString throw on null.
            lastVersion = Newtonsoft.Json.Linq.JObject.Parse(jsStr)["currnetVersion"].ToString();

            // Any difference, newer or older, counts as an update. The app always exits, even when
            // NewVersionLauncher.exe is absent.
            if (curVersion != lastVersion)
            {
                if (System.IO.File.Exists("NewVersionLauncher.exe"))
                {
                    System.Diagnostics.Process launcher = new System.Diagnostics.Process();

                    ProcessStartInfo info = new ProcessStartInfo("NewVersionLauncher.exe");
                    info.Arguments = "update " + m_appName + " " + versionFileName;
                    launcher.StartInfo = info;

                    launcher.Start();
                }
                Environment.Exit(0);
                return;
            }

            Log("\r\n****************** New Session ******************", LogType.Info);
            string strAppFullPath = string.Empty;

            Log("m_appName=" + m_appName, LogType.Info);

            // The browser is created before the old-install check, so the UI appears even if
            // removal happens later.
            startBrowser();

            // strAppFullPath is always empty here, so this block always runs.
            if (string.IsNullOrEmpty(strAppFullPath))
            {
                strAppFullPath = ClassMain.ProgramFilesx86() + "\\" + m_appName;

               
                Log("appFullPath 2 =" + strAppFullPath, LogType.Info);
                if (System.IO.File.Exists(strAppFullPath + "\\Uninstall.exe"))
                {
                    // Stop and remove old installation

                    Log("file " + strAppFullPath + "\\Uninstall.exe found", LogType.Info);
                    Log("start uninstall sumulator process", LogType.Info);
                    System.Threading.Timer timer = null;
                    // The one-second one-shot timer runs removal on a thread-pool thread, off the
                    // UI thread, so a failed step is logged there. Each callback disposes its own
                    // timer.
                    timer = new System.Threading.Timer((obj) =>
                    {
                        Log("start uninstall sumulator process", LogType.Info);
                        try
                        {
                            simulateUninstaller();
                        }
                        catch (Exception ex)
                        {
                            ClassMain.Log(ex.Message, LogType.Error);
                        }
                        timer.Dispose();
                    },
                    null, 1000, System.Threading.Timeout.Infinite);
                }
                else
                    Log("file " + strAppFullPath + "\\Uninstall.exe not found", LogType.Info);
            }
        }

        /// <summary>
        /// Sets a flag for 50 ms. A JavaScript error reported inside that window closes the app
        /// without a prompt.
        /// </summary>
        private void startExitFunctionErrorTimer()
        {
            _bExitFunctionErrorTimer = true;
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer((obj) =>
            {
                _bExitFunctionErrorTimer = false;
                timer.Dispose();
            },
            null, 50, System.Threading.Timeout.Infinite);
        }

        public void FormClosing(object sender, FormClosingEventArgs e)
        {
            // Before the first frame finishes loading, bExitWithoutPrompt is true and closing is
            // not stopped. After that, the page's own exit modal is used. If the script fails, the
            // flag is set and the app exits without asking again.
            if (!CallbackObjectForJs.bExitWithoutPrompt)
            {
                if(CallbackObjectForJs.bUseJavascript)
                {
                    startExitFunctionErrorTimer();
                    browser.GetMainFrame().EvaluateScriptAsync("window.desktopAppAPI.popUpExitGameModal()").ContinueWith(t1 =>
                    {
                        //if popup javascript function not found just exit
                        if (!t1.Result.Success)
                        {
                            CallbackObjectForJs.bExitWithoutPrompt = true;
                            Application.Exit();
                        }
                    });
                    // Close is always cancelled here. Only the page or the failure branch above
                    // ends the app.
                    e.Cancel = true;
            }
            else
            {
                DialogResult dr = MessageBox.Show("Are you sure you want to exit?", m_appName, MessageBoxButtons.YesNo);
                if(dr != DialogResult.Yes)
                {
                    e.Cancel = true;
                    _thisForm.Activate();
                }
            }
            }
        }

        public static void Log(string msg, LogType type = LogType.Info)
        {
            // Errors are always written, and other types only when tracing is enabled. Each call
            // opens and closes the file.
            if (_bLog || type == LogType.Error)
            {
                using (StreamWriter outputFile = File.AppendText(m_logDir))
                {
                    string strLog = string.Format("{0:G}: {1}:\t{2}", DateTime.Now, type.ToString(), msg);
                    outputFile.WriteLine(strLog);
                }
            }
        }

        /// <summary>
        /// Removes the older install directly instead of running its Uninstall.exe. It clears the
        /// Start Menu folder, the uninstall registry entry (64-bit view, then WOW6432Node) and the
        /// install folder. Registry writes under LocalMachine need admin rights.
        /// </summary>
        private void simulateUninstaller()
        {
            // Remove start menu shortcut
            var localStartMenu = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonStartMenu);
            localStartMenu = System.IO.Path.Combine(localStartMenu, "Programs", m_appName);
            if (System.IO.Directory.Exists(localStartMenu))
            {
                System.IO.Directory.Delete(localStartMenu, true);
                Log("Start menu link " + localStartMenu + " was removed", LogType.Info);
            }

            // Remove registry information
            string str = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + m_appName;
            using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(str, true))
            {
                if (key != null)
                {
                    str = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                    using (Microsoft.Win32.RegistryKey LocalmachineUninstall = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(str, true))
                    {
                        if (LocalmachineUninstall != null)
                        {
                            LocalmachineUninstall.DeleteSubKey(m_appName);
                            Log("Registry uninstall link " + str + " was removed", LogType.Info);
                        }
                    }
                }
                else
                {
                    // Removing a 32bit installation
                    str = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\" + m_appName;
                    using (Microsoft.Win32.RegistryKey keyWow64 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(str, true))
                    {
                        if (keyWow64 != null)
                        {
                            str = "SOFTWARE\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall";
                            using (Microsoft.Win32.RegistryKey LocalmachineUninstall = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(str, true))
                            {
                                if (LocalmachineUninstall != null)
                                {
                                    LocalmachineUninstall.DeleteSubKey(m_appName);
                                    Log("Registry uninstall link " + str + " was removed", LogType.Info);
                                }
                            }
                        }
                    }
                }
            }
            //try delete files
            string strAppFullPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFilesX86);
            strAppFullPath = System.IO.Path.Combine(strAppFullPath, m_appName);
            if (System.IO.Directory.Exists(strAppFullPath))
            {
                try
                {
                    if (System.IO.Directory.Exists(strAppFullPath))
                        DeleteFileSystemInfo(new DirectoryInfo(strAppFullPath));
                }
                catch (Exception ex)
                {
                    Log("it is not possible to delete the file " + strAppFullPath + " Error:" + ex.Message, LogType.Info);
                }
            }
            Log("Process of aninstall old sofware completed", LogType.Info);
        }

        /// <summary>
        /// Clears attributes first, because Delete fails on read-only entries. Children are deleted
        /// before their parent directory.
        /// </summary>
        private static void DeleteFileSystemInfo(FileSystemInfo fsi)
        {
            fsi.Attributes = FileAttributes.Normal;

            if (fsi is DirectoryInfo)
            {
                DirectoryInfo di = (DirectoryInfo)fsi;

                foreach (FileSystemInfo childInfo in di.GetFileSystemInfos())
                {
                    DeleteFileSystemInfo(childInfo);
                }
            }

            fsi.Delete();
        }

        private void startBrowser()
        {
            _thisForm.Text = m_appName;

            var appPath = System.AppDomain.CurrentDomain.BaseDirectory;
            if (System.IO.File.Exists(appPath + "\\icon.ico"))
            {
                _thisForm.Icon = System.Drawing.Icon.ExtractAssociatedIcon(appPath + "\\icon.ico");
            }
            else
            {
                Log("File icon.ico not found", LogType.Info);
            }

            try
            {
                InitBrowser();
            }
            catch(Exception e)
            {
                ClassMain.Log(e.Message, LogType.Error);
            }
        }

        private void InitBrowser()
        {
            var settings = new CefSettings();

            if(!string.IsNullOrEmpty(m_remoteDebuggingPort))
                settings.RemoteDebuggingPort = short.Parse(m_remoteDebuggingPort);
            if (enableFlash)
            {

                settings.CefCommandLineArgs.Add("enable-npapi", "1");// Enable NPAPI for FlashPlayer
                settings.CefCommandLineArgs["enable-system-flash"] = "1";
                settings.CefCommandLineArgs.Add("ppapi-flash-path", "pepflashplayer32_32_0_0_303.dll");// FlashPlayer version
                settings.CefCommandLineArgs.Add("ppapi-flash-version", "32_0_0_303");// FlashPlayer version
            }

            Cef.EnableHighDPISupport();
            // Legacy binding is needed for the Register call below to expose callbackObj to page
            // scripts.
            CefSharpSettings.LegacyJavascriptBindingEnabled = true;
            settings.CachePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\CEF";
            settings.PersistSessionCookies = true;
            settings.PersistUserPreferences = true;
            settings.IgnoreCertificateErrors = false;
            // Cef.Initialize must precede creating any ChromiumWebBrowser.
            Cef.Initialize(settings);
            string strNextURL = "https://" + subdomain + "." + _pf_SettingsHandler("get", "mainURL","") + _cNewCasinoLocation + m_appName + "/";
            if(File.Exists("Lang.txt"))
            {
                if(strNextURL.IndexOf("m_Lang=") == -1)
                    try
                    {
                        var lang = File.ReadAllText("Lang.txt").Trim();
                        if (lang.Length > 0)
                            strNextURL += (strNextURL.IndexOf("?") == -1 ?  "?" : "&") + "m_Lang=" + lang;
                    }
                    catch (Exception ex)
                    {
                        ClassMain.Log(ex.Message, LogType.Error);
                    }
            }
            if (!strNextURL.Contains("dwapp"))
            {
                if (strNextURL.Contains("?"))
                    strNextURL += "&dwapp=true";
                else
                    strNextURL += "?dwapp=true";
            }
            Log("opening " + strNextURL, LogType.Info);

             
            String[] variants = { "EUspielothek", "FinlandiaSpiele", "GiantSlots", "LunaSlots", "MegaSpielhalle", "MetalSpiel", "PlaySpielothek", "PrimeSpielhalle", "SlotsAndFriends", "SwiftSpiele",
                  "RedKings", "ParisVegasClub", "EuroKingClub", "PrimeSpielautomat"
                };
            // Each listed name becomes name + ".dl" in the URL. The Contains check stops a second
            // ".dl" from being added.
            foreach(var el in variants)
            {
                if (strNextURL.Contains(el) && !strNextURL.Contains(el + ".dl"))
                    strNextURL=strNextURL.Replace(el, el + ".dl");
            }
            
            // Create a browser component
            browser = new ChromiumWebBrowser(strNextURL);
            // Add it to the form and fill it to the form window.


            browser.RenderProcessMessageHandler = new MyRenderProcessMessageHandler();
            browser.JsDialogHandler = new MyJsDialogHandler();
            browser.MenuHandler = new MyCustomMenuHandler();
            browser.RequestContext = new RequestContext(new MyRequestContextHandler());
            browser.Dock = DockStyle.Fill;

            _thisForm.Controls.Add(browser);

            browser.JavascriptObjectRepository.Register(cCallbackObjectName, new CallbackObjectForJs(), true, BindingOptions.DefaultBinder);

            // Every frame load restarts a 200 ms timer. The JavaScript overrides therefore run
            // once, after loads have gone quiet for 200 ms.
            browser.FrameLoadEnd += (sender, e) =>
            {
                if (timerFrameLoadEnd != null)
                    timerFrameLoadEnd.Dispose();
                System.Threading.Timer timer = null;
                timer = timerFrameLoadEnd = new System.Threading.Timer((obj) =>
                    {
                        timer.Dispose();
                        CallbackObjectForJs.bExitWithoutPrompt = false;
                        CallbackObjectForJs.bUseJavascript = true;
                        continueAfterAllFramesLoaded();
                    },
                    null, 200, System.Threading.Timeout.Infinite);
            };

        }


        private System.Threading.Timer timerFrameLoadEnd;
        void continueAfterAllFramesLoaded()
        {
            try
            {
                overrideJavascriptFunctions();
            }
            catch (Exception e)
            {
                ClassMain.Log(e.Message, LogType.Error);
            }
        }

        private void overrideJavascriptFunctions()
        {
            browser.ExecuteScriptAsync("function onJavaScriptErrorOccurred() {" + cCallbackObjectName + ".onJavaScriptErrorOccurred();}");
            browser.ExecuteScriptAsync("var isDownloadApp=true;");
        }
               

        private static string ProgramFilesx86()
        {
            // 8 == IntPtr.Size means a 64-bit process. PROCESSOR_ARCHITEW6432 is set for a 32-bit
            // process on 64-bit Windows. Either way the x86 folder is used.
            if (8 == IntPtr.Size
                || (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// Sends a HEAD request with a 5-second timeout. It is true only for status codes 100-399.
        /// Any exception or other status gives false.
        /// </summary>
        public bool UrlIsValid(string url)
        {
            try
            {
                HttpWebRequest request = WebRequest.Create(url) as HttpWebRequest;
                request.Timeout = 5000;
                request.Method = "HEAD";
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    int statusCode = (int)response.StatusCode;
                    if (statusCode >= 100 && statusCode < 400)
                    {
                        return true;
                    }
                    else if (statusCode >= 500 && statusCode <= 510)
                    {
                        return false;
                    }
                }
            }
            catch (WebException webException)
            {
                if (webException.Status == WebExceptionStatus.ProtocolError)
                {
                    return false;
                }
            }
            catch (Exception)
            {
                // Do nothing
            }

            return false;
        }
    }
}
