///
/// Datei:      ConfigFileEditorWebClient.cs
/// ClassName:  ConfigFileEditorWebClient
/// 
/// 
/// Funktion:
/// Diese Klasse ist eine Tool-Klasse, welche die Konfigurationsdatei
/// des Desktop-WebClients editiert.
/// 
/// 
/// Public Methods:
/// 
/// ConfigFileEditorWebClient(...) - Ctor
/// 
/// string GetConfigValue(...) - Gibt einen Konfigurationswert zurück
/// 
/// void AddConfigValue(...) - Fügt einen Konfigurationswert hinzu
/// 
/// void SetConfigValue(...) - Schreibt einen Konfigurationswert in die Datei
/// 
/// string GetIpConfigValue(...) - Gibt einen Konfigurationswert der IP-Einstellungen zurück
/// 
/// void SetIpConfigValue(...) - Setzt einen Konfigurationswert der IP-Einstellungen
/// 
/// string GetVersionConfigValue(...) - Gibt einen Konfigurationswert der Version-Einstellungen zurück
/// 
/// void SetVersionConfigValue(...) - Setzt einen Konfigurationswert der Version-Einstellungen
/// 
/// string GetProxyConfigValue(...) - Gibt einen Konfigurationswert der Proxy-Einstellungen zurück
/// 
/// void SetProxyConfigValue(...) - Setzt einen Konfigurationswert der Proxy-Einstellungen
/// 
/// void DeleteProxyAdressAttribute() - Entfernt die Proxy-Adresse und ihre Inhalte
/// 
/// XmlNodeList GetUserConfigNodes() - Gibt eine Liste sämtlicher Konfigurationsnodes zurück
/// 
using System.Xml;
using Tordelor.InfoBoxWebClient.Helpers.Tools;

namespace Tordelor.InfoBoxWebClient.Helpers.Tools
{
    public class ConfigFileEditorWebClient
    {
        #region Fields

        private XmlDocument xmlDoc;
        private readonly string userConfigFile;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Ctor - Initialisiert die Klasse
        /// </summary>
        /// <param name="userConfigFile">Konfigurationsdatei</param>
        public ConfigFileEditorWebClient(string userConfigFile)
        {
            this.userConfigFile = userConfigFile;
            LoadConfigFile();
        }

        #endregion Constructor

        #region Methods

        private XmlNode GetKonfigNode(string xmlPfad, string xmlID, string otherName, string attribute)
        {
            XmlNode konfigNode = null;

            if (string.IsNullOrEmpty(xmlID))
            {
                // Without an id, the first element on the path that carries the requested
                // attribute is taken, so the field name also selects the element.
                konfigNode = xmlDoc.SelectSingleNode(xmlPfad + "[@" + otherName + "]");
            }
            else
            {
                // With an id, the element must match the id attribute and also carry the field
                // attribute; an element with the right id but without that field is not found.
                konfigNode = xmlDoc.SelectSingleNode(xmlPfad + "[@" + attribute + "='" + xmlID + "' and @" + otherName + "]");
            }

            return konfigNode;
        }

        private XmlNode GetKonfigNode(string xmlPfad, string xmlID, string otherName)
        {
            return GetKonfigNode(xmlPfad, xmlID, otherName, "name");
        }

        private XmlNode GetKonfigNode(string xmlPfad, string xmlID)
        {
            return GetKonfigNode(xmlPfad, xmlID, "name");
        }

        private XmlNode GetKonfigNode(string xmlID)
        {
            return GetKonfigNode(ClientToolbox.XmlConfigPath, xmlID);
        }


        /// <summary>
        /// Lädt die Konfigurationsdatei
        /// </summary>
        /// <returns></returns>
        private bool LoadConfigFile()
        {
            xmlDoc = new XmlDocument();
            // Load throws when the file is missing or is not well-formed XML, so the constructor
            // fails. The result is always true.
            xmlDoc.Load(userConfigFile);
            return true;
        }

