/*
 * Main window hosting request, configuration and archive tabs that share one config object and one
 * convert-function object. The constructor loads the config, throwing if that fails, then applies
 * the log level, feature license and command-line overrides. After InitializeComponent it hands
 * both shared objects to each tab. Load logs the call parameters and installs the process-wide
 * certificate check. Shown prunes old archive and log files, then starts a query, an update or a
 * close as the flags demand. Closing is refused while the tab control is disabled.
 */
using Tordelor.InfoBoxWebClient.Helpers.Properties;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClient.Tools;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using Tordelor.InfoBoxWebClient.TabPages;
using log4net;

namespace Tordelor.InfoBoxWebClient
{
	public class MainForm : Form
	{
		/// <summary>
		/// Created in the constructor, shared by all three tabs, disposed with the form.
		/// </summary>
		private InfoBoxWebClientConfig infoBoxWebClientConfig;

		private InfoBoxWebClientConvertFunction infoBoxWebClientConvertFunction;

		/// <summary>
		/// These flag fields are copied into the config as CallSilent, CallStart and so on, and
		/// later code reads the config copies.
		/// </summary>
		private bool mblnSilent;

		private bool mblnStart;

		private bool mblnStop;

		private bool mblnIfLDTNo;
        private bool mblnForceUpdate;


        /// <summary>
        /// Named /key=value arguments. They are passed by ref to LoadCommandlineConfig and echoed
        /// in the startup log.
        /// </summary>
        private Dictionary<string, string> commandLineParameters;

		private IContainer components = null;

		private TabControl tabControl;

		private TabPage tabPageRequest;

		private TabPageRequest tabPageRequestTab;

		private TabPage tabPageConfig;

		private TabPageConfig tabPageConfigTab;

		private TabPage tabPageArchive;

		private TabPageArchive tabPageArchiveTab;

