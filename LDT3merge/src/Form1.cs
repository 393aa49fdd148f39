/*
 * Builds the merge dialog from app settings, optionally runs the web client call on load, and then
 * enables merging only when the source folder holds .ldt files. Merging writes header lines, taken
 * from the newest source file or from a configured header file, into one target file. It then
 * appends the records of each source file and deletes each file it fully merged. Finally it writes
 * a closing record, closes the file, hashes it with SHA-1, and reopens it in append mode to add
 * the hash and a final record. The Zieldatei writer field is shared across these steps and is
 * opened and closed twice per merge.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace LDT3merge
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Every setting is read before InitializeComponent, and AppSettingsReader.GetValue throws
        /// on a missing or unconvertible key, so all ten keys must be present for the form to be
        /// built.
        /// </summary>
        public Form1()
        {
            Load += Form1_LoadAsync;
            Compute = new compute();
            aSettingsReader = new AppSettingsReader();

            Quellpfad = (string)aSettingsReader.GetValue("Quellpfad", typeof(string));
            Zielpfad = (string)aSettingsReader.GetValue("Zielpfad", typeof(string));
            Zieldateiname = (string)aSettingsReader.GetValue("Zieldatei", typeof(string));
            InfoBoxWebClient = (string)aSettingsReader.GetValue("InfoBoxWebClient", typeof(string));
            InfoboxStart = (bool)aSettingsReader.GetValue("InfoboxStart", typeof(bool));
            InfoboxStop = (bool)aSettingsReader.GetValue("InfoboxStop", typeof(bool));
            LabAlt = (string)aSettingsReader.GetValue("LabAlt", typeof(string));
            LabNeu = (string)aSettingsReader.GetValue("LabNeu", typeof(string));
            LabChange = (bool)aSettingsReader.GetValue("LabChange", typeof(bool));
            HeaderFile = (string)aSettingsReader.GetValue("HeaderDatei", typeof(string));


            Header = null;
            Zieldatei = null;
            InitializeComponent();                      // Verbindung zur Dialogseite

        }

        public compute Compute;
        private AppSettingsReader aSettingsReader;
        private string Quellpfad;
        private string Zielpfad;
        private string Zieldateiname;
        private string InfoBoxWebClient;
        private bool InfoboxStart;
        private bool InfoboxStop;
        private string LabAlt;
        private string LabNeu;
        private bool LabChange;
        private string HeaderFile;
        private string Header;
        private StreamWriter Zieldatei;


        /// <summary>
        /// The button is disabled while the web client call runs, so it cannot start a second call;
        /// LDTbeginn runs afterwards whether or not that call happened.
        /// </summary>
        public async void Form1_LoadAsync(object? sender, EventArgs? e)
        {
            if (InfoboxStart)
            {
                btnWebClient.Enabled = false;
                await Compute.StartInfoboxWebClientAsync(InfoBoxWebClient, InfoboxStart, InfoboxStop);
                btnWebClient.Enabled = true;
            }

            LDTbeginn();
        }

        // ===================== Methoden =====================
        private void LDTbeginn()
        {
            // Merging is enabled only for at least one file, because btnMerge_Click calls First()
            // on the file list, which throws on an empty list.
            int anzahl = System.IO.Directory.GetFiles(Quellpfad, "*.ldt").Count();
            lblAnzDat.Text = Convert.ToString(anzahl);

            if (anzahl > 0)
            {
                btnMerge.Enabled = true;
            }
            else
            {
                btnMerge.Enabled = false;
            }
        }

        private void btnMerge_Click(object? sender, EventArgs? e)
        {
            // Only LDTbeginn turns the button back on, so after a merge it stays off until the web
            // client button is used.
            btnMerge.Enabled = false;
            int ldtcount = 0;
            // One step for the header, one per merged file, then three for close, hash and append.
            // With 3 files Maximum is 7. A file whose read or write throws skips its step and is
            // kept, so Value stays below Maximum and "fertig!" is not shown.
            ProgressBar1.Maximum = System.IO.Directory.GetFiles(Quellpfad, "*.ldt").Count() + 4;
            ProgressBar1.Value = 0;

            string[] sourceFiles = System.IO.Directory.GetFiles(Quellpfad, "*.ldt");
            // The file with the latest LastWriteTime supplies the header when HeaderFile is empty
            // and the target name when Zieldateiname is empty.
            var newestFile = sourceFiles
                .OrderByDescending(f => new System.IO.FileInfo(f).LastWriteTime)
                .First();

            if (HeaderFile == "")
            {
                Header = newestFile;
            }
            else
            {
                Header = HeaderFile;
            }

            // The header is read before the target file is opened, so a header that cannot be read
            // leaves no target file open.
            string[] kopfdaten = System.IO.File.ReadAllLines(Header, Encoding.GetEncoding(28605));

            string zielDateiPfad;
            // Zielpfad is joined by plain concatenation, so it must end with a separator; for
            // example, "out\" plus "a" gives "out\a.ldt". Opening with append false overwrites an
            // existing file.
            if (Zieldateiname == "")
            {
                zielDateiPfad = Zielpfad + System.IO.Path.GetFileNameWithoutExtension(newestFile) + ".ldt";
                Zieldatei = My.MyProject.Computer.FileSystem.OpenTextFileWriter(zielDateiPfad, false, Encoding.GetEncoding(28605));
            }
            else
            {
                zielDateiPfad = Zielpfad + Zieldateiname;
                Zieldatei = My.MyProject.Computer.FileSystem.OpenTextFileWriter(zielDateiPfad, false, Encoding.GetEncoding(28605));
            }

            // The LabAlt to LabNeu replacement touches only the header lines from KopfDat; data
            // records are written unchanged.
            foreach (var ldt in Compute.KopfDat(kopfdaten))
            {
                string sourceLine = ldt;
                if (LabChange)
                {
                    sourceLine = sourceLine.Replace(LabAlt, LabNeu);
                }
                Zieldatei.Write(sourceLine + "\r\n");
            }
            ProgressBar1.Value += 1;

            string[] files = System.IO.Directory.GetFiles(Quellpfad, "*.ldt");
            // Only the files whose records were all written are deleted below.
            var mergedFiles = new System.Collections.Generic.List<string>();
            for (int i = 0; i < files.Length; i++)
            {
                var filepath = files[i];
                try
                {
                    // The whole file is read first, so a read failure writes nothing from that
                    // file.
                    string[] dataLDT = System.IO.File.ReadAllLines(filepath, Encoding.GetEncoding(28605));
                    var ldtRow = Compute.LDTDat(dataLDT);
                    foreach (var lrow in ldtRow)
                    {
                        Zieldatei.Write(lrow + "\r\n");
                    }
                    mergedFiles.Add(filepath);

                    ProgressBar1.Value += 1;
                    ldtcount += 1;
                    lblAnzahl.Text = ldtcount.ToString();
                }
                catch (Exception ex)
                {
                    // The error is shown and the loop moves on to the next file.
                    MessageBox.Show(ex.Message);
                }
            }

            foreach (var file in mergedFiles)
            {
                try
                {
                    My.MyProject.Computer.FileSystem.DeleteFile(file);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }

            // This record is written before closing, so the hash below covers it.
            Zieldatei.Write("01380008221" + "\r\n");

            Zieldatei.Close();
            ProgressBar1.Value += 1;

            // This rebuilds the same path as zielDateiPfad when Zieldateiname has no directory
            // part. Hashing after Close ensures all buffered text is on disk.
            string sha1code = Compute.CreateSHA1(Zielpfad + System.IO.Path.GetFileName(zielDateiPfad));
            ProgressBar1.Value += 1;

            // Append mode places the hash and the final record after the hashed content, so they
            // are not part of the hash.
            Zieldatei = My.MyProject.Computer.FileSystem.OpenTextFileWriter(Zielpfad + System.IO.Path.GetFileName(zielDateiPfad), true, Encoding.GetEncoding(28605));
            Zieldatei.Write("0499300" + sha1code + "\r\n" + "01380018221" + "\r\n");
            Zieldatei.Close();
            ProgressBar1.Value += 1;


            if (ProgressBar1.Value == ProgressBar1.Maximum)
            {
                lblfertig.Visible = true;
            }

        }

        private void BeendenToolStripMenuItem_Click(object? sender, EventArgs? e)
        {
            // ExitThread ends the message loop of the calling thread.
            Application.ExitThread();
        }

        private void InfoToolStripMenuItem_Click(object? sender, EventArgs? e)
        {
            My.MyProject.Forms.AboutBox.Show();
        }
        public async void btnWebClient_ClickAsync(object? sender, EventArgs? e)
        {
            // After the call, the files are counted again so the merge button reflects files that
            // have arrived since.
            btnWebClient.Enabled = false;
            await Compute.StartInfoboxWebClientAsync(InfoBoxWebClient, InfoboxStart, InfoboxStop);
            btnWebClient.Enabled = true;
            LDTbeginn();
        }

        private void btnSchliessen_Click(object? sender, EventArgs? e)
        {
            Application.ExitThread();
        }
    }
}