        private XmlNode CheckXMLPath(string xmlPath, string xmlID, bool atFirst, string attribute)
        {
            XmlNode retNode = null;
            // With no id there is nothing to match or create, so the first element on the path
            // is returned, or null when there is none.
            if (string.IsNullOrEmpty(xmlID))
            {
                return xmlDoc.SelectSingleNode(xmlPath);
            }
            // The id is spliced into the XPath inside single quotes, so an id containing an
            // apostrophe yields an invalid expression and SelectSingleNode throws.
            retNode = xmlDoc.SelectSingleNode(xmlPath + "[@" + attribute + "='" + xmlID + "']");
            if (retNode == null)
            {
                // The new element copies the tag name of the first node on the path and is
                // attached to that node's parent, beside it. Example: path "a/b" with an existing
                // <b name="x"/> and id "y" adds <b name="y"/> under <a>.
                retNode = xmlDoc.SelectSingleNode(xmlPath);
                if (retNode == null)
                {
                    return null;
                }

                XmlNode neuNode = xmlDoc.CreateElement(retNode.Name);
                XmlAttribute neuAttrName = xmlDoc.CreateAttribute(attribute);
                neuAttrName.InnerText = xmlID;


                neuNode.Attributes.Append(neuAttrName);
                // At first, the new element becomes the parent's first child.
                if (atFirst == true)
                {
                    retNode.ParentNode.InsertBefore(neuNode, retNode.ParentNode.FirstChild);
                }
                else
                {
                    retNode.ParentNode.AppendChild(neuNode);
                }

                retNode = neuNode;

            }
            return retNode;
        }

        private XmlNode CheckXMLPath(string xmlPath, string xmlID, bool atFirst)
        {
            return CheckXMLPath(xmlPath, xmlID, atFirst, "name");
        }

        private XmlNode CheckNodeName(string xmlPfad, string xmlID, string xmlFeldName, string xmlFeldWert, bool setAlways, bool atFirst, string attribute)
        {
            XmlNode konfigNode = null;

            // Lookup first requires both the id attribute and the field attribute; only when that
            // fails does CheckXMLPath match on the id alone, so an element with the id but without
            // the field is reused instead of duplicated.
            konfigNode = GetKonfigNode(xmlPfad, xmlID, xmlFeldName, attribute);

            if (konfigNode == null)
            {
                konfigNode = CheckXMLPath(xmlPfad, xmlID, atFirst, attribute);
            }
            // An empty field name skips all attribute work, so the call only finds or creates the
            // element. With a null or empty id and no element on the path, konfigNode is null and
            // the attribute access below throws.
            if (xmlFeldName.Length > 0)
            {
                XmlAttribute xmlFeld;
                XmlAttributeCollection xac = konfigNode.Attributes;

                xmlFeld = xac[xmlFeldName];

                bool bSetAlways = setAlways;
                // An absent attribute is created only for a non-empty value; an empty value leaves
                // it absent. Creating it forces the write even when setAlways is false, since a
                // new attribute must receive its value.
                if (xmlFeld == null)
                {
                    if (!string.IsNullOrEmpty(xmlFeldWert))
                    {
                        xmlFeld = xmlDoc.CreateAttribute(xmlFeldName);
                        konfigNode.Attributes.Append(xmlFeld);
                        bSetAlways = true;
                    }
                    else
                    {
                        bSetAlways = false;
                    }
                }
                else
                {
                    // An empty or null value removes an existing attribute instead of writing an
                    // empty string, so "set to empty" and "delete" are the same operation.
                    if (string.IsNullOrEmpty(xmlFeldWert))
                    {
                        xac.Remove(xmlFeld);
                        bSetAlways = false;
                    }
                }
                // When setAlways is false, an existing attribute keeps its old value and only new
                // attributes are filled in.
                if (bSetAlways)
                {
                    xmlFeld.InnerText = xmlFeldWert;
                }
            }

            return konfigNode;
        }

        private XmlNode CheckNodeName(string xmlPfad, string xmlID, string xmlFeldName, string xmlFeldWert, bool setAlways, bool atFirst)
        {
            return CheckNodeName(xmlPfad, xmlID, xmlFeldName, xmlFeldWert, setAlways, atFirst, "name");
        }

        /// <summary>
        /// Prüft ob der Konfigurationswert im XML-document überhaupt existiert.
        /// </summary>
        /// <param name="xmlID">XML-ID</param>
        /// <param name="xmlFeldName">XML-Feldname</param>
        /// <param name="xmlFeldWert">XML-Wert</param>
        /// <param name="setAlways">immer schreiben</param>
        /// <returns></returns>
        private bool CheckIpNodeName(string xmlID, string xmlFeldName, string xmlFeldWert, bool setAlways)
        {
            // OuterXml is compared before and after the edit to report whether the document
            // changed; this serialises the whole document twice per call.
            string outer;
            outer = xmlDoc.OuterXml;
            CheckNodeName(ClientToolbox.XmlConfigIpAddressPath, xmlID, xmlFeldName, xmlFeldWert, setAlways, false);
            return outer != xmlDoc.OuterXml;
        }

