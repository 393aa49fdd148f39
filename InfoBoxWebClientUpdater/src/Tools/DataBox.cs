/*
 * Resolves the directories and files the updater works with, all relative to the directory of the
 * running assembly: its parent folder holds the client, and a tmp subfolder holds the incoming
 * update. The path array feeds the file array. The two config-file properties check that their
 * file exists, the editor properties wrap those files, and the version properties parse the
 * version text read through the editors. Each property caches its first non-null result in a
 * static field, so later changes on disk or in the config are not seen again. UpdateConfigFile
 * reads the pathsOfUpdater field directly, so PathsOfUpdater must have been read before it.
 */
using System.IO;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using static Tordelor.InfoBoxWebClient.Helpers.Tools.ClientToolbox;

namespace Tordelor.InfoBoxWebClientUpdater.Tools
{
	public class DataBox
	{
		#region Updater-Pfade

		private static DirectoryInfo[] pathsOfUpdater;

		public static DirectoryInfo[] PathsOfUpdater
		{
			get
			{
				// Built on first access. The array has ten slots, but only the three
				// UpdaterPathEnum indexes are filled and the rest stay null.
				if (pathsOfUpdater != null) return pathsOfUpdater;
				var info = new AssemblyInfo(AppEntryType.Assembly);
				pathsOfUpdater = new DirectoryInfo[10];
				pathsOfUpdater[(int) UpdaterPathEnum.UPDATER] = new DirectoryInfo(info.Directory);
				// FullName resolves the "..", so an updater in C:\App\Updater yields C:\App as the
				// client directory.
				pathsOfUpdater[(int) UpdaterPathEnum.INFOBOXWEBCLIENT] = new DirectoryInfo(Path.Combine(info.Directory, ".."));
				pathsOfUpdater[(int) UpdaterPathEnum.TMP] = new DirectoryInfo(Path.Combine(info.Directory, "tmp"));
				return pathsOfUpdater;
			}
		}

		public enum UpdaterPathEnum
		{
			UPDATER,
			INFOBOXWEBCLIENT,
			TMP,
		}

		#endregion

		#region Updater-Dateien

		private static FileInfo[] filesOfUpdater;

		public static FileInfo[] FilesOfUpdater
		{
			get
			{
				// Reading PathsOfUpdater below also fills the path cache. Only the four
				// UpdaterFileEnum indexes are set. The local and incoming configs share a file
				// name and differ only in folder.
				if (filesOfUpdater != null) return filesOfUpdater;
				filesOfUpdater = new FileInfo[10];
				filesOfUpdater[(int) UpdaterFileEnum.DO_UPDATE] = new FileInfo(Path.Combine(PathsOfUpdater[(int) UpdaterPathEnum.INFOBOXWEBCLIENT].FullName, "do.update"));
				filesOfUpdater[(int) UpdaterFileEnum.INFOBOXWEBCLIENT] = new FileInfo(Path.Combine(PathsOfUpdater[(int) UpdaterPathEnum.INFOBOXWEBCLIENT].FullName, "InfoBoxWebClient.exe"));
				filesOfUpdater[(int) UpdaterFileEnum.INFOBOXWEBCLIENT_CONFIG] = new FileInfo(Path.Combine(PathsOfUpdater[(int) UpdaterPathEnum.INFOBOXWEBCLIENT].FullName, "InfoBoxWebClient.exe.config"));
				filesOfUpdater[(int) UpdaterFileEnum.INFOBOXWEBCLIENT_CONFIG_UPDATE] = new FileInfo(Path.Combine(PathsOfUpdater[(int) UpdaterPathEnum.TMP].FullName, "InfoBoxWebClient.exe.config"));
				return filesOfUpdater;
			}
		}

		public enum UpdaterFileEnum
		{
			DO_UPDATE,
			INFOBOXWEBCLIENT,
			INFOBOXWEBCLIENT_CONFIG,
			INFOBOXWEBCLIENT_CONFIG_UPDATE,
		}

		#endregion

		#region Konfigurationsdateien

		private static FileInfo localConfigFile;

