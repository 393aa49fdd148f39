using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using BRANELOR.infoBox.WebClient.IO;
using BRANELOR.LDTViewer.Klassen;

namespace BRANELOR.infoBox.WebClient.Filler
{
    /// <summary>
    /// Builds the restore view from the archive folder: one grid row per archive file, with its
    /// index, sender token and date.
    /// </summary>
    class ArchivListFiller
    {
        private ArchivParser mArchivParser = new ArchivParser();
        private FileNameConverter fns = new FileNameConverter();

        /// <summary>
        /// füllt die Tabelle und das Listfield im Restore
        /// </summary>
        /// <param name="archivFileList"></param>
        /// <param name="archivDgv"></param>
        /// <param name="archivPath"></param>
        /// <param name="savePath"></param>
        public void fillListBoxArchiv(List<String> archivFileList, DataGridView archivDgv, string archivPath, string savePath, ComboBox comboBox)
        {
            archivFileList.Clear();
            archivDgv.Rows.Clear();
            archivDgv.DataSource = null;

            // One entry per archive file, in the order of the grid rows.
            for (int i = 0; i < mArchivParser.getFileList(archivPath).Count; i++)
            {
                archivFileList.Add(Path.GetFileName(mArchivParser.getFileList(archivPath)[i]));

                // splitFileName must run before getSenderToken below, because the sender cell
                // reads the token taken from this file name.
                DateTime d = fns.splitFileName(mArchivParser.getFileList(archivPath)[i]);

                int iRow = archivDgv.Rows.Add();
                archivDgv.Rows[iRow].Cells[0].Value = i;
                archivDgv.Rows[iRow].Cells[1].Value = fns.getSenderToken();
                archivDgv.Rows[iRow].Cells[2].Value = d;
            }
        }

        /// <summary>
        /// Returns the bare file names in savePath; an empty folder gives an empty list.
        /// </summary>
        public List<String> getComboList(string savePath)
        {
            List<String> comboBoxEntrys = new List<string>(); 

            for (int i = 0; i < mArchivParser.getFileList(savePath).Count; i++)
            {
                comboBoxEntrys.Add(Path.GetFileName(mArchivParser.getFileList(savePath)[i]));
            }

            return comboBoxEntrys;

        }

    }
}
