/*
 * Shows a form that lists the files of a license directory and displays the one selected. The
 * constructor fixes the directory, either as given or as a "licenses" folder derived from the
 * entry assembly. The Load handler then fills the list with that directory's top-level files and
 * selects the first, which fires the selection handler. That handler shows RTF files as formatted
 * text, opens PDF files through the shell, and shows anything else as plain text. Exceptions in
 * these steps are passed to ExceptionHandler instead of propagating.
 */
using Tordelor.InfoBoxWebClient.Helpers.Properties;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Tordelor.InfoBoxWebClient.Helpers.Boxes
{
    /// <summary>
    /// Dieses Formular ist der "Lizenz-Viewer".
    /// </summary>
    public class LicenseViewerBox : Form
    {
        #region Components

        private System.ComponentModel.IContainer components;
        private RichTextBox richTextBoxLicenseContent;
        private TableLayoutPanel tableLayoutPanelShippingTypes;
        private ListBox listBoxLicenses;
        private FlowLayoutPanel flowLayoutPanelButtons;
        private Button buttonClose;
        private SplitContainer splitContainer;

        #endregion

        #region Variables

        /// <summary>
        /// Stays empty until the constructor sets it; only the Load handler reads it.
        /// </summary>
        private string licensePath = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Erstellt eine neue Instanz von <see cref="LicenseViewerBox"/>.
        /// </summary>
        /// <remarks>Dieser Konstruktor verwendet Lizenzen im Verzeichnis "licenses" im aktuellen Verzeichnis der Anwendung.</remarks>
        public LicenseViewerBox()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// Erstellt eine neue Instanz von <see cref="LicenseViewerBox"/>.
        /// </summary>
        /// <param name="licensePath">Definiert das Verzeichnis, in welchem sich die Lizenzen befinden.</param>
        public LicenseViewerBox(string licensePath)
        {
            try
            {
                // Set before InitializeComponent so the child controls created there inherit this
                // font.
                Font = ClientToolbox.DefaultFontSansSerif;
                InitializeComponent();
                // Must follow InitializeComponent, because the designer code gives the text box
                // its own font, which would otherwise replace this one.
                richTextBoxLicenseContent.Font = ClientToolbox.DefaultFontMonospace;

                Icon = Resources.infoBox;

                // A null path and an empty path both fall back to the default folder.
                if (string.IsNullOrEmpty(licensePath))
                {
                    // The default is a "licenses" subfolder of the directory that AssemblyInfo
                    // reports for the entry assembly.
                    this.licensePath = Path.Combine(new AssemblyInfo(Assembly.GetEntryAssembly()).Directory, "licenses");
                }
                else
                {
                    this.licensePath = licensePath;
                }
            }
            catch (Exception logEx)
            {
                // A failure is logged and the form is still created, possibly with licensePath
                // left empty.
                ExceptionHandler.HandleException(logEx, MethodBase.GetCurrentMethod());
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Wird beim Laden des Formulars aufgerufen.
        /// </summary>
        /// <param name="sender">Der Auslöser des Ereignisses.</param>
        /// <param name="e">Die Argumente des Ereignisses.</param>
        private void LicenseViewerBox_Load(object sender, EventArgs e)
        {
            try
            {
                if (ClientToolbox.CheckPathExist(licensePath))
                {
                    // Adds FileInfo objects, shown by their Name through DisplayMember; subfolders
                    // and their contents are not listed.
                    listBoxLicenses.Items.AddRange(new DirectoryInfo(licensePath).GetFiles("*", SearchOption.TopDirectoryOnly));
                    if (listBoxLicenses.Items.Count > 0)
                    {
                        // Setting the index raises SelectedIndexChanged, so the first file shows
                        // at once; an empty directory leaves the viewer blank.
                        listBoxLicenses.SelectedIndex = 0;
                    }
                }
                else
                {
                    // Only reports the problem; the form stays open with an empty list.
                    TordelorMessageBox.ShowError("Das Lizenz-Verzeichnis existiert nicht!");
                }
            }
            catch (Exception logEx)
            {
                ExceptionHandler.HandleException(logEx, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Wird beim Ändern einer Auswahl in <see cref="listBoxLicenses"/> aufgerufen.
        /// </summary>
        /// <param name="sender">Der Auslöser des Ereignisses.</param>
        /// <param name="e">Die Argumente des Ereignisses.</param>
        private void ListBoxLicenses_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                FileInfo file = (FileInfo)listBoxLicenses.SelectedItem;

                // The file may have vanished since it was listed; the text box then keeps its
                // previous content.
                if (file.Exists)
                {
                    // The extension is lowercased first, so ".RTF" and ".rtf" are treated alike.
                    if (file.Extension.ToLower() == ".rtf")
                    {
                        richTextBoxLicenseContent.Rtf = File.ReadAllText(file.FullName);
                    }
                    else if (file.Extension.ToLower() == ".pdf")
                    {
                        // The PDF opens in the program associated with it by the system, while the
                        // text box keeps showing the previous file.
                        Process.Start(file.FullName);
                    }
                    else
                    {
                        // Any other extension, including none, is shown as plain text.
                        richTextBoxLicenseContent.Text = File.ReadAllText(file.FullName);
                    }
                }
            }
            catch (Exception logEx)
            {
                ExceptionHandler.HandleException(logEx, MethodBase.GetCurrentMethod());
            }
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            // buttonClose is also the form's CancelButton, so pressing Escape ends here too.
            Dispose();
        }

        #endregion

        #region Methoden

        /// <summary>
        /// Bereinigt alle von dieser Instanz verwendenden Ressourcen auf.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> um verwaltete und nicht verwaltete Ressourcen zu löschen, 
        /// <see langword="false"/> um nur nicht verwaltete Ressourcen freizugeben.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung. 
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.richTextBoxLicenseContent = new System.Windows.Forms.RichTextBox();
            this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.tableLayoutPanelShippingTypes = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.listBoxLicenses = new System.Windows.Forms.ListBox();

            this.flowLayoutPanelButtons.SuspendLayout();
            this.tableLayoutPanelShippingTypes.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // richTextBoxLicenseContent
            // 
            this.richTextBoxLicenseContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxLicenseContent.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxLicenseContent.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxLicenseContent.Name = "richTextBoxLicenseContent";
            this.richTextBoxLicenseContent.ReadOnly = true;
            this.richTextBoxLicenseContent.Size = new System.Drawing.Size(712, 601);
            this.richTextBoxLicenseContent.TabIndex = 1;
            this.richTextBoxLicenseContent.Text = "";
            this.richTextBoxLicenseContent.WordWrap = false;
            // 
            // flowLayoutPanelButtons
            // 
            this.tableLayoutPanelShippingTypes.SetColumnSpan(this.flowLayoutPanelButtons, 2);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonClose);
            this.flowLayoutPanelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanelButtons.Location = new System.Drawing.Point(183, 610);
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            this.flowLayoutPanelButtons.Size = new System.Drawing.Size(758, 30);
            this.flowLayoutPanelButtons.TabIndex = 2;
            // 
            // buttonClose
            // 
            this.buttonClose.AutoSize = true;
            this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonClose.Location = new System.Drawing.Point(655, 3);
            this.buttonClose.MinimumSize = new System.Drawing.Size(90, 0);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(100, 25);
            this.buttonClose.TabIndex = 0;
            this.buttonClose.Text = "&Schließen";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // tableLayoutPanelShippingTypes
            // 
            this.tableLayoutPanelShippingTypes.ColumnCount = 3;
            this.tableLayoutPanelShippingTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
            this.tableLayoutPanelShippingTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelShippingTypes.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelShippingTypes.Controls.Add(this.flowLayoutPanelButtons, 1, 1);
            this.tableLayoutPanelShippingTypes.Controls.Add(this.splitContainer, 0, 0);
            this.tableLayoutPanelShippingTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelShippingTypes.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanelShippingTypes.Name = "tableLayoutPanelShippingTypes";
            this.tableLayoutPanelShippingTypes.RowCount = 2;
            this.tableLayoutPanelShippingTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelShippingTypes.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanelShippingTypes.Size = new System.Drawing.Size(944, 643);
            this.tableLayoutPanelShippingTypes.TabIndex = 0;
            // 
            // splitContainer
            // 
            this.tableLayoutPanelShippingTypes.SetColumnSpan(this.splitContainer, 3);
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(3, 3);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.listBoxLicenses);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.richTextBoxLicenseContent);
            this.splitContainer.Size = new System.Drawing.Size(938, 601);
            this.splitContainer.SplitterDistance = 222;
            this.splitContainer.TabIndex = 3;
            // 
            // listBoxLicenses
            // 
            this.listBoxLicenses.DisplayMember = "Name";
            this.listBoxLicenses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxLicenses.FormattingEnabled = true;
            this.listBoxLicenses.Location = new System.Drawing.Point(0, 0);
            this.listBoxLicenses.Name = "listBoxLicenses";
            this.listBoxLicenses.ScrollAlwaysVisible = true;
            this.listBoxLicenses.Size = new System.Drawing.Size(222, 601);
            this.listBoxLicenses.TabIndex = 0;
            this.listBoxLicenses.ValueMember = "FullName";
            this.listBoxLicenses.SelectedIndexChanged += new System.EventHandler(this.ListBoxLicenses_SelectedIndexChanged);
            // 
            // LicenseViewerBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(229)))), ((int)(((byte)(244)))));
            this.CancelButton = this.buttonClose;
            this.ClientSize = new System.Drawing.Size(944, 643);
            this.Controls.Add(this.tableLayoutPanelShippingTypes);
            this.Name = "LicenseViewerBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Lizenz Viewer";
            this.Load += new System.EventHandler(this.LicenseViewerBox_Load);

            this.flowLayoutPanelButtons.ResumeLayout(false);
            this.flowLayoutPanelButtons.PerformLayout();
            this.tableLayoutPanelShippingTypes.ResumeLayout(false);
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
