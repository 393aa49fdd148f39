namespace Tordelor.InfoBoxWebClient.TabPages {
	using Tordelor.InfoBoxWebClient.Helpers.Tools;
	using System.Reflection;
	using System.Windows.Forms;
	using Tordelor.InfoBoxWebClient.Tools;
	using System.Diagnostics;
	using System.Drawing;
	using Tordelor.InfoBoxWebClient.Helpers.Properties;
	using BRANELOR.infoBox.WebClient;
	using System;

	/// <summary>
	/// The Konfiguration tab: shows and edits the settings of <see cref="InfoBoxWebClientConfig"/>
	/// and saves them; read-only while command-line overrides lock the settings. Its buttons start
	/// the software update, the lab info, sending the logs, the remote maintenance and the proxy
	/// settings.
	/// </summary>
	public class TabPageConfig : UserControl {
		private InfoBoxWebClientConfig infoBoxWebClientConfig;
		private InfoBoxWebClientConvertFunction infoBoxWebClientConvertFunction;
		private TableLayoutPanel tableLayoutPanelConfig;
		private TableLayoutPanel tableLayoutPanelSettings;
		private TableLayoutPanel tableLayoutPanelButtons;
		private FlowLayoutPanel flowLayoutPanelButtons;
		private PictureBox pictureBoxLogo;
		private PictureBox pictureBoxTordelorLogo;
		private Label labelSpacer;
		private TextBox textBoxEinsender;
		private TextBox textBoxPasswort;
		private TextBox textBoxIpLabor;
		private TextBox textBoxSavePfad;
		private TextBox textBoxArchivPfad;
		private TextBox textBoxArchivDauer;
		private TextBox textBoxLogPfad;
		private TextBox textBoxLabLogo;
		private TextBox textBoxRenameLDT2Name;
		private TextBox textBoxRemoteMaintenance;
		private TextBox textBoxBitRateRsa;
		private TextBox textBoxBitRateAes;
		private TextBox textBoxBitRateSha;
		private ComboBox comboBoxLogLevel;
		private CheckBox checkBoxFileDelete;
		private CheckBox checkBoxArchivTimestamp;
		private CheckBox checkBoxAutoUpdate;
		private CheckBox checkBoxProxy;
		private CheckBox checkBoxTagesabruf;
		private Button buttonSave;
		private Button buttonUpdate;
		private Button buttonLaborInfo;
		private Button buttonSendLogs;
		private Button buttonRemoteMaintenance;
		private Button buttonProxy;

		/// <summary>
		/// The log level names of <see cref="StructsEnumCodes.LogLevelDisplay"/>: field name (the
		/// stored value) and display text.
		/// </summary>
		private readonly FieldInfo[] logLevels = typeof(StructsEnumCodes.LogLevelDisplay).GetFields();

		/// <summary>
		/// Field initializers run before this body, so logLevels is filled by the time
		/// InitializeComponent adds its entries to the log level combo box.
		/// </summary>
		public TabPageConfig() {
			this.Font = ClientToolbox.DefaultFontSansSerif;
			this.InitializeComponent();
			this.pictureBoxLogo.Image = Resources.earth_lock;
			this.pictureBoxTordelorLogo.Image = Resources.imgLogoGaldera;
		}

		internal InfoBoxWebClientConfig ClientConfig {
			get {
				if (this.infoBoxWebClientConfig == null)
					this.infoBoxWebClientConfig = new InfoBoxWebClientConfig();

				return this.infoBoxWebClientConfig;
			}
			set {
				this.infoBoxWebClientConfig = value;
				// Assigning a config refreshes every control from it. The getter creates a default
				// config when none is set, so ReInit never sees null.
				this.ReInit();
			}
		}

		internal InfoBoxWebClientConvertFunction ConvertFunction {
			get {
				if (this.infoBoxWebClientConvertFunction == null)
					this.infoBoxWebClientConvertFunction = new InfoBoxWebClientConvertFunction();

				return this.infoBoxWebClientConvertFunction;
			}
			set {
				this.infoBoxWebClientConvertFunction = value;
			}
		}

		private void ReInit() {
			InfoBoxWebClientConfig config = this.ClientConfig;
			this.textBoxEinsender.Text = config.ParamEinsender;
			this.textBoxPasswort.Text = config.ParamPasswort;
			this.textBoxIpLabor.Text = config.ParamIpLabor;
			this.textBoxSavePfad.Text = config.ParamSavePfad;
			this.textBoxArchivPfad.Text = config.ParamArchivPfad;
			this.textBoxArchivDauer.Text = config.ParamArchivDauer;
			this.textBoxLogPfad.Text = config.ParamLogPfad;
			this.textBoxLabLogo.Text = config.ParamLabLogo;
			this.textBoxRenameLDT2Name.Text = config.ParamRenameLDT2Name;
			this.textBoxRemoteMaintenance.Text = config.ParamRemoteMaintenance;
			this.textBoxBitRateRsa.Text = config.ParamBitRateRsaText;
			this.textBoxBitRateAes.Text = config.ParamBitRateAesText;
			this.textBoxBitRateSha.Text = config.ParamBitRateShaText;
			// FindIndex gives -1 when no field name matches the stored level, which leaves the
			// combo box without a selection. The combo items were added in logLevels order, so an
			// index maps straight back to its field.
			this.comboBoxLogLevel.SelectedIndex = Array.FindIndex(this.logLevels, level => level.Name == config.ParamLogLevel);
			this.checkBoxFileDelete.Checked = config.ParamFileDelete;
			this.checkBoxArchivTimestamp.Checked = config.ParamArchivTimestamp;
			this.checkBoxAutoUpdate.Checked = config.ParamAutoUpdate;
			this.checkBoxProxy.Checked = config.ParamShowProxy;
			this.checkBoxTagesabruf.Checked = config.ParamTagesabruf;

			// Command-line overrides lock the settings: they are shown, but cannot be changed or saved.
			this.tableLayoutPanelSettings.Enabled = !config.LockConfig;
			this.buttonSave.Enabled = !config.LockConfig;
			this.buttonProxy.Enabled = !config.LockConfig;
			// The proxy button is shown only when the proxy option is on.
			this.buttonProxy.Visible = config.ParamShowProxy;
			// The remote maintenance button is shown only when a remote maintenance command is
			// configured.
			this.buttonRemoteMaintenance.Visible = !string.IsNullOrEmpty(config.ParamRemoteMaintenance);
			// Runs the same path checks as saving, and the result is not needed here.
			this.CheckPaths();
		}

		private bool CheckPaths() {
			// Each check is its own statement so that all three text boxes are checked even when
			// an earlier one fails. A single && chain would stop at the first failure.
			bool savePath = ClientToolbox.CheckTextBoxPathExist(this.textBoxSavePfad);
			bool archivePath = ClientToolbox.CheckTextBoxPathExist(this.textBoxArchivPfad);
			bool logPath = ClientToolbox.CheckTextBoxPathExist(this.textBoxLogPfad);
			return savePath && archivePath && logPath;
		}

		private void ButtonSave_Click(object sender, EventArgs e) {
			try {
				// If any directory is missing, nothing is copied into the config.
				if (!this.CheckPaths()) {
					TordelorMessageBox.ShowWarning("Mindestens ein Verzeichnis existiert nicht! Die Konfiguration wurde nicht gespeichert.");
					return;
				}

				InfoBoxWebClientConfig config = this.ClientConfig;
				config.ParamEinsender = this.textBoxEinsender.Text;
				config.ParamPasswort = this.textBoxPasswort.Text;
				config.ParamIpLabor = this.textBoxIpLabor.Text;
				config.ParamSavePfad = this.textBoxSavePfad.Text;
				config.ParamArchivPfad = this.textBoxArchivPfad.Text;
				config.ParamArchivDauer = this.textBoxArchivDauer.Text;
				config.ParamLogPfad = this.textBoxLogPfad.Text;
				config.ParamLabLogo = this.textBoxLabLogo.Text;
				config.ParamRenameLDT2Name = this.textBoxRenameLDT2Name.Text;
				config.ParamRemoteMaintenance = this.textBoxRemoteMaintenance.Text;
				config.ParamBitRateRsaText = this.textBoxBitRateRsa.Text;
				config.ParamBitRateAesText = this.textBoxBitRateAes.Text;
				config.ParamBitRateShaText = this.textBoxBitRateSha.Text;
				// Without a selection the stored log level is kept unchanged.
				if (this.comboBoxLogLevel.SelectedIndex >= 0)
					config.ParamLogLevel = this.logLevels[this.comboBoxLogLevel.SelectedIndex].Name;
				// The checkboxes are stored through the text properties as "True" or "False".
				config.ParamFileDeleteText = this.checkBoxFileDelete.Checked.ToString();
				config.ParamArchivTimestampText = this.checkBoxArchivTimestamp.Checked.ToString();
				config.ParamAutoUpdateText = this.checkBoxAutoUpdate.Checked.ToString();
				config.ParamShowProxyText = this.checkBoxProxy.Checked.ToString();
				config.ParamTagesabrufText = this.checkBoxTagesabruf.Checked.ToString();

				// If SaveConfig throws, the in-memory config already holds the edited values.
				config.SaveConfig();
				// The new log level applies at once, without a restart.
				ClientToolbox.SetLogLevel(ClientToolbox.GetCheckedLogLevelCode(config.ParamLogLevel));
				// Reloads the controls from the saved config and reapplies the lock and the button
				// visibility.
				this.ReInit();
				TordelorMessageBox.Show("Die Konfiguration wurde gespeichert.");
			} catch (Exception ex) {
				ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
			}
		}

		/// <summary>
		/// Software update: checks the server's versions and, when an update was fetched into
		/// updates\tmp, hands over to the updater and closes the window. Silent unless the button
		/// was clicked.
		/// </summary>
		public void StartUpdate(object sender, EventArgs e) {
			try {
				// The check is silent unless it was started by the update button, for example when
				// it is called at startup.
				bool updated = this.ConvertFunction.CheckForUpdate(sender != this.buttonUpdate, null);
				// It hands over only when an update was fetched and CheckUserConfig also agrees
				// for the current time.
				if (updated && InfoBoxWebClientConfig.CheckUserConfig(DateTime.Now)) {
					this.ConvertFunction.StartUpdate();
					// The window closes after handing over to the updater.
					this.ParentForm.Close();
				}
			} catch (Exception ex) {
				ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
			}
		}

		private void ButtonLaborInfo_Click(object sender, EventArgs e) {
			string laborInfo = this.ConvertFunction.LaborInfo();
			// An empty or null result shows no message.
			if (!string.IsNullOrEmpty(laborInfo))
				TordelorMessageBox.Show(laborInfo, "Laborinfo");
		}

		private void ButtonSendLogs_Click(object sender, EventArgs e) {
			TordelorMessageBox.Show(this.ConvertFunction.SendLogs() + " Log-Datei(en) gesendet.", "Logs senden");
		}

		private void ButtonRemoteMaintenance_Click(object sender, EventArgs e) {
			try {
				ProcessStartInfo startInfo = ClientToolbox.GetRemoteMaintenanceCommandOptions(this.ClientConfig.ParamRemoteMaintenance);
				// A null start info launches nothing.
				if (startInfo != null)
					Process.Start(startInfo);
			} catch (Exception ex) {
				ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
			}
		}

		/// <summary>
		/// Not modal: saving the proxy settings restarts the application, which closes every window,
		/// and Mono disables the main window's controls while a modal dialog is open, so closing would
		/// be refused as if a service request were running.
		/// </summary>
		private void ButtonProxy_Click(object sender, EventArgs e) {
			new ProxySetting(this.ClientConfig).Show(this.ParentForm);
		}

		#region Component Designer generated code

		private TextBox AddTextBox(string name, string label, int row, bool password = false) {
			TextBox textBox = new TextBox { Name = name, Dock = DockStyle.Fill, UseSystemPasswordChar = password };
			// The label goes in column 0 and the editor in column 1 of the same row.
			this.tableLayoutPanelSettings.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
			this.tableLayoutPanelSettings.Controls.Add(textBox, 1, row);
			return textBox;
		}

		private CheckBox AddCheckBox(string name, string label, int row, int column) {
			CheckBox checkBox = new CheckBox { Name = name, Text = label, AutoSize = true };
			this.tableLayoutPanelSettings.Controls.Add(checkBox, column, row);
			return checkBox;
		}

		private Button AddButton(string name, string text, EventHandler click) {
			Button button = new Button { Name = name, Text = text, Size = new Size(110, 25), UseVisualStyleBackColor = true };
			button.Click += click;
			this.flowLayoutPanelButtons.Controls.Add(button);
			return button;
		}

		private void InitializeComponent() {
			Color background = Color.FromArgb(219, 229, 244);
			this.tableLayoutPanelConfig = new TableLayoutPanel { Dock = DockStyle.Fill, BackColor = background, ColumnCount = 2, RowCount = 3, Name = "tableLayoutPanelConfig" };
			this.tableLayoutPanelSettings = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 17, AutoScroll = true, Name = "tableLayoutPanelSettings" };
			this.tableLayoutPanelButtons = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1, Name = "tableLayoutPanelButtons" };
			this.flowLayoutPanelButtons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft, Name = "flowLayoutPanelButtons" };
			this.pictureBoxLogo = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.CenterImage, Name = "pictureBoxLogo" };
			this.pictureBoxTordelorLogo = new PictureBox { Dock = DockStyle.Fill, MaximumSize = new Size(100, 32), SizeMode = PictureBoxSizeMode.Zoom, Name = "pictureBoxTordelorLogo" };
			this.labelSpacer = new Label { Dock = DockStyle.Fill, BackColor = Color.LightSteelBlue, Name = "labelSpacer" };
			this.tableLayoutPanelConfig.SuspendLayout();
			this.tableLayoutPanelSettings.SuspendLayout();
			this.SuspendLayout();

			this.tableLayoutPanelSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 190F));
			this.tableLayoutPanelSettings.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.textBoxEinsender = this.AddTextBox("textBoxEinsender", "Einsender", 0);
			this.textBoxPasswort = this.AddTextBox("textBoxPasswort", "Passwort", 1, true);
			this.textBoxIpLabor = this.AddTextBox("textBoxIpLabor", "Server", 2);
			this.textBoxSavePfad = this.AddTextBox("textBoxSavePfad", "Eingangspfad", 3);
			this.textBoxArchivPfad = this.AddTextBox("textBoxArchivPfad", "Archivpfad", 4);
			this.textBoxArchivDauer = this.AddTextBox("textBoxArchivDauer", "Archivdauer (Tage)", 5);
			this.textBoxLogPfad = this.AddTextBox("textBoxLogPfad", "Log-Pfad", 6);
			this.textBoxLabLogo = this.AddTextBox("textBoxLabLogo", "Labor-Logo", 7);
			this.textBoxRenameLDT2Name = this.AddTextBox("textBoxRenameLDT2Name", "LDT2-Dateiname", 8);
			this.textBoxRemoteMaintenance = this.AddTextBox("textBoxRemoteMaintenance", "Fernwartung", 9);
			this.textBoxBitRateRsa = this.AddTextBox("textBoxBitRateRsa", "Bitrate RSA", 10);
			this.textBoxBitRateAes = this.AddTextBox("textBoxBitRateAes", "Bitrate AES", 11);
			this.textBoxBitRateSha = this.AddTextBox("textBoxBitRateSha", "Bitrate SHA", 12);
			this.comboBoxLogLevel = new ComboBox { Name = "comboBoxLogLevel", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
			foreach (FieldInfo level in this.logLevels)
				this.comboBoxLogLevel.Items.Add(level.GetValue(null));
			this.tableLayoutPanelSettings.Controls.Add(new Label { Text = "Log-Level", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 13);
			this.tableLayoutPanelSettings.Controls.Add(this.comboBoxLogLevel, 1, 13);
			this.checkBoxFileDelete = this.AddCheckBox("checkBoxFileDelete", "Vor Abruf löschen", 14, 0);
			this.checkBoxArchivTimestamp = this.AddCheckBox("checkBoxArchivTimestamp", "Zeitstempel im Archiv", 14, 1);
			this.checkBoxAutoUpdate = this.AddCheckBox("checkBoxAutoUpdate", "Automatisches Update", 15, 0);
			this.checkBoxProxy = this.AddCheckBox("checkBoxProxy", "Proxy", 15, 1);
			this.checkBoxTagesabruf = this.AddCheckBox("checkBoxTagesabruf", "Tagesabruf", 16, 0);

			this.buttonSave = this.AddButton("buttonSave", "&Speichern", this.ButtonSave_Click);
			this.buttonUpdate = this.AddButton("buttonUpdate", "&Update", this.StartUpdate);
			this.buttonLaborInfo = this.AddButton("buttonLaborInfo", "&Laborinfo", this.ButtonLaborInfo_Click);
			this.buttonSendLogs = this.AddButton("buttonSendLogs", "&Logs senden", this.ButtonSendLogs_Click);
			this.buttonRemoteMaintenance = this.AddButton("buttonRemoteMaintenance", "&Fernwartung", this.ButtonRemoteMaintenance_Click);
			this.buttonProxy = this.AddButton("buttonProxy", "&Proxy", this.ButtonProxy_Click);

			this.tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F));
			this.tableLayoutPanelButtons.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanelButtons.Controls.Add(this.pictureBoxTordelorLogo, 0, 0);
			this.tableLayoutPanelButtons.Controls.Add(this.flowLayoutPanelButtons, 1, 0);

			this.tableLayoutPanelConfig.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanelConfig.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 200F));
			this.tableLayoutPanelConfig.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanelConfig.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
			this.tableLayoutPanelConfig.RowStyles.Add(new RowStyle(SizeType.AutoSize));
			this.tableLayoutPanelConfig.Controls.Add(this.tableLayoutPanelSettings, 0, 0);
			this.tableLayoutPanelConfig.Controls.Add(this.pictureBoxLogo, 1, 0);
			this.tableLayoutPanelConfig.Controls.Add(this.labelSpacer, 0, 1);
			this.tableLayoutPanelConfig.Controls.Add(this.tableLayoutPanelButtons, 0, 2);
			this.tableLayoutPanelConfig.SetColumnSpan(this.labelSpacer, 2);
			this.tableLayoutPanelConfig.SetColumnSpan(this.tableLayoutPanelButtons, 2);

			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this.tableLayoutPanelConfig);
			this.Name = "TabPageConfig";
			this.Size = new Size(768, 555);
			this.tableLayoutPanelSettings.ResumeLayout(false);
			this.tableLayoutPanelSettings.PerformLayout();
			this.tableLayoutPanelConfig.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
