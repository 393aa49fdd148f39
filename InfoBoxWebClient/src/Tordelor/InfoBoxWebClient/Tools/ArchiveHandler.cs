/*
 * Deletes old archive files. ArchivCheck takes the archive path and retention days from one shared
 * config and gets .ldt and .xkm files from ArchivFilesGet. It deletes those created before the
 * cutoff, logs the count and returns whether anything was removed. Errors in either method are
 * rethrown wrapped in an InvalidOperationException.
 */
namespace Tordelor.InfoBoxWebClient.Tools {
	using Tordelor.InfoBoxWebClient.Helpers.Tools;
	using System;
	using System.IO;

	internal static class ArchiveHandler {
		/// <summary>
		/// Single config instance shared by every call of this static class.
		/// </summary>
		static InfoBoxWebClientConfig infoBoxClientConfig = new InfoBoxWebClientConfig();

		/// <summary>
		/// Prüfung im Export-Archiv, ob Einträge entfernt werden sollen
		/// 
		/// </summary>
		/// <returns>true=Einträge entfernt</returns>
		public static bool ArchivCheck() {
			try {
				int deleteCount = 0;
				int days = 0;

				string[] archivFiles = ArchivFilesGet(infoBoxClientConfig.ParamArchivPfad, true);

				// A missing directory (null list) or a non-integer retention value means nothing
				// is deleted and false is returned.
				if (archivFiles != null && Int32.TryParse(infoBoxClientConfig.ParamArchivDauer, out days)) {
					DateTime dtCompare = DateTime.Now;

					foreach (string archivFile in archivFiles) {
						if (archivFile != null) {
							DateTime dtFile = File.GetCreationTime(archivFile);
							dtFile = dtFile.Date;

							// The file's date at midnight is compared against the current time
							// minus days. With days = 30, a file created exactly 30 days ago is
							// deleted too, because midnight precedes the current time of day.
							if (dtFile.CompareTo(dtCompare.AddDays(days * -1)) < 0) {
								File.Delete(archivFile);
								deleteCount++;
							}
						}
					}
				}

				if (deleteCount > 0) {
					ClientToolbox.Logger.Info("Es wurde(-n) " + deleteCount.ToString() + " alte Dateien(-en) aus dem Archiv gelöscht.");
				}

				return deleteCount > 0;
			} catch (Exception ex)
			{
				throw new System.InvalidOperationException("Fehler bei ArchivCheck()!", ex);
			}
		}

		/// <summary>
		/// Ermittlung aller Dateien im Archivverzeichnis zur Bearbeitung
		/// 
		/// </summary>
		/// <param name="path">Pfad</param>
		/// <param name="xkmShow">arbeite nur mit LDT- Dateien</param>
		/// <returns>Dateiliste</returns>
		private static string[] ArchivFilesGet(string path, bool xkmShow) {
			try {
				if (Directory.Exists(path)) {
					string[] fileNames = Directory.GetFiles(path);

					// Non-matching entries are set to null rather than removed, so callers must
					// skip nulls. Only the last three characters are compared, in lower case, so
					// "A.LDT" matches.
					for (int i = fileNames.Length - 1; i >= 0; i--) {
						string fileSuffix = fileNames[i].Substring(fileNames[i].Length - 3).ToLower();

						// With xkmShow true, .ldt and .xkm files are kept; with false, only .ldt
						// files are kept.
						if (xkmShow) {
							if (!(fileSuffix.ToLower().Equals("ldt") || fileSuffix.ToLower().Equals("xkm"))) {
								fileNames[i] = null;
							}
						} else {
							if (!fileSuffix.ToLower().Equals("ldt")) {
								fileNames[i] = null;
							}
						}
					}

					return fileNames;
				} else {
					return null;
				}
			} catch (Exception ex)
			{
				throw new System.InvalidOperationException("Fehler bei ArchivFilesGet()!", ex);
			}
		}
	}
}
