using System;
using System.Windows.Forms;

namespace Core.Utils.FDO.EasyBuilder
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or the call fails.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new EasyBuilderForm());
        }
    }
}
