/*
 * Wraps a service client so the rest of the client can talk to the infoBox server through one
 * shared infoBoxContainer. Each public operation writes a request into the container, sends its
 * XML text through DoFunctionString, and reads the answer back through the same container.
 * KeyInitForSent exchanges public keys with the service and stores the service key in KryptSend,
 * together with the session ID and the compression flag. FilesDownload, CheckUser and
 * UpdatesDownload call it before building their requests. VersionCheck and LaborInfo use whatever
 * key is already there. Most catch blocks clear KryptSend and CompressAll before rethrowing, so
 * the next call starts a fresh key exchange.
 */
using System;
using System.Collections.Generic;
using BRANELOR.infoBox.Klassen;
using System.Collections.ObjectModel;

namespace BRANELOR.infoBox.WebClient.Interfaces
{
    // Klasse für den Zugriff auf (Service2.asmx.cs) Services  
    class infoBoxServiceConvertFunction
    {

#region Events (1) 

        /// <summary>
        /// Loggin
        /// </summary>
        /// <param name="Meldung"></param>
        /// <param name="Zeit"></param>
        /// <param name="Display"></param>
        public delegate void Ereignis(string Meldung, bool Zeit, bool Display);
        /// <summary>
        /// Every log message leaves through this event. The Logging overloads invoke it directly,
        /// so a handler must be attached before any operation is called.
        /// </summary>
        public event Ereignis Status;

        #endregion Events 

#region Fields (7) 

        public bool WebService = true; 

        /// <summary>
        /// When false, KeyInitForSent does not read the service's COMPRESS value, and CompressAll
        /// keeps its current value.
        /// </summary>
        private bool mCompressCheck = true;
        /// <summary>
        /// DoFunctionString is the only member that calls this client, so every request, retry and
        /// continuation goes through that one method.
        /// </summary>
        private Service2infoBox.Service2Client infService = new Service2infoBox.Service2Client();
        /// <summary>
        /// A single container is reused for every request and reply, and each operation overwrites
        /// its content. Two operations on one instance must therefore not run at the same time.
        /// </summary>
        private infoBoxContainer minfoCont = new infoBoxContainer();
        /// <summary>
        /// Holds the service's public key once a key exchange succeeds. Null means there is no
        /// session key: DoFunctionString then sends plain text, and the next KeyInitForSent call
        /// negotiates again.
        /// </summary>
        private Tools.infoBoxKrypt KryptSend;
        private int mIntKryptKeyLen;
        /// <summary>
        /// Session ID taken from the SID field of the key-exchange reply. CheckUser and
        /// FilesDownload put it into their requests.
        /// </summary>
        private int mintSessionID;
        /// <summary>
        /// Copied from the service's COMPRESS value, where 1 means true. When set, FilesDownload
        /// and UpdatesDownload switch the container to Comp_All before loading the reply.
        /// </summary>
        private bool CompressAll;

        #endregion Fields 

        /// <summary>
        /// Klasse für den Zugriff auf (Service2.asmx.cs) Services 
        /// </summary>
        public infoBoxServiceConvertFunction(int KryptKeyLen)
        {
            // Only the key length is stored here; no service call is made until the first key
            // exchange.
            this.mIntKryptKeyLen = KryptKeyLen;
        }

            #region Properties (1) 

            /// <summary>
            /// Komprimierung an
            /// </summary>
            public bool CompressCheck { get { return mCompressCheck; } set { mCompressCheck = value; } }

            #endregion Properties 

            #region Methods (13) 

            #region Private Methods (9) 