        private bool CheckProxyNodeName(string xmlID, string xmlFeldName, string xmlFeldWert, bool setAlways)
        {
            string httpsPath = ClientToolbox.XmlConfigHttpsPath;
            var outerString = xmlDoc.OuterXml;

            // Only these five ids are handled; any other id changes nothing and the result is
            // false. A null id throws here.
            if (xmlID.Equals(@"ProxyEnable"))
            {
                // Proxy enabled
                CheckNodeName(ClientToolbox.XmlConfigProxyPath, null, xmlFeldName, xmlFeldWert, setAlways, false);
            }
            else if (xmlID.Equals(@"ProxyAddress"))
            {
                // Proxy-Adresse
                CheckNodeName(ClientToolbox.XmlConfigProxyPath + "/proxy", null, xmlFeldName, xmlFeldWert, setAlways, false);
            }
            else if (xmlID.Equals(@"ProxyUseDefault"))
            {
                // Use Default Windows Proxy
                CheckNodeName(ClientToolbox.XmlConfigProxyPath + "/proxy", null, xmlFeldName, xmlFeldWert, setAlways, false);
            }
            else if (xmlID.Equals(@"TransModus"))
            {
                // Transportmodus windows / usernameoverTransport
                CheckNodeName(httpsPath + "/security", null, xmlFeldName, "Transport", setAlways, false);
            }
            else if (xmlID.Equals(@"CredentialType"))
            {
                // CredentialType (/ Windows ggf. useraccount verwenden)
                CheckNodeName(httpsPath + "/security/transport", null, xmlFeldName, xmlFeldWert, setAlways, false);
            }
            return outerString != xmlDoc.OuterXml;
        }


        /// <summary>
        /// Edits stay in memory until this runs and overwrite the whole file. A null or empty path
        /// skips the save without signalling it.
        /// </summary>
        public void SaveConfig()
        {
            if ((xmlDoc != null) && (!string.IsNullOrEmpty(userConfigFile)))
            {
                xmlDoc.Save(userConfigFile);
            }
        }


        /// <summary>
        /// Gibt den Wert der Konfigurationsdatei zurück
        /// </summary>
        /// <param name="fieldID">id</param>
        /// <param name="fieldName">name</param>
        /// <returns>entsprechenden Konfigurationsdatei</returns>
        public string GetConfigValue(string fieldId)
        {
            return GetConfigValue(fieldId, "Wert");
        }

        public string GetConfigValue(string fieldId, string fieldName)
        {
            return GetConfigValue(fieldId, fieldName, "");
        }

        /// <summary>
        /// Returns the config value for the specified node with a default value
        /// </summary>
        /// <param name="fieldID"></param>
        /// <param name="fieldName"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public string GetConfigValue(string fieldId, string fieldName, string defaultValue) {
            XmlNode konfigSettings = GetKonfigNode(ClientToolbox.XmlConfigPath, fieldId);
            XmlAttribute konfigAttr = null;

            if (konfigSettings != null)
            {
                konfigAttr = konfigSettings.Attributes[fieldName];
            }

            if (konfigAttr == null)
            {
                return defaultValue;
            }

            return konfigAttr.Value;
        }


        /// <summary>
        /// Fügt einen Wert der Konfigurationsdatei hinzug
        /// </summary>
        /// <param name="feldID">id</param>
        /// <param name="feldName">name</param>
        /// <param name="wert">wert</param>
        public void AddConfigValue(string feldId, string feldName, string wert)
        {
            CheckNodeName(ClientToolbox.XmlConfigPath, feldId, feldName, wert, true, false);
        }


        /// <summary>
        /// Setzt den Wert einer Konfigurationsdatei
        /// </summary>
        /// <param name="fieldId">id</param>
        /// <param name="fieldName">name</param>
        /// <param name="wert">wert</param>
        public void SetConfigValue(string feldId, string feldName, string wert)
        {
            SetConfigValue(feldId, feldName, wert, true);
        }

        public void SetConfigValue(string feldId, string feldName, string wert, bool setAlways)
        {
            SetConfigValue(feldId, feldName, wert, setAlways, false);
        }

        public void SetConfigValue(string feldId, string feldName, string wert, bool setAlways, bool normalId)
        {
            // normalId is not used; every overload writes under XmlConfigPath with the "name" id.
            CheckNodeName(ClientToolbox.XmlConfigPath, feldId, feldName, wert, setAlways, false);
        }


