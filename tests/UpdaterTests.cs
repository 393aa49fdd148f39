/*
 * Integration tests for the updater executable, run as a separate process against a client folder
 * built inside a temp folder. Layout lays out that folder: the updater and its libraries in
 * updates/, the new files in updates/tmp, the do.update trigger and a shell script named
 * InfoBoxWebClient.exe. RunUpdater starts the updater, waits for it and for the script's mark, and
 * checks that the trigger is gone. Each test then inspects the merged settings file, the copied
 * files and the backups. Every config is built by text replacement on the shipped settings file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Xunit;

namespace InfoBoxWebClient.Tests
{
    /// <summary>
    /// Runs InfoBoxWebClientUpdater.exe as the client starts it: from updates/ beside a client
    /// folder holding InfoBoxWebClient.exe.config and do.update, with the new files in updates/tmp.
    /// </summary>
    public class UpdaterTests
    {
        private static readonly string BinDirectory = TestData.BinDirectory;
        /// <summary>
        /// Read only once. Every test derives its configs from it with string.Replace, which
        /// silently changes nothing when a search text is absent, so each search text must match
        /// the shipped file exactly.
        /// </summary>
        private static readonly string ShippedConfig = File.ReadAllText(TestData.ShippedConfigPath);

        private static void Layout(TempFolder temp, string localConfig, string updateConfig)
        {
            Directory.CreateDirectory(temp.Combine("updates", "tmp"));
            // Only these five files are copied into updates/, the folder the updater is started
            // from.
            foreach (string file in new[] { "InfoBoxWebClientUpdater.exe", "InfoBoxWebClientUpdater.exe.config", "infoBoxWebClient.Helpers.dll", "log4net.dll", "StubLibraries.dll" })
                File.Copy(Path.Combine(BinDirectory, file), temp.Combine("updates", file));
            File.WriteAllText(temp.Combine("InfoBoxWebClient.exe.config"), localConfig);
            File.WriteAllText(temp.Combine("updates", "tmp", "InfoBoxWebClient.exe.config"), updateConfig);
            // An empty file is enough. RunUpdater expects the run to delete it.
            File.WriteAllText(temp.Combine("do.update"), string.Empty);
            // The client the updater restarts at the end: here a script that leaves a mark.
            File.WriteAllText(temp.Combine("InfoBoxWebClient.exe"), "#!/bin/sh\ntouch restarted\n");
            // The script needs the execute bit before it can be started, which ties these tests to
            // a system that has sh and chmod.
            Process.Start("chmod", "+x " + temp.Combine("InfoBoxWebClient.exe")).WaitForExit();
        }

        private static void RunUpdater(TempFolder temp)
        {
            // The working folder is updates/, as when the client starts the updater.
            var start = new ProcessStartInfo(temp.Combine("updates", "InfoBoxWebClientUpdater.exe")) { WorkingDirectory = temp.Combine("updates"), UseShellExecute = false };
            using (Process updater = Process.Start(start))
                Assert.True(updater.WaitForExit(60000));
            // The client may start only as the updater ends, so the mark is polled up to 50 times
            // at 100 ms, about 5 seconds. The mark is looked for in updates/, where the script's
            // touch creates it.
            for (int i = 0; i < 50 && !File.Exists(temp.Combine("updates", "restarted")); i++)
                System.Threading.Thread.Sleep(100);
            Assert.True(File.Exists(temp.Combine("updates", "restarted")), "client not restarted");
            Assert.False(File.Exists(temp.Combine("do.update")));
        }

        [Fact]
        public void UpdateTakesMarkedValuesRaisesVersionCopiesFilesAndRestartsClient()
        {
            using (var temp = new TempFolder())
            {
                // Raises the update's version, changes three values (only Einsender carries
                // Update="True") and changes the log4net appender type.
                string update = ShippedConfig.Replace("Version=3.30.0.0", "Version=3.31.0.0")
                    .Replace("name=\"Einsender\" Wert=\"12345\"", "name=\"Einsender\" Wert=\"54321\" Update=\"True\"")
                    .Replace("name=\"ArchivDauer\" Wert=\"30\"", "name=\"ArchivDauer\" Wert=\"90\"")
                    .Replace("name=\"Tagesabruf\" Wert=\"True\"", "name=\"Tagesabruf\" Wert=\"False\"")
                    .Replace("log4net.Appender.RichTextBoxAppender, StubLibraries", "log4net.Appender.RichTextBoxAppender, NewAppenders");
                Layout(temp, ShippedConfig, update);
                File.WriteAllText(temp.Combine("readme.txt"), "alt");
                File.WriteAllText(temp.Combine("updates", "tmp", "readme.txt"), "neu");

                RunUpdater(temp);

                var config = new ConfigFileEditorWebClient(temp.Combine("InfoBoxWebClient.exe.config"));
                // Einsender takes the marked update value. ArchivDauer, changed without the mark,
                // keeps the local 30. Tagesabruf ends with the update's False.
                Assert.Equal("54321", config.GetConfigValue("Einsender"));
                Assert.Equal("30", config.GetConfigValue("ArchivDauer"));
                Assert.Equal("False", config.GetConfigValue("Tagesabruf"));
                Assert.Equal("log4net.Appender.RichTextBoxAppender, NewAppenders", config.GetLog4NetAppenderConfigValue("RichTextBoxAppenderRequest", "type"));
                Assert.Equal("3.31.6.0", config.GetVersionConfigValue("TORDELORConfiguration", "type"));
                // Files in updates/tmp replace the client's files, and the replaced file is kept
                // in the one update_backup_* folder.
                Assert.Equal("neu", File.ReadAllText(temp.Combine("readme.txt")));
                string backup = Directory.GetDirectories(temp.Combine("updates"), "update_backup_*").Single();
                Assert.Equal("alt", File.ReadAllText(Path.Combine(backup, "readme.txt")));
                // Exactly one copy of the old settings file, under a suffixed name, is left in the
                // client folder.
                Assert.Single(Directory.GetFiles(temp.Path, "InfoBoxWebClient.exe.config_*"));
            }
        }

        /// <summary>
        /// The local version is either 2.99, or 3.31 against an update of 3.30. In both cases the
        /// update config also marks Einsender for takeover.
        /// </summary>
        [Theory]
        [InlineData("Version=2.99.0.0", "Version=3.30.0.0")]
        [InlineData("Version=3.31.0.0", "Version=3.30.0.0")]
        public void TooOldOrDowngradedConfigIsLeftAloneAndClientStillRestarts(string localVersion, string updateVersion)
        {
            using (var temp = new TempFolder())
            {
                string local = ShippedConfig.Replace("Version=3.30.0.0", localVersion);
                Layout(temp, local, ShippedConfig.Replace("Version=3.30.0.0", updateVersion).Replace("Wert=\"12345\"", "Wert=\"54321\" Update=\"True\""));

                RunUpdater(temp);

                // The local settings must stay identical byte for byte, and the new config must
                // still sit in updates/tmp.
                Assert.Equal(local, File.ReadAllText(temp.Combine("InfoBoxWebClient.exe.config")));
                Assert.True(File.Exists(temp.Combine("updates", "tmp", "InfoBoxWebClient.exe.config")));
            }
        }

        [Fact]
        public void FailureBeforeTheTriggerFileIsKnownStillRestartsClient()
        {
            using (var temp = new TempFolder())
            {
                // Local and update configs are identical, so only the updater's own settings are
                // changed.
                Layout(temp, ShippedConfig, ShippedConfig);
                // An unknown culture in the updater's own settings fails the culture setup.
                string updaterConfig = temp.Combine("updates", "InfoBoxWebClientUpdater.exe.config");
                // The appSettings are inserted right after configSections, which must stay the
                // first element of a .NET configuration file.
                File.WriteAllText(updaterConfig, File.ReadAllText(updaterConfig).Replace("</configSections>", "</configSections><appSettings><add key=\"culture\" value=\"xx-Unbekannt\" /></appSettings>"));

                // RunUpdater's checks are the whole test: the client is restarted and do.update is
                // removed despite the failure.
                RunUpdater(temp);
            }
        }
    }
}
