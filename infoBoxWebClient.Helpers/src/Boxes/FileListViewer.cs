/*
 * Lists the files and reports described in XML file lists in a checked list box, shows the text
 * and report details of the selected entry, and searches that text with highlighting. ShowFileList
 * and ShowFile fill the list. Selecting an entry runs ListBoxFiles_SelectedIndexChanged, which
 * loads the text through ShowFileInfo or ShowReportInfo into fileContent and then reruns the
 * search, so the current search term is marked in each newly shown entry. ButtonSearch_Click
 * rebuilds the hit positions, and the previous and next handlers step through them. DeleteSelected
 * and ArchiveSelected ask for confirmation, then take checked file entries out of the list and
 * collect them in FilesToDelete or FilesToArchive. BuildFileReportList turns one file on disk into
 * XML with the layout that ShowFileList reads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Tordelor.InfoBoxWebClient.Helpers.Properties;
using Tordelor.InfoBoxWebClient.Helpers.Tools;

namespace Tordelor.InfoBoxWebClient.Helpers.Boxes
{
    /// <summary>
    /// Klasse, die zur Anzeige einer Dateiliste genutzt wird.
    /// Die Dateiliste zeigt beliebig viele (RTF,PDF,LDT) Entries aus einem XML.
    /// Es kann durch Textstellen gesucht werden.
    /// Die Datei kann zusätzlich archiviert oder gelöscht werden.
    /// </summary>
    public partial class FileListViewer : UserControl
    {
        #region Variables

        /// <summary>
        /// True while the shown content is RTF. ButtonSearch_Click uses it to decide whether to
        /// reload fileContent through Rtf or through Text.
        /// </summary>
        private bool isRtfDoc = false;

        /// <summary>
        /// Unmarked source text of the shown entry. Each search reloads the box from it, which
        /// removes the yellow marks of the previous search. It is empty for PDFs, missing files and
        /// when nothing is selected.
        /// </summary>
        private string fileContent = string.Empty;

        /// <summary>
        /// Search text of the last search that found at least one hit. Enter compares against it to
        /// choose between a new search and stepping to the next hit.
        /// </summary>
        private string currentSearchString = string.Empty;

        /// <summary>
        /// Start offsets of all hits in richTextBoxContent, in ascending order. When this list is
        /// empty, the previous and next buttons do nothing.
        /// </summary>
        private List<int> indices = new List<int>();

        /// <summary>
        /// Position in indices of the hit that is currently selected. The previous and next
        /// handlers wrap it around at both ends.
        /// </summary>
        private int currentIndex = 0;

        /// <summary>
        /// Maps a file's full path to the sender name of the XML list it came from. ShowFileList
        /// fills it, and ShowFileInfo looks up the sender here for LDT files.
        /// </summary>
        private SortedList<string, string> fileInfos = new SortedList<string, string>();

        #endregion

        #region Constructors

        public FileListViewer()
        {
            // The font and image assignments below must follow InitializeComponent, because the
            // designer code sets its own font values, which would otherwise replace these.
            InitializeComponent();

            this.Font = ClientToolbox.DefaultFontSansSerif;
            richTextBoxContent.Font = ClientToolbox.DefaultFontMonospace;

            buttonSearch.Image = Resources.find;
            buttonSearchNext.Image = Resources.find_next;
            buttonSearchPrev.Image = Resources.find_previous;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Filled only by DeleteSelected and cleared by ShowFileList. This class only collects the
        /// entries and does not touch the files on disk.
        /// </summary>
        public List<FileInfo> FilesToDelete { get; } = new List<FileInfo>();

        public List<FileInfo> FilesToArchive { get; } = new List<FileInfo>();

        /// <summary>
        /// Write-only. False collapses the left panel with the file list, leaving only the content
        /// view.
        /// </summary>
        public bool FileListVisible { set { splitContainer.Panel1Collapsed = !value; } }

        #endregion

        #region Methods

        /// <summary>
        /// Show a XML file list.
        /// </summary>
        /// <param name="xmlEntryList">The XML entry list.</param>
        public void ShowFileList(XmlDocument xmlEntryList)
        {
            try
            {
                // The list overload has its own try/catch, so this outer catch only handles
                // failures raised before that call.
                ShowFileList(new List<XmlDocument>() { xmlEntryList });
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Show XML file lists.
        /// </summary>
        /// <param name="xmlEntryLists">The XML entry lists.</param>
        public void ShowFileList(List<XmlDocument> xmlEntryLists)
        {
            try
            {
                // The sender map and the delete queue are reset here, but list box items are not,
                // so entries already in the list stay until ClearContent runs.
                fileInfos.Clear();
                FilesToDelete.Clear();
                
                foreach (XmlDocument xmlEntryList in xmlEntryLists)
                {
                    // Empty documents, such as the one BuildFileReportList returns for a missing
                    // file, are skipped. A missing name, size, files or sender attribute throws on
                    // .Value, and so does a file path that fileInfos already holds, because
                    // SortedList.Add rejects duplicate keys. In both cases the catch ends the
                    // loading, and items added so far remain.
                    if (!string.IsNullOrEmpty(xmlEntryList.OuterXml))
                    {
                        // Filelist.
                        string listName = xmlEntryList.SelectSingleNode("/file_list/@name").Value;
                        string listSize = xmlEntryList.SelectSingleNode("/file_list/@size").Value;
                        string listFiles = xmlEntryList.SelectSingleNode("/file_list/@files").Value;

                        // Filesender.
                        string fileSender = xmlEntryList.SelectSingleNode("/file_list/sender/@name").Value;

                        // Infotext.
                        string infoText = $"Listeninfo: {listName}; Größe: {listSize}; Anzahl Dateien: {listFiles}";

                        // Files.
                        foreach (XmlNode fileEntry in xmlEntryList.SelectNodes("//file"))
                        {
                            // Name.
                            FileInfo fileInfo = new FileInfo(fileEntry.Attributes["name"].Value);

                            // Add item.
                            listBoxFiles.Items.Add(new ListItem<FileInfo, string>(fileInfo, infoText));

                            // Add fileInfo with sender to list for later use.
                            fileInfos.Add(fileInfo.FullName, fileSender);
                        }

                        // Reports.
                        foreach (XmlNode reportElement in xmlEntryList.SelectNodes("//report"))
                        {
                            // Make a temp report reference.
                            Report report = new Report(reportElement.Attributes["name"].Value, reportElement.Attributes["content"].Value, null, fileSender);
                            // Reports carry their own content and sender, so unlike files they get
                            // no entry in fileInfos. Every item of one XML list shares the same
                            // infoText, which becomes the label text when the item is selected.
                            listBoxFiles.Items.Add(new ListItem<Report, string>(report, infoText));
                        }
                    }
                }

                // The list box is sorted, so index 0 is the first item in sort order rather than
                // the first one added. Selecting it raises SelectedIndexChanged, which shows that
                // item.
                if (listBoxFiles.Items.Count > 0)
                {
                    listBoxFiles.SelectedIndex = 0;
                }
                else
                {
                    richTextBoxContent.Text = "Es wurde keine Dateiliste angegeben!";
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Shows a single file represented by a FileInfo object.
        /// </summary>
        /// <param name="fileInfo">The FileInfo object.</param>
        /// <param name="xmlFileList">An XML file list.</param>
        public void ShowFile(FileInfo fileInfo, XmlDocument xmlFileList)
        {
            // The label text is also stored as the item's value, so
            // ListBoxFiles_SelectedIndexChanged shows the same label when this item is selected
            // again later.
            labelFileListInfo.Text = $"Datei: {fileInfo.Name}";

            ListItem<FileInfo, string> item = new ListItem<FileInfo, string>(fileInfo, labelFileListInfo.Text);

            if (!listBoxFiles.Items.Contains(item))
            {
                listBoxFiles.Items.Add(item);
            }

            bool isSelected = item.Equals(listBoxFiles.SelectedItem);
            listBoxFiles.SelectedItem = item;
            // SelectedItem raises SelectedIndexChanged, which shows the file, only when the
            // selection changes. This call covers an item that was already selected.
            if (isSelected)
            {
                ShowFileInfo(fileInfo);
            }
        }

        /// <summary>
        /// Clears all textboxes and the filelist.
        /// </summary>
        public void ClearContent()
        {
            // The content and info boxes are emptied here but showPdf and pictureBoxPdf keep their
            // state; the next shown LDT file sets them again.
            richTextBoxInfo.Text = string.Empty;
            richTextBoxContent.Text = string.Empty;
            fileContent = string.Empty;
            labelFileListInfo.Text = string.Empty;
            // Clearing the items also drops the current selection, so any search indices refer to
            // text that is gone until the next search rebuilds them.
            listBoxFiles.Items.Clear();            
        }

        /// <summary>
        /// Change the checkboxes behavior when clicked.
        /// </summary>
        /// <param name="check">Check to select, otherwise just single selection.</param>
        public void CheckOnClick(bool check)
        {
            // With false, ListBoxFiles_ItemCheck undoes every change of check state.
            listBoxFiles.CheckOnClick = check;
        }

        /// <summary>
        /// Delete all files in the list.
        /// </summary>
        public void DeleteAll()
        {
            try
            {
                // Check all items.
                for (int i = 0; i < listBoxFiles.Items.Count; i++)
                {
                    // SetItemChecked raises ItemCheck, so with CheckOnClick set to false
                    // ListBoxFiles_ItemCheck keeps each item unchecked here as well.
                    listBoxFiles.SetItemChecked(i, true);
                }
                // Delete checked list.
                DeleteSelected();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Delete files selected/checked in the list.
        /// </summary>
        public void DeleteSelected()
        {
            try
            {
                // The prompt is shown even when nothing is checked; a No answer leaves the list
                // and FilesToDelete unchanged.
                DialogResult result = TordelorMessageBox.ShowQuestion("Möchten Sie die Dateien wirklich löschen?");
                if (result == DialogResult.Yes)
                {
                    // Runs from the highest checked position down, so RemoveAt never shifts a
                    // checked index that is still to come. Example: with indices 1 and 3 checked,
                    // item 3 is removed first, and index 1 still points to the same item.
                    for (int i = listBoxFiles.CheckedIndices.Count - 1; i >= 0; i--)
                    {
                        int index = listBoxFiles.CheckedIndices[i];
                        // A report of a file list stands for no file of its own and is skipped.
                        if (!(listBoxFiles.Items[index] is ListItem<FileInfo, string> item))
                        {
                            continue;
                        }
                        
                        // Only files that still exist are queued and removed from the list; a
                        // missing file stays in the list and is only logged.
                        if (item.Key.Exists)
                        {
                            FilesToDelete.Add(item.Key);
                            listBoxFiles.Items.RemoveAt(index);
                            ClientToolbox.Logger.Info($"Die Datei {item.Key.FullName} wurde aus dem Versandverzeichnis gelöscht.");
                        }
                        else
                        {
                            ClientToolbox.Logger.Info($"Die Datei {item.Key.FullName} existiert nicht im Versandverzeichnis und wurde daher nicht gelöscht.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {  
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Archive all files in the list.
        /// </summary>
        public void ArchiveAll()
        {
            try
            {
                // Check all items.
                for (int i = 0; i < listBoxFiles.Items.Count; i++)
                {
                    listBoxFiles.SetItemChecked(i, true);
                }
                // Archive checked list.
                ArchiveSelected();
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Archive files selected/checked in the list.
        /// </summary>
        public void ArchiveSelected()
        {
            try
            {
                // Same flow as DeleteSelected, except that entries go to FilesToArchive, which
                // ShowFileList does not clear.
                DialogResult result = TordelorMessageBox.ShowQuestion("Möchten Sie die Dateien wirklich archivieren?");
                if (result == DialogResult.Yes)
                {
                    // Backward walk for the same reason as in DeleteSelected: removing an item
                    // must not move positions that are still to be processed.
                    for (int i = listBoxFiles.CheckedIndices.Count - 1; i >= 0; i--)
                    {
                        int index = listBoxFiles.CheckedIndices[i];
                        // Reports are skipped as in DeleteSelected.
                        if (!(listBoxFiles.Items[index] is ListItem<FileInfo, string> item))
                        {
                            continue;
                        }

                        if (item.Key.Exists)
                        {
                            FilesToArchive.Add(item.Key);
                            listBoxFiles.Items.RemoveAt(index);                            
                            ClientToolbox.Logger.Info($"Die Datei {item.Key.FullName} wurde archiviert.");
                        }
                        else
                        {
                            ClientToolbox.Logger.Info($"Die Datei {item.Key.FullName} existiert nicht im Versandverzeichnis und wurde daher nicht archiviert.");
                        }
                    }
                }
            }
            catch (Exception ex)
            {  
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Builds a file list from a file and a sender id for normal file sending in InfoBox.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <param name="senderId">The sender id (if empty, it's taken from the filename).</param>
        /// <returns>An XML file list.</returns>
        public static XmlDocument BuildFileReportList(string filePath, string senderId)
        {
            try
            {
                // Builds file_list > sender > file or report, the paths that ShowFileList queries.
                // When the file does not exist, the document stays without a root and is returned
                // empty.
                XmlDocument fileList = new XmlDocument();

                XmlElement fileListElement = fileList.CreateElement("file_list");
                XmlElement fileSenderElement = fileList.CreateElement("sender");

                fileListElement.SetAttribute("name", filePath);
                fileListElement.SetAttribute("version", "1.0.0.0");

                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    // The encoding is derived from the file name, the same way ShowFileInfo does
                    // it, so both read the text identically.
                    string content = File.ReadAllText(fileInfo.FullName, ReportInfo.GetLdtEncodingFromFilename(fileInfo.Name));
                    LdtVersion ldtVersion = LdtVersion.GetFromContentString(content);

                    // A major version of 3 lists the whole file as one file element. Any other
                    // version is split into one report element per contained report.
                    if (ldtVersion.Major == 3)
                    {
                        // Sender id.
                        if (senderId == null)
                        {
                            // Only null triggers this derivation; an empty string is written as
                            // given. The second-to-last part split at '_' is used, for example
                            // "a_b_c.ldt" gives the parts a, b and c.ldt and so the sender "b". A
                            // name without '_' gives an empty sender.
                            string[] filenameParts = fileInfo.Name.Split('_');
                            senderId = filenameParts.Length > 1 ? filenameParts[filenameParts.Length - 2] : "";
                        }
                        fileSenderElement.SetAttribute("name", senderId);

                        // One complete file.
                        XmlElement fileElement = fileList.CreateElement("file");
                        fileElement.SetAttribute("name", filePath);
                        fileElement.SetAttribute("size", fileInfo.Length.ToString());
                        fileSenderElement.AppendChild(fileElement);
                    }
                    else
                    {
                        // Sender id.
                        if (senderId == null)
                        {
                            // Drops the first three and the last four characters. For example
                            // "abc12345.ldt" (12 characters) gives Substring(3, 5) = "12345".
                            // Names of seven characters or fewer are used whole.
                            senderId = fileInfo.Name.Length > 7 ? fileInfo.Name.Substring(3, fileInfo.Name.Length - 7) : fileInfo.Name;
                        }
                        fileSenderElement.SetAttribute("name", senderId);

                        // Parse and save all contained reports.
                        List<Report> reports = Report.GetContainedReports(fileInfo.Name, content);
                        // Each report element gets the barcode read from the report content as its
                        // name, and the full report text as its content. ShowFileList later reads
                        // both into a Report.
                        foreach (Report report in reports)
                        {
                            XmlElement reportElement = fileList.CreateElement("report");
                            reportElement.SetAttribute("name", ReportInfo.Ldt2ReportInfo.GetBarcode(report.Content));
                            reportElement.SetAttribute("content", report.Content);
                            fileSenderElement.AppendChild(reportElement);
                        }
                    }
                    
                    // Size and file count always describe just this single file, on both the
                    // sender and the list element.
                    fileSenderElement.SetAttribute("size", fileInfo.Length.ToString());
                    fileSenderElement.SetAttribute("files", "1");

                    fileListElement.SetAttribute("size", fileInfo.Length.ToString());
                    fileListElement.SetAttribute("files", "1");
                    fileListElement.AppendChild(fileSenderElement);

                    fileList.AppendChild(fileListElement);
                }

                return fileList;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
                // An empty document is also what ShowFileList skips, so a failure here leads to no
                // list entry.
                return new XmlDocument();
            }
        }

        #region  Event-Handler

        /// <summary>
        /// Show file info.
        /// </summary>
        private void ListBoxFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // With more than one selected item no single text can be shown. fileContent and
                // the search state are left as they were.
                if (listBoxFiles.SelectedItems.Count > 1)
                {
                    Text = "Dateiliste";
                    richTextBoxContent.Text = "Es wurden mehrere Dateien selektiert. Daher ist keine Dateiansicht möglich.";
                    return;
                }

                // Falls back to the first item, so the view is not left blank while the list still
                // has entries.
                if (listBoxFiles.SelectedItem == null && listBoxFiles.Items.Count > 0)
                {
                    listBoxFiles.SelectedIndex = 0;
                }

                if (listBoxFiles.SelectedItem != null)
                {
                    // Exact type checks: an item whose type is neither of these two ListItem types
                    // is not shown, and the search below then runs on the previous fileContent.
                    if (listBoxFiles.SelectedItem.GetType() == typeof(ListItem<FileInfo, string>))
                    {
                        FileInfo fileInfo = ((ListItem<FileInfo, string>)listBoxFiles.SelectedItem).Key;
                        labelFileListInfo.Text = ((ListItem<FileInfo, string>)listBoxFiles.SelectedItem).Value;
                        ShowFileInfo(fileInfo);
                    }
                    else if (listBoxFiles.SelectedItem.GetType() == typeof(ListItem<Report, string>))
                    {
                        Report report = ((ListItem<Report, string>)listBoxFiles.SelectedItem).Key;
                        labelFileListInfo.Text = ((ListItem<Report, string>)listBoxFiles.SelectedItem).Value;
                        ShowReportInfo(report);
                    }
                }
                else
                {
                    // ClearContent also removes all list items; this branch is reached only when
                    // the list is empty anyway.
                    fileContent = string.Empty;
                    ClearContent();
                }

                // Reruns the current search on the newly loaded content, so hits of the search box
                // text are marked and indices match the new entry.
                ButtonSearch_Click(sender, e);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Shows a report.
        /// </summary>
        /// <param name="report">The report.</param>
        private void ShowReportInfo(Report report)
        {
            // Reports have no PDF button; isRtfDoc is reset so that the search reloads the report
            // as plain text.
            showPdf.Enabled = false;
            isRtfDoc = false;

            Text = report.Name;
            fileContent = report.Content;

            // Reports from file lists are parsed with the LDT2 report info, unlike LDT files,
            // which ShowFileInfo parses with Ldt3ReportInfo.
            ReportInfo reportInfo = ReportInfo.Ldt2ReportInfo.Create(fileContent, report.Sender);

            richTextBoxInfo.Rtf = reportInfo.ToRtf();
            richTextBoxContent.Text = fileContent;

            richTextBoxContent.Select(0, 0);
            richTextBoxContent.ScrollToCaret();
        }

        /// <summary>
        /// Shows a file.
        /// </summary>
        /// <param name="fileInfo">The file information.</param>
        private void ShowFileInfo(FileInfo fileInfo)
        {
            try
            {
                // Reset first, so that only the RTF branch below makes the search reload the
                // content through the Rtf property.
                isRtfDoc = false;

                // Show file without export.
                if (fileInfo != null && fileInfo.Exists)
                {
                    Text = fileInfo.FullName;

                    // Read file and show content.
                    Encoding encoding = ReportInfo.GetLdtEncodingFromFilename(fileInfo.Name);
                    // Every file type is read as text first; the PDF branch then discards it.
                    fileContent = File.ReadAllText(fileInfo.FullName, encoding);

                    if (fileInfo.Extension.ToLower() == ".rtf")
                    {
                        isRtfDoc = true;    
                        richTextBoxContent.Rtf = fileContent;
                    }
                    else if (fileInfo.Extension.ToLower() == ".pdf")
                    {
                        // The content box stays empty for PDFs, also when the search reloads it.
                        fileContent = string.Empty;
                        // The PDF opens in a modal dialog, so this call blocks until the dialog is
                        // closed, and the dialog is disposed afterwards.
                        PdfBox pdf = new PdfBox();
                        pdf.LoadPdf(fileInfo.FullName);
                        pdf.ShowDialog();
                        pdf.Dispose();
                    }
                    else if (fileInfo.Extension.ToLower() == ".ldt")
                    {
                        // Show some report infos.
                        string sender = string.Empty;
                        // When the path is not in fileInfos, TryGetValue sets sender to null, not
                        // to the empty string it was given beforehand.
                        fileInfos.TryGetValue(fileInfo.FullName, out sender);
                        ReportInfo reportInfo = ReportInfo.Ldt3ReportInfo.Create(fileContent, sender);
                        richTextBoxInfo.Rtf = reportInfo.ToRtf();
                        // Show LDT file.
                        richTextBoxContent.Text = fileContent;

                        // The PDF button and icon depend on both the feature flag and whether the
                        // LDT content has a PDF. With the flag off, both stay disabled and hidden.
                        if(FeatureLicense.Active.GetAsBoolean("ldt3.show.pdf"))
                        {
                            showPdf.Enabled = reportInfo.HasPdf;
                            pictureBoxPdf.Visible = reportInfo.HasPdf;
                        }
                        else
                        {
                            showPdf.Enabled = false;
                            pictureBoxPdf.Visible = false;
                        }
                    }
                    else
                    {
                        richTextBoxContent.Text = fileContent;
                    }
                }
                else
                {
                    // Empties fileContent, so the search that follows restores this message text
                    // instead of older content.
                    fileContent = string.Empty;
                    richTextBoxContent.Text = "Die gewählte Datei existiert nicht (mehr)!";
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Search item in text.
        /// </summary>
        private void TextBoxSearch_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Keys.Enter and Keys.Return have the same value, so either test matches the same
                // key.
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
                {
                    // Check if the same text is searched again.
                    if (currentSearchString == textBoxSearch.Text)
                    {
                        ButtonSearchNext_Click(sender, e);
                    }
                    else
                    {
                        ButtonSearch_Click(sender, e);
                    }

                    // SuppressKeyPress keeps the Enter key from reaching the text box. Focus
                    // returns from richTextBoxContent, which the search selected, so a repeated
                    // Enter moves on to the next hit.
                    e.SuppressKeyPress = true;
                    textBoxSearch.Focus();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Performs the search.
        /// </summary>
        private void ButtonSearch_Click(object sender, EventArgs e)
        {
            try
            {
                // Old hits are dropped even when the new search finds nothing, which disables
                // previous and next.
                indices.Clear();

                // Reloading from fileContent replaces the text, and with it all yellow marks of
                // the previous search.
                if (isRtfDoc)
                {
                    richTextBoxContent.Rtf = fileContent;
                }
                else
                {
                    richTextBoxContent.Text = fileContent;
                }
                // Measured on the text just reloaded, which the hits below are taken from.
                int lastHit = richTextBoxContent.Text.LastIndexOf(textBoxSearch.Text, StringComparison.CurrentCultureIgnoreCase) ;

                // Remain "plain view" without search, if there is no match.
                if (lastHit < 0)
                {
                    // No hit keeps currentSearchString unchanged, so a later Enter with the same
                    // text starts a fresh search again.
                    return;
                }

                if (textBoxSearch.Text != string.Empty)
                {
                    // Both counters start at 0. The while condition guarantees that at least one
                    // hit is found, so indices is never empty when it is read below.
                    currentIndex = 0;
                    int start = 0;

                    currentSearchString = textBoxSearch.Text;

                    // The loop stops once start has passed the last hit. For "abcabc" and "bc":
                    // the last hit is at 4. Starting at 0, the first pass finds 1 and moves start
                    // to 1 + 2 = 3. The second pass finds 4 and moves start to 6. The result is
                    // indices = [1, 4].
                    while (start <= lastHit)
                    {
                        // With RichTextBoxFinds.None the match is case-insensitive, like the
                        // IndexOf calls. The hit is selected, as Mono's Find does not, so that
                        // SelectionBackColor colours it.
                        start = richTextBoxContent.Find(textBoxSearch.Text, start, richTextBoxContent.TextLength, RichTextBoxFinds.None);
                        indices.Add(start);
                        richTextBoxContent.Select(start, textBoxSearch.Text.Length);

                        // Mark the keyword.
                        richTextBoxContent.SelectionBackColor = Color.Yellow;

                        // Set position + text length to get the start of the next possible search match.
                        start = richTextBoxContent.Text.IndexOf(textBoxSearch.Text, start, StringComparison.CurrentCultureIgnoreCase) + textBoxSearch.Text.Length;
                    }

                    // Jumps to the first hit. The last Select() moves focus to the content box so
                    // that the selection can be seen.
                    currentIndex = 0;
                    // Goto the first hit and set caret to it.
                    richTextBoxContent.Find(textBoxSearch.Text, indices[currentIndex], richTextBoxContent.TextLength, RichTextBoxFinds.None);
                    richTextBoxContent.Select(indices[currentIndex], textBoxSearch.Text.Length);

                    richTextBoxContent.Select();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Search previous item in text.
        /// </summary>
        private void ButtonSearchPrev_Click(object sender, EventArgs e)
        {
            try
            {
                if (indices.Count > 0)
                {
                    // Wraps backwards. For example, with 3 hits, going back from position 0 moves
                    // to position 2.
                    currentIndex--;

                    if (currentIndex < 0)
                    {
                        currentIndex = indices.Count - 1;
                    }

                    richTextBoxContent.Find(currentSearchString, indices[currentIndex], richTextBoxContent.TextLength, RichTextBoxFinds.None);
                    richTextBoxContent.Select(indices[currentIndex], currentSearchString.Length);
                    richTextBoxContent.Select();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Search next item in text.
        /// </summary>
        private void ButtonSearchNext_Click(object sender, EventArgs e)
        {
            try
            {
                if (indices.Count > 0)
                {
                    // Wraps forwards. For example, with 3 hits, going on from position 2 moves
                    // back to 0.
                    currentIndex++;

                    if (currentIndex > indices.Count - 1)
                    {
                        currentIndex = 0;
                    }

                    richTextBoxContent.Find(currentSearchString, indices[currentIndex], richTextBoxContent.TextLength, RichTextBoxFinds.None);
                    richTextBoxContent.Select(indices[currentIndex], currentSearchString.Length);
                    richTextBoxContent.Select();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Change behavior to avoid checking, when not wanted.
        /// </summary>
        private void ListBoxFiles_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Resetting NewValue to CurrentValue makes every check change have no effect, whether
            // it comes from a click or from SetItemChecked.
            if(!listBoxFiles.CheckOnClick)
            {
                e.NewValue = e.CurrentValue;
            }
        }

        /// <summary>
        /// Opens a PDF viewer for the embedded PDFs.
        /// </summary>
        private void ShowPdf_Click(object sender, EventArgs e)
        {
            try
            {
                // fileContent still holds the text of the LDT file shown by ShowFileInfo, and the
                // PDF attachments are read from it. The button is only enabled for such files.
                if (listBoxFiles.SelectedItem != null && listBoxFiles.SelectedItem.GetType() == typeof(ListItem<FileInfo, string>))
                {
                    PdfBox pdf = new PdfBox(((ListItem<FileInfo, string>)listBoxFiles.SelectedItem).Key, ReportInfo.Ldt3ReportInfo.GetPdfAttachments(fileContent))
                    {
                        // The dialog is told to delete its files once it is closed; it is disposed
                        // right after the modal call returns.
                        DeleteFilesAfterClose = true
                    };

                    pdf.ShowDialog();
                    pdf.Dispose();
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod());
            }
        }

        #endregion

        #endregion
    }
}