		/// <summary>
		/// Order matters here. The config must load before it sets the log level and builds the
		/// convert function. The tab controls exist only after InitializeComponent, so their
		/// ClientConfig and ConvertFunction are assigned last.
		/// </summary>
		public MainForm(bool blnSilent, bool blnStart, bool blnStop, bool blnIfLDTNo, bool blnForceUpdate, Dictionary<string, string> commandLineParameters)
		{
			mblnSilent = blnSilent;
			mblnStart = blnStart;
			mblnStop = blnStop;
			mblnIfLDTNo = blnIfLDTNo;
            mblnForceUpdate = blnForceUpdate;
			this.commandLineParameters = commandLineParameters;
			AssemblyInfo assemblyInfo = new AssemblyInfo();
			LogSystemInfo(assemblyInfo);
			infoBoxWebClientConfig = new InfoBoxWebClientConfig();
			if (!infoBoxWebClientConfig.IsConfigLoaded)
			{
				// This exception escapes the constructor call inside Main's Application.Run
				// argument, so the form is never shown.
				throw new Exception("Fehler in der Programm-Konfiguration! Das Programm wird geschlossen!");
			}

            ClientToolbox.SetLogLevel(ClientToolbox.GetCheckedLogLevelCode(infoBoxWebClientConfig.ParamLogLevel));

            // Activate feature license
            if (File.Exists("FeatureLicense.txt")) {
                string licenseContent = File.ReadAllText("FeatureLicense.txt");
                FeatureLicense.Activate(licenseContent);
            } else {
                FeatureLicense.Activate(string.Empty);
            }

            // LoadCommandlineConfig is only called when named parameters exist. A failure is
            // reported to the user, but construction continues.
            if (commandLineParameters.Count > 0 && !infoBoxWebClientConfig.LoadCommandlineConfig(ref commandLineParameters))
			{
				TordelorMessageBox.ShowError("Die Kommandozeilen-Parameter konnten nicht ausgewertet werden!");
			}
			infoBoxWebClientConvertFunction = new InfoBoxWebClientConvertFunction(infoBoxWebClientConfig.ParamBitRateRsa, infoBoxWebClientConfig.ParamBitRateAes, infoBoxWebClientConfig.ParamBitRateSha)
            {
                ClientConfig = infoBoxWebClientConfig
            };
            infoBoxWebClientConfig.CallStart = mblnStart;
            infoBoxWebClientConfig.CallStop = mblnStop;
            infoBoxWebClientConfig.CallSilent = mblnSilent;
			infoBoxWebClientConfig.CallIfLdtNo = mblnIfLDTNo;
            infoBoxWebClientConfig.CallForceUpdate = mblnForceUpdate;
            Font = ClientToolbox.DefaultFontSansSerif;
			InitializeComponent();
			Icon = Resources.webClient;
			// Runs after InitializeComponent, so the assembly title replaces the designer's fixed
			// Text.
			Text = new AssemblyInfo(Assembly.GetExecutingAssembly()).Title;
			tabPageArchiveTab.ClientConfig = infoBoxWebClientConfig;
			tabPageConfigTab.ClientConfig = infoBoxWebClientConfig;
			tabPageRequestTab.ClientConfig = infoBoxWebClientConfig;
			tabPageArchiveTab.ConvertFunction = infoBoxWebClientConvertFunction;
			tabPageConfigTab.ConvertFunction = infoBoxWebClientConvertFunction;
			tabPageRequestTab.ConvertFunction = infoBoxWebClientConvertFunction;
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			// Any failure during Load is reported and the form closes.
			try
			{
				if (infoBoxWebClientConfig.CallSilent)
				{
					Visible = false;
				}
				ClientToolbox.Logger.Info("Starte Version: " + infoBoxWebClientConfig.AppVersion + new AssemblyInfo().BuildDate);
				ClientToolbox.Logger.Info("Konfig-Version: " + infoBoxWebClientConfig.AppConfigVersion);
				StringBuilder parameterText = new StringBuilder("");
                // The log lists START, STOP, SILENT and IFLDTNO, then each named parameter, for
                // example "START=True; STOP=False; SILENT=False; IFLDTNO=False; Mode=x;" after the
                // trailing space is trimmed.
                parameterText.Append("START=" + infoBoxWebClientConfig.CallStart + "; ").Append("STOP=" + infoBoxWebClientConfig.CallStop + "; ").Append("SILENT=" + infoBoxWebClientConfig.CallSilent + "; ")
                    .Append("IFLDTNO=" + infoBoxWebClientConfig.CallIfLdtNo + "; ");
				foreach (KeyValuePair<string, string> commandLineParameter in commandLineParameters)
				{
					parameterText.Append(commandLineParameter.Key + "=" + commandLineParameter.Value + "; ");
				}
				ClientToolbox.Logger.Info("Aufrufparameter: " + parameterText.ToString().Trim());
				// This callback applies to every ServicePointManager-based connection in the
				// process and replaces any earlier callback. A certificate is accepted only when
				// SslPolicyErrors is None.
				ServicePointManager.ServerCertificateValidationCallback = delegate(object senderObj, X509Certificate cert, X509Chain chain, System.Net.Security.SslPolicyErrors sslError)
				{
					return sslError == System.Net.Security.SslPolicyErrors.None;
				};
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
				Close();
			}
		}

		/// <summary>
		/// A disabled tab control marks a running service request, so closing is cancelled with a
		/// warning. Otherwise the session is logged out first. Exceptions are reported without
		/// cancelling the close.
		/// </summary>
		private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				if (!tabControl.Enabled)
				{
					TordelorMessageBox.ShowWarning("Solange die Service-Anfrage läuft, darf die Anwendung nicht geschlossen werden!");
					e.Cancel = true;
				}
				else
				{
					infoBoxWebClientConvertFunction.Logout();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
			}
		}

