/*
 * Drives the merge form and its compute helper through reflection rather than real clicks. Each
 * test writes small LDT 3 files into the folders quelle and ziel inside a TempFolder and shows
 * Form1 so that it counts the sources. It then calls the form's private click handlers with null
 * arguments and checks the labels and the files on disk. The merge takes the newest source by
 * write time, and the target takes that file's name unless the Zieldateiname field is set. One
 * test runs a shell script as the web client and pumps the message loop until the asynchronous
 * fetch has been counted.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows.Forms;
using LDT3merge;
using Xunit;

namespace InfoBoxWebClient.Tests
{
    public class Ldt3MergeTests
    {
        /// <summary>
        /// Writes a header that frames the lab code, one data block that frames the patient record,
        /// and an empty closing part. The write time is set last, so it alone decides which file
        /// counts as the newest.
        /// </summary>
        private static void WriteLdt3(string path, string lab, string patient, DateTime written)
        {
            Ldt.Write(path, "01380008220", Ldt.Rec("0201", lab), "01380018220",
                "01380008205", Ldt.Rec("3101", patient), Ldt.Rec("8410", "NA"), "01380018205",
                "01380008221", "01380018221");
            File.SetLastWriteTime(path, written);
        }

        /// <summary>
        /// Finds the handler among public and non-public instance methods and passes null as both
        /// sender and event arguments. A handler that throws surfaces here as a
        /// TargetInvocationException.
        /// </summary>
        private static void Invoke(Form1 form, string method) =>
            typeof(Form1).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(form, new object[] { null, null });

        private static T Control<T>(Form1 form, string name) where T : Control => (T)form.Controls.Find(name, true).Single();

        [Fact]
        public void StartCountsSourceFilesAndMergeWritesOneFileWithHashAndDeletesSources()
        {
            using (var temp = new TempFolder())
            {
                // The folders are created relative to the working directory, while later paths are
                // built with temp.Combine, so the test relies on both naming the same folder.
                Directory.CreateDirectory("quelle");
                Directory.CreateDirectory("ziel");
                WriteLdt3("quelle/alt.ldt", "LAB002", "Älter", DateTime.Now.AddHours(-1));
                WriteLdt3("quelle/neu.ldt", "LAB001", "Neuer", DateTime.Now);

                using (var form = new Form1())
                {
                    form.Show();
                    // Showing the form is what triggers the count: one per source file, so 2 here.
                    Assert.Equal("2", Control<Label>(form, "lblAnzDat").Text);
                    Assert.True(Control<Button>(form, "btnMerge").Enabled);

                    Invoke(form, "btnMerge_Click");
                    Assert.True(Control<Label>(form, "lblfertig").Visible);
                }

                Assert.Empty(Directory.GetFiles("quelle"));
                string target = temp.Combine("ziel", "neu.ldt");
                string[] lines = File.ReadAllLines(target, Ldt.Latin9);
                // Header of the newest file with the lab code swapped, then both data blocks.
                Assert.Equal(new[] { "01380008220", Ldt.Rec("0201", "LAB999"), "01380018220" }, lines.Take(3));
                Assert.Equal(2, lines.Count(l => l == "01380008205"));
                Assert.Contains(Ldt.Rec("3101", "Älter"), lines);
                Assert.Equal("01380008221", lines[lines.Length - 3]);
                Assert.Equal("01380018221", lines[lines.Length - 1]);

                // The SHA-1 record covers everything written before it.
                byte[] all = File.ReadAllBytes(target);
                // Number of bytes the hash covers. The hash line is 7 + 40 hex digits + 2
                // line-break bytes = 49, and the last line is 11 + 2 = 13, so hashing stops 62
                // bytes before the end. This arithmetic assumes two-byte line breaks.
                int hashed = all.Length - ("0499300".Length + 40 + 2) - ("01380018221".Length + 2);
                using (var sha1 = SHA1.Create())
                {
                    string expected = BitConverter.ToString(sha1.ComputeHash(all, 0, hashed)).Replace("-", "").ToLower();
                    Assert.Equal("0499300" + expected, lines[lines.Length - 2]);
                }
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("gesamt.ldt")]
        public void EveryMergeInOneSessionWritesItsOwnTargetFile(string zieldatei)
        {
            using (var temp = new TempFolder())
            {
                Directory.CreateDirectory("quelle");
                Directory.CreateDirectory("ziel");
                WriteLdt3("quelle/erste.ldt", "LAB001", "Erster", DateTime.Now.AddMinutes(-1));
                using (var form = new Form1())
                {
                    typeof(Form1).GetField("Zieldateiname", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, zieldatei);
                    form.Show();
                    Invoke(form, "btnMerge_Click");
                    // Written only after the first merge has deleted erste.ldt, and dated later,
                    // so the second merge sees this single source.
                    WriteLdt3("quelle/zweite.ldt", "LAB001", "Zweiter", DateTime.Now);
                    Invoke(form, "btnMerge_Click");
                    Assert.True(Control<Label>(form, "lblfertig").Visible);
                }

                // With an empty name the target takes the newest source's name, zweite.ldt. Either
                // way its content must hold only the second patient.
                string[] lines = File.ReadAllLines(temp.Combine("ziel", zieldatei == "" ? "zweite.ldt" : zieldatei), Ldt.Latin9);
                Assert.Contains(Ldt.Rec("3101", "Zweiter"), lines);
                Assert.DoesNotContain(Ldt.Rec("3101", "Erster"), lines);
                Assert.Empty(Directory.GetFiles("quelle"));
            }
        }

        [Fact]
        public void HeaderEndsAtTheFirstDataBlockAndEachBlockAtItsEndMarker()
        {
            // KopfDat returns the lines up to and including the header end, here 3. LDTDat returns
            // the data block from its start record to its end record, even though the closing part
            // is cut off. A header start with no data block gives no header at all.
            var compute = new compute();
            string[] content = { "01380008220", "0150201LAB001", "01380018220", "01380008205", "x", "01380018205", "01380008221" };
            Assert.Equal(3, compute.KopfDat(content).Count());
            Assert.Equal(new[] { "01380008205", "x", "01380018205" }, compute.LDTDat(content));
            Assert.Empty(compute.KopfDat(new[] { "01380008220" }));
        }

        [Fact]
        public void AbrufRunsTheClientAndCountsAgain()
        {
            using (var temp = new TempFolder())
            {
                Directory.CreateDirectory("quelle");
                Directory.CreateDirectory("client");
                // A client stand-in that leaves one LDT file behind, as a fetch would.
                string client = temp.Combine("client", "fetch.sh");
                // The script writes its arguments and an empty .ldt file into ../quelle, which
                // only resolves when it runs from a folder beside quelle. chmod makes it
                // executable, so this test needs /bin/sh and chmod.
                File.WriteAllText(client, "#!/bin/sh\necho \"$@\" > ../quelle/args.txt\ntouch ../quelle/abruf.ldt\n");
                System.Diagnostics.Process.Start("chmod", "+x " + client).WaitForExit();

                using (var form = new Form1())
                {
                    typeof(Form1).GetField("InfoBoxWebClient", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, client);
                    typeof(Form1).GetField("InfoboxStart", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
                    typeof(Form1).GetField("InfoboxStop", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, true);
                    // The handler is asynchronous, so Invoke returns early. The loop waits at most
                    // 100 × 100 ms, about ten seconds, and DoEvents lets the handler's
                    // continuation update the count label.
                    Invoke(form, "btnWebClient_ClickAsync");
                    for (int i = 0; i < 100 && Control<Label>(form, "lblAnzDat").Text != "1"; i++)
                    {
                        System.Threading.Thread.Sleep(100);
                        Application.DoEvents();
                    }
                    Assert.Equal("1", Control<Label>(form, "lblAnzDat").Text);
                }
                Assert.Equal("/start /stop", File.ReadAllText("quelle/args.txt").Trim());
            }
        }

        [Fact]
        public void InfoMenuShowsTheAboutBoxWithVersion()
        {
            using (new TempFolder())
            {
                Directory.CreateDirectory("quelle");
                using (var form = new Form1())
                {
                    // The handler returns while the about box is still open, so the box is found
                    // in Application.OpenForms and closed by hand.
                    Invoke(form, "InfoToolStripMenuItem_Click");
                    Form about = Application.OpenForms.OfType<AboutBox>().Single();
                    Assert.Contains("Version 3.30.0.0", about.Controls.Find("labelInfo", true).Single().Text);
                    about.Close();
                }
            }
        }
    }
}