		public static FileInfo LocalConfigFile
		{
			get
			{
				if (localConfigFile != null) return localConfigFile;
				var fileL = FilesOfUpdater[(int) UpdaterFileEnum.INFOBOXWEBCLIENT_CONFIG];
				// A missing file is not cached, so each read checks the disk again until the file
				// appears.
				if (!fileL.Exists)
					return null;
				localConfigFile = fileL;
				return localConfigFile;
			}
		}

		private static FileInfo updateConfigFile;

		public static FileInfo UpdateConfigFile
		{
			get
			{
				if (updateConfigFile != null) return updateConfigFile;
				// Reads the field rather than the property, so it relies on PathsOfUpdater having
				// been read earlier. tmp serves the log message and is replaced by the fallback
				// folder.
				var tmp = pathsOfUpdater[(int) UpdaterPathEnum.TMP];
				var fileU = FilesOfUpdater[(int) UpdaterFileEnum.INFOBOXWEBCLIENT_CONFIG_UPDATE];
				if (!fileU.Exists)
				{
					Logger.Error($"Kein tmp-Update-Verzeichnis gefunden! {tmp}");
					// Fallback bei Updates der letzten Version
					var tmpHistoric = new System.Collections.SortedList();
					// Collects every update_backup_* folder directly under the updater directory
					// in a SortedList keyed by name, then takes the last key. Keys sort as
					// strings, so update_backup_10 sorts before update_backup_9.
					foreach (var directoryInfo in PathsOfUpdater[(int) UpdaterPathEnum.UPDATER].EnumerateDirectories("update_backup_*", SearchOption.TopDirectoryOnly))
						tmpHistoric.Add(directoryInfo.Name, directoryInfo);
					if (tmpHistoric.Count > 0)
					{
						tmp = new DirectoryInfo(Path.Combine(((DirectoryInfo) tmpHistoric.GetByIndex(tmpHistoric.Count - 1)).FullName, "update_files"));
						Logger.Warn($"Versuche Fallback...{tmp}");
						fileU = new FileInfo(Path.Combine(tmp.FullName, "InfoBoxWebClient.exe.config"));
						if (!fileU.Exists)
						{
							Logger.Error("Keine Update-Konfiguration gefunden!");
							// Returns null without caching, so the whole search repeats on the
							// next read.
							return null;
						}
					}
					else
					{
						Logger.Error("Keine Update-Konfiguration in vorangegangenen Updates gefunden!");
						return null;
					}
				}
				updateConfigFile = fileU;
				return updateConfigFile;
			}
		}

		#endregion

		#region Configeditoren

		private static ConfigFileEditorWebClient localConfig;

		public static ConfigFileEditorWebClient LocalConfig
		{
			get
			{
				// LocalConfigFile is evaluated on every access, so this stays null until the file
				// exists. After that, the first editor built is reused.
				if (LocalConfigFile == null)
					return null;
				return localConfig ?? (localConfig = new ConfigFileEditorWebClient(LocalConfigFile.FullName));
			}
		}

		private static ConfigFileEditorWebClient updateConfig;

		public static ConfigFileEditorWebClient UpdateConfig
		{
			get
			{
				if (UpdateConfigFile == null)
					return null;
				return updateConfig ?? (updateConfig = new ConfigFileEditorWebClient(UpdateConfigFile.FullName));
			}
		}

		#endregion

		#region Versionsnummern

		private static System.Version localConfigVersion;

		public static System.Version LocalConfigVersion
		{
			get
			{
				if (LocalConfig == null)
					return null;
				if (localConfigVersion != null) return localConfigVersion;
				localConfigVersion = new System.Version(LocalConfig.GetVersionConfigValue("TORDELORConfiguration", "type").Replace("Version=", ""));
				return localConfigVersion;
			}
		}

		private static System.Version updateConfigVersion;

		public static System.Version UpdateConfigVersion
		{
			get
			{
				if (UpdateConfig == null)
					return null;
				if (updateConfigVersion != null) return updateConfigVersion;
				updateConfigVersion = new System.Version(UpdateConfig.GetVersionConfigValue("TORDELORConfiguration", "type").Replace("Version=", ""));
				return updateConfigVersion;
			}
		}

		#endregion
	}
}
