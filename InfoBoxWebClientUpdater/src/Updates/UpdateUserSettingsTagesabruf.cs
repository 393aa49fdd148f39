/*
 * Copies the Wert value of the Tagesabruf setting from the update configuration into the local
 * configuration when the two differ. It then stamps the configuration version with build 6 and
 * saves. Main runs this step under key 6 only when the local build number is below 6. No value is
 * checked for emptiness, so whatever the update configuration holds is copied. The step returns
 * true or logs the error and rethrows.
 */
using System;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClientUpdater.Tools;

namespace Tordelor.InfoBoxWebClientUpdater.Updates
{

    /// <summary>
    /// Klasse füar das Update des Settings/Tagesabruf-Knotens.
    /// </summary>
    public sealed class UpdateUserSettingsTagesabruf : UpdateBase
    {

        #region Felder
        /// <summary>
        /// Neue Version für die Konfiguration
        /// </summary>
        protected override int VersionNumber { get { return 6; } }

        /// <summary>
        /// Fehlertext, falls das das Update fehlschlägt.
        /// </summary>
        public override string ErrorMessage => "UserSettingsTagesabruf-Update ist fehlgeschlagen!";

        // Logging-Instanz.
        private log4net.ILog logger = ClientToolbox.Logger;

        // Read/Write lokale Konfiguration.
        private ConfigFileEditorWebClient localConfig = DataBox.LocalConfig;

        // Read/Write Update-Konfiguration.
        private ConfigFileEditorWebClient updateConfig = DataBox.UpdateConfig;
        #endregion

        #region Methoden mit implementierten Basis-Methoden
        /// <summary>
        /// Methode für das Update ds Settings/Tagesabfrages.
        /// </summary>
        /// <returns></returns>
        public override bool ExecuteUpdate()
        {
            try
            {
                // Variable für den Rückgabewert.
                bool bUpdatePerformed = true;

                logger.Info("Starte UserSettingsTagesabruf-Update...");
                // The two values are compared with string value equality, so any difference in
                // case or whitespace counts as a change.
                string currentUserSettingsTagesabruf = localConfig.GetConfigValue("Tagesabruf", "Wert");
                string updateUserSettingsTagesabruf = updateConfig.GetConfigValue("Tagesabruf", "Wert");

                // Ausgabe alte und neue Datei
                logger.Info($"{currentUserSettingsTagesabruf} <--> {updateUserSettingsTagesabruf}");

                // UserSettings "Tagesabruf" ändern.
                if (currentUserSettingsTagesabruf != updateUserSettingsTagesabruf)
                {
                    logger.Info($"Aktualisiere Schalter Tagesabruf...{updateUserSettingsTagesabruf}");
                    // Runs only when the values differ. The version stamp and save below happen
                    // either way.
                    localConfig.SetConfigValue("Tagesabruf", "Wert", updateUserSettingsTagesabruf);
                }

                // ConfigVersion holen.
                string updateFileVersion = $"Version={DataBox.UpdateConfigVersion.Major}.{DataBox.UpdateConfigVersion.Minor}.{VersionNumber}.{DataBox.LocalConfigVersion.Revision}";

                // Ausgabe alte und neue Datei
                logger.Info($"Versionen: {DataBox.LocalConfigVersion} <--> {DataBox.UpdateConfigVersion} <--> {updateFileVersion}");

                // ConfigVersion ändern.
                logger.Info($"Aktualisiere Versionsnummer zu...{updateFileVersion}");
                // For example, update version 3.30 with local revision 2 gives Version=3.30.6.2.
                // Major and minor come from the update configuration and the revision from the
                // local one.
                localConfig.SetVersionConfigValue("TORDELORConfiguration", "type", updateFileVersion);

                logger.Info("Speichere Konfiguration.");
                localConfig.SaveConfig();

                logger.Info("Beende UserSettingsTagesabruf-Update...");

                // Always true when no exception occurred.
                return bUpdatePerformed;
            }
            catch (Exception ex)
            {
                logger.Fatal(ErrorMessage, ex);
                // The rethrow ends Main's loop before UpdateFileCopy. Main's catch then deletes
                // do.update and still starts the client.
                throw;
            }
        }
        #endregion
    }

}
