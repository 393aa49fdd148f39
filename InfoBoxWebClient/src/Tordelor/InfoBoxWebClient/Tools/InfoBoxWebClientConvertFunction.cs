/*
 * Runs the client side of an encrypted session with a remote service: it opens a session on
 * demand, then fetches lab info, data files and software updates, uploads logs and logs out.
 * InitKeyForSent sends an RSA public key with AES-encrypted credentials and stores the session id,
 * AES key and IV the server returns. Each request method calls it first, then loads the one shared
 * InfoBoxContainer with its request and passes it to DoFunctionString, which encrypts, sends
 * through ServiceClient and decrypts. The static InfoBoxCrypt marks an open session for every
 * instance and is cleared on failed logins, on logout and in several error paths. Updates run
 * through CheckForUpdate, VersionCheck, GetUpdate into updates/tmp, and StartUpdate, which
 * launches the updater.
 */
namespace Tordelor.InfoBoxWebClient.Tools
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Windows.Forms;

    using global::Tordelor.InfoBoxWebClient.Service2InfoBox;

    using global::Tordelor.InfoBoxWebClient.Helpers.Tools;

    using SimpleDialog;

    using ApplicationException = System.ApplicationException;

    /// <summary>
    /// Owns one service client and one lazily created config, and reuses a single request container
    /// for every call. Each request follows a fixed order: key exchange, then loading the
    /// container, then sending.
    /// </summary>
    internal class InfoBoxWebClientConvertFunction : IDisposable
    {
        /// <summary>
        /// Shared by all instances. Null means no session keys exist, so the next InitKeyForSent
        /// logs in anew. It is assigned before the key request is sent, which lets the nested
        /// InitKeyForSent call inside DoFunctionString return at once instead of starting a second
        /// exchange.
        /// </summary>
        private static InfoBoxCrypt infoBoxCrypt;

        /// <summary>
        /// Created on first read of ClientConfig and released by Dispose when present.
        /// </summary>
        private InfoBoxWebClientConfig infoBoxWebClientConfig;

        /// <summary>
        /// Key sizes after clamping in the constructor; they are reused each time a new
        /// InfoBoxCrypt is built for a fresh login.
        /// </summary>
        private readonly int rsaCryptKeySize;
        private readonly int aesCryptKeySize;
        private readonly int shaCryptKeySize;
        /// <summary>
        /// Transport for every request; DoFunctionString is the only method here that sends through
        /// it, and Dispose releases it.
        /// </summary>
        private ServiceClient service2Client = new ServiceClient();
        /// <summary>
        /// Single request and answer holder. Each Set2... call rewrites it for the next request,
        /// and answers are written back into TypeXmlString. A login started between loading it and
        /// sending it would therefore replace the pending request.
        /// </summary>
        private readonly InfoBoxContainer infoBoxContainer = new InfoBoxContainer();
        /// <summary>
        /// Password of the current login. It stays set after login because FilesDownload sends it
        /// again inside the file request.
        /// </summary>
        private string userPasswordPrompt = string.Empty;

        /// <summary>
        /// Makes Dispose(bool) release members only on its first call.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Passes the defaults, which the other constructor keeps unchanged.
        /// </summary>
        public InfoBoxWebClientConvertFunction()
            : this(ClientToolbox.DefaultRsaKeySize, ClientToolbox.DefaultAesKeySize, ClientToolbox.DefaultShaKeySize)
        {
        }

        /// <summary>
        /// Each length below its ClientToolbox default is raised to that default and larger values
        /// are kept. For example, if the RSA default were 2048, passing 1024 would store 2048 and
        /// passing 4096 would store 4096.
        /// </summary>
        public InfoBoxWebClientConvertFunction(int rsaCryptKeyLength, int aesCryptKeyLength, int shaCryptKeyLength)
        {
            // the key lengths are stored here as initialized so they can be reused to refresh the RSA-keys
            if (rsaCryptKeyLength < ClientToolbox.DefaultRsaKeySize) this.rsaCryptKeySize = ClientToolbox.DefaultRsaKeySize;
            else this.rsaCryptKeySize = rsaCryptKeyLength;
            if (aesCryptKeyLength < ClientToolbox.DefaultAesKeySize) this.aesCryptKeySize = ClientToolbox.DefaultAesKeySize;
            else this.aesCryptKeySize = aesCryptKeyLength;
            if (shaCryptKeyLength < ClientToolbox.DefaultShaKeySize) this.shaCryptKeySize = ClientToolbox.DefaultShaKeySize;
            else this.shaCryptKeySize = shaCryptKeyLength;
        }

        /// <summary>
        /// Follows the dispose pattern with managed members only, released on the first call with
        /// disposing true. The static InfoBoxCrypt is not touched, so session keys survive the
        /// disposal of this instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // The config is disposed only if ClientConfig created one or a caller set one.
                    this.infoBoxWebClientConfig?.Dispose();
                    ((IDisposable)this.service2Client).Dispose();
                }

                this.disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie Bereinigungscode in der Methode "Dispose(bool disposing)" ein.
            this.Dispose(true);
        }

        /// <summary>
        /// Gets the client config.
        /// </summary>
        public InfoBoxWebClientConfig ClientConfig
        {
            // Never returns null: a null field, including one set to null through the setter, is
            // replaced by a new default config on read.
            get
            {
                if (this.infoBoxWebClientConfig == null)
                {
                    this.infoBoxWebClientConfig = new InfoBoxWebClientConfig();
                }

                return this.infoBoxWebClientConfig;
            }

            // Replaces the config without disposing the previous one; Dispose later releases only
            // the config held at that time.
            set
            {
                this.infoBoxWebClientConfig = value;
            }
        }

        /// <summary>
        /// Initializes the key for sent.
        /// </summary>
        /// <returns>The message.</returns>
        private string InitKeyForSent()
        {
            // Returns an empty string when a session key already exists or was just negotiated,
            // otherwise a message. That message is one of the fixed codes PASSWORD_ERROR or
            // KEY_ERROR, the server's USER text, or an exception message. Callers treat any
            // non-empty value as failure.
            try
            {
                // Only when no session exists does the method contact the server; with a session
                // open it returns empty at once.
                if (infoBoxCrypt == null)
                {
                    // A configured password is used without prompting; only an empty one opens the
                    // input dialog.
                    this.userPasswordPrompt = this.ClientConfig.ParamPasswort;

                    if (string.IsNullOrEmpty(this.userPasswordPrompt))
                    {
                        // The dialog writes straight into the field, so the entered password is
                        // kept for later requests of this instance.
                        TordelorMessageBox.ShowPasswordInputDialog("Passwort eingeben", "Bitte geben Sie Ihr Passwort ein", string.Empty, out this.userPasswordPrompt, InputBoxResultType.Any);

                        // An empty or cancelled entry stops before any key is generated, so
                        // infoBoxCrypt stays null and the next call prompts again.
                        if (string.IsNullOrEmpty(this.userPasswordPrompt))
                        {
                            TordelorMessageBox.ShowError("Sie müssen für den Datenabruf ein Passwort angeben! Der Abruf wird abgebrochen.");

                            return "PASSWORD_ERROR";
                        }
                    }

                    ClientToolbox.Logger.Info("Neuen Public-key generieren und senden...");

                    // Assigned to the static field before the request is sent. DoFunctionString
                    // calls InitKeyForSent again, and that nested call sees a non-null
                    // infoBoxCrypt and returns empty instead of recursing.
                    infoBoxCrypt = new InfoBoxCrypt(this.rsaCryptKeySize, this.aesCryptKeySize, this.shaCryptKeySize);
                    // Until the server answers, AES uses the internal key for the configured
                    // length, so the credentials below are encrypted with it. The session key
                    // replaces it after the reply.
                    infoBoxCrypt.AesKey = ClientToolbox.GetInternalAesKeyOfLength(this.aesCryptKeySize);

                    List<string> key2InfoboxGet;

                    var dateTimeTicks = DateTime.Now.Ticks.ToString();
                    // Joins time, sender and password with |||, in that order, before encryption.
                    var enc2Buffer = dateTimeTicks + "|||" + this.ClientConfig.ParamEinsender + "|||" + this.userPasswordPrompt;
                    // The signature covers the ticks followed by the buffer, which already starts
                    // with the ticks, so they appear twice. With ticks 638000, sender S and
                    // password P, the signed text is 638000638000|||S|||P.
                    var checkSum = infoBoxCrypt.Signature(dateTimeTicks + enc2Buffer);

                    // Builds a plain-text description of the client for the key request: app
                    // version, OS platform, service pack and version string, one tab-separated
                    // entry per line.
                    var client = new StringBuilder(string.Empty);
                    client.AppendLine("webClient\t\t" + this.ClientConfig.AppVersion);
                    client.AppendLine("Plattform\t\t" + Environment.OSVersion.Platform);
                    client.AppendLine("Service Pack\t" + Environment.OSVersion.ServicePack);
                    client.Append("Version\t\t" + Environment.OSVersion.VersionString);

                    // Only the first element of the AES output goes into the request, together
                    // with the public key, the three key sizes, the plain ticks, the signature and
                    // the client description.
                    this.infoBoxContainer.Set2KeyGet(infoBoxCrypt.PublicKey, this.rsaCryptKeySize, this.aesCryptKeySize, this.shaCryptKeySize, infoBoxCrypt.EncryptAes(enc2Buffer)[0], dateTimeTicks, checkSum, client.ToString());
                    // For a KEY_GET container DoFunctionString sends the text without session
                    // encryption and returns the raw answer list, which is RSA-decrypted below.
                    key2InfoboxGet = this.DoFunctionString(this.infoBoxContainer);
                    if (key2InfoboxGet.Count == 0)
                    {
                        // no keys were exchanged; the next call logs in anew
                        infoBoxCrypt = null;
                        return "KEY_ERROR";
                    }

                    // Decrypts the answer with the key pair generated above and loads it back into
                    // the shared container, replacing the key request.
                    this.infoBoxContainer.TypeXmlString = infoBoxCrypt.DecryptRsa(key2InfoboxGet, false);
                    // An optional LOGLEVEL value changes the client's log level before the session
                    // values are read.
                    var newLogLevel = this.infoBoxContainer.GetValue("LOGLEVEL");
                    if (!string.IsNullOrEmpty(newLogLevel))
                    {
                        ClientToolbox.Logger.Debug("Setze Log-Level " + newLogLevel);
                        ClientToolbox.SetLogLevel(ClientToolbox.GetCheckedLogLevelCode(this.infoBoxContainer.GetValue("LOGLEVEL")));
                    }

                    // Stores the session id, AES key and IV in the config. The id is then appended
                    // to each encrypted request, and a non-zero id is what makes Logout contact
                    // the server.
                    this.ClientConfig.SessionId = this.infoBoxContainer.GetValueNum("SID");
                    this.ClientConfig.SessionAesKey = this.infoBoxContainer.GetValue("AES_KEY");
                    this.ClientConfig.SessionAesIv = this.infoBoxContainer.GetValue("AES_IV");
                    // From here on EncryptAes and DecryptAes use the session key and IV.
                    infoBoxCrypt.AesKey = new[] { this.ClientConfig.SessionAesKey, this.ClientConfig.SessionAesIv };
                    // A non-empty USER value is the server's rejection text. The session values
                    // above are already stored when it is returned to the caller as the error
                    // message.
                    string newUserPassword = this.infoBoxContainer.GetValue("USER");

                    if (!string.IsNullOrEmpty(newUserPassword))
                    {
                        // benutzer ist unbekannt, passwort hat nicht gepasst; der nächste Aufruf meldet sich neu an
                        infoBoxCrypt = null;
                        return newUserPassword;
                    }

                    // The server's feature licence is applied only when it differs from the
                    // FeatureLicense app setting. It is written to FeatureLicense.txt in the
                    // current working directory.
                    var featLi = this.infoBoxContainer.GetValue("FEATURE_LICENSE");

                    if (featLi != AssemblyConfig.GetAppSettingFor("FeatureLicense", string.Empty))
                    {
                        // Activates the parsed licence before the file write, so a failed write is
                        // only logged and the licence still applies for this run.
                        FeatureLicense.Active = FeatureLicense.Read(featLi);
                        try
                        {
                            File.WriteAllText("FeatureLicense.txt", featLi);
                            ClientToolbox.Logger.Debug("Feature-Lizenz aktualisiert.");
                        }
                        catch (Exception ex)
                        {
                            ClientToolbox.Logger.Debug(ex.Message);
                            ClientToolbox.Logger.Debug("Feature-Lizenz konnte nicht aktualisiert werden.");
                        }
                    }
                }

                // Also the result when a session already existed at entry.
                return string.Empty;
            }
            catch (Exception ex)
            {
                // Logout runs before the session fields are reset, so with a non-zero SessionId it
                // still tries to end the server session. Afterwards the keys and session values
                // are cleared, so the next call starts a fresh login.
                this.Logout();
                infoBoxCrypt = null;
                this.ClientConfig.SessionId = 0;
                this.ClientConfig.SessionAesKey = string.Empty;
                this.ClientConfig.SessionAesIv = string.Empty;
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());

                // The exception message becomes the error string, which callers treat as a failed
                // key exchange.
                return ex.Message;
            }
        }

        /// <summary>
        /// Does the function string.
        /// </summary>
        /// <param name = "container">The container.</param>
        /// <returns>The function string.</returns>
        private List<string> DoFunctionString(InfoBoxContainer container)
        {
            // Sends the request held in container and returns the answer list. On any failure it
            // returns an empty list, so callers test Count rather than catching.
            try
            {
                // Ensures a session exists; for the KEY_GET request issued from InitKeyForSent
                // this returns empty at once because infoBoxCrypt is already set. Callers still
                // call InitKeyForSent themselves before loading the container, because a login
                // started here would overwrite the request they loaded.
                var keyForSend = this.InitKeyForSent();
                if (!string.IsNullOrEmpty(keyForSend))
                {
                    // fehler beim senden der schlüssel
                    throw new ApplicationException("Die Schlüssel konnten nicht initialisiert werden!");
                }

                string soapString = container.TypeXmlString;

                var list2Send = new List<string>();
                // A KEY_GET request is sent as its text alone. Every other request is
                // AES-encrypted with the session key and gets the session id appended as the last
                // list element.
                if (container.Container == StructsEnumCodes.Container.KEY_GET)
                {
                    list2Send.Add(soapString);
                }
                else
                {
                    list2Send = infoBoxCrypt.EncryptAes(soapString);

                    // BitConverter writes the id in the machine's byte order, with the byte count
                    // of the id's type, and the bytes are turned into text before sending.
                    byte[] bufferBytes = BitConverter.GetBytes(this.ClientConfig.SessionId);
                    list2Send.Add(TordelorConvert.ByteArray2TextString(ref bufferBytes));
                }

                List<string> result;
                if (container.Container == StructsEnumCodes.Container.KEY_GET)
                {
                    result = this.service2Client.DoFunctionString(list2Send);
                }
                else
                {
                    // Only the first returned element is AES-decrypted and any further elements
                    // are dropped; an empty answer leaves result empty.
                    List<string> resultEncrypted = this.service2Client.DoFunctionString(list2Send);

                    result = new List<string>();
                    if (resultEncrypted.Count > 0)
                    {
                        result.Add(infoBoxCrypt.DecryptAes(resultEncrypted[0], false));
                    }
                }

                // An empty answer shows an error box, but the empty list is still returned to the
                // caller.
                if (result == null || result.Count == 0)
                {
                    TordelorMessageBox.ShowError("Übertragungsfehler! Bitte versuchen Sie es erneut.", "Übertragungsfehler", MessageBoxButtons.OK);
                }

                return result;
            }
            catch (Exception ex)
            {
                // a failed logout ends the session in Logout itself and logs out no further
                if (container.Container != StructsEnumCodes.Container.LOGOUT)
                {
                    this.Logout();
                }

                // Failures are reported through ExceptionHandler and become an empty list for the
                // caller.
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());

                return new List<string>();
            }
        }

        /// <summary>
        /// Versions check.
        /// </summary>
        /// <param name = "fileVersions">The file versions.</param>
        /// <returns><c>true</c>, if check was versioned, <c>false</c> otherwise.</returns>
        private bool VersionCheck(ref Dictionary<string, string> fileVersions)
        {
            // Returns true when the server reports a newer main program, a newer config version,
            // or a newer version of any file the client also has. fileVersions is updated in place
            // with the server's values, so the caller sees them afterwards.
            var result = false;
            try
            {
                // Loads the client's versions into the shared container. CheckForUpdate has
                // already opened the session, so DoFunctionString sends this request and does not
                // start a login.
                this.infoBoxContainer.Set2Version(fileVersions);
                var version2InfoBoxPost = this.DoFunctionString(this.infoBoxContainer);

                if (version2InfoBoxPost.Count == 0)
                {
                    throw new Exception("Die Programmversion auf dem Server konnte nicht ermittelt werden! Versuchen Sie es bitte erneut.");
                }

                // make a collection of anser ...
                this.infoBoxContainer.TypeXmlString = version2InfoBoxPost[0];

                // get webClient version and if not same then...
                var clientVersion = new System.Version(fileVersions[ClientToolbox.InfoWebClientExe]);
                // System.Version parses dotted numbers and throws on empty or malformed text. That
                // throw lands in the catch with result still false.
                var serverVersion = new System.Version(this.infoBoxContainer.GetValue("VERS"));
                var clientConfigVersion = new System.Version(fileVersions["ConfigVersion"]);
                var serverConfigVersion = new System.Version(this.infoBoxContainer.GetValue("VERSCONF"));

                // zuerst die version der hauptapp, dann die versionen der dlls
                if (serverVersion > clientVersion || serverConfigVersion > clientConfigVersion)
                {
                    // main app or config is not up to date
                    result = true;
                }
                else
                {
                    var answerVersionDic = new Dictionary<string, string>();

                    string[] versionPairs = this.infoBoxContainer.GetValue("FILE").Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    string[] equalSplit = { "=" };
                    foreach (var val in versionPairs)
                    {
                        string[] keyValue = val.Split(equalSplit, StringSplitOptions.RemoveEmptyEntries);
                        if (keyValue.Length > 1)
                        {
                            answerVersionDic[keyValue[0]] = keyValue[1];
                        }
                    }

                    foreach (var answerFile in answerVersionDic)
                    {
                        if (fileVersions.ContainsKey(answerFile.Key))
                        {
                            // die datei kommt beim Client vor
                            var clientFileVersion = new System.Version(fileVersions[answerFile.Key]);
                            var serverFileVersion = new System.Version(answerFile.Value);

                            if (serverFileVersion > clientFileVersion)
                            {
                                // Dll is not up to date...
                                result = true;
                                break;
                            }
                        }
                    }
                }

                fileVersions[ClientToolbox.InfoWebClientExe] = this.infoBoxContainer.GetValue("VERS");

                fileVersions["ConfigVersion"] = this.infoBoxContainer.GetValue("VERSCONF");
                fileVersions["Signature"] = this.infoBoxContainer.GetValue("SIGN");
                if (fileVersions[ClientToolbox.InfoWebClientExe] == string.Empty) fileVersions[ClientToolbox.InfoWebClientExe] = "0.0.0.0";
                if (fileVersions["ConfigVersion"] == string.Empty) fileVersions["ConfigVersion"] = "0.0.0.0";

                this.infoBoxContainer.Set2Version(fileVersions);
                return result;
            }
            catch (Exception ex)
            {
                // On failure the result reached so far is returned, and fileVersions may still
                // hold the local values, including the local signature.
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }

            return result;
        }

        /// <summary>
        /// Gets the update.
        /// </summary>
        /// <returns><c>true</c>, if update was gotten, <c>false</c> otherwise.</returns>
        private bool GetUpdate()
        {
            // Downloads update files and writes them under updates/tmp beside the assembly.
            // Returns true once all of them are written, even if the server sent none. Returns
            // false when the assembly file is missing or any step fails.
            try
            {
                ClientToolbox.Logger.Info("Update abrufen...");

                // The running assembly's version, the configured signature and the byte length of
                // the assembly file are sent with the update request.
                var assemblyInfo = new AssemblyInfo();
                if (!File.Exists(assemblyInfo.Path))
                {
                    return false;
                }

                // get file update information from server
                List<StructsEnumCodes.ListItem> files2Write = this.DownloadUpdates(
                    assemblyInfo.Version,
                    this.ClientConfig.ParamLaborInfoSecureSignatur,
                    File.ReadAllBytes(assemblyInfo.Path).Length);

                // Creates updates and updates/tmp if missing; existing files in tmp with the same
                // names are replaced by File.WriteAllBytes.
                var updates = new DirectoryInfo(Path.Combine(assemblyInfo.Directory, "updates"));

                if (!updates.Exists)
                {
                    updates.Create();
                }

                updates = new DirectoryInfo(Path.Combine(updates.FullName, "tmp"));

                if (!updates.Exists)
                {
                    updates.Create();
                }

                ClientToolbox.Logger.Info(files2Write.Count + " Dateien in <" + updates.FullName + "> speichern:");
                foreach (StructsEnumCodes.ListItem item in files2Write)
                {
                    // Server names may contain subfolders, but a name that resolves outside tmp,
                    // such as ..\x.dll, aborts the update with an IOException. Files written
                    // before that stay on disk.
                    string writeFile = Path.GetFullPath(Path.Combine(updates.FullName, item.Name));
                    if (!IsPathInFolder(updates.FullName, writeFile))
                    {
                        throw new IOException(string.Format("Ungültiger Dateiname <{0}> im Update.", item.Name));
                    }

                    ClientToolbox.Logger.Info(string.Format("Datei <{0}>; Größe: {1}", item.Name, item.ValueBytes.Length));

                    var fileInfo = new FileInfo(writeFile);

                    // Creates any subfolder named in the item before writing.
                    ClientToolbox.CheckPathExistAndCreate(fileInfo.Directory.FullName);

                    File.WriteAllBytes(writeFile, item.ValueBytes);
                }

                return true;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }

            return false;
        }

        /// <summary>
        /// Determines whether a path lies within the given folder.
        /// </summary>
        /// <param name = "folder">The folder.</param>
        /// <param name = "path">The path.</param>
        /// <returns><c>true</c>, if the path is inside the folder, <c>false</c> otherwise.</returns>
        private static bool IsPathInFolder(string folder, string path)
        {
            // Both paths are made absolute and the folder gets a trailing separator, so
            // C:\app\tmp2\x.dll does not count as inside C:\app\tmp. The prefix test ignores case.
            var folderFull = Path.GetFullPath(folder);
            if (!folderFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                folderFull += Path.DirectorySeparatorChar;
            }

            return Path.GetFullPath(path).StartsWith(folderFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Saves the in archiv.
        /// </summary>
        /// <param name = "fileName">Name of the file.</param>
        /// <param name = "fileItem">The file item.</param>
        private void SaveInArchiv(string fileName, StructsEnumCodes.ListItem fileItem)
        {
            // Copies a file just written to ParamSavePfad into a dated folder
            // ParamArchivPfad\yyyy\MM\dd. Errors, including a missing archive root, are only
            // reported through ExceptionHandler, so the caller's loop goes on.
            try
            {
                if (!ClientToolbox.CheckPathExist(this.ClientConfig.ParamArchivPfad))
                {
                    var message = string.Format("Der Archiv-Pfad <{0}> existiert nicht!", this.ClientConfig.ParamArchivPfad);
                    throw new IOException(message);
                }

                DateTime now = DateTime.Now;
                string archivPath = Path.Combine(this.ClientConfig.ParamArchivPfad, now.ToString("yyyy"));

                archivPath = Path.Combine(archivPath, now.ToString("MM"));
                archivPath = Path.Combine(archivPath, now.ToString("dd"));

                var info = new DirectoryInfo(archivPath);
                if (!info.Exists)
                {
                    info.Create();
                }

                // With the rename option the file was saved under fileName, so that name is looked
                // up; otherwise the server's item name is used.
                string destName = fileItem.Name;
                if (fileName == this.ClientConfig.ParamRenameLDT2Name)
                {
                    destName = fileName;
                }

                ClientToolbox.Logger.Info(string.Format("Sichere Datei <{0}> ins Archiv.", destName));

                var sourceFile = new FileInfo(Path.Combine(this.ClientConfig.ParamSavePfad, destName));

                // A missing source file is skipped without any message.
                if (sourceFile.Exists)
                {
                    if (fileName == this.ClientConfig.ParamRenameLDT2Name)
                    {
                        // A renamed file is archived as timestamp.fileName.ldt, so each download
                        // under the fixed name gets its own archive name.
                        destName = string.Format("{0:" + ClientToolbox.InfoWebClientArchiveFileTimestampFormat + "}.{1}.ldt", now, fileName);
                    }

                    var destinationFile = new FileInfo(Path.Combine(archivPath, destName));

                    if (this.ClientConfig.ParamArchivTimestamp)
                    {
                        // Timestamp mode puts the time between the first two dot-separated parts
                        // of fileName, so Z01A.ldt becomes Z01A.<time>.ldt and any later parts are
                        // dropped. A name without a dot throws here and ends in the catch.
                        destName = string.Format("{0}.{1:" + ClientToolbox.InfoWebClientArchiveFileTimestampFormat + "}.{2}", fileName.Split('.')[0], now, fileName.Split('.')[1]);
                        destinationFile = new FileInfo(Path.Combine(archivPath, destName));
                    }
                    else if (destinationFile.Exists)
                    {
                        // Without timestamps an existing archive copy is deleted first, because
                        // the CopyTo below does not overwrite.
                        ClientToolbox.Logger.Warn(string.Format("Es existiert eine Datei <{0}> im Archiv. Sie wird überschrieben.", sourceFile.Name));
                        destinationFile.Delete();
                    }

                    // Throws if the target exists, as with a repeated timestamped name; the catch
                    // reports it.
                    sourceFile.CopyTo(destinationFile.FullName);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Labors the info.
        /// </summary>
        /// <returns>The info.</returns>
        public string LaborInfo()
        {
            // Opens the session before loading the container, since a login inside
            // DoFunctionString would replace the request. Returns the first answer element, or an
            // empty string when there is none or a step fails.
            try
            {
                var keyForSend = this.InitKeyForSent();
                if (!string.IsNullOrEmpty(keyForSend))
                {
                    // fehler beim senden der schlüssel
                    throw new ApplicationException("Die Labordaten konnten nicht abgerufen werden!");
                }
                this.infoBoxContainer.Set2GetLabInfo();
                List<string> list = this.DoFunctionString(this.infoBoxContainer);
                return list != null && list.Count > 0 ? list[0] : string.Empty;
            }
            catch (Exception ex)
            {
                // Any failure ends the server session before it is reported.
                this.Logout();
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
                return string.Empty;
            }
        }

        /// <summary>
        /// Sends the logs.
        /// </summary>
        /// <returns>The logs.</returns>
        public string SendLogs()
        {
            // Follows the same order as LaborInfo with the log folder path as payload. Returns the
            // first answer element, or "0" for no answer or an error.
            try
            {
                var keyForSend = this.InitKeyForSent();
                if (!string.IsNullOrEmpty(keyForSend))
                {
                    // fehler beim senden der schlüssel
                    throw new ApplicationException("Die Log-Dateien konnten nicht gesendet werden!");
                }

                this.infoBoxContainer.Set2SendLogs(ClientToolbox.LoggerPath);
                List<string> list = this.DoFunctionString(this.infoBoxContainer);
                return list != null && list.Count > 0 ? list[0] : "0";
            }
            catch (Exception ex)
            {
                this.Logout();
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
                return "0";
            }
        }

        /// <summary>
        /// Downloads the updates.
        /// </summary>
        /// <param name = "version">The version.</param>
        /// <param name = "signature">The signature.</param>
        /// <param name = "executableLength">Length of the executable.</param>
        /// <returns>List Of ListItem.</returns>
        public List<StructsEnumCodes.ListItem> DownloadUpdates(string version, string signature, int executableLength)
        {
            // Requests update files and unpacks them from the answer with FileGet until an item
            // with an empty name appears. Returns an empty list after logging out when a step
            // fails.
            try
            {
                var keyForSend = this.InitKeyForSent();
                if (!string.IsNullOrEmpty(keyForSend))
                {
                    // fehler beim senden der schlüssel
                    throw new ApplicationException("Das Update konnten nicht abgerufen werden!");
                }

                // InitKeyForSent returned empty only with infoBoxCrypt set, so its public key can
                // be read here for the request.
                this.infoBoxContainer.Set2UpdateGet(infoBoxCrypt.PublicKey, version, signature, executableLength);

                var exeFile = new List<StructsEnumCodes.ListItem>();
                StructsEnumCodes.ListItem listItem;
                List<string> updateList = this.DoFunctionString(this.infoBoxContainer);
                string updateResult = updateList.Count > 0 ? updateList[0] : string.Empty;
                var messageString = new StringBuilder();

                // The logged count is the character length of the answer text, not a line count; 0
                // means no data arrived.
                messageString.Append(updateResult.Length + " Zeile");
                if (updateResult.Length != 1) messageString.Append("n");
                messageString.Append(" in Antwort.");
                ClientToolbox.Logger.Info(messageString.ToString());

                if (!string.IsNullOrEmpty(updateResult))
                {
                    ClientToolbox.Logger.Info("Antwort entschlüsseln.");

                    this.infoBoxContainer.TypeXmlString = updateResult;
                    var i = 0;

                    while (true)
                    {
                        // FileGet reads the i-th file item from the container; an empty Name marks
                        // the end of the list.
                        listItem = this.infoBoxContainer.FileGet(i);

                        if (listItem.Name.Length == 0)
                        {
                            var resultMessage = new StringBuilder();
                            resultMessage.Append("{0} Datei");
                            if (i != 1) resultMessage.Append("en");
                            resultMessage.Append(" erhalten.");
                            // i equals the number of items found when the loop stops, e.g. 3 after
                            // items 0 to 2. The post-increment changes nothing after the break.
                            ClientToolbox.Logger.Info(string.Format(resultMessage.ToString(), i++));
                            break;
                        }

                        exeFile.Add(listItem);
                        i++;
                    }
                }
                else
                {
                    ClientToolbox.Logger.Info("Keine Daten erhalten.");
                }

                return exeFile;
            }
            catch (Exception ex)
            {
                this.Logout();
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
                return new List<StructsEnumCodes.ListItem>();
            }
        }

        /// <summary>
        /// Files the download.
        /// </summary>
        /// <param name = "dayRequest">True if requested day today</param>
        /// <returns>List Of ListItem.</returns>
        public List<StructsEnumCodes.ListItem> FilesDownload(bool dayRequest)
        {
            // Requests files for the sender, with dayRequest selecting today's data per the
            // parameter doc, and collects them the same way DownloadUpdates does. Returns an empty
            // list after logging out when a step fails.
            try
            {
                var keyForSend = this.InitKeyForSent();
                if (!string.IsNullOrEmpty(keyForSend))
                {
                    // fehler beim senden der schlüssel
                    throw new ApplicationException("Die Dateien konnten nicht abgerufen werden!");
                }

                // Sender, login password and session id go into the request, which
                // DoFunctionString then encrypts with the session key.
                this.infoBoxContainer.Set2GetFiles(this.ClientConfig.ParamEinsender, this.userPasswordPrompt, this.ClientConfig.SessionId, dayRequest);

                var fileList = new List<StructsEnumCodes.ListItem>();
                ClientToolbox.Logger.Info("Dateien abrufen...");

                StructsEnumCodes.ListItem listItem;
                List<string> getResult = this.DoFunctionString(this.infoBoxContainer);
                var messageString = new StringBuilder();

                // The logged count is the number of answer elements, which is at most one after
                // DoFunctionString.
                messageString.Append(getResult.Count + " Zeile");
                if (getResult.Count != 1) messageString.Append("n");
                messageString.Append(" in Antwort.");
                ClientToolbox.Logger.Info(messageString.ToString());

                if (getResult.Count > 0)
                {
                    ClientToolbox.Logger.Info("Dateien entschlüsseln...");

                    this.infoBoxContainer.TypeXmlString = getResult[0];
                    var i = 0;

                    while (true)
                    {
                        listItem = this.infoBoxContainer.FileGet(i);

                        if (listItem.Name.Length == 0)
                        {
                            var resultMessage = new StringBuilder();
                            resultMessage.Append("{0} Datei");
                            if (i != 1) resultMessage.Append("en");
                            resultMessage.Append(" erhalten.");
                            ClientToolbox.Logger.Info(string.Format(resultMessage.ToString(), i++));
                            break;
                        }

                        fileList.Add(listItem);
                        i++;
                    }
                }
                else
                {
                    ClientToolbox.Logger.Info("Keine Daten erhalten.");
                }

                return fileList;
            }
            catch (Exception ex)
            {
                this.Logout();
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
                return new List<StructsEnumCodes.ListItem>();
            }
        }

        /// <summary>
        /// Gets all files.
        /// </summary>
        /// <param name = "progressBar">The progress bar.</param>
        /// <param name = "dayRequest">True if requested day today</param>
        public void GetAllFiles(ProgressBar progressBar, bool dayRequest)
        {
            // Runs a full download: an optional confirmation for a day request, login, a check for
            // leftover LDT files in ParamSavePfad, the download, and writing and archiving each
            // file. Errors are reported and never rethrown, and they end the server session.
            try
            {
                // reqLDTExistance records that the user confirmed fetching despite leftover files.
                // ldtExistCheck decides whether the download runs and stays true unless the user
                // cancels or declines.
                var reqLDTExistance = false;
                var ldtExistCheck = true;

                if (dayRequest)
                {
                    DialogResult dialogResult = TordelorMessageBox.ShowQuestion("Möchten Sie wirklich (nochmal) alle Daten von heute herunterladen?", "Dateiübernahme aller Tagesdaten", MessageBoxButtons.YesNo);

                    if (dialogResult == DialogResult.No)
                    {
                        return;
                    }
                }
                // Unlike the other methods, a login failure is shown to the user with the returned
                // message itself, such as the server's USER text.
                var keyForSend = this.InitKeyForSent();
                if (!string.IsNullOrEmpty(keyForSend))
                {
                    // fehler beim senden der schlüssel
                    TordelorMessageBox.ShowError(keyForSend);
                    return;
                }
                // The progress bar is optional; on a full run it advances seven times.
                if (progressBar != null)
                {
                    progressBar.PerformStep();
                }

                if (ClientToolbox.CheckPathExist(this.ClientConfig.ParamSavePfad))
                {
                    var foundLD01Files = new List<string>(Directory.GetFiles(this.ClientConfig.ParamSavePfad, @"?01*.ld*"));
                    foundLD01Files.AddRange(Directory.GetFiles(this.ClientConfig.ParamSavePfad, @"?01*.ldt.xkm"));

                    // With CallIfLdtNo set, any leftover file blocks the download; the error is
                    // shown unless CallSilent is set and is always logged.
                    if (this.ClientConfig.CallIfLdtNo && 0 < foundLD01Files.Count)
                    {
                        var noLD01FilesErrorString = $"Im Zielpfad liegen noch LDT-Dateien! Solange diese im Ordner <{this.ClientConfig.ParamSavePfad}> sind, ist kein Abruf neuer Daten möglich.";
                        ClientToolbox.Logger.Error(noLD01FilesErrorString);
                        if (!this.ClientConfig.CallSilent)
                        {
                            TordelorMessageBox.ShowError(noLD01FilesErrorString, "Dateiübernahme", MessageBoxButtons.OK);
                        }

                        return;
                    }

                    if (progressBar != null)
                    {
                        progressBar.PerformStep();
                    }

                    // Silent mode skips both questions, so leftover files are kept and the
                    // download runs.
                    if (!this.ClientConfig.CallSilent && 0 < foundLD01Files.Count)
                    {
                        if (this.ClientConfig.ParamFileDelete)
                        {
                            var msgLDTFilesDeleteOption = new StringBuilder(string.Empty);
                            msgLDTFilesDeleteOption
                                .AppendLine("Das Löschen von LDT-Dateien vor dem Abruf ist in der Konfiguration aktiviert!")
                                .AppendLine("Sollen die Dateien wirklich vor dem Abruf gelöscht werden?")
                                .AppendLine(string.Empty)
                                .AppendLine("Hinweise:")
                                .AppendLine("   Ja:")
                                .AppendLine("      Vorhandene LDT-Dateien im Eingang werden vor dem Abruf gelöscht.")
                                .AppendLine("   Nein:")
                                .AppendLine("      Vorhandene LDT-Dateien werden nicht gelöscht, aber gleichnamige Dateien beim Abruf überschrieben.")
                                .AppendLine("   Abbrechen: ")
                                .AppendLine("      Es werden keine Dateien gelöscht und der Abruf wird abgebrochen.");

                            // Yes deletes the leftovers and downloads, and No keeps them and
                            // downloads, overwriting same-named files. Cancel keeps them and skips
                            // the download, though the progress bar still steps.
                            DialogResult dialogResult = TordelorMessageBox.ShowQuestion(
                                                                msgLDTFilesDeleteOption.ToString(),
                                                                "Löschen vor dem Abruf",
                                                                MessageBoxButtons.YesNoCancel);

                            if (dialogResult == DialogResult.Yes)
                            {
                                ClientToolbox.Logger.Warn("Vorhandene LDT-Dateien werden gelöscht...");

                                foreach (var ld01File in foundLD01Files)
                                {
                                    File.Delete(ld01File);
                                    ClientToolbox.Logger.Warn($"Datei <{ld01File}> gelöscht...");
                                }
                            }
                            else
                            if (dialogResult == DialogResult.No)
                            {
                                ldtExistCheck = true;
                                reqLDTExistance = true;
                            }
                            else
                            {
                                ldtExistCheck = false;
                                ClientToolbox.Logger.Warn("Dateiabruf wurde durch den Benutzer abgebrochen.");
                            }
                        }
                        else
                        {
                            // Without the delete option, No skips the download, and Yes downloads
                            // and marks the download as confirmed.
                            DialogResult dialogResult = TordelorMessageBox.ShowWarning("Im Zielverzeichnis liegen noch LDT-Dateien! Soll der Abruf erfolgen?", "Dateiübernahme", MessageBoxButtons.YesNo);

                            ldtExistCheck = dialogResult == DialogResult.Yes;
                            reqLDTExistance = ldtExistCheck;
                        }
                    }

                    if (progressBar != null)
                    {
                        progressBar.PerformStep();
                    }

                    if (ldtExistCheck)
                    {
                        ClientToolbox.Logger.Info("Start Dateiabruf...");

                        if (progressBar != null)
                        {
                            progressBar.PerformStep();
                        }

                        // FilesDownload calls InitKeyForSent again, which returns at once because
                        // the session was opened above.
                        var serverFileList = this.FilesDownload(dayRequest);

                        if (progressBar != null)
                        {
                            progressBar.PerformStep();
                        }

                        if (serverFileList.Count == 0)
                        {
                            ClientToolbox.Logger.Info("Keine Daten zum Abruf verfügbar");
                        }
                        else
                        {
                            if (reqLDTExistance)
                            {
                                ClientToolbox.Logger.Info("Dateiübernahme wurde trotz vorhandener LDT-Dateien im Zielverzeichnis bestätigt.");
                            }

                            var progressResultMessage = new StringBuilder();
                            progressResultMessage.Append("{0} Datei");
                            if (serverFileList.Count != 1) progressResultMessage.Append("en");
                            progressResultMessage.Append(" in <{1}> speichern...");

                            ClientToolbox.Logger.Info(string.Format(
                                progressResultMessage.ToString(),
                                serverFileList.Count,
                                this.ClientConfig.ParamSavePfad));
                        }

                        if (progressBar != null)
                        {
                            progressBar.PerformStep();
                        }

                        // Text content is written when Value is non-empty, otherwise the bytes;
                        // the logged size follows the same choice.
                        foreach (var listItem in serverFileList)
                        {
                            var fileLength = listItem.Value.Length;
                            if (fileLength == 0) fileLength = listItem.ValueBytes.Length;

                            string destName;
                            
                            // A rename name replaces the server name, and the loop stops after the
                            // first file, so later items are not written.
                            if (this.ClientConfig.ParamRenameLDT2Name.Length > 0)
                            {
                                destName = this.ClientConfig.ParamRenameLDT2Name;
                            }
                            else
                            {
                                destName = listItem.Name;
                                // A server name must be a bare file name. One with a directory
                                // part, or . or .., throws an IOException, which skips the
                                // remaining files and logs out.
                                if (destName != Path.GetFileName(destName) || destName == "." || destName == "..")
                                {
                                    throw new IOException(string.Format("Ungültiger Dateiname <{0}> in Antwort.", destName));
                                }
                            }

                            ClientToolbox.Logger.Info(string.Format("Datei {0}; Größe: {1}", destName, fileLength));

                            if (listItem.Value.Length == 0)
                            {
                                // The path is built by plain concatenation, so ParamSavePfad needs
                                // a trailing separator to match the Path.Combine lookup in
                                // SaveInArchiv. WriteAllBytes and WriteAllText replace an existing
                                // file.
                                File.WriteAllBytes(this.ClientConfig.ParamSavePfad + destName, listItem.ValueBytes);
                            }
                            else
                            {
                                File.WriteAllText(this.ClientConfig.ParamSavePfad + destName, listItem.Value);
                            }

                            // Archiving follows each write and handles its own errors, so an
                            // archive problem does not stop the loop.
                            this.SaveInArchiv(destName, listItem);
                            
                            if (this.ClientConfig.ParamRenameLDT2Name.Length > 0)
                            {
                                break;
                            }
                        }

                        if (progressBar != null)
                        {
                            progressBar.PerformStep();
                        }

                        var savedResultMessage = new StringBuilder();
                        savedResultMessage.Append("{0} Datei");
                        if (serverFileList.Count > 1) savedResultMessage.Append("en");
                        savedResultMessage.Append(" in {1} gespeichert.");

                        ClientToolbox.Logger.Info(string.Format(
                            savedResultMessage.ToString(),
                            serverFileList.Count,
                            this.ClientConfig.ParamSavePfad));


                        ClientToolbox.Logger.Info("Ende Dateiabruf...");
                    }
                }
                else
                {
                    ClientToolbox.Logger.Error($"Der Pfad <{this.ClientConfig.ParamSavePfad}> existiert nicht !");
                }
            }
            catch (Exception ex)
            {
                this.Logout();
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
            }
        }

        /// <summary>
        /// Checks the update.
        /// </summary>
        /// <param name = "silent">if set to <c>true</c> [silent].</param>
        /// <returns><c>true</c>, if update was checked, <c>false</c> otherwise.</returns>
        public bool CheckForUpdate(bool silent, Action<Dictionary<string, string>> updateFunction)
        {
            // Collects version info for the files beside the assembly and asks the server through
            // VersionCheck. When an update is needed or forced, it offers one and checks the
            // server signature before GetUpdate runs. Returns true only when GetUpdate wrote the
            // files.
            var updated = false;
            var fileVersions = new Dictionary<string, string>();

            try
            {
                var keyForSend = this.InitKeyForSent();

                if (!string.IsNullOrEmpty(keyForSend))
                {
                    // fehler beim senden der schlüssel
                    throw new ApplicationException("Es konnte nicht auf Software-Updates geprüft werden!");
                }

                var assemblyInfo = new AssemblyInfo();
                var assemblyDirectory = new DirectoryInfo(assemblyInfo.Directory);

                // Lists every file in the assembly folder by name with its file version, except
                // user.config and names containing vshost. The config signature and version are
                // then added under fixed keys.
                foreach (FileInfo fi in assemblyDirectory.GetFiles())
                {
                    if (fi.Name != "user.config" && !fi.Name.Contains("vshost"))
                    {
                        fileVersions[fi.Name] = System.Diagnostics.FileVersionInfo.GetVersionInfo(fi.FullName).FileVersion;
                    }
                }

                fileVersions["Signature"] = this.ClientConfig.AppConfigSignature.ToString();
                fileVersions["ConfigVersion"] = this.ClientConfig.AppConfigVersion;

                // After this call fileVersions holds the server's exe, config and signature
                // values, which the hook and the signature test below read.
                var loadUpdate = this.VersionCheck(ref fileVersions);

                // The optional hook receives the dictionary after VersionCheck changed it.
                if (updateFunction != null)
                {
                    updateFunction(fileVersions);
                }

                // CallForceUpdate offers the update even when all versions match.
                if (this.ClientConfig.CallForceUpdate | loadUpdate)
                {
                    // updating ?
                    string message =
                        "Es steht eine neue Version Ihrer Software zur Verfügung. Soll diese aktualisiert werden?\nDie vorhandenen Versionen werden im Ordner updates archiviert.\nDie Anwendung wird dann automatisch beendet und neu gestartet.";

                    var goUpdate = TordelorMessageBox.Show(message, "Software-Update", MessageBoxButtons.YesNo) == DialogResult.Yes;
                    var doUpdate = false;

                    if (goUpdate)
                    {
                        // The server's SIGN value decides: "0" refuses the update, a value other
                        // than the local signature asks the user, and an equal value updates. For
                        // example, with local 12, server 12 updates, server 7 asks and server 0
                        // refuses.
                        if (this.ClientConfig.AppConfigSignature.ToString() != fileVersions["Signature"] && fileVersions["Signature"] != "0")
                        {
                            message = "Ihre Kunden- bzw. Standort-Signatur stimmt nicht mit der Signatur vom Server überein!\r\nMöchten Sie dennoch aktualisieren?";
                            if (TordelorMessageBox.ShowWarning(message, "Signaturproblem", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            {
                                doUpdate = true;
                            }
                        }
                        else if (fileVersions["Signature"] == "0")
                        {
                            message = "Die Kunden- bzw. Standort-Signatur des Server konnte nicht verfiziert werden!\r\nAus Sicherheitsgründen wird kein Update durchgeführt!\r\nBitte setzen Sie sich mit Ihrem Labor in Verbindung.";
                            TordelorMessageBox.ShowError(message, "Signaturfehler", MessageBoxButtons.OK);
                        }
                        else
                        {
                            ClientToolbox.Logger.Info("Software wird aktualisiert...");
                            doUpdate = true;
                        }

                        if (doUpdate)
                        {
                            // im client einfügen...
                            updated = this.GetUpdate();
                        }
                    }
                }
                else
                {
                    var message = "Ihre aktuelle Software-Version ist auf dem neuesten Stand.";

                    if (silent)
                    {
                        ClientToolbox.Logger.Info(message);
                    }
                    else
                    {
                        TordelorMessageBox.Show(message);
                    }
                }
            }
            catch (Exception ex)
            {
                // Ends the session, then reports the failure under a fixed message with the
                // original exception as inner exception.
                this.Logout();
                string msg = "Beim automatischen Software-Update ist ein Fehler aufgetreten!";

                // im silentmodus machen wir nichts bzgl updatefehler, abruf wird nicht angehalten
                if (this.ClientConfig.CallSilent)
                {
                    ExceptionHandler.HandleException(new Exception(msg, ex), MethodInfo.GetCurrentMethod(), false);
                }
                else
                {
                    ExceptionHandler.HandleException(new Exception(msg, ex), MethodInfo.GetCurrentMethod(), false);
                }
            }

            return updated;
        }

        /// <summary>
        /// Logouts this instance.
        /// </summary>
        /// <returns><c>true</c>, if out was logged, <c>false</c> otherwise.</returns>
        public bool Logout()
        {
            // Returns true without contacting the server when no session id is set. Otherwise it
            // may first log in again to get keys, then sends the logout. It clears infoBoxCrypt
            // and the session id whatever the answer.
            try
            {
                if (this.ClientConfig.SessionId == 0)
                {
                    return true;
                }

                var keyForSend = this.InitKeyForSent();

                if (!string.IsNullOrEmpty(keyForSend))
                {
                    // fehler beim senden der schlüssel
                    TordelorMessageBox.ShowError("Das Logout konnte nicht durchgeführt werden!");
                    return false;
                }

                // Loaded after InitKeyForSent, so a login there cannot overwrite the logout
                // request.
                this.infoBoxContainer.Set2Logout(this.ClientConfig.SessionId);

                ClientToolbox.Logger.Info("Logout...");
                List<string> logOutResult = this.DoFunctionString(this.infoBoxContainer);
                var messageString = new StringBuilder();

                messageString.Append(logOutResult.Count + " Zeile");
                if (logOutResult.Count != 1) messageString.Append("n");
                messageString.Append(" in Antwort.");
                ClientToolbox.Logger.Info(messageString.ToString());
                // An answer of "1" means success; any other answer, or none, is only logged, and
                // the session is still cleared below.
                if (logOutResult != null && logOutResult.Count != 0)
                {
                    if (logOutResult[0] == "1")
                    {
                        ClientToolbox.Logger.Info("Erfolgreich am Server abgemeldet.");
                    }
                    else
                    {
                        ClientToolbox.Logger.Warn("Fehler bei der Abmeldung.");
                    }
                }
                else
                {
                    ClientToolbox.Logger.Info("Fehler bei der Abmeldung. Keine Daten erhalten.");
                }

                infoBoxCrypt = null;
                this.ClientConfig.SessionId = 0;
                return true;
            }
            catch (Exception ex)
            {
                // On error only the keys are cleared; the session id is kept.
                infoBoxCrypt = null;
                ExceptionHandler.HandleException(ex, MethodInfo.GetCurrentMethod());
                return false;
            }
        }

        /// <summary>
        /// Starts the update.
        /// </summary>
        public void StartUpdate()
        {
            // Expects GetUpdate to have written the updater files into updates/tmp. It copies the
            // updater, its config and two DLLs into updates and the lock file into the program
            // folder, overwriting older copies. A missing file throws to the caller before logout.
            DirectoryInfo webClient = new DirectoryInfo(new AssemblyInfo(typeof(global::Tordelor.InfoBoxWebClient.InfoBoxWebClient).Assembly).Directory);
            DirectoryInfo tempUpdate = new DirectoryInfo(Path.Combine(webClient.FullName, "updates", "tmp"));

            File.Copy(Path.Combine(tempUpdate.FullName, ClientToolbox.InfoWebClientUpdaterExe), Path.Combine(webClient.FullName, "updates", ClientToolbox.InfoWebClientUpdaterExe), true);
            File.Copy(Path.Combine(tempUpdate.FullName, ClientToolbox.InfoWebClientUpdaterConfig), Path.Combine(webClient.FullName, "updates", ClientToolbox.InfoWebClientUpdaterConfig), true);
            File.Copy(Path.Combine(tempUpdate.FullName, ClientToolbox.InfoWebClientHelperDll), Path.Combine(webClient.FullName, "updates", ClientToolbox.InfoWebClientHelperDll), true);
            File.Copy(Path.Combine(tempUpdate.FullName, ClientToolbox.InfoWebClientLog4NetDll), Path.Combine(webClient.FullName, "updates", ClientToolbox.InfoWebClientLog4NetDll), true);
            File.Copy(Path.Combine(tempUpdate.FullName, ClientToolbox.InfoWebClientUpdaterLock), Path.Combine(webClient.FullName, ClientToolbox.InfoWebClientUpdaterLock), true);

            // Ends the server session before the updater process is started.
            this.Logout();

            // Starts the copied updater from the updates folder; this method does not close the
            // running application.
            System.Diagnostics.Process.Start(Path.Combine(webClient.FullName, "updates", ClientToolbox.InfoWebClientUpdaterExe));
        }
    }
}
