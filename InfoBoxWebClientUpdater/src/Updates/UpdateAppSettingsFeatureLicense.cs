using System;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClientUpdater.Tools;


namespace Tordelor.InfoBoxWebClientUpdater.Updates
{
    /// <summary>
    /// Klasse für das Update des App-Settings/FeatureLicense-Knotens.
    /// </summary>
    public sealed class UpdateAppSettingsFeatureLicense : UpdateBase
    {
        #region Felder
        /// <summary>
        /// Neue Version für die Konfiguration
        /// </summary>
        protected override int VersionNumber
        {
            // Becomes the third part of the written config version. A later run with Build at
            // least 2 skips this step.
            get { return 2; }
        }

        /// <summary>
        /// Fehlertext, falls das das Update fehlschlägt.
        /// </summary>
        public override string ErrorMessage => "AppSettingsFeatureLicense-Update ist fehlgeschlagen!";
        
        // Logging-Instanz.
        private log4net.ILog logger = ClientToolbox.Logger;

        // Read/Write lokale Konfiguration.
        private ConfigFileEditorWebClient localConfig = DataBox.LocalConfig;
        #endregion

        #region Methoden mit implementierten Basis-Methoden
        /// <summary>
        /// Methode für das Update der app-Settings FeatureLicense.
        /// </summary>
        /// <returns></returns>
        public override bool ExecuteUpdate()
        {
            try
            {
                // Variable für den Rückgabewert.
                bool bUpdatePerformed = true;

                logger.Info("Starte AppSettingsFeatureLicense-Update...");
                // Major and minor come from the update config, build is this step's number and
                // revision stays local. For example update 3.30 with local revision 5 gives
                // Version=3.30.2.5.
                string updateFileVersion = $"Version={DataBox.UpdateConfigVersion.Major}.{DataBox.UpdateConfigVersion.Minor}.{VersionNumber}.{DataBox.LocalConfigVersion.Revision}";

                // Ausgabe alte und neue Datei
                logger.Info($"Versionen: {DataBox.LocalConfigVersion} <--> {DataBox.UpdateConfigVersion} <--> {updateFileVersion}");

                // ConfigVersion ändern.
                logger.Info($"Aktualisiere Versionsnummer zu...{updateFileVersion}");
                // This step only raises the version stamp. It changes no other setting, and it
                // always returns true unless an exception occurs.
                localConfig.SetVersionConfigValue("TORDELORConfiguration", "type", updateFileVersion);
                
                logger.Info("Speichere Konfiguration.");
                // Each step saves on its own, so an exception in a later step leaves the steps
                // that already ran saved in the file.
                localConfig.SaveConfig();

                logger.Info("Beende AppSettingsFeatureLicense-Update...");

                return bUpdatePerformed;
            }
            catch (Exception ex)
            {
                logger.Fatal(ErrorMessage, ex);
                // Rethrown after logging, so the main loop stops the remaining steps, including
                // the file copy.
                throw;
            }
        }
        #endregion
    }
}