            ///<summary> 
            /// Eingeschaltete Verschlüsselung wird im Service initialisiert
            /// </summary> 
            private void KeyInitForSent()
            {
                try
                {
                    // The exchange runs only while no session key exists, so repeated calls do
                    // nothing until a failure clears KryptSend.
                    if (this.KryptSend == null)
                    {
                        this.Logging("Neuen Public-Key generieren und senden...", true, true);
                        //Public-Key Übergabe
                        String[] PKeyService;
                        // A temporary client key pair. Its public key goes into the key request,
                        // and the service's reply is decrypted with this same object.
                        Tools.infoBoxKrypt PKeyClient = new Tools.infoBoxKrypt(this.mIntKryptKeyLen);                     //Neuer Keypair
                        PKeyClient.Status += new Tools.infoBoxKrypt.Ereignis(Logging);
                        //Container mit Public-Key füllen...
                        this.minfoCont.Set2KeyGet(PKeyClient.PublicKey, this.mIntKryptKeyLen.ToString(), 0);
                        //Abschicken und Service-Public-Key erhalten
                        PKeyService = this.DoFunctionString(this.minfoCont.TypeXML_String);
                        //KeyService-String in Container geben ....
                        this.KryptSend = new Tools.infoBoxKrypt(this.mIntKryptKeyLen);
                        KryptSend.Status += new Tools.infoBoxKrypt.Ereignis(Logging); 
                        // The key request went out unencrypted, because KryptSend was still null
                        // when DoFunctionString ran. The decrypted reply is loaded into the
                        // container so that P_KEY, SID and COMPRESS can be read from it.
                        this.minfoCont.TypeXML_String = PKeyClient.DeEncrypt(PKeyService, false);
                        //Public-Key-String übergeben ...
                        this.KryptSend.PublicKey = this.minfoCont.GetValue("P_KEY");
                        this.mintSessionID = this.minfoCont.GetValueNum("SID");
                        //Komprimierung einstellen
                        if (this.mCompressCheck)
                            this.CompressAll = (this.minfoCont.GetValueNum("COMPRESS") == 1);
                    }

                }
                catch (System.Exception ex)
                {
                    // Clearing KryptSend here also discards the key object created above when the
                    // reply failed to decode. This keeps a KryptSend without a public key from
                    // surviving a failed exchange.
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei KeyInitForSent()!", ex);
                }
            }

            ///<summary> 
            /// Anzeigen
            /// </summary> 
            private void LogArrFields(String[] Fields)
            {
                try
                {
                    if ((!(Fields == null)) && Fields.Length > 0)
                        foreach (String Value in Fields)
                            if (Value == null)
                                this.Logging("[NULL]");
                            else
                                this.Logging(Value);
                }
                catch (System.Exception ex)
                {
                    throw new System.InvalidOperationException("Fehler bei LogArrFields()!", ex);
                }
            }

