/*
 * Stamps the local config version as 3.20.4 with the existing revision and saves it, returning
 * true unless an exception occurs, which is logged as fatal and rethrown.
 */
using System;

using log4net;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClientUpdater.Tools;

namespace Tordelor.InfoBoxWebClientUpdater.Updates
{
	/// <summary>
	/// Update auf Version 3.20
	/// </summary>
	public sealed class UpdateVersionTo_3_20 : UpdateBase
	{
		#region Implementation of UpdateBase

		/// <summary>
		/// Versionsnummer des Updates
		/// </summary>
		protected override int VersionNumber => 004;

		/// <summary>
		/// Fehlermeldung des Updates
		/// </summary>
		public override string ErrorMessage => "UpdateVersionTo_3_20-Update ist fehlgeschlagen!";

		#endregion

		#region Methods

		readonly ILog logger = ClientToolbox.Logger;
		/// <summary>
		/// Taken from DataBox at construction; a missing local config leaves it null, and its first
		/// use below throws inside the try block.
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
				logger.Info("Starte UpdateVersionTo_3_20-Update...");
				#region Update

				// Update Versionsnummer
				{
					var version = $"Version=3.20.{VersionNumber}.{DataBox.LocalConfigVersion.Revision}";
					logger.Info($@"Versionen: {DataBox.LocalConfigVersion} <--> {DataBox.UpdateConfigVersion} <--> {version}");
					logger.Info($"Aktualisiere Versionsnummer zu...{version}");
					localConfig.SetVersionConfigValue("TORDELORConfiguration", "type", version);
				}

				#endregion
				logger.Info("Speichere Konfiguration.");
				localConfig.SaveConfig();
				logger.Info($"Beende UpdateVersionTo_3_20-Update...");
				// Nothing sets this to false, so a run that does not throw always reports success.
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
