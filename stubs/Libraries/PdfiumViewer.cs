// Stand-in for the PDF renderer PdfiumViewer (a native renderer, not available here):
// a plain control that shows which PDF file is loaded instead of rendering its pages.
using System;
using System.IO;
using System.Windows.Forms;

namespace PdfiumViewer
{
    public sealed class PdfDocument : IDisposable
    {
        private PdfDocument(string path)
        {
            FilePath = path;
            Length = new FileInfo(path).Length;
        }

        public string FilePath { get; }

        public long Length { get; }

        public static PdfDocument Load(string path)
        {
            return new PdfDocument(path);
        }

        public void Dispose()
        {
        }
    }

    public class PdfViewer : UserControl
    {
        private readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
        private PdfDocument document;

        public PdfViewer()
        {
            Controls.Add(label);
        }

        public PdfDocument Document
        {
            get { return document; }
            set
            {
                document = value;
                label.Text = value == null ? string.Empty : "PDF: " + value.FilePath + " (" + value.Length + " Bytes)";
            }
        }
    }
}
