/*
 * Parses the text of an LDT report into patient fields, report state, report date, test results
 * and free texts, and renders them as RTF. Create picks a nested subclass by version, and that
 * subclass calls Read with its own date format and the field ids that can carry the report date.
 * Read makes one pass over the records from Records for the shared fields, then ReadTestResults
 * makes a second pass for the results. The shown code sets the properties only while creating an
 * instance, and ToRtf reads them back. For LDT 3, Create also scans the attachment blocks to set
 * HasPdf.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    /// <summary>
    /// The patient and report data of one LDT report, read from its records (each line: 3-digit
    /// length, 4-digit field id, content), and its RTF view.
    /// </summary>
    public class ReportInfo
    {
        #region Types

        /// <summary>
        /// Chooses the parser in Create; Unknown, or any value without a case, gives a report that
        /// holds only the sender.
        /// </summary>
        public enum ReportType
        {
            Unknown,
            Ldt2,
            Ldt3
        }

        /// <summary>
        /// One test result (field 8410 and the fields that follow it).
        /// </summary>
        public class TestResult
        {
            public string Name { get; set; } = string.Empty;
            public string Value { get; set; } = string.Empty;
            public string Unit { get; set; } = string.Empty;
            public string State { get; set; } = string.Empty;
            public string StateText { get; set; } = string.Empty;
        }

        #endregion

        #region Properties

        public ReportType Type { get; protected set; }
        /// <summary>
        /// Has no initializer, so it stays null unless Create assigns it; ToRtf therefore checks it
        /// with IsNullOrEmpty.
        /// </summary>
        public string Sender { get; protected set; }
        public string LastName { get; protected set; } = string.Empty;
        public string FirstName { get; protected set; } = string.Empty;
        public string BirthDate { get; protected set; } = string.Empty;
        public string ReportState { get; protected set; } = string.Empty;
        public string ReportDate { get; protected set; } = string.Empty;
        public bool HasPdf { get; protected set; }

        /// <summary>
        /// Read replaces the whole list with the result of ReadTestResults, so no results from an
        /// earlier Read are kept.
        /// </summary>
        protected List<TestResult> Results { get; set; } = new List<TestResult>();
        /// <summary>
        /// Read appends each 8470, 8480 and 8490 value in file order, and nothing removes entries.
        /// </summary>
        protected List<string> Texts { get; } = new List<string>();

        #endregion

        #region Methods

        /// <summary>
        /// LDT files (.ldt, also encrypted .ldt.xkm) are ISO 8859-15, as LDT3 prescribes and LDT3merge
        /// writes them; any other file is read in the Windows code page 1252.
        /// </summary>
        public static Encoding GetLdtEncodingFromFilename(string fileName)
        {
            // A null name becomes empty and the case is lowered, so "Report.LDT.XKM" matches the
            // second suffix and gets 28605.
            string name = (fileName ?? string.Empty).ToLowerInvariant();
            return Encoding.GetEncoding(name.EndsWith(".ldt") || name.EndsWith(".ldt.xkm") ? 28605 : 1252);
        }

        public static ReportInfo Create(ReportType type, string content, string sender)
        {
            switch (type)
            {
                case ReportType.Ldt2: return Ldt2ReportInfo.Create(content, sender);
                case ReportType.Ldt3: return Ldt3ReportInfo.Create(content, sender);
                // The type is Unknown here even if some other undefined enum value was passed.
                default: return new ReportInfo { Type = ReportType.Unknown, Sender = sender };
            }
        }

        /// <summary>
        /// Splits LDT content into its records (field id, content); lines shorter than a record
        /// header are skipped.
        /// </summary>
        protected static IEnumerable<KeyValuePair<string, string>> Records(string content)
        {
            // "\r\n" is listed first so CRLF is matched as one separator instead of leaving a
            // trailing "\r" on each line; blank lines are dropped.
            foreach (string line in (content ?? string.Empty).Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                // The 3-digit length prefix is skipped and not checked. For example,
                // "0143101Muster" gives key "3101" and value "Muster", and a line of exactly 7
                // characters gives an empty value.
                if (line.Length >= 7)
                    yield return new KeyValuePair<string, string>(line.Substring(3, 4), line.Substring(7));
            }
        }

        /// <summary>
        /// Reads the fields both LDT versions share; dates come in the given format.
        /// </summary>
        protected void Read(string content, string dateFormat, params string[] reportDateFields)
        {
            // For each patient field and the report state, the first occurrence wins and later
            // repeats are ignored, while every free text is collected.
            foreach (KeyValuePair<string, string> record in Records(content))
            {
                switch (record.Key)
                {
                    case "3101": if (LastName.Length == 0) LastName = record.Value; break;
                    case "3102": if (FirstName.Length == 0) FirstName = record.Value; break;
                    case "3103": if (BirthDate.Length == 0) BirthDate = FormatDate(record.Value, dateFormat); break;
                    case "8401": if (ReportState.Length == 0) ReportState = GetReportStateText(record.Value); break;
                    case "8470":
                    case "8480":
                    case "8490": Texts.Add(record.Value); break;
                }
                // The date comes from whichever listed id appears first in the content, not from
                // the first id in the list; after that the date is no longer empty, so later
                // matches are skipped.
                if (ReportDate.Length == 0 && Array.IndexOf(reportDateFields, record.Key) >= 0)
                    ReportDate = FormatDate(record.Value, dateFormat);
            }
            // Makes a second full pass over the same content, independent of the loop above.
            Results = ReadTestResults(content);
        }

        protected static string FormatDate(string value, string format)
        {
            // With "yyyyMMdd", "19800315" becomes "15.03.1980"; a value that does not parse,
            // including an empty one, is returned unchanged.
            return DateTime.TryParseExact(value, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                ? date.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) : value;
        }

        /// <summary>
        /// The report state of field 8401, with the texts of <see cref="Ldt3Tools.GetArchiveSearchFileData"/>.
        /// </summary>
        protected static string GetReportStateText(string state)
        {
            // Any other code, including an empty one, falls to the default text.
            switch (state)
            {
                case "E": return "Endbefund";
                case "T": return "Teilbefund";
                case "V": return "Vorläufiger Befund";
                case "A": return "EndArchivbefund";
                case "N": return "Nachforderungsendbefund";
                default: return "Befundstatus unbekannt";
            }
        }

        /// <summary>
        /// Each 8410 starts a result: 8411 names it, 8420 is the value, 8421 the unit, 8418 the
        /// test state.
        /// </summary>
        protected static List<TestResult> ReadTestResults(string content)
        {
            List<TestResult> results = new List<TestResult>();
            TestResult current = null;
            foreach (KeyValuePair<string, string> record in Records(content))
            {
                // Records before the first 8410 are ignored. The 8410 value is the initial name
                // until an 8411 replaces it, and within one result a repeated field keeps its last
                // value.
                if (record.Key == "8410")
                {
                    current = new TestResult { Name = record.Value };
                    results.Add(current);
                }
                else if (current != null)
                {
                    switch (record.Key)
                    {
                        case "8411": current.Name = record.Value; break;
                        case "8420": current.Value = record.Value; break;
                        case "8421": current.Unit = record.Value; break;
                        case "8418":
                            current.State = record.Value;
                            current.StateText = GetTestStateText(record.Value);
                            break;
                    }
                }
            }
            return results;
        }

        protected static string GetTestStateText(string state)
        {
            switch (state)
            {
                case "B": return "bereits berichtet";
                case "K": return "korrigiert";
                case "F": return "fehlt, folgt";
                // An unknown code keeps its raw value, so "X" becomes "Teststatus X".
                default: return "Teststatus " + state;
            }
        }

        /// <summary>
        /// Renders the report for a RichTextBox: patient, state, date, each test result and the
        /// free texts.
        /// </summary>
        public string ToRtf()
        {
            // Opens the RTF group with Arial as font 0 at \fs20, which is 10 point because RTF
            // counts half-points; the trailing space ends the control word.
            StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Arial;}}\f0\fs20 ");
            // The comma is added only when a first name exists, so a report without one shows just
            // the last name in bold.
            rtf.Append(@"\b ").Append(Escape(LastName + (FirstName.Length > 0 ? ", " + FirstName : string.Empty))).Append(@"\b0\par ");
            rtf.Append("Geburtsdatum: ").Append(Escape(BirthDate)).Append(@"\par ");
            rtf.Append("Befundstatus: ").Append(Escape(ReportState)).Append(@"\par ");
            rtf.Append("Befunddatum: ").Append(Escape(ReportDate)).Append(@"\par ");
            if (!string.IsNullOrEmpty(Sender))
                rtf.Append("Einsender: ").Append(Escape(Sender)).Append(@"\par ");
            if (HasPdf)
                rtf.Append(@"PDF-Anhang vorhanden\par ");
            if (Results.Count > 0)
            {
                rtf.Append(@"\par\b Ergebnisse\b0\par ");
                foreach (TestResult result in Results)
                {
                    // The name and value are separated by a tab; the space before the unit is
                    // written even when the unit is empty.
                    rtf.Append(Escape(result.Name)).Append(@"\tab ").Append(Escape(result.Value)).Append(' ').Append(Escape(result.Unit));
                    if (result.StateText.Length > 0)
                        rtf.Append(" [").Append(Escape(result.StateText)).Append(']');
                    rtf.Append(@"\par ");
                }
            }
            if (Texts.Count > 0)
            {
                rtf.Append(@"\par\b Hinweise\b0\par ");
                foreach (string text in Texts)
                    rtf.Append(Escape(text)).Append(@"\par ");
            }
            // The closing brace matches the group opened in the header.
            return rtf.Append('}').ToString();
        }

        private static string Escape(string text)
        {
            StringBuilder escaped = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                // Backslash and braces are RTF syntax characters, so they must be escaped or they
                // would change the document structure.
                if (c == '\\' || c == '{' || c == '}')
                    escaped.Append('\\').Append(c);
                else if (c > 127)
                    escaped.Append(@"\u").Append((int)c).Append('?');
                else
                    escaped.Append(c);
            }
            return escaped.ToString();
        }

        #endregion

        /// <summary>
        /// A report of LDT 1 or 2 (dates as ddMMyyyy).
        /// </summary>
        public class Ldt2ReportInfo : ReportInfo
        {
            public static ReportInfo Create(string content, string sender)
            {
                // The LDT 2 date fields are 8302 and 8301, parsed as ddMMyyyy.
                Ldt2ReportInfo info = new Ldt2ReportInfo { Type = ReportType.Ldt2, Sender = sender };
                // 8302 Berichtsdatum, else 8301 Eingangsdatum im Labor.
                info.Read(content, "ddMMyyyy", "8302", "8301");
                return info;
            }

            /// <summary>
            /// The order id of the report: 8310 (Anforderungs-Ident), else 8311 (Auftragsnummer des
            /// Labors); empty when neither is there.
            /// </summary>
            public static string GetBarcode(string content)
            {
                // The first 8311 is kept as the fallback, but the first 8310 returns at once, even
                // when an 8311 came before it.
                string orderNumber = string.Empty;
                foreach (KeyValuePair<string, string> record in Records(content))
                {
                    if (record.Key == "8310")
                        return record.Value;
                    if (record.Key == "8311" && orderNumber.Length == 0)
                        orderNumber = record.Value;
                }
                return orderNumber;
            }
        }

        /// <summary>
        /// A report of LDT 3 (dates as yyyyMMdd, attachments in Obj_0010).
        /// </summary>
        public class Ldt3ReportInfo : ReportInfo
        {
            public static ReportInfo Create(string content, string sender)
            {
                Ldt3ReportInfo info = new Ldt3ReportInfo { Type = ReportType.Ldt3, Sender = sender };
                // 7278 date of the report's timestamp, else 9103 creation date of the data package.
                info.Read(content, "yyyyMMdd", "7278", "9103");
                // Scans the content a third time; only the count of PDF attachments is used here.
                info.HasPdf = GetPdfAttachments(content).Count > 0;
                return info;
            }

            /// <summary>
            /// Lets callers get the results without building a report instance.
            /// </summary>
            public static List<TestResult> GetTestResults(string content)
            {
                return ReadTestResults(content);
            }

            /// <summary>
            /// The PDF attachments (Obj_0010): name from 6305, format from 6303, the Base64 content
            /// from the 6329 records joined in order.
            /// </summary>
            public static List<ListItem<string, string>> GetPdfAttachments(string content)
            {
                List<ListItem<string, string>> attachments = new List<ListItem<string, string>>();
                bool inAttachment = false;
                string name = string.Empty, format = string.Empty;
                StringBuilder data = new StringBuilder();
                foreach (KeyValuePair<string, string> record in Records(content))
                {
                    // A new start marker resets name, format and data, so a block that was open
                    // without an end marker is discarded.
                    if (record.Value == "Obj_0010" && record.Key == "8002")
                    {
                        inAttachment = true;
                        name = format = string.Empty;
                        data.Clear();
                    }
                    else if (inAttachment && record.Value == "Obj_0010" && record.Key == "8003")
                    {
                        inAttachment = false;
                        // Only blocks whose format is "pdf", in any case, and that have data are
                        // kept; other formats are dropped.
                        if (format.Equals("pdf", StringComparison.OrdinalIgnoreCase) && data.Length > 0)
                        {
                            // Without a 6305 name the key is numbered from the attachments kept so
                            // far, so the second kept attachment without a name becomes "Anhang2".
                            string key = name.Length > 0 ? Path.GetFileNameWithoutExtension(name) : "Anhang" + (attachments.Count + 1);
                            // The value is the joined Base64 text, not decoded.
                            attachments.Add(new ListItem<string, string>(key, data.ToString()));
                        }
                    }
                    else if (inAttachment)
                    {
                        switch (record.Key)
                        {
                            case "6303": format = record.Value; break;
                            case "6305": name = record.Value; break;
                            case "6329": data.Append(record.Value); break;
                        }
                    }
                }
                // A block still open at the end of the content has no end marker and is not added.
                return attachments;
            }
        }
    }
}
