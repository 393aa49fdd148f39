using System;
using System.Windows.Forms;
using Tordelor.InfoBoxWebClient.Helpers.Boxes;
using Tordelor.InfoBoxWebClient.Helpers.Tools;

namespace ViewerExample
{
    /// <summary>
    /// Example for the library's dialogs that no program opens:
    /// "ViewerExample.exe file PATH" shows a file in the FileViewerBox,
    /// "ViewerExample.exe licenses FOLDER" the licence texts of a folder in the LicenseViewerBox.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            ClientToolbox.AppEntryType = typeof(Program);
            Application.EnableVisualStyles();
            if (args.Length == 2 && args[0] == "file")
                Application.Run(new FileViewerBox(args[1]));
            else if (args.Length == 2 && args[0] == "licenses")
                Application.Run(new LicenseViewerBox(args[1]));
            else
                Console.Error.WriteLine("Aufruf: ViewerExample.exe file PFAD | licenses ORDNER");
        }
    }
}
