/*
 * Shows an archive folder as a checkable tree, copies the checked files back into a configured
 * save folder, and searches LDT files in a date range by patient name. Loading the page builds the
 * tree from the archive folder and expands the current month and day. Checking a tree node updates
 * the shared checkedFiles list, and the copy button works only from that list. The search walks
 * one day folder per date and parses each LDT file into reports. Double-clicking a file opens a
 * viewer. The isDoubleClick flag links the mouse-down handler to the expand and collapse handlers
 * of the search tree.
 */
using Tordelor.InfoBoxWebClient.Helpers.Boxes;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClient.Tools;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;

namespace Tordelor.InfoBoxWebClient.TabPages
{
    public class TabPageArchive : UserControl
    {
        /// <summary>
        /// Created on first read of ClientConfig and disposed with the control. It supplies the
        /// archive path, the save path and the rename and timestamp settings.
        /// </summary>
        private InfoBoxWebClientConfig infoBoxClientConfig;
        /// <summary>
        /// Created on first read of ConvertFunction and disposed with the control.
        /// </summary>
        private InfoBoxWebClientConvertFunction infoBoxWebClientConvertFunction;
        /// <summary>
        /// Set by each mouse-down in the search tree and cleared by the first expand or collapse
        /// event that reads it while set.
        /// </summary>
        private bool isDoubleClick;

        private IContainer components;
        private GroupBox groupBoxArchive;
        private FlowLayoutPanel flowLayoutPanelButtons;
        private Button buttonClose;
        private Button buttonArchiveGet;
        private TreeView treeViewArchiveFiles;
        private ImageList imageListArchive;
        private TableLayoutPanel tableLayoutPanel;
        private Button buttonRefresh;
        private GroupBox groupBoxSearch;
        private TableLayoutPanel tableLayoutPanelSearch;
        private Label labelSearchArchiveDay;
        private DateTimePicker dateTimePickerFromDate;
        private Label labelSearchFilter;
        private TextBox textBoxSearchFilter;
        private Button buttonSearch;
        private TreeView treeViewSearchResult;
        private Label labelFrom;
        private Label labelTo;
        private DateTimePicker dateTimePickerToDate;

        /// <summary>
        /// Archive files whose tree nodes are checked. Each entry is the same FileInfo instance
        /// that was added, so List.Remove can find it by reference. Loading the page clears it, and
        /// the copy button reads it.
        /// </summary>
        private readonly List<FileInfo> checkedFiles = new List<FileInfo>();

        /// <summary>
        /// Sets the font before InitializeComponent so the designer's font-based auto scaling uses
        /// it. The search range then defaults to the last two weeks plus today as whole days, from
        /// midnight to the last millisecond of today.
        /// </summary>
        public TabPageArchive()
        {
            Font = ClientToolbox.DefaultFontSansSerif;

            InitializeComponent();
            dateTimePickerToDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59, 999);
            dateTimePickerFromDate.Value = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, 0).AddDays(-14); // Zwei Wochen

