/*
 * Builds and parses typed request containers for the infoBox exchange. A container has one type
 * from eContainer, a sorted set of named text fields and an ordered list of files, each held as an
 * mListItem. Setting the Type property or calling a Set2 method runs InitFields, which wipes the
 * fields, the files and the compress mode; FieldEditAdd and FileAdd then fill the container. The
 * getter of TypeXML_String writes this state as XML with the type as root element, zipping file
 * bytes or the whole text as pCompressMode says, and its setter rebuilds the state from such a
 * string. Sender and receiver must use the same pCompressMode, because the string carries no
 * marker of it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using BRANELOR.infoBox.Tools;
using System.Xml;

namespace BRANELOR.infoBox.Klassen
{
    /// <summary>
    /// Methods with a try block wrap any failure in an InvalidOperationException naming the method,
    /// with the original exception as InnerException; calls that go through SetValues nest two such
    /// wrappers.
    /// </summary>
    class infoBoxContainer
    {
        #region statische Elemente

        /// <summary>
        /// Starts as NONE, so a freshly built container serializes to an empty string until a type
        /// is set.
        /// </summary>
        private eContainer mDataType = eContainer.NONE;
        /// <summary>
        /// Comp_None stores file bytes as they are, Comp_FilesOnly zips each file's bytes
        /// separately, and Comp_All zips the whole XML text instead.
        /// </summary>
        public enum eCompressMode { Comp_None, Comp_FilesOnly, Comp_All };
        private eCompressMode mCompressMode;
        /// <summary>
        /// InitFields resets this to Comp_FilesOnly whenever the type changes, so a mode set in the
        /// constructor or here lasts only until Type or a Set2 method runs; set it after choosing
        /// the type when building, and before assigning TypeXML_String when parsing.
        /// </summary>
        public eCompressMode pCompressMode
        {
            get
            {
                return mCompressMode;
            }
            set
            {
                mCompressMode = value;
            }
        }

        /// <summary>
        /// Named text fields keyed by field name; as a SortedList it keeps its keys sorted, and
        /// that is also the order in which the XML elements are written. It stays null for types
        /// that InitFields gives no list, until FieldEditAdd creates one.
        /// </summary>
        private SortedList mList;
        public infoBoxContainer()
        {
            // Comp_FilesOnly is the same mode that InitFields restores on every type change.
            mCompressMode = eCompressMode.Comp_FilesOnly;
        }
        /// <summary>
        /// Konstruktor mit Compress Optionen
        /// </summary>
        /// <param name="eCompressMode4XML"></param>
        public infoBoxContainer(eCompressMode eCompressMode4XML)
        {
            mCompressMode = eCompressMode4XML;
        }

        /// <summary>
        /// Sets the type only, leaving the empty field list or file list that InitFields prepares
        /// for it.
        /// </summary>
        private void SetValues(eContainer eCon)
        {
            try
            {
                InitFields(eCon);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei SetValues()!", ex);
            }
        }

        /// <summary>
        /// USER and SID are stored plain and PSW with the Krypt flag; SID is stored as its decimal
        /// text, so 7 becomes "7".
        /// </summary>
        private void SetValues(eContainer eCon, string User, string PWD, int SID)
        {
            try
            {
                InitFields(eCon);
                FieldEditAdd(mFieldName.USER, User);
                FieldEditAdd(mFieldName.PSW, PWD, true);
                FieldEditAdd(mFieldName.SID, SID.ToString());
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei SetValues()!", ex);
            }
        }

        private void SetValues(eContainer eCon, string User, string PWD, string PublicKey, int SID)
        {
            try
            {
                SetValues(eCon, User, PWD, SID);
                // A plain Add is enough here because the overload above starts from a fresh list
                // holding only USER, PSW and SID, so P_KEY cannot already be present.
                mListItem li = new mListItem(mFieldName.P_KEY, PublicKey, true);
                mList.Add(mFieldName.P_KEY, li);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei SetValues()!", ex);
            }
        }
        #endregion

        #region XML

        public string TypeXML_String
        {
            get
            {
                XmlDataDocument xDataDoc = new XmlDataDocument();
                try
                {
                    // A container without a type yields "" rather than an XML document.
                    if (mDataType == eContainer.NONE)
                        return "";
                    BRANELORConvert crypt = new BRANELORConvert();
                    BRANELORZip zip = new BRANELORZip();


                    // The root element is named after the type, for example CHECK_USER, and the
                    // setter maps that name back to the type.
                    XmlElement MainNode = xDataDoc.CreateElement(TypeString);
                    xDataDoc.AppendChild(MainNode);

                    XmlElement xElement;
                    XmlAttribute xAttrib;

                    mListItem li;
                    int c, i;

                    if (mList != null)
                    {
                        c = mList.Count;
                        // Fields are read by index, so they come out in the sorted key order: a
                        // CHECK_USER container with USER "a", PSW "b" (Krypt) and SID 7 gives
                        // <CHECK_USER><PSW
                        // Krypt="">b</PSW><SID>7</SID><USER>a</USER></CHECK_USER>.
                        for (i = 0; i < c; i++)
                        {
                            li = (mListItem)mList.GetByIndex(i);
                            xElement = xDataDoc.CreateElement(li.Name);
                            // Value returns "" for a null string, so a field that only carries a
                            // flag is written as an empty element.
                            xElement.InnerText = li.Value;

                            // Krypt is marked only by the attribute being present; its value stays
                            // empty, and the setter checks nothing but presence.
                            if (li.Krypt)
                            {
                                xAttrib = xDataDoc.CreateAttribute("Krypt");
                                xElement.Attributes.Append(xAttrib);
                            }
                            MainNode.AppendChild(xElement);
                        }
                    }
                    mListItem li2;
                    int c2, i2;

                    if (mFiles != null)
                    {
                        c2 = mFiles.Count;
                        // An empty file list writes no DATEI_LISTE element at all, so the reader
                        // leaves the files as InitFields sets them for that type.
                        if (c2 != 0)
                        {
                            xElement = xDataDoc.CreateElement("DATEI_LISTE");
                            MainNode.AppendChild(xElement);
                            // From here on MainNode points to DATEI_LISTE, so each DATEI element
                            // is nested under it rather than under the root.
                            MainNode = xElement;
                            byte[] bCompressed;
                            for (i2 = 0; i2 < c2; i2++)
                            {
                                // Files keep insertion order because mFiles is an ArrayList; the
                                // file name becomes the element text.
                                li2 = (mListItem)mFiles[i2];
                                xElement = xDataDoc.CreateElement("DATEI");
                                xElement.InnerText = li2.Name;

                                // Value never returns null, so this attribute is written for every
                                // file, empty for items that hold bytes; the setter skips an empty
                                // Text attribute, so such items come back with bytes only.
                                if (li2.Value != null)
                                {
                                    xAttrib = xDataDoc.CreateAttribute("Text");
                                    xAttrib.Value = li2.Value;
                                    xElement.Attributes.Append(xAttrib);
                                }
                                if (li2.ValueBytes != null)
                                {
                                    xAttrib = xDataDoc.CreateAttribute("Bytes");
                                    // Comp_All leaves file bytes unzipped here because the whole document is
                                    // zipped below anyway.
                                    if (pCompressMode == eCompressMode.Comp_FilesOnly)
                                    {
                                        bCompressed = zip.CompressByteArray(li2.ValueBytes);
                                    }
                                    else
                                    {
                                        bCompressed = li2.ValueBytes;
                                    }

                                    // The bytes become attribute text through
                                    // BRANELORConvert.ByteArray2TextString; with Comp_None and
                                    // Comp_All they are converted uncompressed at this point.
                                    xAttrib.Value = crypt.ByteArray2TextString(ref bCompressed);
                                    xElement.Attributes.Append(xAttrib);
                                }
                                if (li2.Krypt)
                                {
                                    xAttrib = xDataDoc.CreateAttribute("Krypt");
                                    xElement.Attributes.Append(xAttrib);
                                }

                                MainNode.AppendChild(xElement);
                            }
                        }
                    }
                    string strXML = xDataDoc.OuterXml;
                    // alles verpacken
                    if (pCompressMode == infoBoxContainer.eCompressMode.Comp_All)
                    {
                        // With Comp_All the finished XML text is turned into bytes, zipped and
                        // turned back into text, so the result is no longer readable XML and can
                        // only be read back with the same mode.
                        byte[] btCompresed = zip.CompressByteArray(crypt.TextString2ByteArray(ref strXML));
                        strXML = crypt.ByteArray2TextString(ref btCompresed);
                    }



                    return strXML;



                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Fehler bei TypeXML_String()!", ex);
                }
            }

            set
            {
                try
                {
                    // An empty string leaves the container unchanged; a null value throws inside
                    // the try and surfaces as InvalidOperationException.
                    if (value.Length > 0)
                    {
                        BRANELORConvert crypt = new BRANELORConvert();
                        BRANELORZip zip = new BRANELORZip();

                        // Assigning TypeString below resets the compress mode to Comp_FilesOnly
                        // through InitFields, so the caller's mode is saved here and restored once
                        // the fields are read.
                        eCompressMode bComp = pCompressMode;
                        // alles auspacken
                        XmlDataDocument xDataDoc = new XmlDataDocument();
                        // With no resolver, the document does not fetch external resources such as
                        // a DTD while loading.
                        xDataDoc.XmlResolver = null;

                        string csXml = value;
                        // Comp_All input is first turned back into bytes, unzipped and turned into
                        // text before it is parsed.
                        if (pCompressMode == infoBoxContainer.eCompressMode.Comp_All)
                        {
                            byte[] btXml = zip.DecompressByteArray(crypt.TextString2ByteArray(ref csXml));
                            csXml = crypt.ByteArray2TextString(ref btXml);
                        }
                        xDataDoc.LoadXml(csXml);
                        mListItem li;
                        XmlElement xAttrib;
                        string strCon;
                        XmlElement xElement;
                        byte[] bCompressed;
                        // Each node is cast to XmlElement, so the document and the children of its
                        // root must hold only elements; an XML declaration or a comment there
                        // throws InvalidCastException, which is wrapped below.
                        foreach (XmlElement xDataNode in xDataDoc.ChildNodes)
                        {
                            // Assigning the root name selects the type through TypeString, which
                            // runs InitFields and clears the fields, the files and the mode; an
                            // unknown name selects NONE.
                            TypeString = xDataNode.Name;
                            pCompressMode = bComp;
                            mList = null;
                            // A fresh SortedList replaces whatever InitFields made, so every type,
                            // including those that InitFields gives no list, can hold parsed
                            // fields.
                            mList = new SortedList();
                            foreach (XmlElement cNode in xDataNode.ChildNodes)
                            {
                                // The file list element is handled on its own and left by
                                // continue, so it never becomes a field.
                                if (cNode.Name == "DATEI_LISTE")
                                {
                                    // A new list replaces any list that InitFields made; if
                                    // DATEI_LISTE appears twice, only the files of the last one
                                    // are kept.
                                    mFiles = null;
                                    mFiles = new ArrayList();
                                    foreach (XmlElement  entry in  cNode.ChildNodes)
                                    {
                                        li = new mListItem();
                                        li.Name = entry.InnerText;

                                        if (entry.Attributes.GetNamedItem("Text")!= null)
                                        {
                                                // An empty Text attribute leaves Value unset,
                                                // matching what the getter writes for byte-only
                                                // files.
                                                if (entry.Attributes.GetNamedItem("Text").InnerText.Length != 0)
                                                {
                                                    li.Value = entry.Attributes.GetNamedItem("Text").InnerText;
                                                }
                                        }
                                        // ValueBytes clears the string value, so an entry that
                                        // carries both Text and Bytes keeps only its bytes.
                                        if (entry.Attributes.GetNamedItem("Bytes") != null)
                                        {
                                            strCon = entry.Attributes.GetNamedItem("Bytes").InnerText;
                                            bCompressed = crypt.TextString2ByteArray(ref  strCon);
                                            // Bytes are unzipped only in Comp_FilesOnly, mirroring
                                            // the getter; in Comp_All and Comp_None they are taken
                                            // as decoded.
                                            if (pCompressMode == infoBoxContainer.eCompressMode.Comp_FilesOnly)
                                            {
                                                li.ValueBytes = zip.DecompressByteArray(bCompressed);
                                            }
                                            else
                                            {
                                                li.ValueBytes = bCompressed;
                                            }
                                        }
                                        li.Krypt =(entry.Attributes.GetNamedItem("Krypt") != null) ;
                                        if (mFiles == null)
                                            mFiles = new ArrayList();
                                        mFiles.Add(li);
                                    }
                                    continue;
                                }
                                li = new mListItem();
                                li.Name = cNode.Name;
                                li.Value = cNode.InnerText;
                                li.Krypt =(cNode.Attributes.GetNamedItem("Krypt") != null) ;
                                // A duplicate field name makes SortedList.Add throw
                                // ArgumentException, which fails the whole parse; fields read
                                // before it stay in the list.
                                mList.Add(li.Name, li);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Fehler bei TypeXML_String()!", ex);
                }
            }
        }

        #endregion

        #region Files

        /// <summary>
        /// Files in insertion order; a name may appear more than once, and FileGet by name returns
        /// the first match. Null until a file is added or InitFields makes a list for SEND_FILES or
        /// UPDATE_SEND.
        /// </summary>
        private ArrayList mFiles;
        /// <summary>
        /// Adds a text file without the Krypt flag; nothing checks for an existing entry with the
        /// same name.
        /// </summary>
        public void FileAdd(string DateiName, string Inhalt)
        {
            try
            {
                if (mFiles == null)
                    mFiles = new ArrayList();
                mListItem li = new mListItem(DateiName, Inhalt);
                mFiles.Add(li);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei FileAdd()!", ex);
            }
        }

        public void FileAdd(string DateiName, string Inhalt, bool Krypt)
        {
            try
            {
                if (mFiles == null)
                    mFiles = new ArrayList();
                mListItem li = new mListItem(DateiName, Inhalt, Krypt);
                mFiles.Add(li);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei FileAdd()!", ex);
            }
        }

        /// <summary>
        /// An index at or above the count returns an empty item (Name "", Value "", ValueBytes
        /// null, Krypt false) instead of throwing; a negative index throws from ArrayList and is
        /// wrapped.
        /// </summary>
        public mListItem FileGet(int iIndex)
        {
            try
            {
                if (mFiles == null || mFiles.Count <= iIndex)
                    return new mListItem();
                return (mListItem)mFiles[iIndex];
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei FileGet()!", ex);
            }
        }
        /// <summary>
        /// Linear search with an exact, case-sensitive name comparison; when nothing matches it
        /// returns an empty item, whose Name is "".
        /// </summary>
        public mListItem FileGet(string DateiName)
        {
            try
            {
                if (mFiles == null)
                    return new mListItem();
                mListItem li;
                int c = mFiles.Count;
                for (int i = 0; i < c; i++)
                {
                    li = (mListItem)mFiles[i];
                    if (li.Name == DateiName)
                        return li;
                }
                return new mListItem();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei FileGet()!", ex);
            }
        }

        /// <summary>
        /// This content is what TypeXML_String writes into the Bytes attribute, compressed or not
        /// as pCompressMode says.
        /// </summary>
        public void FileAdd(string DateiName, byte[] Inhalt)
        {
            try
            {
                if (mFiles == null)
                    mFiles = new ArrayList();
                mListItem li = new mListItem(DateiName, Inhalt);
                mFiles.Add(li);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei FileAdd()!", ex);
            }
        }



        public int FileCount
        {
            get
            {
                try
                {
                    // No file list yet counts as zero files.
                    if (mFiles == null)
                        return 0;
                    return mFiles.Count;
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Fehler bei FileAdd()!", ex);
                }
            }
        }
        #endregion

        #region FieldEdit
        /// <summary>
        /// The int is stored as text, for example 42 as "42", and GetValueNum parses it back.
        /// </summary>
        public void FieldEditAdd(string FieldName, int Inhalt)
        {
            try
            {
                FieldEditAdd(FieldName, Inhalt.ToString());
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei FieldEditAdd()!", ex);
            }
        }

        /// <summary>
        /// An existing field keeps its Krypt flag and only gets the new value; setting Value also
        /// drops any bytes the item held.
        /// </summary>
        public void FieldEditAdd(string FieldName, string Inhalt)
        {
            try
            {
                if (mList == null)
                {
                    mList = new SortedList();
                }
                mListItem li;
                if (mList.ContainsKey(FieldName))
                {
                    // mListItem is a struct, so the cast yields a copy; the changed copy has to be
                    // stored back, here by Remove and Add, or the list would keep the old value.
                    li = (mListItem)mList[FieldName];
                    li.Value = Inhalt;
                    mList.Remove(FieldName);
                    mList.Add(FieldName, li);
                }
                else
                {
                    li = new mListItem(FieldName, Inhalt);
                    mList.Add(FieldName, li);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei FieldEditAdd()!", ex);
            }
        }

        public void FieldEditAdd(string FieldName, string Inhalt, bool Krypt)
        {
            try
            {
                if (mList == null)
                {
                    mList = new SortedList();
                }
                mListItem li;
                if (mList.ContainsKey(FieldName))
                {
                    li = (mListItem)mList[FieldName];
                    li.Value = Inhalt;
                    li.Krypt = Krypt;
                    // Writes the changed struct copy back under the same key.
                    mList[FieldName] = li;
                }
                else
                {
                    li = new mListItem(FieldName, Inhalt, Krypt);
                    mList.Add(FieldName, li);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei FieldEditAdd()!", ex);
            }
        }

        /// <summary>
        /// Changes only the Krypt flag; a new field gets a null value, which reads as "" and is
        /// written as an empty element.
        /// </summary>
        public void FieldEditAdd(string FieldName, bool Krypt)
        {
            try
            {
                if (mList == null)
                {
                    mList = new SortedList();
                }
                mListItem li;
                if (mList.ContainsKey(FieldName))
                {
                    li = (mListItem)mList[FieldName];
                    li.Krypt = Krypt;
                    mList[FieldName] = li;
                }
                else
                {
                    li = new mListItem(FieldName, null, Krypt);
                    mList.Add(FieldName, li);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei FieldEditAdd()!", ex);
            }
        }


        /// <summary>
        /// Wipes fields and files and resets the compress mode before setting up the new type;
        /// UPDATE_GET and NONE have no case here and get neither list, so FieldEditAdd or FileAdd
        /// create one when first called.
        /// </summary>
        private void InitFields(eContainer ConType)
        {
            try
            {
                mList = null;
                mFiles = null;
                mDataType = ConType;
                pCompressMode = eCompressMode.Comp_FilesOnly;
                // The numbers are initial capacities only; the lists grow past them.
                switch (ConType)
                {
                    case eContainer.CHECK_USER:
                        mList = new SortedList(3);
                        break;
                    case eContainer.FILE_LIST:
                        mList = new SortedList(3);
                        break;
                    case eContainer.GET_FILES:
                        mList = new SortedList(3);
                        break;
                    case eContainer.GET_LABOR_INFO:
                        mList = new SortedList(1);
                        break;
                    case eContainer.KEY_GET:
                        mList = new SortedList(1);
                        break;
                    case eContainer.VERSION:
                        mList = new SortedList(1);
                        break;
                    case eContainer.SEND_FILES:
                        // SEND_FILES and UPDATE_SEND start with a file list and no field list.
                        mFiles = new ArrayList(1);
                        break;
                    case eContainer.UPDATE_SEND:
                        mFiles = new ArrayList(2);
                        break;
                }
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei InitFields()!", ex);
            }
        }

        /// <summary>
        /// Returns the name of the type, for example "KEY_GET", or "NONE" for a container without a
        /// type.
        /// </summary>
        public string GetConType
        {
            get
            {
                return TypeString;
            }
        }

        public eContainer Type
        {
            get
            {
                return mDataType;
            }
            // Every assignment, even of the current type, runs InitFields and so discards all
            // fields, files and the compress mode.
            set
            {
                mDataType = value;
                try
                {
                    InitFields(value);

                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException("Fehler bei Type()!", ex);
                }
            }
        }

        /// <summary>
        /// Round-trips with the XML root name because each mContName constant equals the name of
        /// the matching eContainer member.
        /// </summary>
        private string TypeString
        {
            get
            {
                return GetContainer(Type);
            }

            set
            {
                switch (value)
                {
                    case mContName.CHECK_USER:
                        Type = eContainer.CHECK_USER;
                        break;
                    case mContName.FILE_LIST:
                        Type = eContainer.FILE_LIST;
                        break;
                    case mContName.GET_FILES:
                        Type = eContainer.GET_FILES;
                        break;
                    case mContName.SEND_FILES:
                        Type = eContainer.SEND_FILES;
                        break;
                    case mContName.GET_LABOR_INFO:
                        Type = eContainer.GET_LABOR_INFO;
                        break;
                    case mContName.KEY_GET:
                        Type = eContainer.KEY_GET;
                        break;
                    case mContName.VERSION:
                        Type = eContainer.VERSION;
                        break;
                    case mContName.UPDATE_GET:
                        Type = eContainer.UPDATE_GET;
                        break;
                    case mContName.UPDATE_SEND:
                        Type = eContainer.UPDATE_SEND;
                        break;

                    // Any other name, "NONE" included, selects NONE, which also clears the
                    // container.
                    default:
                        Type = eContainer.NONE;
                        break;
                }
            }
        }

        private string GetContainer(eContainer eCon)
        {
            try
            {
                // Enum.ToString gives the member name; a number outside the enum gives its digits
                // as text.
                return eCon.ToString();
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei GetContainer()!", ex);
            }
        }

        /// <summary>
        /// Needs a field list: on a container without one the lookup throws and is wrapped as
        /// InvalidOperationException. A missing field returns "", and the Krypt flag does not
        /// change what is returned.
        /// </summary>
        public string GetValue(string Field)
        {
            try
            {
                if (mList.ContainsKey(Field))
                {
                    mListItem li = (mListItem)mList.GetByIndex(mList.IndexOfKey(Field));
                    if (li.Krypt)
                    {
                        return li.Value;
                    }
                    else
                    {
                        return li.Value;
                    }
                }
                return "";
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei GetValue()!", ex);
            }
        }

        /// <summary>
        /// Empty text maps to 0, so a missing field and a field "0" both read as 0; other text goes
        /// through Convert.ToInt32, so "42" gives 42 and "x" throws FormatException, which is
        /// wrapped.
        /// </summary>
        public int GetValueNum(string Field)
        {
            try
            {
                string strback;
                strback = GetValue(Field);
                if (strback.Length == 0)
                    return 0;

                return Convert.ToInt32(strback);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei GetValueNum()!", ex);
            }
        }

        /// <summary>
        /// Holds a name, a Krypt flag and either a string or a byte array, since each value setter
        /// clears the other. As a value type, a copy taken from mList or mFiles must be stored back
        /// after a change; default(mListItem) reads as Name "", Value "", ValueBytes null, Krypt
        /// false.
        /// </summary>
        public struct mListItem
        {
            private string mFileName;
            private string mstrValue;
            private bool mFieldKrypt;
            private byte[] mbytValue;

            public mListItem(string Name, string strValue, bool Krypt)
            {
                mFileName = Name;
                mstrValue = strValue;
                mFieldKrypt = Krypt;
                mbytValue = null;
            }
            public mListItem(string Name, string strValue)
            {
                mFileName = Name;
                mstrValue = strValue;
                mFieldKrypt = false;
                mbytValue = null;
            }

            /// <summary>
            /// Byte items start with a null string, which Value reports as "".
            /// </summary>
            public mListItem(string Name, byte[] Value)
            {
                mFileName = Name;
                mbytValue = Value;
                mFieldKrypt = false;
                mstrValue = null;
            }

            public string Value
            {
                get
                {
                    if (mstrValue == null)
                        return "";
                    else
                        return mstrValue;
                }
                // Clears the bytes, so assigning text turns a byte item into a text item.
                set
                {
                    mstrValue = value;
                    mbytValue = null;
                }
            }

            public byte[] ValueBytes
            {
                get
                {
                    if (mbytValue == null)
                        return null;
                    return mbytValue;
                }
                // Clears the string even when value is null, which leaves an item with neither
                // text nor bytes.
                set
                {
                    if (value == null)
                        mbytValue = null;
                    else
                        mbytValue = value;
                    mstrValue = null;
                }
            }
            public string Name
            {
                get
                {
                    if (mFileName == null)
                        return "";
                    else
                        return mFileName;
                }
                set
                {
                    mFileName = value;
                }
            }
            public Boolean Krypt
            {
                get
                {
                    return mFieldKrypt;
                }
                set
                {
                    mFieldKrypt = value;
                }
            }
        }
        #endregion

        #region Envelop
        /// <summary>
        /// Selecting KEY_GET first clears the container; the key and the key bits are flagged
        /// Krypt, and the session id is stored plain.
        /// </summary>
        public void Set2KeyGet(string PupKey, string K_Bits, int SessionID)
        {
            try
            {
                Type = eContainer.KEY_GET;
                FieldEditAdd(mFieldName.P_KEY, PupKey, true);
                FieldEditAdd(mFieldName.K_BITS, K_Bits, true);
                FieldEditAdd(mFieldName.SID, SessionID.ToString());
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Set2KeyGet()!", ex);
            }
        }
        /// <summary>
        /// The version string is stored under a field named after the type, "VERSION", and the
        /// signature as the Krypt field SIGN.
        /// </summary>
        public void Set2Version(string Version, int Signatur)
        {
            try
            {
                Type = eContainer.VERSION;
                FieldEditAdd(TypeString, Version);
                FieldEditAdd(mFieldName.SIGN, Signatur.ToString(), true);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Set2Version()!", ex);
            }
        }

        public void Set2CheckUser(string User, string PWD, int SID)
        {
            try
            {
                SetValues(eContainer.CHECK_USER, User, PWD, SID);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Set2CheckUser()!", ex);
            }
        }

        /// <summary>
        /// Adds P_KEY with the Krypt flag to the USER, PSW and SID fields that Set2CheckUser also
        /// writes.
        /// </summary>
        public void Set2GetFiles(string User, string PWD, string Key, int SID)
        {
            try
            {
                SetValues(eContainer.GET_FILES, User, PWD, Key, SID);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Set2GetFiles()!", ex);
            }
        }
        /// <summary>
        /// Starts an empty SEND_FILES container; files are added afterwards with FileAdd.
        /// </summary>
        public void Set2SendFiles()
        {
            try
            {
                SetValues(eContainer.SEND_FILES);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Set2SendFiles()!", ex);
            }

        }

        /// <summary>
        /// Has the same effect as Set2SendUpdates: an empty UPDATE_SEND container with a file list.
        /// </summary>
        public void Set2UpdateSend()
        {
            try
            {
                SetValues(eContainer.UPDATE_SEND);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Set2UpdateSend()!", ex);
            }
        }
        /// <summary>
        /// UPDATE_GET gets no list from InitFields, so the first FieldEditAdd creates one; all four
        /// fields are plain, and ExeLen is stored as its decimal text.
        /// </summary>
        public void Set2UpdateGet(string Key, string Version, string Signatur, int ExeLen)
        {
            try
            {
                SetValues(eContainer.UPDATE_GET);
                FieldEditAdd(mFieldName.P_KEY, Key);
                FieldEditAdd(mFieldName.SIGN, Signatur);
                FieldEditAdd(mFieldName.VERS, Version);
                FieldEditAdd(mFieldName.EXE_LEN, ExeLen.ToString());
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Set2UpdateGet()!", ex);
            }
        }

        /// <summary>
        /// Leaves a GET_LABOR_INFO container with an empty field list.
        /// </summary>
        public void Set2GetLabInfo()
        {
            try
            {
                SetValues(eContainer.GET_LABOR_INFO);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Set2GetLabInfo()!", ex);
            }
        }

        public void Set2SendUpdates()
        {
            try
            {
                SetValues(eContainer.UPDATE_SEND);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException("Fehler bei Set2SendUpdates()!", ex);
            }

        }

        #endregion

        /// <summary>
        /// Members are numbered 0 to 8 in order, with NONE last at 9; their names double as XML
        /// root element names.
        /// </summary>
        public enum eContainer : int { VERSION, UPDATE_GET, UPDATE_SEND, CHECK_USER, FILE_LIST, GET_FILES, SEND_FILES, GET_LABOR_INFO, KEY_GET, NONE }

        /// <summary>
        /// Field names used as SortedList keys and, through TypeXML_String, as XML element names.
        /// </summary>
        public struct mFieldName
        {
            public const string USER = "USER";
            public const string PSW = "PSW";
            public const string P_KEY = "P_KEY";
            public const string SID = "SID";
            public const string K_BITS = "K_BITS";
            public const string SIGN = "SIGN";
            public const string VERS = "VERS";
            public const string EXE_LEN = "EXE_LEN";
            public const string COMPRESS = "COMPRESS";
        }
        /// <summary>
        /// Mirrors the eContainer member names so TypeString can map XML root names back to types.
        /// </summary>
        public struct mContName
        {
            public const string VERSION = "VERSION";
            public const string UPDATE_GET = "UPDATE_GET";
            public const string UPDATE_SEND = "UPDATE_SEND";
            public const string CHECK_USER = "CHECK_USER";
            public const string FILE_LIST = "FILE_LIST";
            public const string GET_FILES = "GET_FILES";
            public const string SEND_FILES = "SEND_FILES";
            public const string GET_LABOR_INFO = "GET_LABOR_INFO";
            public const string KEY_GET = "KEY_GET";
            public const string NONE = "NONE";
        }
    }
}
