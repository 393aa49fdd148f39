/*
 * Checks helper tools of the client library: compression round trips through strings and streams,
 * how a settings file that cannot be parsed is handled, and the text of an empty list item.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Xunit;

namespace InfoBoxWebClient.Tests
{
    public class ToolsTests
    {
        [Fact]
        public void ZipCompressesAndDecompressesStringsAndStreams()
        {
            // Fifty copies of one line that contains an umlaut give repetitive, non-ASCII text.
            // The packed form must therefore be shorter, and the round trip must keep every
            // character.
            string text = string.Concat(Enumerable.Repeat("01380008220 Befund Müller\r\n", 50));
            string packed = TordelorZip.Compress2String(text);
            Assert.True(packed.Length < text.Length);
            Assert.Equal(text, TordelorZip.Decompress2String(packed));
            Stream stream = TordelorZip.Compress2Stream(TordelorConvert.String2Stream(text));
            Assert.Equal(text, TordelorConvert.Stream2String(TordelorZip.Decompress2Stream(stream)));
        }

        [Fact]
        public void SettingsOfAConfigurationThatCannotBeOpenedAreEmpty()
        {
            using (var temp = new TempFolder())
            {
                TordelorMessageBox.PreventShow = true;
                string exe = temp.Combine("LDT3merge.exe");
                // The executable is copied into the temp folder so that the loaded assembly
                // belongs to the broken .config beside it, not to the one in the output folder.
                File.Copy(Path.Combine(TestData.BinDirectory, "LDT3merge.exe"), exe);
                // The appSettings element is left unclosed, so the file cannot be read as XML.
                File.WriteAllText(exe + ".config", "<configuration><appSettings>");
                Assembly assembly = Assembly.LoadFile(exe);
                Type type = assembly.GetType("LDT3merge.compute");

                // Both reads give empty strings, and the write that follows must leave the file
                // byte for byte as it was.
                Assert.Equal(string.Empty, AssemblyConfig.GetConnectionStringFor("Archiv", type));
                Assert.Equal(string.Empty, AssemblyConfig.GetProviderNameFor("Archiv", type));
                AssemblyConfig.SetAppSettingFor("culture", "de-DE", assembly);
                Assert.Equal("<configuration><appSettings>", File.ReadAllText(exe + ".config"));
            }
        }

        [Fact]
        public void ListItemWithoutKeyOrValueShowsAnEmptyText()
        {
            // Key and value keep their default values here.
            Assert.Equal(string.Empty, new ListItem<FileInfo, string>().ToString());
        }
    }
}
