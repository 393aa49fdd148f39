/*
 * Runs the client's fetch logic against the service host from the aliased service assembly,
 * started on a free loopback port. Lab prepares a data folder for sender 12345 with its password.
 * It also rewrites the client's own config file to point at that port and restores the file in
 * Dispose. Client builds the convert function from that config with an optional password override.
 * The tests fetch files, take the lab off line and back, send logs, try wrong and missing
 * passwords and fetch an update, checking the folders on both sides.
 */
extern alias service;

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Windows.Forms;
using Tordelor.InfoBoxWebClient;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClient.Tools;
using Xunit;
using ServiceHostStandIn = service::InfoBoxService.InfoBoxServiceHost;

namespace InfoBoxWebClient.Tests
{
    /// <summary>
    /// The service stand-in on a free loopback port, with a data folder, and the client's settings
    /// (the program's own InfoBoxWebClient.exe.config) pointed at it.
    /// </summary>
    public sealed class Lab : IDisposable
    {
        private readonly string clientConfigPath;
        private readonly string clientConfig;
        private readonly int port;
        private ServiceHost host;

        public Lab(TempFolder temp)
        {
            // Both settings are static, so they stay in effect for later tests in the same
            // process.
            ClientToolbox.AppEntryType = typeof(MainForm);
            TordelorMessageBox.PreventShow = true;
            Data = temp.Combine("labor");
            // Folder 12345 holds this sender's waiting files. Its password.txt matches the default
            // password geheim used by Client, so only other passwords are refused.
            Directory.CreateDirectory(Path.Combine(Data, "12345"));
            File.WriteAllText(Path.Combine(Data, "12345", "password.txt"), "geheim");
            File.WriteAllText(Path.Combine(Data, "labor.txt"), "Labor Beispiel, Musterstraße 1");
            File.Copy(TestData.ShippedConfigPath, Path.Combine(Data, "InfoBoxWebClient.exe.config"));

            // Port 0 lets the system choose a free port. The listener is stopped again so that the
            // host can bind to it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = ServiceHostStandIn.Start(port, Data);

            clientConfigPath = new AssemblyInfo().ConfigPath;
            clientConfig = File.ReadAllText(clientConfigPath);
            File.WriteAllText(clientConfigPath, clientConfig.Replace("127.0.0.1:8733", "127.0.0.1:" + port));
            foreach (string folder in new[] { "eingang", "archiv", "log" })
                Directory.CreateDirectory(temp.Combine(folder));
        }

        public string Data { get; }

        /// <summary>The convert function as MainForm makes it, from the settings and a password override.</summary>
        internal InfoBoxWebClientConvertFunction Client(string password = "geheim")
        {
            // Reads the rewritten config afresh on each call. A null password skips the override
            // and keeps whatever the config holds. Any other value is passed by ref as the
            // PASSWORT entry, as if it came from the command line.
            var config = new InfoBoxWebClientConfig(clientConfigPath);
            if (password != null)
            {
                var overrides = new Dictionary<string, string> { { "PASSWORT", password } };
                config.LoadCommandlineConfig(ref overrides);
            }
            return new InfoBoxWebClientConvertFunction(config.ParamBitRateRsa, config.ParamBitRateAes, config.ParamBitRateSha) { ClientConfig = config };
        }

        /// <summary>The lab goes off line (true) or on line again (false).</summary>
        public void Unreachable(bool off)
        {
            // Closing the host makes the client's calls fail. A new host on the same port and data
            // folder brings the lab back without touching the client config.
            if (off)
                host.Close();
            else
                host = ServiceHostStandIn.Start(port, Data);
        }

        public void Dispose()
        {
            // The config file gets its original text back before the host closes.
            File.WriteAllText(clientConfigPath, clientConfig);
            host.Close();
        }
    }

