/*
 * Tests the client's settings class and its Windows Forms windows and tabs in-process, each test
 * working in its own temporary folder that is disposed at the end. The static constructor prepares
 * the client once and keeps its message boxes from showing. ShippedConfigIn builds each test's
 * settings from the shipped file. Find and Click reach controls and private handlers by name.
 * AnswerNextDialog and AnswerDialogs close modal dialogs from a timer, because the tested call
 * blocks the test until its dialog closes. Several tests need a desktop session, since they show
 * real forms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordelor.InfoBoxWebClient;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClient.TabPages;
using Xunit;

namespace InfoBoxWebClient.Tests
{
    public class ClientTests
    {
        /// <summary>
        /// A static constructor runs once, before the first test of the class, so every test sees
        /// these two settings.
        /// </summary>
        static ClientTests()
        {
            ClientToolbox.AppEntryType = typeof(MainForm);
            // Message boxes stay suppressed; only the archive test turns this off, around a single
            // click, and turns it back on in a finally block.
            TordelorMessageBox.PreventShow = true;
        }

        /// <summary>The shipped settings in a temp folder, with the folders they name.</summary>
        private static string ShippedConfigIn(TempFolder temp, Func<string, string> change = null)
        {
            // The shipped settings name these folders, so they are created first, inside the temp
            // folder.
            foreach (string folder in new[] { "eingang", "archiv", "log" })
                Directory.CreateDirectory(temp.Combine(folder));
            string path = temp.Combine("InfoBoxWebClient.exe.config");
            // The change runs over the whole file text before it is written, so a test can alter
            // any attribute; with no change the copy matches the shipped file exactly.
            File.WriteAllText(path, (change ?? (s => s))(File.ReadAllText(TestData.ShippedConfigPath)));
            return path;
        }

        /// <summary>
        /// Searches all nested controls; Single throws, failing the test, if the name matches none
        /// or more than one.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>
        /// Invokes a handler by name, including private ones, with a null sender and
        /// EventArgs.Empty, so it fits only handlers that take (object, EventArgs); an unknown name
        /// leaves GetMethod null and the test fails.
        /// </summary>
        private static void Click(object target, string handler) =>
            target.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, new object[] { null, EventArgs.Empty });

        /// <summary>The dialog <see cref="AnswerNextDialog"/> answered last.</summary>
        internal static Form LastDialog;

        /// <summary>Answers the next modal dialog (a question) with the given result.</summary>
        internal static void AnswerNextDialog(Form owner, DialogResult answer, string input = null)
        {
            // A Windows Forms timer ticks on the UI thread's message loop, and a modal dialog
            // keeps that loop pumping, so the tick still runs while ShowDialog blocks the caller.
            // Arm this before the call that opens the dialog.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // The owner is left out, so the first other modal form found counts as the dialog.
                Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != owner && f.Modal);
                if (dialog != null)
                {
                    // Stopping at once means only this one dialog is answered.
                    timer.Stop();
                    LastDialog = dialog;
                    // Fills the dialog's only TextBox; Single fails if it has none or several.
                    if (input != null)
                        dialog.Controls.OfType<TextBox>().Single().Text = input;
                    // Setting DialogResult closes the modal form, and ShowDialog returns this
                    // value to the tested code.
                    dialog.DialogResult = answer;
                }
            };
            timer.Start();
        }

        /// <summary>Answers every modal dialog until the returned timer stops, and lists them.</summary>
        internal static Timer AnswerDialogs(List<Form> answered, DialogResult answer)
        {
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // ToList takes a snapshot of the open forms. The answered list keeps a closing
                // dialog from being answered again on a later tick. It also lets the caller count
                // the dialogs. The caller must stop the returned timer.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Modal && !answered.Contains(f)).ToList())
                {
                    answered.Add(dialog);
                    dialog.DialogResult = answer;
                }
            };
            timer.Start();
            return timer;
        }

        [Fact]
        public void SettingsLoadOverrideAndSaveRoundTripWithStoredPassword()
        {
            using (var temp = new TempFolder())
            {
                string path = ShippedConfigIn(temp);
                var config = new InfoBoxWebClientConfig(path);
                Assert.True(config.IsConfigLoaded);
                Assert.Equal("12345", config.ParamEinsender);
                // The shipped file leaves the settings unlocked; any override afterwards must lock
                // them.
                Assert.False(config.LockConfig);

                // The password override is checked below through a save and a reread.
                var overrides = new Dictionary<string, string> { { "EINSENDER", "999" }, { "PASSWORT", "geheim" } };
                Assert.True(config.LoadCommandlineConfig(ref overrides));
                Assert.True(config.LockConfig);
                Assert.Equal("999", config.ParamEinsender);
                Assert.True(config.SaveConfig());

                var reread = new InfoBoxWebClientConfig(path);
                Assert.True(reread.IsConfigLoaded);
                Assert.Equal(("999", "geheim"), (reread.ParamEinsender, reread.ParamPasswort));
                // The password comes back from the file, although its plain text appears nowhere
                // in it.
                Assert.DoesNotContain("geheim", File.ReadAllText(path));
            }
        }

        /// <summary>
        /// Each case alters one signed part of the settings: the customer number, the signature
        /// itself, or an attribute name. Each altered file must fail to load.
        /// </summary>
        [Theory]
        [InlineData("KundenNr=\"4711\"", "KundenNr=\"4712\"")]
        [InlineData("Signatur=\"", "Signatur=\"AAAA")]
        [InlineData("P_K=\"", "X_K=\"")]
        public void SettingsWithoutFittingLabSignatureAreRefused(string original, string changed)
        {
            using (var temp = new TempFolder())
            {
                string path = ShippedConfigIn(temp, s => s.Replace(original, changed));
                Assert.False(new InfoBoxWebClientConfig(path).IsConfigLoaded);
            }
        }

        [Fact]
        public void MainWindowShowsThreeTabsLocksOverriddenSettingsAndCleansOldArchiveFiles()
        {
            using (var temp = new TempFolder())
            {
                Directory.CreateDirectory("eingang");
                Directory.CreateDirectory("log");
                // One file sits under a fixed old year; the other sits under today's year, month
                // and day.
                string old = temp.Combine("archiv", "2020", "01", "01", "alt.ldt");
                string recent = temp.Combine("archiv", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"), "neu.ldt");
                foreach (string file in new[] { old, recent })
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "x");
                }
                // All three timestamps are set 31 days back, so the file counts as old whichever
                // time the cleanup reads.
                DateTime longAgo = DateTime.Now.AddDays(-31);
                File.SetCreationTime(old, longAgo);
                File.SetLastWriteTime(old, longAgo);
                File.SetLastAccessTime(old, longAgo);

                // Overridden settings must show in the Konfiguration tab and lock its editing, its
                // save button and its proxy button.
                var overrides = new Dictionary<string, string> { { "EINSENDER", "999" }, { "PROXY", "True" }, { "REMOTEMAINTENANCE", "fernwartung" } };
                using (var form = new MainForm(false, false, false, false, false, overrides))
                {
                    form.Show();
                    // DoEvents lets the form's load and show handlers run before the asserts.
                    Application.DoEvents();
                    Assert.Equal(new[] { "Abruf", "Konfiguration", "Archiv" }, Find<TabControl>(form, "tabControl").TabPages.Cast<TabPage>().Select(p => p.Text));
                    Assert.Equal("999", Find<TextBox>(form, "textBoxEinsender").Text);
                    Assert.False(Find<TableLayoutPanel>(form, "tableLayoutPanelSettings").Enabled);
                    Assert.False(Find<Button>(form, "buttonSave").Enabled);
                    Assert.False(Find<Button>(form, "buttonProxy").Enabled);

                    // Every button of the Konfiguration tab lies inside the visible area of each of its parents.
                    Find<TabControl>(form, "tabControl").SelectedIndex = 1;
                    Application.DoEvents();
                    Control buttons = Find<Button>(form, "buttonProxy").Parent;
                    Assert.Equal(6, buttons.Controls.Cast<Control>().Count(b => b.Visible));
                    // Compares screen rectangles, so a button clipped by any container, up to the
                    // form, fails with its name.
                    foreach (Control button in buttons.Controls)
                        for (Control parent = button.Parent; parent != null; parent = parent.Parent)
                            Assert.True(parent.RectangleToScreen(parent.ClientRectangle).Contains(button.RectangleToScreen(button.ClientRectangle)), button.Name + " outside " + parent.Name);
                    Assert.Contains("Labor Beispiel", Find<RichTextBox>(form, "richTextBoxLabData").Text);
                }

                // The cleanup ran while the window was open. The old file's whole year folder is
                // gone, and today's file stays.
                Assert.False(Directory.Exists(temp.Combine("archiv", "2020")));
                Assert.True(File.Exists(recent));

                // Old files alone, one folder below the archive: the archive folder itself stays.
                Directory.Delete(temp.Combine("archiv"), true);
                // Second case: an old file directly one level below the archive, with no
                // overrides.
                Directory.CreateDirectory(temp.Combine("archiv", "2019"));
                File.WriteAllText(old = temp.Combine("archiv", "2019", "alt.ldt"), "x");
                File.SetCreationTime(old, longAgo);
                File.SetLastWriteTime(old, longAgo);
                File.SetLastAccessTime(old, longAgo);
                using (var form = new MainForm(false, false, false, false, false, new Dictionary<string, string>()))
                {
                    form.Show();
                    Application.DoEvents();
                }
                Assert.False(File.Exists(old));
                Assert.True(Directory.Exists(temp.Combine("archiv")));
            }
        }

        [Fact]
        public void ConfigTabSavesItsSettingsAndRefusesMissingFolders()
        {
            using (var temp = new TempFolder())
            {
                string path = ShippedConfigIn(temp);
                using (var form = new Form())
                {
                    // The tab is hosted alone in a plain form and gets its settings after it is
                    // added.
                    var tab = new TabPageConfig { Dock = DockStyle.Fill };
                    form.Controls.Add(tab);
                    tab.ClientConfig = new InfoBoxWebClientConfig(path);
                    form.Show();

                    // A log folder that doesn't exist blocks the save, so the file still holds the
                    // shipped sender 12345.
                    Find<TextBox>(tab, "textBoxLogPfad").Text = "fehlt";
                    Find<TextBox>(tab, "textBoxEinsender").Text = "54321";
                    Click(tab, "ButtonSave_Click");
                    Assert.Equal("12345", new InfoBoxWebClientConfig(path).ParamEinsender);

                    // With the existing log folder the same save goes through, and the proxy
                    // button appears once the proxy box is checked.
                    Find<TextBox>(tab, "textBoxLogPfad").Text = "log";
                    Find<CheckBox>(tab, "checkBoxProxy").Checked = true;
                    Click(tab, "ButtonSave_Click");
                    Assert.True(Find<Button>(tab, "buttonProxy").Visible);
                }
                var saved = new InfoBoxWebClientConfig(path);
                Assert.Equal(("54321", true), (saved.ParamEinsender, saved.ParamShowProxy));
            }
        }

        [Fact]
        public void ArchiveTabFindsPatientAndRestoresCheckedFilesWithoutTimestamp()
        {
            using (var temp = new TempFolder())
            {
                // Turns ArchivTimestamp on, so restoring strips the time part:
                // "Z01_777_1.<time>_00.ldt" returns as "Z01_777_1.ldt".
                string path = ShippedConfigIn(temp, s => s.Replace("name=\"ArchivTimestamp\" Wert=\"False\"", "name=\"ArchivTimestamp\" Wert=\"True\""));
                string day = temp.Combine("archiv", DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"), DateTime.Now.ToString("dd"));
                Directory.CreateDirectory(day);
                Ldt.WriteLdt3(Path.Combine(day, "Z01_777_1.20261213101500_00.ldt"), "Mustermann");
                Ldt.WriteLdt2(Path.Combine(day, "LD012345.ldt"));
                File.WriteAllBytes(Path.Combine(day, "befund.pdf"), Ldt.Pdf);

                using (var form = new Form())
                {
                    // Hosted as MainForm hosts it: the tab control is disabled while files are copied.
                    var tab = new TabPageArchive { Dock = DockStyle.Fill, ClientConfig = new InfoBoxWebClientConfig(path) };
                    var page = new TabPage();
                    page.Controls.Add(tab);
                    var tabs = new TabControl { Dock = DockStyle.Fill };
                    tabs.TabPages.Add(page);
                    form.Controls.Add(tabs);
                    form.Show();
                    Application.DoEvents();

                    // The filter holds two comma-separated terms; the single day node must hold
                    // two hits.
                    Find<TextBox>(tab, "textBoxSearchFilter").Text = "muster, schmidt";
                    Click(tab, "ButtonSearch_Click");
                    TreeNode dayNode = Find<TreeView>(tab, "treeViewSearchResult").Nodes.Cast<TreeNode>().Single();
                    var found = dayNode.Nodes.Cast<TreeNode>().ToList();
                    Assert.Equal(2, found.Count);
                    TreeNode ldt3 = found.Single(n => n.Text.StartsWith("Z01"));
                    // The LDT3 hit shows the patient's name, its kind "Ldt3 + PDF", and a
                    // corrected potassium value among its results.
                    Assert.Equal("Mustermann, Hans", ldt3.Nodes[0].Text);
                    Assert.Equal("Ldt3 + PDF", ldt3.Nodes[2].Text);
                    Assert.Contains(ldt3.Nodes[3].Nodes.Cast<TreeNode>(), n => n.Text == "K (5.9mmol/l) [korrigiert]");

                    // Double-click on a file opens the PDF viewer or the report list.
                    TreeView archive = Find<TreeView>(tab, "treeViewArchiveFiles");
                    foreach (string file in new[] { "befund.pdf", "LD012345.ldt" })
                    {
                        TreeNode node = archive.Nodes.Find(file, true).Single();
                        // Armed before the reflective call, because the viewer opens modally
                        // inside it and the Cancel answer lets the call return.
                        AnswerNextDialog(form, DialogResult.Cancel);
                        tab.GetType().GetMethod("TreeViewArchiveFiles_NodeMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(tab, new object[] { archive, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0) });
                        // A PDF opens the PdfBox viewer; an LDT file opens the FileListViewerBox
                        // report list.
                        Assert.Equal(file.EndsWith(".pdf") ? "PdfBox" : "FileListViewerBox", LastDialog.GetType().Name);
                    }

                    // A checked file that is gone before the click is skipped.
                    File.WriteAllText(Path.Combine(day, "weg.ldt"), "x");
                    Click(tab, "ButtonRefresh_Click");
                    archive = Find<TreeView>(tab, "treeViewArchiveFiles");
                    // The first node is checked, and then the file is deleted, so the fetch meets
                    // a checked file that is no longer there.
                    archive.Nodes[0].Checked = true;
                    File.Delete(Path.Combine(day, "weg.ldt"));
                    var answered = new List<Form>();
                    Timer timer = AnswerDialogs(answered, DialogResult.Yes);
                    // The question box must really show here so the timer can answer it with Yes.
                    TordelorMessageBox.PreventShow = false;
                    try { Click(tab, "ButtonArchiveGet_Click"); }
                    finally { TordelorMessageBox.PreventShow = true; timer.Stop(); }
                    // The question only, no error, and the tab is usable again.
                    Assert.Single(answered);
                    Assert.True(tabs.Enabled);
                }

                // An ordinal sort makes the order fixed. The inbox must hold exactly these three
                // files: the LDT3 file under its name without the time part, and no weg.ldt.
                Assert.Equal(new[] { "LD012345.ldt", "Z01_777_1.ldt", "befund.pdf" }, Directory.GetFiles(temp.Combine("eingang")).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
            }
        }
    }
}
