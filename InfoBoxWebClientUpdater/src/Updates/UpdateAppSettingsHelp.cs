using System;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClientUpdater.Tools;


namespace Tordelor.InfoBoxWebClientUpdater.Updates
{
    /// <summary>
    /// Klasse für das Update des App-Settings/Help-Konten.
    /// </summary>
    public sealed class UpdateAppSettingsHelp : UpdateBase
    {
        #region Felder
        /// <summary>
        /// Neue Version für die Konfiguration
        /// </summary>
        protected override int VersionNumber
        {
            get { return 1; }
        }

        /// <summary>
        /// Fehlertext, falls das das Update fehlschlägt.
        /// </summary>
        public override string ErrorMessage => "AppSettingsHelp-Update ist fehlgeschlagen!";

        // Logging-Instanz.
        private log4net.ILog logger = ClientToolbox.Logger;

        // Read/Write lokale Konfiguration.
        private ConfigFileEditorWebClient localConfig = DataBox.LocalConfig;

        // Read/Write Update-Konfiguration.
        private ConfigFileEditorWebClient updateConfig = DataBox.UpdateConfig;
        #endregion

        #region Methoden mit implementierten Basis-Methoden
        /// <summary>
        /// Methode für das Update der app-Settings help.
        /// </summary>
        /// <returns></returns>
        public override bool ExecuteUpdate()
        {
            try
            {
                // Variable für den Rückgabewert.
                bool bUpdatePerformed = true;

                logger.Info("Starte AppSettingsHelp-Update...");
                // A missing help entry is detected by an empty string, so both reads are expected
                // to return a non-null value.
                string currentAppSettingsHelp = localConfig.GetAppSettingsConfigValue("help", "value");
                string updateAppSettingsHelp = updateConfig.GetAppSettingsConfigValue("help", "value");

                // Gibt es das Element help in der Konfiguration.
                if (currentAppSettingsHelp.Equals(string.Empty) || updateAppSettingsHelp.Equals(string.Empty))
                {
                    // If the entry is missing on either side, nothing is written and the version
                    // is not raised. The main loop logs ErrorMessage and continues, and the next
                    // run tries this step again.
                    bUpdatePerformed = false;
                }
                else
                {
                    // Ausgabe alte und neue Datei
                    logger.Info($"{currentAppSettingsHelp} <--> {updateAppSettingsHelp}");

                    // Help ändern.
                    if (currentAppSettingsHelp != updateAppSettingsHelp)
                    {
                        logger.Info($"Aktualisiere Hilfe...{updateAppSettingsHelp}");
                        // Written only when the values differ, but the version is raised and saved
                        // in both cases.
                        localConfig.SetAppSettingsConfigValue("help", "value", updateAppSettingsHelp);
                    }

                    // ConfigVersion holen.
                    string updateFileVersion = $"Version={DataBox.UpdateConfigVersion.Major}.{DataBox.UpdateConfigVersion.Minor}.{VersionNumber}.{DataBox.LocalConfigVersion.Revision}";

                    // Ausgabe alte und neue Datei
                    logger.Info($"Versionen: {DataBox.LocalConfigVersion} <--> {DataBox.UpdateConfigVersion} <--> {updateFileVersion}");

                    // ConfigVersion ändern.
                    logger.Info($"Aktualisiere Versionsnummer zu...{updateFileVersion}");
                    // The build part becomes 1. Major and minor are taken from the update config
                    // and the revision from the local one.
                    localConfig.SetVersionConfigValue("TORDELORConfiguration", "type", updateFileVersion);

                    logger.Info("Speichere Konfiguration.");
                    localConfig.SaveConfig();

                    logger.Info("Beende AppSettingsHelp-Update...");
                }

                return bUpdatePerformed;
            }
            catch (Exception ex)
            {
                logger.Fatal(ErrorMessage, ex);
                // Rethrown after logging, so the outer catch deletes the trigger and restarts the
                // client.
                throw;
            }
        }
        #endregion
    }
}
