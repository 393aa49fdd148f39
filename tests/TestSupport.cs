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
        private readonly string previous = Environment.CurrentDirectory;

        public TempFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ibwc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            Environment.CurrentDirectory = Path;
        }

        public string Path { get; }

        public string Combine(params string[] parts) => System.IO.Path.Combine(Path, System.IO.Path.Combine(parts));

        public void Dispose()
        {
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

        public static void Write(string path, params string[] lines) => File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n", Latin9);
    }
}
