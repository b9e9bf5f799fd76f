using System;
using System.Windows.Forms;

namespace Cn.Ixronor.Broadcast.Winform
{
    static class Program
    {
        /// <summary>
        /// Starts the radio's main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any form is created, or it throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm());
        }
    }
}
