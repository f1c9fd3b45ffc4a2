using System;
using System.Windows.Forms;

namespace EASE.Address
{
    internal static class Program
    {
        /// <summary>
        /// Shows the splash, which fades out by itself, and runs the main window.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            var splash = new FormSplash();
            splash.Show();
            splash.ShowSplash();
            Application.DoEvents();

            Application.Run(new MainForm());
        }
    }
}
