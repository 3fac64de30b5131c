using System;
using System.Windows.Forms;

namespace DraroRo
{
    /// <summary>
    /// Entry point. Any command-line arguments go to Form1 and on to ClassMain.Start.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(args));
        }
    }
}
