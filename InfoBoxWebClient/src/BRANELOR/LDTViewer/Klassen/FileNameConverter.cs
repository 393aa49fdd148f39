using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;

//Klasse vermittelt im Objekt einen gültigen Namen und ein Datum an das LDT Objekt
namespace BRANELOR.LDTViewer.Klassen
{
    /// <summary>
    /// Reads a sender code and a timestamp from a lab data file name; when no pattern fits it falls
    /// back to the file's creation time and the default code "o. Angabe". Keeps state between
    /// calls, so one instance is not for concurrent use.
    /// </summary>
    class FileNameConverter
    {


#region Local Fields (23) 

        private int jahresTagInt;
        private int jahresTagIntToday;
        private int stunde;
        private int minute;
        private int sekunde;
        private int jahrInt;
        private int tagInt;
        private int monatInt;

        // Kürzel des Einsenders
        private string einsenderkuerzel = "o. Angabe";

        private DateTime today = DateTime.Now;
        private DateTime dt;                                                    //Hilfsklasse für das Datum

        // Pattern auf Basis der Anforderungsdefinition
        private string patternA = @"\d{1,3}(-)\w{3,5}(-)\d{6}";
        /// <summary>
        /// Fourteen digits, any char, three digits, any char; the date mode below reads
        /// yyyyMMddHHmmss from the first fourteen characters and the code from index 22 on.
        /// </summary>
        private string patternB = @"\d{14}(.)\d{3}(.)";
        private string path = "";
        #endregion Local Fields 

#region Methods (13) 

// Public Methods (3) 

        // aus dem FileNamen wird das Datum und ein Token herausgelesen
        public DateTime splitFileName(string path)
        {
            // The year and day-of-year come from the time of this call.
            this.today = DateTime.Now;
            this.jahrInt = this.today.Year;
            this.jahresTagIntToday = this.today.DayOfYear;

            // Den Dateinamen bilden 
            
            this.path = path; 
            string filename = Path.GetFileNameWithoutExtension(path);
            
            // Bei XM Antwortern kann die Erweiterung auch ".ldt.ldt" sein. Extension muss weg
            if (filename.ToLower().EndsWith(".ldt"))
            {
                // A second strip removes the inner ".ldt", e.g. "x.ldt.ldt" becomes "x".
                filename = Path.GetFileNameWithoutExtension(filename); 
            }

            return matchString(filename);
        }

        public string getSenderToken()
        {
            return einsenderkuerzel;
        }
#endregion Public Methods 

#region Private Methods (10) 

