/*
 * Shared helpers for the tests: a temporary working folder that cleans up after itself, paths to
 * the test output and the shipped settings file, and writers for LDT files. TempFolder changes the
 * current directory, which is shared by the whole process, so the assembly attribute below turns
 * off parallel test runs to keep tests from moving each other's working folder. Ldt builds each
 * record with Rec, and Write stores the lines with CR LF endings in the same Latin9 encoding that
 * Rec counts bytes in, so the length prefixes match the bytes in the file.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InfoBoxWebClient.Tests
{
    /// <summary>A temp folder that becomes the working folder for one test.</summary>
    public sealed class TempFolder : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body switches the current directory,
        /// so this holds the folder that Dispose goes back to.
        /// </summary>
        private readonly string previous = Environment.CurrentDirectory;

        public TempFolder()
        {
            // A new GUID for each instance keeps the folders of separate tests apart. The
            // System.IO prefix is needed because the Path property hides the Path class.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ibwc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            Environment.CurrentDirectory = Path;
        }

        public string Path { get; }

        /// <summary>
        /// Joins the parts first and then puts them under the folder, so Combine("updates", "tmp")
        /// gives &lt;Path&gt;/updates/tmp.
        /// </summary>
        public string Combine(params string[] parts) => System.IO.Path.Combine(Path, System.IO.Path.Combine(parts));

        public void Dispose()
        {
            // The old directory is restored before deleting, so the folder is no longer the
            // current one while it is removed. An IOException during deletion is ignored and
            // leaves the folder behind.
            Environment.CurrentDirectory = previous;
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }

    public static class TestData
    {
        /// <summary>The test's output folder (the assembly itself runs from a shadow copy).</summary>
        public static readonly string BinDirectory = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>The client's shipped settings file.</summary>
        public static readonly string ShippedConfigPath = System.IO.Path.Combine(BinDirectory, "Data", "InfoBoxWebClient.exe.config");
    }

    public static class Ldt
    {
        public static readonly Encoding Latin9 = Encoding.GetEncoding(28605);

        /// <summary>One LDT record: 3-digit length (with CR LF), 4-digit field id, content.</summary>
        public static string Rec(string field, string content) => (Latin9.GetByteCount(field + content) + 5).ToString("000") + field + content;

        /// <summary>
        /// Every line, the last one included, ends in CR LF. Latin9 makes the bytes written match
        /// Rec's count: Rec("3101", "Müller") counts 10 bytes, adds 5 and writes "0153101Müller".
        /// </summary>
        public static void Write(string path, params string[] lines) => File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", Latin9);

        /// <summary>
        /// A minimal byte sequence with a PDF header and end marker. WriteLdt3 splits its Base64
        /// form over two 6329 records, the first 8 characters and the rest.
        /// </summary>
        public static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");

        /// <summary>An LDT 2 file with two reports (order ids 4711 and 4712).</summary>
        public static void WriteLdt2(string path, string lastName = "Müller", string secondLastName = "Schmidt") => Write(path,
            "01380008220", "0199212LDT1014.01", Rec("8300", "Labor Beispiel"),
            "01380008201", Rec("8310", "4711"), Rec("3101", lastName), Rec("3102", "Hans"), Rec("3103", "01021960"),
            Rec("8401", "E"), Rec("8302", "05122026"), Rec("8410", "HB"), Rec("8411", "Hämoglobin"), Rec("8420", "14.1"), Rec("8421", "g/dl"),
            "01380008202", Rec("8310", "4712"), Rec("3101", secondLastName), Rec("3102", "Eva"), Rec("8401", "T"), Rec("8480", "Kontrolle empfohlen"),
            "01380008221", Rec("9202", "000"));

        /// <summary>An LDT 3 report with two test results and a PDF attachment.</summary>
        public static void WriteLdt3(string path, string lastName = "Müller") => Write(path,
            "01380008220", Rec("0001", "LDT3.2.19"), "01380018220",
            "01380008205", Rec("8002", "Obj_0045"), Rec("3101", lastName), Rec("3102", "Hans"), Rec("3103", "19600201"), Rec("8003", "Obj_0045"),
            Rec("8002", "Obj_0017"), Rec("8401", "V"), Rec("8002", "Obj_0054"), Rec("7278", "20261205"), Rec("8003", "Obj_0054"), Rec("8003", "Obj_0017"),
            Rec("8002", "Obj_0060"), Rec("8410", "NA"), Rec("8411", "Natrium"), Rec("8420", "140"), Rec("8421", "mmol/l"), Rec("8003", "Obj_0060"),
            Rec("8002", "Obj_0060"), Rec("8410", "K"), Rec("8420", "5.9"), Rec("8421", "mmol/l"), Rec("8418", "K"), Rec("8003", "Obj_0060"),
            Rec("8002", "Obj_0010"), Rec("6303", "pdf"), Rec("6305", "befund.pdf"),
            Rec("6329", Convert.ToBase64String(Pdf).Substring(0, 8)), Rec("6329", Convert.ToBase64String(Pdf).Substring(8)), Rec("8003", "Obj_0010"),
            "01380018205", "01380008221", "01380018221");
    }
}
