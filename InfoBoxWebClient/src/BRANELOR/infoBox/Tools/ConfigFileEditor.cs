/*
 * Reads and edits the user's XML configuration in memory and writes it back to the same file only
 * when its OuterXml text has changed. The constructor loads the user file at once, so every getter
 * and setter works on that one shared XmlDataDocument, while the labor file is read only by
 * ldtDicGet. Getters find a node by XPath plus an attribute filter and fall back to a default or
 * an empty string. Setters go through CheckNodeName, which creates missing path elements, entries
 * and attributes before writing the value.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.ServiceModel;
using System.Windows;
using System.Windows.Forms;

namespace BRANELOR.infoBox.Tools
{
internal class ConfigFileEditor {
    /// <summary>
    /// XPath locations inside the config; entries under strConfPfad are add elements told apart by
    /// their name attribute, and the two binding paths are chosen by useHttps.
    /// </summary>
    const string strProxyPfad = @"configuration/system.net/defaultProxy";
    const string strProxyPfadHttp = @"configuration/system.serviceModel/bindings/basicHttpBinding/binding";
    const string strProxyPfadHttps = @"configuration/system.serviceModel/bindings/wsHttpBinding/binding";
    const string strIpPfad = @"configuration/system.serviceModel/client/endpoint";
    const string strConfPfad = @"configuration/BRANELORKonfiguration/BRANELORParameterListe/add";
    const string strConfVersionPfad = @"configuration/configSections/section";
    const string strDatensatzBeschreibungPfad = @"configuration/BRANELORKonfiguration/KBVDatensatzbeschreibungen";

    private BRANELOR.Log.LogTextFile mLogFile;
    private XmlDataDocument xmlDoc;
    private string mUserKonfigFile;
    private string mLaborKonfigFile;

    public ConfigFileEditor(BRANELOR.Log.LogTextFile LogFile, string UserFileName, string LaborFileName) {
        mLogFile = LogFile;
        mUserKonfigFile = UserFileName;
        mLaborKonfigFile = LaborFileName;
        LoadConfigFile();
    }

    private bool LoadConfigFile() {
        try {
            xmlDoc = new XmlDataDocument();
            // With no resolver, external resources such as DTDs or entities referenced by the file
            // are not fetched while loading.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(mUserKonfigFile);
            // Snapshot of the text before the check, so the file is rewritten only if the check
            // actually added something.
            string strOrig = xmlDoc.OuterXml;
            // Makes sure a configSections/section named BRANELORKonfiguration exists and has a
            // type attribute. SetAlways is false, so an existing type value is kept and only a
            // missing one is set to the version text.
            CheckNodeName(strConfVersionPfad, "BRANELORKonfiguration", "type", "Version=2.1.0.0", false, true);
            if (strOrig != xmlDoc.OuterXml) {
                xmlDoc.Save(mUserKonfigFile);
            }
            return true;
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei LoadConfigFile()!", exp);
        }
    }

    /// <summary>
    /// Returns the first node at xmlPath, creating any missing steps. Example: for
    /// configuration/system.net/defaultProxy/proxy with only configuration/system.net present, the
    /// loop finds configuration, then configuration/system.net, then creates defaultProxy under
    /// system.net and proxy under defaultProxy, and returns the new proxy element. AtFirst puts
    /// each new element before its parent's first child instead of at the end. Each segment is used
    /// as a plain element name.
    /// </summary>
    private XmlNode CheckXMLPath(string xmlPath, bool AtFirst) {
        try {
            XmlNode node;
            XmlNode pathNode;
            node = xmlDoc.SelectSingleNode(xmlPath);
            if (node == null) {
                string[] strPfadArt = xmlPath.Split('/');
                xmlPath = "";
                foreach (string wert in strPfadArt) {
                    if (xmlPath.Length == 0) {
                        xmlPath = wert;
                    }
                    else {
                        xmlPath = xmlPath + @"/" + wert;
                    }
                    pathNode = xmlDoc.SelectSingleNode(xmlPath);
                    if (pathNode == null) {
                        pathNode = xmlDoc.CreateElement(wert);
                        //wenn noetig, Pfad anlegen
                        if (AtFirst) {
                            // New elements hang under the node of the previous step, so the first
                            // segment, the document element, must already be present.
                            node.InsertBefore(pathNode, node.FirstChild);
                        }
                        else {
                            node.AppendChild(pathNode);
                        }
                    }
                    node = pathNode;
                }
            }
            return node;
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei CheckXMLPath()!", exp);
        }
    }

    private XmlNode GetKonfigNode(string xmlPfad, string xmlID, string otherName) {
        try {
            XmlNode node = null;
            if (string.IsNullOrEmpty(xmlID)) node = xmlDoc.SelectSingleNode(xmlPfad + "[@" + otherName + "]");
            else node = xmlDoc.SelectSingleNode(xmlPfad + "[@" + otherName + "='" + xmlID + "']");
            return node;
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei GetKonfigNode()!", exp);
        }
    }

    /// <summary>
    /// Finds the entry whose name attribute equals xmlID; if several share that name, the first in
    /// document order wins.
    /// </summary>
    private XmlNode GetKonfigNode(string xmlPfad, string xmlID) {
        try {
            return xmlDoc.SelectSingleNode(xmlPfad + "[@name='" + xmlID + "']");
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei GetKonfigNode()!", exp);
        }
    }

    private XmlNode GetKonfigNode(string xmlID) {
        try {
            return GetKonfigNode(strConfPfad, xmlID);
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei GetKonfigNode()!", exp);
        }
    }

    /// <summary>
    /// Works on the parameter-list entries and reports whether the document text changed, by
    /// comparing OuterXml before and after.
    /// </summary>
    private bool CheckNodeName(string xmlID, string xmlFeldName, string xmlFeldWert, bool SetAlways) {
        try {
            string strOrig = xmlDoc.OuterXml;
            CheckNodeName(strConfPfad, xmlID, xmlFeldName, xmlFeldWert, SetAlways, false);
            return (strOrig != xmlDoc.OuterXml);
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei CheckNodeName()!", exp);
        }
    }

    /// <summary>
    /// Finds or creates the target node and makes sure attribute xmlFeldName exists on it, then
    /// returns that node. With normalId the node is matched by name equal to xmlID; otherwise by
    /// carrying xmlFeldName at all. A newly created attribute always gets xmlFeldWert, while an
    /// existing one is overwritten only when SetAlways is true. An empty xmlFeldName leaves
    /// attributes untouched.
    /// </summary>
    private XmlNode CheckNodeName(string xmlPfad, string xmlID, string xmlFeldName, string xmlFeldWert, bool SetAlways, bool AtFirst, bool normalId = true) {
        try {
            XmlNode knoten;
            XmlNode node;
            XmlAttribute attr;
            bool bolKunde;
            if (normalId == true) {
                knoten = GetKonfigNode(xmlPfad, xmlID);
            }
            else {
                knoten = GetKonfigNode(xmlPfad, xmlID, xmlFeldName);
            }
            if (knoten == null && normalId != false) {
                //wenn noetig, Pfad und knoten anlegen
                node = CheckXMLPath(xmlPfad, AtFirst);

                // The first element at the path already belongs to another entry, so a sibling of
                // the same name is appended to its parent instead. Example: with a list holding
                // only add name=A, asking for B creates a second add element and names it B.
                if (node.Attributes["name"] != null) {
                    knoten = xmlDoc.CreateElement(node.Name);
                    node.ParentNode.AppendChild(knoten);
                    node = knoten;
                }

                attr = xmlDoc.CreateAttribute("name");
                attr.InnerText = xmlID;
                node.Attributes.Append(attr);
                knoten = node;
            }
            else if (knoten == null && normalId != true) {
                // In attribute-match mode the first node at the path gets the attribute, empty for
                // now; the step below then fills it only if SetAlways is true, because the
                // attribute already exists by then.
                node = CheckXMLPath(xmlPfad, AtFirst);
                attr = xmlDoc.CreateAttribute(xmlFeldName);
                attr.InnerText = "";
                node.Attributes.Append(attr);
                knoten = node;
            }
            if (xmlFeldName.Length > 0) {
                attr = knoten.Attributes[xmlFeldName];
                bolKunde = SetAlways;
                if (attr == null) {
                    attr = xmlDoc.CreateAttribute(xmlFeldName);
                    knoten.Attributes.Append(attr);
                    bolKunde = true;
                }
                if (bolKunde) {
                    attr.InnerText = xmlFeldWert;
                }
            }
            return knoten;
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei CheckNodeName()!", exp);
        }
    }

    /// <summary>
    /// Same as the parameter-list variant, but for client endpoint elements matched by their name
    /// attribute.
    /// </summary>
    private bool CheckIpNodeName(string xmlID, string xmlFeldName, string xmlFeldWert, bool SetAlways) {
        try {
            string strOrig = xmlDoc.OuterXml;
            CheckNodeName(strIpPfad, xmlID, xmlFeldName, xmlFeldWert, SetAlways, false);
            return (strOrig != xmlDoc.OuterXml);
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei CheckIpNodeName()!", exp);
        }
    }

    /// <summary>
    /// Returns DefaultWert when the entry or the attribute is absent; an attribute that exists but
    /// is empty returns an empty string, not the default.
    /// </summary>
    public string KonfigValueGet(string FeldID, string FeldName, string DefaultWert) {
        try {
            XmlNode node = GetKonfigNode(strConfPfad, FeldID);
            XmlAttribute attr = null;
            if (node != null) {
                attr = node.Attributes[FeldName];
            }
            if (attr == null) {
                return DefaultWert;
            }
            else {
                return attr.Value;
            }
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei KonfigValueGet()!", exp);
        }
    }

    public string KonfigValueGet(string FeldID, string FeldName) {
        try {
            XmlNode node = GetKonfigNode(strConfPfad, FeldID);
            XmlAttribute attr = null;
            if (node != null) {
                attr = node.Attributes[FeldName];
            }
            if (attr == null) {
                return "";
            }
            else {
                return attr.Value;
            }
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei KonfigValueGet()!", exp);
        }
    }

    /// <summary>
    /// Always overwrites the value, creating entry and attribute if needed, and saves only when the
    /// text changed, so setting a value it already has leaves the file untouched.
    /// </summary>
    public void KonfigValueSet(string FeldID, string FeldName, string Wert) {
        try {
            string strOrig = xmlDoc.OuterXml;
            CheckNodeName(FeldID, FeldName, Wert, true);
            if (strOrig != xmlDoc.OuterXml) {
                xmlDoc.Save(mUserKonfigFile);
            }
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei KonfigValueSet()!", exp);
        }
    }

    /************************IP************************/

    public string IpKonfigValueGet(string FeldID, string FeldName) {
        // Reads an attribute of the client endpoint named FeldID; the result is an empty string
        // when either is missing.
        try {
            XmlNode node = GetKonfigNode(strIpPfad, FeldID);
            XmlAttribute attr = null;
            if (node != null) {
                attr = node.Attributes[FeldName];
            }
            if (attr == null) {
                return "";
            }
            else {
                return attr.Value;
            }
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei IpKonfigValueGet()!", exp);
        }
    }

    public void IpKonfigValueSet(string FeldID, string FeldName, string Wert) {
        try {
            string strOrig = xmlDoc.OuterXml;
            CheckIpNodeName(FeldID, FeldName, Wert, true);
            if (strOrig != xmlDoc.OuterXml) {
                xmlDoc.Save(mUserKonfigFile);
            }
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei IpKonfigValueSet()!", exp);
        }
    }


    /************************VERSION************************/

    public string VersionKonfigValueGet(string FeldID, string FeldName) {
        try {
            // Looks in configSections for the section named FeldID, such as BRANELORKonfiguration,
            // whose type attribute LoadConfigFile makes sure of.
            XmlNode node = GetKonfigNode(strConfVersionPfad, FeldID);
            XmlAttribute attr = null;
            if (node != null) {
                attr = node.Attributes[FeldName];
            }
            if (attr == null) {
                return "";
            }
            else {
                return attr.Value;
            }
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei VersionKonfigValueGet()!", exp);
        }
    }

    /************************Proxy************************/

    public string ProxyKonfigValueGet(string FeldID, string FeldName, bool useHttps) {
        try {
            XmlNode node = null;
            // useHttps picks the wsHttpBinding binding, otherwise the basicHttpBinding one.
            string proxyPfad = useHttps? strProxyPfadHttps : strProxyPfadHttp;
            if (FeldID.Equals("ProxyAddress")) {
                // Nodes are matched only by carrying attribute FeldName; ProxyAddress and
                // UseDefaultProxy both read the proxy element. Any other FeldID, ProxyEnable
                // included, leaves node null and yields an empty string.
                node = GetKonfigNode(@"configuration/system.net/defaultProxy/proxy", null, FeldName);
            }
            else if (FeldID.Equals("UseDefaultProxy")) {
                node = GetKonfigNode(@"configuration/system.net/defaultProxy/proxy", null, FeldName);
            }
            else if (FeldID.Equals("TransModus")) {
                node = GetKonfigNode(proxyPfad + @"/security", null, FeldName);
            }
            else if (FeldID.Equals("CredentialType")) {
                node = GetKonfigNode(proxyPfad + @"/security/transport", null, FeldName);
            }

            XmlAttribute attr = null;
            if (node != null) {
                attr = node.Attributes[FeldName];
            }
            if (attr == null) {
                return "";
            }
            else {
                return attr.Value;
            }
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei ProxyKonfigValueGet()!", exp);
        }
    }

    public void ProxyKonfigValueSet(string FeldID, string FeldName, string Wert, bool useHttps) {
        try {
            string strOrig = xmlDoc.OuterXml;

            // SetAlways is true, so an existing attribute is overwritten.
            CheckProxyNodeName(FeldID, FeldName, Wert, true, useHttps);

            if (strOrig != xmlDoc.OuterXml) {
                xmlDoc.Save(mUserKonfigFile);
            }
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei ProxyKonfigValueSet()!", exp);
        }
    }

    private bool CheckProxyNodeName(string xmlID, string xmlFeldName, string xmlFeldWert, bool SetAlways, bool useHttps) {
        try {
            string proxyPfad = useHttps ? strProxyPfadHttps : strProxyPfadHttp;
            string strOrig = xmlDoc.OuterXml;

            // ProxyEnable writes on defaultProxy itself, the address flags on its proxy child, and
            // transport settings under the chosen binding's security element; an unknown xmlID
            // changes nothing and returns false.
            if (xmlID.Equals("ProxyEnable")) {
                CheckNodeName(@"configuration/system.net/defaultProxy", null, xmlFeldName, xmlFeldWert, SetAlways, false, false);
            }
            else if (xmlID.Equals("ProxyAddress")) {
                CheckNodeName(@"configuration/system.net/defaultProxy/proxy", null, xmlFeldName, xmlFeldWert, SetAlways, false, false);
            }
            else if (xmlID.Equals("UseDefaultProxy")) {
                CheckNodeName(@"configuration/system.net/defaultProxy/proxy", null, xmlFeldName, xmlFeldWert, SetAlways, false, false);
            }
            else if (xmlID.Equals("TransModus")) {
                // Under HTTPS the security mode is always written as Transport, whatever
                // xmlFeldWert holds.
                if (useHttps)  CheckNodeName(proxyPfad + @"/security", null, xmlFeldName, "Transport", SetAlways, false, false);
                else CheckNodeName(proxyPfad + @"/security", null, xmlFeldName, xmlFeldWert, SetAlways, false, false);
            }
            else if (xmlID.Equals("CredentialType")) {
                CheckNodeName(proxyPfad + @"/security/transport", null, xmlFeldName, xmlFeldWert, SetAlways, false, false);
            }

            return (strOrig != xmlDoc.OuterXml);
        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei CheckProxyNodeName()!", exp);
        }
    }

    /// <summary>
    /// leeren Proxy Knoten löschen ausführen
    /// </summary>
    public void DeleteProxyAdressAttribute() {
        // Snapshot taken before any reset, so the comparison at the end decides whether saving is
        // needed.
        string strOrig = xmlDoc.OuterXml;
        try {
            // Puts fixed defaults back on both proxy elements and both bindings. Every node and
            // attribute named here must already exist; a missing one throws, and values set before
            // it stay changed in memory.
            XmlNode node = xmlDoc.SelectSingleNode(strProxyPfad);
            node.Attributes["enabled"].Value = "False";
            node.Attributes["useDefaultCredentials"].Value = "False";

            node = xmlDoc.SelectSingleNode(@"configuration/system.net/defaultProxy/proxy");
            node.Attributes["autoDetect"].Value = "Unspecified";
            node.Attributes["bypassonlocal"].Value = "Unspecified";
            node.Attributes["usesystemdefault"].Value = "False";

            node = xmlDoc.SelectSingleNode(@"configuration/system.serviceModel/bindings/basicHttpBinding/binding/security");
            node.Attributes["mode"].Value = "None";

            node = xmlDoc.SelectSingleNode(@"configuration/system.serviceModel/bindings/basicHttpBinding/binding/security/transport");
            node.Attributes["proxyCredentialType"].Value = "Windows";

            node = xmlDoc.SelectSingleNode(@"configuration/system.serviceModel/bindings/wsHttpBinding/binding/security");
            node.Attributes["mode"].Value = "Transport";

            node = xmlDoc.SelectSingleNode(@"configuration/system.serviceModel/bindings/wsHttpBinding/binding/security/transport");
            node.Attributes["proxyCredentialType"].Value = "Windows";


            if (strOrig != xmlDoc.OuterXml) {
                // nur Speichern, wenn sich was geändert hat
                xmlDoc.Save(mUserKonfigFile);
            }

        }
        catch (Exception exp) {
            throw new InvalidOperationException("Fehler bei DeleteProxyAdressAttribute()!", exp);
        }
    }

    /// <summary>
    /// parst die ldt Liste und erstellt ein Dictionary mit der Form:
    /// <Aktuelle ldt Nummer, Bezeichnung aus ldt>
    /// </summary>
    public Dictionary<string, string> ldtDicGet() {
        Dictionary<string, string> mDic = new Dictionary<string, string>();
        try {
            // Streams the labor file from start to end; each def element with a Kennung attribute
            // adds Kennung mapped to Bezeichnung, which is null when that attribute is absent.
            using (XmlReader reader = XmlReader.Create(mLaborKonfigFile)) {
                while (reader.Read()) {
                    if (reader.IsStartElement()) {
                        if (reader.Name == "def") {
                            string key = reader["Kennung"];
                            string value = reader["Bezeichnung"];
                            if (key != null) {
                                // A Kennung that occurs twice makes Add throw, which aborts the
                                // whole read.
                                mDic.Add(key, value);
                            }
                        }
                    }
                }
                return mDic;
            }
        }
        catch (Exception e) {
            throw new InvalidOperationException("Fehler bei ldtDictionaryGet()!", e);
        }
    }
}
}
