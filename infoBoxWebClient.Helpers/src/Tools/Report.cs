/*
 * Detects the LDT version of a file's text and cuts that text into Report objects.
 * LdtVersion.GetFromContentString tries three version patterns in turn. GetContainedReports uses
 * the detected major version either to keep an LDT3 file whole or to split other content into one
 * Report per block. GetReportInfo later maps a Report's major version to a ReportInfo type.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    public class LdtVersion
    {
        public int Major;
        public int Minor;
        public int Revision;

        public LdtVersion()
        {
            Major = 0;
            Minor = 0;
            Revision = 0;
        }

        /// <summary>
        /// Tries to extract the LDT version from the given string.
        /// </summary>
        /// <param name="ldtContent">The string to extract a version from.</param>
        /// <returns></returns>
        public static LdtVersion GetFromContentString(string ldtContent)
        {
            var ret = new LdtVersion();
            // Tried first; for example "0170001LDT3.2.19" gives 3.2.19. The first match anywhere
            // in the content counts.
            Regex ldt3Regex = new Regex(@"\d{3}0001LDT(\d)\.(\d+)\.(\d+)", RegexOptions.Singleline);
            var match = ldt3Regex.Match(ldtContent);
            if (match.Success)
            {
                ret.Major = int.Parse(match.Groups[1].Value);
                ret.Minor = int.Parse(match.Groups[2].Value);
                ret.Revision = int.Parse(match.Groups[3].Value);
            }
            else
            {
                // Major is fixed at 2 and the two numbers become Minor and Revision, so "LDT1.5"
                // after the prefix gives 2.1.5.
                Regex ldt21Regex = new Regex(@"0199212LDT(\d+)\.(\d+)", RegexOptions.Singleline);
                match = ldt21Regex.Match(ldtContent);
                if (match.Success)
                {
                    ret.Major = 2;
                    ret.Minor = int.Parse(match.Groups[1].Value);
                    ret.Revision = int.Parse(match.Groups[2].Value);
                }
                else
                {
                    // Major is fixed at 1 and the numbers are swapped, so "014921112/34" gives
                    // Minor 34 and Revision 12. If no pattern matches, the version stays 0.0.0.
                    Regex ldt2Regex = new Regex(@"0149211(\d+)/(\d+)", RegexOptions.Singleline);
                    match = ldt2Regex.Match(ldtContent);
                    if (match.Success)
                    {
                        ret.Major = 1;
                        ret.Minor = int.Parse(match.Groups[2].Value);
                        ret.Revision = int.Parse(match.Groups[1].Value);
                    }
                }
            }

            return ret;
        }
    }

    public class Report
    {
        public string Name;
        public string Content;
        public LdtVersion Version;
        public string Sender;       //Absender des Eintrags (z.B. wenn Host- und Laborprdogramm verschiedene Namen sind)

        public Report(string name, string content, LdtVersion version, string sender)
        {
            Name = name;
            Content = content;
            Version = version;
            Sender = sender;
        }
        
        public ReportInfo GetReportInfo()
        {
            // A missing version is treated as 0.0.0, which falls through to Unknown.
            if (Version == null)
                Version = new LdtVersion();

            if (Version.Major == 1 || Version.Major == 2)
                return ReportInfo.Create(ReportInfo.ReportType.Ldt2, Content, Sender);
            else if (Version.Major == 3)
                return ReportInfo.Create(ReportInfo.ReportType.Ldt3, Content, Sender);
            else
                return ReportInfo.Create(ReportInfo.ReportType.Unknown, Content, Sender);
        }

        public override string ToString()
        {
            return Name;
        }

        public static List<Report> GetContainedReports(string name, string fileContent)
        {
            var ver = LdtVersion.GetFromContentString(fileContent);
            var ret = new List<Report>();

            // Any other major version, including 0 for undetected content, goes through the LDT2
            // split.
            if (ver.Major == 3)
            {
                //LDT3
                ret.Add(new Report(name, fileContent, ver, string.Empty));
            }
            else
            {
                //LDT2
                Regex ldt2Regex = new Regex(@"0138000820[1234]\r\n.*?(?=013800082(21|0[1234])\r\n)", RegexOptions.Singleline);
                var match = ldt2Regex.Match(fileContent);
                while (match.Success)
                {
                    ret.Add(new Report(name, match.Value, ver, string.Empty));
                    match = match.NextMatch();
                }
            }

            return ret;
        }
    }
}