        /// <summary>
        /// Needs the path field set by splitFileName, as it reads the creation time of that file.
        /// </summary>
        private void setDefault()                                       // Datum auf Default Werte zurücksetzen
        {
            this.einsenderkuerzel = "o. Angabe";
            this.dt = this.getFileDatum(new FileInfo(path));        
        }
        /// <summary>
        /// Expects at least six digits as HHmmss; a shorter or non-numeric string resets to the
        /// defaults and leaves earlier time fields unchanged.
        /// </summary>
        private void setTime(string timeString)                         // Zeit aus einem String (am String gesplittet) setzen
        {
            try
            {
                this.stunde = Convert.ToInt32(timeString.Substring(0, 2));
                this.minute = Convert.ToInt32(timeString.Substring(2, 2));
                this.sekunde = Convert.ToInt32(timeString.Substring(4, 2));
            }
            catch
            {
                this.setDefault();
            }
        }
        private DateTime getDatum(int jahr, int jahrestag, int stunde, int minute, int sekunde)
        {
            // Day-of-year form: jahrestag 32 in a given year gives February 1. Out-of-range hour,
            // minute or second throws.
            dt = new DateTime(jahr, 1, 1, stunde, minute, sekunde).AddDays(jahrestag - 1);
            return dt;
        }
        private DateTime getDatum(int jahr, int monat, int tag, int stunde, int minute, int sekunde)
        {
            dt = new DateTime(jahr, monat, tag, stunde, minute, sekunde);
            return dt;
        }
        // Da sich das Datum im Dateinamen je nach Pattern unterscheidet wird hier Datum, Einsenderkanal und Zeit zusammengebaut
        private DateTime matchString(string input)                      
        {
            // Kürzel nach Anforderungsdefinition (Jahrestag-Modus)
            if (Regex.IsMatch(input, patternA))
            {
                // The code is the text between the first two dashes, e.g. "45-ABC-123015" gives
                // "ABC", day 45 and time 12:30:15.
                this.einsenderkuerzel = this.getStringInBetween("-", "-", input);
                this.checkToken(this.einsenderkuerzel);
                
                // zweimal Try-Schleife da es bei einem Fehlschlag mit dem Datum auch noch möglich sein kann die Zeit zu finden und umgedreht. 
                // sollte einer von beiden aber nicht richtig gesetzt werden, wird zum ""richtigen""! Start der Default Werte gesetzt.
               
                try
                {
                    this.jahresTagInt = Convert.ToInt32(this.getStringInBetween("", "-", input));
                    // Skips the code and both dashes to reach the time part after the second dash.
                    string data = this.getStringInBetween("-", this.einsenderkuerzel.Length, input); 
                    this.setTime(data);
                }
                catch
                {
                    // Without a day the file's creation time set by setDefault is the date.
                    this.setDefault();
                    return this.dt;
                }

                // A day-of-year later than today's belongs to the previous year, e.g. day 300 seen
                // on day 10 is dated last year.
                if (this.jahresTagIntToday >= this.jahresTagInt)
                    return this.getDatum(jahrInt, this.jahresTagInt, stunde, minute, sekunde);
                else
                    return this.getDatum(jahrInt - 1, this.jahresTagInt, stunde, minute, sekunde);
               
            }
            else if (Regex.IsMatch(input, patternB))                      // Kürzel nach Anforderungsdefinition (Datum-Modus)
            {
                // A name shorter than 22 chars carries no code, and the default code is kept.
                if (input.Length >= 22)
                    this.einsenderkuerzel = input.Substring(22);
                else
                    this.setDefault();
                string data = input.Substring(0, 14);
                // Characters 8 to 13 of the leading digits hold HHmmss.
                this.setTime(data.Substring(8));
                this.checkToken(this.einsenderkuerzel);
                try
                {
                    this.jahrInt = Convert.ToInt32(data.Substring(0, 4));
                    this.monatInt = Convert.ToInt32(data.Substring(4, 2));
                    this.tagInt = Convert.ToInt32(data.Substring(6, 2));

                }
                catch
                {
                    // If parsing failed, the file's creation time set by setDefault is the date.
                    this.setDefault();
                    return this.dt;
                }
                return this.getDatum(jahrInt, monatInt, tagInt, stunde, minute, sekunde);
            }
            else if (input.ToUpper().StartsWith("X") || input.ToUpper().StartsWith("A"))
            {
                // Names starting with X or A carry the code after the third character; the date is
                // always the file's creation time.
                this.einsenderkuerzel = input.Substring(3);
                this.checkToken(this.einsenderkuerzel);
                return getFileDatum(new FileInfo(path));

            }
            else
                this.setDefault();                                          // Kein Pattern entspricht dem Dateinamen --> Datum und Einsenderkürzel als Default setzen

            // Only the no-match branch arrives here, returning the creation time that setDefault
            // stored.
            return dt;                                                      // return Datum, am Ende des Programmes kommen alle diese Zeilen hier an.
        }
            // check ob Token verwertbar ist
        private void checkToken(string token) {
            // A dot means extension text leaked into the code, so it is reset to the default.
            if(token.Contains("."))
                setDefault();
        }
        // returns datum aus dem file Objekt (über die erstellungszeit)
        private DateTime getFileDatum(System.IO.FileInfo info)          
        {
            DateTime myDT;
            myDT = new DateTime();
            myDT = info.CreationTime;
            return myDT;
        }
            // Hilfsklasse liefert den im String vorhandenen Text zwischen den Hilfsanweisungen
        public string getStringInBetween(string strBegin, string strEnd, string strSource)    
        {
            string result = "";
            // An empty strBegin is found at index 0, so the search starts at the beginning.
            int iIndexOfBegin = strSource.IndexOf(strBegin);
            if (iIndexOfBegin != -1)
            {
                // Begin-String gefunden
                strSource = strSource.Substring(iIndexOfBegin + strBegin.Length);
                // A missing end string gives an empty result without resetting the defaults.
                int iEnd = strSource.IndexOf(strEnd);
                if (iEnd != -1)
                {
                    //End-String gefunden
                    result = strSource.Substring(0, iEnd);
                }
            }
            else
            {
                this.setDefault();
            }
            return result;
        }

            // Hilfsklasse liefert den im String vorhandenen Text zwischen den Hilfsanweisungen - jedoch mit der zusätzlichen Suchangabe der Einsenderkürzellänge - die nach dem Lesen abgeschnitten wird
        private string getStringInBetween(string strBegin, int einsenderkuerzellänge, string strSource)         
        {
            string result = "";
            int iIndexOfBegin = strSource.IndexOf(strBegin);
            if (iIndexOfBegin != -1)
            {
                // Begin-String gefunden
                strSource = strSource.Substring(iIndexOfBegin);
                // Assumes the string starts with the dash before the code; the result is
                // everything after the code and its two dashes.
                result = strSource.Substring(einsenderkuerzellänge + 2);                                                                //Kürzel+2, da noch 2 Striche am Anfang vorhanden sind
            }
            else
            {
                this.setDefault();
            }
            return result;
        }
#endregion Private Methods 
    }
}
