/*
 * Shows one file's content in a read-only rich text box and offers a case-insensitive search that
 * highlights every hit in yellow. The constructor reads the file with an encoding derived from its
 * name and fills the info label. It loads .rtf files as RTF, opens .pdf files with Process.Start,
 * and shows anything else as plain text. Each search reloads fileContent into the box to clear old
 * highlights, records hit start positions in indices and selects the first one. The prev and next
 * buttons cycle currentIndex through indices using currentSearchString. Pressing Enter in the
 * search box repeats "next" if the text is unchanged and starts a new search otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClient.Helpers.Properties;

namespace Tordelor.InfoBoxWebClient.Helpers.Boxes
{
    public class FileViewerBox : Form
    {
	    /// <summary>
	    /// Holds the file text as read from disk. Each search writes it back into the box, which
	    /// drops earlier highlighting.
	    /// </summary>
	    private string fileContent = string.Empty;
	    private string currentSearchString = string.Empty;
	    /// <summary>
	    /// Start positions of the hits from the last search, in text order. While it is empty, prev
	    /// and next do nothing.
	    /// </summary>
	    private List<int> indices = new List<int>();
	    /// <summary>
	    /// Chooses between Rtf and Text when a search reloads the content, so RTF formatting
	    /// survives.
	    /// </summary>
	    private bool isRtfDoc;
	    private int currentIndex;
	    
	    private IContainer components;
	    private TableLayoutPanel tableLayoutPanel;
	    private TextBox textBoxSearch;
	    private RichTextBox richTextBoxContent;
	    private FlowLayoutPanel flowLayoutPanel;
	    private Button buttonClose;
	    private Button buttonSearch;
	    private FlowLayoutPanel flowLayoutPanelSearch;
	    private Button buttonSearchPrev;
	    private Button buttonSearchNext;
	    private Label labelFileInfo;
	    private ToolTip toolTip;
	    private Label labelSearch;
	    
        public FileViewerBox() : this((FileInfo)null) {}
	    
	    /// <summary>
	    /// A null or empty path makes the FileInfo constructor throw before the try block runs, so
	    /// that exception reaches the caller.
	    /// </summary>
	    public FileViewerBox(string filePath) : this(new FileInfo(filePath)) {}

	    public FileViewerBox(FileInfo fileInfo)
        {
        	try
        	{
        		this.Font = ClientToolbox.DefaultFontSansSerif;
        		
	            InitializeComponent();
	            // Set after InitializeComponent because the designer assigns Courier New there and
	            // would otherwise overwrite this font.
	            this.richTextBoxContent.Font = ClientToolbox.DefaultFontMonospace;
	            
	            this.Icon = Resources.infoBox;
	            this.buttonSearch.Image = Resources.find;
	            this.buttonSearchNext.Image = Resources.find_next;
	            this.buttonSearchPrev.Image = Resources.find_previous;
	            // Without a file (the parameterless constructor) the viewer opens empty.
	            this.Text = fileInfo?.FullName;
	            
	            if (fileInfo != null && fileInfo.Exists)
	            {
		            // ReportInfo picks the encoding from the file name alone, not from the bytes.
		            this.fileContent = File.ReadAllText(fileInfo.FullName, ReportInfo.GetLdtEncodingFromFilename(fileInfo.Name));
		            this.labelFileInfo.Text = String.Format("Dateiinfo: {0}; Größe: {1}; Erstellung: {2}; Letzte Änderung: {3}",
		            	fileInfo.Name,
		            	ClientToolbox.CreateReadableFileSize(fileInfo.Length),
		            	fileInfo.CreationTime.ToString(AssemblyConfig.GetAppCultureInfo()),
		            	fileInfo.LastWriteTime.ToString(AssemblyConfig.GetAppCultureInfo())
		            	);
		            
		            // Lower-casing the extension makes ".RTF" match as well.
		            if (fileInfo.Extension.ToLower() == ".rtf")
		            {
		            	isRtfDoc = true;
		            	this.richTextBoxContent.Rtf = this.fileContent;
		            }
		            else if (fileInfo.Extension.ToLower() == ".pdf") {
	            		// The content box stays empty for PDFs, also when the search reloads it;
	            		// only the file info label is filled.
	            		this.fileContent = string.Empty;
	            		System.Diagnostics.Process.Start(fileInfo.FullName);
	            	}
		            else
		            {
			            this.richTextBoxContent.Text = this.fileContent;
		            }
	            }
	            else if (fileInfo != null)
	            {
	            	// This message is not stored in fileContent, so the first search replaces it
	            	// with an empty box.
	            	this.richTextBoxContent.Text = string.Format("Die Datei {0} existiert nicht und kann daher nicht angezeigt werden!", fileInfo.FullName);
	            }
        	}
        	catch (Exception ex)
        	{
        		ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
        	}
        }
	    
	    void ButtonSearch_Click(object sender, EventArgs e)
	    {
	    	try
	    	{
		    	// Measured on the text currently shown, before the reload. If the value is
		    	// negative, the method returns after the reload with indices empty and nothing
		    	// highlighted.
		    	var end = this.richTextBoxContent.Text.LastIndexOf(textBoxSearch.Text, StringComparison.CurrentCultureIgnoreCase);
		    	this.indices.Clear();
		    	
	    		if (isRtfDoc) {
		    		this.richTextBoxContent.Rtf = this.fileContent;
	    		}
	    		else {
		    		this.richTextBoxContent.Text = this.fileContent;
	    		}
		    	
		    	if (end < 0) {
		    		return;
		    	}
		    	
		    	if (textBoxSearch.Text != string.Empty)
			    {
			    	this.currentIndex = 0;
		    		int i = 0;
		    		this.currentSearchString = textBoxSearch.Text;
		    		
		    		// Each hit is selected so SelectionBackColor paints it (Mono's Find does not
		    		// select). The next search starts right after that hit, so overlapping hits
		    		// are not counted: "aa" in "aaa" gives only position 0.
		    		while (i <= end)
					{
					    i = this.richTextBoxContent.Find(textBoxSearch.Text, i, this.richTextBoxContent.TextLength,
					    		RichTextBoxFinds.None);
					    indices.Add(i);
					    this.richTextBoxContent.Select(i, textBoxSearch.Text.Length);
					    this.richTextBoxContent.SelectionBackColor = Color.Yellow;
					    // Moves past the hit; for a hit of "ab" at 7, the next search starts at 9.
					    i = this.richTextBoxContent.Text.IndexOf(textBoxSearch.Text, i, StringComparison.CurrentCultureIgnoreCase) + textBoxSearch.Text.Length;
					}
		    		
		    		// Selects the first hit and moves focus into the box. HideSelection is false,
		    		// so the selection stays visible.
		    		this.currentIndex = 0;
			    	this.richTextBoxContent.Find(textBoxSearch.Text, indices[this.currentIndex], this.richTextBoxContent.TextLength,
					    		RichTextBoxFinds.None);
			    	this.richTextBoxContent.Select(indices[this.currentIndex], textBoxSearch.Text.Length);
			    	this.richTextBoxContent.Select();
			    }
	    	}
		    catch (Exception ex)
		    {
		    	ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
		    }
	    }
	    
	    void ButtonSearchPrev_Click(object sender, EventArgs e)
        {
        	try
        	{
        		if (this.indices.Count > 0)
	        	{
		        	this.currentIndex--;
		        	
		        	// Wraps backwards: with 3 hits, stepping back from 0 lands on 2.
		        	if (this.currentIndex < 0) {
		        		this.currentIndex = this.indices.Count-1;
		        	}
		        	
		        	this.richTextBoxContent.Find(this.currentSearchString, indices[this.currentIndex], this.richTextBoxContent.TextLength,
				    		RichTextBoxFinds.None);
		        	this.richTextBoxContent.Select(indices[this.currentIndex], this.currentSearchString.Length);
			    	this.richTextBoxContent.Select();
			    }
        	}
        	catch (Exception ex)
        	{
        		ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
        	}
        }
        
        void ButtonSearchNext_Click(object sender, EventArgs e)
        {
        	try
        	{
        		if (this.indices.Count > 0)
	        	{
		        	this.currentIndex++;
		        	
		        	// Wraps forwards: with 3 hits, stepping on from 2 returns to 0.
		        	if (this.currentIndex > this.indices.Count-1) {
		        		this.currentIndex = 0;
		        	}
		        	
			    	this.richTextBoxContent.Find(this.currentSearchString, indices[this.currentIndex], this.richTextBoxContent.TextLength,
				    		RichTextBoxFinds.None);
			    	this.richTextBoxContent.Select(indices[this.currentIndex], this.currentSearchString.Length);
			    	this.richTextBoxContent.Select();
			    }
        	}
        	catch (Exception ex)
        	{
        		ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
        	}
        }
        
        void ButtonClose_Click(object sender, EventArgs e)
		{
			this.Dispose();
		}
		
		void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
        	try
        	{
        		if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
        		{
        			// The same text moves to the next hit, while changed text rebuilds indices
        			// from scratch.
        			if (this.currentSearchString == this.textBoxSearch.Text) {
        				ButtonSearchNext_Click(sender, e);
        			}
        			else {
        				ButtonSearch_Click(sender, e);
        			}
					// Stops the Enter key from being passed on to the text box.
					e.SuppressKeyPress = true;
					// The search handlers move focus to the content box, so it is returned here to
					// allow repeated Enter presses.
					this.textBoxSearch.Focus();
				}
        	}
        	catch (Exception ex)
        	{
        		ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
        	}
        }
        
        protected override void Dispose(bool disposing)
        {
        	if (disposing && components != null)
        	{
        		components.Dispose();
        	}
        	base.Dispose(disposing);
        }
        
        private void InitializeComponent()
        {
        	this.components = new Container();
        	this.tableLayoutPanel = new TableLayoutPanel();
        	this.textBoxSearch = new TextBox();
        	this.flowLayoutPanelSearch = new FlowLayoutPanel();
        	this.buttonSearch = new Button();
        	this.buttonSearchPrev = new Button();
        	this.buttonSearchNext = new Button();
        	this.richTextBoxContent = new RichTextBox();
        	this.flowLayoutPanel = new FlowLayoutPanel();
        	this.buttonClose = new Button();
        	this.labelFileInfo = new Label();
        	this.labelSearch = new Label();
        	this.toolTip = new ToolTip(this.components);
        	this.tableLayoutPanel.SuspendLayout();
        	this.flowLayoutPanelSearch.SuspendLayout();
        	this.flowLayoutPanel.SuspendLayout();
        	this.SuspendLayout();
        	// 
        	// tableLayoutPanel
        	// 
        	this.tableLayoutPanel.ColumnCount = 3;
        	this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 75F));
        	this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 300F));
        	this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        	this.tableLayoutPanel.Controls.Add(this.textBoxSearch, 1, 1);
        	this.tableLayoutPanel.Controls.Add(this.flowLayoutPanelSearch, 2, 1);
        	this.tableLayoutPanel.Controls.Add(this.richTextBoxContent, 0, 2);
        	this.tableLayoutPanel.Controls.Add(this.flowLayoutPanel, 0, 3);
        	this.tableLayoutPanel.Controls.Add(this.labelFileInfo, 0, 0);
        	this.tableLayoutPanel.Controls.Add(this.labelSearch, 0, 1);
        	this.tableLayoutPanel.Dock = DockStyle.Fill;
        	this.tableLayoutPanel.Location = new Point(0, 0);
        	this.tableLayoutPanel.Name = "tableLayoutPanel";
        	this.tableLayoutPanel.RowCount = 4;
        	this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
        	this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 36F));
        	this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
        	this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 37F));
        	this.tableLayoutPanel.Size = new Size(944, 643);
        	this.tableLayoutPanel.TabIndex = 0;
        	// 
        	// textBoxSearch
        	// 
        	this.textBoxSearch.Dock = DockStyle.Fill;
        	this.textBoxSearch.Location = new Point(78, 33);
        	this.textBoxSearch.Margin = new Padding(3, 8, 3, 3);
        	this.textBoxSearch.Name = "textBoxSearch";
        	this.textBoxSearch.Size = new Size(294, 20);
        	this.textBoxSearch.TabIndex = 2;
        	this.textBoxSearch.KeyDown += new KeyEventHandler(this.TextBoxSearch_KeyDown);
        	// 
        	// flowLayoutPanelSearch
        	// 
        	this.flowLayoutPanelSearch.Controls.Add(this.buttonSearch);
        	this.flowLayoutPanelSearch.Controls.Add(this.buttonSearchPrev);
        	this.flowLayoutPanelSearch.Controls.Add(this.buttonSearchNext);
        	this.flowLayoutPanelSearch.Dock = DockStyle.Fill;
        	this.flowLayoutPanelSearch.Location = new Point(378, 28);
        	this.flowLayoutPanelSearch.Name = "flowLayoutPanelSearch";
        	this.flowLayoutPanelSearch.Size = new Size(563, 30);
        	this.flowLayoutPanelSearch.TabIndex = 3;
        	// 
        	// buttonSearch
        	// 
        	this.buttonSearch.Location = new Point(3, 3);
        	this.buttonSearch.Name = "buttonSearch";
        	this.buttonSearch.Size = new Size(25, 24);
        	this.buttonSearch.TabIndex = 0;
        	this.toolTip.SetToolTip(this.buttonSearch, "Suche starten");
        	this.buttonSearch.UseVisualStyleBackColor = true;
        	this.buttonSearch.Click += new EventHandler(this.ButtonSearch_Click);
        	// 
        	// buttonSearchPrev
        	// 
        	this.buttonSearchPrev.Location = new Point(34, 3);
        	this.buttonSearchPrev.Name = "buttonSearchPrev";
        	this.buttonSearchPrev.Size = new Size(25, 25);
        	this.buttonSearchPrev.TabIndex = 1;
        	this.toolTip.SetToolTip(this.buttonSearchPrev, "vorheriger Treffer");
        	this.buttonSearchPrev.UseVisualStyleBackColor = true;
        	this.buttonSearchPrev.Click += new EventHandler(this.ButtonSearchPrev_Click);
        	// 
        	// buttonSearchNext
        	// 
        	this.buttonSearchNext.Location = new Point(65, 3);
        	this.buttonSearchNext.Name = "buttonSearchNext";
        	this.buttonSearchNext.Size = new Size(25, 25);
        	this.buttonSearchNext.TabIndex = 2;
        	this.toolTip.SetToolTip(this.buttonSearchNext, "nächster Treffer");
        	this.buttonSearchNext.UseVisualStyleBackColor = true;
        	this.buttonSearchNext.Click += new EventHandler(this.ButtonSearchNext_Click);
        	// 
        	// richTextBoxContent
        	// 
        	this.richTextBoxContent.BackColor = Color.White;
        	this.tableLayoutPanel.SetColumnSpan(this.richTextBoxContent, 3);
        	this.richTextBoxContent.Dock = DockStyle.Fill;
        	this.richTextBoxContent.Font = new Font("Courier New", 9.75F, FontStyle.Regular, GraphicsUnit.Point, 0);
        	this.richTextBoxContent.HideSelection = false;
        	this.richTextBoxContent.Location = new Point(3, 64);
        	this.richTextBoxContent.Name = "richTextBoxContent";
        	this.richTextBoxContent.ReadOnly = true;
        	this.richTextBoxContent.Size = new Size(938, 539);
        	this.richTextBoxContent.TabIndex = 4;
        	this.richTextBoxContent.Text = "";
        	this.richTextBoxContent.WordWrap = false;
        	// 
        	// flowLayoutPanel
        	// 
        	this.tableLayoutPanel.SetColumnSpan(this.flowLayoutPanel, 3);
        	this.flowLayoutPanel.Controls.Add(this.buttonClose);
        	this.flowLayoutPanel.Dock = DockStyle.Fill;
        	this.flowLayoutPanel.FlowDirection = FlowDirection.RightToLeft;
        	this.flowLayoutPanel.Location = new Point(3, 609);
        	this.flowLayoutPanel.Name = "flowLayoutPanel";
        	this.flowLayoutPanel.Size = new Size(938, 31);
        	this.flowLayoutPanel.TabIndex = 5;
        	// 
        	// buttonClose
        	// 
        	this.buttonClose.Location = new Point(835, 3);
        	this.buttonClose.Name = "buttonClose";
        	this.buttonClose.Size = new Size(100, 25);
        	this.buttonClose.TabIndex = 0;
        	this.buttonClose.Text = "&Schließen";
        	this.buttonClose.UseVisualStyleBackColor = true;
        	this.buttonClose.Click += new EventHandler(this.ButtonClose_Click);
        	// 
        	// labelFileInfo
        	// 
        	this.labelFileInfo.AutoSize = true;
        	this.tableLayoutPanel.SetColumnSpan(this.labelFileInfo, 3);
        	this.labelFileInfo.Dock = DockStyle.Fill;
        	this.labelFileInfo.Location = new Point(3, 0);
        	this.labelFileInfo.Name = "labelFileInfo";
        	this.labelFileInfo.Size = new Size(938, 25);
        	this.labelFileInfo.TabIndex = 0;
        	this.labelFileInfo.Text = "Dateiinfo: N/A";
        	this.labelFileInfo.TextAlign = ContentAlignment.MiddleLeft;
        	// 
        	// labelSearch
        	// 
        	this.labelSearch.Dock = DockStyle.Fill;
        	this.labelSearch.Location = new Point(3, 25);
        	this.labelSearch.Name = "labelSearch";
        	this.labelSearch.Size = new Size(69, 36);
        	this.labelSearch.TabIndex = 1;
        	this.labelSearch.Text = "Suchen";
        	this.labelSearch.TextAlign = ContentAlignment.MiddleLeft;
        	// 
        	// FileViewerBox
        	// 
        	this.AutoScaleDimensions = new SizeF(6F, 13F);
        	this.AutoScaleMode = AutoScaleMode.Font;
        	this.BackColor = Color.FromArgb(219, 229, 244);
        	this.ClientSize = new Size(944, 643);
        	this.Controls.Add(this.tableLayoutPanel);
        	this.Name = "FileViewerBox";
        	this.StartPosition = FormStartPosition.CenterParent;
        	this.tableLayoutPanel.ResumeLayout(false);
        	this.tableLayoutPanel.PerformLayout();
        	this.flowLayoutPanelSearch.ResumeLayout(false);
        	this.flowLayoutPanel.ResumeLayout(false);
        	this.ResumeLayout(false);
        }
    }
}
