using System;
using System.Windows.Forms;
using spaceNameMain;

namespace DraroRo
{
    public partial class Form1 : Form
    {
        private ClassMain _mainLogic = new ClassMain();

        /// <summary>
        /// The constructor runs Init before Start so the settings callback, log path and app name
        /// are ready when Start uses them.
        /// </summary>
        public Form1(string[] args)
        {
            InitializeComponent();

            _mainLogic.Init(this, SettingsHandler);
            _mainLogic.Start(args);
        }

        /// <summary>
        /// Only "get" and "set" are handled. Any other action is logged and returns an empty
        /// string. An unknown setting Name throws from the settings indexer.
        /// </summary>
        public string SettingsHandler(string action, string Name, string Value="")
        {
            string RetValue = "";
            switch (action)
            {
                case "set":
                    Properties.Settings.Default[Name] = Value;
                    Properties.Settings.Default.Save();
                    break;

                case "get":
                    RetValue = Properties.Settings.Default[Name].ToString();
                    break;

                default:
                    ClassMain.Log("Uncnown action in SettingsHandler (action: " + action + ")", LogType.Info);
                    break;
            }
            return RetValue;
        }
    
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When maximized, the window's own Location and Size hold the maximized bounds, so
            // RestoreBounds is saved instead. That way the next start can restore the normal size.
            Properties.Settings.Default.F1State = this.WindowState;
            if(this.WindowState == FormWindowState.Normal)
            {
                Properties.Settings.Default.F1Location = this.Location;
                Properties.Settings.Default.F1Size = this.Size;
            }
            else
            {
                Properties.Settings.Default.F1Location = this.RestoreBounds.Location;
                Properties.Settings.Default.F1Size = this.RestoreBounds.Size;
            }
            Properties.Settings.Default.Save();
            _mainLogic.FormClosing(sender, e);
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // A width of 0 is the designer default, so it means nothing was saved for this build.
            // Upgrade pulls values saved by a previous build. If those are zero too, the window
            // starts maximized.
            if(Properties.Settings.Default.F1Size.Width ==0)
            {
                Properties.Settings.Default.Upgrade();
            }
            if (Properties.Settings.Default.F1Size.Width == 0 || Properties.Settings.Default.F1Size.Height == 0)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                this.WindowState = Properties.Settings.Default.F1State;
                // A window saved while minimized reopens as Normal, so it is never hidden at
                // start.
                if (this.WindowState == FormWindowState.Minimized) this.WindowState = FormWindowState.Normal;
                this.Location = Properties.Settings.Default.F1Location;
                this.Size = Properties.Settings.Default.F1Size;
            }
        }
    }
}