		private void MainForm_Shown(object sender, EventArgs e)
		{
			try
			{
				ClientToolbox.Logger.Info("Bereinige Archiv...");
				// ParamArchivDauer is a day count. For example, 30 gives a cutoff of now minus 30
				// days for both archive and log files. If the value can't be converted, the
				// exception skips the rest of Shown, including the start, update and close steps.
				DateTime deleteBefore = DateTime.Now.AddDays(-Convert.ToInt32(infoBoxWebClientConfig.ParamArchivDauer));
				DirectoryInfo archiveDirectory = new DirectoryInfo(infoBoxWebClientConfig.ParamArchivPfad);
				DirectoryInfo logDirectory = new DirectoryInfo(infoBoxWebClientConfig.ParamLogPfad);
				if (!archiveDirectory.Exists)
				{
					TordelorMessageBox.ShowError("Das Archiv-Verzeichnis ist nicht vorhanden! Bitte kontrollieren Sie die Einstellungen.");
				}
				else
				{
					FileInfo[] files = archiveDirectory.GetFiles("*.*", SearchOption.AllDirectories);
					// Trimming separators lets the root match DirectoryName and FullName values,
					// which carry no trailing separator.
					string archiveRoot = archiveDirectory.FullName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
					foreach (FileInfo archiveFile in files)
					{
						try
						{
							// A file is deleted only when its write, access and creation times are
							// all older than the cutoff, so a recent read alone keeps it.
							if (archiveFile.Exists && deleteBefore > archiveFile.LastWriteTime && deleteBefore > archiveFile.LastAccessTime && deleteBefore > archiveFile.CreationTime)
							{
								archiveFile.Delete();
							}
							// An emptied folder is removed, then up to two empty ancestors are
							// removed too (day, month and year). The archive root itself stays.
							if (archiveFile.Directory.GetFiles().Length == 0 && archiveFile.DirectoryName != archiveRoot)
							{
								// For example, when root\Y\M\D loses its last file, D is removed,
								// then M if it has no subfolders, then Y likewise. The parent
								// checks count only subfolders.
								DirectoryInfo parent = archiveFile.Directory.Parent;
								archiveFile.Directory.Delete();
								if (parent.GetDirectories().Length == 0 && parent.FullName != archiveRoot)
								{
									DirectoryInfo grandParent = parent.Parent;
									parent.Delete();
									if (grandParent.GetDirectories().Length == 0 && grandParent.FullName != archiveRoot)
									{
										grandParent.Delete();
									}
								}
							}
						}
						catch (Exception ex)
						{
							// Errors are handled per file, so one failing file does not stop the
							// rest of the cleanup.
							ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod(), false);
						}
					}
				}
				if (!logDirectory.Exists)
				{
					TordelorMessageBox.ShowError("Das Log-Verzeichnis ist nicht vorhanden! Bitte kontrollieren Sie die Einstellungen.");
				}
				else
				{
					// Log files follow the same three-timestamp rule, but no folders are removed.
					FileInfo[] files = logDirectory.GetFiles("*", SearchOption.AllDirectories);
					foreach (FileInfo logFile in files)
					{
						try
						{
							if (logFile.Exists && deleteBefore > logFile.LastWriteTime && deleteBefore > logFile.LastAccessTime && deleteBefore > logFile.CreationTime)
							{
								logFile.Delete();
							}
						}
						catch (Exception ex)
						{
							ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod(), false);
						}
					}
				}
				// The request tab is selected and the query is started directly, reusing the Shown
				// event's sender and args.
				if (infoBoxWebClientConfig.CallStart)
				{
					tabControl.SelectTab("tabPageRequest");
					tabPageRequestTab.StartFileQuery(sender, e);
				}
				// An update runs when forced, or when auto-update is configured and the call is
				// not silent. SILENT with FORCEUPDATE therefore still updates.
				if (infoBoxWebClientConfig.CallForceUpdate || (infoBoxWebClientConfig.ParamAutoUpdate && !infoBoxWebClientConfig.CallSilent))
				{
					tabControl.SelectTab("tabPageConfig");
					tabPageConfigTab.StartUpdate(sender, e);
				}
				// Close raises FormClosing, which cancels the close if the tab control is disabled
				// at that moment.
				if (infoBoxWebClientConfig.CallStop || infoBoxWebClientConfig.CallSilent)
				{
					Close();
				}
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
			}
		}

		private void LogSystemInfo(AssemblyInfo assemblyInfo)
		{
			// LogManager.Exists returns null when no logger named "internal" exists. In that case,
			// or when Debug is off, all reflection and WMI queries are skipped.
			ILog log = LogManager.Exists("internal");
			if (log != null && log.IsDebugEnabled)
			{
				log.Debug("");
				log.Debug("=== Environment ===");
				Type environmentType = typeof(Environment);
				PropertyInfo[] properties = environmentType.GetProperties();
				foreach (PropertyInfo propertyInfo in properties)
				{
					// Every public Environment property except StackTrace is read by reflection
					// with a null target, since all of them are static.
					if (!propertyInfo.Name.Equals("StackTrace"))
					{
						object value = propertyInfo.GetValue(null, null);
						log.Debug($"{propertyInfo.Name}={value}");
					}
				}
				log.Debug("");
				log.Debug("=== System Management ===");
				string[] wmiClasses = new string[3]
				{
					"Win32_OperatingSystem",
					"Win32_Processor",
					"Win32_SystemTimeZone"
				};
				foreach (string wmiClass in wmiClasses)
				{
					// The class name goes to ClientToolbox.Logger, while the object details go to
					// the internal log.
					ClientToolbox.Logger.Debug(wmiClass);
					using System.Management.ManagementObjectSearcher managementObjectSearcher = new System.Management.ManagementObjectSearcher("select * from " + wmiClass);
					using System.Management.ManagementObjectCollection managementObjects = managementObjectSearcher.Get();
					// Each WMI object and each of its properties is logged. The using declarations
					// dispose the searcher and collection at the end of each pass.
					foreach (System.Management.ManagementObject managementObject in managementObjects)
					{
						log.Debug("  " + managementObject);
						foreach (System.Management.PropertyData property in managementObject.Properties)
						{
							log.Debug($"    {property.Name}={property.Value}");
						}
					}
				}
				log.Debug("");
				log.Debug("=== Assembly info ===");
				log.Debug("FullName: " + assemblyInfo.Assembly.GetName().FullName);
				log.Debug("CultureInfo.DisplayName: " + assemblyInfo.Assembly.GetName().CultureInfo.DisplayName);
				log.Debug("CultureInfo.UseUserOverride: " + assemblyInfo.Assembly.GetName().CultureInfo.UseUserOverride);
				log.Debug("Version: " + assemblyInfo.Assembly.GetName().Version);
				log.Debug("");
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The config and convert function are disposed with the form.
			if (disposing)
			{
				components?.Dispose();
				infoBoxWebClientConfig.Dispose();
				infoBoxWebClientConvertFunction.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: three tab pages, each filled by its own tab control. The Load, Shown
		/// and FormClosing handlers are wired here, so without these lines the startup cleanup and
		/// the closing check would not run.
		/// </summary>
		private void InitializeComponent()
		{
			tabControl = new System.Windows.Forms.TabControl();
			tabPageRequest = new System.Windows.Forms.TabPage();
			tabPageRequestTab = new Tordelor.InfoBoxWebClient.TabPages.TabPageRequest();
			tabPageConfig = new System.Windows.Forms.TabPage();
			tabPageConfigTab = new Tordelor.InfoBoxWebClient.TabPages.TabPageConfig();
			tabPageArchive = new System.Windows.Forms.TabPage();
			tabPageArchiveTab = new Tordelor.InfoBoxWebClient.TabPages.TabPageArchive();
			tabControl.SuspendLayout();
			tabPageRequest.SuspendLayout();
			tabPageConfig.SuspendLayout();
			tabPageArchive.SuspendLayout();
			SuspendLayout();
			tabControl.Controls.Add(tabPageRequest);
			tabControl.Controls.Add(tabPageConfig);
			tabControl.Controls.Add(tabPageArchive);
			tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			tabControl.Location = new System.Drawing.Point(0, 0);
			tabControl.Name = "tabControl";
			tabControl.SelectedIndex = 0;
			tabControl.Size = new System.Drawing.Size(712, 616);
			tabControl.TabIndex = 0;
			tabPageRequest.BackColor = System.Drawing.Color.FromArgb(219, 229, 244);
			tabPageRequest.Controls.Add(tabPageRequestTab);
			tabPageRequest.Location = new System.Drawing.Point(4, 22);
			tabPageRequest.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
			tabPageRequest.Name = "tabPageRequest";
			tabPageRequest.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			tabPageRequest.Size = new System.Drawing.Size(704, 590);
			tabPageRequest.TabIndex = 0;
			tabPageRequest.Text = "Abruf";
			tabPageRequestTab.Dock = System.Windows.Forms.DockStyle.Fill;
			tabPageRequestTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f);
			tabPageRequestTab.Location = new System.Drawing.Point(2, 1);
			tabPageRequestTab.Name = "tabPageRequestTab";
			tabPageRequestTab.Size = new System.Drawing.Size(700, 588);
			tabPageRequestTab.TabIndex = 0;
			tabPageConfig.BackColor = System.Drawing.Color.FromArgb(219, 229, 244);
			tabPageConfig.Controls.Add(tabPageConfigTab);
			tabPageConfig.Location = new System.Drawing.Point(4, 22);
			tabPageConfig.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
			tabPageConfig.Name = "tabPageConfig";
			tabPageConfig.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			tabPageConfig.Size = new System.Drawing.Size(704, 590);
			tabPageConfig.TabIndex = 1;
			tabPageConfig.Text = "Konfiguration";
			tabPageConfigTab.Dock = System.Windows.Forms.DockStyle.Fill;
			tabPageConfigTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f);
			tabPageConfigTab.Location = new System.Drawing.Point(2, 1);
			tabPageConfigTab.Name = "tabPageConfigTab";
			tabPageConfigTab.Size = new System.Drawing.Size(700, 588);
			tabPageConfigTab.TabIndex = 0;
			tabPageArchive.BackColor = System.Drawing.Color.FromArgb(219, 229, 244);
			tabPageArchive.Controls.Add(tabPageArchiveTab);
			tabPageArchive.Location = new System.Drawing.Point(4, 22);
			tabPageArchive.Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
			tabPageArchive.Name = "tabPageArchive";
			tabPageArchive.Padding = new System.Windows.Forms.Padding(2, 1, 2, 1);
			tabPageArchive.Size = new System.Drawing.Size(704, 590);
			tabPageArchive.TabIndex = 2;
			tabPageArchive.Text = "Archiv";
			tabPageArchiveTab.BackColor = System.Drawing.Color.FromArgb(219, 229, 244);
			tabPageArchiveTab.Dock = System.Windows.Forms.DockStyle.Fill;
			tabPageArchiveTab.Font = new System.Drawing.Font("Microsoft Sans Serif", 10f);
			tabPageArchiveTab.Location = new System.Drawing.Point(2, 1);
			tabPageArchiveTab.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			tabPageArchiveTab.Name = "tabPageArchiveTab";
			tabPageArchiveTab.Size = new System.Drawing.Size(700, 588);
			tabPageArchiveTab.TabIndex = 0;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			AutoSize = true;
			ClientSize = new System.Drawing.Size(712, 616);
			Controls.Add(tabControl);
			BackColor = System.Drawing.Color.FromArgb(219, 229, 244);
			Margin = new System.Windows.Forms.Padding(2, 1, 2, 1);
			MinimumSize = new System.Drawing.Size(720, 650);
			Name = "MainForm";
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "Galdera infoBoxWebClient";
			FormClosing += new System.Windows.Forms.FormClosingEventHandler(MainForm_FormClosing);
			Load += new System.EventHandler(MainForm_Load);
			Shown += new System.EventHandler(MainForm_Shown);
			tabControl.ResumeLayout(false);
			tabPageRequest.ResumeLayout(false);
			tabPageConfig.ResumeLayout(false);
			tabPageArchive.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