        /// <summary>
        /// Gibt den Wert der Konfigurationsdatei zurück
        /// </summary>
        /// <param name="feldID">id</param>
        /// <param name="feldName">name</param>
        /// <returns>entsprechenden Konfigurationsdatei</returns>
        public string GetIpConfigValue(string feldId, string feldName)
        {
            XmlNode konfigSettings = GetKonfigNode(ClientToolbox.XmlConfigIpAddressPath, feldId);
            XmlAttribute konfigAttr = null;

            if (konfigSettings != null)
            {
                konfigAttr = konfigSettings.Attributes[feldName];
            }

            if (konfigAttr == null)
            {
                return "";
            }

            return konfigAttr.Value;
        }

        /// <summary>
        /// Gibt den Wert der Log4NetAppender-Einstellungen zurück
        /// </summary>
        /// <param name="feldId">id</param>
        /// <param name="feldName">name</param>
        /// <returns>entsprechenden Konfigurationsdatei</returns>
        public string GetLog4NetAppenderConfigValue(string feldId, string feldName)
        {
            // The field name is passed as the attribute that must be present, so the matched
            // appender element must already carry that field.
            XmlNode konfigSettings = GetKonfigNode(ClientToolbox.XmlConfigLog4NetAppenderPath, feldId, feldName);
            XmlAttribute konfigAttr = null;

            if (konfigSettings != null)
            {
                konfigAttr = konfigSettings.Attributes[feldName];
            }

            if (konfigAttr == null)
            {
                return "";
            }

            return konfigAttr.Value;
        }


        public void SetLog4NetAppenderConfigValue(string feldId, string feldName, string wert)
        {
            CheckNodeName(ClientToolbox.XmlConfigLog4NetAppenderPath, feldId, feldName, wert, true, true);
        }


        /// <summary>
        /// Gibt den Wert der AppSettings zurück
        /// </summary>
        /// <param name="feldId">id</param>
        /// <param name="feldName">name</param>
        /// <returns>entsprechenden Konfigurationsdatei</returns>
        public string GetAppSettingsConfigValue(string feldId, string feldName)
        {
            // appSettings entries are identified by their "key" attribute, not "name".
            XmlNode konfigSettings = GetKonfigNode(ClientToolbox.XmlConfigAppSetingsPath, feldId, feldName, "key");
            XmlAttribute konfigAttr = null;

            if (konfigSettings != null)
            {
                konfigAttr = konfigSettings.Attributes[feldName];
            }

            if (konfigAttr == null)
            {
                return "";
            }

            return konfigAttr.Value;
        }

        /// <summary>
        /// Setzt den Wert einer appSettings
        /// </summary>
        /// <param name="feldId">id</param>
        /// <param name="feldName">name</param>
        /// <param name="wert">wert</param>
        public void SetAppSettingsConfigValue(string feldId, string feldName, string wert)
        {
            // New appSettings entries are placed at the front of the parent element in the
            // document.
            CheckNodeName(ClientToolbox.XmlConfigAppSetingsPath, feldId, feldName, wert, true, true, "key");
        }


        /// <summary>
        /// Setzt den Wert einer Ip-Konfigurationsdatei
        /// </summary>
        /// <param name="feldId">id</param>
        /// <param name="feldName">name</param>
        /// <param name="wert">wert</param>
        public void SetIpConfigValue(string feldId, string feldName, string wert)
        {
            CheckIpNodeName(feldId, feldName, wert, true);
        }


        /// <summary>
        /// Gibt den Wert der Konfigurationsdatei zurück
        /// </summary>
        /// <param name="feldID">id</param>
        /// <param name="feldName">name</param>
        /// <returns>entsprechenden Konfigurationsdatei</returns>
        public string GetVersionConfigValue(string feldId, string feldName)
        {
            XmlNode konfigSettings = GetKonfigNode(ClientToolbox.XmlConfigVersionPath, feldId);
            XmlAttribute konfigAttr = null;

            if (konfigSettings != null)
            {
                konfigAttr = konfigSettings.Attributes[feldName];
            }

            if (konfigAttr == null)
            {
                return "";
            }

            //Wert von z.B. Version=3.30.0.0 bereinigen
            return konfigAttr.Value.Replace(@"Version=", @"");
        }


        /// <summary>
        /// Setzt den Wert einer Versions-Konfigurationsdatei
        /// </summary>
        /// <param name="feldId">id</param>
        /// <param name="feldName">name</param>
        /// <param name="wert">wert</param>
        public void SetVersionConfigValue(string feldId, string feldName, string wert)
        {
            CheckNodeName(ClientToolbox.XmlConfigVersionPath, feldId, feldName, wert, true, true);
        }