            ///<summary> 
            /// Funktionsaufruf mit Stringarray
            /// </summary> 
            private String[] DoFunctionString(string infContainer)
            {
                try
                {
                    this.Logging("Start DoFunctionString", true);
                    // Rueckgabe collects the parts of a reply that arrives over several calls.
                    // Arr_In holds the request first and then each reply in turn.
                    String[] Rueckgabe = new String[0], Arr_In;
                    int Anz1, Anz2;
                    if (this.KryptSend == null)
                    {
                        // Without a session key, the request is a two-element array: a null first
                        // slot and the raw container text second.
                        Arr_In = new String[2] { null, infContainer };
                        this.Logging("Übermittlung einer unverschlüsselten Zeile.", true);
                    }
                    else
                    {
                        Arr_In = this.KryptSend.Encrypt(infContainer);
                        this.Logging("Übermittlung von " + Arr_In.Length.ToString() + " verschlüsselten Zeilen.", true);
                    }
                    Anz1 = 0;
                    Anz2 = 0;
                    // The service marks "more data follows" by ending a reply with a null element.
                    // Each continuation call sends the previous reply array back, trailing null
                    // included.
                    while (true)
                    {
                        Arr_In = this.infService.DoFunctionString(Arr_In);
                        // sollten augenscheinliche Sicherheitsprobleme aufgetreten sein (nulls im Dataset übersendet
                        // Schlüsselpaar neu generieren
                        if (Arr_In == null && this.KryptSend != null)
                        { //Lassen wir wenn möglich nicht zu

                        // A null reply to an encrypted request discards the session key and runs a
                        // new key exchange before one retry. A null reply to an unencrypted one,
                        // such as the key exchange itself, is not retried.
                        this.KryptSend = null;
                        this.KeyInitForSent();
                        Arr_In = this.KryptSend.Encrypt(infContainer);
                        // The retry's reply passes through the same trailing-null check below,
                        // just like a normal reply.
                        Arr_In = this.infService.DoFunctionString(Arr_In);
                        }
                        Anz1 = Arr_In.Length;
                        Anz2 = Rueckgabe.Length;
                        // Worked example: a first reply [a, b, null] gives Anz1 3, reduced to 2,
                        // and Rueckgabe grows from 0 to 2 elements holding a and b before the next
                        // call. A final reply [c] then ends the loop with Anz1 1 and Anz2 2. An
                        // empty reply array makes this index throw, which lands in the catch
                        // below.
                        if (Arr_In[Anz1 - 1] == null)
                        {
                            Anz1--;
                            Array.Resize<String>(ref Rueckgabe, Anz2 + Anz1);
                            Array.ConstrainedCopy(Arr_In, 0, Rueckgabe, Anz2, Anz1);
                        }
                        else
                            break;
                    }
                    // Anz2 is the number of elements gathered before the final reply. Zero means
                    // the answer came in one piece, so that array is returned unchanged.
                    if (Anz2 == 0)
                    {
                        Rueckgabe = null;
                        Rueckgabe = Arr_In;
                    }
                    else
                    {
                        Array.Resize<String>(ref Rueckgabe, Anz2 + Anz1);
                        // Continuing the example: Rueckgabe is resized to 3 and c is copied to
                        // index 2, giving [a, b, c].
                        Arr_In.CopyTo(Rueckgabe, Anz2);
                    }
                    this.Logging("Ende DoFunctionString", true);

                    return Rueckgabe;
                }
                catch (System.Exception ex)
                {
                    // Any failure, including a failed service call, drops the session key so the
                    // next KeyInitForSent negotiates a new one.
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei DoFunctionString()! Connection zum infoBox-Server nicht möglich!", ex);
                }
            }

            ///<summary> 
            /// Logging
            /// </summary> 
            private void Logging(string Text)
            {
                try
                {
                    // Sends the text with no timestamp and without the display flag.
                    this.Logging(Text, false, false);
                }
                catch (System.Exception ex)
                {
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei Logging()!", ex);
                }
            }

            ///<summary> 
            /// Logging
            /// </summary> 
            private void Logging(string Text, bool Zeit)
            {
                try
                {
                    // Sends the text with the given timestamp flag, never for display.
                    Status(Text, Zeit, false);
                }
                catch (System.Exception ex)
                {
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei Logging()!", ex);
                }
            }

            ///<summary> 
            /// Logging
            /// </summary> 
            private void Logging(string Text, bool Zeit, bool Display)
            {
                try
                {
                    Status(Text, Zeit, Display);
                }
                catch (System.Exception ex)
                {
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei Logging()!", ex);
                }
            }

            #endregion Private Methods 

            #region Public Methods (4) 

