/*
 * Checks how the client reads LDT 2 and LDT 3 reports and shows them. Files written by the Ldt
 * helper are turned into an XML file list by FileListViewer.BuildFileReportList.
 * Report.GetContainedReports splits them into reports, and ReportInfo summarises each one and
 * renders it as RTF. The viewer forms are then shown and driven through their buttons, with
 * message boxes suppressed by TordelorMessageBox.PreventShow. Search results are read back as the
 * content box's selection start and length.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Tordelor.InfoBoxWebClient.Helpers.Boxes;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Xunit;

namespace InfoBoxWebClient.Tests
{
    public class ReportInfoTests
    {
        /// <summary>
        /// Reads with the encoding ReportInfo picks from the file name, so the tests decode umlauts
        /// the same way the client does.
        /// </summary>
        private static string Read(string path) => File.ReadAllText(path, ReportInfo.GetLdtEncodingFromFilename(path));

        [Fact]
        public void Ldt2FileListHasOneReportPerOrderAndReportInfoReadsItsFields()
        {
            using (var temp = new TempFolder())
            {
                string path = temp.Combine("LD012345.ldt");
                Ldt.WriteLdt2(path);

                XmlDocument list = FileListViewer.BuildFileReportList(path, null);
                XmlElement sender = (XmlElement)list.SelectSingleNode("file_list/sender");
                Assert.Equal("12345", sender.GetAttribute("name"));
                var reports = sender.SelectNodes("report").Cast<XmlElement>().ToList();
                Assert.Equal(new[] { "4711", "4712" }, reports.Select(r => r.GetAttribute("name")));

                // GetContainedReports takes the path and the text decoded as above. The first
                // report supplies the summary fields, which are compared as one tuple.
                ReportInfo info = Report.GetContainedReports(path, Read(path))[0].GetReportInfo();
                Assert.Equal(ReportInfo.ReportType.Ldt2, info.Type);
                Assert.Equal(("Müller", "Hans", "01.02.1960", "Endbefund", "05.12.2026"), (info.LastName, info.FirstName, info.BirthDate, info.ReportState, info.ReportDate));
                // Create builds a summary from a report element's content attribute and the sender
                // alone, without reopening the file. Here the second report's RTF must hold both
                // expected phrases.
                string rtf = ReportInfo.Create(ReportInfo.ReportType.Ldt2, reports[1].GetAttribute("content"), "12345").ToRtf();
                Assert.Contains("Kontrolle empfohlen", rtf);
                Assert.Contains("Teilbefund", rtf);
            }
        }

        [Fact]
        public void Ldt3ReportHasResultsAndPdfAndRendersAsRtf()
        {
            using (var temp = new TempFolder())
            {
                string path = temp.Combine("Z01_777_20261205.ldt");
                Ldt.WriteLdt3(path);
                string content = Read(path);

                XmlDocument list = FileListViewer.BuildFileReportList(path, null);
                Assert.Equal("777", ((XmlElement)list.SelectSingleNode("file_list/sender")).GetAttribute("name"));
                Assert.NotNull(list.SelectSingleNode("file_list/sender/file"));

                ReportInfo info = Report.GetContainedReports(path, content).Single().GetReportInfo();
                Assert.Equal(ReportInfo.ReportType.Ldt3, info.Type);
                Assert.Equal(("01.02.1960", "Vorläufiger Befund", "05.12.2026"), (info.BirthDate, info.ReportState, info.ReportDate));
                Assert.True(info.HasPdf);

                var results = ReportInfo.Ldt3ReportInfo.GetTestResults(content);
                // The four fields are joined with spaces, so a result without state text ends in a
                // space, as "Natrium 140 mmol/l " shows. The potassium result carries the state
                // text korrigiert.
                Assert.Equal(new[] { "Natrium 140 mmol/l ", "K 5.9 mmol/l korrigiert" }, results.Select(r => $"{r.Name} {r.Value} {r.Unit} {r.StateText}"));

                // An attachment comes back as a name and its Base64 text; decoding it must give
                // back exactly the PDF bytes that were written.
                var pdf = ReportInfo.Ldt3ReportInfo.GetPdfAttachments(content).Single();
                Assert.Equal("befund", pdf.Key);
                Assert.Equal(Ldt.Pdf, Convert.FromBase64String(pdf.Value));

                using (var box = new RichTextBox())
                {
                    // Setting Rtf and reading Text checks that the output is RTF the control
                    // accepts, and that the patient's name and a result appear in the rendered
                    // text.
                    box.Rtf = info.ToRtf();
                    Assert.Contains("Müller, Hans", box.Text);
                    Assert.Contains("Natrium", box.Text);
                }
            }
        }

        [Fact]
        public void VersionAndReportsOfContentWithoutMarkers()
        {
            // "LDT3.2.19" gives 3.2.19, and "LDT1014.01" gives major 2, minor 1014 and revision 1.
            // "10/02" gives major 1, minor 2 and revision 10. Text without any version gives
            // zeros.
            Assert.Equal((3, 2, 19), V(Ldt.Rec("0001", "LDT3.2.19")));
            Assert.Equal((2, 1014, 1), V("0199212LDT1014.01"));
            Assert.Equal((1, 2, 10), V("0149211" + "10/02"));
            Assert.Equal((0, 0, 0), V("irgendwas"));
            // Content with a patient record but no report frame yields no reports. An empty report
            // has type Unknown, and a barcode lookup in such content returns an empty string.
            Assert.Empty(Report.GetContainedReports("x", "0143101Muster\r\n"));
            Assert.Equal(ReportInfo.ReportType.Unknown, new Report("x", "", null, "").GetReportInfo().Type);
            Assert.Equal(string.Empty, ReportInfo.Ldt2ReportInfo.GetBarcode("0143101Muster\r\n"));
        }

        private static (int, int, int) V(string content)
        {
            LdtVersion version = LdtVersion.GetFromContentString(content);
            return (version.Major, version.Minor, version.Revision);
        }

        [Fact]
        public void ArchiveSearchFindsLdt3PatientAndStateOrNothing()
        {
            using (var temp = new TempFolder())
            {
                string path = temp.Combine("a.ldt");
                Ldt.WriteLdt3(path, "Mustermann");
                // The lower-case term "muster" still finds Mustermann. The result is an array:
                // entry 0 is the last name, entry 3 the report state and entry 4 a result summary.
                // A name that is not there gives null, and so does a term made of only a space and
                // a comma.
                var found = Ldt3Tools.GetArchiveSearchFileData(new FileInfo(path), "muster");
                Assert.Equal("Mustermann", found[0]);
                Assert.Equal("Vorläufiger Befund", found[3]);
                Assert.Equal("NA (140)", found[4]);
                Assert.Null(Ldt3Tools.GetArchiveSearchFileData(new FileInfo(path), "Schulz"));
                Assert.Null(Ldt3Tools.GetArchiveSearchFileData(new FileInfo(path), " , "));
            }
        }

        [Fact]
        public void ViewerListsTheReportShowsItAndKeepsPdfOffWithoutTheFeature()
        {
            using (var temp = new TempFolder())
            {
                // PreventShow keeps message boxes from blocking. Activating the license with null
                // is expected to leave the PDF feature off, so showPdf stays disabled even though
                // the report carries a PDF.
                TordelorMessageBox.PreventShow = true;
                FeatureLicense.Activate(null);
                string path = temp.Combine("Z01_777_20261205.ldt");
                Ldt.WriteLdt3(path);

                using (var box = new FileListViewerBox(FileListViewer.BuildFileReportList(path, null)))
                {
                    box.Show();
                    // DoEvents lets the newly shown form finish filling its list before it is
                    // inspected.
                    Application.DoEvents();
                    var files = (ListBox)box.Controls.Find("listBoxFiles", true).Single();
                    Assert.Single(files.Items);
                    files.SelectedIndex = 0;
                    Assert.Contains("Müller", ((RichTextBox)box.Controls.Find("richTextBoxInfo", true).Single()).Text);
                    Assert.False(box.Controls.Find("showPdf", true).Single().Enabled);

                    // The file's first record is a hit at offset 0; the closing record is the other.
                    int last = box.Controls.Find("richTextBoxContent", true).Single().Text.LastIndexOf("0138000822");
                    box.Controls.Find("textBoxSearch", true).Single().Text = "0138000822";
                    Assert.Equal((0, 10), SearchStep(box, "buttonSearch"));
                    // With two hits, Next alternates between them and wraps from the last hit back
                    // to 0, and Prev from 0 wraps to the last. The full eleven-character record
                    // matches only the first line, so Next stays on it.
                    Assert.Equal((last, 10), SearchStep(box, "buttonSearchNext"));
                    Assert.Equal((0, 10), SearchStep(box, "buttonSearchNext"));
                    Assert.Equal((last, 10), SearchStep(box, "buttonSearchPrev"));
                    box.Controls.Find("textBoxSearch", true).Single().Text = "01380008220";
                    Assert.Equal((0, 11), SearchStep(box, "buttonSearch"));
                    Assert.Equal((0, 11), SearchStep(box, "buttonSearchNext"));
                }
            }
        }

        [Fact]
        public void DeleteAndArchiveRecordTheCheckedFilesBesideReports()
        {
            using (var temp = new TempFolder())
            {
                FeatureLicense.Activate(null);
                // The LDT 3 file sorts before the LDT 2 file's reports 4711 and 4712.
                string ldt3 = temp.Combine("1_777_20261205.ldt");
                Ldt.WriteLdt3(ldt3);
                string ldt2 = temp.Combine("LD012345.ldt");
                Ldt.WriteLdt2(ldt2);
                // Each action gets a fresh box over the same two lists, so the delete run cannot
                // affect the archive run. PreventShow is off only around the click, so the
                // confirmation really appears and is answered Yes. It is switched back in finally,
                // even if the click throws.
                foreach (string action in new[] { "buttonDeleteAll", "ButtonArchiveAll" })
                    using (var box = new FileListViewerBox(new List<XmlDocument> { FileListViewer.BuildFileReportList(ldt3, null), FileListViewer.BuildFileReportList(ldt2, null) }, true))
                    {
                        box.Show();
                        Application.DoEvents();
                        var answered = new List<Form>();
                        Timer timer = ClientTests.AnswerDialogs(answered, DialogResult.Yes);
                        TordelorMessageBox.PreventShow = false;
                        try { ((Button)box.Controls.Find(action, true).Single()).PerformClick(); }
                        finally { TordelorMessageBox.PreventShow = true; timer.Stop(); }
                        // Only the question was shown, no error.
                        Assert.Single(answered);
                        Assert.Equal(new[] { ldt3 }, (action == "buttonDeleteAll" ? box.GetFilesToDelete() : box.GetFilesToArchive()).Select(f => f.FullName));
                    }
            }
        }

        [Fact]
        public void PdfsOpenOnceKeepTheirBytesOutOfTheContentAndAreNamedAfterTheirFile()
        {
            using (var temp = new TempFolder())
            {
                TordelorMessageBox.PreventShow = true;
                string pdf = temp.Combine("befund.pdf");
                File.WriteAllBytes(pdf, Ldt.Pdf);
                var opened = new List<Form>();
                // Every dialog that opens is recorded and answered with Cancel, so exactly one
                // PdfBox must show up and the test is never blocked.
                Timer timer = ClientTests.AnswerDialogs(opened, DialogResult.Cancel);
                using (var box = new FileListViewerBox())
                {
                    box.Show();
                    Application.DoEvents();
                    // A search term is already set when the PDF is shown. The content box must
                    // still be empty afterwards, so the PDF bytes never enter it.
                    box.Controls.Find("textBoxSearch", true).Single().Text = "PDF";
                    try { ((FileListViewer)box.Controls.Find("fileListViewer", true).Single()).ShowFile(new FileInfo(pdf), null); }
                    finally { timer.Stop(); }
                    Assert.IsType<PdfBox>(Assert.Single(opened));
                    Assert.Equal(string.Empty, box.Controls.Find("richTextBoxContent", true).Single().Text);
                }

                // Two attachments: the list stays to choose from, each PDF is named after the report file.
                string base64 = Convert.ToBase64String(Ldt.Pdf);
                using (var box = new PdfBox(new FileInfo(temp.Combine("befund.ldt")), new List<ListItem<string, string>> { new ListItem<string, string>("A", base64), new ListItem<string, string>("B", base64) }))
                {
                    box.Show();
                    Application.DoEvents();
                    Assert.False(((SplitContainer)box.Controls.Find("splitContainerPdf", true).Single()).Panel1Collapsed);
                    var list = (ListBox)box.Controls.Find("listBoxPdf", true).Single();
                    list.SelectedIndex = 1;
                    // Selecting the second item writes that PDF beside the report as B_befund.pdf:
                    // the item's key, an underscore and the report file's name without its
                    // extension.
                    Assert.True(File.Exists(temp.Combine(((ListItem<string, string>)list.SelectedItem).Key + "_befund.pdf")));
                }
            }
        }

        /// <summary>Clicks a viewer's search button and returns the content's selection.</summary>
        private static (int, int) SearchStep(Form box, string button)
        {
            ((Button)box.Controls.Find(button, true).Single()).PerformClick();
            var content = (RichTextBox)box.Controls.Find("richTextBoxContent", true).Single();
            return (content.SelectionStart, content.SelectionLength);
        }

        [Fact]
        public void FileViewerSearchSelectsEachHitInTurn()
        {
            using (var temp = new TempFolder())
            {
                TordelorMessageBox.PreventShow = true;
                string path = temp.Combine("befund.txt");
                // The first line is 20 characters including its line break, so the second line
                // starts at 20 and its "Befund" sits at 30. The second line is 21 long, so the
                // third starts at 41 and "befund" sits at 50. Matching ignores case.
                File.WriteAllText(path, "Befund: Natrium 140\nKalium im Befund 5.9\nEnde des befundes\n");
                using (var empty = new FileViewerBox())
                    Assert.Equal(string.Empty, empty.Controls.Find("richTextBoxContent", true).Single().Text);
                using (var box = new FileViewerBox(path))
                {
                    box.Show();
                    Application.DoEvents();
                    box.Controls.Find("textBoxSearch", true).Single().Text = "befund";
                    Assert.Equal((0, 6), SearchStep(box, "buttonSearch"));
                    Assert.Equal((30, 6), SearchStep(box, "buttonSearchNext"));
                    Assert.Equal((50, 6), SearchStep(box, "buttonSearchNext"));
                    // After the last hit, Next wraps to 0, and Prev from 0 wraps back to 50.
                    Assert.Equal((0, 6), SearchStep(box, "buttonSearchNext"));
                    Assert.Equal((50, 6), SearchStep(box, "buttonSearchPrev"));

                    // A word whose only hit is the file's first one.
                    box.Controls.Find("textBoxSearch", true).Single().Text = "befund:";
                    // "befund:" matches only "Befund:" at the very start, so Next stays on it.
                    Assert.Equal((0, 7), SearchStep(box, "buttonSearch"));
                    Assert.Equal((0, 7), SearchStep(box, "buttonSearchNext"));
                }
            }
        }
    }
}
