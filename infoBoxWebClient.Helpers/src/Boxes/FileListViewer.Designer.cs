namespace Tordelor.InfoBoxWebClient.Helpers.Boxes
{
    partial class FileListViewer
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.textBoxSearch = new System.Windows.Forms.TextBox();
            this.flowLayoutPanelSearch = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.buttonSearchPrev = new System.Windows.Forms.Button();
            this.buttonSearchNext = new System.Windows.Forms.Button();
            this.showPdf = new System.Windows.Forms.Button();
            this.pictureBoxPdf = new System.Windows.Forms.PictureBox();
            this.labelFileListInfo = new System.Windows.Forms.Label();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.listBoxFiles = new System.Windows.Forms.CheckedListBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.richTextBoxContent = new System.Windows.Forms.RichTextBox();
            this.richTextBoxInfo = new System.Windows.Forms.RichTextBox();
            this.labelSearch = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel.SuspendLayout();
            this.flowLayoutPanelSearch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPdf)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 75F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel.Controls.Add(this.textBoxSearch, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.flowLayoutPanelSearch, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.labelFileListInfo, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.splitContainer, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.labelSearch, 0, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 3;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 36F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(1254, 682);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // textBoxSearch
            // 
            this.textBoxSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxSearch.Location = new System.Drawing.Point(78, 33);
            this.textBoxSearch.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this.textBoxSearch.Name = "textBoxSearch";
            this.textBoxSearch.Size = new System.Drawing.Size(583, 20);
            this.textBoxSearch.TabIndex = 2;
            this.textBoxSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxSearch_KeyDown);
            // 
            // flowLayoutPanelSearch
            // 
            this.flowLayoutPanelSearch.Controls.Add(this.buttonSearch);
            this.flowLayoutPanelSearch.Controls.Add(this.buttonSearchPrev);
            this.flowLayoutPanelSearch.Controls.Add(this.buttonSearchNext);
            this.flowLayoutPanelSearch.Controls.Add(this.showPdf);
            this.flowLayoutPanelSearch.Controls.Add(this.pictureBoxPdf);
            this.flowLayoutPanelSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelSearch.Location = new System.Drawing.Point(667, 28);
            this.flowLayoutPanelSearch.Name = "flowLayoutPanelSearch";
            this.flowLayoutPanelSearch.Size = new System.Drawing.Size(584, 30);
            this.flowLayoutPanelSearch.TabIndex = 4;
            // 
            // buttonSearch
            // 
            this.buttonSearch.Location = new System.Drawing.Point(3, 3);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(25, 24);
            this.buttonSearch.TabIndex = 0;
            this.toolTip.SetToolTip(this.buttonSearch, "Suche starten");
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.ButtonSearch_Click);
            // 
            // buttonSearchPrev
            // 
            this.buttonSearchPrev.Location = new System.Drawing.Point(34, 3);
            this.buttonSearchPrev.Name = "buttonSearchPrev";
            this.buttonSearchPrev.Size = new System.Drawing.Size(25, 25);
            this.buttonSearchPrev.TabIndex = 1;
            this.toolTip.SetToolTip(this.buttonSearchPrev, "vorheriger Treffer");
            this.buttonSearchPrev.UseVisualStyleBackColor = true;
            this.buttonSearchPrev.Click += new System.EventHandler(this.ButtonSearchPrev_Click);
            // 
            // buttonSearchNext
            // 
            this.buttonSearchNext.Location = new System.Drawing.Point(65, 3);
            this.buttonSearchNext.Name = "buttonSearchNext";
            this.buttonSearchNext.Size = new System.Drawing.Size(25, 25);
            this.buttonSearchNext.TabIndex = 2;
            this.toolTip.SetToolTip(this.buttonSearchNext, "nächster Treffer");
            this.buttonSearchNext.UseVisualStyleBackColor = true;
            this.buttonSearchNext.Click += new System.EventHandler(this.ButtonSearchNext_Click);
            // 
            // showPdf
            // 
            this.showPdf.Location = new System.Drawing.Point(96, 3);
            this.showPdf.Name = "showPdf";
            this.showPdf.Size = new System.Drawing.Size(36, 25);
            this.showPdf.TabIndex = 3;
            this.showPdf.Text = "PDF";
            this.toolTip.SetToolTip(this.showPdf, "PDF anzeigen");
            this.showPdf.UseVisualStyleBackColor = true;
            this.showPdf.Click += new System.EventHandler(this.ShowPdf_Click);
            // 
            // pictureBoxPdf
            // 
            this.pictureBoxPdf.Image = global::Tordelor.InfoBoxWebClient.Helpers.Properties.Resources.pdf;
            this.pictureBoxPdf.InitialImage = global::Tordelor.InfoBoxWebClient.Helpers.Properties.Resources.pdf;
            this.pictureBoxPdf.Location = new System.Drawing.Point(138, 3);
            this.pictureBoxPdf.Name = "pictureBoxPdf";
            this.pictureBoxPdf.Size = new System.Drawing.Size(34, 27);
            this.pictureBoxPdf.TabIndex = 4;
            this.pictureBoxPdf.TabStop = false;
            this.pictureBoxPdf.Visible = false;
            // 
            // labelFileListInfo
            // 
            this.labelFileListInfo.AutoSize = true;
            this.tableLayoutPanel.SetColumnSpan(this.labelFileListInfo, 3);
            this.labelFileListInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelFileListInfo.Location = new System.Drawing.Point(3, 0);
            this.labelFileListInfo.Name = "labelFileListInfo";
            this.labelFileListInfo.Size = new System.Drawing.Size(1248, 25);
            this.labelFileListInfo.TabIndex = 0;
            this.labelFileListInfo.Text = "Listeninfo: N/A";
            this.labelFileListInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // splitContainer
            // 
            this.tableLayoutPanel.SetColumnSpan(this.splitContainer, 3);
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(3, 64);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.listBoxFiles);
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.panel1);
            this.splitContainer.Size = new System.Drawing.Size(1248, 615);
            this.splitContainer.SplitterDistance = 436;
            this.splitContainer.TabIndex = 6;
            // 
            // listBoxFiles
            // 
            this.listBoxFiles.CheckOnClick = true;
            this.listBoxFiles.DisplayMember = "Name";
            this.listBoxFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxFiles.HorizontalScrollbar = true;
            this.listBoxFiles.Location = new System.Drawing.Point(0, 0);
            this.listBoxFiles.Name = "listBoxFiles";
            this.listBoxFiles.ScrollAlwaysVisible = true;
            this.listBoxFiles.Size = new System.Drawing.Size(436, 615);
            this.listBoxFiles.Sorted = true;
            this.listBoxFiles.TabIndex = 0;
            this.listBoxFiles.UseCompatibleTextRendering = true;
            this.listBoxFiles.ValueMember = "FullName";
            this.listBoxFiles.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.ListBoxFiles_ItemCheck);
            this.listBoxFiles.SelectedIndexChanged += new System.EventHandler(this.ListBoxFiles_SelectedIndexChanged);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.richTextBoxContent);
            this.panel1.Controls.Add(this.richTextBoxInfo);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.panel1.Size = new System.Drawing.Size(808, 615);
            this.panel1.TabIndex = 6;
            // 
            // richTextBoxContent
            // 
            this.richTextBoxContent.BackColor = System.Drawing.Color.White;
            this.richTextBoxContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBoxContent.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxContent.Location = new System.Drawing.Point(0, 69);
            this.richTextBoxContent.Name = "richTextBoxContent";
            this.richTextBoxContent.ReadOnly = true;
            this.richTextBoxContent.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.ForcedBoth;
            this.richTextBoxContent.Size = new System.Drawing.Size(808, 538);
            this.richTextBoxContent.TabIndex = 1;
            this.richTextBoxContent.Text = "";
            this.richTextBoxContent.WordWrap = false;
            // 
            // richTextBoxInfo
            // 
            this.richTextBoxInfo.BackColor = System.Drawing.Color.White;
            this.richTextBoxInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.richTextBoxInfo.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.richTextBoxInfo.Location = new System.Drawing.Point(0, 0);
            this.richTextBoxInfo.Name = "richTextBoxInfo";
            this.richTextBoxInfo.ReadOnly = true;
            this.richTextBoxInfo.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            this.richTextBoxInfo.Size = new System.Drawing.Size(808, 69);
            this.richTextBoxInfo.TabIndex = 0;
            this.richTextBoxInfo.Text = "";
            this.richTextBoxInfo.WordWrap = false;
            // 
            // labelSearch
            // 
            this.labelSearch.AutoSize = true;
            this.labelSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSearch.Location = new System.Drawing.Point(3, 25);
            this.labelSearch.Name = "labelSearch";
            this.labelSearch.Size = new System.Drawing.Size(69, 36);
            this.labelSearch.TabIndex = 1;
            this.labelSearch.Text = "Suchen";
            this.labelSearch.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FileListViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "FileListViewer";
            this.Size = new System.Drawing.Size(1254, 682);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.flowLayoutPanelSearch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxPdf)).EndInit();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.TextBox textBoxSearch;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanelSearch;
        private System.Windows.Forms.Button buttonSearch;
        private System.Windows.Forms.Button buttonSearchPrev;
        private System.Windows.Forms.Button buttonSearchNext;
        private System.Windows.Forms.Label labelFileListInfo;
        private System.Windows.Forms.SplitContainer splitContainer;
        private System.Windows.Forms.CheckedListBox listBoxFiles;
        private System.Windows.Forms.RichTextBox richTextBoxContent;
        private System.Windows.Forms.Label labelSearch;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.RichTextBox richTextBoxInfo;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Button showPdf;
        private System.Windows.Forms.PictureBox pictureBoxPdf;
    }
}