            ///<summary> 
            /// Reports and Filenames aus infoBox aufrufen
            /// </summary> 
            public Collection<infoBoxContainer.mListItem> FilesDownload(string User, string PWD)
            {
                try
                {
                    String[] FileList = new String[0];
                    String Rueckgabe;
                    // A new client key pair is made for every download. Its public key travels in
                    // the request, and the file list that comes back is decrypted with it.
                    Tools.infoBoxKrypt PKeyClient = null;
                    PKeyClient = new Tools.infoBoxKrypt(this.mIntKryptKeyLen);
                    PKeyClient.Status += new Tools.infoBoxKrypt.Ereignis(this.Logging);
                    //Pruefung auf entsprechende PublicKeys
                    this.KeyInitForSent();
                    //String in Container aufnehmen und Daten vom Service holen
                    this.minfoCont.Set2GetFiles(User, PWD, PKeyClient.PublicKey, mintSessionID);
                    Collection<infoBoxContainer.mListItem> FileList_Col = new Collection<infoBoxContainer.mListItem>();
                    this.Logging("Dateien abrufen...", true, true);
                    // The request is encrypted with the session key from KeyInitForSent, if one
                    // exists. The reply can arrive in several parts and is returned as one array.
                    FileList = this.DoFunctionString(this.minfoCont.TypeXML_String);
                    this.Logging(FileList.Length.ToString() + " Zeilen in Antwort.", true);
                    if (((!(FileList == null)) && FileList.Length > 0))
                    {
                        this.Logging("Dateien entschlüsseln...", true, true);
                        // All reply lines are decrypted into a single XML string.
                        Rueckgabe = PKeyClient.DeEncrypt(FileList, false);
                        // Both branches load the same string; they differ only in the compression
                        // mode set on the container beforehand.
                        if (this.CompressAll)
                        {
                            this.minfoCont.pCompressMode = infoBoxContainer.eCompressMode.Comp_All;
                            this.minfoCont.TypeXML_String = Rueckgabe;
                        }
                        else
                            this.minfoCont.TypeXML_String = Rueckgabe;
                        int no = 0;
                        infoBoxContainer.mListItem Ret;
                        do
                        {
                            // Files are read by index, starting at 0, until FileGet returns an
                            // item with an empty Name. Example: with three files, indexes 0 to 2
                            // are added and index 3 ends the loop.
                            Ret = this.minfoCont.FileGet(no);
                            if (Ret.Name.Length == 0)
                            {
                                // The post-increment logs no before it changes, so three files log
                                // "3Dateien erhalten.".
                                this.Logging((no++).ToString() + "Dateien erhalten.", true);
                                break;
                            }
                            FileList_Col.Add(Ret);
                            no++;
                        } while (true);
                    }
                    else
                        this.Logging("Keine Daten erhalten.", true, true);

                    // When no data came back, the collection is returned empty rather than null.
                    return FileList_Col;
                }
                catch (System.Exception ex)
                {
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei FilesDownload()!", ex);
                }

            }

            ///<summary> 
            /// VersionCheck gegen infoBox....
            /// </summary> 
            public void VersionCheck(ref string Version, ref int SignHash)
            {
                try
                {
                    //String in Container aufnehmen und Daten vom Service holen
                    this.minfoCont.Set2Version(Version, SignHash);
                    // Only the first reply line is loaded into the container, and both SIGN and
                    // VERSION are read from it.
                    String[] ergebnisArr = this.DoFunctionString(this.minfoCont.TypeXML_String);
                    //Infos für Updatethread in Big Klasse vorhalten
                    this.minfoCont.TypeXML_String = ergebnisArr[0];
                    // Version is reused to hold the SIGN text first. If SIGN is empty, SignHash
                    // keeps the value passed in; a SIGN value that is not a number throws into the
                    // catch.
                    Version = this.minfoCont.GetValue("SIGN");
                    //Signatur setzen
                    if (Version.Length != 0)
                        SignHash = Convert.ToInt32(Version);
                    //Version setzen
                    Version = this.minfoCont.GetValue("VERSION");
                    if (Version == "")
                        Version = "0.0.0.0";
                }
                catch (System.Exception ex)
                {
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei VersionCheck()!", ex);
                }
            }

