/*
 * Starts the Windows Forms client by setting up logging, culture and global exception handlers,
 * then cleaning up updater files in the executable's folder before any UI appears. If an updater
 * executable sits beside the program, it and related files are copied into an "updates" subfolder.
 * If a lock file exists and the updater is found in that subfolder, it is launched and Main
 * returns without showing a form. Otherwise the arguments are parsed into five flags plus a
 * key/value dictionary. Other running copies of the same executable may be killed, and MainForm
 * runs with the parsed values.
 */
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using log4net.Util;

namespace Tordelor.InfoBoxWebClient
{
	internal static class InfoBoxWebClient
	{
		[STAThread]
		private static void Main(string[] args)
		{
			ClientToolbox.AppEntryType = typeof(InfoBoxWebClient);
			Thread.CurrentThread.Name = "InfoBoxWebClient.Main";
			// GlobalContext properties are visible to every log4net logger, so layouts or appender
			// settings can refer to LoggerName.
			GlobalContext.Properties["LoggerName"] = "InfoBoxWebClientLogger";
			ClientToolbox.Logger.Info("################################################################################");
			ClientToolbox.Logger.Info("Galdera infoBox-webClient gestartet...");
			AssemblyConfig.SetAppCultureInfo(AssemblyConfig.GetAppCultureInfo());
			// SetUnhandledExceptionMode must run before any window is created. With
			// CatchException, UI-thread exceptions go to ThreadException, and the AppDomain
			// handler receives exceptions from other threads.
			Application.ThreadException += ExceptionHandler.HandleThreadExceptionEvent;
			Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
			AppDomain.CurrentDomain.UnhandledException += ExceptionHandler.HandleUnhandledExceptionEvent;
			// SetCompatibleTextRenderingDefault must also be called before the first window
			// exists, so both calls stay ahead of MainForm.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// All updater paths are resolved against the running assembly's folder, not the
			// current working directory.
			string directoryName = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;
			string updaterRootPath = Path.Combine(directoryName, ClientToolbox.InfoWebClientUpdaterRootName);
			string updaterExePath = Path.Combine(directoryName, ClientToolbox.InfoWebClientUpdaterExe);
			string updaterConfigPath = Path.Combine(directoryName, ClientToolbox.InfoWebClientUpdaterConfig);
			string updaterLockPath = Path.Combine(directoryName, ClientToolbox.InfoWebClientUpdaterLock);
			string updateBatchPath = Path.Combine(directoryName, "update.bat");
			string excludeListPath = Path.Combine(directoryName, "excludelist.txt");
			// Leftover update.bat and excludelist.txt are removed on every start, whether or not
			// an update follows.
			if (File.Exists(updateBatchPath))
			{
				ClientToolbox.Logger.Info("Lösche Datei: " + updateBatchPath);
				File.Delete(updateBatchPath);
			}
			if (File.Exists(excludeListPath))
			{
				ClientToolbox.Logger.Info("Lösche Datei: " + excludeListPath);
				File.Delete(excludeListPath);
			}
			if (!Directory.Exists(updaterRootPath))
			{
				Directory.CreateDirectory(updaterRootPath);
			}
			// An updater executable next to the program is moved into the updates subfolder by a
			// copy with overwrite followed by a delete, and its config moves with it. The log4net
			// and helper DLLs are copied there but left in place. The lib DLL and every .pdb in
			// the folder tree are deleted.
			if (File.Exists(updaterExePath))
			{
				ClientToolbox.Logger.Warn($"Kopiere Datei {updaterExePath} nach updates");
				File.Copy(updaterExePath, Path.Combine(directoryName, "updates", ClientToolbox.InfoWebClientUpdaterExe), true);
                ClientToolbox.Logger.Warn($"Lösche Datei {updaterExePath}");
				File.Delete(updaterExePath);
				if (File.Exists(updaterConfigPath))
				{
					ClientToolbox.Logger.Warn($"Kopiere Datei {updaterConfigPath} nach updates");
					File.Copy(updaterConfigPath, Path.Combine(directoryName, "updates", ClientToolbox.InfoWebClientUpdaterConfig), true);
                    ClientToolbox.Logger.Warn($"Lösche Datei {updaterConfigPath}");
					File.Delete(updaterConfigPath);
				}
				string log4NetDllPath = Path.Combine(directoryName, ClientToolbox.InfoWebClientLog4NetDll);
				if (File.Exists(log4NetDllPath))
				{
					ClientToolbox.Logger.Warn($"Kopiere Datei {log4NetDllPath} nach updates");
					File.Copy(log4NetDllPath, Path.Combine(directoryName, "updates", ClientToolbox.InfoWebClientLog4NetDll), true);
                }
                string helperDllPath = Path.Combine(directoryName, ClientToolbox.InfoWebClientHelperDll);
				if (File.Exists(helperDllPath))
				{
					ClientToolbox.Logger.Warn($"Kopiere Datei {helperDllPath} nach updates");
					File.Copy(helperDllPath, Path.Combine(directoryName, "updates", ClientToolbox.InfoWebClientHelperDll), true);
                }
                string libDllPath = Path.Combine(directoryName, ClientToolbox.InfoWebClientLibDll);
				if (File.Exists(libDllPath))
				{
					ClientToolbox.Logger.Warn($"Lösche Datei {libDllPath}");
					File.Delete(libDllPath);
				}
				// AllDirectories includes subfolders such as updates. The File.Exists check skips
				// entries that vanished between listing and deletion.
				string[] pdbFiles = Directory.GetFiles(directoryName, "*.pdb", SearchOption.AllDirectories);
				foreach (string pdbFile in pdbFiles)
				{
					if (File.Exists(pdbFile))
					{
						ClientToolbox.Logger.Warn($"Lösche Datei {pdbFile}");
						File.Delete(pdbFile);
					}
				}
			}
			// The lock file signals pending updates. The updater is always started from the
			// updates subfolder, and Main returns before any message loop runs, so the process
			// ends. If the updater is missing there, only an error is logged and normal startup
			// continues.
			if (File.Exists(updaterLockPath))
			{
				StringBuilder updateMessage = new StringBuilder();
				updateMessage.AppendLine("Updater-Programm gefunden.");
				updateMessage.AppendLine("Es müssen noch Programm-Updates eingespielt werden.");
				updateMessage.AppendLine("Das Programm wird jetzt beendet und nach den Updates neu gestartet.");
				updateMessage.AppendLine("Galdera infoBox-webClient beendet...");
				updateMessage.AppendLine("################################################################################\n");
				ClientToolbox.Logger.Info(updateMessage.ToString());
				updaterExePath = Path.Combine(directoryName, "updates", ClientToolbox.InfoWebClientUpdaterExe);
				if (File.Exists(updaterExePath))
				{
					Process.Start(updaterExePath);
					Application.Exit();
					Thread.Sleep(2000);
					return;
				}
				else
				{
					ClientToolbox.Logger.Error("Das Update-Programm konnte nicht gefunden werden! Das Update wird nicht durchgeführt.");
				}
			}
			// Each argument is upper-cased and matched by substring, so "/start", "-Start" or
			// "autostart" all set isStart. Once a flag is set, its check is skipped, and a
			// repeated START-containing argument falls through to the later checks. START is
			// tested before STOP, so "STARTSTOP" sets only isStart.
			bool isStart = false;
			bool isSilent = false;
			bool isStop = false;
			bool ifLdtNo = false;
			bool isForce = false;
			Dictionary<string, string> commandLineParameters = new Dictionary<string, string>();
			if (args != null && args.Length != 0)
			{
				foreach (string arg in args)
				{
					string upperArg = arg.ToUpper();
					if (!isStart && upperArg.IndexOf("START") > -1)
					{
						isStart = true;
						continue;
					}
					if (!isSilent && upperArg.IndexOf("SILENT") > -1)
					{
						isSilent = true;
						continue;
					}
					if (!isStop && upperArg.IndexOf("STOP") > -1)
					{
						isStop = true;
						continue;
					}
					if (!ifLdtNo && upperArg.IndexOf("IFLDTNO") > -1)
					{
						ifLdtNo = true;
						continue;
					}
					if (!isForce && upperArg.IndexOf("FORCEUPDATE") > -1)
					{
						isForce = true;
						continue;
					}
					// For "/Path=a=b", the key becomes "Path" and the value "a", because only the
					// text between the first and second '=' is kept. A repeated key overwrites the
					// earlier value. "/StartDir=x" never reaches this branch because it already
					// matched START.
					if (arg.StartsWith("/") && upperArg.IndexOf("=") > -1)
					{
						string key = arg.Split('=')[0].Substring(1);
						string paramValue = arg.Split('=')[1];
						commandLineParameters[key] = paramValue;
					}
				}
				// START together with SILENT also counts as STOP, so "start silent" sets all three
				// flags. This is only evaluated when arguments were given.
				isStop = (isStart && isSilent) | isStop;
			}
			// Processes with the same executable name are compared by full module path. A process
			// whose MainModule can't be read, for example because access is denied, is skipped.
			// For each real duplicate the user is asked whether to kill it, and declining for any
			// one of them stops this instance from starting.
			bool startNewInstance = true;
			Process[] runningProcesses = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(new AssemblyInfo().Path));
			foreach (Process process in runningProcesses)
			{
				string processFileName;
				string currentFileName;
				try
				{
					processFileName = process.MainModule.FileName;
					currentFileName = Process.GetCurrentProcess().MainModule.FileName;
				}
				catch (Exception ex)
				{
					processFileName = ex.Message;
					continue;
				}
				// Skips processes running a different file, and the current process itself.
				if (!(processFileName == currentFileName) || process.Id == Process.GetCurrentProcess().Id)
				{
					continue;
				}
				TordelorMessageBox.ForceShow = true;
				StringBuilder message = new StringBuilder("");
				message.AppendLine("Es ist schon eine laufende Instanz von Galdera infoBox-webClient vorhanden!").AppendLine("Möchten Sie die laufende Instanz beenden und eine neue Galdera infoBox-webClient-Instanz starten?");
				if (TordelorMessageBox.ShowWarning(message.ToString(), "Warnung", MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					ClientToolbox.Logger.Warn($"Laufende Galdera infoBox-webClient-Instanz mit der PID {process.Id} wird beendet.");
					process.Kill();
					continue;
				}
				startNewInstance = false;
				ClientToolbox.Logger.Warn($"Es läuft schon eine Instanz mit der PID {process.Id}.");
			}
			// startNewInstance is still true when no duplicate was found or every duplicate was
			// killed. Application.Run blocks until the form closes, and only then is the exit
			// logged.
			if (startNewInstance)
			{
				Application.Run(new MainForm(isSilent, isStart, isStop, ifLdtNo, isForce, commandLineParameters));
			}
			ClientToolbox.Logger.Info("Galdera infoBox-webClient beendet...");
			ClientToolbox.Logger.Info("################################################################################\n");
		}
	}
}
