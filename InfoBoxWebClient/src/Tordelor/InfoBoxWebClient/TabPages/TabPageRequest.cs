/*
 * A WinForms user control that runs a file retrieval through ConvertFunction.GetAllFiles and shows
 * its progress in a bar. While a request runs, its buttons and a host two levels up are disabled.
 * The config and the convert function are created lazily on first access. Assigning a new config
 * re-applies the day-request button state through ReInit. On Load, the control shows lab info RTF
 * from the config and, if present, a logo file beside the assembly. The two request handlers
 * follow the same sequence and differ only in the flag passed to GetAllFiles: false for the normal
 * request, true for the day request.
 */
namespace Tordelor.InfoBoxWebClient.TabPages {
	using Tordelor.InfoBoxWebClient.Helpers.Tools;
	using System.Reflection;
	using System.Windows.Forms;
	using Tordelor.InfoBoxWebClient.Tools;
	using System.Drawing;
	using System.ComponentModel;
	using Tordelor.InfoBoxWebClient.Helpers.Properties;
	using System;

	public class TabPageRequest : UserControl {
		/// <summary>
		/// Backing field for ClientConfig; stays null until ClientConfig is first read or assigned.
		/// </summary>
		private InfoBoxWebClientConfig infoBoxWebClientConfig;
		private InfoBoxWebClientConvertFunction infoBoxWebClientConvertFunction;
		private IContainer components;
		private TableLayoutPanel tableLayoutPanelRequest;
		private RichTextBox richTextBoxLabData;
		private RichTextBox richTextBoxMessages;
		private ProgressBar progressBarRequest;
		private PictureBox pictureBoxLogo;
		private Button buttonClose;
		private Button buttonDayRequest;
		private Button buttonRequest;
		private TableLayoutPanel tableLayoutPanelButtons;
		private FlowLayoutPanel flowLayoutPanelButtons;
		private PictureBox pictureBoxTordelorLogo;
		private Label labelSpacer;

		public TabPageRequest() {
			this.Font = ClientToolbox.DefaultFontSansSerif;
			this.InitializeComponent();
			this.richTextBoxMessages.Font = ClientToolbox.DefaultFontMonospace;
			this.pictureBoxLogo.Image = Resources.earth_lock;
			this.pictureBoxTordelorLogo.Image = Resources.imgLogoGaldera;
			// Reading ClientConfig here creates a default config if none exists yet; ReInit
			// repeats these two lines whenever a new config is assigned.
			this.buttonDayRequest.Visible = this.ClientConfig.ParamTagesabruf;
			this.buttonDayRequest.Enabled = this.ClientConfig.ParamTagesabruf;
		}

		/// <summary>
		/// The getter creates a default config on first read; the setter calls ReInit so the
		/// day-request button follows the new config's flag.
		/// </summary>
		internal InfoBoxWebClientConfig ClientConfig {
			get {
				if (this.infoBoxWebClientConfig == null)
					this.infoBoxWebClientConfig = new InfoBoxWebClientConfig();

				return this.infoBoxWebClientConfig;
			}
			set {
				this.infoBoxWebClientConfig = value;
				this.ReInit();
			}
		}

		/// <summary>
		/// Created lazily like ClientConfig, but assigning it triggers no re-initialisation.
		/// </summary>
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

		/// <summary>
		/// Requires the control to sit at least two parents deep; it toggles that whole ancestor
		/// along with the two buttons.
		/// </summary>
		private void EnableControls(bool enable) {
			this.buttonClose.Enabled = enable;
			this.buttonRequest.Enabled = enable;
			this.Parent.Parent.Enabled = enable;
		}

		private void ReInit() {

			this.buttonDayRequest.Visible = this.ClientConfig.ParamTagesabruf;
			this.buttonDayRequest.Enabled = this.ClientConfig.ParamTagesabruf;
		}

		/// <summary>
		/// Lets outside code run the normal request, with GetAllFiles called with false, exactly as
		/// a click on the request button would.
		/// </summary>
		public void StartFileQuery(object sender, EventArgs e) {
			this.ButtonRequest_Click(sender, e);
		}

