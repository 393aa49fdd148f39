using Tordelor.InfoBoxWebClient.Helpers.Tools;
using PdfiumViewer;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tordelor.InfoBoxWebClient.Helpers.Boxes
{
    public partial class PdfBox
    {
        #region Components

        private IContainer components = null;
        private ListBox listBoxPdf;
        private SplitContainer splitContainerPdf;
        private PdfViewer pdfViewer;

        #endregion

        #region Methoden
        /// <summary>
        /// Bereinigt alle von dieser Instanz verwendenden Ressourcen auf.
        /// </summary>
        /// <param name="disposing">
        /// <see langword="true"/> um verwaltete und nicht verwaltete Ressourcen zu löschen, 
        /// <see langword="false"/> um nur nicht verwaltete Ressourcen freizugeben.
        /// </param>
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
            this.listBoxPdf = new System.Windows.Forms.ListBox();
            this.splitContainerPdf = new System.Windows.Forms.SplitContainer();
            this.pdfViewer = new PdfiumViewer.PdfViewer();

            ((System.ComponentModel.ISupportInitialize)(this.splitContainerPdf)).BeginInit();
            this.splitContainerPdf.Panel1.SuspendLayout();
            this.splitContainerPdf.Panel2.SuspendLayout();
            this.splitContainerPdf.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBoxPdf
            // 
            this.listBoxPdf.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listBoxPdf.FormattingEnabled = true;
            this.listBoxPdf.Location = new System.Drawing.Point(0, 0);
            this.listBoxPdf.Name = "listBoxPdf";
            this.listBoxPdf.Size = new System.Drawing.Size(170, 761);
            this.listBoxPdf.Sorted = true;
            this.listBoxPdf.TabIndex = 1;
            this.listBoxPdf.SelectedIndexChanged += new System.EventHandler(this.ListBoxPdf_SelectedIndexChanged);
            //
            // splitContainerPdf
            //
            this.splitContainerPdf.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerPdf.Location = new System.Drawing.Point(0, 0);
            this.splitContainerPdf.Name = "splitContainerPdf";
            //
            // splitContainerPdf.Panel1
            //
            this.splitContainerPdf.Panel1.Controls.Add(this.listBoxPdf);
            //
            // splitContainerPdf.Panel2
            //
            this.splitContainerPdf.Panel2.Controls.Add(this.pdfViewer);
            this.splitContainerPdf.Size = new System.Drawing.Size(784, 761);
            this.splitContainerPdf.SplitterDistance = 170;
            this.splitContainerPdf.TabIndex = 2;
            //
            // pdfViewer
            //
            this.pdfViewer.Dock = DockStyle.Fill;
            this.pdfViewer.Location = new System.Drawing.Point(0, 0);
            this.pdfViewer.Name = "pdfViewer";
            this.pdfViewer.Size = new System.Drawing.Size(610, 761);
            this.pdfViewer.TabIndex = 0;
            //
            // PdfBox
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(784, 761);
            this.Controls.Add(this.splitContainerPdf);
            this.Name = "PdfBox";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "PDF";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PdfBox_FormClosing);
            this.splitContainerPdf.Panel1.ResumeLayout(false);
            this.splitContainerPdf.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerPdf)).EndInit();
            this.splitContainerPdf.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
