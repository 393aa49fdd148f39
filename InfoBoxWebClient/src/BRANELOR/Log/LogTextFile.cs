namespace BRANELOR.Log
{
    using System;
    using System.Collections;
    using System.IO;
    
    /// <summary>
    /// Erstellen einer Log-Datei.
    /// </summary>
    internal class LogTextFile
    {
        private const string DatFormat = "yyyyMMdd";
        private string mstrlogFile;
        private string mstrLogPath;
        private string mstrLogInitDate;
        private string mstrLogFileName;

        // Information, die im 'LogHeader' abgelegt werden sollen
        private string[] mstrLogHeaderInfo;
        private int mintFilesAge = 30;
        private char mFill = '*';
        private int mintFillLen = 100;

        private ArrayList mFrameStarts = new ArrayList(4);
        
        /// <summary>
        /// mFill welcher bei FrameStart/-End eingetragen wird.
        /// </summary>
        /// <param name="Fill"></param>
        public void LogFillChar(string Fill)
        {
            if (Fill.Length == 0)
            {
                mFill = ' ';
            }
            else
            {
                mFill = Fill.ToCharArray()[0];
            }
        }

        /// <summary>
        /// Länge des Fill bei FrameStart/-End (Bei 0 wird kein FillText gendruckt).
        /// </summary>
        public int LogZeileLaengeStd
        {
            get
            {
                return mintFillLen;
            }
            set
            {
                mintFillLen = value;
            }
        }

        /// <summary>
        /// Erstellen einer Log.Datei (Der Zusatz "_mstrLogFileName" wird im Log-Namen verwendet)
        /// </summary>
        /// <param name="LogPfad">Der Pfad in dem die Log-Datei gespeichert werden soll</param>
        /// <param name="LogName">Ein Dateiname für die Log-Datei</param>
        public LogTextFile(string LogPfad, string LogName)
        {
            try
            {
                this.LogTextName = LogName;
                this.InitLogFile(LogPfad);
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei LogTextFile()!", myEx);
            }
        }

        /// <summary>
        /// Erstellen einer Log.Datei (Der Zusatz "_mstrLogFileName" wird im Log-Namen verwendet)
        /// </summary>
        /// <param name="LogPfad">Der Pfad in dem die Log-Datei gespeichert werden soll</param>
        /// <param name="LogName">Ein Dateiname für die Log-Datei</param>
        /// <param name="LogHeaderInfo">Ein Array mit Informationen des Systems</param>
        public LogTextFile(string LogPfad, string LogName, string[] LogHeaderInfo)
        {
            try
            {
                this.LogTextName = LogName;
                this.InitLogFile(LogPfad, LogHeaderInfo);
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei LogTextFile()!", myEx);
            }
        }

        // *******************************************
        // *** Property
        // *******************************************
        /// <summary>
        /// Dateien löschen die älter sind als eingestellt.
        /// Beim Erstellen einer neuen Log-Datei wird geprüft
        /// wann diese zuletzt erstellt wurde. 
        /// Dateien die älter sind als der eingestellte Wert 
        /// der <see cref="TageBisLoeschung">TageBisLoeschung</see>
        /// werden dann gelöscht.
        /// </summary>
        public int TageBisLoeschung
        {
            get
            {
                return mintFilesAge;
            }
            set
            {
                if (value > 0)
                {
                    mintFilesAge = value;
                }
                else
                {
                    mintFilesAge = 0;
                }
            }
        }

        // ******************************************
        // *** Log Initialisieren
        // ******************************************
        private bool InitLogFile(string LogPath)
        {
                return InitLogFile(LogPath, mstrLogHeaderInfo);
        }

        /// <summary>
        /// Initialisierung des Logs.
        /// </summary>
        /// <param name="LogPath">Ablagepfad der Log-Datei</param>
        /// <param name="LogHeaderInfo">Text der in der ersten Zeile der Datei ausgegeben wird</param>
        /// <returns>Sollte die Datei nicht korrekt erstellt worden sein 
        /// oder keinen gültigen Pfad übergeben bekommen - dann wird durch
        /// diesen Rückgabewert (TRUE - OK | FALSE - NotOK) dies mitgeteilt.</returns>
        private bool InitLogFile(string LogPath, string[] LogHeaderInfo)
        {
            if (LogPath.Length == 0)
            {
                return false;
            }

            DateTime myLogDate = DateTime.Now;

            try
            {
                mstrLogHeaderInfo = null;

                mstrLogHeaderInfo = LogHeaderInfo;

                if (!Directory.Exists(LogPath))
                {
                    Directory.CreateDirectory(LogPath);
                }

                mstrLogInitDate = myLogDate.ToString(DatFormat);

                if (LogPath.EndsWith(@"\"))
                {
                    this.mstrLogPath = LogPath;
                }
                else
                {
                    mstrLogPath = LogPath + @"\";
                }

                mstrlogFile = mstrLogPath + mstrLogInitDate + "_" + mstrLogFileName + ".log";

                // Upps, immer vor diesem Aufruf!!!
                ClearOldFiles(myLogDate);

                LogHeader();
                return true;
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei InitLogFile()!", myEx);
            }
        }

        // *****************************************
        // *** Betrifft alle Log-Dateien im Log-Path
        // *****************************************
        /// <summary>
        /// Löschen der alten Log-Dateien.
        /// </summary>
        /// <param name="Datum"></param>
        private void ClearOldFiles(DateTime Datum)
        {
            if (this.mintFilesAge != 0)
            {
                try
                {
                    string[] myFiles = Directory.GetFiles(this.mstrLogPath, "????????_" + mstrLogFileName + ".log");

                    foreach (string myFile in myFiles)
                    {
                        if (File.GetCreationTime(myFile).Date.CompareTo(Datum.AddDays((-mintFilesAge))) < 0)
                        {
                            File.Delete(myFile);
                        }
                    }
                }
                catch (Exception myEx)
                {
                    throw new System.InvalidOperationException("Fehler bei ClearOldFiles()!", myEx);
                }
            }
        }

        // ******************************************
        // *** Log-Zeile (ohne Frame und Fill)
        // ******************************************
        /// <summary>
        /// Zeile die in der Log-Datei geschrieben wird.
        /// </summary>
        /// <param name="Zeile">Text der in die nächste Zeile gschrieben wird.</param>
        public void LogFrame(string Zeile)
        {
            LogFrame(Zeile, true, "", 0);
        }

        /// <summary>
        /// Zeile die in der Log-Datei geschrieben wird.
        /// </summary>
        /// <param name="Zeile">Text der in die nächste Zeile gschrieben wird.</param>
        /// <param name="MitZeit">Eintragung enthält die Zeit beim logen</param>
        public void LogFrame(string Zeile, bool MitZeit)
        {
            LogFrame(Zeile, MitZeit, " ", 0);
        }

        /// <summary>
        /// Zeile die in der Log-Datei geschrieben wird. HINWEIS: Text wird automatisch rechts aufgefüllt
        /// </summary>
        /// <param name="Zeile">Text der in die nächste Zeile gschrieben wird.</param>
        /// <param name="MitZeit">Eintragung enthält die Zeit beim logen</param>
        /// <param name="Fill">Auffüll-Text (Bei "" wird der zuletzt gewählte Fill-Text verwendet)</param>
        public void LogFrame(string Zeile, bool MitZeit, string Fill)
        {
            LogFrame(Zeile, MitZeit, Fill, 0);
        }

        /// <summary>
        /// Zeile die in der Log-Datei geschrieben wird. HINWEIS: Text wird automatisch rechts aufgefüllt
        /// </summary>
        /// <param name="Zeile">Text der in die nächste Zeile gschrieben wird.</param>
        /// <param name="MitZeit">Eintragung enthält die Zeit beim logen</param>
        /// <param name="Fill">Auffüll-Text (Bei "" wird der zuletzt gewählte Fill-Text verwendet)</param>
        /// <param name="Laenge">Bei der Angabe von Laenge wird beim rechts auffüllen dieser länge beachtet.</param>
        public void LogFrame(string Zeile, bool MitZeit, string Fill, int Laenge)
        {
            string tZeit = "HH:mm:ss.fff";

            try
            {
                DateTime dt = DateTime.Now;
                char chFill;

                if (Fill.Length == 0)
                {
                    chFill = mFill;
                }
                else
                {
                    chFill = Fill.ToCharArray()[0];
                }

                if (!mstrLogInitDate.Equals(dt.ToString(DatFormat)))
                {
                    this.InitLogFile(mstrLogPath);
                }

                if (MitZeit)
                {
                    if (Zeile.Length == 0)
                    {
                        Zeile = dt.ToString(tZeit);
                    }
                    else
                    {
                        Zeile = dt.ToString(tZeit) + " " + Fill.PadLeft(3, chFill) + " " + Zeile;
                    }
                }

                if (Zeile.Length != 0)
                {
                    if (Laenge != 0)
                    {
                        Zeile = Zeile + " ";
                        Zeile = Zeile.PadRight(Laenge, chFill);
                    }

                    using StreamWriter myFile = new StreamWriter(mstrlogFile, true);
                    myFile.WriteLine(Zeile);
                    myFile.Close();
                }

            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei LogFrame()!", myEx);
            }
        }

        /// <summary>
        /// Lesen der letzten Überschrift
        /// </summary>
        /// <returns></returns>
        private string Ueberschrift()
        {
            try
            {
                return this.Ueberschrift(false);
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei Ueberschrift()!", myEx);
            }
        }

        /// <summary>
        /// Lesen der letzten Überschrift
        /// </summary>
        /// Die letzte Überschrift kann dabei automatisch gelöscht werden.
        /// <param name="DeleteLast"></param>
        /// <returns></returns>
        private string Ueberschrift(bool DeleteLast)
        {
            try
            {
                int myLastPos = mFrameStarts.Count - 1;

                if (myLastPos >= 0)
                {
                    string myUeberschrift = mFrameStarts[myLastPos].ToString();

                    if (DeleteLast)
                    {
                        mFrameStarts.RemoveAt(myLastPos);
                    }

                    return myUeberschrift;
                }
                else
                {
                    return "";
                }
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei Ueberschrift()!", myEx);
            }
        }

        /// <summary>
        /// Beendet einen Full-Log-Block (<seealso cref="LogFrameStart()">LogFrameStart</seealso>)
        /// </summary>
        public void LogFrameEnd()
        {
            try
            {
                string myText;
                if (mFrameStarts.Count == 0)
                {
                    LogFrame("Anzahl der Start-Kennungen paßt nicht!");
                }
                else
                {
                    string myHeader = Ueberschrift(true);

                    if (myHeader.Length == 0)
                    {
                        myText = "Ende";
                    }
                    else
                    {
                        myText = "Ende : " + myHeader;
                    }

                    LogFrame(myText, true, mFill.ToString(), mintFillLen);
                }
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei LogFrameEnd()!", myEx);
            }
        }

        /// <summary>
        /// Beginnt einen Full-Log-Block.
        /// </summary>
        /// <seealso cref="LogFrameEnd()"/>
        public void LogFrameStart()
        {
            LogFrameStart("");
        }

        /// <summary>
        /// Beginnt einen Full-Log-Block.
        /// </summary>
        /// Überschrift wird bei der ersten Zeile ausgegeben.
        /// <param name="Ueberschrift">Überschrift die in der ersten Zeile ausgegeben wird.</param>
        /// <seealso cref="LogFrameEnd()"/>
        public void LogFrameStart(string Ueberschrift)
        {
            try
            {
                if (Ueberschrift.Length == 0)
                {
                    mFrameStarts.Add("");
                    Ueberschrift = "Start";
                }
                else
                {
                    mFrameStarts.Add(Ueberschrift);
                    Ueberschrift = "Start: " + Ueberschrift;
                }

                LogFrame(Ueberschrift, true, mFill.ToString(), mintFillLen);
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei LogFrameStart()!", myEx);
            }
        }

        /// <summary>
        /// Setzen der Log-Informationen nach dem Initialisieren.
        /// </summary>
        /// <param name="HeaderInfo">Array mit den Header-Informationen</param>
        public void LogHeader(string[] HeaderInfo)
        {
            try
            {
                mstrLogHeaderInfo = HeaderInfo;
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei LogHeader()!", myEx);
            }
        }

        /// <summary>
        /// Log-Informationen nach InitLog().
        /// </summary>
        private void LogHeader()
        {
            try
            {
                if (mstrLogHeaderInfo != null)
                {
                    LogFrameStart("Informationen");

                    if (mstrLogHeaderInfo == null)
                    {
                        LogFrame("Header is Null!");
                    }
                    else
                    {
                        LogFrame("Header-Einträge: " + mstrLogHeaderInfo.GetLength(0));
                    }

                    foreach (string myLogHeader in mstrLogHeaderInfo)
                    {
                        LogFrame(myLogHeader);
                    }

                    this.LogFrameEnd();
                }
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei LogHeader()!", myEx);
            }
        }

        /// <summary>
        /// Schreiben oder Lesen des LogPfads
        /// </summary>
        /// <returns>LogPfad</returns>
        public string LogPfad
        {
            get
            {
                return this.mstrLogPath;
            }
            set
            {
                try
                {
                    if (value != null)
                    {
                        if (mstrLogPath != value)
                        {
                            // *** Damit das Ende im jetztigem Log protokolliert wird
                            this.LogFrame("LogDir ändern <" + this.mstrLogPath + "> -> <" + value + ">");

                            if (value.EndsWith(@"\"))
                            {
                                this.mstrLogPath = value;
                            }
                            else
                            {
                                this.mstrLogPath = value + @"\";
                            }

                            if (!Directory.Exists(mstrLogPath))
                            {
                                Directory.CreateDirectory(mstrLogPath);
                            }

                            // Init aktuellen Log
                            this.mstrLogInitDate = "";
                        }
                    }
                }
                catch (Exception myEx)
                {
                    throw new System.InvalidOperationException("Fehler bei LogHeader()!", myEx);
                }
            }
        }

        /// <summary>
        /// Schreiben oder Lesen des LogNamens
        /// </summary>
        /// <returns>LogDateiName</returns>
        private string LogTextName
        {
            get
            {
                return this.mstrLogFileName;
            }
            set
            {
                if (value != null)
                {
                    if (mstrLogFileName != value)
                    {
                        // *** Damit das Ende im jetztigem Log protokolliert wird
                        if (mstrLogFileName != null)
                        {
                            this.LogFrame("LogName ändern <" + this.mstrLogFileName + "> -> <" + value + ">");
                        }

                        this.mstrLogFileName = value;

                        // Init aktuellen Log
                        this.mstrLogInitDate = "";
                    }
                }
            }
        }

        /// <summary>
        /// Dient zum Loggen von Feldern. NULL Abfrage im Array nicht nötig,
        /// NULL-Einträge werden als "[NULL]" ausgegeben.
        /// </summary>
        /// <param name="Fields">Array das alle Spalte enthält, die zurückgegeben worden sind.</param>
        public void LogArrFields(string[] Fields)
        {
            try
            {
                if (Fields != null)
                {
                    if (Fields.Length > 0)
                    {
                        foreach (string Col in Fields)
                        {
                            if (Col == null)
                            {
                                this.LogFrame("[NULL]");
                            }
                            else
                            {
                                this.LogFrame(Col);
                            }
                        }
                    }
                }
            }
            catch (Exception myEx)
            {
                throw new System.InvalidOperationException("Fehler bei LogArrFields()!", myEx);
            }
        }
    }
}
