/*
 * Merges settings from the incoming config into the local one and saves the result once at the
 * end. It raises the version's major and minor parts and copies the ServiceHTTPS address whenever
 * it differs. For each listed key, it copies the value only when it differs and the incoming
 * config sets that key's Update attribute to true, and then records the marker locally. The
 * LaborInfo block also copies the LaborInfoSecure signature pair, replacing what the
 * LaborInfoSecure block decided. Finally, any attribute of an incoming user node that is empty
 * locally is added.
 */
using System;
using System.Xml;

using log4net;

using Tordelor.InfoBoxWebClient.Helpers.Tools;
using Tordelor.InfoBoxWebClientUpdater.Tools;

namespace Tordelor.InfoBoxWebClientUpdater.Updates
{
    /// <summary>
    /// Standardupdate
    /// </summary>
    public sealed class UpdateStandard : UpdateBase
    {
        #region Implementation of UpdateBase

        /// <summary>
        /// Versionsnummer des Updates
        /// </summary>
        protected override int VersionNumber
        {
            get { return 000; }
        }

        /// <summary>
        /// Fehlermeldung des Updates
        /// </summary>
        public override string ErrorMessage
        {
            get { return "Standard-Update ist fehlgeschlagen!"; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// These are taken from DataBox when the instance is built, so both config files must exist
        /// by then. A null editor makes its first use inside the try block throw, and that
        /// exception is logged and rethrown.
        /// </summary>
        readonly ILog logger = ClientToolbox.Logger;
        readonly ConfigFileEditorWebClient localConfig = DataBox.LocalConfig;
        readonly ConfigFileEditorWebClient updateConfig = DataBox.UpdateConfig;

        /// <summary>
        /// Führt das Standardupdate aus
        /// </summary>
        public override bool ExecuteUpdate()
        {
            try
            {
                // Nothing below sets this to false, so a run that does not throw always reports
                // success.
                var updateSuccess = true;
                logger.Info("Starte Standard-Update...");
                #region Update

                // Update Versionsnummer
                if (DataBox.LocalConfigVersion.Major < DataBox.UpdateConfigVersion.Major ||
                    (DataBox.LocalConfigVersion.Major == DataBox.UpdateConfigVersion.Major &&
                     DataBox.LocalConfigVersion.Minor <= DataBox.UpdateConfigVersion.Minor))
                {
                    var toVersion = $"Version={DataBox.UpdateConfigVersion.Major}.{DataBox.UpdateConfigVersion.Minor}.{DataBox.LocalConfigVersion.Build}.{DataBox.LocalConfigVersion.Revision}";
                    logger.Info($@"Versionen: {DataBox.LocalConfigVersion} <--> {DataBox.UpdateConfigVersion} <--> {toVersion}");
                    {
                        logger.Info($"Aktualisiere Versionsnummer zu...{toVersion}");
                        localConfig.SetVersionConfigValue("TORDELORConfiguration", "type", toVersion);
                    }
                }

                // Update ServiceHTTPS
                {
                    // The address has no Update flag: any difference copies the incoming value,
                    // and no marker is written locally.
                    var oVal = localConfig.GetIpConfigValue("ServiceHTTPS", "address");
                    var nVal = updateConfig.GetIpConfigValue("ServiceHTTPS", "address");
                    logger.Info($@"ServiceHTTPS: {oVal} <--> {nVal}");
                    if (oVal != nVal)
                    {
                        logger.Info($"Aktualisiere ServiceHTTPS...{nVal}");
                        localConfig.SetIpConfigValue("ServiceHTTPS", "address", nVal);
                    }
                }

                // Update Bitrate
                {
                    // The bitrates follow the same rule as the single-value keys below, but all
                    // six values and three flags are read before any of them is written.
                    var oValRSA = localConfig.GetConfigValue("Bitrate_RSA");
                    var oValAES = localConfig.GetConfigValue("Bitrate_AES");
                    var oValSHA = localConfig.GetConfigValue("Bitrate_SHA");

                    // The incoming values use the same single-argument call as the local ones, so
                    // both sides are compared on the same attribute.
                    var nValRSA = updateConfig.GetConfigValue("Bitrate_RSA");
                    var nValAES = updateConfig.GetConfigValue("Bitrate_AES");
                    var nValSHA = updateConfig.GetConfigValue("Bitrate_SHA");

                    // A flag counts only when the incoming Update attribute reads true in any
                    // letter case, such as True or TRUE. Any other text counts as false, and the
                    // call passes False as its third argument.
                    var nUpdRSA = updateConfig.GetConfigValue("Bitrate_RSA", "Update", "False").ToLower() == "true";
                    var nUpdAES = updateConfig.GetConfigValue("Bitrate_AES", "Update", "False").ToLower() == "true";
                    var nUpdSHA = updateConfig.GetConfigValue("Bitrate_SHA", "Update", "False").ToLower() == "true";

                    logger.Info($@"Bitrate_RSA: {oValRSA} <--> {nValRSA}");
                    // Copies only when the values differ and the flag is set; the value goes into
                    // Wert and the local Update attribute receives True, the flag's string form.
                    // Every other case, including equal values with the flag set, passes the local
                    // Update attribute an empty string with false as the last argument.
                    if (oValRSA != nValRSA && nUpdRSA)
                    {
                        logger.Info($"Aktualisiere Bitrate RSA...{nValRSA}");
                        localConfig.SetConfigValue("Bitrate_RSA", "Wert", nValRSA);
                        localConfig.SetConfigValue("Bitrate_RSA", "Update", nUpdRSA.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("Bitrate_RSA", "Update", string.Empty, false);
                    }

                    logger.Info($@"Bitrate_AES: {oValAES} < --> {nValAES}");
                    if (oValAES != nValAES && nUpdAES)
                    {
                        logger.Info($"Aktualisiere Bitrate AES...{nValAES}");
                        localConfig.SetConfigValue("Bitrate_AES", "Wert", nValAES);
                        localConfig.SetConfigValue("Bitrate_AES", "Update", nUpdAES.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("Bitrate_AES", "Update", string.Empty, false);
                    }

                    logger.Info($@"Bitrate_SHA: {oValSHA} <--> {nValSHA}");
                    if (oValSHA != nValSHA && nUpdSHA)
                    {
                        logger.Info($"Aktualisiere Bitrate SHA...{nValSHA}");
                        localConfig.SetConfigValue("Bitrate_SHA", "Wert", nValSHA);
                        localConfig.SetConfigValue("Bitrate_SHA", "Update", nUpdSHA.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("Bitrate_SHA", "Update", string.Empty, false);
                    }
                }

                // Update Einsender
                {
                    // Einsender and each single-value key after it, up to ArchivTimestamp, apply
                    // the bitrate rule on their own. Local A against incoming B with Update True
                    // copies B and marks True. Incoming B with Update False, or incoming A, keeps
                    // A and takes the else branch.
                    var oVal = localConfig.GetConfigValue("Einsender");
                    var nVal = updateConfig.GetConfigValue("Einsender");
                    var nUpd = updateConfig.GetConfigValue("Einsender", "Update", "False").ToLower() == "true";
                    logger.Info($@"Einsender: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere Einsender...{nVal}");
                        localConfig.SetConfigValue("Einsender", "Wert", nVal);
                        localConfig.SetConfigValue("Einsender", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("Einsender", "Update", string.Empty, false);
                    }
                }

                // Update Passwort
                {
                    var oVal = localConfig.GetConfigValue("Passwort");
                    var nVal = updateConfig.GetConfigValue("Passwort");
                    var nUpd = updateConfig.GetConfigValue("Passwort", "Update", "False").ToLower() == "true";
                    // Only the key name is logged, and the update message below carries no value,
                    // unlike the other keys.
                    logger.Info(@"Passwort: ");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info("Aktualisiere Passwort...");
                        localConfig.SetConfigValue("Passwort", "Wert", nVal);
                        localConfig.SetConfigValue("Passwort", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("Passwort", "Update", string.Empty, false);
                    }
                }

                // Update SavePfad
                {
                    // Paths are compared as plain strings, so C:\Data and C:\Data\ count as
                    // different and are copied when flagged.
                    var oVal = localConfig.GetConfigValue("SavePfad");
                    var nVal = updateConfig.GetConfigValue("SavePfad");
                    var nUpd = updateConfig.GetConfigValue("SavePfad", "Update", "False").ToLower() == "true";
                    logger.Info($@"SavePfad: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere SavePfad...{nVal}");
                        localConfig.SetConfigValue("SavePfad", "Wert", nVal);
                        localConfig.SetConfigValue("SavePfad", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("SavePfad", "Update", string.Empty, false);
                    }
                }

                // Update ArchivPfad
                {
                    var oVal = localConfig.GetConfigValue("ArchivPfad");
                    var nVal = updateConfig.GetConfigValue("ArchivPfad");
                    var nUpd = updateConfig.GetConfigValue("ArchivPfad", "Update", "False").ToLower() == "true";
                    logger.Info($@"ArchivPfad: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere ArchivPfad...{nVal}");
                        localConfig.SetConfigValue("ArchivPfad", "Wert", nVal);
                        localConfig.SetConfigValue("ArchivPfad", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("ArchivPfad", "Update", string.Empty, false);
                    }
                }

                // Update ArchivDauer
                {
                    // Values are compared as text, so 30 and 030 differ and the incoming one is
                    // copied when flagged.
                    var oVal = localConfig.GetConfigValue("ArchivDauer");
                    var nVal = updateConfig.GetConfigValue("ArchivDauer");
                    var nUpd = updateConfig.GetConfigValue("ArchivDauer", "Update", "False").ToLower() == "true";
                    logger.Info($@"ArchivDauer: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere ArchivDauer...{nVal}");
                        localConfig.SetConfigValue("ArchivDauer", "Wert", nVal);
                        localConfig.SetConfigValue("ArchivDauer", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("ArchivDauer", "Update", string.Empty, false);
                    }
                }

                // Update LogPfad
                {
                    // An empty incoming value that differs is passed to the setter like any other
                    // when the flag is set.
                    var oVal = localConfig.GetConfigValue("LogPfad");
                    var nVal = updateConfig.GetConfigValue("LogPfad");
                    var nUpd = updateConfig.GetConfigValue("LogPfad", "Update", "False").ToLower() == "true";
                    logger.Info($@"LogPfad: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere LogPfad...{nVal}");
                        localConfig.SetConfigValue("LogPfad", "Wert", nVal);
                        localConfig.SetConfigValue("LogPfad", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("LogPfad", "Update", string.Empty, false);
                    }
                }

                // Update FileDelete
                {
                    var oVal = localConfig.GetConfigValue("FileDelete");
                    var nVal = updateConfig.GetConfigValue("FileDelete");
                    var nUpd = updateConfig.GetConfigValue("FileDelete", "Update", "False").ToLower() == "true";
                    logger.Info($@"FileDelete: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere FileDelete...{nVal}");
                        localConfig.SetConfigValue("FileDelete", "Wert", nVal);
                        localConfig.SetConfigValue("FileDelete", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("FileDelete", "Update", string.Empty, false);
                    }
                }

                // Update AutoUpdate
                {
                    // The value is copied as text without any check of its form, so whatever the
                    // incoming file holds is written when flagged.
                    var oVal = localConfig.GetConfigValue("AutoUpdate");
                    var nVal = updateConfig.GetConfigValue("AutoUpdate");
                    var nUpd = updateConfig.GetConfigValue("AutoUpdate", "Update", "False").ToLower() == "true";
                    logger.Info($@"AutoUpdate: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere AutoUpdate...{nVal}");
                        localConfig.SetConfigValue("AutoUpdate", "Wert", nVal);
                        localConfig.SetConfigValue("AutoUpdate", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("AutoUpdate", "Update", string.Empty, false);
                    }
                }

                // Update Proxy
                {
                    var oVal = localConfig.GetConfigValue("Proxy");
                    var nVal = updateConfig.GetConfigValue("Proxy");
                    var nUpd = updateConfig.GetConfigValue("Proxy", "Update", "False").ToLower() == "true";
                    logger.Info($@"Proxy: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere Proxy...{nVal}");
                        localConfig.SetConfigValue("Proxy", "Wert", nVal);
                        localConfig.SetConfigValue("Proxy", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("Proxy", "Update", string.Empty, false);
                    }
                }

                // Update LabLogo
                {
                    var oVal = localConfig.GetConfigValue("LabLogo");
                    var nVal = updateConfig.GetConfigValue("LabLogo");
                    var nUpd = updateConfig.GetConfigValue("LabLogo", "Update", "False").ToLower() == "true";
                    logger.Info($@"LabLogo: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere LabLogo...{nVal}");
                        localConfig.SetConfigValue("LabLogo", "Wert", nVal);
                        localConfig.SetConfigValue("LabLogo", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("LabLogo", "Update", string.Empty, false);
                    }
                }

                // Update LogLevel
                {
                    var oVal = localConfig.GetConfigValue("LogLevel");
                    var nVal = updateConfig.GetConfigValue("LogLevel");
                    var nUpd = updateConfig.GetConfigValue("LogLevel", "Update", "False").ToLower() == "true";
                    logger.Info($@"LogLevel: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere LogLevel...{nVal}");
                        localConfig.SetConfigValue("LogLevel", "Wert", nVal);
                        localConfig.SetConfigValue("LogLevel", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("LogLevel", "Update", string.Empty, false);
                    }
                }

                // Update RemoteMaintenance
                {
                    var oVal = localConfig.GetConfigValue("RemoteMaintenance");
                    var nVal = updateConfig.GetConfigValue("RemoteMaintenance");
                    var nUpd = updateConfig.GetConfigValue("RemoteMaintenance", "Update", "False").ToLower() == "true";
                    logger.Info($@"RemoteMaintenance: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere RemoteMaintenance...{nVal}");
                        localConfig.SetConfigValue("RemoteMaintenance", "Wert", nVal);
                        localConfig.SetConfigValue("RemoteMaintenance", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("RemoteMaintenance", "Update", string.Empty, false);
                    }
                }

                // Update RenameLDT2Name
                {
                    var oVal = localConfig.GetConfigValue("RenameLDT2Name");
                    var nVal = updateConfig.GetConfigValue("RenameLDT2Name");
                    var nUpd = updateConfig.GetConfigValue("RenameLDT2Name", "Update", "False").ToLower() == "true";
                    logger.Info($@"RenameLDT2Name: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere RenameLDT2Name...{nVal}");
                        localConfig.SetConfigValue("RenameLDT2Name", "Wert", nVal);
                        localConfig.SetConfigValue("RenameLDT2Name", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("RenameLDT2Name", "Update", string.Empty, false);
                    }
                }

                // Update ArchivTimestamp
                {
                    // This is the last single-value key. In the two-attribute nodes below, one
                    // flag covers two values.
                    var oVal = localConfig.GetConfigValue("ArchivTimestamp");
                    var nVal = updateConfig.GetConfigValue("ArchivTimestamp");
                    var nUpd = updateConfig.GetConfigValue("ArchivTimestamp", "Update", "False").ToLower() == "true";
                    logger.Info($@"ArchivTimestamp: {oVal} <--> {nVal}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere ArchivTimestamp...{nVal}");
                        localConfig.SetConfigValue("ArchivTimestamp", "Wert", nVal);
                        localConfig.SetConfigValue("ArchivTimestamp", "Update", nUpd.ToString());
                    }
                    else
                    {
                        localConfig.SetConfigValue("ArchivTimestamp", "Update", string.Empty, false);
                    }
                }

                // Update LaborInfoSecure
                {
                    // Signatur and P_K are checked separately but share the flag of the incoming
                    // LaborInfoSecure node. The comparison logs show only the first 25 characters
                    // through Shorten, while the update messages print the full new value.
                    var oValS = localConfig.GetConfigValue("LaborInfoSecure", "Signatur");
                    var nValS = updateConfig.GetConfigValue("LaborInfoSecure", "Signatur");
                    var oValK = localConfig.GetConfigValue("LaborInfoSecure", "P_K");
                    var nValK = updateConfig.GetConfigValue("LaborInfoSecure", "P_K");
                    var nUpd = updateConfig.GetConfigValue("LaborInfoSecure", "Update", "False").ToLower() == "true";
                    logger.Info($@"LaborInfoSecure: {Shorten(oValS)} <--> {Shorten(nValS)}");
                    if (oValS != nValS && nUpd)
                    {
                        logger.Info($"Aktualisiere LaborInfoSecure Signatur...{nValS}");
                        localConfig.SetConfigValue("LaborInfoSecure", "Signatur", nValS);
                        localConfig.SetConfigValue("LaborInfoSecure", "Update", nUpd.ToString());
                    }
                    else
                    {
                        // With the flag off or the signature unchanged, the marker is emptied
                        // here, and the P_K step below may set it again.
                        localConfig.SetConfigValue("LaborInfoSecure", "Update", string.Empty, false);
                    }
                    // When the signature was copied but P_K is equal, the Update marker the
                    // signature step has just set stays.
                    logger.Info($@"LaborInfoSecure: {Shorten(oValK)} <--> {Shorten(nValK)}");
                    // Trace with the flag set: a changed signature with equal P_K copies only the
                    // signature and keeps True. An equal signature with changed P_K copies only
                    // P_K and sets True. Both equal empties the marker twice. With the flag off
                    // nothing is copied and the marker was already emptied above.
                    if (oValK != nValK && nUpd)
                    {
                        logger.Info($"Aktualisiere LaborInfoSecure P_K...{nValK}");
                        localConfig.SetConfigValue("LaborInfoSecure", "P_K", nValK);
                        localConfig.SetConfigValue("LaborInfoSecure", "Update", nUpd.ToString());
                    }
                    else if (oValS == nValS)
                    {
                        localConfig.SetConfigValue("LaborInfoSecure", "Update", string.Empty, false);
                    }
                }

                // Update LaborInfo
                {
                    // KundenRTF and KundenNr share the incoming LaborInfo flag, and each is copied
                    // only if it differs on its own.
                    var oVal = localConfig.GetConfigValue("LaborInfo", "KundenRTF");
                    var nVal = updateConfig.GetConfigValue("LaborInfo", "KundenRTF");
                    var oValK = localConfig.GetConfigValue("LaborInfo", "KundenNr");
                    var nValK = updateConfig.GetConfigValue("LaborInfo", "KundenNr");
                    var nUpd = updateConfig.GetConfigValue("LaborInfo", "Update", "False").ToLower() == "true";
                    logger.Info($@"LaborInfo/KundenRTF: {Shorten(oVal)} <--> {Shorten(nVal)}");
                    if (oVal != nVal && nUpd)
                    {
                        logger.Info($"Aktualisiere LaborInfo KundenRTF...{nVal}");
                        localConfig.SetConfigValue("LaborInfo", "KundenRTF", nVal);
                        localConfig.SetConfigValue("LaborInfo", "Update", nUpd.ToString());
                        logger.Info($"Aktualisiere LaborInfoSecure Signatur...{updateConfig.GetConfigValue("LaborInfoSecure", "Signatur")}");
                        // Because this block runs after LaborInfoSecure, these copies replace
                        // whatever that block kept, regardless of the LaborInfoSecure flag. The
                        // LaborInfoSecure Update marker is left untouched.
                        localConfig.SetConfigValue("LaborInfoSecure", "Signatur", updateConfig.GetConfigValue("LaborInfoSecure", "Signatur"));
                        logger.Info($"Aktualisiere LaborInfoSecure P_K...{updateConfig.GetConfigValue("LaborInfoSecure", "P_K")}");
                        localConfig.SetConfigValue("LaborInfoSecure", "P_K", updateConfig.GetConfigValue("LaborInfoSecure", "P_K"));
                    }
                    else
                    {
                        localConfig.SetConfigValue("LaborInfo", "Update", string.Empty, false);
                    }
                    logger.Info($@"LaborInfo/KundenNr: {oValK} <--> {nValK}");
                    // Mirrors the signature logic: with KundenRTF copied and KundenNr equal, the
                    // else-if is skipped and the True marker stays. When both changed, the
                    // signature pair is written twice with the same values.
                    if (oValK != nValK && nUpd)
                    {
                        logger.Info($"Aktualisiere LaborInfo KundenNr...{nValK}");
                        localConfig.SetConfigValue("LaborInfo", "KundenNr", nValK);
                        localConfig.SetConfigValue("LaborInfo", "Update", nUpd.ToString());
                        logger.Info($"Aktualisiere LaborInfoSecure Signatur...{updateConfig.GetConfigValue("LaborInfoSecure", "Signatur")}");
                        localConfig.SetConfigValue("LaborInfoSecure", "Signatur", updateConfig.GetConfigValue("LaborInfoSecure", "Signatur"));
                        logger.Info($"Aktualisiere LaborInfoSecure P_K...{updateConfig.GetConfigValue("LaborInfoSecure", "P_K")}");
                        localConfig.SetConfigValue("LaborInfoSecure", "P_K", updateConfig.GetConfigValue("LaborInfoSecure", "P_K"));
                    }
                    else if (oVal == nVal)
                    {
                        localConfig.SetConfigValue("LaborInfo", "Update", string.Empty, false);
                    }
                }

                // Einfügungen neuer Variablen (appSettings) vornehmen
                var nodes = updateConfig.GetUserConfigNodes();
                // Walks every node the update editor returns and every attribute on it, including
                // the name attribute. Each node needs a name attribute, because its InnerText
                // addresses the key and reading it from a missing attribute throws.
                foreach (XmlNode node in nodes)
                {
                    foreach (XmlNode attribute in node.Attributes)
                    {
                        // Only attributes whose local value is null or empty are added, so
                        // non-empty local values are never overwritten here. Because this runs
                        // after the blocks above, it sees the local values as they left them. An
                        // incoming node X carrying Wert and Update adds both when local X lacks
                        // them, and adds nothing when both are set.
                        if (string.IsNullOrEmpty(localConfig.GetConfigValue(node.Attributes["name"].InnerText, attribute.Name)))
                        {
                            logger.Info($@"Einfügen (Update): {node.Attributes["name"].InnerText} - {attribute.Name} - {attribute.Value}");
                            localConfig.AddConfigValue(node.Attributes["name"].InnerText, attribute.Name, attribute.Value);
                        }
                    }
                }

                #endregion
                logger.Info("Speichere Konfiguration.");
                // This is the only save; if any earlier step throws, it is not reached in this
                // call.
                localConfig.SaveConfig();
                logger.Info("Beende Standard-Update...");
                return updateSuccess;
            }
            catch (Exception ex)
            {
                // Logged with this class's message and rethrown unchanged, so the caller receives
                // the original exception.
                logger.Fatal(ErrorMessage, ex);
                throw;
            }
        }

        /// <summary>
        /// Kürzt einen Wert für die Protokollierung auf höchstens 25 Zeichen
        /// </summary>
        private static string Shorten(string value)
        {
            // Null and values of up to 25 characters come back unchanged, and a null logs as empty
            // text; a 40-character signature is cut to its first 25.
            if (value == null || value.Length <= 25)
                return value;
            return value.Substring(0, 25);
        }

        #endregion
    }
}
