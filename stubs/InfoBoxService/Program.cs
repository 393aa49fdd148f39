// Stand-in for the lab's infoBox web service: a console program that self-hosts the service
// contract IService2 with WCF on 127.0.0.1. Usage: InfoBoxService.exe PORT DATAFOLDER
using System;
using System.Threading;

namespace InfoBoxService
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("Aufruf: InfoBoxService.exe PORT DATENORDNER");
                Environment.ExitCode = 2;
                return;
            }

            using (InfoBoxServiceHost.Start(port, args[1]))
            {
                Console.WriteLine("infoBox-Service auf http://127.0.0.1:" + port + "/InfoBoxService, Daten in " + args[1]);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
