using Tordelor.InfoBoxWebClient.Helpers.Properties;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using PdfiumViewer;

namespace Tordelor.InfoBoxWebClient.Helpers.Boxes
{
    /// <summary>
    /// Ein PDF-Viewer.
    /// </summary>
    public partial class PdfBox : Form
    {
        private FileInfo _fileInfo;

        #region Propertys
        /// <summary>
        /// Wenn <see langword="true"/>, werden alle PDFs, die temporär auf dem Client gespeichert werden, nach diesem Durchlauf wieder gelöscht.<br/>
        /// Andernfalls werden sie nicht wieder gelöscht.
        /// </summary>
        public bool DeleteFilesAfterClose { get; set; }

        /// <summary>
        /// Enthält alle erstellten PDFs.<br/>
        /// Dieser Wert wird nur verwendet, um letztlich die jeweiligen PDFs wieder löschen zu können.
        /// </summary>
        private List<string> _tempFiles = new List<string>();
        #endregion

        #region Constructor
        public PdfBox()
        {
            Font = ClientToolbox.DefaultFontSansSerif;
            InitializeComponent();

            Icon = Resources.infoBox;
        }

        /// <summary>
        /// Erstellt eine neue Instanz von <see cref="PdfBox"/> mit mehreren PDFs.
        /// </summary>
        /// <param name="fileInfo">Die Datei, neben der die PDFs gespeichert werden.</param>
        /// <param name="pdfFiles">Eine Sammlung von Base64-codierten PDFs. (Schlüssel, Datei)</param>
        public PdfBox(FileInfo fileInfo, List<ListItem<string, string>> pdfFiles) : this()
        {
            _fileInfo = fileInfo;
            if (pdfFiles.Count > 0)
            {
                foreach (ListItem<string, string> item in pdfFiles)
                {
                    listBoxPdf.Items.Add(item);
                }

                // A single PDF needs no list, so that pane is hidden.
                if (pdfFiles.Count <= 1)
                {
                    splitContainerPdf.Panel1Collapsed = true;
                }

                // This raises SelectedIndexChanged, which needs _fileInfo, so it comes after that
                // assignment. Index 0 is the first entry in the list's sorted order.
                listBoxPdf.SelectedIndex = 0;
            }
        }
        #endregion

        #region Methods
        public void LoadPdf(string filePath)
        {
            // The list stays open while it offers more than one PDF to choose from.
            splitContainerPdf.Panel1Collapsed = listBoxPdf.Items.Count <= 1;
            // A PDF of the list keeps being named after the given file, not after the PDF shown.
            _fileInfo = _fileInfo ?? new FileInfo(filePath);
            // The document shown before is released, so its file can be deleted on close.
            pdfViewer.Document?.Dispose();
            pdfViewer.Document = PdfDocument.Load(filePath);
        }
        #endregion

        private void PdfBox_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The document and viewer are released before the files are deleted, so the PDF on
            // screen is no longer in use.
            if (pdfViewer.Document != null)
            {
                pdfViewer.Document.Dispose();
            }
            pdfViewer.Dispose();
            foreach (string file in _tempFiles)
            {
                // When this is false, the saved PDFs stay beside the given file.
                if (DeleteFilesAfterClose)
                {
                    if (File.Exists(file))
                    {
                        try
                        {
                            File.Delete(file);
                        }
                        catch (Exception logEx)
                        {
                            // A failed delete is logged and the remaining files are still tried.
                            ExceptionHandler.HandleException(logEx, MethodBase.GetCurrentMethod());
                        }
                    }
                }
            }
        }

        private void ListBoxPdf_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxPdf.SelectedIndex >= 0)
            {
                ListItem<string, string> item = (ListItem<string, string>)listBoxPdf.SelectedItem;
                // The PDF is named after the list key and the given file's name. For example, key
                // "A" with C:\data\order.xml gives C:\data\A_order.pdf.
                string fileName = Path.ChangeExtension(_fileInfo.DirectoryName + Path.DirectorySeparatorChar + item.Key + "_" + _fileInfo.Name, "pdf");
                // An existing file with that name is reused and not rewritten.
                if (!File.Exists(fileName))
                {
                    byte[] byteArray = Convert.FromBase64String(item.Value);
                    File.WriteAllBytes(fileName, byteArray);
                }
                // Selecting a PDF again adds its name a second time. The File.Exists check on
                // close skips the repeated delete.
                _tempFiles.Add(fileName);
                LoadPdf(fileName);
            }
        }
    }
}
