/*
 * Removes two license files from the client's licenses folder, then stamps the local config
 * version as 3.20.5 with the existing revision and saves it. A missing file is logged and makes
 * the result false, but the remaining steps still run. Any exception is logged as fatal and
 * rethrown.
 */
using System;
using System.IO;
using log4net;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClientUpdater.Tools;

namespace Tordelor.InfoBoxWebClientUpdater.Updates
{
	/// <summary>
	/// Update zum Löschen veralteter Lizenzdateien
	/// </summary>
	public sealed class UpdateDeleteObsoleteLicenseFiles : UpdateBase
	{
		#region Implementation of UpdateBase

		/// <summary>
		/// Versionsnummer des Updates
		/// </summary>
		protected override int VersionNumber => 005;

		/// <summary>
		/// Fehlermeldung des Updates
		/// </summary>
		public override string ErrorMessage => "UpdateDeleteObsoleteLicenseFiles-Update ist fehlgeschlagen!";

		#endregion

		#region Methods

		readonly ILog logger = ClientToolbox.Logger;
		/// <summary>
		/// Taken from DataBox when the instance is constructed; each is null if its config file was
		/// not found at that moment.
		/// </summary>
		readonly ConfigFileEditorWebClient localConfig = DataBox.LocalConfig;
		readonly ConfigFileEditorWebClient updateConfig = DataBox.UpdateConfig;

		/// <summary>
		/// Führt das Update aus
		/// </summary>
		public override bool ExecuteUpdate()
		{
			try
			{
				var updateSuccess = true;
				logger.Info("Starte UpdateDeleteObsoleteLicenseFiles-Update...");
				#region Update

				var file1 = Path.Combine(DataBox.PathsOfUpdater[(int)DataBox.UpdaterPathEnum.INFOBOXWEBCLIENT].FullName, "licenses", "DgvFilterPopup_license");
                var file2 = Path.Combine(DataBox.PathsOfUpdater[(int)DataBox.UpdaterPathEnum.INFOBOXWEBCLIENT].FullName, "licenses", "PDFsharp_license");

				// Löschung Lizenzdateien DgvFilterPopup_license
				if (File.Exists(file1))
				{
					logger.Info($"Lösche Datei {file1}.");
					File.Delete(file1);
				}
				else
				{
					logger.Info($"Konnte Datei {file1} nicht löschen!");
					// An absent file counts as a failure even though nothing needs deleting, and
					// the run continues.
					updateSuccess = false;
                }

                // Löschung Lizenzdateien PDFsharp_license
                if (File.Exists(file2))
                {
                    logger.Info($"Lösche Datei {file2}.");
                    File.Delete(file2);
                }
                else
                {
                    logger.Info($"Konnte Datei {file2} nicht löschen!");
                    updateSuccess = false;
                }

                // Update Versionsnummer
                {
					var version = $"Version=3.20.{VersionNumber}.{DataBox.LocalConfigVersion.Revision}";
					// Reading UpdateConfigVersion here resolves the incoming config file through
					// DataBox, so a missing incoming file triggers its fallback search.
					logger.Info($@"Versionen: {DataBox.LocalConfigVersion} <--> {DataBox.UpdateConfigVersion} <--> {version}");
					logger.Info($"Aktualisiere Versionsnummer zu...{version}");
					localConfig.SetVersionConfigValue("TORDELORConfiguration", "type", version);
				}

				#endregion
				logger.Info("Speichere Konfiguration.");
				// Saved whatever updateSuccess holds, so the new version is written even when a
				// file was missing.
				localConfig.SaveConfig();
				logger.Info($"Beende UpdateDeleteObsoleteLicenseFiles-Update...");
				return updateSuccess;
			}
			catch (Exception ex)
			{
				logger.Fatal(ErrorMessage, ex);
				throw;
			}
		}

		#endregion
	}
}
