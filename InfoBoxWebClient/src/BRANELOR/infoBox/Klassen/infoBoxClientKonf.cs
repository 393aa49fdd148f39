/*
 * Loads, migrates and saves the client's settings, which are kept in a per-user copy (user.config)
 * of the program's XML configuration beside the executable. KonfigLoad creates that copy if it is
 * missing and runs checkAndPrepareUserConfig, which compares the two files' versions and migrates
 * older user files. It then checks a signature over the customer data against a public key and
 * reads every setting into the private KonfigItems struct through the text properties. KonfigSave
 * writes the struct back to user.config, and writes the binding, address and proxy settings to the
 * program configuration as well. The properties are the only access to the struct, and their text
 * setters turn config strings into typed values with fixed fallbacks.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using BRANELOR.infoBox.Tools;
using BRANELOR.Log;
using BRANELOR.LDTViewer.Klassen;

namespace BRANELOR.infoBox.Klassen
{
	/// <summary>
	/// Summary description for infoBoxClientKonf.
	/// </summary>
	internal class infoBoxClientKonf
	{
		
		#region Private structure
		/// <summary>
		/// Holds every setting as one value. Because it is a struct stored in a field, the
		/// properties read and write the field mKonfItems directly, with no copy in between.
		/// </summary>
		private struct KonfigItems
		{
			public bool mShowSatzlaenge;
			public bool mShowCode;
			public int  mFontSize;
			public int  mFormatNr;
			public bool mBold;
			public bool mPfadViewer;
			public string mIpLabor;
			public string mIpLaborShort;
            public string mPfadLog;
            public Dictionary<string, string> mldtDictionary;
            public string mProxyAdress;
			public string mTransportMode;
			public string mProxyCredentialType;
			public bool mUseDefaultProxy;
			public string mUser;
			public string mPsw;
			public string mPfadSave;
			/// <summary>
			/// Numeric forms of settings that are stored as text in the configuration. BitRateText
			/// and ArchivDauer convert to and from these.
			/// </summary>
			public int mBitRate;
			public string mRTF;
			public string mKNR;
			public string mSignatur;
			public string mPfadArchiv;
			public int mArchivDauer;
			public string mDateiName;
			public bool mCompress;
			public bool mFileDelete;
			public bool mAutoUpdate;
            public bool mForceAutoUpdate;
            

            public string mLabLogo;
			public bool mProxy;
		}
		/// <summary>
		/// Starts with default values: bools false, ints 0 and strings null. The getters return
		/// these defaults until KonfigLoad has filled the struct.
		/// </summary>
		private KonfigItems mKonfItems = new KonfigItems();
		/// <summary>
		/// Passed to every ConfigFileEditor this class creates, and used for the migration
		/// messages.
		/// </summary>
		private LogTextFile mLogFile;
		#endregion Private structure

		#region Constructor
		/// <summary>
		/// Konstruktor
		/// </summary>
		public infoBoxClientKonf(LogTextFile LogFile)
		{
            // Only the log is stored here. No file is touched until KonfigLoad or KonfigSave runs.
            this.mLogFile = LogFile;
		}
		#endregion Constructor
		#region public

		#region Methoden


        private int checkAndPrepareUserConfig(ConfigFileEditor progConfig, ConfigFileEditor userConfig)
        {
            try
            {
                bool updated = false;
                Version currentUserVersionNr = new Version(userConfig.VersionKonfigValueGet("BRANELORKonfiguration", "type").Replace("Version=", ""));
                Version buildVersionNr = new Version(progConfig.VersionKonfigValueGet("BRANELORKonfiguration", "type").Replace("Version=", ""));
                if (currentUserVersionNr == buildVersionNr)
                {
                    // Returns before any file is copied, so an up-to-date user.config stays as it
                    // is.
                    return (int)UpdateStatus.NoUpdate;
                }
                else if (currentUserVersionNr > buildVersionNr)
                {
                    // A user file newer than the program is never downgraded; it is left in place.
                    mLogFile.LogFrame("Die Versionsnummer der Benutzerkonfiguration ist größer als die des Programms!");
                    return (int)UpdateStatus.UpdateFailed ;
                }
                else if (currentUserVersionNr.Major < 2)
                {
                    // Files with major version 0 or 1 are refused before any file operation.
                    mLogFile.LogFrame("Die Major-Versionsnummer der Benutzerkonfiguration kleiner 2! Die Konfiguration muss ggf. manuell angepasst werden.");
                    return (int)UpdateStatus.UpdateFailed;
                }

                //sichern des derzeitigen user.config
                File.Copy(Application.StartupPath + @"\user.config", Application.StartupPath + @"\user.config.v" + currentUserVersionNr.ToString(4), true);
                //kopieren der aktuellen infoBoxWebClient.exe.config zur Benutzerkonfiguration
                File.Copy(Application.StartupPath + @"\infoBoxWebClient.exe.config", Application.StartupPath + @"\user.config", true);

                //enfernen des KBV- Sektion
                XmlDataDocument xmlProgConfig = new XmlDataDocument();
                // With no resolver, external DTDs and entities in the file are not fetched while
                // it is loaded.
                xmlProgConfig.XmlResolver = null;
                // This is the freshly copied program configuration, now stored under the user
                // file's name.
                xmlProgConfig.Load(Application.StartupPath + @"\user.config");
                // If the section does not exist, SelectSingleNode returns null and the next line
                // throws, which ends in the InvalidOperationException below.
                XmlNode KBVDatensatzbeschreibungenNode = xmlProgConfig.SelectSingleNode("configuration/BRANELORKonfiguration/KBVDatensatzbeschreibungen");
                KBVDatensatzbeschreibungenNode.ParentNode.RemoveChild(KBVDatensatzbeschreibungenNode);
                xmlProgConfig.Save(Application.StartupPath + @"\user.config");

                //laden der user.config als ConfigFileEditor
                ConfigFileEditor newUserConfig = new ConfigFileEditor(mLogFile, Application.StartupPath + @"\user.config", Application.StartupPath + @"\infoBoxWebClient.exe.config");
                // The backup is read as plain XML, so old values can be found by XPath even where
                // the new layout has different editor keys.
                XmlDataDocument xmlOldUserConfig = new XmlDataDocument();
                xmlOldUserConfig.XmlResolver = null;
                xmlOldUserConfig.Load(Application.StartupPath + @"\user.config.v" + currentUserVersionNr.ToString(4));

                //Prüfen welche Version des Benutzers vorliegt
                switch (currentUserVersionNr.ToString(4))
                {
                    // Each case migrates one version step and then jumps to the next case, so a
                    // new step is added as a further case in the chain.
                    case "2.0.0.0":
                        if (updateVersion2000To2100(progConfig, newUserConfig, xmlOldUserConfig))
                        {
                            updated = true;
                            mLogFile.LogFrame("Update von Version 2.0.0.0 auf 2.1.0.0 erfolgreich.");
                            // C# allows no fall-through between cases, so the next step is reached
                            // with goto.
                            goto case "2.1.0.0";
                        }
                        else
                        {
                            mLogFile.LogFrame("Update von Version 2.0.0.0 auf 2.1.0.0 nicht erfolgreich.");
                            return (int)UpdateStatus.UpdateFailed;
                        }
                    case "2.1.0.0":
                        // The flag is set only on the goto path. Returning Updated makes
                        // KonfigLoad call KonfigSave afterwards.
                        if (updated)
                        {
                            return (int)UpdateStatus.Updated;
                        }
                        // Nothing to migrate: the user's own configuration is put back.
                        File.Copy(Application.StartupPath + @"\user.config.v" + currentUserVersionNr.ToString(4), Application.StartupPath + @"\user.config", true);
                        // Leaves the switch to the NoUpdate return at the end.
                        break;
                    // Covers every version from 2.0 up to the program's version that has no case,
                    // for example 2.0.5.0.
                    default:
                        mLogFile.LogFrame("Die vorliegende Versionsnummer kann nicht automatisch aktualisiert werden! Die Konfiguration muss ggf. manuell angepasst werden.");
                        // The user's own configuration is put back, to be adjusted by hand.
                        File.Copy(Application.StartupPath + @"\user.config.v" + currentUserVersionNr.ToString(4), Application.StartupPath + @"\user.config", true);
                        return (int)UpdateStatus.UpdateFailed;
                }
                return (int)UpdateStatus.NoUpdate;
            }
            catch (Exception Exc)
            {
                // Wraps every error, including a version text that System.Version cannot parse and
                // failed file copies.
                throw new InvalidOperationException("Fehler bei checkAndPrepareUserConfig()!", Exc);
            }
        }


        private bool updateVersion2000To2100(ConfigFileEditor progConfig, ConfigFileEditor newUserConfig, XmlDataDocument xmlOldUserConfig)
        {
            try
            {
                //"BITRATE"
                newUserConfig.KonfigValueSet("BITRATE", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "BITRATE"), "Wert", progConfig.KonfigValueGet("BITRATE", "Wert")));
                //"USER"
                newUserConfig.KonfigValueSet("USER", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "USER"), "Wert", progConfig.KonfigValueGet("USER", "Wert")));
                //"SavePfad"
                newUserConfig.KonfigValueSet("SavePfad", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "SavePfad"), "Wert", progConfig.KonfigValueGet("SavePfad", "Wert")));
                //"LaborInfo"
                newUserConfig.KonfigValueSet("LaborInfo", "KundenNr", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "LaborInfo"), "KundenNr", progConfig.KonfigValueGet("LaborInfo", "KundenNr")));
                // LaborInfo has two attributes, so the same old node is read a second time for
                // KundenRTF.
                newUserConfig.KonfigValueSet("LaborInfo", "KundenRTF", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "LaborInfo"), "KundenRTF", progConfig.KonfigValueGet("LaborInfo", "KundenRTF")));
                //"LaborInfoSecure"
                newUserConfig.KonfigValueSet("LaborInfoSecure", "Signatur", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "LaborInfoSecure"), "Signatur", progConfig.KonfigValueGet("LaborInfoSecure", "Signatur")));
                // The signature and P_K are copied unchanged, because KonfigLoad verifies them
                // together with KundenNr and KundenRTF.
                newUserConfig.KonfigValueSet("LaborInfoSecure", "P_K", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "LaborInfoSecure"), "P_K", progConfig.KonfigValueGet("LaborInfoSecure", "P_K")));
                //"PSW"
                newUserConfig.KonfigValueSet("PSW", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "PSW"), "Wert", progConfig.KonfigValueGet("PSW", "Wert")));
                //"ArchivPfad"
                newUserConfig.KonfigValueSet("ArchivPfad", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "ArchivPfad"), "Wert", progConfig.KonfigValueGet("ArchivPfad", "Wert")));
                //"ArchivDauer"
                newUserConfig.KonfigValueSet("ArchivDauer", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "ArchivDauer"), "Wert", progConfig.KonfigValueGet("ArchivDauer", "Wert")));
                //"COMPRESS"
                newUserConfig.KonfigValueSet("COMPRESS", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "COMPRESS"), "Wert", progConfig.KonfigValueGet("COMPRESS", "Wert")));
                //"ShowSatzlaenge"
                newUserConfig.KonfigValueSet("ShowSatzlaenge", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "ShowSatzlaenge"), "Wert", progConfig.KonfigValueGet("ShowSatzlaenge", "Wert")));
                //"ShowCode"
                newUserConfig.KonfigValueSet("ShowCode", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "ShowCode"), "Wert", progConfig.KonfigValueGet("ShowCode", "Wert")));
                //"FormatNr"
                newUserConfig.KonfigValueSet("FormatNr", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "FormatNr"), "Wert", progConfig.KonfigValueGet("FormatNr", "Wert")));
                //"FontSize"
                newUserConfig.KonfigValueSet("FontSize", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "FontSize"), "Wert", progConfig.KonfigValueGet("FontSize", "Wert")));
                //"Bold"
                newUserConfig.KonfigValueSet("Bold", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "Bold"), "Wert", progConfig.KonfigValueGet("Bold", "Wert")));
                //"ViewerPfad"
                newUserConfig.KonfigValueSet("ViewerPfad", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "ViewerPfad"), "Wert", progConfig.KonfigValueGet("ViewerPfad", "Wert")));
                //"DateiName"
                newUserConfig.KonfigValueSet("DateiName", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "DateiName"), "Wert", progConfig.KonfigValueGet("DateiName", "Wert")));
                //"LogPfad"
                newUserConfig.KonfigValueSet("LogPfad", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "LogPfad"), "Wert", progConfig.KonfigValueGet("LogPfad", "Wert")));
                //"FileDelete"
                newUserConfig.KonfigValueSet("FileDelete", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "FileDelete"), "Wert", progConfig.KonfigValueGet("FileDelete", "Wert")));
                //"AutoUpdate"
                newUserConfig.KonfigValueSet("AutoUpdate", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "AutoUpdate"), "Wert", progConfig.KonfigValueGet("AutoUpdate", "Wert")));
                //"Proxy"
                newUserConfig.KonfigValueSet("Proxy", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "Proxy"), "Wert", progConfig.KonfigValueGet("Proxy", "Wert")));
                //"LabLogo"
                newUserConfig.KonfigValueSet("LabLogo", "Wert", getNodeValue(xmlOldUserConfig, "configuration/BRANELORKonfiguration/BRANELORParameterListe/add[@name='%ATTR%']".Replace("%ATTR%", "LabLogo"), "Wert", progConfig.KonfigValueGet("LabLogo", "Wert")));

                //"ServiceHTTP" 
                string addr = fixUri(getNodeValue(xmlOldUserConfig, "configuration/system.serviceModel/client/endpoint[@name='%ATTR%']".Replace("%ATTR%", "ServiceHTTP"), "address", progConfig.IpKonfigValueGet("ServiceHTTP", "address")));
                // The endpoint address is normalised by fixUri before it is stored. An old address
                // that is not well formed is stored as an empty string.
                newUserConfig.IpKonfigValueSet("ServiceHTTP", "address", addr);
                newUserConfig.IpKonfigValueSet("ServiceHTTP", "binding", getNodeValue(xmlOldUserConfig, "configuration/system.serviceModel/client/endpoint[@name='%ATTR%']".Replace("%ATTR%", "ServiceHTTP"), "binding", progConfig.IpKonfigValueGet("ServiceHTTP", "binding")));
                newUserConfig.IpKonfigValueSet("ServiceHTTP", "bindingConfiguration", getNodeValue(xmlOldUserConfig, "configuration/system.serviceModel/client/endpoint[@name='%ATTR%']".Replace("%ATTR%", "ServiceHTTP"), "bindingConfiguration", progConfig.IpKonfigValueGet("ServiceHTTP", "bindingConfiguration")));
                // In the old file the proxy address is an attribute of the basicHttpBinding named
                // ServiceHTTP. The default is read with the same false flag that KonfigLoad passes
                // for an http address.
                string proxyAdressStr = fixUri(getNodeValue(xmlOldUserConfig, "configuration/system.serviceModel/bindings/basicHttpBinding/binding[@name='%ATTR%']".Replace("%ATTR%", "ServiceHTTP"), "proxyAddress", progConfig.ProxyKonfigValueGet("ProxyAddress", "proxyaddress", false)));
                if (proxyAdressStr != null && !proxyAdressStr.Equals(""))
                {
                    //"ProxyAddress" 
                    newUserConfig.ProxyKonfigValueSet("ProxyAddress", "proxyaddress", proxyAdressStr, false);
                    //"ProxyEnable"
                    newUserConfig.ProxyKonfigValueSet("ProxyEnable", "enabled", "True", false);
                }
                else
                {
                    //"ProxyEnable"
                    newUserConfig.ProxyKonfigValueSet("ProxyEnable", "enabled", "False", false);
                }
                // The useDefaultWebProxy text is copied as it is; the UseDefaultProxyText setter
                // interprets it later.
                string useDefaultProxyStr = getNodeValue(xmlOldUserConfig, "configuration/system.serviceModel/bindings/basicHttpBinding/binding[@name='%ATTR%']".Replace("%ATTR%", "ServiceHTTP"), "useDefaultWebProxy", progConfig.ProxyKonfigValueGet("UseDefaultProxy", "usesystemdefault", false));
                newUserConfig.ProxyKonfigValueSet("UseDefaultProxy", "usesystemdefault", useDefaultProxyStr, false);
                // The transport mode sits on the binding's security child element, hence the
                // "/security" suffix added to the path.
                string transModeStr = getNodeValue(xmlOldUserConfig, "configuration/system.serviceModel/bindings/basicHttpBinding/binding[@name='%ATTR%']".Replace("%ATTR%", "ServiceHTTP") + "/security", "mode", progConfig.ProxyKonfigValueGet("TransModus", "mode", false));
                newUserConfig.ProxyKonfigValueSet("TransModus", "mode", transModeStr, false);
                // The credential type sits one level deeper, on security/transport.
                string credentialTypestr = getNodeValue(xmlOldUserConfig, "configuration/system.serviceModel/bindings/basicHttpBinding/binding[@name='%ATTR%']".Replace("%ATTR%", "ServiceHTTP") + "/security/transport", "proxyCredentialType", progConfig.ProxyKonfigValueGet("CredentialType", "proxyCredentialType", false));
                newUserConfig.ProxyKonfigValueSet("CredentialType", "proxyCredentialType", credentialTypestr, false);

                // No branch here returns false; failures leave through the exception instead.
                return true;
            }
            catch (Exception Exc)
            {
                throw new InvalidOperationException("Fehler bei updateVersion2000To2100()!", Exc);
            }
        }

        /// <summary>
        /// Returns the named attribute of the first node matching xPath. It returns defaultValue
        /// when the document, path, node or attribute is missing. An attribute that exists but is
        /// empty returns "", not the default.
        /// </summary>
        private string getNodeValue(XmlDataDocument xmlDoc, string xPath, string attr, string defaultValue = "")
        {
            try
            {
                XmlNode tmpNode = null;
                XmlAttribute tmpAttr = null;
                // Each null check blocks the next step, so a null at any stage falls through to
                // the default.
                if (xmlDoc != null && xPath != null)
                {
                    tmpNode = xmlDoc.SelectSingleNode(xPath);
                }
                if (tmpNode != null && attr != null)
                {
                    tmpAttr = tmpNode.Attributes[attr];
                }
                if (tmpAttr != null)
                {
                    return tmpAttr.Value;
                }
                return defaultValue;
            }
            catch (Exception Exc)
            {
                throw new InvalidOperationException("Fehler bei getNodeValue()!", Exc);
            }
        }

        private string fixUri(string address)
        {
            try
            {
                string newAddress = "";
                if (address != null && !address.Equals(""))
                {
                    // A relative or malformed address makes the Uri constructor throw, which is
                    // wrapped below.
                    Uri uri = new Uri(address);
                    // An address Uri accepts but does not consider well formed yields "" instead
                    // of a rebuilt value.
                    if (!uri.IsWellFormedOriginalString())
                    {
                        return newAddress;
                    }
                    newAddress = uri.Scheme + @"://" + uri.Host + @":" + uri.Port + @"/";
                    // PathAndQuery keeps the query string, so it is carried over into the rebuilt
                    // address.
                    string tmpPath = uri.PathAndQuery.Replace("//", "/");
                    if (tmpPath.StartsWith("/"))
                    {
                        // The prefix already ends with a slash, so the path's leading slash is
                        // dropped to avoid "//".
                        tmpPath = tmpPath.Substring(1);
                    }
                    newAddress += tmpPath;
                }
                return newAddress;
            }
            catch (Exception Exc)
            {
                throw new InvalidOperationException("Fehler bei fixUri()!", Exc);
            }
        }
        
        /// <summary>
        /// The steps must run in this order: make sure user.config exists, migrate it, verify the
        /// customer signature, then read all settings. Returns false on a failed migration, a
        /// missing public key or a failed signature check, and true when everything is loaded. Any
        /// other error is rethrown as InvalidOperationException.
        /// </summary>
        public bool KonfigLoad()
        {
            string SPSW;
            // Stays NoUpdate unless the migration changes it. It is checked again at the end to
            // decide whether to save.
            int  tmpUpdateState = (int)UpdateStatus.NoUpdate;
            try
            {
				// ---- lesen konfiguration
                Configuration config = ConfigurationManager.OpenExeConfiguration(Application.StartupPath + @"\infoBoxWebClient.exe");
                //falls nicht vorhanden, kopieren der Default-Konfiguration

                if (!File.Exists(Application.StartupPath + @"\user.config"))
                {
                    // config.FilePath is the path of the program's own configuration. The copy is
                    // made only when no user file exists yet, so an existing one is never
                    // overwritten here.
                    File.Copy(config.FilePath, Application.StartupPath + @"\user.config");
                    //enfernen der KBV- Sektion
                    XmlDataDocument tmpXmlDoc = new XmlDataDocument();
                    // This strips the same section that the migration strips from its fresh copy,
                    // so both routes give a user file without it.
                    tmpXmlDoc.XmlResolver = null;
                    tmpXmlDoc.Load(Application.StartupPath + @"\user.config");
                    XmlNode KBVDatensatzbeschreibungenNode = tmpXmlDoc.SelectSingleNode("configuration/BRANELORKonfiguration/KBVDatensatzbeschreibungen");
                    KBVDatensatzbeschreibungenNode.ParentNode.RemoveChild(KBVDatensatzbeschreibungenNode);
                    tmpXmlDoc.Save(Application.StartupPath + @"\user.config");
                }
                // Both editors are given the program configuration path as a second argument,
                // alongside the file they edit.
                ConfigFileEditor userConfig = new ConfigFileEditor(mLogFile, Application.StartupPath + @"\user.config", config.FilePath);
                ConfigFileEditor progConfig = new ConfigFileEditor(mLogFile, Application.StartupPath + @"\infoBoxWebClient.exe.config", config.FilePath);

                //Vorbereiten der Benutzerkonfiguration
                tmpUpdateState = checkAndPrepareUserConfig(progConfig, userConfig);
                //Konfigurationsänderung wird nicht mehr unterstützt
                if (tmpUpdateState == (int)UpdateStatus.UpdateFailed)
                {
                    string message = "Schwerwiegender Fehler !" + "\n";
                    message += "\n" + "Die Konfiguration konnte nicht auf die aktuelle Version umgestellt werden !";
                    message += "\n" + "Bitte kontaktieren Sie den Support.";

                    // The message box blocks until dismissed, and the method then returns false
                    // without reading any settings.
                    MessageBox.Show(message);
                    return false;

                }
                config = null;


				// Datei mit Schluessel laden
				infoBoxKrypt	krypt	= new infoBoxKrypt(2048);
				// MCSinfoBox.CFG einlesen
				string Signatur = userConfig.KonfigValueGet("LaborInfoSecure", "Signatur");
				// The converter turns the stored signature and password text from their UTF8 form
				// back to UTF16 before use.
				BRANELORConvert warner=new BRANELORConvert();
				// An empty signature skips conversion and then fails the signature check below.
				if (Signatur.Length>0)
				{
					Signatur = warner.UTF8_UTF16(Signatur);
				}
				mKonfItems.mSignatur = Signatur;
				string Pub_Key = userConfig.KonfigValueGet("LaborInfoSecure", "P_K");
				mKonfItems.mRTF= userConfig.KonfigValueGet("LaborInfo", "KundenRTF");
				mKonfItems.mKNR = userConfig.KonfigValueGet("LaborInfo", "KundenNr");
                // With no public key the load stops here, so every setting read after this point
                // keeps its default.
                if (Pub_Key.Length == 0)
                {
                    return false;
                }
				krypt.PublicKey		= Pub_Key;
				// The signed text joins three slices of the public key with the customer number
				// and the RTF value, in this order. The key must be at least 38 characters long,
				// or Substring throws.
				string	byteText	= Pub_Key.Substring(8,3) + mKonfItems.mKNR + Pub_Key.Substring(35,3) + mKonfItems.mRTF + Pub_Key.Substring(5,6);
				// If verification fails, the method returns false. The signature, RTF and customer
				// number are already stored at this point.
				if (!krypt.VerifiziereDaten(byteText,mKonfItems.mSignatur))
				{
					return false;
				}
                                
				// A second instance, with the embedded private key, decrypts the password.
				// KonfigSave uses the same key, so a saved password can be read back.
				krypt	= new infoBoxKrypt(512);
				krypt.PrivateKey	= mKey;
				// The third argument is the value used when the entry is missing. The text setter
				// then maps it, so for example "3000" ends up as 1024.
				BitRateText			= userConfig.KonfigValueGet("BITRATE", "Wert",			"1024");
				User				= userConfig.KonfigValueGet("USER", "Wert", "99999");
				// These path defaults depend on the working directory at load time. The setters
				// add a trailing backslash.
				PfadSave			= userConfig.KonfigValueGet("SavePfad", "Wert", Directory.GetCurrentDirectory() + @"\Ziel");
                PfadArchiv			= userConfig.KonfigValueGet("ArchivPfad", "Wert", Directory.GetCurrentDirectory() + @"\Archiv");
                // A non-numeric entry becomes 30 in the ArchivDauer setter.
                ArchivDauer			= userConfig.KonfigValueGet("ArchivDauer", "Wert", "30");
                DateiName			= userConfig.KonfigValueGet("DateiName", "Wert", "");
                CompressText		= userConfig.KonfigValueGet("COMPRESS", "Wert", "False");
                PfadLog				= userConfig.KonfigValueGet("LogPfad", "Wert", Directory.GetCurrentDirectory() + @"\Log");
                FileDeleteText		= userConfig.KonfigValueGet("FileDelete", "Wert", "False");
                AutoUpdateText		= userConfig.KonfigValueGet("AutoUpdate", "Wert", "False");

                LabLogo             = userConfig.KonfigValueGet("LabLogo", "Wert", "");

                ProxyText           = userConfig.KonfigValueGet("Proxy", "Wert", "False");

                PfadViewerText      = userConfig.KonfigValueGet("ViewerPfad", "Wert", "True");
                ShowSatzlaengeText  = userConfig.KonfigValueGet("ShowSatzlaenge", "Wert", "False");
                ShowCodeText        = userConfig.KonfigValueGet("ShowCode", "Wert", "False");
                FormatNrText		= userConfig.KonfigValueGet("FormatNr", "Wert", "0");
                FontSizeText		= userConfig.KonfigValueGet("FontSize", "Wert", "0");
                BoldText            = userConfig.KonfigValueGet("Bold", "Wert", "False");
                // The address is read without a default and is needed by the https check just
                // below.
                IpLabor				= userConfig.IpKonfigValueGet("ServiceHTTP","address");
				ldtDictionary		= userConfig.ldtDicGet();
                
        	    // The scheme decides which proxy variant is read. The same test in KonfigSave
        	    // decides which one is written.
        	    bool bIsSecure = IpLabor.StartsWith("https://");

                ProxyAdress = userConfig.ProxyKonfigValueGet("ProxyAddress", "proxyaddress", bIsSecure);
                ProxyTransModus = userConfig.ProxyKonfigValueGet("TransModus", "mode", bIsSecure);
                ProxyCredType = userConfig.ProxyKonfigValueGet("CredentialType", "proxyCredentialType", bIsSecure);
                UseDefaultProxyText = userConfig.ProxyKonfigValueGet("UseDefaultProxy", "usesystemdefault", bIsSecure);

				// An empty password is neither converted nor decrypted, so PSW ends up empty.
				SPSW				= userConfig.KonfigValueGet("PSW", "Wert");
				if (SPSW.Length > 0)
				{
					SPSW = warner.UTF8_UTF16(SPSW);
					// DeEncrypt takes the string by ref and replaces it with its result.
					krypt.DeEncrypt(ref SPSW,true);
				}
				PSW	= SPSW;
				// The user's address is written into the program configuration too, so both files
				// point to the same endpoint.
				progConfig.IpKonfigValueSet("ServiceHTTP","address",IpLabor);
                // KonfigSave reads the properties filled above, so it must run only after all of
                // them are set.
                if (tmpUpdateState == (int)UpdateStatus.Updated)
                { 
                    //Konfiguration im user verschlüsselt abspeichern
                    KonfigSave();
                }
                return true;
            }   
            catch (Exception Exc)
            {
                throw new InvalidOperationException("Fehler bei KonfigLoad()!", Exc);
            }
        }

        
        /// <summary>
        /// Writes every property to user.config. Only the binding, address and proxy entries also
        /// go to the program configuration. Returns true or throws. The configuration is opened
        /// outside the try, so errors while opening it are not wrapped.
        /// </summary>
        public bool KonfigSave()
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(Application.StartupPath + @"\infoBoxWebClient.exe");
            try
            {
                ConfigFileEditor progConfig = new ConfigFileEditor(mLogFile, Application.StartupPath + @"\infoBoxWebClient.exe.config", config.FilePath);
                ConfigFileEditor userConfig = new ConfigFileEditor(mLogFile, Application.StartupPath + @"\user.config", config.FilePath);

                config = null;
                infoBoxKrypt krypt = new infoBoxKrypt(512);
                krypt.PrivateKey = mKey;
                // The password is encrypted with the same private key KonfigLoad uses and
                // converted to UTF8 text. Loading reverses these steps: UTF8_UTF16, then
                // DeEncrypt.
                string SPSW = PSW;
                // Encrypt returns an array, and only its first element is stored.
                SPSW = krypt.Encrypt(SPSW)[0];
                krypt = null;
                BRANELORConvert warner = new BRANELORConvert();
                // An empty result is stored as an empty string without conversion.
                if (SPSW.Length > 0)
                {
                    SPSW = warner.UTF16_UTF8(SPSW);
                }
                userConfig.KonfigValueSet("BITRATE", "Wert", BitRateText);
                userConfig.KonfigValueSet("USER", "Wert", User);
                userConfig.KonfigValueSet("SavePfad", "Wert", PfadSave);
                userConfig.KonfigValueSet("PSW", "Wert", SPSW);
                userConfig.KonfigValueSet("ArchivPfad", "Wert", PfadArchiv);
                // ArchivDauer is already a string property; it holds the parsed number, or 30 as a
                // fallback.
                userConfig.KonfigValueSet("ArchivDauer", "Wert", ArchivDauer.ToString());
                userConfig.KonfigValueSet("DateiName", "Wert", DateiName);
                userConfig.KonfigValueSet("COMPRESS", "Wert", CompressText);
                userConfig.KonfigValueSet("ShowSatzlaenge", "Wert", ShowSatzlaengeText);
                userConfig.KonfigValueSet("ShowCode", "Wert", ShowCodeText);
                userConfig.KonfigValueSet("LogPfad", "Wert", PfadLog);
                userConfig.KonfigValueSet("FileDelete", "Wert", FileDeleteText);
                userConfig.KonfigValueSet("AutoUpdate", "Wert", AutoUpdateText);
                userConfig.KonfigValueSet("LabLogo", "Wert", LabLogo);
                userConfig.KonfigValueSet("Proxy", "Wert", ProxyText);

                // An https address needs wsHttpBinding and anything else needs basicHttpBinding.
                // Both files get the same binding.
                bool bIsHttpsBinding = IpLabor.StartsWith("https://");

                //ServiceHTTP Bindung prüfen
                if (bIsHttpsBinding)
                {
                    //Bindung wurde geändert (endpunkt gehört verschiedenen Bindungen an) Bindung muss korrigiert werden
                    userConfig.IpKonfigValueSet("ServiceHTTP", "binding", "wsHttpBinding");
                    progConfig.IpKonfigValueSet("ServiceHTTP", "binding", "wsHttpBinding");
                }
                else
                {
                    //Bindung wurde geändert (endpunkt gehört verschiedenen Bindungen an) Bindung muss korrigiert werden
                    userConfig.IpKonfigValueSet("ServiceHTTP", "binding", "basicHttpBinding");
                    progConfig.IpKonfigValueSet("ServiceHTTP", "binding", "basicHttpBinding");
                }
                // fixUri turns an address that is not well formed into an empty string before it
                // is stored.
                userConfig.IpKonfigValueSet("ServiceHTTP", "address", fixUri(IpLabor));
                progConfig.IpKonfigValueSet("ServiceHTTP", "address", fixUri(IpLabor));
                

                userConfig.KonfigValueSet("ViewerPfad", "Wert", PfadViewerText);
                userConfig.KonfigValueSet("FormatNr", "Wert", FormatNrText);
                userConfig.KonfigValueSet("FontSize", "Wert", FontSizeText);
                userConfig.KonfigValueSet("Bold", "Wert", BoldText);

                //Schreibt die Proxy Informationen gesammelt in die Config
                //können nur geleert oder definiert werden falls sie auch in der Config existent sind
                if (Proxy && !String.IsNullOrEmpty(ProxyAdress))
                {
                    // The https flag selects the proxy variant that matches the binding chosen
                    // above.
                    progConfig.ProxyKonfigValueSet("ProxyAddress", "proxyaddress", fixUri(ProxyAdress), bIsHttpsBinding);
                    userConfig.ProxyKonfigValueSet("ProxyAddress", "proxyaddress", fixUri(ProxyAdress), bIsHttpsBinding);

                    progConfig.ProxyKonfigValueSet("UseDefaultProxy", "usesystemdefault", UseDefaultProxyText, bIsHttpsBinding);
                    userConfig.ProxyKonfigValueSet("UseDefaultProxy", "usesystemdefault", UseDefaultProxyText, bIsHttpsBinding);

                    progConfig.ProxyKonfigValueSet("TransModus", "mode", ProxyTransModus, bIsHttpsBinding);
                    userConfig.ProxyKonfigValueSet("TransModus", "mode", ProxyTransModus, bIsHttpsBinding);

                    progConfig.ProxyKonfigValueSet("CredentialType", "proxyCredentialType", ProxyCredType, bIsHttpsBinding);
                    userConfig.ProxyKonfigValueSet("CredentialType", "proxyCredentialType", ProxyCredType, bIsHttpsBinding);

                    progConfig.ProxyKonfigValueSet("ProxyEnable", "enabled", "True", bIsHttpsBinding);
                    userConfig.ProxyKonfigValueSet("ProxyEnable", "enabled", "True", bIsHttpsBinding);
                }
                else
                {
                    // This runs when the proxy is off or its address is empty.
                    progConfig.DeleteProxyAdressAttribute();
                    userConfig.DeleteProxyAdressAttribute();
                }

                return true;
            }
            catch (Exception Exc)
            {
                throw new InvalidOperationException("Fehler bei KonfigSave()!", Exc);
            }
        }
		#endregion public
		#endregion public

		#region Properties
        /// <summary>
        /// Holds the dictionary returned by ldtDicGet during KonfigLoad. KonfigSave does not write
        /// it back.
        /// </summary>
        public Dictionary<string, string> ldtDictionary { get { return mKonfItems.mldtDictionary; } set { mKonfItems.mldtDictionary = value; } }
		/// <summary>
		/// These hold the text read from the proxy settings and written back unchanged by
		/// KonfigSave.
		/// </summary>
		public string ProxyCredType { get { return mKonfItems.mProxyCredentialType; } set { mKonfItems.mProxyCredentialType = value; }}
		public string ProxyTransModus { get { return mKonfItems.mTransportMode; } set { mKonfItems.mTransportMode = value; }}
		public string ProxyAdress { get { return mKonfItems.mProxyAdress; } set { mKonfItems.mProxyAdress = value; }}
		public bool UseDefaultProxy{ get { return mKonfItems.mUseDefaultProxy; } set { mKonfItems.mUseDefaultProxy = value; }}
        /// <summary>
        /// Only "true" or "True" give true; any other text, including "TRUE" or null, gives false.
        /// The getter returns "True" or "False", which the setter accepts, so a save and load round
        /// trip keeps the value.
        /// </summary>
        public string UseDefaultProxyText { get { return mKonfItems.mUseDefaultProxy.ToString(); } set { switch (value) { case "true": case "True": mKonfItems.mUseDefaultProxy = true; break; default: mKonfItems.mUseDefaultProxy = false; break; } } }
        public bool Compress { get { return mKonfItems.mCompress; } set { mKonfItems.mCompress = value; } }
        /// <summary>
        /// Same mapping as UseDefaultProxyText: only "true" or "True" turn compression on.
        /// </summary>
        public string CompressText { get { return mKonfItems.mCompress.ToString(); } set { switch (value) { case "true": case "True": mKonfItems.mCompress = true; break; default: mKonfItems.mCompress = false; break; } } }
        public bool FileDelete { get { return mKonfItems.mFileDelete; } set { mKonfItems.mFileDelete = value; } }
        /// <summary>
        /// Same mapping: only "true" or "True" give true.
        /// </summary>
        public string FileDeleteText { get { return mKonfItems.mFileDelete.ToString(); } set { switch (value) { case "true": case "True": mKonfItems.mFileDelete = true; break; default: mKonfItems.mFileDelete = false; break; } } }
        public bool AutoUpdate { get { return mKonfItems.mAutoUpdate; } set { mKonfItems.mAutoUpdate = value; } }
        public bool ForceAutoUpdate { get { return mKonfItems.mForceAutoUpdate; } set { mKonfItems.mForceAutoUpdate = value; } }
        /// <summary>
        /// Same mapping. Only this flag is read and written by KonfigLoad and KonfigSave; the
        /// forced variant below is not.
        /// </summary>
        public string AutoUpdateText { get { return mKonfItems.mAutoUpdate.ToString(); } set { switch (value) { case "true": case "True": mKonfItems.mAutoUpdate = true; break; default: mKonfItems.mAutoUpdate = false; break; } } }
        /// <summary>
        /// Same mapping as AutoUpdateText, for the forced variant.
        /// </summary>
        public string ForceAutoUpdateText { get { return mKonfItems.mForceAutoUpdate.ToString(); } set { switch (value) { case "true": case "True": mKonfItems.mForceAutoUpdate = true; break; default: mKonfItems.mForceAutoUpdate = false; break; } } }
        public bool Proxy { get { return mKonfItems.mProxy; } set { mKonfItems.mProxy = value; } }
        /// <summary>
        /// Together with a non-empty ProxyAdress, this decides whether KonfigSave writes proxy
        /// entries or removes the address.
        /// </summary>
        public string ProxyText { get { return mKonfItems.mProxy.ToString(); } set { switch (value) { case "true": case "True": mKonfItems.mProxy = true; break; default: mKonfItems.mProxy = false; break; } } }
        public string User { get { return mKonfItems.mUser; } set { mKonfItems.mUser = value; } }
        public string IpLabor { get { return mKonfItems.mIpLabor; } set { mKonfItems.mIpLabor = value; } }
        public string mIpLaborShort { get { if (mKonfItems.mIpLabor.StartsWith("https://")){return fnc.getStringInBetween("", @"/infoBoxWebServiceSec/MCSinfoBoxService.svc", mKonfItems.mIpLabor );} else { return fnc.getStringInBetween("", @"/infoBoxWebService/MCSinfoBoxService.svc", mKonfItems.mIpLabor); } } 
                                  set 
                                    { 
                                      if(value.StartsWith("https://"))
                                      {
                                        mKonfItems.mIpLabor =  value + @"/infoBoxWebServiceSec/MCSinfoBoxService.svc"; 
                                      }
                                      else
                                      {
                                        mKonfItems.mIpLabor =  value + @"/infoBoxWebService/MCSinfoBoxService.svc";
                                      }
									} 
                                } 
		/// <summary>
		/// Holds the password as plain text in memory. Only KonfigSave stores it, in encrypted
		/// form.
		/// </summary>
		public string PSW { get { return mKonfItems.mPsw; } set { mKonfItems.mPsw = value; } }
		/// <summary>
		/// These three have no setter; only KonfigLoad fills them, before the signature check.
		/// </summary>
		public string RTF { get { return mKonfItems.mRTF; } }
		public string Signatur { get { return mKonfItems.mSignatur; } }
		public string K_Nummer { get { return mKonfItems.mKNR; } }
		/// <summary>
		/// Adds a trailing backslash, so "C:\Ziel" becomes "C:\Ziel\" and file names can be
		/// appended directly.
		/// </summary>
		public string PfadSave { get { return mKonfItems.mPfadSave; } set { mKonfItems.mPfadSave = value; if (!mKonfItems.mPfadSave.EndsWith(@"\"))  { mKonfItems.mPfadSave += @"\";} } }
		/// <summary>
		/// Stored as an int but exposed as text. A non-numeric value becomes 30, while any integer
		/// is accepted.
		/// </summary>
		public string ArchivDauer { get { return mKonfItems.mArchivDauer.ToString(); } set { int iValue; if (int.TryParse(value, out iValue)) { mKonfItems.mArchivDauer = iValue; } else { mKonfItems.mArchivDauer = 30; } } }
        /// <summary>
        /// Same trailing-backslash rule as PfadSave.
        /// </summary>
        public string PfadLog { get { return mKonfItems.mPfadLog; } set { mKonfItems.mPfadLog = value; if (!mKonfItems.mPfadLog.EndsWith(@"\")) { mKonfItems.mPfadLog += @"\"; } } }
        public string LabLogo { get { return mKonfItems.mLabLogo; } set { mKonfItems.mLabLogo = value; } }
        /// <summary>
        /// Same trailing-backslash rule as PfadSave.
        /// </summary>
        public string PfadArchiv { get { return mKonfItems.mPfadArchiv; } set { mKonfItems.mPfadArchiv = value; if (!mKonfItems.mPfadArchiv.EndsWith(@"\")) { mKonfItems.mPfadArchiv += @"\"; } } }
        public bool PfadViewer { get { return mKonfItems.mPfadViewer; } set { mKonfItems.mPfadViewer = value; } }
        /// <summary>
        /// Accepts true and false in both casings; anything else gives false. KonfigLoad's default
        /// "True" turns it on when the entry is missing.
        /// </summary>
        public string PfadViewerText { get { return mKonfItems.mPfadViewer.ToString(); } set { switch (value) { case "true": mKonfItems.mPfadViewer = true; break; case "false": mKonfItems.mPfadViewer = false; break; case "True": mKonfItems.mPfadViewer = true; break; case "False": mKonfItems.mPfadViewer = false; break; default: mKonfItems.mPfadViewer = false; break; } } }
        public string DateiName { get { return mKonfItems.mDateiName; } set { mKonfItems.mDateiName = value; } }
		public int BitRate { get { return mKonfItems.mBitRate; } set { mKonfItems.mBitRate = value; } }
        public int FontSize { get { return mKonfItems.mFontSize; } set { mKonfItems.mFontSize = value; } }
        /// <summary>
        /// Only 7 to 11 are kept; anything else gives 8. KonfigLoad's default "0" therefore ends up
        /// as 8.
        /// </summary>
        public string FontSizeText { get { return mKonfItems.mFontSize.ToString(); } set { switch (value) { case "7": mKonfItems.mFontSize = 7; break; case "8": mKonfItems.mFontSize = 8; break; case "9": mKonfItems.mFontSize = 9; break; case "10": mKonfItems.mFontSize = 10; break; case "11": mKonfItems.mFontSize = 11; break; default: mKonfItems.mFontSize = 8; break; } } }
        public int FormatNr { get { return mKonfItems.mFormatNr; } set { mKonfItems.mFormatNr = value; } }
        /// <summary>
        /// Only 0 to 3 are kept; anything else, such as "4", gives 0.
        /// </summary>
        public string FormatNrText { get { return mKonfItems.mFormatNr.ToString(); } set { switch (value) { case "0": mKonfItems.mFormatNr = 0; break; case "1": mKonfItems.mFormatNr = 1; break; case "2": mKonfItems.mFormatNr = 2; break; case "3": mKonfItems.mFormatNr = 3; break; default: mKonfItems.mFormatNr = 0; break; } } }
        public bool Bold { get { return mKonfItems.mBold; } set { mKonfItems.mBold = value; } }
        /// <summary>
        /// Same mapping as PfadViewerText, but the missing-entry default from KonfigLoad is
        /// "False".
        /// </summary>
        public string BoldText { get { return mKonfItems.mBold.ToString(); } set { switch (value) { case "true": mKonfItems.mBold = true; break; case "false": mKonfItems.mBold = false; break; case "True": mKonfItems.mBold = true; break; case "False": mKonfItems.mBold = false; break; default: mKonfItems.mBold = false; break; } } }
        public bool ShowSatzlaenge { get { return mKonfItems.mShowSatzlaenge; } set { mKonfItems.mShowSatzlaenge = value; } }
        /// <summary>
        /// Same mapping as BoldText.
        /// </summary>
        public string ShowSatzlaengeText { get { return mKonfItems.mShowSatzlaenge.ToString(); } set { switch (value) { case "true": mKonfItems.mShowSatzlaenge = true; break; case "false": mKonfItems.mShowSatzlaenge = false; break; case "True": mKonfItems.mShowSatzlaenge = true; break; case "False": mKonfItems.mShowSatzlaenge = false; break; default: mKonfItems.mShowSatzlaenge = false; break; } } }
        public bool ShowCode { get { return mKonfItems.mShowCode; } set { mKonfItems.mShowCode = value; } }
        /// <summary>
        /// Same mapping as BoldText.
        /// </summary>
        public string ShowCodeText { get { return mKonfItems.mShowCode.ToString(); } set { switch (value) { case "true": mKonfItems.mShowCode = true; break; case "false": mKonfItems.mShowCode = false; break; case "True": mKonfItems.mShowCode = true; break; case "False": mKonfItems.mShowCode = false; break; default: mKonfItems.mShowCode = false; break; } } }
        /// <summary>
        /// 512, 2048, 4096 and 0 are kept. Every other text, including "1024" itself, gives 1024.
        /// </summary>
        public string BitRateText { get { return mKonfItems.mBitRate.ToString(); } set { switch (value) { case "512": mKonfItems.mBitRate = 512; break; case "2048": mKonfItems.mBitRate = 2048; break; case "4096": mKonfItems.mBitRate = 4096; break; case "0": mKonfItems.mBitRate = 0; break; default: mKonfItems.mBitRate = 1024; break; } } }
		#endregion Properties
        /// <summary>
        /// These are the value names of WCF's BasicHttpSecurityMode, the kind of text stored under
        /// TransModus.
        /// </summary>
        public List<string> mModeList = new List<string>() { "None", "Transport", "Message", "TransportWithMessageCredential", "TransportCredentialOnly" };
        /// <summary>
        /// These are the value names of WCF's HttpProxyCredentialType, the kind of text stored
        /// under CredentialType.
        /// </summary>
        public List<string> mTypeList = new List<string>() { "None", "Basic", "Digest", "Ntlm", "Windows" };
        /// <summary>
        /// Used only by the mIpLaborShort getter.
        /// </summary>
        private FileNameConverter fnc = new FileNameConverter();
        /// <summary>
        /// Passed around as int and compared against the same casts, so the numbers only have to
        /// stay distinct.
        /// </summary>
        private enum UpdateStatus
        {
            NoUpdate = 0,
            Updated = 1,
            UpdateFailed = 3
        }
        /// <summary>
        /// The XPath prefix of the parameter entries. updateVersion2000To2100 writes the same path
        /// inline.
        /// </summary>
        private const string strConfPfad = @"configuration/BRANELORKonfiguration/BRANELORParameterListe/add";

        /// <summary>
        /// Private key text given to infoBoxKrypt(512) in both KonfigLoad and KonfigSave. Both must
        /// use this same value for the stored password to decrypt.
        /// </summary>
        private const string mKey = @"<RSAKeyValue>RSA_PRIVATE_KEY_PLACEHOLDER</RSAKeyValue>";
    }
}
