/*
 * Splits the lines of an LDT file at fixed marker lines into a header part and a data block. It
 * also computes a lowercase hex SHA-1 of a file and runs an external client program on a worker
 * thread. Both split methods search for the same start marker, so the header ends exactly where
 * the data block begins.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Linq;

namespace LDT3merge
{
    public class compute
    {
        public IEnumerable<string> KopfDat(string[] Content)
        {
            // If the marker is absent, FindIndex gives -1 and Take(-1) yields nothing, so the
            // header is empty.
            int kopfdatende = Array.FindIndex(Content, s => s == "01380008205");
            return Content.Take(kopfdatende);
        }
        public IEnumerable<string> LDTDat(string[] Content)
        {
            int ldtdatanfang = Array.FindIndex(Content,s => s== "01380008205");
            int ldtdatende = Array.FindIndex(Content, s => s == "01380018205");
            // Takes lines from the first start marker through the first end marker, both included;
            // e.g. start at 3 and end at 9 gives 7 lines. If the start marker is missing, Skip(-1)
            // starts at the first line and the lines up to the end marker are taken.
            return Content.Skip(ldtdatanfang).Take(ldtdatende + 1 - Math.Max(ldtdatanfang, 0));
        }

        public string CreateSHA1(string filename)
        {
            using (SHA1 sha1 = SHA1.Create())
            {
                FileStream file_read = File.OpenRead(filename);
                // The bytes are turned into hex digits joined without dashes; for example, bytes
                // 0A and FF become "0AFF", then "0aff" after lowercasing.
                string csha1 = BitConverter.ToString(sha1.ComputeHash(file_read)).Replace("-", string.Empty);
                file_read.Close();
                return csha1.ToLower();
            }
        }

        public async Task StartInfoboxWebClientAsync(string InfoboxWebClient, bool Infoboxstart = false, bool Infoboxstop = false)
        {
			using Process process = new Process();
			process.StartInfo.FileName = InfoboxWebClient;
            process.StartInfo.WorkingDirectory = System.IO.Path.GetDirectoryName(InfoboxWebClient);
            try
            {
                await Task.Run(() =>
                {
                    // Both flags pass "/start /stop". Only stop, or neither flag, passes no
                    // arguments.
                    if(Infoboxstart && Infoboxstop)
                    {
                        process.StartInfo.Arguments = "/start /stop";
                    }
                    else if (Infoboxstart)
                    {
                        process.StartInfo.Arguments = "/start";
                    }
                    process.Start();
                    // The awaiting caller resumes only after the program exits.
                    process.WaitForExit();
                });
            }
            catch (Exception ex)
            {
                // A failure to start the program is shown to the user in a message box instead of
                // being thrown to the caller.
                MessageBox.Show(ex.Message);
            }
        }
    }

}