    public class ServiceTests
    {
        [Fact]
        public void AbrufFetchesWaitingFilesOnceTagesabrufAgainAndLogoutEndsTheSession()
        {
            using (var temp = new TempFolder())
            using (var lab = new Lab(temp))
            {
                Ldt.WriteLdt3(Path.Combine(lab.Data, "12345", "Z01_12345_1.ldt"));
                File.WriteAllText(Path.Combine(lab.Data, "12345", "befund.pdf"), "%PDF");
                var client = lab.Client();

                client.GetAllFiles(null, false);
                // Ordinal order puts Z01_12345_1.ldt before befund.pdf, because upper-case Z sorts
                // before lower-case b.
                string[] fetched = Directory.GetFiles(temp.Combine("eingang")).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
                Assert.Equal(new[] { "Z01_12345_1.ldt", "befund.pdf" }, fetched);
                // The fetched file is also copied byte for byte into archiv, under year, month and
                // day folders for today.
                Assert.Equal(File.ReadAllBytes(temp.Combine("eingang", "Z01_12345_1.ldt")), File.ReadAllBytes(temp.Combine("archiv", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"), "Z01_12345_1.ldt")));

                foreach (string file in Directory.GetFiles(temp.Combine("eingang")))
                    File.Delete(file);
                // A second normal fetch delivers nothing, because these files were already
                // fetched. The day fetch with true delivers both again.
                client.GetAllFiles(null, false);
                Assert.Empty(Directory.GetFiles(temp.Combine("eingang")));

                client.GetAllFiles(null, true);
                Assert.Equal(2, Directory.GetFiles(temp.Combine("eingang")).Length);

                // LaborInfo must still answer after a logout, so the client logs in again by
                // itself. The second logout ends that new session.
                Assert.True(client.Logout());
                Assert.Equal(string.Empty, client.LaborInfo() == "Labor Beispiel, Musterstraße 1" ? string.Empty : "relogin failed");
                Assert.True(client.Logout());
            }
        }

        [Fact]
        public void LaborInfoAndSendLogsShowTheServersAnswers()
        {
            using (var temp = new TempFolder())
            using (var lab = new Lab(temp))
            {
                // The client's logging as its settings set it up: a log file the client sends.
                ClientToolbox.Logger.Info("Logs senden");
                // The client's logger is used first. Then log4net is configured from the shipped
                // config and a message is written through its named logger, so a log file exists
                // to send.
                log4net.Config.XmlConfigurator.Configure(new FileInfo(TestData.ShippedConfigPath));
                log4net.LogManager.GetLogger("InfoBoxWebClientLogger").Info("Log für den Versand");
                var client = lab.Client();
                Assert.Equal("Labor Beispiel, Musterstraße 1", client.LaborInfo());
                string sent = client.SendLogs();
                // SendLogs answers with the number of files sent, as text. That number must match
                // both the .log files in the client's log folder and the files the host stored
                // under logs/12345.
                Assert.Equal(Directory.GetFiles(ClientToolbox.LoggerPath, "*.log").Length.ToString(), sent);
                Assert.Equal(int.Parse(sent), Directory.GetFiles(Path.Combine(lab.Data, "logs", "12345")).Length);
                client.Logout();
            }
        }

        [Fact]
        public void AnUnreachableLabStopsTheAbrufAndTheNextOneLogsInAnew()
        {
            using (var temp = new TempFolder())
            using (var lab = new Lab(temp))
            {
                Ldt.WriteLdt3(Path.Combine(lab.Data, "12345", "Z01_12345_1.ldt"));
                var client = lab.Client();

                // Before the login and within a session.
                foreach (bool dayRequest in new[] { false, true })
                {
                    // The first pass starts with no session; the second runs after the first has
                    // logged in. A normal fetch delivers the file only once, so the second pass
                    // needs the day fetch to get it again. Deleting it after each pass lets every
                    // check start from an empty eingang.
                    lab.Unreachable(true);
                    client.GetAllFiles(null, dayRequest);
                    Assert.Empty(Directory.GetFiles(temp.Combine("eingang")));
                    lab.Unreachable(false);
                    client.GetAllFiles(null, dayRequest);
                    Assert.Single(Directory.GetFiles(temp.Combine("eingang")));
                    File.Delete(temp.Combine("eingang", "Z01_12345_1.ldt"));
                }
                Assert.True(client.Logout());
            }
        }

        [Fact]
        public void WrongPasswordStopsTheAbrufWithoutFiles()
        {
            using (var temp = new TempFolder())
            using (var lab = new Lab(temp))
            {
                Ldt.WriteLdt3(Path.Combine(lab.Data, "12345", "Z01_12345_1.ldt"));
                var client = lab.Client("falsch");
                // What the user is shown: every message box is logged as "Dialog Message: ...".
                var shown = new log4net.Appender.MemoryAppender();
                // The appender collects every event while the fetch runs. It is removed from the
                // root logger in finally, so later tests do not log into it. Only error-level
                // events are compared, and exactly one is expected.
                log4net.Config.BasicConfigurator.Configure(shown);
                try { client.GetAllFiles(null, false); }
                finally { ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.RemoveAppender(shown); }
                Assert.Equal(new[] { "Dialog Message: Einsender oder Passwort unbekannt!" }, shown.GetEvents().Where(e => e.Level >= log4net.Core.Level.Error).Select(e => e.RenderedMessage));
                Assert.Empty(Directory.GetFiles(temp.Combine("eingang")));
                // The refused fetch leaves the server's file in place.
                Assert.True(File.Exists(Path.Combine(lab.Data, "12345", "Z01_12345_1.ldt")));
                client.Logout();
            }
        }

        [Fact]
        public void WithoutStoredPasswordTheAbrufAsksForItAndStopsWhenCancelled()
        {
            using (var temp = new TempFolder())
            using (var lab = new Lab(temp))
            using (var form = new Form())
            {
                Ldt.WriteLdt3(Path.Combine(lab.Data, "12345", "Z01_12345_1.ldt"));
                form.Show();
                // Null leaves the password out of the overrides, so the fetch has to ask for it.
                // AnswerNextDialog answers that prompt first with Cancel, then with OK and the
                // typed password.
                var client = lab.Client(null);

                ClientTests.AnswerNextDialog(form, DialogResult.Cancel);
                client.GetAllFiles(null, false);
                Assert.Empty(Directory.GetFiles(temp.Combine("eingang")));

                ClientTests.AnswerNextDialog(form, DialogResult.OK, "geheim");
                client.GetAllFiles(null, false);
                Assert.Single(Directory.GetFiles(temp.Combine("eingang")));
                client.Logout();
            }
        }

        [Fact]
        public void IfLdtNoRefusesTheAbrufWhileLdtFilesWait()
        {
            using (var temp = new TempFolder())
            using (var lab = new Lab(temp))
            {
                Ldt.WriteLdt3(Path.Combine(lab.Data, "12345", "Z01_12345_2.ldt"));
                // With a file already waiting in eingang and CallIfLdtNo set, the client refuses
                // to fetch. Eingang keeps only the old file, and the server's new file stays where
                // it is.
                File.WriteAllText(temp.Combine("eingang", "Z01_12345_1.ldt"), "alt");
                var client = lab.Client();
                client.ClientConfig.CallIfLdtNo = true;
                client.GetAllFiles(null, false);
                Assert.Single(Directory.GetFiles(temp.Combine("eingang")));
                Assert.True(File.Exists(Path.Combine(lab.Data, "12345", "Z01_12345_2.ldt")));
                client.Logout();
            }
        }

        [Fact]
        public void UpdateCheckFindsNewerSettingsAndFetchesTheUpdateIntoUpdatesTmp()
        {
            using (var temp = new TempFolder())
            using (var lab = new Lab(temp))
            {
                string update = Path.Combine(lab.Data, "update");
                Directory.CreateDirectory(Path.Combine(update, "licenses"));
                File.WriteAllText(Path.Combine(update, "InfoBoxWebClient.exe.config"), File.ReadAllText(TestData.ShippedConfigPath).Replace("Version=3.30.0.0", "Version=3.31.0.0"));
                File.WriteAllText(Path.Combine(update, "do.update"), string.Empty);
                File.Copy(Path.Combine(TestData.BinDirectory, "InfoBoxWebClient.exe"), Path.Combine(update, "InfoBoxWebClient.exe"));
                File.WriteAllText(Path.Combine(update, "licenses", "log4net_license"), "Apache-2.0");
                // The update lands in updates/tmp beside the running assembly, outside the
                // temporary folder, so the finally block below deletes the whole updates folder.
                string tmp = Path.Combine(new AssemblyInfo().Directory, "updates", "tmp");

                var client = lab.Client();
                using (var form = new Form())
                {
                    form.Show();
                    // PreventShow is off only during the check, so the update question appears and
                    // is answered Yes. The flag is restored and the session ended even if the
                    // check throws.
                    ClientTests.AnswerNextDialog(form, DialogResult.Yes);
                    TordelorMessageBox.PreventShow = false;
                    try
                    {
                        Assert.True(client.CheckForUpdate(true, null));
                    }
                    finally
                    {
                        TordelorMessageBox.PreventShow = true;
                        client.Logout();
                    }
                }

                try
                {
                    Assert.Equal("Apache-2.0", File.ReadAllText(Path.Combine(tmp, "licenses", "log4net_license")));
                    Assert.True(File.Exists(Path.Combine(tmp, "do.update")));
                    Assert.True(InfoBoxWebClientConfig.CheckUserConfig(DateTime.Now));
                }
                finally
                {
                    Directory.Delete(Path.GetDirectoryName(tmp), true);
                }
            }
        }
    }
}
