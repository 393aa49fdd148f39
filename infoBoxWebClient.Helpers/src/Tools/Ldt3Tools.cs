/*
 * Scans a line-based LDT3 file, checks it against search terms and extracts a summary. Each line
 * is read as a field id at characters 3–6 and content from character 7 on. Sections are bracketed
 * by lines that contain marker names such as Obj_0045. A running index i carries the scan position
 * from loop to loop, so each loop starts after the previous section's closing marker. The result
 * holds fields 3101 and 3102, a formatted 3103 date and a status text at indices 0–3, followed by
 * one entry per result block. It is null when the file is missing, the filter has no terms, no
 * term matches, or any exception occurs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    public static class Ldt3Tools
    {
        public static List<string> GetArchiveSearchFileData(FileInfo fileInfo, string searchFilter)
        {
            List<string> result;
            try
            {
                // Four fixed slots are filled with empty strings so later code can assign them by
                // index; a field that is never found stays empty.
                result = new List<string>();
                bool searchMatch = false;
                int i = 0; //Zuenhler Oberkategorie pruefen 

                char[] charArr = new char[] { ',', ' ' };
                result.Add(string.Empty);
                result.Add(string.Empty);
                result.Add(string.Empty);
                result.Add(string.Empty);


                // Terms are split on commas and spaces, so "Doe, Jane" gives "Doe" and "Jane"; a
                // null filter throws and ends in the catch.
                var searchStrings = searchFilter.Split(charArr, StringSplitOptions.RemoveEmptyEntries);
                if (!fileInfo.Exists || searchStrings.Length == 0) { result = null; }
                else
                {
                    string[] fileContent = File.ReadAllLines(fileInfo.FullName);
                    // k and i advance together, so on a hit i equals k and i + 1 points past the
                    // marker. With no marker, i ends at the last index, the following loops do
                    // nothing, and the method returns null below.
                    for (int k = i; k < fileContent.Length - 1; k++, i++)
                    {
                        if (fileContent[k].Contains("Obj_0045"))
                        {
                            i = i + 1;
                            break;
                        }
                    }

                    for (int j = i; j < fileContent.Length - 1; j++, i++)
                    {
                        // A line shorter than 7 characters makes Substring throw, and the catch
                        // then turns the whole result into null.
                        var feldKennung = fileContent[j].Substring(3, 4);
                        var feldInhalt = fileContent[j].Substring(7);
                        if (feldKennung == "3101")
                        {
                            result[0] = feldInhalt;
                            foreach (var item in searchStrings)
                            {
                                // Case-insensitive substring test; one matching term in either
                                // 3101 or 3102 is enough.
                                if (feldInhalt.ToLower().Contains(item.ToLower()))
                                {
                                    searchMatch = true;
                                    break;
                                }
                            }
                        }
                        else if (feldKennung == "3102")
                        {
                            result[1] = feldInhalt;
                            foreach (var item in searchStrings)
                            {
                                if (feldInhalt.ToLower().Contains(item.ToLower()))
                                {
                                    searchMatch = true;
                                    break;
                                }
                            }
                        }
                        else if (feldKennung == "3103")
                        {
                            DateTime dt;
                            // Content that does not parse as yyyyMMdd leaves slot 2 empty; a
                            // parsed date is rendered in the culture from
                            // AssemblyConfig.GetAppCultureInfo().
                            if (DateTime.TryParseExact(feldInhalt, "yyyyMMdd"
                                , CultureInfo.InvariantCulture, DateTimeStyles.None, out dt))
                            {
                                result[2] = dt.ToString(AssemblyConfig.GetAppCultureInfo());
                            }
                        }
                        else if (fileContent[j].Contains("Obj_0045"))
                        {
                            i = i + 1;
                            break;
                        }
                    }

                    // Without a match the remaining sections are not read.
                    if (!searchMatch) { return null; }

                    //Befundstatus bestimmen
                    for (int counter = i; counter < fileContent.Length - 1; counter++, i++)
                    {
                        if (fileContent[counter].Contains("Obj_0017"))
                        {
                            i = i + 1;
                            break;
                        }
                    }

                    for (int counter = i; counter < fileContent.Length - 1; counter++, i++)
                    {
                        var feldKennung = fileContent[counter].Substring(3, 4);
                        var feldInhalt = fileContent[counter].Substring(7);
                        // A later 8401 in the same section overwrites an earlier one; with no
                        // 8401, slot 3 stays empty.
                        if (feldKennung == "8401")
                        {
                            switch (feldInhalt)
                            {
                                case "E":
                                    result[3] = "Endbefund";
                                    break;
                                case "T":
                                    result[3] = "Teilbefund";
                                    break;
                                case "V":
                                    result[3] = "Vorläufiger Befund";
                                    break;
                                case "A":
                                    result[3] = "EndArchivbefund";
                                    break;
                                case "N":
                                    result[3] = "Nachforderungsendbefund";
                                    break;
                                default:
                                    result[3] = "Befundstatus unbekannt";
                                    break;
                            }
                        }
                        else if (fileContent[counter].Contains("Obj_0017"))
                        {
                            i = i + 1;
                            break;
                        }
                    }

                    //Beginn der Befundidentifikation
                    for (int counter = i; counter < fileContent.Length - 1; counter++, i++)
                    {
                        // Each Obj_0060 block appends one string: 8410 contents are concatenated
                        // and 8420 contents are added in parentheses, so 8410 "K" followed by 8420
                        // "4.1" gives "K (4.1)". The entry is added only when the closing Obj_0060
                        // marker is reached.
                        if (fileContent[counter].Contains("Obj_0060"))
                        {
                            i = i + 1;
                            string testResult = string.Empty;
                            for (int z = i; z < fileContent.Length - 1; z++, i++)
                            {
                                var feldKennung = fileContent[z].Substring(3, 4);
                                var feldInhalt = fileContent[z].Substring(7);
                                if (feldKennung == "8410")
                                {
                                    testResult = testResult + feldInhalt;
                                }
                                else if (feldKennung == "8420")
                                {
                                    testResult = testResult + " (" + feldInhalt + ")";
                                }
                                else if (fileContent[z].Contains("Obj_0060"))
                                {
                                    result.Add(testResult);
                                    // At the break, z and i both equal the closing marker's index;
                                    // setting counter to i lets the outer loop's increments resume
                                    // just after it.
                                    counter = i;
                                    break;
                                }
                            }
                        }
                        else if (fileContent[counter].Contains("Obj_0061"))
                        {
                            i = i + 1;
                            for (int z = i; z < fileContent.Length - 1; z++, i++)
                            {
                                var feldKennung = fileContent[z].Substring(3, 4);
                                var feldInhalt = fileContent[z].Substring(7);
                                if (fileContent[z].Contains("Obj_0061"))
                                {
                                    result.Add("Mikrobiologiebefund");
                                    counter = i;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a file read error, goes to the handler, and the method
                // returns null instead of a partial list.
                ExceptionHandler.HandleException(ex, MethodBase.GetCurrentMethod(), false);
                result = null;
            }

            return result;
        }
    }
}
