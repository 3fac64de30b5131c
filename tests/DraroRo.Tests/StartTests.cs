/*
 * Covers the start. With the current version the window opens with the browser and the log is
 * written. When the versions server names another version, the program hands over to
 * NewVersionLauncher. When that server cannot be reached, a warning appears and the program exits.
 * An older install is removed after the start. The tests where the program exits run the built exe
 * under Mono as its own process. The others build Form1 in this process through App.Start, whose
 * versions server reports the running file version.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using spaceNameMain;
using Xunit;

namespace DraroRo.Tests
{
    /// <summary>The start, the versions check, old install removal and the log.</summary>
    public class StartTests
    {
        [Fact]
        public void CurrentVersionOpensTheWindowWithTheBrowser()
        {
            // Without tracelog.cfg the "New Session" line is not written, as
            // WithoutTracelogOnlyErrorsAreLogged checks.
            var dir = App.NewFolder("tracelog.cfg");
            using (var form = App.Start(dir))
            {
                var browser = App.Browser(form);
                Assert.Equal("DraroRo", form.Text);
                Assert.Equal(new System.Drawing.Size(1000, 800), form.MinimumSize);
                Assert.Equal(DockStyle.Fill, browser.Dock);
                Assert.Equal("https://app.casino-host.example/app/reg/DraroRo/?dwapp=true", browser.Address);
            }
            Assert.Contains("New Session", App.Log(dir));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void AnotherVersionStartsTheLauncherAndExits(bool launcherPresent)
        {
            var dir = App.NewFolder();
            // The launcher also sits in Bin, so expecting nothing to run when it is absent here
            // shows that the program looks for it in the working folder.
            if (launcherPresent)
                File.Copy(Path.Combine(App.Bin, "NewVersionLauncher.exe"), Path.Combine(dir, "NewVersionLauncher.exe"));
            using (var process = App.RunExe(dir, App.Serve(200, "{\"currnetVersion\": \"9.9.9.9\"}")))
            {
                Assert.True(process.WaitForExit(30000), "the program did not exit");
                // Exit code 0 is expected both with and without a launcher.
                Assert.Equal(0, process.ExitCode);
            }
            string launched = Path.Combine(dir, "NewVersionLauncher.txt");
            // The launcher may still be writing after the program has exited, so its file is
            // waited for. With no launcher the wait is 0 ms, which gives a single check.
            Assert.Equal(launcherPresent, App.WaitFor(() => File.Exists(launched), launcherPresent ? 30000 : 0));
            if (launcherPresent)
                Assert.Equal("update DraroRo version", File.ReadAllText(launched).Trim());
        }

        [Fact]
        public void UnreachableVersionsServerWarnsAndExits()
        {
            var dir = App.NewFolder();
            // FreeUrl gives a port that nothing listens on, so the versions request fails.
            using (var process = App.RunExe(dir, App.FreeUrl()))
            {
                // The error is awaited first, so the key presses below only start once the program
                // has reached the failure.
                Assert.True(App.WaitFor(() => App.Log(dir).Contains("Error:"), 30000), "no error logged");
                // The warning's window is captioned with the app name; Return presses its OK button.
                for (int i = 0; i < 30 && !process.HasExited; i++)
                {
                    // This searches for the visible window titled exactly with the app name and
                    // presses Return. It is tried up to 30 times, about a second apart, because
                    // the window may not exist yet.
                    Process.Start("xdotool", "search --onlyvisible --name ^DraroRo$ windowfocus key Return").WaitForExit();
                    process.WaitForExit(1000);
                }
                Assert.True(process.HasExited, "the program did not exit");
            }
        }

        /// <summary>
        /// Both the plain and the Wow6432Node uninstall keys are tried. Each must be deleted and
        /// named in the log.
        /// </summary>
        [Theory]
        [InlineData(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall")]
        [InlineData(@"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall")]
        public void OldInstallIsRemovedASecondAfterTheStart(string uninstallKey)
        {
            // Under Mono the special folders are empty, so the Start Menu and install folder paths
            // fall in the working folder, which ProgramFiles(x86) names too.
            var dir = App.NewFolder("tracelog.cfg");
            Directory.CreateDirectory(Path.Combine(dir, "DraroRo"));
            Directory.CreateDirectory(Path.Combine(dir, "Programs", "DraroRo"));
            File.WriteAllText(Path.Combine(dir, "DraroRo", "Uninstall.exe"), "");
            Registry.LocalMachine.CreateSubKey(uninstallKey + @"\DraroRo").Close();
            // This makes the install folder the DraroRo folder inside the working folder. The
            // finally clears the variable so that later tests see no such folder.
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", dir);
            try
            {
                using (var form = App.Start(dir))
                {
                    // The log is polled for up to 5 seconds, so a removal that runs after the
                    // constructor returns is still seen.
                    Assert.True(App.WaitFor(() => App.Log(dir).Contains("completed")), "removal did not run");
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("ProgramFiles(x86)", null);
            }
            // The install folder, the Start Menu folder and the registry key must all be gone.
            Assert.False(Directory.Exists(Path.Combine(dir, "DraroRo")));
            Assert.False(Directory.Exists(Path.Combine(dir, "Programs", "DraroRo")));
            Assert.Null(Registry.LocalMachine.OpenSubKey(uninstallKey + @"\DraroRo"));
            Assert.Contains("Registry uninstall link " + uninstallKey + " was removed", App.Log(dir));
        }

        [Fact]
        public void AFailedRemovalStepIsLoggedAndTheAppKeepsRunning()
        {
            // DeleteSubKey refuses a key that holds subkeys, as it refuses one that a user without
            // admin rights may not write.
            const string key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\DraroRo";
            var dir = App.NewFolder();
            Directory.CreateDirectory(Path.Combine(dir, "DraroRo"));
            File.WriteAllText(Path.Combine(dir, "DraroRo", "Uninstall.exe"), "");
            // Giving the key a subkey makes the program's DeleteSubKey call fail.
            Registry.LocalMachine.CreateSubKey(key + @"\Sub").Close();
            Environment.SetEnvironmentVariable("ProgramFiles(x86)", dir);
            try
            {
                using (App.Start(dir))
                {
                    // The failure must show up as an Error line while the form is still in use.
                    Assert.True(App.WaitFor(() => App.Log(dir).Contains("Error:")), "the failure was not logged");
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("ProgramFiles(x86)", null);
                // DeleteSubKeyTree removes the key together with its subkey, which the program
                // could not do.
                Registry.LocalMachine.DeleteSubKeyTree(key);
            }
        }

        [Fact]
        public void WithoutTracelogOnlyErrorsAreLogged()
        {
            var dir = App.NewFolder();
            using (App.Start(dir))
            {
                // This is logged while the form is open, after App.Start moved into the folder
                // where DraroRo.txt is written.
                ClassMain.Log("an error line", LogType.Error);
            }
            string log = App.Log(dir);
            // Without tracelog.cfg the start's "New Session" line is missing, yet Error lines
            // still appear.
            Assert.DoesNotContain("New Session", log);
            Assert.Contains("Error:\tan error line", log);
        }
    }
}
