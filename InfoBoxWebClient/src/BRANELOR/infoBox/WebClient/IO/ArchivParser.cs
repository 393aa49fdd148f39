/*
 * Lists the full paths of the files directly inside a directory, without looking into
 * subdirectories.
 */
using System;
using System.IO;

namespace BRANELOR.infoBox.WebClient.IO
{
internal class ArchivParser
    {
        public System.Collections.Generic.List<string> getFileList(string path)
        {
            System.Collections.Generic.List<string> strings = new System.Collections.Generic.List<string>();
             
            
            try {
                String[] FileName = System.IO.Directory.GetFiles(path);
                for (int i = 0; i < FileName.Length; i++)
                {
                    strings.Add(FileName[i]);
                }
              

            }
            catch (Exception ex)
            {
                // Errors such as a missing directory are only printed, and the list comes back
                // empty.
                Console.WriteLine(ex);
            }
            return strings;
        }
    }
}
