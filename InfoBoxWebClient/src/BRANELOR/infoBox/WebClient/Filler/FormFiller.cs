/*
 * Bundles the archive, info and quick-search fillers behind one object, so callers hold a single
 * set of fill methods. Each call passes straight on to the matching filler, and the target grid is
 * emptied first wherever rows are loaded.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BRANELOR.LDTViewer.Klassen;

namespace BRANELOR.infoBox.WebClient.Filler
{
    class FormFiller
    {
        ArchivListFiller mArchivListFiller = new ArchivListFiller();
        InfoFiller mInfoFiller = new InfoFiller();
        QuickSearchListFiller mQuickSearchListFiller = new QuickSearchListFiller();

        void clearQuickSearchDgv(DataGridView dgv)
        {
            // The data source is removed before Rows.Clear, because a data-bound DataGridView
            // refuses to clear its rows directly.
            dgv.DataSource = null;
            dgv.Rows.Clear();
        }

        public void fillArchiv(List<string> archivFileList, DataGridView archivDgv, string archivPath, string savePath, ComboBox comboBox)
        {
            clearQuickSearchDgv(archivDgv);
            mArchivListFiller.fillListBoxArchiv(archivFileList, archivDgv, archivPath, savePath, comboBox);
        }

        public void fillInfo(TextBox time, TextBox name, TextBox token, FileLoad mFileLoad)
        {
            mInfoFiller.fillInfos(time, name, token, mFileLoad);
        }

        public void fillQuickSearch(DataGridView QuickSearchDgv, FileLoad mFileLoad)
        {
            clearQuickSearchDgv(QuickSearchDgv);
            mQuickSearchListFiller.fillListBoxSort(QuickSearchDgv, mFileLoad);
        }

        public List<string> getComboArchivList(string savePath)
        {
            return mArchivListFiller.getComboList(savePath);
        }
    }

}
