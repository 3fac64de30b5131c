using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CefSharp.WinForms;
using spaceNameMain;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraroRo.Tests
{
    /// <summary>
    /// Starts the program in this process (Form1, as Program.Main does) or as its own process, from
    /// a new working folder that is also TEMP, against a versions server on this machine.
    /// </summary>
    static class App
    {
        public static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly string Version = FileVersionInfo.GetVersionInfo(typeof(Form1).Assembly.Location).FileVersion;
        static readonly string CurrentVersionUrl = Serve(200, "{\"currnetVersion\": \"" + Version + "\"}");

        public static string NewFolder(params string[] files)
        {
            string dir = Path.Combine(Path.GetTempPath(), "DraroRo.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            foreach (var file in files)
                File.WriteAllText(Path.Combine(dir, file), "");
            return dir;
        }

        public static Form1 Start(string dir, string appName = "DraroRo", params string[] args)
        {
            Directory.SetCurrentDirectory(dir);
            Environment.SetEnvironmentVariable("TEMP", dir);
            ClassMain.m_appName = appName;
            CallbackObjectForJs.bExitWithoutPrompt = true;
            CallbackObjectForJs.bUseJavascript = false;
            Properties.Settings.Default["versionsURL"] = CurrentVersionUrl;
            return new Form1(args);
        }

        public static ChromiumWebBrowser Browser(Form1 form)
        {
            return (ChromiumWebBrowser)form.Controls[0];
        }

        public static string Log(string dir)
        {
            string path = Path.Combine(dir, "DraroRo.txt");
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>Shows the form and waits until the page counts as loaded (FrameLoadEnd + 200 ms).</summary>
        public static void ShowLoaded(Form1 form)
        {
            form.Show();
            Assert.True(WaitFor(() => CallbackObjectForJs.bUseJavascript), "page never loaded");
        }

        public static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
                Thread.Sleep(20);
            return condition();
        }

        /// <summary>Runs the built exe under Mono from dir, with stubs/DraroRo.exe.config pointed at versionsUrl.</summary>
        public static Process RunExe(string dir, string versionsUrl)
        {
            string config = File.ReadAllText(Path.Combine(Bin, "../../../../../stubs/DraroRo.exe.config"));
            File.WriteAllText(Path.Combine(Bin, "DraroRo.exe.config"), config.Replace("http://127.0.0.1:8731", versionsUrl));
            var info = new ProcessStartInfo("mono", "\"" + Path.Combine(Bin, "DraroRo.exe") + "\"") { WorkingDirectory = dir, UseShellExecute = false };
            info.EnvironmentVariables["TEMP"] = dir;
            return Process.Start(info);
        }

        /// <summary>An address on this machine where nothing listens.</summary>
        public static string FreeUrl()
        {
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            return "http://127.0.0.1:" + port;
        }

        /// <summary>Answers every request with status and body until the test run ends.</summary>
        public static string Serve(int status, string body)
        {
            string url = FreeUrl();
            var listener = new HttpListener();
            listener.Prefixes.Add(url + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    context.Response.StatusCode = status;
                    var bytes = Encoding.UTF8.GetBytes(body);
                    if (context.Request.HttpMethod != "HEAD")
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return url;
        }
    }

    /// <summary>
    /// Runs an action on this thread and holds the tasks that it continues with until Release, so
    /// that what the action does first can be seen before them.
    /// </summary>
    class HeldScheduler : TaskScheduler
    {
        readonly List<Task> held = new List<Task>();

        public void Run(Action action)
        {
            new Task(action).RunSynchronously(this);
        }

        public void Release()
        {
            foreach (var task in held.ToArray())
                TryExecuteTask(task);
        }

        protected override void QueueTask(Task task) { held.Add(task); }
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return TryExecuteTask(task); }
        protected override IEnumerable<Task> GetScheduledTasks() { return held; }
    }
}
