using System;
using System.Collections;
using System.IO;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClientUpdater.Tools;


namespace Tordelor.InfoBoxWebClientUpdater.Updates
{
    /// <summary>
    /// Klasse zum Backup der aktuellen infobox-webClient-Installation und installieren des neuen infobox-webClients.
    /// Es wird das gesamte infobox-webClient-Verzeichnis gesichert und parallel der infobox-webClient installiert.
    /// Nach dem erfolgreichen Update muss das Backup-Verzeichnis manuell gelöscht werden.
    /// </summary>
    public sealed class UpdateFileCopy : UpdateBase
    {
        #region Felder
        /// <summary>
        /// Neue Version für die Konfiguration
        /// </summary>
        protected override int VersionNumber { get { return 9999; } }

        /// <summary>
        /// Fehlertext, falls das das Update fehlschlägt.
        /// </summary>
        public override string ErrorMessage => "UpdateFileCopy ist fehlgeschlagen!";

        // Logging-Instanz.
        private log4net.ILog logger = ClientToolbox.Logger;

        // Read/Write lokale Konfiguration.
        private ConfigFileEditorWebClient localConfig = DataBox.LocalConfig;
        #endregion

        #region Methoden mit implementierten Basis-Methoden
        /// <summary>
        /// Methode zum Backup der aktuellen infobox-webClient-Installation und installieren des neuen infobox-webClients.
        /// </summary>
        /// <returns></returns>
        public override bool ExecuteUpdate()
        {
            try
            {
                // Variable für den Rückgabewert.
                bool bUpdatePerformed = true;

                logger.Info("Starte UpdateFileCopy-Update...");

                // Setzen zwischen benötigte Pfade
                DirectoryInfo dirInfoUpdate = DataBox.PathsOfUpdater[(int)DataBox.UpdaterPathEnum.UPDATER];
                // The update directory's parent is the installation directory. The tmp directory
                // holds the new files to install.
                DirectoryInfo dirInfoTmp = DataBox.PathsOfUpdater[(int)DataBox.UpdaterPathEnum.TMP];
                // The backup is created inside the update directory and named with a timestamp to
                // the second, so repeated runs do not overwrite each other.
                DirectoryInfo dirInfoUpdateBackup = new DirectoryInfo(Path.Combine(dirInfoUpdate.FullName, $"update_backup_{DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")}"));

                // Fehler-Prüfung: tmp-Update-Verzeichnis vorhanden.
                if (!dirInfoTmp.Exists)
                {
                    // Returning false without throwing lets the main method continue normally to
                    // delete the trigger.
                    logger.Error($"Update-Verzeichnis nicht vorhanden {dirInfoTmp.FullName}");
                    logger.Info("Falls ein Update auf die Version 3.11.x.x durchgeführt wurde, kann der Fehler ignoriert werden.");
                    return false;
                }

                // Prüfung BackupUpdate-Verzeichnis
                if (!dirInfoUpdateBackup.Exists)
                {
                    logger.Info($"Backup-Verzeichnis angelegt {dirInfoUpdateBackup.FullName}");
                    dirInfoUpdateBackup.Create();
                }

                // Erzeugen des Backups
                // Sichern der Dateien im Aktuellen Verzeichnis
                foreach (FileInfo file in dirInfoUpdate.Parent.GetFiles())
                {
                    logger.Info($"Sichere Datei {file.FullName}");
                    // Overwriting is not allowed here, but the backup directory is new, so names
                    // do not collide.
                    File.Copy(file.FullName, Path.Combine(dirInfoUpdateBackup.FullName, file.Name));
                }

                // Sichern der Verzeichnisse im Aktuellen Verzeichnis
                foreach (DirectoryInfo directory in dirInfoUpdate.Parent.GetDirectories())
                {
                    // Das Archivverzeichnis muss beim Backup nicht kopiert werden.
                    // Bei mehrfachem Backup wird es nur aufgebaut.
                    // Jegliche vom Pfad her gefundene Backup-Verzeichnis sind nicht zu sichern.
                    string directoryParentFullName = directory.FullName;
                    // A trailing separator is appended because the configured paths are compared
                    // as strings. A configured path written without it, or in different case,
                    // would not match and would be copied.
                    if (!directoryParentFullName.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    {
                        directoryParentFullName += Path.DirectorySeparatorChar.ToString();
                    }

                    // Save, archive and log directories and the updates directory are excluded.
                    // The last one contains the backup itself and the new files.
                    if (directoryParentFullName != localConfig.GetConfigValue("SavePfad", "Wert") &&
                        directoryParentFullName != localConfig.GetConfigValue("ArchivPfad", "Wert") &&
                        directoryParentFullName != localConfig.GetConfigValue("LogPfad", "Wert") &&
                        directory.Name != "updates")
                    {
                        logger.Info($"Sichere Verzeichnis {directory.FullName}");
                        DirectoryCopy(directory.FullName, Path.Combine(dirInfoUpdateBackup.FullName, directory.Name), true, true, null);
                    }
                }

                // Zu behaltende Updater-Dateien (InfoBoxWebClient.exe.config, InfoBoxWebClientUpdater.exe, InfoBoxWebClientUpdater.exe.config)
                // Anmerkung: InfoBoxWebClientUpdater.exe muss im Update wegen Parallel-Update-Restriktionen ausgenommen aller anderen Dateien
                //            immer auf dem letzten Stand sein.
                ArrayList excludeList = new ArrayList() 
                { 
                    ClientToolbox.InfoWebClientConfig, 
                    ClientToolbox.InfoWebClientUpdaterExe, 
                    ClientToolbox.InfoWebClientUpdaterConfig,
                    ClientToolbox.InfoWebClientUpdaterLock
                };

                // Kopieren der aktuell zu installierenden Files und Pfade in das aktuelle Verzeichnis
                logger.Info("Installiere neue Dateien");
                // Files on the exclude list keep their installed version. Subdirectories are
                // matched by file name only, at any depth.
                DirectoryCopy(dirInfoTmp.FullName, dirInfoUpdate.Parent.FullName, true, true, excludeList);

                // Backup des temporären Updateverzeichnisses
                logger.Info($"Verschiebe tmp-Update-Verzeichnis von {dirInfoTmp.FullName} nach {dirInfoUpdateBackup.FullName}");
                // Fails if the target already exists. The new files are kept under update_files so
                // that they are gone from their original place after this run.
                Directory.Move(dirInfoTmp.FullName, Path.Combine(dirInfoUpdateBackup.FullName, "update_files"));

                logger.Info("Beende UpdateFileCopy-Update...");

                // Only this class reports a missing source as false rather than an exception. The
                // backup directory is left for manual deletion.
                return bUpdatePerformed;
            }
            catch (Exception ex)
            {
                logger.Fatal(ErrorMessage, ex);
                throw;
            }
        }
        #endregion

        #region Methode für das rekursive Kopieren der infobox-webClient-Dateien/Ordner unter Ausnahme von definierten Dateien
        /// <summary>
        /// Methode zum kopieren von Dateien und Verzeichnissen.
        /// </summary>
        /// <param name="sourceDirName"></param>
        /// <param name="destDirName"></param>
        /// <param name="overwriteFiles"></param>
        /// <param name="copySubDirs"></param>
        /// <param name="excludeList"></param>
        private void DirectoryCopy(string sourceDirName, string destDirName, bool overwriteFiles, bool copySubDirs, ArrayList excludeList)
        {
            // A missing source is ignored quietly, so a missing subdirectory is never reported as
            // an error.
            DirectoryInfo sourceDir = new DirectoryInfo(sourceDirName);

            if (!sourceDir.Exists)
            {
                return;
            }

            // The subdirectories are listed before the target is created, so a target inside the
            // source is not copied into itself.
            DirectoryInfo[] subDirectories = sourceDir.GetDirectories();

            // Ziel erzeugen wennes nicht existiert.
            Directory.CreateDirectory(destDirName);

            // Dateien kopieren.
            foreach (FileInfo file in sourceDir.GetFiles())
            {
                string destFile = Path.Combine(destDirName, file.Name);

                // Exclude list handling
                if (excludeList != null &&
                    excludeList.Contains(file.Name))
                {
                    logger.Info($"Datei in Exclude-Liste {destFile}");
                }
                else
                {
                    // Existing targets are overwritten only when the overwrite flag is set.
                    // Otherwise an IOException is thrown and ends the whole step.
                    file.CopyTo(destFile, overwriteFiles);
                }
            }

            // Rekursion für Subdirectories
            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in subDirectories)
                {
                    // Zielpfad des Unterverzeichnisses
                    string destSubDirName = Path.Combine(destDirName, subdir.Name);
                    // Copy everything from subdirectory
                    DirectoryCopy(subdir.FullName, destSubDirName, overwriteFiles, copySubDirs, excludeList);
                }
            }
        }
        #endregion
    }
}