		private void TabPageRequest_Load(object sender, EventArgs e) {
			try {
				this.richTextBoxLabData.Rtf = this.ClientConfig.ParamLaborInfoKundenRTF;

				var assemblyInfo = new AssemblyInfo();

				// The field is already set at this point because reading ClientConfig two lines up
				// created it if needed. If the joined path has no file, the image set in the
				// constructor stays.
				var logoFileName = assemblyInfo.Directory + System.IO.Path.DirectorySeparatorChar + infoBoxWebClientConfig.ParamLabLogo;

				if (System.IO.File.Exists(logoFileName))
					this.pictureBoxLogo.Image = Image.FromFile(logoFileName);
			} catch (Exception ex) {
				// A bad RTF or unreadable image is only reported, and the control still loads.
				ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
			}
		}

		private void ButtonRequest_Click(object sender, EventArgs e) {
			try {
				this.EnableControls(false);
				// Resets the bar and steps it once before GetAllFiles runs, and the bar itself is
				// passed into that call.
				this.progressBarRequest.Value = 0;
				this.progressBarRequest.PerformStep();
				this.ConvertFunction.GetAllFiles(this.progressBarRequest, false);
				//Progressbar auf 100% laufen lassen.
				this.progressBarRequest.PerformStep();
				// After the run, the bar is left empty and continuous with Maximum 100. DoEvents
				// processes pending window messages before the controls are re-enabled.
				this.progressBarRequest.Maximum = 100;
				this.progressBarRequest.Value = 0;
				this.progressBarRequest.Style = ProgressBarStyle.Continuous;
				Application.DoEvents();
				this.EnableControls(true);
			} catch (Exception ex) {
				// Re-enabling here as well keeps a failed request from leaving the window locked.
				this.EnableControls(true);
				ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
			}
		}

		private void ButtonClose_Click(object sender, EventArgs eventArgs) {
			this.ParentForm.Close();
		}

		/// <summary>
		/// Same sequence as ButtonRequest_Click, except that true is passed to GetAllFiles.
		/// </summary>
		private void ButtonRequestDay_Click(object sender, EventArgs e) {
			try {
				this.EnableControls(false);
				this.progressBarRequest.Value = 0;
				this.progressBarRequest.PerformStep();
				this.ConvertFunction.GetAllFiles(this.progressBarRequest, true);
				//Progressbar auf 100% laufen lassen.
				this.progressBarRequest.PerformStep();
				this.progressBarRequest.Maximum = 100;
				this.progressBarRequest.Value = 0;
				this.progressBarRequest.Style = ProgressBarStyle.Continuous;
				Application.DoEvents();
				this.EnableControls(true);
			} catch (Exception ex) {
				this.EnableControls(true);
				ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
			}
		}