        /// <summary>
        /// Gibt den Wert der Proxy-Konfigurationsdatei zurück
        /// </summary>
        /// <param name="feldId">id</param>
        /// <param name="feldName">name</param>
        /// <returns>entsprechenden Konfigurationsdatei</returns>
        public string GetProxyConfigValue(string feldId, string feldName)
        {
            XmlNode konfigSettings = null;
            XmlAttribute konfigAttr = null;
            string httpsPath = ClientToolbox.XmlConfigHttpsPath;

            // The address is reported only while the proxy element's enabled attribute is "true",
            // compared case-insensitively; otherwise empty is returned even if an address is
            // stored.
            if (feldId.Equals(@"ProxyAddress"))
            {
                // Wenn Proxy nicht enabled ist, wird die Adresse nicht benötigt
                konfigSettings = GetKonfigNode(ClientToolbox.XmlConfigProxyPath, null, @"enabled");
                if (konfigSettings != null)
                {
                    konfigAttr = konfigSettings.Attributes[@"enabled"];
                }

                if ((konfigAttr != null) && (konfigAttr.Value.ToLower() == "true"))
                {
                    // Proxy ist enabled
                    konfigSettings = GetKonfigNode(ClientToolbox.XmlConfigProxyPath + @"/proxy", null, feldName);
                    // The attribute read for the enabled check is cleared so it cannot be returned
                    // as the address if the proxy element is missing.
                    konfigAttr = null;
                }
                else
                {
                    // Proxy ist disabled, keine Adresse!
                    return string.Empty;
                }
            }
            else if (feldId.Equals(@"ProxyUseDefault"))
            {
                // Use Default Windows Proxy
                konfigSettings = GetKonfigNode(ClientToolbox.XmlConfigProxyPath + @"/proxy", null, feldName);
            }
            else if (feldId.Equals(@"TransModus"))
            {
                // Windows / UsernameOverTransport
                konfigSettings = GetKonfigNode(httpsPath + @"/security", null, feldName);
            }
            else if (feldId.Equals(@"CredentialType"))
            {
                konfigSettings = GetKonfigNode(httpsPath + @"/security/transport", null, feldName);
            }

            // An id outside the handled names leaves konfigSettings null, so the result is empty.
            if (konfigSettings != null)
            {
                konfigAttr = konfigSettings.Attributes[feldName];
            }

            if (konfigAttr == null)
            {
                return string.Empty;
            }

            return konfigAttr.Value;
        }


        /// <summary>
        /// Setzt den Wert einer Proxy-Konfigurationsdatei
        /// </summary>
        /// <param name="feldId">id</param>
        /// <param name="feldName">name</param>
        /// <param name="wert">wert</param>
        public void SetProxyConfigValue(string feldId, string feldName, string wert)
        {
            CheckProxyNodeName(feldId, feldName, wert, true);
        }


        /// <summary>
        /// Entfernt die Proxy-Adresse
        /// </summary>
        public void DeleteProxyAdressAttribute()
        {
            //Client ProxyPath
            XmlNode konfigNode = xmlDoc.SelectSingleNode(ClientToolbox.XmlConfigProxyPath);
            konfigNode.Attributes[@"enabled"].Value = "False";
            konfigNode.Attributes[@"useDefaultCredentials"].Value = "False";

            //Client Proxy
            konfigNode = xmlDoc.SelectSingleNode(ClientToolbox.XmlConfigProxyPath + @"/proxy");
            konfigNode.Attributes[@"autoDetect"].Value = "Unspecified";
            konfigNode.Attributes[@"bypassonlocal"].Value = "Unspecified";
            konfigNode.Attributes[@"usesystemdefault"].Value = "False";

            //Client Https Path
            konfigNode = xmlDoc.SelectSingleNode(ClientToolbox.XmlConfigHttpsPath + @"/security");
            konfigNode.Attributes[@"mode"].Value = "Transport";

            //Client Https Security Path
            konfigNode = xmlDoc.SelectSingleNode(ClientToolbox.XmlConfigHttpsPath + @"/security/transport");
            konfigNode.Attributes[@"proxyCredentialType"].Value = "Windows";
        }

        /// <summary>
        /// Gibt eine Liste sämtlicher Konfigurationsnodes zurück
        /// </summary>
        /// <returns></returns>
        public XmlNodeList GetUserConfigNodes()
        {
            // Returns every element matching the general config path, not only the one that
            // GetKonfigNode would choose.
            return xmlDoc.SelectNodes(ClientToolbox.XmlConfigPath);
        }

        #endregion Methods
    }
}