            // Runs after InitializeComponent because the image list field is created there, and
            // AddElements looks up icons in it by key.
            ClientToolbox.FillTordelorImageList(ref imageListArchive);
        }

        /// <summary>
        /// Creates a default config on first read when none was assigned, so callers never get
        /// null.
        /// </summary>
        internal InfoBoxWebClientConfig ClientConfig
        {
            [Pure]
            get
            {
                if (infoBoxClientConfig == null)
                {
                    infoBoxClientConfig = new InfoBoxWebClientConfig();
                }

                return infoBoxClientConfig;
            }

            set => infoBoxClientConfig = value;
        }

        /// <summary>
        /// Lazily created in the same way as ClientConfig.
        /// </summary>
        internal InfoBoxWebClientConvertFunction ConvertFunction
        {
            [Pure]
            get
            {
                if (infoBoxWebClientConvertFunction == null)
                {
                    infoBoxWebClientConvertFunction = new InfoBoxWebClientConvertFunction();
                }

                return infoBoxWebClientConvertFunction;
            }

            set => infoBoxWebClientConvertFunction = value;
        }

        /// <summary>
        /// Besides the two buttons, this switches the control two levels up the parent chain, so
        /// the surrounding UI is locked while files are copied.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void EnableControls(bool enable)
        {
            buttonClose.Enabled = enable;
            buttonArchiveGet.Enabled = enable;
            Parent.Parent.Enabled = enable;
        }

        /// <summary>
        /// Adds one node per subdirectory of directoryInfo and fills it recursively. Each folder
        /// node lists its child folders first and then its files. Files that sit directly in
        /// directoryInfo get no node here; only files inside its subdirectories do. Node Name
        /// equals the folder or file name, which the search in TabPageArchive_Load relies on.
        /// </summary>
        private void AddElements(TreeNode treeNode, DirectoryInfo directoryInfo)
        {
            foreach (DirectoryInfo subDirectoryInfo in directoryInfo.GetDirectories())
            {
                TreeNode subTreeNode = new TreeNode(subDirectoryInfo.Name)
                {
                    ImageIndex = imageListArchive.Images.IndexOfKey("folder")
                };
                subTreeNode.SelectedImageIndex = subTreeNode.ImageIndex;
                subTreeNode.Name = subDirectoryInfo.Name;

                // Recursion happens only for folders that have subfolders, so the deepest folders
                // get just their file nodes.
                if (subDirectoryInfo.GetDirectories().Length > 0)
                {
                    AddElements(subTreeNode, subDirectoryInfo);
                }

                // Files
                foreach (FileInfo fileInfo in subDirectoryInfo.GetFiles())
                {
                    // Files with any other extension keep the generic icon. IndexOfKey returns -1
                    // for a missing key, which leaves the node without a matching icon.
                    int imageIndex = imageListArchive.Images.IndexOfKey("text_binary");
                    // The comparison lowercases the extension, so ".PDF" and ".pdf" get the same
                    // icon.
                    switch (fileInfo.Extension.ToLower())
                    {
                        case ".pdf":
                            imageIndex = imageListArchive.Images.IndexOfKey("pdf");
                            break;
                        case ".rtf":
                            imageIndex = imageListArchive.Images.IndexOfKey("text_rich");
                            break;
                        case ".txt":
                        case ".log":
                            imageIndex = imageListArchive.Images.IndexOfKey("text");
                            break;
                    }

                    TreeNode fileTreeNode = new TreeNode(fileInfo.Name, imageIndex, imageIndex)
                    { Name = fileInfo.Name };

                    subTreeNode.Nodes.Add(fileTreeNode);
                }

                treeNode.Nodes.Add(subTreeNode);
            }
        }

        /// <summary>
        /// For a leaf node, adds the matching archive file to checkedFiles or removes it. For a
        /// folder node, sets Checked on every child and recurses into child folders. Setting
        /// Checked also raises AfterCheck for each child whose state changes, so leaves can reach
        /// this method more than once; the containment test keeps the list free of duplicates.
        /// </summary>
        private void CheckAllChildNodes(TreeNode treeNode, bool nodeChecked)
        {
            if (treeNode.Nodes.Count == 0)
            {
                // FullPath starts with the root text, so splitting at most once drops it. For
                // example, "Archiv\a\b\x.ldt" becomes ["Archiv", "a\b\x.ldt"], and the second part
                // is relative to the archive folder. A root with no children gives one element and
                // is skipped.
                string[] split = treeNode.FullPath.Split(new[] { treeViewArchiveFiles.PathSeparator }, 2, StringSplitOptions.None);
                if (split.Length > 1)
                {
                    // File
                    bool isStillContained = false;
                    FileInfo ldt = new FileInfo(Path.Combine(ClientConfig.ParamArchivPfad, split[1]));
                    // An empty folder is also a leaf; it names a directory rather than a file, so
                    // Exists is false and nothing is recorded.
                    if (!ldt.Exists)
                    {
                        return;
                    }

                    foreach (FileInfo checkedFileInfo in checkedFiles)
                    {
                        if (checkedFileInfo.FullName == ldt.FullName)
                        {
                            // Swaps in the instance already in the list. FileInfo compares by
                            // reference, so a newly created FileInfo would never be removed.
                            ldt = checkedFileInfo;
                            isStillContained = true;
                            break;
                        }
                    }

                    if (nodeChecked && !isStillContained)
                    {
                        checkedFiles.Add(ldt);
                    }
                    else if (!nodeChecked)
                    {
                        checkedFiles.Remove(ldt);
                    }
                }
            }
            else
            {
                // Node
                foreach (TreeNode tn in treeNode.Nodes)
                {
                    tn.Checked = nodeChecked;

                    if (tn.Nodes.Count > 0)
                    {
                        // Wenn Knoten Unterknoten hat, dann diese auch rekursiv aufrufen
                        CheckAllChildNodes(tn, nodeChecked);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from ClientConfig.ParamArchivPfad and drops the previous
        /// selection. With an empty or missing path, only the root node remains. It also serves as
        /// the refresh handler.
        /// </summary>
        private void TabPageArchive_Load(object sender, EventArgs e)
        {
            try
            {
                checkedFiles.Clear();

                int imageIndex = imageListArchive.Images.IndexOfKey("doctor");
                TreeNode archivRootTreeNode = new TreeNode("Archiv", imageIndex, imageIndex);

                treeViewArchiveFiles.Nodes.Clear();
                treeViewArchiveFiles.Nodes.Add(archivRootTreeNode);

                if (!string.IsNullOrEmpty(ClientConfig.ParamArchivPfad))
                {
                    DirectoryInfo archivPath = new DirectoryInfo(ClientConfig.ParamArchivPfad);
                    if (archivPath.Exists)
                    {
                        AddElements(archivRootTreeNode, archivPath);

                        TreeNode currentTreeNode = archivRootTreeNode;

                        // Zum aktuell Pfad expandieren
                        DateTime now = DateTime.Now;
                        // These paths rely on the archive layout of year, month and day folders.
                        // They are compared with node FullPath values, so they must use the same
                        // separator as the tree.
                        string yearPath = archivRootTreeNode.FullPath + treeViewArchiveFiles.PathSeparator + now.ToString("yyyy");
                        string monthPath = yearPath + treeViewArchiveFiles.PathSeparator + now.ToString("MM");
                        string dayPath = monthPath + treeViewArchiveFiles.PathSeparator + now.ToString("dd");

                        // Find matches node Name at any depth, so a month name can also match
                        // folders in other years or day folders with the same number. The FullPath
                        // check keeps only the current year's month.
                        TreeNode[] treeNodes = currentTreeNode.Nodes.Find(now.ToString("MM"), true);
                        foreach (TreeNode treeNode in treeNodes)
                        {
                            if (treeNode.FullPath == monthPath)
                            {
                                currentTreeNode = treeNode;
                                currentTreeNode.EnsureVisible();
                                currentTreeNode.Expand();
                                break;
                            }
                        }

                        // If the month was not found, currentTreeNode is still the root and the
                        // whole tree is searched. The exact day path still has to match.
                        treeNodes = currentTreeNode.Nodes.Find(now.ToString("dd"), true);
                        foreach (TreeNode treeNode in treeNodes)
                        {
                            if (treeNode.FullPath == dayPath)
                            {
                                treeNode.EnsureVisible();
                                treeNode.Expand();
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Copies each checked archive file into ClientConfig.ParamSavePfad after a yes/no
        /// confirmation. The name may change on the way, and a target file with the same name is
        /// replaced. Controls are locked during the copy and unlocked on both success and failure.
        /// </summary>
        private void ButtonArchiveGet_Click(object sender, EventArgs e)
        {
            try
            {
                EnableControls(false);
                if (checkedFiles.Count > 0)
                {
                    DialogResult dr = TordelorMessageBox.Show("Möchten Sie die gewählten Archivdaten wieder bereitstellen?\n" +
                                                          "Gleichnamige Dateien im Zielpfad werden überschrieben!", string.Empty, MessageBoxButtons.YesNo);
                    if (dr == DialogResult.Yes)
                    {
                        foreach (FileInfo fileInfo in checkedFiles)
                        {
                            string filename = fileInfo.Name;
                            // When the configured text occurs anywhere in the archive name, the
                            // whole file name becomes that configured text. The timestamp step
                            // then sees the replaced name.
                            if (ClientConfig.ParamRenameLDT2Name.Length > 0 && filename.Contains(ClientConfig.ParamRenameLDT2Name))
                            {
                                filename = ClientConfig.ParamRenameLDT2Name; // Name aus dem Archivnamen entfernen
                            }

                            // A timestamp counts only as the second-to-last dot-separated part,
                            // and only with at least three parts. For example, "a.T.ldt" splits
                            // into [a, T, ldt]. If T parses in the configured format under the
                            // de-DE culture, the name is rebuilt as "a.ldt" by skipping index 1.
                            string[] filenameSplit = filename.Split('.');
                            if (ClientConfig.ParamArchivTimestamp 
                                && filenameSplit.Length > 2)
                            {
                                string timestamp = filenameSplit[filenameSplit.Length - 2];
                                if (DateTime.TryParseExact(timestamp, ClientToolbox.InfoWebClientArchiveFileTimestampFormat, new CultureInfo("de-DE"),
                                                           DateTimeStyles.None, out _))
                                {
                                    // Gültiger Zeitstempel in Dateinamen gefunden -> diesen entfernen
                                    filename = filenameSplit[0];
                                    for (int i = 1; i < filenameSplit.Length; i++)
                                    {
                                        if (i != filenameSplit.Length - 2)
                                        {
                                            filename += "." + filenameSplit[i];
                                        }
                                    }
                                }
                            }

                            FileInfo outputFile = new FileInfo(Path.Combine(ClientConfig.ParamSavePfad, filename));
                            // Refresh reloads the cached Exists value, because the file may have
                            // been removed after it was checked. Such files are skipped without a
                            // message.
                            fileInfo.Refresh();
                            if (fileInfo.Exists)
                            {
                                // Remove existing file
                                if (outputFile.Exists)
                                {
                                    // CopyTo without the overwrite flag throws when the target
                                    // exists, so the old file is deleted first.
                                    outputFile.Delete();
                                }

                                fileInfo.CopyTo(outputFile.FullName);
                                ClientToolbox.Logger.Info(string.Format(AssemblyConfig.GetAppCultureInfo(),
                                                                        "Die Datei {0} wurde wieder bereitgestellt.", fileInfo.FullName));
                            }
                        }
                    }
                }

                EnableControls(true);
            }
            catch (Exception ex)
            {
                EnableControls(true);
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        private void ButtonClose_Click(object sender, EventArgs e)
        {
            ParentForm.Close();
        }

        /// <summary>
        /// Checks raised by code also reach this handler, which is how checking a folder records
        /// its files.
        /// </summary>
        private void TreeViewArchiveFiles_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                CheckAllChildNodes(e.Node, e.Node.Checked);
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Opens a preview for an existing leaf file. PDFs open in PdfBox and everything else opens
        /// in FileListViewerBox. The path is rebuilt from the node's FullPath the same way as in
        /// CheckAllChildNodes.
        /// </summary>
        private void TreeViewArchiveFiles_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                // Folder nodes are ignored. An empty folder passes this test but fails the
                // File.Exists check below.
                if (e.Node.FirstNode != null)
                {
                    return; // Only leaf nodes
                }

                // Split -> root name must be removed (first element) to create full path
                string[] split = e.Node.FullPath.Split(new[] { treeViewArchiveFiles.PathSeparator }, 2, StringSplitOptions.None);
                if (split.Length > 1)
                {
                    string filename = Path.Combine(ClientConfig.ParamArchivPfad, split[1]);
                    if (!File.Exists(filename))
                    {
                        return;
                    }

                    if (filename.ToLower().EndsWith(".pdf"))
                    {
                        PdfBox pdfBox = new PdfBox();
                        pdfBox.LoadPdf(filename);
                        pdfBox.ShowDialog();
                        pdfBox.Dispose();
                    }
                    else
                    {
                        using (FileListViewerBox fileListViewerBox = new FileListViewerBox(FileListViewer.BuildFileReportList(filename, null)))
                        {
                            fileListViewerBox.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Reloads the tree, which also clears checkedFiles.
        /// </summary>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            TabPageArchive_Load(sender, e);
        }

        /// <summary>
        /// Splits the filter text at commas and spaces and scans one archive day folder per date,
        /// from the from date up to and including the to date. Each LDT file is parsed into
        /// reports, and a report matches when any filter is a case-insensitive substring of its
        /// last or first name. Matching reports are grouped under a node for their day path. A
        /// message appears only when nothing matched in the whole range.
        /// </summary>
        private void ButtonSearch_Click(object sender, EventArgs e)
        {
            char[] chars = { ',', ' ' };
            // For example, "Muster, Anna" becomes [Muster, Anna], and either part alone is enough
            // for a match. Text made only of separators gives no filters and leaves the old
            // results in place.
            string[] filters = textBoxSearchFilter.Text.Split(chars, StringSplitOptions.RemoveEmptyEntries);
            if (filters.Length == 0)
            {
                return;
            }

            treeViewSearchResult.Nodes.Clear();

            // The loop compares full timestamps. With the default range, a date at midnight stays
            // below the to value of 23:59:59.999, so the last day is included.
            for (DateTime searchDate = dateTimePickerFromDate.Value; searchDate <= dateTimePickerToDate.Value; searchDate = searchDate.AddDays(1))
            {
                string currentPath = Path.Combine(searchDate.Year.ToString("D4"),  searchDate.Month.ToString("D2"), searchDate.Day.ToString("D2"));
                string currentArchivPath = Path.Combine(ClientConfig.ParamArchivPfad, currentPath);
                List<FileInfo> fileList = ClientToolbox.GetFileList(currentArchivPath, "*.ldt");
                if (fileList.Count > 0)
                {
                    TreeNode searchResult = new TreeNode(currentPath);
                    foreach (FileInfo fileInfo in fileList)
                    {
                        string content = string.Empty;
                        if (fileInfo.Exists)
                        {
                            // The encoding is taken from the file name, so files in the same
                            // folder may be read with different encodings.
                            content = File.ReadAllText(fileInfo.FullName,
                                                       ReportInfo.GetLdtEncodingFromFilename(fileInfo.Name));
                        }

                        // More than 1 ldt report is possible
                        foreach (Report report in Report.GetContainedReports(fileInfo.FullName, content))
                        {
                            bool search = false;
                            ReportInfo reportInfo = report.GetReportInfo();
                            foreach (string filter in filters)
                            {
                                if ((!string.IsNullOrEmpty(reportInfo.LastName) && reportInfo.LastName.ToLower().Contains(filter.ToLower())) ||
                                    (!string.IsNullOrEmpty(reportInfo.FirstName) && reportInfo.FirstName.ToLower().Contains(filter.ToLower())))
                                {
                                    search = true;
                                    break;
                                }
                            }

                            if (search)
                            {
                                // Name holds the full file path;
                                // TreeViewSearchResult_NodeMouseDoubleClick opens the viewer from
                                // it.
                                TreeNode result = new TreeNode(fileInfo.Name)
                                {   // Complete path for preview
                                    Name = fileInfo.FullName
                                };
                                // The first name is appended after a comma only when present.
                                TreeNode prevNode = new TreeNode(reportInfo.LastName + (string.IsNullOrEmpty(reportInfo.FirstName) ? "" : ", " + reportInfo.FirstName));
                                result.Nodes.Add(prevNode);
                                prevNode = new TreeNode("*" + reportInfo.BirthDate);
                                result.Nodes.Add(prevNode);
                                prevNode = new TreeNode(reportInfo.Type + (reportInfo.HasPdf ? " + PDF" : ""));
                                result.Nodes.Add(prevNode);
                                // Report date and test results hang under the state node rather
                                // than directly under the file node.
                                TreeNode dateNode = new TreeNode(reportInfo.ReportState);
                                result.Nodes.Add(dateNode);
                                prevNode = new TreeNode(reportInfo.ReportDate);
                                dateNode.Nodes.Add(prevNode);

                                // Untersuchungsergebnis
                                if (reportInfo.Type == ReportInfo.ReportType.Ldt3)
                                {
                                    foreach (ReportInfo.TestResult testResult in ReportInfo.Ldt3ReportInfo.GetTestResults(report.Content))
                                    {
                                        // The state text is shown in brackets unless the state
                                        // code is "A" or "06".
                                        string testResultState = (testResult.State != "A" && testResult.State != "06" ? string.Format(" [{0}]", testResult.StateText) : "");
                                        prevNode = new TreeNode(string.Format("{0} ({1}{2}){3}", testResult.Name, testResult.Value, testResult.Unit, testResultState));
                                        dateNode.Nodes.Add(prevNode);
                                    }
                                }

                                searchResult.Nodes.Add(result);
                                result.Expand();
                            }
                        }
                    }

                    // Day nodes without a matching report are never added, so empty days do not
                    // appear.
                    if (searchResult.Nodes.Count > 0)
                    {
                        treeViewSearchResult.Nodes.Add(searchResult);
                        searchResult.Expand();
                    }
                }
            }

            if (treeViewSearchResult.Nodes.Count == 0)
            {
                TordelorMessageBox.Show("Es wurden keine Dateien mit dem Suchkriterium gefunden.");
            }
        }

        /// <summary>
        /// Enter in the filter box runs the search. SuppressKeyPress stops the key from also
        /// reaching the text box. This handler's try block also covers exceptions from the search.
        /// </summary>
        private void TextBoxSearchFilter_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Enter)
                {
                    e.SuppressKeyPress = true;
                    ButtonSearch_Click(sender, e);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Only nodes whose Name holds an existing file path open the viewer. In this tree, that
        /// means the file result nodes.
        /// </summary>
        private void TreeViewSearchResult_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(e.Node.Name) && File.Exists(e.Node.Name))
                {
                    using (FileListViewerBox fileListViewerBox = new FileListViewerBox(FileListViewer.BuildFileReportList(e.Node.Name, null)))
                    {
                        fileListViewerBox.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// e.Clicks is above 1 on the second press of a double-click. The flag lets the expand and
        /// collapse handlers tell that gesture apart from other toggles.
        /// </summary>
        private void TreeViewSearchResult_MouseDown(object sender, MouseEventArgs e)
        {
            isDoubleClick = (e.Clicks > 1);
        }

        /// <summary>
        /// A double-click on a file result node (level 1, under a day node) opens the viewer, and
        /// this cancel keeps it from also collapsing the node. The flag is cleared so only the
        /// first toggle after the double-click is suppressed.
        /// </summary>
        private void TreeViewSearchResult_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            if (isDoubleClick && e.Action == TreeViewAction.Collapse)
            {
                if (e.Node.Level == 1)
                {
                    e.Cancel = true;
                }

                isDoubleClick = false;
            }
        }

        /// <summary>
        /// Mirrors the collapse handler, so a double-click on a collapsed file result node opens
        /// the viewer without expanding the node.
        /// </summary>
        private void TreeViewSearchResult_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (isDoubleClick && e.Action == TreeViewAction.Expand)
            {
                if (e.Node.Level == 1)
                {
                    e.Cancel = true;
                }

                isDoubleClick = false;
            }
        }

        /// <summary>
        /// The config and convert function are disposed only when the designer container exists,
        /// which InitializeComponent always creates.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
                infoBoxClientConfig?.Dispose();
                infoBoxWebClientConvertFunction?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout as a two-column grid. On the left is the checkable archive tree, and
        /// on the right is the search panel with date pickers, the filter box and the result tree.
        /// The button row below spans both columns and flows right to left. This method also wires
        /// the event handlers, including Load, which fills the archive tree.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.TreeNode treeNode1 = new System.Windows.Forms.TreeNode("Archiv");
            this.groupBoxArchive = new System.Windows.Forms.GroupBox();
            this.treeViewArchiveFiles = new System.Windows.Forms.TreeView();
            this.imageListArchive = new System.Windows.Forms.ImageList(this.components);
            this.flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.buttonArchiveGet = new System.Windows.Forms.Button();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.groupBoxSearch = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanelSearch = new System.Windows.Forms.TableLayoutPanel();
            this.labelSearchArchiveDay = new System.Windows.Forms.Label();
            this.dateTimePickerFromDate = new System.Windows.Forms.DateTimePicker();
            this.labelSearchFilter = new System.Windows.Forms.Label();
            this.textBoxSearchFilter = new System.Windows.Forms.TextBox();
            this.buttonSearch = new System.Windows.Forms.Button();
            this.treeViewSearchResult = new System.Windows.Forms.TreeView();
            this.labelFrom = new System.Windows.Forms.Label();
            this.labelTo = new System.Windows.Forms.Label();
            this.dateTimePickerToDate = new System.Windows.Forms.DateTimePicker();
            this.groupBoxArchive.SuspendLayout();
            this.flowLayoutPanelButtons.SuspendLayout();
            this.tableLayoutPanel.SuspendLayout();
            this.groupBoxSearch.SuspendLayout();
            this.tableLayoutPanelSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxArchive
            // 
            this.groupBoxArchive.Controls.Add(this.treeViewArchiveFiles);
            this.groupBoxArchive.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxArchive.Location = new System.Drawing.Point(3, 3);
            this.groupBoxArchive.Name = "groupBoxArchive";
            this.groupBoxArchive.Size = new System.Drawing.Size(493, 514);
            this.groupBoxArchive.TabIndex = 0;
            this.groupBoxArchive.TabStop = false;
            this.groupBoxArchive.Text = "Archivbereitstellung";
            // 
            // treeViewArchiveFiles
            // 
            this.treeViewArchiveFiles.CheckBoxes = true;
            this.treeViewArchiveFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewArchiveFiles.ImageIndex = 0;
            this.treeViewArchiveFiles.ImageList = this.imageListArchive;
            this.treeViewArchiveFiles.Location = new System.Drawing.Point(3, 16);
            this.treeViewArchiveFiles.Name = "treeViewArchiveFiles";
            // Node paths are joined to the archive folder, so they use the platform's separator.
            this.treeViewArchiveFiles.PathSeparator = Path.DirectorySeparatorChar.ToString();
            treeNode1.Name = "NodeRoot";
            treeNode1.Text = "Archiv";
            this.treeViewArchiveFiles.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            treeNode1});
            this.treeViewArchiveFiles.SelectedImageIndex = 0;
            this.treeViewArchiveFiles.Size = new System.Drawing.Size(487, 495);
            this.treeViewArchiveFiles.TabIndex = 0;
            this.treeViewArchiveFiles.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.TreeViewArchiveFiles_AfterCheck);
            this.treeViewArchiveFiles.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeViewArchiveFiles_NodeMouseDoubleClick);
            // 
            // imageListArchive
            // 
            this.imageListArchive.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListArchive.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListArchive.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // flowLayoutPanelButtons
            // 
            this.tableLayoutPanel.SetColumnSpan(this.flowLayoutPanelButtons, 2);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonClose);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonRefresh);
            this.flowLayoutPanelButtons.Controls.Add(this.buttonArchiveGet);
            this.flowLayoutPanelButtons.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanelButtons.Location = new System.Drawing.Point(3, 523);
            this.flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            this.flowLayoutPanelButtons.Size = new System.Drawing.Size(762, 29);
            this.flowLayoutPanelButtons.TabIndex = 2;
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(659, 3);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(100, 25);
            this.buttonClose.TabIndex = 2;
            this.buttonClose.Text = "S&chließen";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.ButtonClose_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Location = new System.Drawing.Point(553, 3);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(100, 25);
            this.buttonRefresh.TabIndex = 1;
            this.buttonRefresh.Text = "&Aktualisieren";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
            // 
            // buttonArchiveGet
            // 
            this.buttonArchiveGet.Location = new System.Drawing.Point(447, 3);
            this.buttonArchiveGet.Name = "buttonArchiveGet";
            this.buttonArchiveGet.Size = new System.Drawing.Size(100, 25);
            this.buttonArchiveGet.TabIndex = 0;
            this.buttonArchiveGet.Text = "B&ereitstellen";
            this.buttonArchiveGet.UseVisualStyleBackColor = true;
            this.buttonArchiveGet.Click += new System.EventHandler(this.ButtonArchiveGet_Click);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel.Controls.Add(this.groupBoxArchive, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.flowLayoutPanelButtons, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.groupBoxSearch, 1, 0);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 35F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(768, 555);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // groupBoxSearch
            // 
            this.groupBoxSearch.Controls.Add(this.tableLayoutPanelSearch);
            this.groupBoxSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.groupBoxSearch.Location = new System.Drawing.Point(502, 3);
            this.groupBoxSearch.Name = "groupBoxSearch";
            this.groupBoxSearch.Size = new System.Drawing.Size(263, 514);
            this.groupBoxSearch.TabIndex = 1;
            this.groupBoxSearch.TabStop = false;
            this.groupBoxSearch.Text = "Archiv-Suche";
            // 
            // tableLayoutPanelSearch
            // 
            this.tableLayoutPanelSearch.ColumnCount = 3;
            this.tableLayoutPanelSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanelSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelSearch.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanelSearch.Controls.Add(this.labelSearchArchiveDay, 0, 0);
            this.tableLayoutPanelSearch.Controls.Add(this.dateTimePickerFromDate, 1, 1);
            this.tableLayoutPanelSearch.Controls.Add(this.labelSearchFilter, 0, 3);
            this.tableLayoutPanelSearch.Controls.Add(this.textBoxSearchFilter, 0, 4);
            this.tableLayoutPanelSearch.Controls.Add(this.buttonSearch, 2, 5);
            this.tableLayoutPanelSearch.Controls.Add(this.treeViewSearchResult, 0, 6);
            this.tableLayoutPanelSearch.Controls.Add(this.labelFrom, 0, 1);
            this.tableLayoutPanelSearch.Controls.Add(this.labelTo, 0, 2);
            this.tableLayoutPanelSearch.Controls.Add(this.dateTimePickerToDate, 1, 2);
            this.tableLayoutPanelSearch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelSearch.Location = new System.Drawing.Point(3, 16);
            this.tableLayoutPanelSearch.Name = "tableLayoutPanelSearch";
            this.tableLayoutPanelSearch.RowCount = 7;
            this.tableLayoutPanelSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanelSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanelSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanelSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanelSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanelSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanelSearch.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelSearch.Size = new System.Drawing.Size(257, 495);
            this.tableLayoutPanelSearch.TabIndex = 0;
            // 
            // labelSearchArchiveDay
            // 
            this.labelSearchArchiveDay.AutoSize = true;
            this.tableLayoutPanelSearch.SetColumnSpan(this.labelSearchArchiveDay, 3);
            this.labelSearchArchiveDay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSearchArchiveDay.Location = new System.Drawing.Point(3, 0);
            this.labelSearchArchiveDay.Name = "labelSearchArchiveDay";
            this.labelSearchArchiveDay.Size = new System.Drawing.Size(251, 28);
            this.labelSearchArchiveDay.TabIndex = 0;
            this.labelSearchArchiveDay.Text = "Archiv-Datum";
            this.labelSearchArchiveDay.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dateTimePickerFromDate
            // 
            this.tableLayoutPanelSearch.SetColumnSpan(this.dateTimePickerFromDate, 2);
            this.dateTimePickerFromDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dateTimePickerFromDate.Location = new System.Drawing.Point(43, 31);
            this.dateTimePickerFromDate.Name = "dateTimePickerFromDate";
            this.dateTimePickerFromDate.Size = new System.Drawing.Size(211, 20);
            this.dateTimePickerFromDate.TabIndex = 1;
            // 
            // labelSearchFilter
            // 
            this.tableLayoutPanelSearch.SetColumnSpan(this.labelSearchFilter, 3);
            this.labelSearchFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelSearchFilter.Location = new System.Drawing.Point(3, 84);
            this.labelSearchFilter.Name = "labelSearchFilter";
            this.labelSearchFilter.Size = new System.Drawing.Size(251, 28);
            this.labelSearchFilter.TabIndex = 2;
            this.labelSearchFilter.Text = "Such-Filter Patientenname";
            this.labelSearchFilter.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // textBoxSearchFilter
            // 
            this.tableLayoutPanelSearch.SetColumnSpan(this.textBoxSearchFilter, 3);
            this.textBoxSearchFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.textBoxSearchFilter.Location = new System.Drawing.Point(3, 115);
            this.textBoxSearchFilter.Name = "textBoxSearchFilter";
            this.textBoxSearchFilter.Size = new System.Drawing.Size(251, 20);
            this.textBoxSearchFilter.TabIndex = 3;
            this.textBoxSearchFilter.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TextBoxSearchFilter_KeyDown);
            // 
            // buttonSearch
            // 
            this.buttonSearch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSearch.Location = new System.Drawing.Point(154, 143);
            this.buttonSearch.Name = "buttonSearch";
            this.buttonSearch.Size = new System.Drawing.Size(100, 22);
            this.buttonSearch.TabIndex = 4;
            this.buttonSearch.Text = "Suchen";
            this.buttonSearch.UseVisualStyleBackColor = true;
            this.buttonSearch.Click += new System.EventHandler(this.ButtonSearch_Click);
            // 
            // treeViewSearchResult
            // 
            this.tableLayoutPanelSearch.SetColumnSpan(this.treeViewSearchResult, 3);
            this.treeViewSearchResult.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeViewSearchResult.Location = new System.Drawing.Point(3, 171);
            this.treeViewSearchResult.Name = "treeViewSearchResult";
            this.treeViewSearchResult.Size = new System.Drawing.Size(251, 321);
            this.treeViewSearchResult.TabIndex = 5;
            this.treeViewSearchResult.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeViewSearchResult_BeforeCollapse);
            this.treeViewSearchResult.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.TreeViewSearchResult_BeforeExpand);
            this.treeViewSearchResult.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeViewSearchResult_NodeMouseDoubleClick);
            this.treeViewSearchResult.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TreeViewSearchResult_MouseDown);
            // 
            // labelFrom
            // 
            this.labelFrom.AutoSize = true;
            this.labelFrom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelFrom.Location = new System.Drawing.Point(3, 28);
            this.labelFrom.Name = "labelFrom";
            this.labelFrom.Size = new System.Drawing.Size(34, 28);
            this.labelFrom.TabIndex = 6;
            this.labelFrom.Text = "von";
            this.labelFrom.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // labelTo
            // 
            this.labelTo.AutoSize = true;
            this.labelTo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelTo.Location = new System.Drawing.Point(3, 56);
            this.labelTo.Name = "labelTo";
            this.labelTo.Size = new System.Drawing.Size(34, 28);
            this.labelTo.TabIndex = 7;
            this.labelTo.Text = "bis";
            this.labelTo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dateTimePickerToDate
            // 
            this.tableLayoutPanelSearch.SetColumnSpan(this.dateTimePickerToDate, 2);
            this.dateTimePickerToDate.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dateTimePickerToDate.Location = new System.Drawing.Point(43, 59);
            this.dateTimePickerToDate.Name = "dateTimePickerToDate";
            this.dateTimePickerToDate.Size = new System.Drawing.Size(211, 20);
            this.dateTimePickerToDate.TabIndex = 8;
            // 
            // TabPageArchive
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(229)))), ((int)(((byte)(244)))));
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "TabPageArchive";
            this.Size = new System.Drawing.Size(768, 555);
            this.Load += new System.EventHandler(this.TabPageArchive_Load);
            this.groupBoxArchive.ResumeLayout(false);
            this.flowLayoutPanelButtons.ResumeLayout(false);
            this.tableLayoutPanel.ResumeLayout(false);
            this.groupBoxSearch.ResumeLayout(false);
            this.tableLayoutPanelSearch.ResumeLayout(false);
            this.tableLayoutPanelSearch.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