		#region Component Designer generated code!!! DO NOT CHANGE!!!

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing"></param>
		protected override void Dispose(bool disposing) {
			// Releases both helpers, whether they were created lazily or assigned, together with
			// the designer components.
			if (disposing) {
				components?.Dispose();
				this.infoBoxWebClientConfig.Dispose();
				this.infoBoxWebClientConvertFunction.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.tableLayoutPanelRequest = new System.Windows.Forms.TableLayoutPanel();
			this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
			this.richTextBoxLabData = new System.Windows.Forms.RichTextBox();
			this.progressBarRequest = new System.Windows.Forms.ProgressBar();
			this.richTextBoxMessages = new System.Windows.Forms.RichTextBox();
			this.tableLayoutPanelButtons = new System.Windows.Forms.TableLayoutPanel();
			this.pictureBoxTordelorLogo = new System.Windows.Forms.PictureBox();
			this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
			this.buttonClose = new System.Windows.Forms.Button();
			this.buttonDayRequest = new System.Windows.Forms.Button();
			this.buttonRequest = new System.Windows.Forms.Button();
			this.labelSpacer = new System.Windows.Forms.Label();
			this.tableLayoutPanelRequest.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
			this.tableLayoutPanelButtons.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxTordelorLogo)).BeginInit();
			this.flowLayoutPanelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanelRequest
			// 
			this.tableLayoutPanelRequest.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(229)))), ((int)(((byte)(244)))));
			this.tableLayoutPanelRequest.ColumnCount = 2;
			this.tableLayoutPanelRequest.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelRequest.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 300F));
			this.tableLayoutPanelRequest.Controls.Add(this.pictureBoxLogo, 1, 2);
			this.tableLayoutPanelRequest.Controls.Add(this.richTextBoxLabData, 0, 2);
			this.tableLayoutPanelRequest.Controls.Add(this.progressBarRequest, 0, 1);
			this.tableLayoutPanelRequest.Controls.Add(this.richTextBoxMessages, 0, 0);
			this.tableLayoutPanelRequest.Controls.Add(this.tableLayoutPanelButtons, 0, 4);
			this.tableLayoutPanelRequest.Controls.Add(this.labelSpacer, 0, 3);
			this.tableLayoutPanelRequest.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelRequest.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanelRequest.Name = "tableLayoutPanelRequest";
			this.tableLayoutPanelRequest.RowCount = 5;
			this.tableLayoutPanelRequest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanelRequest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 19F));
			this.tableLayoutPanelRequest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 180F));
			this.tableLayoutPanelRequest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
			this.tableLayoutPanelRequest.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 44F));
			this.tableLayoutPanelRequest.Size = new System.Drawing.Size(768, 555);
			this.tableLayoutPanelRequest.TabIndex = 0;
			// 
			// pictureBoxLogo
			// 
			this.pictureBoxLogo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxLogo.Location = new System.Drawing.Point(471, 333);
			this.pictureBoxLogo.Name = "pictureBoxLogo";
			this.pictureBoxLogo.Size = new System.Drawing.Size(294, 174);
			this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pictureBoxLogo.TabIndex = 4;
			this.pictureBoxLogo.TabStop = false;
			// 
			// richTextBoxLabData
			// 
			this.richTextBoxLabData.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(229)))), ((int)(((byte)(244)))));
			this.richTextBoxLabData.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.richTextBoxLabData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBoxLabData.Location = new System.Drawing.Point(3, 333);
			this.richTextBoxLabData.Name = "richTextBoxLabData";
			this.richTextBoxLabData.ReadOnly = true;
			this.richTextBoxLabData.Size = new System.Drawing.Size(462, 174);
			this.richTextBoxLabData.TabIndex = 0;
			this.richTextBoxLabData.Text = "Adresse und Name des Labors";
			this.richTextBoxLabData.WordWrap = false;
			// 
			// progressBarRequest
			// 
			this.tableLayoutPanelRequest.SetColumnSpan(this.progressBarRequest, 2);
			this.progressBarRequest.Dock = System.Windows.Forms.DockStyle.Fill;
			this.progressBarRequest.Location = new System.Drawing.Point(3, 314);
			this.progressBarRequest.Name = "progressBarRequest";
			this.progressBarRequest.Size = new System.Drawing.Size(762, 13);
			this.progressBarRequest.TabIndex = 2;
			// 
			// richTextBoxMessages
			// 
			this.richTextBoxMessages.BackColor = System.Drawing.Color.White;
			this.richTextBoxMessages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tableLayoutPanelRequest.SetColumnSpan(this.richTextBoxMessages, 2);
			this.richTextBoxMessages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.richTextBoxMessages.Font = new System.Drawing.Font("Courier New", 8.25F);
			this.richTextBoxMessages.Location = new System.Drawing.Point(3, 3);
			this.richTextBoxMessages.Name = "richTextBoxMessages";
			this.richTextBoxMessages.ReadOnly = true;
			this.richTextBoxMessages.Size = new System.Drawing.Size(762, 305);
			this.richTextBoxMessages.TabIndex = 1;
			this.richTextBoxMessages.Text = "";
			this.richTextBoxMessages.WordWrap = false;
			// 
			// tableLayoutPanelButtons
			// 
			this.tableLayoutPanelButtons.ColumnCount = 2;
			this.tableLayoutPanelRequest.SetColumnSpan(this.tableLayoutPanelButtons, 2);
			this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanelButtons.Controls.Add(this.pictureBoxTordelorLogo, 0, 0);
			this.tableLayoutPanelButtons.Controls.Add(this.flowLayoutPanelButtons, 1, 0);
			this.tableLayoutPanelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanelButtons.Location = new System.Drawing.Point(3, 514);
			this.tableLayoutPanelButtons.Name = "tableLayoutPanelButtons";
			this.tableLayoutPanelButtons.RowCount = 1;
			this.tableLayoutPanelButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 38F));
			this.tableLayoutPanelButtons.Size = new System.Drawing.Size(762, 38);
			this.tableLayoutPanelButtons.TabIndex = 5;
			// 
			// pictureBoxTordelorLogo
			// 
			this.pictureBoxTordelorLogo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pictureBoxTordelorLogo.Location = new System.Drawing.Point(3, 3);
			this.pictureBoxTordelorLogo.MaximumSize = new System.Drawing.Size(100, 32);
			this.pictureBoxTordelorLogo.Name = "pictureBoxTordelorLogo";
			this.pictureBoxTordelorLogo.Size = new System.Drawing.Size(100, 32);
			this.pictureBoxTordelorLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBoxTordelorLogo.TabIndex = 5;
			this.pictureBoxTordelorLogo.TabStop = false;
			// 
			// flowLayoutPanelButtons
			// 
			this.flowLayoutPanelButtons.Controls.Add(this.buttonClose);
			this.flowLayoutPanelButtons.Controls.Add(this.buttonDayRequest);
			this.flowLayoutPanelButtons.Controls.Add(this.buttonRequest);
			this.flowLayoutPanelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanelButtons.Location = new System.Drawing.Point(384, 3);
			this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
			this.flowLayoutPanelButtons.Size = new System.Drawing.Size(375, 32);
			this.flowLayoutPanelButtons.TabIndex = 5;
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonClose.Location = new System.Drawing.Point(273, 3);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(99, 25);
			this.buttonClose.TabIndex = 2;
			this.buttonClose.Text = "S&chließen";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new System.EventHandler(this.ButtonClose_Click);
			// 
			// buttonDayRequest
			// 
			this.buttonDayRequest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonDayRequest.Location = new System.Drawing.Point(168, 3);
			this.buttonDayRequest.Name = "buttonDayRequest";
			this.buttonDayRequest.Size = new System.Drawing.Size(99, 25);
			this.buttonDayRequest.TabIndex = 1;
			this.buttonDayRequest.Text = "&Tagesabruf";
			this.buttonDayRequest.UseVisualStyleBackColor = true;
			this.buttonDayRequest.Click += new System.EventHandler(this.ButtonRequestDay_Click);
			// 
			// buttonRequest
			// 
			this.buttonRequest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonRequest.Location = new System.Drawing.Point(63, 3);
			this.buttonRequest.Name = "buttonRequest";
			this.buttonRequest.Size = new System.Drawing.Size(99, 25);
			this.buttonRequest.TabIndex = 0;
			this.buttonRequest.Text = "&Abruf";
			this.buttonRequest.UseVisualStyleBackColor = true;
			this.buttonRequest.Click += new System.EventHandler(this.ButtonRequest_Click);
			// 
			// labelSpacer
			// 
			this.labelSpacer.AutoSize = true;
			this.labelSpacer.BackColor = System.Drawing.Color.LightSteelBlue;
			this.tableLayoutPanelRequest.SetColumnSpan(this.labelSpacer, 2);
			this.labelSpacer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.labelSpacer.Location = new System.Drawing.Point(3, 510);
			this.labelSpacer.Name = "labelSpacer";
			this.labelSpacer.Size = new System.Drawing.Size(762, 1);
			this.labelSpacer.TabIndex = 6;
			// 
			// TabPageRequest
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.tableLayoutPanelRequest);
			this.Name = "TabPageRequest";
			this.Size = new System.Drawing.Size(768, 555);
			this.Load += new System.EventHandler(this.TabPageRequest_Load);
			this.tableLayoutPanelRequest.ResumeLayout(false);
			this.tableLayoutPanelRequest.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
			this.tableLayoutPanelButtons.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxTordelorLogo)).EndInit();
			this.flowLayoutPanelButtons.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
