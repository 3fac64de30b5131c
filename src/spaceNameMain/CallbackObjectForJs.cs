using System;
using CefSharp;
using System.Windows.Forms;

namespace spaceNameMain
{
    /// <summary>
    /// Object registered as callbackObj and called from page JavaScript. Its static flags control
    /// how the window closes.
    /// </summary>
    public class CallbackObjectForJs
    {
        public const int MOUSEEVENTF_LEFTDOWN = 0x02;
        public const int MOUSEEVENTF_LEFTUP = 0x04;
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetCursorPos")]
        private static extern bool SetCursorPos(int x, int y);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);
        /// <summary>
        /// Starts true so closing before the page loads is never blocked. FrameLoadEnd sets it to
        /// false.
        /// </summary>
        public static bool bExitWithoutPrompt = true;
        public static bool bUseJavascript = false;

        public static void DoMouseClick(int xpos, int ypos)

        {

            System.Windows.Forms.Cursor.Position = new System.Drawing.Point(xpos, ypos);

            mouse_event(MOUSEEVENTF_LEFTDOWN, 0, 0, 0, 0);

            mouse_event(MOUSEEVENTF_LEFTUP, 0, 0, 0, 0);

        }
        public void showMessage(string msg)
        {
            string exeName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
            // The msg argument is not used. The browser always opens the registration portal, with
            // this assembly's name as appName.
            System.Diagnostics.Process.Start("https://registration-portal.example/?name=player_registration&appName=" + exeName + "&langID=EN");
        }

        public void executeLogout()
        {
            bExitWithoutPrompt = true;
            Application.Exit();
        }

        public void onJavaScriptErrorOccurred()
        {
            if (ClassMain._bExitFunctionErrorTimer)
            {
                bExitWithoutPrompt = true;
                Application.Exit();
            }
        }

        /// <summary>
        /// timeout is in milliseconds. Environment.Exit ends the process without FormClosing, so no
        /// prompt and no window settings save.
        /// </summary>
        public void closeClient(int timeout)
        {
            System.Threading.Timer timer = null;
            timer = new System.Threading.Timer((obj) =>
            {
                System.Environment.Exit(0);
                timer.Dispose();
            },
            null, timeout, System.Threading.Timeout.Infinite);
        }
    }
}
