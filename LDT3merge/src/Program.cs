using System;
using System.Windows.Forms;

namespace LDT3merge
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before the first window is created, otherwise it throws. False selects GDI
            // text rendering.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
