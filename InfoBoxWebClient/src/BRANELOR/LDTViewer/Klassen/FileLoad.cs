/*
 * Opens a file of the listed kinds, chosen either through a file dialog or from a given path. It
 * reads the file with the system default encoding. Before parsing, it records the path, a date
 * string taken from the file name and a sender token read from the same FileNameConverter right
 * after that split. It then clears the shared DataConverter and rebuilds its tree from the open
 * reader. Satztabellen only exposes a fixed list of code strings.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Text;

namespace BRANELOR.LDTViewer.Klassen
{
    class Satztabellen
    {
        private String[] satzTabellen = {"0020","0021","8220","8221","8230","8231"
                                            ,"8202","8201","8203","8204","8218","8219"};

        /// <summary>
        /// Returns the field's array itself, so a caller changing an entry changes the table for
        /// every later caller.
        /// </summary>
        public String[] getSatzTabellen()
        {
            return this.satzTabellen;
        }
    }

    /// <summary>
    /// Diese Klasse implementiert die Ladefunktion für SAV und LDT Dateien
    /// </summary>
    class FileLoad
    {
        /// <summary>
        /// Dateiname
        /// </summary>
        private String dataName = "";
        private String dateString = "";
        private String senderToken = "";
        public DataConverter dc = new DataConverter();
        private FileNameConverter myfileNameConverter = new FileNameConverter();

        private OpenFileDialog openFileDialog = new OpenFileDialog();
        
        public DataConverter getDataConvert()
        {
            return this.dc;
        }

        public String getDataName()
        {
            return this.dataName;
        }

        public String getSenderToken()
        {
            return this.senderToken;
        }

        public void setSenderToken(String newSenderToken)
        {
            this.senderToken = newSenderToken;
        }

        public String getDateString()
        {
            return this.dateString;
        }

        private void initializeFileDialog()
        {
            this.openFileDialog.Filter = "SAV Dateien (*.sav)|*.sav | LDT Dateien (*.ldt)|*.ldt";
            // FilterIndex is 1-based, so the second filter entry is preselected.
            this.openFileDialog.FilterIndex = 2;
            this.openFileDialog.RestoreDirectory = true;
        }

        /// <summary>
        /// Datenpfad öffnen
        /// </summary>
        /// <returns>Datei geladen oder nicht</returns>
        public Boolean ReadPath()
        {
            initializeFileDialog();
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                using (StreamReader sr = new StreamReader(openFileDialog.FileName, Encoding.Default))
                {
                    this.dataName = openFileDialog.FileName;
                    // The split has to run first, because the sender token is read from the
                    // converter right after it.
                    this.dateString = myfileNameConverter.splitFileName(this.dataName).ToString();
                    this.senderToken = myfileNameConverter.getSenderToken();
                    // Both calls run while the reader is still open inside the using block.
                    dc.clearOldData();
                    dc.buildTree(sr);
                    return true;
                }
            }
            else
            {
                // If the dialog is cancelled, all fields keep the values from the previous load.
                return false;
            }
        }

        /// <summary>
        /// Datenpfad/Datei aus ListBox öffnen und einlesen.
        /// </summary>
        /// <param name="ListBoxPath">enthält den Datenpfad</param>
        public void ReadPath(String ListBoxPath)
        {
            try
            {
                using (StreamReader sr = new StreamReader(ListBoxPath, Encoding.Default))
                {
                    this.dataName = ListBoxPath;
                    this.dateString = myfileNameConverter.splitFileName(this.dataName).ToString();
                    this.senderToken = myfileNameConverter.getSenderToken();
                    dc.clearOldData();
                    dc.buildTree(sr);
                }

            }
            catch (Exception ex)
            {
                // Any failure is wrapped here, with the original exception kept as the inner
                // exception. Fields set before the failure stay changed, so if buildTree throws,
                // dataName already holds the new path.
                throw new InvalidOperationException("Fehler bei ReadPath()!", ex);
            }
        }
    }
} 