            ///<summary> 
            /// Abrufen einer Laberinformationen
            /// </summary> 
            public String LaborInfo()
            {
                try
                {
                    //String in Container aufnehmen und Daten vom Service holen
                    this.minfoCont.Set2GetLabInfo();
                    // No key exchange runs first, so this request is encrypted only if an earlier
                    // call left a session key.
                    String[] ergebnisArr = this.DoFunctionString(this.minfoCont.TypeXML_String);

                    return ergebnisArr[0];
                }
                catch (System.Exception ex)
                {
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei LaborInfo()!", ex);
                }
            }

            ///<summary> 
            /// Login bei infoBox
            /// </summary> 
            public String CheckUser(String User, String PWD)
            {
                try
                {
                    // The key exchange must come before Set2CheckUser, because it supplies the
                    // session ID that goes into the login request.
                    this.KeyInitForSent();
                    this.minfoCont.Set2CheckUser(User, PWD, this.mintSessionID);
                    //Daten vom Service holen. ...
                    String[] ergebnisArr = this.DoFunctionString(this.minfoCont.TypeXML_String);
                    //Passwortstate in Xmlform zurückgeben
                    return ergebnisArr[0];
                }
                catch (System.Exception ex)
                {
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei CheckUser()!", ex);
                }
            }

            ///<summary> 
            /// Abrufen der Updates
            /// </summary> 
            public Collection<infoBoxContainer.mListItem> UpdatesDownload(string strVersion, string strSignatur, int ExeLen)
            {
                try
                {
                    infoBoxContainer.mListItem Ret;
                    Collection<infoBoxContainer.mListItem> FileList_Col = new Collection<infoBoxContainer.mListItem>();

                    // As in FilesDownload, this key pair exists only for the current call. The
                    // reply cannot be decrypted without this exact object.
                    Tools.infoBoxKrypt PKeyClient = new Tools.infoBoxKrypt(this.mIntKryptKeyLen);
                    PKeyClient.Status += new Tools.infoBoxKrypt.Ereignis(this.Logging);
                    //Pruefung auf entsprechende PublicKeys
                    this.KeyInitForSent();
                    //String in Container aufnehmen und Daten vom Service holen
                    this.minfoCont.Set2UpdateGet(PKeyClient.PublicKey, strVersion, strSignatur, ExeLen);
                    // The service encrypts the answer for PKeyClient's public key, as in
                    // FilesDownload; all its lines are decrypted into one string.
                    String ValueString = PKeyClient.DeEncrypt(this.DoFunctionString(this.minfoCont.TypeXML_String), false);

                    this.Logging(ValueString.Length.ToString() + " Zeilen in Antwort.", true);
                    //Daten vorhanden
                    if (((!(ValueString == null)) && ValueString.Length > 0))
                    {
                        //Datein entschlüsseln
                        this.Logging("Antwort entschlüsseln.", true, true);
                        //Wenn alle Daten Komprimiert sind ....
                        if (this.CompressAll)
                        {
                            //Komprimierungsmodus auf ALL für den Container setzen
                            this.minfoCont.pCompressMode = infoBoxContainer.eCompressMode.Comp_All;
                            //Auswertung in Container
                            this.minfoCont.TypeXML_String = ValueString;
                        }
                        else
                            this.minfoCont.TypeXML_String = ValueString;
                        int no = 0;
                        do
                        {
                            // The loop ends at the first item with an empty Name. The
                            // post-increment in the log message reports how many items were added.
                            Ret = this.minfoCont.FileGet(no);
                            if (Ret.Name.Length == 0)
                            {
                                this.Logging((no++).ToString() + "Dateien erhalten.", true);
                                break;
                            }

                            FileList_Col.Add(Ret);

                            no++;
                        } while (true);
                    }
                    else
                        this.Logging("Keine Daten erhalten.", true, true);

                    // An empty collection means no updates were received.
                    return FileList_Col;
                }

                catch (System.Exception ex)
                {
                    this.KryptSend = null;
                    this.CompressAll = false;
                    throw new System.InvalidOperationException("Fehler bei UpdatesDownload()!", ex);
                }
            }

            #endregion Public Methods 

            #endregion Methods 
    }
}
