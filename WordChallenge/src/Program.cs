using System;
using System.Windows.Forms;

namespace WordChallenge
{
    static class Program
    {
        /// <summary>
        /// Starts the word challenge dialog.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new WordChallengeDlg());
        }
    }
}
