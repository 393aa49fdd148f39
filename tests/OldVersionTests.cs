/*
 * Exercises tool classes compiled into the client assembly, reaching each only by its type name
 * through reflection. New looks a type up in MainForm's assembly and calls a constructor whether
 * public or not. Call picks an instance method by its exact parameter types and rethrows the inner
 * exception, so a failure shows the method's own error. The tests cover chunked encryption,
 * packing text and streams, dating files by their names, and filling the archive grid.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Tordelor.InfoBoxWebClient;
using Xunit;

namespace InfoBoxWebClient.Tests
{
    /// <summary>The old version's tools (namespace BRANELOR) that build with the client.</summary>
    public class OldVersionTests
    {
        private static object New(string type, params object[] args) =>
            Activator.CreateInstance(typeof(MainForm).Assembly.GetType(type, true), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);

        private static object Call(object target, string method, Type[] types, params object[] args)
        {
            try { return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, types, null).Invoke(target, args); }
            catch (TargetInvocationException ex) { throw ex.InnerException; }
        }

        [Fact]
        public void KryptEncryptsAStreamInChunksAndDecryptsItBack()
        {
            object krypt = New("BRANELOR.infoBox.Tools.infoBoxKrypt", 1024);
            // 380 bytes: four chunks of at most 117 bytes for a 1024-bit key.
            byte[] data = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("01380008220 Befund ", 20)));
            // The text is 19 characters × 20 = 380 bytes. 380 / 117 rounds up to 4 chunks, and
            // each encrypted chunk is 1024 / 8 = 128 bytes long.
            var chunks = (Stream[])Call(krypt, "Encrypt", new[] { typeof(byte[]) }, data);
            Assert.Equal(4, chunks.Length);
            Assert.All(chunks, chunk => Assert.Equal(128, chunk.Length));
            var plain = (Stream)Call(krypt, "DeEncrypt", new[] { typeof(Stream[]) }, new object[] { chunks });
            // Asking for one byte more than the original proves the decrypted stream ends right
            // after it, since ReadBytes returns fewer bytes at the end of the stream.
            Assert.Equal(data, new BinaryReader(plain).ReadBytes(data.Length + 1));
        }

        [Fact]
        public void ZipPacksTextAndStreamsAndUnpacksThemAgain()
        {
            object zip = New("BRANELOR.infoBox.Tools.BRANELORZip");
            // Fifty repeats make the text shrink when packed, and the umlaut checks that non-ASCII
            // characters survive the round trip.
            string text = string.Concat(Enumerable.Repeat("01380008220 Befund Müller\r\n", 50));
            string packed = (string)Call(zip, "Packen2String", new[] { typeof(string) }, text);
            Assert.True(packed.Length < text.Length);
            Assert.Equal(text, Call(zip, "EntPacken2String", new[] { typeof(string) }, packed));
            // The packed stream goes straight into unpacking without being rewound, so the test
            // relies on Packen2Stream returning it readable from its start.
            var stream = (Stream)Call(zip, "Packen2Stream", new[] { typeof(Stream) }, new MemoryStream(Encoding.UTF8.GetBytes(text)));
            Assert.Equal(Encoding.UTF8.GetBytes(text), ((MemoryStream)Call(zip, "EntPacken2Stream", new[] { typeof(Stream) }, stream)).ToArray());
        }

        [Fact]
        public void FileNamesGiveTheirDateOrTheFilesCreationTime()
        {
            using (var temp = new TempFolder())
            {
                object converter = New("BRANELOR.LDTViewer.Klassen.FileNameConverter");
                // Each call first creates the file, because a name that cannot be read falls back
                // to that file's creation time.
                Func<string, DateTime> split = name =>
                {
                    File.WriteAllText(temp.Combine(name), "x");
                    return (DateTime)Call(converter, "splitFileName", new[] { typeof(string) }, temp.Combine(name));
                };
                // Date mode: yyyyMMddHHmmss, any separator, three digits, the code from the 23rd character on.
                Assert.Equal(new DateTime(2026, 12, 13, 10, 15, 0), split("20261213101500_001_00ABC.ldt"));
                // getSenderToken takes no arguments and reports on the last name split. In
                // "_00ABC" the 23rd character is B, and the extension is not part of the code.
                Assert.Equal("BC", Call(converter, "getSenderToken", Type.EmptyTypes));
                Assert.Equal(new DateTime(2026, 12, 13, 10, 15, 0), split("20261213101500_001_0.ldt"));
                // This name ends right after "_0", too short to hold a code, so the token becomes
                // "o. Angabe".
                Assert.Equal("o. Angabe", Call(converter, "getSenderToken", Type.EmptyTypes));
                // A name whose date or day cannot be read is dated by the file.
                foreach (string name in new[] { "X20261213101500_001_00ABC.ldt", "AB45-ABC-123015.ldt" })
                {
                    DateTime date = split(name);
                    Assert.Equal(File.GetCreationTime(temp.Combine(name)), date);
                }
            }
        }

        [Fact]
        public void ArchiveListNamesTheArchiveFilesOfTheGridRows()
        {
            using (var temp = new TempFolder())
            {
                Directory.CreateDirectory("archiv");
                Directory.CreateDirectory("eingang");
                File.WriteAllText(temp.Combine("archiv", "45-ABC-123015.ldt"), "x");
                File.WriteAllText(temp.Combine("archiv", "46-XYZ-123015.ldt"), "x");
                // Without AllowUserToAddRows = false, the grid's blank new row would add one to
                // Rows.Count and break the comparison with names.
                var grid = new DataGridView { AllowUserToAddRows = false };
                grid.Columns.Add("nr", "Nr");
                grid.Columns.Add("einsender", "Einsender");
                grid.Columns.Add("datum", "Datum");
                var names = new List<string>();

                Call(New("BRANELOR.infoBox.WebClient.Filler.ArchivListFiller"), "fillListBoxArchiv",
                    new[] { typeof(List<string>), typeof(DataGridView), typeof(string), typeof(string), typeof(ComboBox) },
                    names, grid, temp.Combine("archiv"), temp.Combine("eingang"), new ComboBox());

                Assert.Equal(names.Count, grid.Rows.Count);
                // Each row's second cell must hold the middle part of its file name, in the same
                // order as names; for example, ABC for 45-ABC-123015.ldt.
                for (int row = 0; row < grid.Rows.Count; row++)
                    Assert.Equal(names[row].Split('-')[1], grid.Rows[row].Cells[1].Value);
                Assert.Equal(new[] { "45-ABC-123015.ldt", "46-XYZ-123015.ldt" }, names.OrderBy(n => n));
            }
        }
    }
}
