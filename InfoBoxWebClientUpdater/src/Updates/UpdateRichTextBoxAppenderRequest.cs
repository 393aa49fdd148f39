/*
 * Copies the type attribute of the RichTextBoxAppenderRequest log4net appender from the update
 * configuration into the local configuration. It then stamps a new configuration version and
 * saves. Main runs this step under key 3 only when the local configuration's build number is below
 * 3. A false return leaves the local file unsaved, and Main logs ErrorMessage and goes on with the
 * next step. An exception is logged as fatal and rethrown, which ends the whole update loop in
 * Main.
 */
using System;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClientUpdater.Tools;


namespace Tordelor.InfoBoxWebClientUpdater.Updates
{
    /// <summary>
    /// Klasse für das Update des log4Net/Anwendungsfall/RichTextboxAppenderRequest-Knotens.
    /// Es wird die log4netappenderrichtboxrequest.dll in der Konfigurationsdatei bei type angepasst.
    /// </summary>
    public sealed class UpdateRichTextBoxAppenderRequest : UpdateBase
    {
        #region Felder
        /// <summary>
        /// Neue Version für die Konfiguration
        /// </summary>
        protected override int VersionNumber
        {
            // Becomes the build part of the stamped version and matches this step's key 3 in
            // Main's list, which Main compares with the local build number.
            get { return 3; }
        }

        /// <summary>
        /// Fehlertext, falls das das Update fehlschlägt.
        /// </summary>
        public override string ErrorMessage => "RichTextBoxAppenderRequest-Update ist fehlgeschlagen!";

        // Logging-Instanz.
        private log4net.ILog logger = ClientToolbox.Logger;

        // Read/Write lokale Konfiguration.
        private ConfigFileEditorWebClient localConfig = DataBox.LocalConfig;

        // Read/Write Update-Konfiguration.
        private ConfigFileEditorWebClient updateConfig = DataBox.UpdateConfig;
        #endregion

        #region Methoden mit implementierten Basis-Methoden
        /// <summary>
        /// Methode für das Update der log4Net/Anwendungsfall/RichTextboxAppenderRequest-Knotens.
        /// </summary>
        /// <returns></returns>
        public override bool ExecuteUpdate()
        {
            try
            {
                // Variable für den Rückgabewert.
                bool bUpdatePerformed = true;

                logger.Info("Starte RichTextBoxAppenderRequest-Update...");
                // An empty string from either read is taken below as a missing appender
                // definition.
                string currentRichTextBoxAppenderRequest = localConfig.GetLog4NetAppenderConfigValue("RichTextBoxAppenderRequest", "type");
                string updateRichTextBoxAppenderRequest = updateConfig.GetLog4NetAppenderConfigValue("RichTextBoxAppenderRequest", "type");

                // Gibt es das Element RichTextBoxAppenderRequest in der Konfiguration.
                if (currentRichTextBoxAppenderRequest.Equals(string.Empty))
                {
                    logger.Error("Lokale Appender-Definition nicht vorhanden.");
                    // Without a local definition, nothing is changed or saved, and Main logs
                    // ErrorMessage and continues.
                    bUpdatePerformed = false;
                }
                else if (updateRichTextBoxAppenderRequest.Equals(string.Empty))
                {
                    // This is checked only when the local value exists, so if both are missing
                    // only the local error is logged.
                    logger.Error("Update-Appender-Definition nicht vorhanden.");
                    bUpdatePerformed = false;
                }
                else
                {

                    // Ausgabe alte und neue Datei
                    logger.Info($"{currentRichTextBoxAppenderRequest} <--> {updateRichTextBoxAppenderRequest}");

                    // RichTextBoxAppenderRequest ändern.
                    if (currentRichTextBoxAppenderRequest != updateRichTextBoxAppenderRequest)
                    {
                        logger.Info($"Aktualisiere RichTextBoxAppenderRequest...{updateRichTextBoxAppenderRequest}");
                        // Runs only when the values differ. The version stamp and save below still
                        // run when they are equal.
                        localConfig.SetLog4NetAppenderConfigValue("RichTextBoxAppenderRequest", "type", updateRichTextBoxAppenderRequest);
                    }

                    // ConfigVersion holen.
                    string updateFileVersion = $"Version={DataBox.UpdateConfigVersion.Major}.{DataBox.UpdateConfigVersion.Minor}.{VersionNumber}.{DataBox.LocalConfigVersion.Revision}";

                    // Ausgabe alte und neue Datei
                    logger.Info($"Versionen: {DataBox.LocalConfigVersion} <--> {DataBox.UpdateConfigVersion} <--> {updateFileVersion}");

                    // ConfigVersion ändern.
                    logger.Info($"Aktualisiere Versionsnummer zu...{updateFileVersion}");
                    // Major and minor come from the update configuration and the revision from the
                    // local one. For example, update 3.30 with local revision 7 gives
                    // Version=3.30.3.7.
                    localConfig.SetVersionConfigValue("TORDELORConfiguration", "type", updateFileVersion);

                    logger.Info("Speichere Konfiguration.");
                    // Only this branch saves. The two early false paths leave the file as it was.
                    localConfig.SaveConfig();

                    logger.Info("Beende RichTextBoxAppenderRequest-Update...");
                }

                return bUpdatePerformed;
            }
            catch (Exception ex)
            {
                logger.Fatal(ErrorMessage, ex);
                // The rethrow leaves Main's loop, so later steps, including UpdateFileCopy, are
                // skipped. Main's catch then deletes do.update and still starts the client.
                throw;
            }
        }
        #endregion
    }
}
