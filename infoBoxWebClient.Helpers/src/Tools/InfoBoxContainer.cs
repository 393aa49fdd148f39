/*
 * Holds one request container for the web service: a container kind, named text fields kept sorted
 * by key, and an ordered list of file entries. A Set2... method first sets the kind, which clears
 * both collections through InitFields. It then adds fields with FieldEditAdd or files with
 * FileAdd, so anything added before the kind is set is lost. TypeXmlString turns the whole state
 * into XML with the kind as the root element, then compresses it and encodes the bytes as text.
 * Assigning that property runs the same steps in reverse and rebuilds the kind, the fields and the
 * files. GetValue, GetValueNum and FileGet read the contents back.
 */
namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class InfoBoxContainer
    {
        #region Felder...
        /// <summary>
        /// Maps each field name to its ListItem. It is kept sorted by key, so fields are serialized
        /// in key order, not in insertion order.
        /// </summary>
        private SortedList sortedList;
        /// <summary>
        /// Holds file ListItems in insertion order. Null means there are no files, and FileCount
        /// then reports 0.
        /// </summary>
        private ArrayList arrayListFiles;
        /// <summary>
        /// Starts as NONE. While the kind is NONE, the TypeXmlString getter returns an empty
        /// string.
        /// </summary>
        private StructsEnumCodes.Container container = StructsEnumCodes.Container.NONE;
        #endregion
        #region Methoden...

        #region Konstruktoren...
        public InfoBoxContainer()
        {
        }

        #endregion

        /// <summary>
        /// The setter finds the Container value whose name matches exactly, so "KEY_GET" gives
        /// KEY_GET while "key_get" or an unknown name stays NONE. Because it assigns through
        /// Container, both collections are reset each time.
        /// </summary>
        private string TypeString
        {
            set
            {
                this.Container = StructsEnumCodes.Container.NONE;
                foreach (StructsEnumCodes.Container c in Enum.GetValues(typeof(StructsEnumCodes.Container)))
                {
                    if (c.ToString() == value)
                    {
                        this.Container = c;
                        break;
                    }
                }
            }
            get
            {
                return this.Container.ToString();
            }
        }

        public string TypeXmlString
        {
            set
            {
                // An empty string leaves the container untouched.
                if (value.Length > 0)
                {
                    System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                    StructsEnumCodes.ListItem item;

                    string text = value;
                    // Reverses the getter's steps: text to bytes, decompression, bytes back to
                    // text, and then XML parsing.
                    byte[] bytes = TordelorZip.DecompressByteArray(TordelorConvert.TextString2ByteArray(ref text));

                    text = TordelorConvert.ByteArray2TextString(ref bytes);
                    doc.LoadXml(text);

                    foreach (System.Xml.XmlElement element in doc.ChildNodes)
                    {
                        this.TypeString = element.Name;
                        // The field list is created after TypeString has run, so InitFields cannot
                        // discard it. The file list stays null unless a DATEI_LISTE element
                        // follows.
                        this.sortedList = new SortedList();
                        foreach (System.Xml.XmlElement xmlElement in element.ChildNodes)
                        {
                            if (xmlElement.Name != "DATEI_LISTE")
                            {
                                item = new StructsEnumCodes.ListItem();
                                item.Name = xmlElement.Name;
                                item.Value = xmlElement.InnerText;
                                // A repeated element name makes SortedList.Add throw
                                // ArgumentException.
                                this.sortedList.Add(item.Name, item);
                            }
                            else
                            {
                                // Each child of DATEI_LISTE needs a Name attribute. An optional
                                // Text attribute gives Value, and the element's text holds the
                                // encoded file content.
                                this.arrayListFiles = new ArrayList();
                                foreach (System.Xml.XmlElement childElement in xmlElement.ChildNodes)
                                {
                                    item = new StructsEnumCodes.ListItem();
                                    item.Name = childElement.Attributes.GetNamedItem("Name").InnerText;
                                    // An empty Text attribute is treated like a missing one, so
                                    // Value is not assigned.
                                    if (childElement.Attributes.GetNamedItem("Text") != null && childElement.Attributes.GetNamedItem("Text").InnerText.Length > 0)
                                    {
                                        item.Value = childElement.Attributes.GetNamedItem("Text").InnerText;
                                    }
                                    if (childElement.InnerText.Length > 0)
                                    {
                                        text = childElement.InnerText;
                                        item.ValueBytes = TordelorConvert.TextString2ByteArray(ref text);
                                    }
                                    this.arrayListFiles.Add(item);
                                }
                            }
                        }
                    }
                }
            }
            get
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                string text=string.Empty;

                // When the kind is NONE, no XML is built and the empty string is returned.
                if (this.container != StructsEnumCodes.Container.NONE)
                {
                    System.Xml.XmlElement xe, typElement;
                    System.Xml.XmlAttribute xa;
                    StructsEnumCodes.ListItem item;
                    int count;
                    byte[] bytes;
                    
                    // The root element is named after the kind, such as <KEY_GET>. Each field
                    // becomes a child element whose text is the field value.
                    typElement = doc.CreateElement(this.TypeString);
                    doc.AppendChild(typElement);
                    if (this.sortedList != null)
                    {
                        count = this.sortedList.Count;
                        for (int i = 0; i < count; i++)
                        {
                            item=(StructsEnumCodes.ListItem)this.sortedList.GetByIndex(i);
                            xe = doc.CreateElement(item.Name);
                            xe.InnerText = item.Value;
                            typElement.AppendChild(xe);
                        }
                    }

                    if (this.arrayListFiles != null)
                    {
                        count = this.arrayListFiles.Count;
                        if (count > 0)
                        {
                            // All file entries go under one DATEI_LISTE element, and from here
                            // typElement points at that list. An empty file list writes no
                            // DATEI_LISTE element at all.
                            xe = doc.CreateElement("DATEI_LISTE");
                            typElement.AppendChild(xe);
                            typElement = xe;
                            for (int i = 0; i < count; i++)
                            {
                                item = (StructsEnumCodes.ListItem)arrayListFiles[i];
                                xe = doc.CreateElement("DATEI");
                                xa = doc.CreateAttribute("Name");
                                xa.Value = item.Name;
                                xe.Attributes.Append(xa);
                                // The Text attribute is written only for a non-null Value, and
                                // content only for non-null ValueBytes. This matches the optional
                                // reads in the setter.
                                if (item.Value != null)
                                {
                                    xa = doc.CreateAttribute("Text");
                                    xa.Value = item.Value;
                                    xe.Attributes.Append(xa);
                                }
                                if (item.ValueBytes != null)
                                {
                                    bytes = item.ValueBytes;
                                    xe.InnerText = TordelorConvert.ByteArray2TextString(ref bytes);
                                }
                                typElement.AppendChild(xe);

                            }
                        }
                    }

                    // Serializes the XML, converts it to bytes, compresses them and encodes the
                    // result as text. The setter undoes these steps in reverse order.
                    text = doc.OuterXml;
                    bytes = TordelorZip.CompressByteArray(TordelorConvert.TextString2ByteArray(ref text));
                    text=TordelorConvert.ByteArray2TextString(ref bytes);
                }
                return text;
            }
        }

        public int FileCount
        {
            get
            {
                if (arrayListFiles == null)
                {
                    return 0;
                }
                else
                {
                    return arrayListFiles.Count;
                }

            }
        }

        /// <summary>
        /// Type des Containers.
        /// </summary>
        public string ContainerType
        {
            get {return TypeString;}
        }

        /// <summary>
        /// Container für die Datenübergabe.
        /// </summary>
        public StructsEnumCodes.Container Container
        {
            get
            {
                return container;
            }
            // Setting the kind always discards every field and file, because InitFields starts by
            // nulling both collections.
            set
            {
                container = value;
                InitFields(value);
            }
        }

        private void SetValues(StructsEnumCodes.Container container)
        {
            InitFields(container);
        }

        /// <summary>
        /// Resets to the given kind, then adds the USER, PSW and SID fields. The session id is
        /// formatted with the application culture.
        /// </summary>
        private void SetValues(StructsEnumCodes.Container container, string user, string password, long sessionId)
        {
            InitFields(container);
            FieldEditAdd("USER", user);
            FieldEditAdd("PSW", password);
            FieldEditAdd("SID", sessionId.ToString(AssemblyConfig.GetAppCultureInfo()));
        }


        /// <summary>
        /// Clears both collections, then creates only the one the kind uses, with a small starting
        /// capacity that is not a limit. Kinds not in the switch get neither collection: NONE,
        /// GET_FILES_DAY, UPDATE_GET and LOGOUT. FieldEditAdd and FileAdd create the collections on
        /// demand.
        /// </summary>
        private void InitFields(StructsEnumCodes.Container container)
        {
            sortedList = null;
            arrayListFiles = null;

            this.container=container;
            switch (container)
            {
                case StructsEnumCodes.Container.FILE_LIST:
                    this.sortedList = new SortedList(3);
                    break;
                case StructsEnumCodes.Container.GET_FILES:
                    this.sortedList = new SortedList(3);
                    break;
                case StructsEnumCodes.Container.GET_LABOR_INFO:
                    this.sortedList = new SortedList(1);
                    break;
                case StructsEnumCodes.Container.KEY_GET:
                    this.sortedList = new SortedList(1);
                    break;
                case StructsEnumCodes.Container.VERSION:
                    this.sortedList = new SortedList(1);
                    break;
                case StructsEnumCodes.Container.SEND_FILES:
                    this.arrayListFiles = new ArrayList(1);
                    break;
                case StructsEnumCodes.Container.RECV_LOGS:
                    this.arrayListFiles = new ArrayList(1);
                    break;
                case StructsEnumCodes.Container.UPDATE_SEND:
                    this.arrayListFiles = new ArrayList(2);
                    break;
            }
        }

        /// <summary>
        /// Creates the list on first use. Duplicate names are allowed, and FileGet by name returns
        /// the first one.
        /// </summary>
        public void FileAdd(string fileName, string content)
        {
            if (arrayListFiles == null)
            {
                arrayListFiles = new ArrayList();
            }
            StructsEnumCodes.ListItem item = new StructsEnumCodes.ListItem(fileName, content);
            arrayListFiles.Add(item);
        }

        /// <summary>
        /// An index at or past Count returns a new empty ListItem instead of throwing. A negative
        /// index reaches the ArrayList indexer and throws.
        /// </summary>
        public StructsEnumCodes.ListItem FileGet(int index)
        {       
            if (arrayListFiles == null ||  arrayListFiles.Count <= index )
            {
                return new StructsEnumCodes.ListItem();
            }
            return (StructsEnumCodes.ListItem) arrayListFiles[index];
        }
        
        /// <summary>
        /// Searches linearly for the first exact, case-sensitive name match. If there is none, it
        /// returns a new empty ListItem.
        /// </summary>
        public StructsEnumCodes.ListItem FileGet(string fileName) 
        {
            if (arrayListFiles == null)
            {
                return new StructsEnumCodes.ListItem();
            }
            int count = arrayListFiles.Count;
            StructsEnumCodes.ListItem item;
            for(int i=0;i<count;i++)
            {
                item = (StructsEnumCodes.ListItem)arrayListFiles[i];    
                if(item.Name==fileName)
                {
                    return item;
                }
            }
            return new StructsEnumCodes.ListItem();
        }       
        
        

        public void FileAdd(string fileName, byte[] content)
        {
            if (arrayListFiles == null)
            {
                arrayListFiles = new ArrayList();
            }
            StructsEnumCodes.ListItem item = new StructsEnumCodes.ListItem(fileName, content);
            arrayListFiles.Add(item);
        }

        public void FieldEditAdd(string fieldName, long content)
        {
            // Formats the number with the application culture, so GetValueNum reads it back with
            // the same culture.
            FieldEditAdd(fieldName, content.ToString(AssemblyConfig.GetAppCultureInfo()));
        }

        /// <summary>
        /// Updates an existing field or adds a new one. The changed item is removed and added again
        /// under the same key, which stores it back. Its place does not change, because the list is
        /// sorted by key.
        /// </summary>
        public void FieldEditAdd(string fieldName, string content)
        {
            if (sortedList == null)
            {
                sortedList = new SortedList();
            }

            StructsEnumCodes.ListItem item;
            if (sortedList.ContainsKey(fieldName))
            {
                item = (StructsEnumCodes.ListItem)sortedList[fieldName];
                item.Value = content;
                sortedList.Remove(fieldName);
                sortedList.Add(fieldName, item);
            }
            else
            {
                item = new StructsEnumCodes.ListItem(fieldName, content);
                sortedList.Add(fieldName, item);
            }
        }

        /// <summary>
        /// Makes sure the field exists. An existing value is kept, and a new field gets the empty
        /// string.
        /// </summary>
        public void FieldEditAdd(string fieldName)
        {
            if (sortedList == null)
            {
                sortedList = new SortedList();
            }

            StructsEnumCodes.ListItem item;
            if (sortedList.ContainsKey(fieldName))
            {
                item = (StructsEnumCodes.ListItem)sortedList[fieldName];
                sortedList.Remove(fieldName);
                sortedList.Add(fieldName, item);
            }
            else
            {
                item = new StructsEnumCodes.ListItem(fieldName, string.Empty);
                sortedList.Add(fieldName, item);
            }
        }

        /// <summary>
        /// A missing field returns the empty string. A null field list is replaced by an empty one,
        /// so even a read creates the list.
        /// </summary>
        public string GetValue(string field)
        {
            if (sortedList == null)
            {
                sortedList = new SortedList();
            }

            if (sortedList.ContainsKey(field))
            {
                return ((StructsEnumCodes.ListItem)sortedList[field]).Value;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns 0 for a missing or empty field, so "SID" = "42" gives 42. Text that is not a
        /// number, or a number beyond the long range, makes Convert.ToInt64 throw.
        /// </summary>
        public long GetValueNum(string field)
        {
            string val = GetValue(field);

            if (val.Length == 0)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt64(val, AssemblyConfig.GetAppCultureInfo());
            }
        }

        public void Set2KeyGet(string rsaPublicKey, int rsaKeyLength, int aesKeyLengt, int shaKeyLengt, string senderData, string dateTimeTicks, string signHash
            , string sysInfo)
        {
            // Switches to KEY_GET, which clears earlier content, then adds eight fields. The key
            // lengths are formatted with the application culture.
            Container = StructsEnumCodes.Container.KEY_GET;
            FieldEditAdd("P_KEY", rsaPublicKey);
            FieldEditAdd("K_BITS_RSA", rsaKeyLength.ToString(AssemblyConfig.GetAppCultureInfo()));
            FieldEditAdd("K_BITS_AES", aesKeyLengt.ToString(AssemblyConfig.GetAppCultureInfo()));
            FieldEditAdd("K_BITS_SHA", shaKeyLengt.ToString(AssemblyConfig.GetAppCultureInfo()));
            FieldEditAdd("USER", senderData);				// SenderInfo
            FieldEditAdd("PSW", dateTimeTicks);				// DateTimeTick 
            FieldEditAdd("SIGN", signHash);					// Signatur
            FieldEditAdd("SYSINFO", sysInfo);
        }

        /// <summary>
        /// Known keys go to their own fields: the client exe name to VERS, ConfigVersion to
        /// VERSCONF and Signature to SIGN. Every other entry with a non-empty version is appended
        /// to the single FILE field as name=version, separated by '|'. For example,
        /// {"a.dll":"1.0","b.dll":"2.1"} gives "a.dll=1.0|b.dll=2.1", in dictionary enumeration
        /// order.
        /// </summary>
        public void Set2Version(Dictionary<string, string> fileVersions)
        {
            Container = StructsEnumCodes.Container.VERSION;
            foreach (string fileName in fileVersions.Keys)
            {
                if (fileName == ClientToolbox.InfoWebClientExe)
                {
                    FieldEditAdd("VERS", fileVersions[ClientToolbox.InfoWebClientExe]);
                }
                else if (fileName == "ConfigVersion")
                {
                    FieldEditAdd("VERSCONF", fileVersions["ConfigVersion"]);
                }
                else if (fileName == "Signature")
                {
                    FieldEditAdd("SIGN", fileVersions["Signature"]);
                }
                else if (! string.IsNullOrEmpty(fileVersions[fileName]))
                {
                    string files = GetValue("FILE");
                    if (string.IsNullOrEmpty(files))
                    {
                        files = fileName + "=" + fileVersions[fileName];
                    }
                    else
                    {
                        files += "|" + fileName + "=" + fileVersions[fileName];
                    }
                    FieldEditAdd("FILE", files);
                }
            }
        }

        /// <summary>
        /// Baut Container nach Vorlage auf. Daten aus den Parametern werden eingesetzt.
        /// Container wird auch in der Property TypeXmlString in XMl Datei umgewandelt
        /// </summary>
        /// <param name="senderName"> Benutzerinfo für den Absender. 
        /// (Für Abfrage der Onlinestatus imm WebServer.)
        /// (Kann beliebige Informtationen enthalten die im Optimalfall
        /// bestimmten Rückschluss auf den Absender erlauben sollten.)</param>
        /// <param name="password"> Benutzerpassword für den Absender (Für Abfrage im
        /// Informationsspeicher).</param>
        /// <param name="dayRequest"></param>
        public void Set2GetFiles(string senderName, string password, long sessionId, bool dayRequest)
        {
            // dayRequest selects GET_FILES_DAY instead of GET_FILES. Both kinds get USER, PSW and
            // SID.
            if (dayRequest == true)
            {
                SetValues(StructsEnumCodes.Container.GET_FILES_DAY, senderName, password, sessionId);
            }
            else
            {
                SetValues(StructsEnumCodes.Container.GET_FILES, senderName, password, sessionId);
            }
        }

        public void Set2SendFiles()
        {
            SetValues(StructsEnumCodes.Container.SEND_FILES);
        }

        public void Set2UpdateSend()
        {
            SetValues(StructsEnumCodes.Container.UPDATE_SEND);
        }

        public void Set2UpdateGet(string key, string version, string signatur, int exeLen)
        {
            // Resets to UPDATE_GET and adds the signature, the version and the exe length.
            SetValues(StructsEnumCodes.Container.UPDATE_GET);
            FieldEditAdd("SIGN", signatur);
            FieldEditAdd("VERS", version);
            FieldEditAdd("EXE_LEN", exeLen.ToString(AssemblyConfig.GetAppCultureInfo()));
        }

        public void Set2GetLabInfo()
        {
            SetValues(StructsEnumCodes.Container.GET_LABOR_INFO);
        }

        /// <summary>
        /// Resets to RECV_LOGS. If the path exists, each *.log file directly in it is read fully
        /// into memory and added under its bare file name. A missing path leaves the container
        /// without files.
        /// </summary>
        public void Set2SendLogs(string logPath)
        {
            SetValues(StructsEnumCodes.Container.RECV_LOGS);
            if(ClientToolbox.CheckPathExist(logPath))
            {
                string[] logFiles = System.IO.Directory.GetFiles(logPath, "*.log", System.IO.SearchOption.TopDirectoryOnly);
                foreach (var logFile in logFiles)
                {
                    System.IO.FileInfo file = new System.IO.FileInfo(logFile);
                    // Skips a file that disappeared between the directory listing and the read,
                    // and logs a warning instead.
                    if (file.Exists)
                    {
                        var logBytes = System.IO.File.ReadAllBytes(file.FullName);

                        ClientToolbox.Logger.Info($"Log-Datei {file.FullName} mit der Größe {logBytes.Length} hinzugefügt...");

                        FileAdd(file.Name, logBytes);
                    }
                    else
                    {
                        ClientToolbox.Logger.Warn($"Log-Datei {file} nicht vorhanden");
                    }
                }
            }
        }

        public void Set2SendUpdates()
        {
            // Like Set2UpdateSend, it resets to UPDATE_SEND with an empty file list.
            SetValues(StructsEnumCodes.Container.UPDATE_SEND);
        }

        public void Set2Logout(long sessionId)
        {
            // Switches to LOGOUT, which clears earlier content, and sends only the session id.
            Container = StructsEnumCodes.Container.LOGOUT;
            FieldEditAdd("SID", sessionId.ToString(AssemblyConfig.GetAppCultureInfo()));
        }
        #endregion

    }
}
