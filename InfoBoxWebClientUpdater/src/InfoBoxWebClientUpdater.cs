using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClientUpdater.Tools;
using Tordelor.InfoBoxWebClientUpdater.Updates;


namespace Tordelor.InfoBoxWebClientUpdater
{
    /// <summary>
    /// Klasse für das Update der Konfigurationsdatei des Galdera infoBox-webClienten.
    /// </summary>
    internal class InfoBoxWebClientUpdater
    {
        /// <summary>
        /// File-Instanz der Datei do.update.
        /// Wird im Fehlerfall noch zum löschen der Datei benutzt. Aus diesem Grund hier definiert.
        /// </summary>
        private static FileInfo filePathDoUpdate;


        /// <summary>
        /// Hauptmethode des infoBox-webClienten Konfigurations-Updaters.
        /// </summary>
        /// <param name="args"></param>
        static void Main(string[] args)
        {
            try
            {
                // Set before the first use of ClientToolbox.Logger, so logging and config lookups
                // that depend on the entry type see the updater.
                ClientToolbox.AppEntryType = typeof(InfoBoxWebClientUpdater);
                System.Threading.Thread.CurrentThread.Name = $"{nameof(InfoBoxWebClientUpdater)}.Main";
                log4net.GlobalContext.Properties["LoggerName"] = "RootLogger";
                ClientToolbox.Logger.Info("################################################################################");
                ClientToolbox.Logger.Info("Galdera infoBox-webClientUpdater gestartet...");

                // App spezifische Kulturinformation setzen.
                AssemblyConfig.SetAppCultureInfo(AssemblyConfig.GetAppCultureInfo());

                // Generischer Handler für bisher nicht verarbeitete Exceptions.
                // Im Fehlerfall wird dieser mit dem FIRST_CHANCE_EXCEPTION-Event zusammenarbeiten.
                // Erst wenn dies fehlschlägt, wird die Anwendung bzw. der Thread beendet.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ExceptionHandler.HandleUnhandledExceptionEvent);

                // Laden der für das Update verwendeten infoBox-web-Dateien.
                filePathDoUpdate = DataBox.FilesOfUpdater[(int)DataBox.UpdaterFileEnum.DO_UPDATE];

                // Fehler-Prüfung: do.update-Datei vorhanden?
                if (!File.Exists(filePathDoUpdate.FullName))
                {
                    // The trigger file is the precondition for any update; the catch below still
                    // tries to delete it and then restarts the client.
                    throw new Exception($"Die Datei {filePathDoUpdate.FullName} ist nicht vorhanden! Das Update wird abgebrochen...");
                }

                // Fehler-Prüfung: InfoBoxWebClient.exe läuft noch?
                // Wenn ja, Prozess beenden.
                foreach (Process process in Process.GetProcesses())
                {
                    try
                    {
                        // The match is exact and case sensitive on the process name without
                        // extension. Files in use by a running client would make the later copy
                        // fail, so the updater waits until the killed client has ended.
                        if (process.ProcessName.Equals("InfoBoxWebClient"))
                        {
                            ClientToolbox.Logger.Warn($"Laufende Galdera infoBox-webClient-Instanz mit der PID {process.Id} wird beendet.");
                            process.Kill();
                            process.WaitForExit();
                        }
                    }
                    catch (Exception ex)
                    {
                        // A process that cannot be ended or inspected is only logged, so the
                        // update continues and may hit locked files later.
                        ClientToolbox.Logger.Error("Fehler beim Beenden des Prozesses.", ex);
                    }
                }

                // Fehler-Prüfung: Ist die lokale Konfiguration geladen.
                if (DataBox.LocalConfig == null)
                {
                    throw new Exception("Fehler beim Laden der lokalen Konfiguration!");
                }
                // Fehler-Prüfung: Ist die Update-Konfiguration geladen.
                if (DataBox.UpdateConfig == null)
                {
                    throw new Exception("Fehler beim Laden der Update-Konfiguration!");
                }

                // Fehler-Prüfung: Majorversionierung der beiden Konfigurationen.
                // Wenn kleiner 3x oder unterschiedlich, dann bitten das Labor zu kontaktieren.
                if (DataBox.LocalConfigVersion.Major < 3 || DataBox.UpdateConfigVersion.Major < 3)
                {
                    // Neither configuration may be below major version 3. This check throws, the
                    // update is skipped, and the client is still restarted.
                    throw new Exception("Die Haupt-Versionsnummer der Benutzerkonfiguration " +
                        "und/oder der Update-Konfiguration kleiner 3! Es wird kein Update der Konfiguration vorgenommen. Bitte " +
                        "kontaktieren Sie das Labor.");
                }
                // Fehler-Prüfung: Majorversionierung der beiden Konfigurationen.
                // Wenn kleiner 3x oder unterschiedlich, dann bitten das Labor zu kontaktieren.
                if ((DataBox.LocalConfigVersion.Major > DataBox.UpdateConfigVersion.Major) ||
                    ((DataBox.LocalConfigVersion.Major == DataBox.UpdateConfigVersion.Major) &&
                    (DataBox.LocalConfigVersion.Minor > DataBox.UpdateConfigVersion.Minor)))
                {
                    // A downgrade is refused. That applies when the local major is higher, or when
                    // the majors are equal and the local minor is higher. Equal major and minor
                    // pass, for example local 3.30.x against update 3.30.x.
                    throw new Exception("Die Versionsnummer der aktuellen Konfiguration" +
                        " ist größer als die des Updates! Es wird kein Update der Konfiguration vorgenommen. Bitte kontaktieren Sie das Labor.");
                }

                // Liste, der zu absolvierenden Updates.
                SortedList<int, UpdateBase> updateList = new SortedList<int, UpdateBase>();
                // Standard-Update ausführen lassen immer.
                updateList.Add(0, new UpdateStandard());
                // AppSettings => Help.
                updateList.Add(1, new UpdateAppSettingsHelp());
                // AppSettings => FeatureLicense.
                updateList.Add(2, new UpdateAppSettingsFeatureLicense());
                // log4net-Konfiguration => RichTextBoxAppenderRequest => type.
                updateList.Add(3, new UpdateRichTextBoxAppenderRequest());
                // Spezielles Update, wenn auf die Version 3.20.x.x geupdated werden soll.
                updateList.Add(4, new UpdateVersionTo_3_20());
                // Updates löscht ggf. obsulete Lizenz-Dateien
                updateList.Add(5, new UpdateDeleteObsoleteLicenseFiles());
                // UserSettings Tagesabruf
                updateList.Add(6, new UpdateUserSettingsTagesabruf());

                // Komplett-Update kopiert im Pfad die Dateien.
                updateList.Add(9999, new UpdateFileCopy());

                // Aktuellen Zeitstempel holen.
                DateTime now = DateTime.Now;
                // Sichere local config in Datei mit Zeitstempel
                File.Copy(DataBox.LocalConfigFile.FullName, DataBox.LocalConfigFile.FullName + "_" + now.ToString("yyyy-MM-dd_HH-mm-ss"), true);

                // Ausführen aller ab dem definierten Buildstand zu erledigenden updateList.
                // Der erste Eintrag ist das Basisupdate, welches immer ausgeführt wird.
                foreach (KeyValuePair<int, UpdateBase> key in updateList)
                {
                    // Erster Eintrag der Liste mit der Buildnr.: 0
                    // (z.B. nachträgliche entfernen der RichTextBox-Appender-Eigenschaften oder doppelte Einträge zu korrigieren)
                    // oder
                    // wenn die Buildnummer der aktuellen Konfiguration kleiner als die aktuell auszuführende Updatebuildnummer
                    // ist, dann das UpdateSkript ausführen.
                    if (key.Key == 0 || DataBox.LocalConfigVersion.Build < key.Key)
                    {
                        // The key is compared with the Build part of the local version. A local
                        // build of 2 runs steps 0, 3, 4, 5, 6 and 9999 and skips 1 and 2. The file
                        // copy has key 9999 and so runs whenever the build is below 9999.
                        if (!key.Value.ExecuteUpdate())
                        {
                            // A step that returns false is only logged and the later steps still
                            // run. A step that throws ends the whole loop through the outer catch.
                            ClientToolbox.Logger.Error(key.Value.ErrorMessage);
                        }
                    }
                    else
                    {
                        // A skipped step is logged at warning level but is not an error.
                        ClientToolbox.Logger.Warn($"{key.Value.GetType().Name} muss nicht ausgeführt werden.");
                    }
                }

                // Lösche update-Trigger - do.update-Datei.
                if (File.Exists(filePathDoUpdate.FullName))
                {
                    // Removing the trigger prevents the next start from running the update again,
                    // both after success and after failure.
                    ClientToolbox.Logger.Info("Lösche Datei do.update...");
                    File.Delete(filePathDoUpdate.FullName);
                }

                // Abschlussmeldung.
                ClientToolbox.Logger.Info("Galdera infoBox-webClientUpdater beendet...");
            }
            // Wenn eine Fehler auftritt, kommt die log4net-Meldung heraus.
            catch (Exception ex)
            {
                // The trigger is deleted here as well, so a failed update is not retried
                // automatically. If the failure came before the trigger file was assigned, it is
                // looked up here.
                ClientToolbox.Logger.Fatal(ex.Message, ex);
                filePathDoUpdate = filePathDoUpdate ?? DataBox.FilesOfUpdater[(int)DataBox.UpdaterFileEnum.DO_UPDATE];
                if (File.Exists(filePathDoUpdate.FullName))
                {
                    ClientToolbox.Logger.Info("Lösche Datei do.update...");
                    // The local config was already copied to a file with a timestamp before the
                    // steps ran, so a partly updated config can be restored from it by hand.
                    File.Delete(filePathDoUpdate.FullName);
                }

                // Abschlussmeldung.
                ClientToolbox.Logger.Error("Galdera infoBox-webClientUpdater mit Fehlern beendet...");
            }

            // Starten der Anwendung danach immer.
            ClientToolbox.Logger.Error("Starte infoBox-webClient...");
            // Runs after success and after a handled failure.
            Process.Start(DataBox.FilesOfUpdater[(int)DataBox.UpdaterFileEnum.INFOBOXWEBCLIENT].FullName);
            ClientToolbox.Logger.Info("################################################################################\n");
        }
    }
}
