/*
 * A dialog that lays a FileListViewer over a row of buttons and passes it the XML file lists to
 * show. All public constructors end in the list-and-flag constructor. That constructor builds the
 * controls, sets the icon and title, and then either reveals the delete and archive buttons or
 * turns off check-on-click. Only after that does it hand the lists to the viewer. Button handlers
 * forward to the matching viewer method, and the getters expose the viewer and its file lists.
 * Exceptions in the constructor and the handlers go to ExceptionHandler instead of the caller.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClient.Helpers.Properties;

namespace Tordelor.InfoBoxWebClient.Helpers.Boxes
{
	public class FileListViewerBox : Form
	{
		private IContainer components;
		private TableLayoutPanel tableLayoutPanel;
		private ToolTip toolTip;
		private FlowLayoutPanel panelButtons;
		private Button buttonClose;
		private Button buttonDeleteSelected;
		private Button buttonDeleteAll;
		private FileListViewer fileListViewer;
		private Button buttonArchiveSelected;
		private Button buttonArchiveAll;
		
		/// <summary>
		/// Wraps an empty XmlDocument, so the viewer still receives a list with one element.
		/// </summary>
		public FileListViewerBox() : this(new XmlDocument()) {}
		
		public FileListViewerBox(XmlDocument fileList) : this(new List<XmlDocument>() { fileList }, false) {}
		
		public FileListViewerBox(List<XmlDocument> fileList) : this(fileList, false) {}
		
		/// <summary>
		/// When showDeleteOptions is false, the four action buttons stay hidden and disabled as
		/// InitializeComponent left them.
		/// </summary>
		public FileListViewerBox(List<XmlDocument> fileList, bool showDeleteOptions)
		{
			try
			{
				InitializeComponent();
				
				this.Icon = Resources.infoBox;
				// Replaces the fixed title that InitializeComponent assigns with one built from
				// the entry assembly's title.
				this.Text = new AssemblyInfo(Assembly.GetEntryAssembly()).Title + " Dateianzeige";
				
				if (showDeleteOptions)
				{
					this.buttonDeleteSelected.Enabled = true;
					this.buttonDeleteSelected.Visible = true;
					this.buttonDeleteAll.Enabled = true;
					this.buttonDeleteAll.Visible = true;
					this.buttonArchiveSelected.Enabled = true;
					this.buttonArchiveSelected.Visible = true;
					this.buttonArchiveAll.Enabled = true;
					this.buttonArchiveAll.Visible = true;
				}
				else
				{
					this.fileListViewer.CheckOnClick(false);
				}
				
				this.fileListViewer.ShowFileList(fileList);
			}
			catch (Exception ex)
			{
				// Because the exception is handled here, a failed setup still returns a usable
				// form object.
				ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
			}
		}
		
		private void ButtonDeleteAll_Click(object sender, EventArgs e)
		{
			try
			{
				this.fileListViewer.DeleteAll();
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
			}
		}
		
		private void ButtonDeleteSelected_Click(object sender, EventArgs e)
		{
			try
			{
				this.fileListViewer.DeleteSelected();
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
			}
		}
		
		private void ButtonArchiveAll_Click(object sender, EventArgs e)
		{
			try
			{
				this.fileListViewer.ArchiveAll();
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
			}
		}
		
		private void ButtonArchiveSelected_Click(object sender, EventArgs e)
		{
			try
			{
				this.fileListViewer.ArchiveSelected();
			}
			catch (Exception ex)
			{
				ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
			}
		}
		
		private void ButtonClose_Click(object sender, EventArgs e)
		{
			// Disposing closes the form. The button also carries DialogResult.Cancel for modal
			// use.
			this.Dispose();
		}
		
		public List<FileInfo> GetFilesToDelete() {
			return this.fileListViewer.FilesToDelete;
		}
		
		public List<FileInfo> GetFilesToArchive() {
			return this.fileListViewer.FilesToArchive;
		}
		
		/// <summary>
		/// Gives callers the viewer itself, for members this form does not wrap.
		/// </summary>
		public FileListViewer GetViewer() {
			return this.fileListViewer;
		}
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// The button panel flows right to left, so buttonClose, added first, ends up rightmost and
		/// the delete buttons leftmost.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new Container();
			this.tableLayoutPanel = new TableLayoutPanel();
			this.panelButtons = new FlowLayoutPanel();
			this.buttonArchiveSelected = new Button();
			this.buttonArchiveAll = new Button();
			this.buttonClose = new Button();
			this.buttonDeleteSelected = new Button();
			this.buttonDeleteAll = new Button();
			this.fileListViewer = new FileListViewer();
			this.toolTip = new ToolTip(this.components);
			this.tableLayoutPanel.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel.Controls.Add(this.panelButtons, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.fileListViewer, 0, 0);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 2;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 37F));
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
			this.tableLayoutPanel.Size = new Size(1238, 643);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.buttonClose);
			this.panelButtons.Controls.Add(this.buttonArchiveSelected);
			this.panelButtons.Controls.Add(this.buttonArchiveAll);
			this.panelButtons.Controls.Add(this.buttonDeleteSelected);
			this.panelButtons.Controls.Add(this.buttonDeleteAll);
			this.panelButtons.Dock = DockStyle.Fill;
			this.panelButtons.FlowDirection = FlowDirection.RightToLeft;
			this.panelButtons.Location = new Point(3, 609);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new Size(1232, 31);
			this.panelButtons.TabIndex = 0;
			// 
			// buttonArchiveSelected
			// 
			this.buttonArchiveSelected.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonArchiveSelected.Enabled = false;
			this.buttonArchiveSelected.Location = new Point(983, 3);
			this.buttonArchiveSelected.Name = "ButtonArchiveSelected";
			this.buttonArchiveSelected.Size = new Size(120, 25);
			this.buttonArchiveSelected.TabIndex = 3;
			this.buttonArchiveSelected.Text = "Gewählte ar&chivieren";
			this.buttonArchiveSelected.UseVisualStyleBackColor = true;
			this.buttonArchiveSelected.Visible = false;
			this.buttonArchiveSelected.Click += new EventHandler(this.ButtonArchiveSelected_Click);
			// 
			// buttonArchiveAll
			// 
			this.buttonArchiveAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonArchiveAll.Enabled = false;
			this.buttonArchiveAll.Location = new Point(857, 3);
			this.buttonArchiveAll.Name = "ButtonArchiveAll";
			this.buttonArchiveAll.Size = new Size(120, 25);
			this.buttonArchiveAll.TabIndex = 2;
			this.buttonArchiveAll.Text = "Alle a&rchivieren";
			this.buttonArchiveAll.UseVisualStyleBackColor = true;
			this.buttonArchiveAll.Visible = false;
			this.buttonArchiveAll.Click += new EventHandler(this.ButtonArchiveAll_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonClose.DialogResult = DialogResult.Cancel;
			this.buttonClose.Location = new Point(1109, 3);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new Size(120, 25);
			this.buttonClose.TabIndex = 4;
			this.buttonClose.Text = "&Schließen";
			this.buttonClose.UseVisualStyleBackColor = true;
			this.buttonClose.Click += new EventHandler(this.ButtonClose_Click);
			// 
			// buttonDeleteSelected
			// 
			this.buttonDeleteSelected.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonDeleteSelected.Enabled = false;
			this.buttonDeleteSelected.Location = new Point(731, 3);
			this.buttonDeleteSelected.Name = "buttonDeleteSelected";
			this.buttonDeleteSelected.Size = new Size(120, 25);
			this.buttonDeleteSelected.TabIndex = 1;
			this.buttonDeleteSelected.Text = "&Gewählte löschen";
			this.buttonDeleteSelected.UseVisualStyleBackColor = true;
			this.buttonDeleteSelected.Visible = false;
			this.buttonDeleteSelected.Click += new EventHandler(this.ButtonDeleteSelected_Click);
			// 
			// buttonDeleteAll
			// 
			this.buttonDeleteAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.buttonDeleteAll.Enabled = false;
			this.buttonDeleteAll.Location = new Point(605, 3);
			this.buttonDeleteAll.Name = "buttonDeleteAll";
			this.buttonDeleteAll.Size = new Size(120, 25);
			this.buttonDeleteAll.TabIndex = 0;
			this.buttonDeleteAll.Text = "&Alle löschen";
			this.buttonDeleteAll.UseVisualStyleBackColor = true;
			this.buttonDeleteAll.Visible = false;
			this.buttonDeleteAll.Click += new EventHandler(this.ButtonDeleteAll_Click);
			// 
			// fileListViewer
			// 
			this.fileListViewer.Dock = DockStyle.Fill;
			this.fileListViewer.Font = new Font("Microsoft Sans Serif", 10F);
			this.fileListViewer.Location = new Point(4, 4);
			this.fileListViewer.Margin = new Padding(4, 4, 4, 4);
			this.fileListViewer.Name = "fileListViewer";
			this.fileListViewer.Size = new Size(1230, 598);
			this.fileListViewer.TabIndex = 0;
			// 
			// FileListViewerBox
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.FromArgb(219, 229, 244);
			this.ClientSize = new Size(1238, 643);
			this.Controls.Add(this.tableLayoutPanel);
			this.Name = "FileListViewerBox";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Northwind infoBox Dateianzeige";
			this.tableLayoutPanel.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
